/*
 * Runs a two-step device registration from one page. While Registered is false, a Register click
 * sends the sender's validated mail address to the registration API. Once Registered is true, a
 * click checks the typed device key against that address instead. The address from the latest
 * click is kept in a field so the hint link can request registration again. Success hands
 * navigation to the owning right panel control, and failures show either an inline key error or a
 * modal error dialog.
 */
namespace OutlookAddIn1.UserControls.Components
{
    using OutlookAddIn1.Utilities;
    using OutlookAddIn1.Dialogs;
    using OutlookAddIn1.UserRegistration;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class DeviceRegistrationPage : UserControl
    {
        private const string ErrorIconPath = "M11,15H13V17H11V15M11,7H13V13H11V7M12,2C6.47,2 2,6.5 2,12A10,10 0 0,0 12,22A10,10 0 0,0 22,12A10,10 0 0,0 12,2M12,20A8,8 0 0,1 4,12A8,8 0 0,1 12,4A8,8 0 0,1 20,12A8,8 0 0,1 12,20Z";

        /// <summary>
        /// Owning panel: every success path navigates through it, so it must be assigned before a
        /// successful click.
        /// </summary>
        public RightPanelUserControl rightPanelUserControl;
        /// <summary>
        /// Selects the click's mode: false sends a registration request, true verifies the entered
        /// key.
        /// </summary>
        public Boolean Registered = false;
        /// <summary>
        /// Address read on the last Register click, which the hint link handler reuses.
        /// </summary>
        private string userMail;

        public DeviceRegistrationPage()
        {
            InitializeComponent();
        }

        private void DeviceKey_tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Undoes the red text colour left by SetDeviceKeyError as soon as the key is edited.
            DeviceKeyTextbox.Foreground = new SolidColorBrush(Colors.Black);
        }

        private void DeviceKey_TextBox_GotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Hides the error and the placeholder hint while the key is being typed.
            DeviceKeyErrorTextBlock.Visibility = Visibility.Collapsed;
            DeviceCodeHintText.Visibility = Visibility.Collapsed;
        }


        private void DeviceKey_TextBox_LostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The placeholder comes back only when the box is left empty.
            if (DeviceKeyTextbox == null || DeviceKeyTextbox.Text.Equals(""))
            {
                DeviceCodeHintText.Visibility = Visibility.Visible;
            }
        }

        public void SetDeviceKeyError(string errorMessage)
        {
            DeviceKeyTextbox.Foreground = new SolidColorBrush(Constants.RED);
            DeviceKeyErrorTextBlock.Foreground = new SolidColorBrush(Constants.RED);
            DeviceKeyErrorTextBlock.Text = errorMessage;
            DeviceKeyErrorTextBlock.Visibility = Visibility.Visible;
        }

        private async void RegisterButton_Click(object sender, RoutedEventArgs e)
        {
            userMail = Sender.Sender.Instance.GetEmailAddres();
            OutlookAddIn1.Sys.ValidationResult validationResult = MailValidator.Instance.ValidateSenderMailAddress(userMail);
            // Returns before the button is disabled, so an invalid address leaves it clickable and
            // makes no API call.
            if (validationResult.IsInValid())
            {
                WPFDialogManager.SetDialog(Properties.Text.error,
                    ErrorIconPath,
                    validationResult.GetErrorMessage(),
                    new VersionNumberProvider().GetVersion(),
                    Visibility.Collapsed,
                    Properties.Text.ok,
                    Constants.RED,
                    "",
                    Visibility.Collapsed);
                return;
            }
            // Disabled for the awaited call to block repeat clicks, and re-enabled only on failure
            // because success navigates away.
            RegisterButton.IsEnabled = false;
            if (Registered)
            {   
                string result = await APIManager.VerifyDeviceKey(userMail,DeviceKeyTextbox.Text);
                // A null or empty result means success, and any other text is the error message.
                if (result != "" && result != null)
                {
                    RegisterButton.IsEnabled = true;
                    SetDeviceKeyError(result);
                }
                else
                {
                    // The address is stored in the registry, then the panel opens the invite view
                    // when no mail item is attached, otherwise the start page.
                    UserRegistrationController.WriteUserEmailApiKeyToRegistry(userMail);
                    if (rightPanelUserControl.CaldeDorMailItem == null)
                        rightPanelUserControl.NavigateToInvite(true);
                    else
                        rightPanelUserControl.ShowStartPage();
                }
            }
            else
            {
                string result = await APIManager.Register(userMail);
                if (result == "" || result == null)
                {
                    // Records the press on CaldeDor before moving to the second registration page.
                    CaldeDor.RegisterButtonPressed = true;
                    rightPanelUserControl.NavigateToRegisterPage2();
                }
                else
                {
                    RegisterButton.IsEnabled = true;
                    CaldeDorDialog dialog = new CaldeDorDialog();
                    dialog.SetDialog(Properties.Text.error,
                    ErrorIconPath,
                    result,
                    new VersionNumberProvider().GetVersion(),
                    Visibility.Collapsed,
                    Properties.Text.ok,
                    Constants.RED,
                    "",
                    Visibility.Collapsed);
                    dialog.ShowDialog();
                }
            }
        }

        private async void DeviceCodeInfoText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Resends registration for the stored address and reports only failures.
            String result = await APIManager.Register(userMail);
            if (result != "" && result != null)
            {
                CaldeDorDialog dialog = new CaldeDorDialog();
                dialog.SetDialog(Properties.Text.error,
                   ErrorIconPath,
                   result,
                    new VersionNumberProvider().GetVersion(),
                    Visibility.Collapsed,
                    Properties.Text.ok,
                    Constants.RED,
                    "",
                    Visibility.Collapsed);
                dialog.ShowDialog();
            }
        }
    }
}
