using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1.Mail
{
    /// <summary>
    /// Factory class for creation of inline response mail items
    /// </summary>
    public class InlineMailItemWrapperFactory : CaldeDorMailItemWrapperFactory
    {
        public override CaldeDorMailItem CreateCaldeDorMailItemWrapper(Microsoft.Office.Interop.Outlook.MailItem item, Ribbon ribbon, string id, Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            InlineMailItemWrapper mailItem = new InlineMailItemWrapper(item, ribbon ?? new Ribbon(), id, explorer);
            mailItem.AddEventHandlers();
            mailItem.ApplySavedSettings();
            mailItem.Ribbon.RegisterObserver(mailItem);

            ApplicationManager.AddMailItem(mailItem);
            ApplicationManager.Instance.OpenedEmailIds.Add(mailItem.ID);

            EventLogger.LogDebug($"Constructed new InlineMailItemWrapper with ID: {mailItem.ID}");

            if (Ribbon.ribbon != null)
            {
                Ribbon.ribbon.Invalidate();
            }

            return mailItem;
        }

        private static InlineMailItemWrapperFactory instance = null;
        private static readonly object padlock = new object();

        private InlineMailItemWrapperFactory()
        {

        }

        public static InlineMailItemWrapperFactory Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new InlineMailItemWrapperFactory();
                    }
                    return instance;
                }
            }
        }
    }
}
