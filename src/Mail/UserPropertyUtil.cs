/*
 * Reads, writes and removes custom user properties on Outlook mail items, keyed by
 * UserPropertyName values. Lookups go through one helper that turns any exception into a logged
 * null. As a result, readers see a failed lookup as an empty string and writers try to add the
 * property. New properties get one flag bit cleared through a late-bound call by dispatch ID.
 * RemoveAll deletes each name from UserPropertyName.collection that is present on the item.
 */
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.Utilities;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace OutlookAddIn1.Mail
{
    public class UserPropertyUtil
    {
        /// <summary>
        /// Member name for late-bound InvokeMember calls, which address the property by dispatch ID
        /// instead of by name. The value read through it is handled as a 64-bit bit field.
        /// </summary>
        private static readonly string dispMemberName = string.Format("[DispID={0}]", 107);
        /// <summary>
        /// Mask value 4, cleared from that field on each newly created property.
        /// </summary>
        private static readonly long ulPropPrintable = 4L; // PrintableFlag

        /// <summary>
        /// Gets requested mailItemUserProperty
        /// </summary>
        /// <param name="mailItem"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static string GetValue(MailItem mailItem, UserPropertyName propertyName)
        {
            EventLogger.LogDebug("Searching for Property: " + propertyName.Value +
                " in MailItem", "");
            UserProperty findProperty = GetUserProperty(mailItem, propertyName.Value);

            if (findProperty != null)
            {
                // Value is converted with ToString, so a boolean value reads back as "True" or
                // "False".
                string value = findProperty.Value.ToString();
                EventLogger.LogDebug("Property: " + propertyName.Value + " found, with value: " +
                    value + ", in mailItem", "");
                return value;
            }
            // A missing property, or one whose lookup failed, returns an empty string instead of
            // null.
            return "";
        }

        /// <summary>
        /// Creates or update mailItem Custom Property
        /// </summary>
        /// <param name="mailItem"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public static void CreateOrUpdate(MailItem mailItem, UserPropertyName propertyName, string propertyValue)
        {
            // Strings are stored as olText properties.
            CreateOrUpdate(OlUserPropertyType.olText, mailItem, propertyName.Value, propertyValue);
        }

        /// <summary>
        /// Creates or update mailItem Custom Property
        /// </summary>
        /// <param name="mailItem"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public static void CreateOrUpdate(MailItem mailItem, UserPropertyName propertyName, bool propertyValue)
        {
            // Booleans are stored as olYesNo properties.
            CreateOrUpdate(OlUserPropertyType.olYesNo, mailItem, propertyName.Value, propertyValue);
        }

        /// <summary>
        /// Removes all the CaldeDor mailItemUserProperties
        /// </summary>
        /// <param name="mailItem"></param>
        public static void RemoveAll(MailItem mailItem)
        {
            EventLogger.LogDebug("Removing custom CaldeDor user properties from mail item", "");

            try
            {
                foreach (var propName in UserPropertyName.collection)
                {
                    // Passing true limits the search to custom properties.
                    UserProperty findProperty = mailItem.UserProperties.Find(propName.Value, true);
                    if (findProperty != null)
                    {
                        EventLogger.LogDebug("Removing " + propName.Value + " from mail item", "");
                        findProperty.Delete();
                    }
                }
            }
            catch (System.Exception e)
            {
                EventLogger.LogError("Could not remove property from mailItem. " +
                    "An exception has occurred: " + Environment.NewLine + e.Message, "");
            }
        }

        /// <summary>
        /// Creates or updates a mailItem user property
        /// </summary>
        /// <param name="type"></param>
        /// <param name="mailItem"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        private static void CreateOrUpdate(OlUserPropertyType type, MailItem mailItem, string propertyName, object propertyValue)
        {
            UserProperty findProperty = GetUserProperty(mailItem, propertyName);
            if (findProperty == null)
            {
                // The false argument keeps the new property out of the folder's fields.
                findProperty = mailItem.UserProperties.Add(propertyName, type, false, 1);
                // Reads the new property's flag field through the dispatch-ID member and parses
                // its text form as a 64-bit number.
                var flagsVal = Int64.Parse(findProperty.GetType().InvokeMember(
                dispMemberName,
                BindingFlags.GetProperty,
                null,
                findProperty,
                null,
                null).ToString());
                // Clears only the ulPropPrintable bit. For example, flags 5 become 1 and flags 1
                // stay 1.
                flagsVal &= ~ulPropPrintable;
                // Writes the changed flags back before the value is assigned.
                findProperty.GetType().InvokeMember(
                    dispMemberName,
                    BindingFlags.SetProperty,
                    null,
                    findProperty,
                    new object[] { flagsVal },
                    null);
                findProperty.Value = propertyValue;
                EventLogger.LogDebug("MailItem user property created: " + propertyName + ".", "");
            }
            else
            {
                // Both sides are typed object, so != compares references. An equal value held in a
                // different object still triggers the assignment and the log line.
                if (findProperty.Value != propertyValue)
                {
                    findProperty.Value = propertyValue;
                    EventLogger.LogDebug("MailItem user property updated: " + propertyName + ".", "");
                }
            }
        }

        /// <summary>
        /// Finds the selected custom property
        /// </summary>
        /// <param name="mailItem"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private static UserProperty GetUserProperty(MailItem mailItem, string propertyName)
        {
            try
            {
                // Passing true restricts the search to custom properties, and Find returns null
                // when the name is absent.
                return mailItem.UserProperties.Find(propertyName, true);
            }
            catch (COMException e)
            {
                EventLogger.LogError("Could not retrieve property: " + propertyName +
                    ", for mailItem. 3: " + Environment.NewLine + e.Message, "");
                // A failed lookup is reported as null, so callers treat it like an absent property
                // and CreateOrUpdate then tries to add it.
                return null;
            }
            catch (System.Exception e)
            {
                EventLogger.LogError("Could not retrieve property: " + propertyName +
                    ", for mailItem. An exception has occurred: " + Environment.NewLine + e.Message, "");
                return null;
            }
        }
    }
}
