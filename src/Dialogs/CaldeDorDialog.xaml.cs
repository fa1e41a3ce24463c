/*
 * Modal message window. SetDialog fills the title, icon, message, code text and buttons before
 * ShowDialog is called. The two button handlers then end the dialog with true for accept or false
 * for cancel, and ShowDialog returns that value to the caller.
 */
using OutlookAddIn1.Properties;
using System.Windows;
using System.Windows.Media;

namespace OutlookAddIn1.Dialogs
{
    /// <summary>
    /// Interaction logic for CaldeDorDialog.xaml
    /// </summary>
    public partial class CaldeDorDialog : Window
    {
        public CaldeDorDialog()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The icon is parsed from path markup in imageSource, so that string must be valid
        /// geometry text. The checkbox is hidden unless checkBoxVisible says otherwise, and
        /// cancelButtonText defaults to empty.
        /// </summary>
        public void SetDialog(string titleText, string imageSource, string message, string errorCodeText, Visibility cancelButtonVisibility, string acceptButtonText, Color iconColor, string cancelButtonText = "", Visibility checkBoxVisible = Visibility.Collapsed)
        {
            InfoImage.Fill = new SolidColorBrush(iconColor);
            AcceptButton.Content = acceptButtonText;
            CancelButton.Content = cancelButtonText;
            CancelButton.Visibility = cancelButtonVisibility;
            TitleText.Text = titleText;
            InfoImage.Data = Geometry.Parse(imageSource);
            Message.Text = message;
            ErrorCodeText.Text = errorCodeText;
            remindCheckbox.Content = Text.DoNotAskAgainDialog;
            remindCheckbox.Visibility = checkBoxVisible;
        }

        private void AcceptButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Call this after SetDialog, because SetDialog overwrites the checkbox text with its own
        /// resource string.
        /// </summary>
        public void SetCheckBoxVisible()
        {
            remindCheckbox.Content = Text.seeSaveMessageAgain;
            remindCheckbox.Visibility = Visibility.Visible;
        }
    }
}
