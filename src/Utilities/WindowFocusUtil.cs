using Microsoft.Office.Interop.Outlook;

namespace OutlookAddIn1.Utilities
{
    public static class WindowFocusUtil
    {
        /// <summary>
        /// Gives the focus back to the window of the mail being written: the active inspector, or
        /// the explorer when the mail is an inline response.
        /// </summary>
        public static void SetFocusToMailItem()
        {
            var inspector = Globals.CaldeDor.Application.ActiveInspector();
            if (inspector != null)
            {
                ((_Inspector)inspector).Activate();
                return;
            }

            var explorer = Globals.CaldeDor.Application.ActiveExplorer();
            if (explorer != null)
            {
                ((_Explorer)explorer).Activate();
            }
        }
    }
}
