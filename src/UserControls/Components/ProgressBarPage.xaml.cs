using OutlookAddIn1.Mail;
using System.Windows;
using System.Windows.Controls;

namespace OutlookAddIn1.UserControls.Components
{
    /// <summary>
    /// Interaction logic for ProgressBarPage.xaml: the progress of a mail being sent with
    /// CaldeDor (ADXOlRightPanel drives the bar and the texts) and the button that cancels it.
    /// </summary>
    public partial class ProgressBarPage : UserControl
    {
        /// <summary>
        /// The mail item of the panel; its right panel cancels the send.
        /// </summary>
        public CaldeDorMailItem CaldeDorMailItem { get; set; }

        public ProgressBarPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A send that starts (the bar still at 0) shows its size text and can be cancelled
        /// again, whatever the previous send left.
        /// </summary>
        private void ProgressBarPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible && progressbar.Value == 0)
            {
                Size_tb.Text = "";
                Size_tb.Visibility = Visibility.Visible;
                CancelTransferButton.IsEnabled = true;
            }
        }

        private void CancelTransferButton_Click(object sender, RoutedEventArgs e)
        {
            CaldeDorMailItem.RightPanel.Cancel();
        }
    }
}
