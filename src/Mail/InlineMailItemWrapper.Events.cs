/*
 * Wraps a mail answered inline in an Explorer. Setup is shared with MailItemWrapper. The wrapper
 * listens to the explorer's InlineResponseClose rather than to the item's own events.
 */
using Microsoft.Office.Interop.Outlook;

namespace OutlookAddIn1.Mail
{
    public partial class InlineMailItemWrapper
    {
        public InlineMailItemWrapper(MailItem item, Ribbon ribbon, string id, Explorer explorer)
        {
            this.explorer = explorer;
            MailItemWrapper.Initialize(this, item, ribbon, id);
        }

        public override void AddEventHandlers()
        {
            ((ExplorerEvents_10_Event)explorer).InlineResponseClose += Explorer_InlineResponseClose;
        }

        public override void RemoveEventHandlers()
        {
            ((ExplorerEvents_10_Event)explorer).InlineResponseClose -= Explorer_InlineResponseClose;
            // Also stops the ribbon from notifying this wrapper.
            Ribbon.RemoveObserver(this);
        }
    }
}
