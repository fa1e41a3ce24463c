using System.Collections.Generic;
using System.Linq;
using OutlookAddIn1.Mail;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookAddIn1.ApplicationManagement
{
    /// <summary>
    /// Keeps the running add-in, Outlook's Application, whether CaldeDor loaded, and the
    /// CaldeDor mail items Outlook has open (found by their id).
    /// </summary>
    public class ApplicationManager
    {
        private static readonly object padlock = new object();
        private static ApplicationManager instance;

        // Made on first use, not with the class: start-up reads this class where WPF is missing,
        // and a list of CaldeDorMailItem (which holds WPF dialogs) cannot be made there.
        private static List<CaldeDorMailItem> caldeDorMailItems;

        private ApplicationManager()
        {
        }

        public static ApplicationManager Instance
        {
            get
            {
                lock (padlock)
                {
                    return instance ?? (instance = new ApplicationManager());
                }
            }
        }

        public Outlook.Application Application { get; set; }

        public CaldeDor CaldeDor { get; set; }

        /// <summary>True once the settings came from the server.</summary>
        public bool CaldeDorLoaded { get; set; }

        public bool CanUseCaldeDor { get; set; } = true;

        /// <summary>Ids of the mail items opened as inline responses.</summary>
        public List<string> OpenedEmailIds { get; } = new List<string>();

        public static List<CaldeDorMailItem> CaldeDorMailItems
        {
            get
            {
                lock (padlock)
                {
                    return caldeDorMailItems ?? (caldeDorMailItems = new List<CaldeDorMailItem>());
                }
            }
        }

        /// <summary>Tracks the mail item; one tracked before with the same id is replaced by it.</summary>
        public static void AddMailItem(CaldeDorMailItem mailItem)
        {
            int index = CaldeDorMailItems.FindIndex(item => item.ID == mailItem.ID);
            if (index >= 0)
            {
                CaldeDorMailItems[index] = mailItem;
            }
            else
            {
                CaldeDorMailItems.Add(mailItem);
            }
        }

        public static void RemoveMailItem(CaldeDorMailItem mailItem)
        {
            CaldeDorMailItems.Remove(mailItem);
        }

        /// <summary>Removes an inline response's mail item and forgets its id as opened.</summary>
        public static void RemoveInlineMailItem(CaldeDorMailItem mailItem)
        {
            CaldeDorMailItems.Remove(mailItem);
            Instance.OpenedEmailIds.Remove(mailItem.ID);
        }

        /// <summary>The tracked mail item with this id, or null.</summary>
        public static CaldeDorMailItem GetCorrespondingCaldeDorMailItemForId(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;

            return CaldeDorMailItems.LastOrDefault(item => id.Equals(item.ID));
        }

        /// <summary>
        /// The tracked mail item wrapping this Outlook mail item, else the one with the id kept in
        /// its MAIL_ITEM_ID user property, or null.
        /// </summary>
        public CaldeDorMailItem GetCorrespondingCaldeDorMailItemForMailItem(Outlook.MailItem mailItem)
        {
            return CaldeDorMailItems.LastOrDefault(item => item.MailItem == mailItem)
                ?? GetCorrespondingCaldeDorMailItemForId(UserPropertyUtil.GetValue(mailItem, UserPropertyName.MAIL_ITEM_ID));
        }
    }
}
