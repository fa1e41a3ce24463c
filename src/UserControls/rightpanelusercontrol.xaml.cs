/*
 * Drives the side panel: it decides which page to show, moves between pages with a short slide
 * animation and keeps the header icons (back arrow, invite, settings, close) consistent with the
 * page shown. Configure runs first for each mail item (or with none, for the invite-only view) and
 * reads server availability once into serverAvailable; most navigation depends on that flag. When
 * the server is unreachable, CheckConnection starts a one-second timer whose Elapsed handler
 * counts down on the UI thread and, when the count ends, checks the server again; on success
 * RestartCaldeDorAsync reloads the settings and runs Configure again. Portal colour and translated
 * texts are pushed into the child pages by SetPortalColors and SetTranslationTextAsync.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using AddinExpress.Extensions;
using AddinExpress.OL;
using System.Windows.Media.Animation;
using OutlookAddIn1.Api;
using OutlookAddIn1.Api.model;
using OutlookAddIn1.Mail;
using OutlookAddIn1.Sys;
using OutlookAddIn1.UserControls.Components;
using OutlookAddIn1.UserRegistration;
using OutlookAddIn1.Utilities;
using System.Windows.Media;
using System.Globalization;
using System.Timers;
using System.Windows.Threading;

using System.Windows.Automation.Peers;
using OutlookAddIn1.Dlp;
using OutlookAddIn1.ApplicationManagement;
using Config = OutlookAddIn1.Config;
using Text = OutlookAddIn1.Properties.Text;

namespace OutlookAddIn1.UserControls
{   /// <summary>
    /// Interaction logic for RightPanelUserControl.xaml
    /// </summary>
    public partial class RightPanelUserControl : UserControl
    {

        /// <summary>
        /// Horizontal offset, in device-independent units, that the current page slides to (400 to
        /// the left) before the target page replaces it.
        /// </summary>
        private static readonly double ANIMATION_TO_VALUE = -400.0;

        /// <summary>
        /// Length of that slide; NavigateToPage and NavigateToInvite both use it.
        /// </summary>
        private static readonly Duration ANIMATION_DURATION = new Duration(System.TimeSpan.FromMilliseconds(250));

        /// <summary>
        /// Holds the fromRibbon argument of the last NavigateToInvite call, so that after a
        /// reconnect RestartCaldeDorAsync can return to the invite page instead of configuring a
        /// mail item.
        /// </summary>
        private bool inviteFromRibbon = false;
        /// <summary>
        /// Countdown value shown in CheckConnectionTB; CheckConnection sets it to 10 and
        /// RetryConnectingWithCaldeDor lowers it by one per tick.
        /// </summary>
        private int seconds;
        

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why its handler
        /// goes through the Dispatcher before touching any control.
        /// </summary>
        private System.Timers.Timer ConnectionCheckTimer = new System.Timers.Timer();
        /// <summary>
        /// Number of countdowns that have reached zero; it picks the length of the next countdown
        /// (20, 20, then 30 from the third on).
        /// </summary>
        private int retryCount = 0;

        public CaldeDorMailItem CaldeDorMailItem { get; set; }

        /// <summary>
        /// When true, closing the panel leaves the mail's encryption setting unchanged (see
        /// CloseButtonPressed).
        /// </summary>
        public bool Forced { get; set; }

        public string CurrentUserEmailAdress { get; set; }

        /// <summary>
        /// Only SetSendMode writes this, so the link-creation option on HomePage stays in step with
        /// the mode.
        /// </summary>
        public SendMode SendMode { get; private set; }

        public string SenderMobileNumber { get; set; }

        public bool TwoFactorAuthenticationRequired { get; set; }

        public bool CompanyPasswordDisabled { get; set; }

        /// <summary>
        /// Set by RestartCaldeDorAsync just before it calls Configure again; Configure reads it
        /// once and clears it, so the reconnect pass keeps the existing right panel instead of
        /// hiding it.
        /// </summary>
        public bool RestartConnection { get; set; }

        /// <summary>
        /// Last result of APIManager.IsServerAvailable; while false, NavigateToPage only hides the
        /// current page and the countdown panel is shown instead.
        /// </summary>
        private bool serverAvailable { get; set; }

        public RightPanelUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the panel for one mail item, or for none when called for the invite-only view.
        /// The order matters: server availability is read first, the pages get their back-reference
        /// before any of them is shown, and colours and translations are applied only after the
        /// early returns for no form, no mail item or no server.
        /// </summary>
        public void Configure(CaldeDorMailItem caldeDorMailItem)
        {
            // Failing to focus the mail item is only logged, so configuration continues.
            try
            {
                WindowFocusUtil.SetFocusToMailItem();
            }
            catch (System.Exception ex)
            {
                EventLogger.LogError(string.Format("Failed to set focus to mail item. Message: {0}. Stacktrace: {1}. Exception to string: {2}", ex.Message, ex.StackTrace, ex.ToString()), "");
            }

            serverAvailable = APIManager.IsServerAvailable();

            // Each child page gets a reference back to this control so its buttons can call the
            // navigation methods here.
            DeviceRegistrationPage.rightPanelUserControl = this;
            SenderMobilePhoneNumberPage.rightPanelUserControl = this;
            InvitePage.RightPanelUserControl = this;
            HomePage.RightPanelUserControl = this;
            SelectionPage.RightPanelUserControl = this;
            // The close button is shown only when a mail item exists; the invite-only view (null
            // item) keeps it hidden here.
            if (caldeDorMailItem != null)
            {
                CloseButton.Visibility = Visibility.Visible;
            }
                
            // With a null item the null-conditional passes null on to GetSenderSMTPAddress.
            CurrentUserEmailAdress = MailUtil.GetSenderSMTPAddress(caldeDorMailItem?.MailItem);

            Sender.Sender.Instance.SetEmailAddres(CurrentUserEmailAdress);

            if (serverAvailable)
            {
                // Full-mail-only mode sends the whole message; every other setup starts in files
                // mode, which may show the link-creation option.
                if (CaldeDor.PluginSettingsV2.CaldeDorForFullMailOnly)
                {
                    SetSendMode(SendMode.FULL_MAIL);
                }
                else
                {
                    SetSendMode(SendMode.FILES);
                }
                // An unregistered sender who must register gets the registration page; if the
                // register button was already pressed, the device-code step is shown instead of
                // the first step.
                if (UserRegistrationController.IsRegisrationRequiredButNotRegistered(CurrentUserEmailAdress))
                {
                    HomePage.CurrentUserEmailAdress = CurrentUserEmailAdress;
                    Sender.Sender.Instance.SetEmailAddres(CurrentUserEmailAdress);
                    this.SenderMobilePhoneNumberPage.Visibility = Visibility.Hidden;
                    if (CaldeDor.RegisterButtonPressed)
                    {
                        NavigateToRegisterPage2();
                    }
                    else
                    {
                        ShowRegistrationMenu();
                    }
                }
                else
                {
                    // With both single-mode flags off the user first chooses a mode on
                    // SelectionPage, and the invite icon is hidden there; otherwise HomePage is
                    // shown directly.
                    if (HasSelectionMenu())
                    {
                        HomePage.Visibility = Visibility.Hidden;
                        InviteButton.Visibility = Visibility.Hidden;
                        SelectionPage.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.SelectionPage.Visibility = Visibility.Hidden;
                        this.HomePage.Visibility = Visibility.Visible;
                    }
                }
            }
            
            this.SenderMobilePhoneNumberPage.ConfirmButton.Focus();

            // The recipient list of the invite page starts hidden every time the panel is
            // configured.
            this.InvitePage.InviteRecipientsTextBlock.Visibility = Visibility.Hidden;
            this.InvitePage.InviteRecipientBorder.Visibility = Visibility.Hidden;

            // Form of the first Add-in Express forms-manager item for the current context; when
            // there is none, nothing further is configured.
            ADXOlRightPanel rightPanel = (ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetCurrentForm();

            if (rightPanel == null)
            {
                return;
            }

            // If this mail item already had a panel and this is not a reconnect pass, the old
            // panel is hidden and marked so Deconfigure does not hide it again; on a reconnect
            // pass the flag is consumed and the panel is kept.
            if (caldeDorMailItem != null)
            {
                if (caldeDorMailItem.RightPanel != null && !RestartConnection)
                {
                    caldeDorMailItem.RightPanel.Hide();
                    caldeDorMailItem.IsOldRightPanelHidden = true;
                } else
                {
                    RestartConnection = false;
                    caldeDorMailItem.IsOldRightPanelHidden = false;
                }

                CaldeDorMailItem = caldeDorMailItem;
                CaldeDorMailItem.RightPanel = rightPanel;
            } else
            {
                // Without a mail item the panel is hidden and the rest (colours, translations,
                // HomePage setup) is skipped.
                rightPanel?.Hide();
                return;
            }

            // A mail that is not being sent encrypted keeps its item reference but its panel is
            // hidden.
            if (!CaldeDorMailItem.SendEncrypted)
            {
                CaldeDorMailItem.RightPanel.Hide();
            }

            // When the sender number box already holds text, its floating hint is shown.
            if (!SenderMobilePhoneNumberPage.SenderNumber_tb.Text.Equals(""))
            {
                SenderMobilePhoneNumberPage.SenderNumber_Floating_Hinttext.Visibility = Visibility.Visible;
            }

            // Without a server connection every page is hidden and only the countdown panel and
            // close button remain; the method stops before colours, translations and HomePage
            // setup.
            if (serverAvailable)
            {
                CountDownStackPanel.Visibility = Visibility.Hidden;
                SideIconsStackPanel.Visibility = Visibility.Visible;
            } else
            {
                SelectionPage.Visibility = Visibility.Hidden;
                HomePage.Visibility = Visibility.Hidden;
                SideIconsStackPanel.Visibility = Visibility.Hidden;
                CountDownStackPanel.Visibility = Visibility.Visible;
                SenderMobilePhoneNumberPage.Visibility = Visibility.Hidden;
                DeviceRegistrationPage.Visibility = Visibility.Hidden;
                InvitePage.Visibility = Visibility.Hidden;
                CloseButton.Visibility = Visibility.Visible;
                return;
            }

            SetPortalColors();
            // Not awaited: Configure continues as soon as SetTranslationTextAsync reaches its
            // first await that does not finish at once, and the remaining text updates happen
            // later on the UI thread.
            SetTranslationTextAsync();

            EventLogger.LogDebug("RightPanel successfully configured.", "");

            ((ADXTopbar)AddinExpress.OL.ADXOlFormsManager.CurrentInstance.Items[1].GetCurrentForm()).Visible = false;

            HomePage.Configure(caldeDorMailItem);
            ProgressBarPage.CaldeDorMailItem = caldeDorMailItem;

            // An invalid licence replaces whatever page was chosen above with the invalid-licence
            // page.
            if (serverAvailable && !CaldeDor.PluginSettingsV2.LicenseValid)
            { 
                ShowInvalidLicensePage();
            }
        }

        /// <summary>
        /// Switches from the currently visible page (found by GetActivePage) to the given one. If
        /// no page is visible, the target appears at once; otherwise the current page slides left
        /// and the swap happens when the animation completes.
        /// </summary>
        public void NavigateToPage(UserControl to)
        {
            PageTitleDockPanel.Visibility = Visibility.Hidden;
            UserControl from = GetActivePage();

            // Offline, the current page is only hidden and the target is not shown, leaving the
            // countdown panel in view.
            if (!serverAvailable && from != null)
            {
                from.Visibility = Visibility.Hidden;
                return;
            }

            if (from == null)
            {
                to.Visibility = Visibility.Visible;
                return;
            }

            // Leaving the mode selection for anything but registration swaps the header icons for
            // a back arrow and, for HomePage or InvitePage, shows a title naming the chosen
            // action; e.g. SendMode FILES going to HomePage gives the upper-cased send-files title
            // with the encrypt-files icon.
            if (from == SelectionPage && to != DeviceRegistrationPage)
            {
                BackArrowButton.Visibility = Visibility.Visible;
                InviteIcon.Visibility = Visibility.Hidden;
                SettingsButton.Visibility = Visibility.Hidden;
                if (to == HomePage || to == InvitePage)
                {
                    if (!CaldeDor.PluginSettingsV2.CaldeDorForAttachmentsOnly.AttachmentsOnlyEnabled && !CaldeDor.PluginSettingsV2.CaldeDorForFullMailOnly)
                    {
                        PageTitleDockPanel.Visibility = Visibility.Visible;
                        if (to == InvitePage)
                        {
                            PageTitleTextBlock.Text = Properties.Text.SendInviteButtonTitle.ToUpper();
                            PageTitleIconPath.Style = FindResource("InviteIcon") as Style;
                        }
                        else if (SendMode == SendMode.FILES)
                        {
                            PageTitleTextBlock.Text = Properties.Text.SendFilesPageTitle.ToUpper();
                            PageTitleIconPath.Style = FindResource("EncryptFilesIcon") as Style;
                        }
                        else
                        {
                            PageTitleTextBlock.Text = Properties.Text.SendMailPageTitle.ToUpper();
                            PageTitleIconPath.Style = FindResource("EncryptEmailIcon") as Style;
                        }
                    }
                }
            }
            var animation = new DoubleAnimation(ANIMATION_TO_VALUE, ANIMATION_DURATION);
            // The target's transform is reset because a page that was slid out earlier keeps its
            // -400 offset and would otherwise appear off position.
            animation.Completed += (sender, e) => { from.Visibility = Visibility.Hidden; 
                                                    to.Visibility = Visibility.Visible;
                                                    to.RenderTransform = new TranslateTransform(0, 0);
                                                  };
            // A fresh transform each time, so the slide always starts from offset 0 whatever a
            // previous animation left behind.
            from.RenderTransform = new TranslateTransform(0, 0);
            from.RenderTransform.BeginAnimation(TranslateTransform.XProperty, animation);
        }

        /// <summary>
        /// Stores the mode and adjusts the link-creation option on HomePage: FULL_MAIL hides it
        /// (space kept), FILES shows it only when link creation is enabled and otherwise collapses
        /// it (no space kept). Any other value only changes SendMode.
        /// </summary>
        public void SetSendMode(SendMode mode)
        {
            SendMode = mode;
            switch (mode)
            {
                case SendMode.FULL_MAIL:
                    HomePage.EnableTransferLinkCreationBorder.Visibility = Visibility.Hidden;
                    break;
                case SendMode.FILES:
                    HomePage.EnableTransferLinkCreationBorder.Visibility = CaldeDor.PluginSettingsV2.EnableLinkCreation ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Called when the sender address changes: the new address is passed to the sender, then
        /// registration is checked again for it, giving either the registration flow (first step or
        /// device-code step) or the normal start page.
        /// </summary>
        public void SetChangedMailAddress(string mailAddress) 
        {
            Sender.Sender.Instance.SetEmailAddres(mailAddress);
            if (UserRegistrationController.IsRegisrationRequiredButNotRegistered(mailAddress))
            {
                Sender.Sender.Instance.SetEmailAddres(mailAddress);
                if (CaldeDor.RegisterButtonPressed)
                {
                    NavigateToRegisterPage2();
                }
                else
                {
                    ShowRegistrationMenu();
                }
            }
            else
            {
                ShowStartPage();
            }
        }

        /// <summary>
        /// Subscribes the countdown handler to the timer once; CheckConnection calls it right after
        /// enabling the timer.
        /// </summary>
        private void StartCountDown()
        {
            ConnectionCheckTimer.Elapsed -= new ElapsedEventHandler(RetryConnectingWithCaldeDor);
            ConnectionCheckTimer.Elapsed += new ElapsedEventHandler(RetryConnectingWithCaldeDor);
        }

        /// <summary>
        /// Runs when the panel is loaded. A mail item that already has a TopBar is left as it is;
        /// otherwise the panel is configured for the active inspector's item.
        /// </summary>
        private void RightPanel_Loaded(object sender, RoutedEventArgs e)
        {
            CaldeDorMailItem mailItem = CaldeDorMailItem;
            if (mailItem != null && mailItem.TopBar != null)
            {
                return;
            }

            Configure(GetCaldeDorMailItem());

            // Uses the mail item read before Configure ran, and fills the sender number only for a
            // registered sender while the server is reachable.
            string senderMailAddress = MailUtil.GetSenderSMTPAddress(mailItem?.MailItem);
            if (UserRegistrationController.IsUserRegistered(senderMailAddress) && serverAvailable)
            {
                SetSenderMobileNumber(senderMailAddress);
            }
        }

        /// <summary>
        /// Reconnect path, called once the server answers again. It reloads the plugin settings in
        /// the UI language, stores them and the parsed primary portal colour, then on the UI thread
        /// hides the countdown, stops the timer and configures the panel again.
        /// </summary>
        private async Task RestartCaldeDorAsync()
        {
            // Tells Configure that this is a reconnect pass so the existing right panel is kept.
            RestartConnection = true;
            TypedApiResult<PluginSettingsV2> result = await APIManager.GetOutlookSettings(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            // If the settings request fails, the earlier settings and colour stay in use and the
            // panel is still configured again below.
            if (result.Success)
            {
                EventLogger.LogInfo("The plugin settings are retrieved successfully from the server.", "");
                CaldeDor.PluginSettingsV2 = result.Value;
                EventLogger.LogInfo(CaldeDor.PluginSettingsV2.ToString(), "");
                // The primary colour string is parsed by WPF's ColorConverter (for example
                // "#FF0000" gives red); a string it cannot parse throws here.
                CaldeDor.PortalColor = (Color)ColorConverter.ConvertFromString(CaldeDor.PluginSettingsV2.StyleSettings.Colors.PrimaryColor);
                EventLogger.LogInfo("The plugin settings have been initialized successfully. \n", "");
            }

            ((ADXTopbar)AddinExpress.OL.ADXOlFormsManager.CurrentInstance.Items[1].GetCurrentForm()).Visible = false;
            this.ProgressBarPage.CaldeDorMailItem = this.CaldeDorMailItem;
            // ContextIdle priority lets pending input and rendering finish before the panel is
            // rebuilt.
            this.Dispatcher.Invoke(() => {
                CountDownStackPanel.Visibility = Visibility.Hidden;
                ConnectionCheckTimer.Stop();
                // With a known mail item, configuring it is all that is needed.
                if (CaldeDorMailItem != null)
                {
                    Configure(CaldeDorMailItem);
                    return;
                }

                Inspector inspector = Globals.CaldeDor.Application.ActiveInspector();
                // Without a mail item but coming from the invite flow, the invite page is reopened
                // instead of configuring a mail.
                if (inviteFromRibbon)
                {
                    NavigateToInvite(true);
                    return;
                }
                // Without an inspector there is no item to wrap, so the panel is configured for none.
                if (inspector == null)
                {
                    Configure(null);
                    return;
                }

                // Otherwise the active inspector's item is wrapped (existing wrapper or a new
                // one), configured and marked for encrypted sending; then the panel is shown and
                // the top bar hidden for that inspector.
                CaldeDorMailItem mailItem = RetrieveCaldeDorMailItem(inspector.CurrentItem);
                Configure(mailItem);
                mailItem.SendEncrypted = true;

                ((ADXOlRightPanel)AddinExpress.OL.ADXOlFormsManager.CurrentInstance.Items[0].GetForm(inspector)).Visible = true;
                ((ADXTopbar)AddinExpress.OL.ADXOlFormsManager.CurrentInstance.Items[1].GetForm(inspector)).Hide();
            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Timer tick, once per second. On the UI thread it shows the current count and lowers it;
        /// with seconds = 10 the text counts 10 down to 1, and after the tenth tick seconds reaches
        /// 0, a new countdown length is chosen, the timer is restarted and the server is checked.
        /// </summary>
        private void RetryConnectingWithCaldeDor(Object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(async () =>
            {
                CheckConnectionTB.Text = "Trying to look for a connection " + seconds--;
                if (seconds == 0)
                {
                    // First and second resets give 20 seconds, the third and later give 30.
                    switch (++retryCount)
                    {
                        case 1:
                            seconds = 20;
                            break;
                        case 2:
                            seconds = 20;
                            break;
                        case 3:
                            seconds = 30;
                            break;
                        default:
                            seconds = 30;
                            break;                
                    }
                    // Stop then Start restarts the one-second interval from now.
                    ConnectionCheckTimer.Stop();
                    ConnectionCheckTimer.Start();

                    serverAvailable = APIManager.IsServerAvailable();
                    if (serverAvailable)
                    {
                        // Not awaited; the reconnect runs on while this tick returns.
                        RestartCaldeDorAsync();
                    }
                }
            }, DispatcherPriority.ContextIdle);   
        }

        /// <summary>
        /// Reuses the wrapper the ApplicationManager already tracks for this Outlook item and
        /// creates one only when none is found.
        /// </summary>
        private static CaldeDorMailItem RetrieveCaldeDorMailItem(MailItem mailItem)
        {
            CaldeDorMailItem caldeDorMailItem = ApplicationManager.Instance.GetCorrespondingCaldeDorMailItemForMailItem(mailItem);

            if (caldeDorMailItem == null)
            {
                caldeDorMailItem = CreateNewMailItem(mailItem);
            }

            return caldeDorMailItem;
        }

        private static CaldeDorMailItem CreateNewMailItem(MailItem mailItem)
        {
            EventLogger.LogDebug("No corresponding CaldeDorMailItem found for MailItem, instantiating a new CaldeDorMailItem", "");
            return MailItemWrapperFactory.Instance.CreateCaldeDorMailItemWrapper(mailItem, null, null, null);
        }

        /// <summary>
        /// Starts the retry countdown only while the server is unreachable and no countdown is
        /// running, so repeated calls do not restart it.
        /// </summary>
        internal void CheckConnection()
        {
            if (!serverAvailable && !ConnectionCheckTimer.Enabled)
            {
                seconds = 10;
                ConnectionCheckTimer.Interval = 1000; // 1 seconds
                ConnectionCheckTimer.Enabled = true;
                StartCountDown();
            }
        }

        public void DisableCloseButton()
        {
            CloseButton.Visibility = Visibility.Hidden;
        }

        public void EnableCloseButton()
        {
            CloseButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Looks up the sender in the address book for that address; returns null when no contact
        /// is found or it has no mobile number.
        /// </summary>
        private async Task<string> GetActiveUserMobileNumberFromAddressBook(string senderMailAddress)
        {
            return (await AddressBook.AddressBookFactory.GetInstance(senderMailAddress).GetContact(senderMailAddress))?.MobileNr;
            
        }

        /// <summary>
        /// Applies the portal colour to buttons, icons and progress bars across all pages. One
        /// brush is shared by all of them.
        /// </summary>
        private void SetPortalColors()
        {
            SolidColorBrush brush = new SolidColorBrush(CaldeDor.PortalColor);

     
            DeviceRegistrationPage.RegisterButton.Background = brush;
            DeviceRegistrationPage.DeviceRegistrationIcon.Fill = brush;
            InviteIcon.Fill = brush;
            InvitePage.InviteSendButton.Background = brush;
            SettingsIcon.Fill = brush;
            ProgressBarPage.progressbar.Foreground = brush;
            HomePage.progressbar.Foreground = brush;
            HomePage.CopyButton.Fill = brush;
            HomePage.TransferLinkDownloadButton.Background = brush;
            HomePage.CancelTransferButton.Background = brush;
            HomePage.MinusButton.Fill = brush;
            HomePage.MinusButtonDate.Fill = brush;
            HomePage.calendar.Fill = brush;
            HomePage.downloadsIcon.Fill = brush;
            HomePage.FirstVerificationIcon.Fill = brush;
            HomePage.SecondVerificationIcon.Fill = brush;
            HomePage.FirstVerificationArrow.Fill= brush;
            HomePage.SecondVerificationArrow.Fill= brush;
            HomePage.Password_Revealed_Button.Fill = brush;
            BackArrowIcon.Fill = brush;
            SenderMobilePhoneNumberPage.Language_Arrow.Fill = brush;
            SenderMobilePhoneNumberPage.ConfirmButton.Background = brush;
            ProgressBarPage.CancelTransferButton.Background = brush;
            CloseIcon.Fill = brush;
            // Stored as a resource under the key CaldeDorColor on SelectionPage and on this
            // control, so elements that look up that key get the portal colour.
            SelectionPage.Resources["CaldeDorColor"] = brush;
            this.Resources["CaldeDorColor"] = brush;
        }

        /// <summary>
        /// Fills the settings page from the address book. A non-empty number is shown in the text
        /// box, its hint hidden and the confirm button disabled; without a mail item the back arrow
        /// is then offered. With no number the back arrow is collapsed.
        /// </summary>
        private async Task SetSenderMobileNumberFromAddressBookAsync(string senderMailAddress)
        {
            AddressBook.Contact contact = await AddressBook.AddressBookFactory.GetInstance(senderMailAddress).GetContact(senderMailAddress);
       
            // A null contact, a null number and an empty number are all treated as no number.
            if (contact?.MobileNr != null && !contact.MobileNr.Equals(""))
            {
                SenderMobileNumber = contact.MobileNr;
                if (CaldeDorMailItem == null)
                {
                    BackArrowButton.Visibility = Visibility.Visible;
                }
                SenderMobilePhoneNumberPage.SenderNumber_Hinttext.Visibility = Visibility.Hidden;
                SenderMobilePhoneNumberPage.SenderNumber_tb.Text = SenderMobileNumber;
                SenderMobilePhoneNumberPage.ConfirmButton.IsEnabled = false;
            }
            else
            {
                BackArrowButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Fills the sender number on the UI thread and, once that lookup has finished, checks
        /// whether SMS verification forces the settings page.
        /// </summary>
        private async void SetSenderMobileNumber(string senderMailAddress)
        {
            this.Dispatcher.Invoke( async () =>
            {
                await SetSenderMobileNumberFromAddressBookAsync(senderMailAddress);
                CheckSenderPhoneNumber(senderMailAddress);
            }, DispatcherPriority.Normal);
            
        }

        /// <summary>
        /// Queues the SMS check at ContextIdle priority, after pending UI work.
        /// </summary>
        private void CheckSenderPhoneNumber(string senderMailAddress)
        {
            this.Dispatcher.Invoke(() =>
            {
                CheckIfSMSIsRequiredAsync(senderMailAddress);
            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// When SMS is an allowed verification and the sender has no mobile number in the address
        /// book, the settings page is shown with the invite icon and back arrow hidden; while a
        /// mail item is open the close button is hidden as well. A null AllowedVerifications skips
        /// the check.
        /// </summary>
        private async Task CheckIfSMSIsRequiredAsync(string senderMailAddress)
        {
            var number = await GetActiveUserMobileNumberFromAddressBook(senderMailAddress);

            if (CaldeDor.AllowedVerifications != null)
            {
                if (CaldeDor.AllowedVerifications.Contains("SMS")
                    && number == null)
                {
                    ShowSettingsMenu();
                    InviteButton.Visibility = Visibility.Hidden;
                    BackArrowButton.Visibility = Visibility.Hidden;

                    if (CaldeDorMailItem != null)
                    {
                        CloseButton.Visibility = Visibility.Hidden;                 
                    }
                }
            }
        }

        /// <summary>
        /// Finds the wrapper for the active inspector's item through the id stored in its
        /// MAIL_ITEM_ID user property; returns null when no inspector is open.
        /// </summary>
        public CaldeDorMailItem GetCaldeDorMailItem()
        {
            Inspector inspector = Globals.CaldeDor.Application.ActiveInspector();
            if (inspector != null)
                return ApplicationManager.GetCorrespondingCaldeDorMailItemForId(UserPropertyUtil.GetValue(inspector.CurrentItem as MailItem, UserPropertyName.MAIL_ITEM_ID));
            return null;
        }

        private void SettingsButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clears any earlier notification before the settings page opens from the header icon.
            SenderMobilePhoneNumberPage.SenderNumberNotification_tb.Visibility = Visibility.Collapsed;
            ShowSettingsMenu();
        }

        /// <summary>
        /// Opens the sender settings page and hides the settings icon while it is shown.
        /// </summary>
        public void ShowSettingsMenu()
        {
            SettingsButton.Visibility = Visibility.Hidden;

            string senderMailAddress = MailUtil.GetSenderSMTPAddress(CaldeDorMailItem?.MailItem);
            // Not awaited: when the address-book lookup completes after this method returns, its
            // own back-arrow setting replaces the one chosen below.
            SetSenderMobileNumberFromAddressBookAsync(senderMailAddress);

            // Without a mail item and with no number entered, there is nowhere to go back to, so
            // the back arrow stays hidden.
            if (CaldeDorMailItem == null && SenderMobilePhoneNumberPage.SenderNumber_tb.Text.Equals(""))
            {
                BackArrowButton.Visibility = Visibility.Hidden;
            }
            else
            {
                BackArrowButton.Visibility = Visibility.Visible;
            }
            NavigateToPage(SenderMobilePhoneNumberPage);
        }

        /// <summary>
        /// First registration step: the device-code fields are hidden and all header icons removed
        /// so the user can only register.
        /// </summary>
        public void ShowRegistrationMenu()
        {
            DeviceRegistrationPage.DeviceCodeBorder.Visibility = Visibility.Hidden;
            DeviceRegistrationPage.DeviceCodeInfoText.Visibility = Visibility.Hidden;
            DeviceRegistrationPage.DeviceCodeBorderLabel.Visibility = Visibility.Hidden;

            SettingsButton.Visibility = Visibility.Hidden;
            BackArrowButton.Visibility = Visibility.Hidden;
            SideIconsStackPanel.Visibility = Visibility.Hidden;
            NavigateToPage(DeviceRegistrationPage);
        }


        /// <summary>
        /// Without a mail item the start page is the invite page, reached through NavigateToInvite
        /// so its licence and registration checks run again.
        /// </summary>
        private void BackArrowButton_Click(object sender, RoutedEventArgs e)
        {
            if (CaldeDorMailItem == null)
            {
                NavigateToInvite(true);
                return;
            }

            ShowStartPage();
        }

        /// <summary>
        /// Chooses the start page: InvitePage without a mail item, otherwise SelectionPage when the
        /// user picks a mode, or HomePage (with the invite icon) when only one mode exists.
        /// Restores the header icons and tidies the page being left before navigating.
        /// </summary>
        public void ShowStartPage()
        {
            UserControl newStartpage;

            if (CaldeDorMailItem == null)
            {
                newStartpage = InvitePage;
            } else
            {
                if (!HasSelectionMenu())
                {
                    newStartpage = HomePage;
                    InviteButton.Visibility = Visibility.Visible;
                } else
                {
                    newStartpage = SelectionPage;
                }
            }

            BackArrowButton.Visibility = Visibility.Collapsed;
            SettingsButton.Visibility = Visibility.Visible;
            SideIconsStackPanel.Visibility = Visibility.Visible;
            UserControl activePage = GetActivePage();

            // Leaving the invite page clears its input; leaving the settings page hides its
            // notification.
            if (InvitePage == activePage)
            {
                InvitePage.ResetInvitePage();
            } else if (SenderMobilePhoneNumberPage == activePage)
            {
                SenderMobilePhoneNumberPage.SenderNumberNotification_tb.Visibility = Visibility.Collapsed;
            }

            NavigateToPage(newStartpage);
        }
        /// <summary>
        /// Second registration step, shown once the register button has been pressed: the
        /// device-code fields appear, the button asks for confirmation and the page is marked as
        /// registered; header icons stay hidden.
        /// </summary>
        public void NavigateToRegisterPage2()
        {
            DeviceRegistrationPage.DeviceCodeBorder.Visibility = Visibility.Visible;
            DeviceRegistrationPage.DeviceCodeInfoText.Visibility = Visibility.Visible;
            DeviceRegistrationPage.DeviceCodeBorderLabel.Visibility = Visibility.Visible;
            DeviceRegistrationPage.DeviceRegistrationStackPanel.Visibility = Visibility.Visible;
            DeviceRegistrationPage.RegisterButton.Content = Properties.Text.Confirm;
            DeviceRegistrationPage.RegisterDeviceInfoTextBlock.Text = Properties.Text.ConfirmRegistration;
            DeviceRegistrationPage.Registered = true;
            DeviceRegistrationPage.RegisterButton.IsEnabled = true;
            SettingsButton.Visibility = Visibility.Hidden;
            BackArrowButton.Visibility = Visibility.Hidden;
            SideIconsStackPanel.Visibility = Visibility.Hidden;
            NavigateToPage(DeviceRegistrationPage);
        }


        /// <summary>
        /// The header invite icon passes false, so a later reconnect does not reopen the invite
        /// page by itself.
        /// </summary>
        private void InviteButton_Click(object sender, RoutedEventArgs e)
        {
            NavigateToInvite(false);
        }

        /// <summary>
        /// Opens the invite page. Offline it shows the countdown instead. Online, a slide animation
        /// is started on the page currently in the way, and NavigateToInvitePageAnimationComplete
        /// performs the actual switch when it ends.
        /// </summary>
        public async void NavigateToInvite(bool fromRibbon)
        {
            // Remembered for RestartCaldeDorAsync.
            inviteFromRibbon = fromRibbon;

            if (!serverAvailable)
            {
                SettingsButton.Visibility = Visibility.Hidden;
                CountDownStackPanel.Visibility = Visibility.Visible;
                HomePage.Visibility = Visibility.Hidden;
            }
            else
            {
                SetPortalColors();

                // Create the animation
                DoubleAnimation animation = new DoubleAnimation(ANIMATION_TO_VALUE, ANIMATION_DURATION);
                // The switch to the invite page happens only in this handler, so a branch below
                // that starts no animation never reaches it.
                animation.Completed += NavigateToInvitePageAnimationComplete;


                // From the ribbon the texts are refreshed first and the licence checked, because
                // the panel may not have been configured for a mail item.
                if (fromRibbon)
                {
                    await SetTranslationTextAsync();

                    if (!CaldeDor.PluginSettingsV2.LicenseValid)
                    {
                        ShowInvalidLicensePage();
                        return;
                    }

                    // A registered sender slides the settings page out; an unregistered one either
                    // sees the device-code step (when the register button was pressed, with no
                    // animation) or slides HomePage out.
                    if (UserRegistrationController.IsUserRegistered(MailUtil.GetSenderSMTPAddress(this.CaldeDorMailItem?.MailItem)))
                    {
                        this.DeviceRegistrationPage.Visibility = Visibility.Hidden;
                        this.InviteIcon.Visibility = Visibility.Visible;
                        this.SenderMobilePhoneNumberPage.RenderTransform = new TranslateTransform(0, 0);
                        this.SenderMobilePhoneNumberPage.RenderTransform.BeginAnimation(TranslateTransform.XProperty, animation);                
                    }
                    else
                    {
                        if (CaldeDor.RegisterButtonPressed)
                        {
                            DeviceRegistrationPage.DeviceCodeBorder.Visibility = Visibility.Visible;
                            DeviceRegistrationPage.DeviceCodeInfoText.Visibility = Visibility.Visible;
                            DeviceRegistrationPage.DeviceCodeBorderLabel.Visibility = Visibility.Visible;
                            DeviceRegistrationPage.DeviceRegistrationStackPanel.Visibility = Visibility.Visible;
                            DeviceRegistrationPage.RegisterButton.Content = Properties.Text.Confirm;
                            DeviceRegistrationPage.RegisterDeviceInfoTextBlock.Text = Properties.Text.ConfirmRegistration;
                            DeviceRegistrationPage.RegisterButton.IsEnabled = true;
                        }
                        else
                        {
                            this.HomePage.RenderTransform = new TranslateTransform(0, 0);
                            this.HomePage.RenderTransform.BeginAnimation(TranslateTransform.XProperty, animation);
                        }
                    }
                }
                else
                {
                    HomePage.RenderTransform = new TranslateTransform(0, 0);
                    HomePage.RenderTransform.BeginAnimation(TranslateTransform.XProperty, animation);
                }

                this.CloseButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shows only the invalid-licence text by hiding every other page and the header icons.
        /// </summary>
        private void ShowInvalidLicensePage()
        {
            BackArrowButton.Visibility = Visibility.Hidden;
            SideIconsStackPanel.Visibility = Visibility.Hidden;
            SelectionPage.Visibility = Visibility.Hidden;
            HomePage.Visibility = Visibility.Hidden;
            DeviceRegistrationPage.Visibility = Visibility.Hidden;
            InvitePage.Visibility = Visibility.Hidden;
            SenderMobilePhoneNumberPage.Visibility = Visibility.Hidden;
            InvalidLicensePage.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Finishes the switch to the invite page after the slide. It stops early while
        /// registration is still required, and sends the user to the settings page when no mail
        /// item is open, SMS verification is allowed and the sender has no mobile number.
        /// </summary>
        public async void NavigateToInvitePageAnimationComplete(object sender, EventArgs e)
        {
            // Re-enabled here so the registration page is usable if it stays in view.
            this.DeviceRegistrationPage.RegisterButton.IsEnabled = true;

            string senderMailAddress = MailUtil.GetSenderSMTPAddress(this.CaldeDorMailItem?.MailItem);
            if (UserRegistrationController.IsRegisrationRequiredButNotRegistered(senderMailAddress))
            {
                return;
            }
            else
            {
                this.SideIconsStackPanel.Visibility = Visibility.Visible;
                this.SettingsButton.Visibility = Visibility.Visible;
            }

            var number = await GetActiveUserMobileNumberFromAddressBook(senderMailAddress);

            if ((CaldeDorMailItem == null) && (number == null) && CaldeDor.AllowedVerifications != null && CaldeDor.AllowedVerifications.Contains("SMS"))
            {
                BackArrowButton.Visibility = Visibility.Collapsed;
                InviteButton.Visibility = Visibility.Hidden;
                SettingsButton.Visibility = Visibility.Hidden;
                HomePage.Visibility = Visibility.Hidden;
                SelectionPage.Visibility = Visibility.Hidden;
                this.SenderMobilePhoneNumberPage.Visibility = Visibility.Visible;
                ShowSettingsMenu();
                this.InvitePage.Visibility = Visibility.Collapsed;
                return;
            }
            // Without a mail item the invite page is the start page, so no back arrow is offered;
            // with one, the back arrow leads to the start page.
            if (CaldeDorMailItem == null)
            {
                InviteButton.Visibility = Visibility.Hidden;
                SettingsButton.Visibility = Visibility.Visible;
                BackArrowButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                BackArrowButton.Visibility = Visibility.Visible;
            }

            this.SenderMobilePhoneNumberPage.Visibility = Visibility.Hidden;
            this.DeviceRegistrationPage.Visibility = Visibility.Hidden;
            this.HomePage.Visibility = Visibility.Hidden;
            this.SelectionPage.Visibility = Visibility.Hidden;
            this.InvitePage.Visibility = Visibility.Visible;

            // A new transform at offset 0 undoes any -400 offset left on the invite page by an
            // earlier slide.
            this.InvitePage.RenderTransform = new TranslateTransform(0, 0);
            this.InvitePage.Visibility = Visibility.Visible;
            this.InviteButton.Visibility = Visibility.Hidden;

            this.InvitePage.InviteRecipientsTextBlock.Visibility = Visibility.Hidden;
            this.InvitePage.InviteRecipientBorder.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Switches the thread cultures to the configured language, so the Text resources resolve
        /// in that language, then reloads every translated text on all pages. It also sets the
        /// defaults that new threads start with.
        /// </summary>
        public async Task SetTranslationTextAsync()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo(Config.Instance.Language);
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(Config.Instance.Language);
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo(Config.Instance.Language);
            CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo(Config.Instance.Language);

            Languages.Language language = Languages.GetLanguageWithLanguageCode(Config.Instance.Language);
            SenderMobilePhoneNumberPage.Language_tb.Text = language.DisplayName;

            // Placeholders in the tooltip templates are filled with the texts HomePage shows at
            // this moment, before SetDateAndTime refreshes them; e.g. with DownLoadAmountText "5"
            // the word AMOUNT becomes 5.
            string dateInfoTooltip = Text.MaxDateInfoText.Replace("DATE", this.HomePage.DateTextBlock.Text);
            string downloadInfoTooltip = Text.MaxDownloadsInfoText.Replace("AMOUNT", this.HomePage.DownLoadAmountText.Text);

            // set date in case the language was changed
            this.HomePage.SetDateAndTime();

            ProgressBarPage.ProgressTextBlock.Text = Text.Sending;
            ProgressBarPage.CancelTransferButton.Content = Text.cancel;
            
            HomePage.MaxDownloadsInfoCanvas.ToolTip = downloadInfoTooltip;
            HomePage.DateAdjustableInfoCanvas.ToolTip = dateInfoTooltip;
            HomePage.FirstVerificationMethodTextBlock.Text = Text.FirstVerificationMethod;
            HomePage.SecondVerificationMethodTextBlock.Text = Text.SecondVerificationMethod;
            HomePage.RecipientsTextBlock.Text = Text.Recipients;
            HomePage.password_hinttext.Text = Text.passwordText;
            HomePage.NumberOfDownloads_tb.Text = Text.numberOfDownloads;
            HomePage.Expires_tb.Text = Text.Expires;
            HomePage.LinkCreationToggleButtonText.Text = Text.LinkCreationToggleButtonText;
            HomePage.TransferLinkDownloadButton.Content = Text.LinkCreationToggleButtonText;
            HomePage.GenerateLinkInfoCanvas.ToolTip = Text.GenerateLinkExplantionToolTipText;
            HomePage.ProgressTextBlock.Text = Text.Sending;
            HomePage.CancelTransferButton.Content = Text.cancel;

            DeviceRegistrationPage.DeviceCodeBorderLabel.Text = Text.DeviceCodeBorderLabelText;
            DeviceRegistrationPage.DeviceCodeHintText.Text = Text.DeviceCodeBorderHint;
            // After the register button was pressed, the confirmation text and button label set by
            // NavigateToRegisterPage2 are kept.
            if (!CaldeDor.RegisterButtonPressed)
            {
                DeviceRegistrationPage.RegisterDeviceInfoTextBlock.Text = Text.InfoRegisterDevice;
                DeviceRegistrationPage.RegisterButton.Content = Text.RegisterDevice;
            }
            DeviceRegistrationPage.DeviceCodeInfoText.Text = Text.DeviceCodeInfo;

            InvitePage.InviteEmailHintText.Text = Text.Email;
            DeviceRegistrationPage.RegistrationMandatoryText.Text = Text.RegistrationMandatory;

            SenderMobilePhoneNumberPage.Language_Floating_Hinttext.Text = Text.Language;

            SenderMobilePhoneNumberPage.ConfirmButton.Content = Text.Confirm;

            ProgressBarPage.ProgressTextBlock.Text = Text.Sending;
            ProgressBarPage.CancelTransferButton.Content = Text.cancel;
            InviteButton.ToolTip = Text.InviteSomeone;
            SettingsButton.ToolTip = Text.Settings;

            InvitePage.InviteRecipientsTextBlock.Text = Text.Recipients;
            this.SenderMobilePhoneNumberPage.SenderNumber_Floating_Hinttext.Text = Text.yourMobileNr;
            SenderMobilePhoneNumberPage.SenderNumber_Hinttext.Text = Text.YourSenderMobileNumber;
            // Shows the translated label followed by the version from VersionNumberProvider.
            SenderMobilePhoneNumberPage.VersionNumberTextBlock.Text = $"{OutlookAddIn1.Properties.Text.VersionNumber}: {new VersionNumberProvider().GetVersion()}";
            // The language list is rebuilt so its entries follow the new culture.
            SenderMobilePhoneNumberPage.PopulateLanguageDropBoxList();
            InvitePage.InviteSomeoneSendButtonText.Text = Text.SendInvitation;
            InvitePage.InviteDescriptionTextBlock.Text = Text.InviteDescription;
            InvitePage.InviteTitle.Text = Text.Invite;

            SelectionPage.SendMailTitle.Text = Text.SendMailButtonTitle;
            SelectionPage.SendMailDescription.Text = Text.SendMailButtonDescription;
            SelectionPage.SendFilesTitle.Text = Text.SendFilesButtonTitle;
            SelectionPage.SendFilesDescription.Text = Text.SendFilesButtonDescription;
            SelectionPage.InviteTitle.Text = Text.SendInviteButtonTitle;

            InvalidLicensePage.InvalidLicenseTextBlock.Text = Text.licenseInvalidMessage;

            await HomePage.SetVerificationText();

            // Info texts that need a mail item are set only when one exists.
            if (CaldeDorMailItem != null)
            {
                await HomePage.SetInfoButtonTekstAsync();
            }
        }

        /// <summary>
        /// Waits two seconds, then returns to the start; without a mail item the invite form is
        /// cleared and the panel hidden instead.
        /// </summary>
        public async Task ShowStartPageAfterDelay()
        {
            await Task.Delay(2000);
            if (CaldeDorMailItem == null)
            {
                InvitePage.ResetInvitePage();
                ((ADXOlRightPanel)AddinExpress.OL.ADXOlFormsManager.CurrentInstance.Items[0].GetCurrentForm()).Visible = false;
            }
            else
            {
                ShowStartPage();
            }
        }

        private void CloseButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CloseButtonPressed();
        }

        /// <summary>
        /// Marks the panel as closed by the user and hides it. For a confidential mail with
        /// business rules enabled, encrypted sending is kept on; otherwise, unless Forced, the
        /// panel's SetEncrypted(false) is called.
        /// </summary>
        private void CloseButtonPressed()
        {
            ((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetCurrentForm()).CloseButtonPressed = true;
            ((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetCurrentForm()).Visible = false;

            // Without a mail item there is no encryption state to change.
            if (CaldeDorMailItem == null)
            {
                return;
            }

            if (CaldeDorMailItem.MailItem.Sensitivity.Equals(OlSensitivity.olConfidential) && CaldeDor.PluginSettingsV2.BusinessRules.Enabled)
            {
                CaldeDorMailItem.SendEncrypted = true;
            }
            else
            {
                if (!Forced)
                {
                    ((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetCurrentForm()).SetEncrypted(false);
                }
            }
        }

        /// <summary>
        /// Hides the mail item's panel unless Configure already hid it as an old panel, so it is
        /// not hidden twice.
        /// </summary>
        public void Deconfigure()
        {
            if (CaldeDorMailItem != null && !CaldeDorMailItem.IsOldRightPanelHidden && CaldeDorMailItem.RightPanel != null)
            {
                CaldeDorMailItem.RightPanel.Hide();
            }
        }

        /// <summary>
        /// Manual retry: checks the server at once; when it answers, the countdown stops and the
        /// panel reconnects as after a successful tick.
        /// </summary>
        private void ConnectionCheckButton_Click(object sender, RoutedEventArgs e)
        {
            serverAvailable = APIManager.IsServerAvailable();
            this.Dispatcher.Invoke(async () =>
            {
                if (serverAvailable)
                {
                    ConnectionCheckTimer.Stop();
                    RestartCaldeDorAsync();
                }
            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Sets the log level back to its first entry, writes DebugMode = "0" to the registry and
        /// refreshes the log level display.
        /// </summary>
        private void ResetLogLevelTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SenderMobilePhoneNumberPage.LogLevelComboBox.SelectedIndex = 0;
            ClientToRegistryRegexController.WriteKeyToRegistry("DebugMode", "0");
            SenderMobilePhoneNumberPage.CheckLogLevel();
        }

        /// <summary>
        /// True only when neither attachments-only nor full-mail-only mode is enabled, i.e. the
        /// user must choose a send mode first.
        /// </summary>
        private bool HasSelectionMenu()
        {
            return !CaldeDor.PluginSettingsV2.CaldeDorForAttachmentsOnly.AttachmentsOnlyEnabled && !CaldeDor.PluginSettingsV2.CaldeDorForFullMailOnly;
        }

        /// <summary>
        /// Returns the first visible page in a fixed order (selection, home, invite, settings,
        /// registration, progress). The invalid-licence page and countdown panel are not checked,
        /// so while they show this returns null and NavigateToPage shows its target without
        /// animation.
        /// </summary>
        private UserControl GetActivePage()
        {
            if (SelectionPage.Visibility == Visibility.Visible)
            {
                return SelectionPage;
            }

            if (HomePage.Visibility == Visibility.Visible)
            {
                return HomePage;
            }

            if (InvitePage.Visibility == Visibility.Visible)
            {
                return InvitePage;
            }

            if (SenderMobilePhoneNumberPage.Visibility == Visibility.Visible)
            {
                return SenderMobilePhoneNumberPage;
            }

            if (DeviceRegistrationPage.Visibility == Visibility.Visible)
            {
                return DeviceRegistrationPage;
            }

            if (ProgressBarPage.Visibility == Visibility.Visible)
            {
                return ProgressBarPage;
            }

            return null;
        }
    }
}
