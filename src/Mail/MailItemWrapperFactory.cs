using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1.Mail
{
    public class MailItemWrapperFactory : CaldeDorMailItemWrapperFactory
    {
        public override CaldeDorMailItem CreateCaldeDorMailItemWrapper(Microsoft.Office.Interop.Outlook.MailItem item, Ribbon rib, string id, Microsoft.Office.Interop.Outlook.Explorer exp)
        {
            Ribbon ribbon = rib != null ? rib : new Ribbon();
            var mailItem = string.IsNullOrEmpty(id) ? new MailItemWrapper(item, ribbon, null) : new MailItemWrapper(item, ribbon, id);
            mailItem.AddEventHandlers();
            mailItem.ApplySavedSettings();
            mailItem.Ribbon.RegisterObserver(mailItem);

            SetInitialMailItemHash(mailItem);
            ApplicationManager.AddMailItem(mailItem);

            EventLogger.LogDebug($"Constructed new MailItemWrapper with ID: {mailItem.ID}");

            if (Ribbon.ribbon != null)
            {
                Ribbon.ribbon.Invalidate();
            }

            return mailItem;
        }

        private static MailItemWrapperFactory instance = null;
        private static readonly object padlock = new object();

        private MailItemWrapperFactory()
        {

        }

        public static MailItemWrapperFactory Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new MailItemWrapperFactory();
                    }
                    return instance;
                }
            }
        }
    }
}
