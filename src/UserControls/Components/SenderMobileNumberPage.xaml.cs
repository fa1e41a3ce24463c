/*
 * A WPF page that lets the sender enter and save a mobile number, choose the interface language,
 * and reveal a hidden log-level selector. On Confirm, edited text is validated and normalized,
 * then stored on the Sender singleton and saved as an address-book contact under the sender's SMTP
 * address. With no current mail item, a successful save leads to the invite page after a delay;
 * with one, it leads back to the start page. Language and log-level choices are written to the
 * registry and to Config. The owner must assign rightPanelUserControl, which several handlers
 * dereference.
 */
using OutlookAddIn1.AddressBook;
using OutlookAddIn1.Dlp;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Sender;
using OutlookAddIn1.UserControls.Components;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace OutlookAddIn1.UserControls.Components
{
    public partial class SenderMobileNumberPage : UserControl
    {
        public RightPanelUserControl rightPanelUserControl;
        /// <summary>
        /// Set by every edit and cleared only after a successful validation; Confirm does nothing
        /// while it is false, so repeated clicks without editing never save again.
        /// </summary>
        public bool PhoneTextChanged = false;

        public SenderMobileNumberPage()
        {
            InitializeComponent();
        }

        private async void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // This does not return, so an edited field that is now empty still goes through
            // validation below.
            if (SenderNumber_tb == null || SenderNumber_tb.Text.Equals(""))
            {
                SenderNumber_Hinttext.Visibility = Visibility.Visible;
            }
                
            if (PhoneTextChanged)
            {
                var validationResult = PhoneNumberValidator.Instance.Validate(SenderNumber_tb.Text);

                if (validationResult.IsSuccess())
                {
                    // Writing the normalized value fires TextChanged, which sets PhoneTextChanged
                    // back to true; that is why the flag is cleared only after this assignment.
                    SenderNumber_tb.Text = validationResult.GetValue();
                } 
                else
                {
                    SetSenderNumberError();
                    // The flag stays true here, so the next Confirm validates the same text again.
                    return;
                }
                PhoneTextChanged = false;
                Sender.Sender.Instance.SetMobilePhoneNumber(SenderNumber_tb.Text);
                string senderEmail = MailUtil.GetSenderSMTPAddress(rightPanelUserControl?.CaldeDorMailItem?.MailItem);
                Contact contact = await AddressBookFactory.GetInstance(senderEmail).SaveContact(senderEmail, SenderNumber_tb.Text);
                // A saved contact with no mail item leads to the invite page, and with a mail item
                // to the start page. A null contact leads to neither and leaves the button
                // enabled.
                if (rightPanelUserControl?.CaldeDorMailItem == null && contact != null) //Check if we shall go to invite page after number is saved or just stay on page
                {
                    // Disabling blocks a second save during the delay; the next edit re-enables
                    // the button through TextChanged.
                    ConfirmButton.IsEnabled = false;
                    SenderNumberNotification_tb.Foreground = new SolidColorBrush(Constants.BLUE);
                    SenderNumberNotification_tb.Text = Text.PhoneNumberSaved;
                    SenderNumberNotification_tb.Visibility = Visibility.Visible;
                    // The task is not awaited, so the handler returns while the two-second delay
                    // runs.
                    ShowInvitePageAfterDelay();
                }
                else if (rightPanelUserControl?.CaldeDorMailItem != null && contact != null)
                {
                    ConfirmButton.IsEnabled = false;
                    SenderNumberChangedSuccesFul();
                    rightPanelUserControl.ShowStartPageAfterDelay();
                }
            }
        }

        private void SenderNumber_tb_GotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            SenderNumber_Hinttext.Visibility = Visibility.Collapsed;
        }
        private void SenderNumber_tb_LostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (SenderNumber_tb == null || SenderNumber_tb.Text.Equals(""))
            {
                SenderNumber_Hinttext.Visibility = Visibility.Visible;
            }

        }

        private void SenderNumber_tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            PhoneTextChanged = true;
            // Clears the red error colours that SetSenderNumberError applied.
            SenderNumber_tb.Foreground = new SolidColorBrush(Colors.Black);
            SenderNumberNotification_tb.Foreground = new SolidColorBrush(Colors.Black);
            SenderNumberNotification_tb.Visibility = Visibility.Hidden;
            ConfirmButton.IsEnabled = true;
        }

        public void SenderNumberChangedSuccesFul()
        {
            SenderNumberNotification_tb.Foreground = new SolidColorBrush(Constants.BLUE);
            SenderNumberNotification_tb.Text = Text.PhoneNumberSaved;
            SenderNumberNotification_tb.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Waits 2000 ms so the saved message stays visible, then navigates.
        /// </summary>
        public async Task ShowInvitePageAfterDelay()
        {
            await Task.Delay(2000);
            rightPanelUserControl.NavigateToInvite(true);
        }


        public void SetSenderNumberError()
        {
            SenderNumber_tb.Foreground = new SolidColorBrush(Constants.RED);
            SenderNumberNotification_tb.Foreground = new SolidColorBrush(Constants.RED);
            SenderNumberNotification_tb.Text = Text.IncorrectPhoneNumber;
            SenderNumberNotification_tb.Visibility = Visibility.Visible;
        }

        public void PopulateLanguageDropBoxList()
        {
            // Clearing first keeps repeated rebuilds from adding duplicate entries.
            Language_PopUp.Children.Clear();

            Languages.List.ForEach(language =>
            {
                AddTextBlock(language);
            });
        }

        private void AddTextBlock(Languages.Language language)
        {
            TextBlock textBlock = new TextBlock
            {
                Cursor = Cursors.Hand,
                Foreground = new SolidColorBrush(Colors.Black),
                Margin = new Thickness(5),
                Tag = language.LanguageCode,
                VerticalAlignment = VerticalAlignment.Center,
                Text = language.DisplayName,
            };

            textBlock.MouseDown += Language_Pressed;

            // The language already shown in Language_tb is left out of the list. Its block is
            // built and wired but never added.
            if (Language_tb.Text != textBlock.Text)
            {
                Language_PopUp.Children.Add(textBlock);
            }
        }

        private void Language_Pressed(object sender, MouseButtonEventArgs e)
        {
            TextBlock textBlock = (TextBlock)sender;
            Language_tb.Text = textBlock.Text;
            // The dropdown is open when an entry is clicked, so this toggle closes it.
            LanguageBorder_MouseDown(sender, e);
            string languageCode = (string)textBlock.Tag;
            // The language code comes from the Tag set in AddTextBlock and is stored in the
            // registry, in Config and in the API manager before the panel retranslates.
            ClientToRegistryRegexController.WriteKeyToRegistry("Language", languageCode);
            Config.Instance.Language = languageCode;
            APIManager.SetLang(languageCode);
            rightPanelUserControl.SetTranslationTextAsync();
            // This runs after Language_tb is updated, so the new choice drops out of the list and
            // the previous one reappears.
            PopulateLanguageDropBoxList();
        }

        private void LanguageBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Visibility alone holds the open state. The border colour and arrow shape follow it.
            if (Language_DropBox.Visibility == Visibility.Collapsed)
            {
                LanguageBorder.BorderBrush = new SolidColorBrush(CaldeDor.PortalColor);
                Language_Arrow.Data = Geometry.Parse(Constants.ARROW_UP);
                Language_DropBox.Visibility = Visibility.Visible;
            }
            else
            {
                LanguageBorder.BorderBrush = new SolidColorBrush(Constants.BORDER_COLOR_GREY);
                Language_Arrow.Data = Geometry.Parse(Constants.ARROW_DOWN);
                Language_DropBox.Visibility = Visibility.Collapsed;
            }

        }

        private void VersionNumberTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {        
            // A triple click or more only reveals the selector; hiding happens in CheckLogLevel
            // when index 0 is chosen.
            if (e.ClickCount >= 3)
            {
                if (ComboBoxStackPanel.Visibility.Equals(System.Windows.Visibility.Collapsed))
                {
                    // DebugMode 1 selects Info, 2 selects Debug, and any other value, including 0
                    // or out-of-range numbers, selects Error.
                    switch (Config.Instance.DebugMode)
                    {
                        default:
                            ErrorComboBoxItem.IsSelected = true;
                            break;
                        case 1:
                            InfoComboBoxItem.IsSelected = true;
                            break;
                        case 2:
                            DebugComboBoxItem.IsSelected = true;
                            break;

                    }

                    ComboBoxStackPanel.Visibility = Visibility.Visible; 
                }
            }

        }

        private void LogLevelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without the panel the selection is neither shown nor persisted.
            if (rightPanelUserControl == null)
            {
                return;
            }
            CheckLogLevel();
            // The index is stored as text, for example "2", and the same number goes to
            // Config.DebugMode.
            ClientToRegistryRegexController.WriteKeyToRegistry("DebugMode", LogLevelComboBox.SelectedIndex.ToString());
            Config.Instance.DebugMode = LogLevelComboBox.SelectedIndex;
        }

        public void CheckLogLevel()
        {
            // Index 0 hides this page's selector and the panel's log-level indicator. Any other
            // index shows both and writes the selected value into the panel's text.
            if (LogLevelComboBox.SelectedIndex == 0)
            {
                ComboBoxStackPanel.Visibility = Visibility.Collapsed;
                rightPanelUserControl.LogLevelStackPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                ComboBoxStackPanel.Visibility = Visibility.Visible;
                rightPanelUserControl.LogLevelStackPanel.Visibility = Visibility.Visible;
                rightPanelUserControl.LogLevelTextBlock.Text = "Loglevel is: " + LogLevelComboBox.SelectedValue + " ";
            }
        }
    }
}
