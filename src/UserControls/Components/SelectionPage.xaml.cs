/*
 * Menu page that routes the user: each send button sets the parent's send mode, full mail or
 * files, before showing its HomePage, and the invite button opens its InvitePage.
 */
using System.Windows;
using System.Windows.Controls;

namespace OutlookAddIn1.UserControls.Components
{
    /// <summary>
    /// Interaction logic for SelectionPage.xaml
    /// </summary>
    public partial class SelectionPage : UserControl
    {
        /// <summary>
        /// Parent panel; it must be assigned before any button is clicked, since every handler
        /// calls into it.
        /// </summary>
        public RightPanelUserControl RightPanelUserControl { get; set; }

        public SelectionPage()
        {
            InitializeComponent();
        }

        private void SendMailButtonClick(object sender, RoutedEventArgs e)
        {
            RightPanelUserControl.SetSendMode(SendMode.FULL_MAIL);
            RightPanelUserControl.NavigateToPage(RightPanelUserControl.HomePage);
        }

        private void SendFilesButtonClick(object sender, RoutedEventArgs e)
        {
            RightPanelUserControl.SetSendMode(SendMode.FILES);
            RightPanelUserControl.NavigateToPage(RightPanelUserControl.HomePage);
        }

        private void InviteButtonClick(object sender, RoutedEventArgs e)
        {
            RightPanelUserControl.NavigateToPage(RightPanelUserControl.InvitePage);
        }
    }
}
