/*
 * Creates and registers wrapper objects for inline-response mails, through one shared instance
 * guarded by a lock. Each created wrapper gets its event handlers and saved settings, observes its
 * ribbon, joins ApplicationManager's item list and has its ID recorded in OpenedEmailIds, which
 * the inline close handler checks to decide how to release it.
 */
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
            // A null ribbon is replaced with a new one, so wrapper.Ribbon is never null below.
            // Unlike the standard factory, no initial mail hash is stored.
            InlineMailItemWrapper wrapper = new InlineMailItemWrapper(item, ribbon ?? new Ribbon(), id, explorer);
            wrapper.AddEventHandlers();
            wrapper.ApplySavedSettings();
            wrapper.Ribbon.RegisterObserver(wrapper);

            ApplicationManager.AddMailItem(wrapper);
            ApplicationManager.Instance.OpenedEmailIds.Add(wrapper.ID);

            EventLogger.LogDebug($"Constructed new InlineMailItemWrapper with ID: {wrapper.ID}");

            if (Ribbon.ribbon != null)
            {
                Ribbon.ribbon.Invalidate();
            }

            return wrapper;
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
                // The lock makes the check-and-create atomic, so concurrent first calls still
                // share one instance.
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
