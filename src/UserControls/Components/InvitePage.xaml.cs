/*
 * Lets the user collect e-mail addresses as removable rows and send invites for them through
 * APIManager. Typed text is split, validated and deduplicated, then each address becomes a
 * Border/DockPanel row in InviteRecipientsStackpanel. The send handler reads each address back
 * from the second child of every row's DockPanel, so the row layout built in
 * AddRecipientToInvitelist must keep that order. On success the form is hidden and the parent
 * control returns to its start page. ResetInvitePage restores the initial state, and
 * RightPanelUserControl must be assigned before sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace OutlookAddIn1.UserControls.Components
{
    /// <summary>
    /// Interaction logic for InvitePage.xaml
    /// </summary>
    public partial class InvitePage : UserControl
    {
        /// <summary>
        /// Parent panel, assigned by the owner; it supplies the sender phone number and navigation
        /// after a successful send.
        /// </summary>
        public RightPanelUserControl RightPanelUserControl { get; set; }

        public InvitePage()
        {
            InitializeComponent();
        }

        private void InviteEmailTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Gaining focus clears the hint and any earlier validation error, and turns a red
            // border from a failed validation back to grey.
            InviteEmailHintText.Visibility = Visibility.Hidden;
            InviteEmailErrorText.Visibility = Visibility.Collapsed;
            InviteEmailBorder.BorderBrush = new SolidColorBrush(Constants.BORDER_COLOR_GREY);
        }

        private void InviteEmailTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return or Tab commits the typed text into recipient rows, the same step the send
            // button runs first.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                AddInviteRecipientToStackPanel();
            }
        }

        private void InviteEmailTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Send stays usable while there is typed text or at least one row; e.g. an empty box
            // with two rows keeps it enabled, because a click commits typed text before sending.
            if(((TextBox)sender).Text.Equals("") && InviteRecipientsStackpanel.Children.Count <= 0)
            {
                InviteSendButton.IsEnabled = false;
            }
            else
            {
                InviteSendButton.IsEnabled = true;
            }
            InviteEmailHintText.Visibility = Visibility.Hidden;
        }

        private async void InviteSendButton_Click(object sender, RoutedEventArgs e)
        {
            // Commit text still in the box first, so an address typed without pressing Return is
            // included; if nothing valid was added and no rows exist, nothing is sent.
            AddInviteRecipientToStackPanel();
            if (InviteRecipientsStackpanel.Children.Count <= 0)
            {
                return;
            }
            // Disabled during the await so a second click cannot resend the same list; it is
            // re-enabled only on failure.
            InviteSendButton.IsEnabled = false;

            var emails = new List<string>();
            // Each row is a Border around a DockPanel whose child at index 1 is the address
            // TextBlock; index 0 is the icon Viewbox and index 2 the delete canvas.
            foreach (Border border in InviteRecipientsStackpanel.Children)
            {
                var panel = (DockPanel)border.Child;
                var textblock = (TextBlock)panel.Children[1];
                emails.Add(textblock.Text);
            }

            // All addresses go in one call, together with the sender number typed on the
            // SenderMobilePhoneNumberPage.
            var response = await APIManager.SendInvites(emails, RightPanelUserControl.SenderMobilePhoneNumberPage.SenderNumber_tb.Text);

            if (response.IsSuccess())
            {
                var sb = new System.Text.StringBuilder("", 100);

                foreach (var email in emails)
                {
                    sb.Append(email + ", ");
                }

                // Drop the trailing ", ". The list cannot be empty here because the row count was
                // checked above, so e.g. [a@x, b@y] gives "a@x, b@y".
                sb.Remove(sb.Length - 2, 2);

                InviteDescriptionTextBlock.Text = Properties.Text.SendInviteTo + " " + sb + ".";
                InviteDescriptionTextBlock.Visibility = Visibility.Visible;

                // Hide the entry form so only the confirmation text remains.
                InviteTitle.Visibility = Visibility.Collapsed;
                InviteRecipientsTextBlock.Visibility = Visibility.Collapsed;
                InviteRecipientBorder.Visibility = Visibility.Collapsed;
                InviteRecipientScrollViewer.Visibility = Visibility.Collapsed;
                InviteEmailBorder.Visibility = Visibility.Collapsed;
                InviteSendButton.Visibility = Visibility.Collapsed;
                InviteEmailErrorText.Visibility = Visibility.Collapsed;

                RightPanelUserControl.ShowStartPageAfterDelay();
                ((ADXOlRightPanel)AddinExpress.OL.ADXOlFormsManager.CurrentInstance.Items[0].GetCurrentForm()).CloseButtonPressed = true;
            }
            else
            {
                // On failure the form and its rows stay as they are, so the user can retry.
                InviteEmailErrorText.Text = Properties.Text.errorSendingFailed;
                InviteEmailErrorText.Visibility = Visibility.Visible;
                InviteSendButton.IsEnabled = true;
            }
        }

        private void AddInviteRecipientToStackPanel()
        {
            List<string> emails = new List<string>();
            // An empty box only shows the hint, and emails stays empty, so the block below adds
            // nothing but still resets the box.
            if (InviteEmailTextBox.Text.Equals(""))
            {
                InviteEmailHintText.Visibility = Visibility.Visible;
            }
            else
            {
                emails = Regex.Replace(InviteEmailTextBox.Text, @"\s+", " ").Split(new char[] { ',', ':', ';', ' ' }).Distinct().ToList();
                // Clear any earlier error so the visibility check below reflects only this batch.
                InviteEmailErrorText.Visibility = Visibility.Collapsed;

                foreach (string email in emails)
                {
                    // A single invalid address fails the whole batch: the border turns red, the
                    // error text shows, and no address from the batch is added.
                    if (!email.Equals("") && !MailValidator.IsValidEmail(email))
                    {
                        InviteEmailBorder.BorderBrush = new SolidColorBrush(Colors.Red);
                        InviteEmailErrorText.Text = Properties.Text.InviteEmailError;
                        InviteEmailErrorText.Visibility = Visibility.Visible;
                    }
                }
            }
            
            // The error text's visibility serves as the result of the validation loop above.
            if(InviteEmailErrorText.Visibility != Visibility.Visible)
            {
                foreach (string email in emails)
                {
                    // Empty fragments and addresses already in a row are skipped; the comparison
                    // is exact, so addresses differing only in letter case both get rows.
                    if (!email.Equals("") && !CheckRecipientsStackPanelDuplicates(email))
                    {
                        InviteSendButton.IsEnabled = true;
                        InviteRecipientsTextBlock.Visibility = Visibility.Visible;
                        InviteRecipientBorder.Visibility = Visibility.Visible;
                        AddRecipientToInvitelist(email);
                    }
                }

                // After a successful commit the box is emptied and returned to its hint state.
                InviteEmailTextBox.Text = "";
                InviteEmailHintText.Visibility = Visibility.Visible;
                InviteEmailErrorText.Visibility = Visibility.Collapsed;
                InviteEmailBorder.BorderBrush = new SolidColorBrush(Constants.BORDER_COLOR_GREY);
            }
        }

        /// <summary>
        /// Builds one recipient row with the tinted Border, DockPanel, icon, address text and
        /// delete canvas, and appends it to InviteRecipientsStackpanel via Dispatcher.Invoke at
        /// ContextIdle priority.
        /// </summary>
        private void AddRecipientToInvitelist(string email)
        {
            this.Dispatcher.Invoke(new Action(() => {
                // The fill is the portal colour at 25% opacity, while the outline uses the same
                // colour at full opacity.
                SolidColorBrush opacityBackGround = new SolidColorBrush(CaldeDor.PortalColor) { Opacity = 0.25 };

                this.Dispatcher.Invoke(new Action(() => {
                    Border border = new Border()
                    {
                        Margin = new Thickness(0, 0, 0, 5),
                        Height = Double.NaN,
                        Background = opacityBackGround,
                        BorderBrush = new SolidColorBrush(CaldeDor.PortalColor),
                        BorderThickness = new Thickness(1, 1, 1, 1),
                        CornerRadius = new CornerRadius(5, 5, 5, 5),
                    };
                DockPanel panel = new DockPanel();
                border.Child = panel;

                // Delete button for the row. DeleteInviteEmailAddress walks Parent links up from
                // this canvas, so the canvas must stay a direct child of the row's DockPanel.
                Canvas canvas = new Canvas()
                {
                    Width = 24,
                    Height = 24,
                    Margin = new Thickness(0, 0, 5, 0),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Cursor = Cursors.Hand,
                };
                canvas.MouseDown += DeleteInviteEmailAddress;

                System.Windows.Shapes.Path path = new System.Windows.Shapes.Path()
                {
                    Fill = new SolidColorBrush(CaldeDor.PortalColor),
                    Data = Geometry.Parse(Constants.CLOSE)
                };
                canvas.Children.Add(path);

                Viewbox viewbox = new Viewbox()
                {
                    HorizontalAlignment = HorizontalAlignment.Right,
                    VerticalAlignment = VerticalAlignment.Center,
                    Width = 24,
                    Margin = new Thickness(5)
                };

                Canvas newCanvas = new Canvas()
                {
                    Width = 24,
                    Height = 24,
                };
                System.Windows.Shapes.Path newPath = new System.Windows.Shapes.Path()
                {
                    Fill = new SolidColorBrush(CaldeDor.PortalColor),
                    Data = Geometry.Parse("M12,4A4,4 0 0,1 16,8A4,4 0 0,1 12,12A4,4 0 0,1 8,8A4,4 0 0,1 12,4M12,14C16.42,14 20,15.79 20,18V20H4V18C4,15.79 7.58,14 12,14Z")
                };
                viewbox.Child = newCanvas;
                newCanvas.Children.Add(newPath);

                TextBlock recipientTextBlock = new TextBlock()
                {
                    MinWidth = 90,
                    Margin = new Thickness(5,0,10,0),
                    VerticalAlignment = VerticalAlignment.Center,
                    Foreground = new SolidColorBrush(CaldeDor.PortalColor),
                    Text = email
                };

                // This child order is what the send handler and the duplicate check rely on: index
                // 1 must be the TextBlock.
                panel.Children.Add(viewbox);
                panel.Children.Add(recipientTextBlock);
                panel.Children.Add(canvas);

                InviteRecipientsStackpanel.Children.Add(border);

            }), DispatcherPriority.ContextIdle, null);
            }), DispatcherPriority.ContextIdle, null);
        }

        /// <summary>
        /// Returns true if any row's address TextBlock equals email exactly, and false when there
        /// are no rows.
        /// </summary>
        private bool CheckRecipientsStackPanelDuplicates(string email)
        {
            if (InviteRecipientsStackpanel.Children.Count > 0)
            {
                foreach (Border border in InviteRecipientsStackpanel.Children)
                {
                    DockPanel panel = (DockPanel)border.Child;
                    TextBlock tb = (TextBlock)panel.Children[1];
                    if (email.Equals(tb.Text))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void DeleteInviteEmailAddress(object sender, MouseButtonEventArgs e)
        {
            // Walks from the canvas to the DockPanel, Border and StackPanel, the nesting built in
            // AddRecipientToInvitelist.
            Border border = (Border)((DockPanel)((Canvas)sender).Parent).Parent;
            StackPanel recipientsPanel = (StackPanel)border.Parent;
            recipientsPanel.Children.RemoveAt(recipientsPanel.Children.IndexOf(border));

            // Removing the last row returns the page to its no-recipient state, even if text is
            // still typed in the box.
            if(InviteRecipientsStackpanel.Children.Count <= 0)
            {
                InviteSendButton.IsEnabled = false;
                InviteRecipientsTextBlock.Visibility = Visibility.Collapsed;
                InviteRecipientBorder.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Restores the initial entry form, clears all rows, and switches the description from the
        /// confirmation back to the default text; Send starts disabled.
        /// </summary>
        public void ResetInvitePage()
        {
            InviteRecipientBorder.Visibility = Visibility.Visible;
            InviteRecipientsStackpanel.Children.Clear();
            InviteSendButton.Visibility = Visibility.Visible;
            InviteSendButton.IsEnabled = false;
            InviteDescriptionTextBlock.Visibility = Visibility.Visible;
            InviteEmailErrorText.Visibility = Visibility.Collapsed;
            InviteDescriptionTextBlock.Text = Properties.Text.InviteDescription;
            InviteEmailTextBox.Text = "";
            InviteTitle.Visibility = Visibility.Visible;
            InviteRecipientsTextBlock.Visibility = Visibility.Visible;
            InviteRecipientBorder.Visibility = Visibility.Visible;
            InviteRecipientScrollViewer.Visibility = Visibility.Visible;
            InviteEmailBorder.Visibility = Visibility.Visible;
            InviteEmailHintText.Visibility = Visibility.Visible;
            InviteEmailBorder.BorderBrush = new SolidColorBrush(Constants.BORDER_COLOR_GREY);
        }
    }
}
