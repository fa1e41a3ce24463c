/*
 * Builds wrappers for mails opened in their own window through one lazily created, lock-guarded
 * instance, wiring each one to its ribbon and to ApplicationManager's item list and invalidating
 * the ribbon when one is loaded.
 */
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1.Mail
{
    public class MailItemWrapperFactory : CaldeDorMailItemWrapperFactory
    {
        public override CaldeDorMailItem CreateCaldeDorMailItemWrapper(Microsoft.Office.Interop.Outlook.MailItem item, Ribbon rib, string id, Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            Ribbon ribbon = rib ?? new Ribbon();
            var wrapper = new MailItemWrapper(item, ribbon, id);
            wrapper.AddEventHandlers();
            wrapper.ApplySavedSettings();
            wrapper.Ribbon.RegisterObserver(wrapper);

            // The hash of recipients, ID, subject and body gives the MAIL_HASH property its
            // starting value before the wrapper is registered. Unlike the inline factory, the ID
            // is not added to OpenedEmailIds.
            SetInitialMailItemHash(wrapper);
            ApplicationManager.AddMailItem(wrapper);

            EventLogger.LogDebug($"Constructed new MailItemWrapper with ID: {wrapper.ID}");

            if (Ribbon.ribbon != null)
            {
                Ribbon.ribbon.Invalidate();
            }

            return wrapper;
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
                // The lock makes the check-and-create atomic, so concurrent first calls still
                // share one instance.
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
