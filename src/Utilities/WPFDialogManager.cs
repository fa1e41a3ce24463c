using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using OutlookAddIn1.Dialogs;

namespace OutlookAddIn1.Utilities
{
    /// <summary>
    /// Shows a CaldeDorDialog on the add-in's UI dispatcher, from whatever thread asks.
    /// </summary>
    public static class WPFDialogManager
    {
        /// <summary>
        /// Shows the dialog and waits for it; true when the user accepted it.
        /// </summary>
        public static bool SetDialog(string titleText, string imageSource, string message, string errorCodeText, Visibility cancelButtonVisibility, string acceptButtonText, Color iconColor, string cancelButtonText = "", Visibility checkBoxVisible = Visibility.Collapsed)
        {
            bool accepted = false;
            Action show = () =>
            {
                var dialog = new CaldeDorDialog();
                dialog.SetDialog(titleText, imageSource, message, errorCodeText, cancelButtonVisibility, acceptButtonText, iconColor, cancelButtonText, checkBoxVisible);
                accepted = dialog.ShowDialog() == true;
            };

            Dispatcher dispatcher = CaldeDor.currentDisPatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                show();
            }
            else
            {
                dispatcher.Invoke(show);
            }
            return accepted;
        }
    }
}
