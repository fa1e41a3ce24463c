/*
 * Checks mail addresses with a loose shape test for the sender, and tests whether any recipient is
 * outside the internal domains and addresses.
 */
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Sys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace OutlookAddIn1
{
    public class MailValidator
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static MailValidator Instance { get; } = new MailValidator();

        private MailValidator()
        {
        }

        public static bool IsValidEmail(string email)
        {
            return email != null && EmailRegex.IsMatch(email);
        }

        public ValidationResult ValidateSenderMailAddress(string senderMailAddress)
        {
            if (IsValidEmail(senderMailAddress))
            {
                return ValidationResult.Success();
            }
            return ValidationResult.Error(Text.invalidSenderDomain);
        }

        /// <summary>
        /// True when a recipient is outside the sender's domain and outside the company's internal
        /// domains and addresses from the settings.
        /// </summary>
        public bool HasExternalRecipients(Recipients recipients)
        {
            // With a null mail item, the sender domain comes from the current Outlook user.
            List<string> internalDomains = new List<string> { GetDomain(MailUtil.GetSenderSMTPAddress(null)) };
            internalDomains.AddRange(CaldeDor.PluginSettingsV2.InternalDomains ?? new List<string>());
            List<string> internalMailAddresses = CaldeDor.PluginSettingsV2.InternalMailAddresses ?? new List<string>();

            foreach (Microsoft.Office.Interop.Outlook.Recipient recipient in recipients)
            {
                string address = MailUtil.GetRecipientSMTPAddress(recipient);
                if (!internalMailAddresses.Contains(address, StringComparer.OrdinalIgnoreCase)
                    && !internalDomains.Contains(GetDomain(address), StringComparer.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        private static string GetDomain(string mailAddress)
        {
            return mailAddress == null ? "" : mailAddress.Substring(mailAddress.LastIndexOf('@') + 1);
        }
    }
}
