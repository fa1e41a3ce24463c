/*
 * Drives the right-panel page where the sender picks how recipients must verify before
 * downloading, types a password, enters the recipients' mobile numbers, limits downloads and
 * storage days, and can upload the files early to get a link. Configure must run first with the
 * mail item. It stores the item, copies its DownloadSettings onto the controls and writes
 * normalised values back; after that, every handler updates the same DownloadSettings object as
 * the user changes a control. Verification choices flow through UpdateVerificationView, which
 * re-derives the password and mobile-number sections, the dropdown entries from
 * VerificationDropdownResolver and the info tooltips. Password edits go through SetPassword, which
 * keeps two input fields in step and re-runs the rule check. The number steppers clamp through
 * BoundedAmount and remember the last good value as their fallback.
 */
using OutlookAddIn1.AddressBook;
using OutlookAddIn1.Api.model;
using OutlookAddIn1.Mail;
using OutlookAddIn1.MailActions;
using OutlookAddIn1.Password;
using OutlookAddIn1.Recipient;
using OutlookAddIn1.Sender;
using OutlookAddIn1.Settings;
using OutlookAddIn1.Sys;
using OutlookAddIn1.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Text = OutlookAddIn1.Properties.Text;

namespace OutlookAddIn1.UserControls.Components
{
    /// <summary>
    /// Interaction logic for HomePage.xaml: how the files of the mail in the right panel can be
    /// downloaded (verification methods, password, recipients' mobile numbers, number of
    /// downloads, days available) and the creation of a download link. Every choice is written
    /// to the mail item's DownloadSettings; ADXOlRightPanel reads the page when the mail is sent.
    /// </summary>
    public partial class HomePage : UserControl
    {
        /// <summary>
        /// Method identifiers stored in DownloadSettings.VerificationMethod and VerificationMethod2
        /// and carried as the Tag of each dropdown entry. NONE is also the fallback whenever a
        /// stored method is null.
        /// </summary>
        private const string NONE = "NONE";
        private const string PASSWORD = "PASSWORD";
        private const string SMS = "SMS";
        private const string EMAIL_ACCESS_CODE = "EMAIL_ACCESS_CODE";
        private const string SHARED_ACCESS_CODE = "SHARED_ACCESS_CODE";

        /// <summary>
        /// Keys of one entry of VerificationOptions.verificationMethodsExplanation.
        /// </summary>
        private const string EXPLANATION_METHOD_KEY = "method";
        private const string EXPLANATION_TEXT_KEY = "explanation";

        /// <summary>
        /// WPF path geometry strings keyed by method and parsed by GetIcon. A method without an
        /// entry falls back to the NONE geometry.
        /// </summary>
        private static readonly Dictionary<string, string> MethodIcons = new Dictionary<string, string>
        {
            { NONE, "M5,11H19V13H5V11Z" },
            { PASSWORD, "M7,10V7A5,5 0 0,1 17,7V10H19V21H5V10H7M9,10H15V7A3,3 0 0,0 9,7V10Z" },
            { SMS, "M7,2H17A2,2 0 0,1 19,4V20A2,2 0 0,1 17,22H7A2,2 0 0,1 5,20V4A2,2 0 0,1 7,2M7,4V18H17V4H7Z" },
            { EMAIL_ACCESS_CODE, "M2,5H22V19H2V5M12,11L20,7H4L12,11Z" },
            { SHARED_ACCESS_CODE, "M7,8A5,5 0 1,1 7,18A5,5 0 1,1 7,8M7,11A2,2 0 1,0 7,15A2,2 0 1,0 7,11M11.5,12H22V15H20V17H17V15H11.5V12Z" }
        };

        /// <summary>
        /// Must be set before Configure, which writes TwoFactorAuthenticationRequired onto it
        /// directly.
        /// </summary>
        public RightPanelUserControl RightPanelUserControl { get; set; }

        /// <summary>
        /// Filled by Configure from the sender's SMTP address. It selects the address book used to
        /// look up and save recipients' mobile numbers.
        /// </summary>
        public string CurrentUserEmailAdress { get; set; }

        /// <summary>
        /// First chosen method. It starts as NONE and is replaced by Configure and by the first
        /// dropdown's handler.
        /// </summary>
        public string VerificationMethod { get; private set; } = NONE;

        /// <summary>
        /// Second chosen method. Configure forces it to NONE whenever the verification options keep
        /// the second dropdown hidden.
        /// </summary>
        public string VerificationMethod2 { get; private set; } = NONE;

        /// <summary>
        /// Current password text, mirrored into both password fields and the mail item by
        /// SetPassword. Configure turns a missing stored password into an empty string.
        /// </summary>
        public string CaldeDorMailPassword { get; private set; } = "";

        /// <summary>
        /// One entry per password rule, true when the password passes it.
        /// </summary>
        public List<bool> PassWordValid { get; private set; } = new List<bool>();

        /// <summary>
        /// True from the press of the link button until the link is there or the upload stops;
        /// while true the upload progress is shown on this page instead of the progress page.
        /// </summary>
        public bool ButtonLinkGeneratedPressed { get; set; }

        /// <summary>
        /// Set by LinkGeneratedSuccesful and cleared by Configure and by each new link press.
        /// OnButtonCheck shows the link to copy only while this is true and the toggle is on.
        /// </summary>
        public bool linkGeneratedSuccesful;

        /// <summary>
        /// The addresses the last link was generated for; a recipient added later cannot use it.
        /// </summary>
        public List<string> LinkRecipients { get; private set; } = new List<string>();

        /// <summary>
        /// The mail item this page edits. It is null until Configure, and the amount text handlers
        /// check it so that text changes before configuration are ignored.
        /// </summary>
        private CaldeDorMailItem caldeDorMailItem;
        /// <summary>
        /// Whether the second verification dropdown is shown. When it is false,
        /// UpdateVerificationTooltips treats the second method as absent.
        /// </summary>
        private bool secondMethodShown;
        /// <summary>
        /// Last answer of the shared access code check. It stays false until
        /// RefreshSharedAccessCodeAvailabilityAsync sets it, and it is passed to the dropdown
        /// resolver.
        /// </summary>
        private bool sharedAccessCodeAvailable;
        /// <summary>
        /// Last clamped amounts. They serve as the fallback for text that does not parse and as the
        /// base for the plus and minus buttons.
        /// </summary>
        private int lastDownloadAmount = 1;
        private int lastDaysAmount = 1;
        /// <summary>
        /// Set while SetPassword copies the text into the fields. Each copy raises that field's
        /// change event, which would otherwise call SetPassword again.
        /// </summary>
        private bool passwordSyncing;
        /// <summary>
        /// Help texts as dictionaries with the method and explanation keys. They come first from
        /// the plugin settings and are later replaced by the server's texts in the UI language.
        /// </summary>
        private IList<Dictionary<string, string>> verificationExplanations;
        /// <summary>
        /// Rows and number boxes share their keys, the recipients' mail addresses. Both are added
        /// in AddRecipientRow and removed together in SyncRecipientRows or cleared by Configure.
        /// </summary>
        private readonly Dictionary<string, Border> recipientRows = new Dictionary<string, Border>();
        private readonly Dictionary<string, TextBox> recipientNumberBoxes = new Dictionary<string, TextBox>();
        /// <summary>
        /// Addresses whose number failed validation. CheckRecipientsMobileNumberValid treats them
        /// as invalid until the user edits that field, whose handler removes the entry.
        /// </summary>
        private readonly HashSet<string> invalidRecipientNumbers = new HashSet<string>();

        public HomePage()
        {
            InitializeComponent();
            // The arrow Paths exist only after InitializeComponent, so their geometry is set here
            // and not in field initialisers.
            FirstVerificationArrow.Data = Geometry.Parse(Constants.ARROW_DOWN);
            SecondVerificationArrow.Data = Geometry.Parse(Constants.ARROW_DOWN);
        }

        /// <summary>
        /// Fills the page for the mail item from its DownloadSettings and the CaldeDor settings.
        /// </summary>
        public void Configure(CaldeDorMailItem caldeDorMailItem)
        {
            // Stored before anything else because later steps, such as SetPassword and the amount
            // text handlers raised below, write through this field.
            this.caldeDorMailItem = caldeDorMailItem;
            CurrentUserEmailAdress = MailUtil.GetSenderSMTPAddress(caldeDorMailItem.MailItem);
            DownloadSettings downloadSettings = caldeDorMailItem.DownloadSettings;

            // Missing verification options fall back to a default VerificationOptions instance.
            VerificationOptions options = CaldeDor.PluginSettingsV2.RecipientVerificationOptions ?? new VerificationOptions();
            verificationExplanations = options.verificationMethodsExplanation;
            RightPanelUserControl.TwoFactorAuthenticationRequired = options.SecondVerificationMethodRequired;
            // The second dropdown appears when a second method is merely enabled or outright
            // required.
            secondMethodShown = options.SecondVerificationMethodEnabled || options.SecondVerificationMethodRequired;
            TwoFactorVerificationStackPanel.Visibility = secondMethodShown ? Visibility.Visible : Visibility.Collapsed;

            VerificationMethod = downloadSettings.VerificationMethod ?? NONE;
            // A stored second method is dropped while the second dropdown is hidden, so a choice
            // the user cannot see does not stay active.
            VerificationMethod2 = secondMethodShown ? (downloadSettings.VerificationMethod2 ?? NONE) : NONE;
            // Writes the normalised choices back, so after configuration the mail item no longer
            // holds a null method.
            downloadSettings.VerificationMethod = VerificationMethod;
            downloadSettings.VerificationMethod2 = VerificationMethod2;

            // Resets both dropdowns and their red marks, so nothing from an earlier Configure call
            // stays open or marked.
            CloseDropdown(Verification_Border, Verification_DropBox, FirstVerificationArrow);
            CloseDropdown(TwoFactorVerificationBorder, Verification2_DropBox, SecondVerificationArrow);
            ClearError(Verification_Border, Verification_ErrorText);
            ClearError(TwoFactorVerificationBorder, TwoFactorVerification_ErrorText);

            // The page always starts with the password hidden, whatever the previous reveal state
            // was.
            Password_Revealed_tb.Visibility = Visibility.Collapsed;
            Password_pb.Visibility = Visibility.Visible;
            // SetPassword fills both fields, DownloadSettings and the rule list in one step.
            SetPassword(downloadSettings.Password ?? "");

            // Recipient rows are rebuilt from scratch. Rows are created only when SMS is one of
            // the chosen methods.
            RecipientsStackPanel.Children.Clear();
            recipientRows.Clear();
            recipientNumberBoxes.Clear();
            invalidRecipientNumbers.Clear();
            if (IsChosen(SMS))
            {
                SyncRecipientRows(caldeDorMailItem.RecipientManager.GetTransferRecipients(caldeDorMailItem.MailItem));
            }

            TransferAvailabilitySettingsV1 availability = CaldeDor.DownloadSettings;
            // Gives the plus buttons the minus buttons' fill, so both steppers start in the same
            // colour.
            PlusButton.Fill = MinusButton.Fill;
            PlusButtonDate.Fill = MinusButtonDate.Fill;
            // A stored amount that does not parse gets the configured maximum as ParseOr's
            // fallback, and ShowAmount then clamps it. For example, a stored "12" with
            // TimesDownloadable 10 shows 10. Changing the text raises
            // DownLoadAmountText_TextChanged, which runs SetDownloadAmount again on the same value
            // because caldeDorMailItem is already set.
            lastDownloadAmount = ShowAmount(DownLoadAmountText, MinusCanvas, PlusCanvas,
                BoundedAmount.ParseOr(downloadSettings.NumberOfTimesToDownload, availability.TimesDownloadable),
                availability.TimesDownloadable, availability.TimesDownloadableEditable);
            lastDaysAmount = ShowAmount(DaysAmountText, MinusCanvasDate, PlusCanvasDate,
                BoundedAmount.ParseOr(downloadSettings.NumberOfDaysToStore, availability.DaysAvailable),
                availability.DaysAvailable, availability.DaysAvailableEditable);
            // Writes back the clamped text, so DownloadSettings matches what is shown.
            downloadSettings.NumberOfTimesToDownload = DownLoadAmountText.Text;
            downloadSettings.NumberOfDaysToStore = DaysAmountText.Text;
            // Runs after DaysAmountText is filled, because it reads the days from that box.
            SetDateAndTime();

            // ButtonLinkGeneratedPressed is cleared first, because OnButtonCheck changes nothing
            // while it is true.
            ButtonLinkGeneratedPressed = false;
            linkGeneratedSuccesful = false;
            GeneratedLinkText.Text = "";
            LinkCreationToggleButton.IsChecked = false;
            OnButtonCheck();

            // Runs last, so the view reflects the final methods and recipient rows.
            UpdateVerificationView();
            EventLogger.LogDebug("HomePage configured. Verification methods: " + VerificationMethod + ", " + VerificationMethod2, "");
        }

        /// <summary>
        /// Shows the texts of the chosen verification methods in the current language, with the
        /// help texts the server gives in that language.
        /// </summary>
        public async Task SetVerificationText()
        {
            // Asks for help texts in the UI culture's two-letter ISO code, for example "nl" for
            // Dutch.
            VerificationOptionsResult result = await APIManager.GetVerificationOptions(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            // On a failed or empty answer, the texts already held from Configure or an earlier
            // call are kept, but the view is still refreshed.
            if (result != null && result.Success && result.Value != null)
            {
                verificationExplanations = result.Value.verificationMethodsExplanation;
            }
            UpdateVerificationView();
        }

        /// <summary>
        /// Sets the info buttons of the mail: the maximum number of downloads and date, and the
        /// help of the verification methods after asking the server whether the shared access
        /// code can be used for the mail's recipients.
        /// </summary>
        public async Task SetInfoButtonTekstAsync()
        {
            TransferAvailabilitySettingsV1 availability = CaldeDor.DownloadSettings;
            // Replaces the AMOUNT and DATE placeholders in the localized texts. The date is today
            // plus the configured maximum days, not the currently chosen number of days.
            MaxDownloadsInfoCanvas.ToolTip = Text.MaxDownloadsInfoText.Replace("AMOUNT", availability.TimesDownloadable.ToString());
            DateAdjustableInfoCanvas.ToolTip = Text.MaxDateInfoText.Replace("DATE", DateTime.Now.AddDays(availability.DaysAvailable).ToShortDateString());

            // The availability check refills the dropdowns itself; the tooltips are refreshed once
            // it has finished.
            await RefreshSharedAccessCodeAvailabilityAsync();
            UpdateVerificationTooltips();
        }

        /// <summary>
        /// Shows the date until which the files can be downloaded, in the current culture's short
        /// date format (ADXOlRightPanel parses it back in that culture).
        /// </summary>
        public void SetDateAndTime()
        {
            // lastDaysAmount is passed as ParseOr's fallback for text that is not a number, for
            // example a box left empty during editing.
            int days = BoundedAmount.ParseOr(DaysAmountText.Text, lastDaysAmount);
            // Based on DateTime.Now, so the date moves with the clock on each refresh.
            // ToShortDateString follows the current culture.
            DateTextBlock.Text = DateTime.Now.AddDays(days).ToShortDateString();
        }

        /// <summary>
        /// Marks the border of a verification dropdown red and shows the message under it.
        /// </summary>
        public void SetError(Border border, string errorMessage)
        {
            // Any border other than the second dropdown's gets the first dropdown's error text, so
            // callers pass one of the two verification borders.
            TextBlock errorText = border == TwoFactorVerificationBorder ? TwoFactorVerification_ErrorText : Verification_ErrorText;
            border.BorderBrush = new SolidColorBrush(Constants.RED);
            errorText.Text = errorMessage;
            errorText.Visibility = Visibility.Visible;
        }

        #region Verification methods

        private bool IsChosen(string method)
        {
            // True when the method is either the first or the second choice.
            return VerificationMethod == method || VerificationMethod2 == method;
        }

        private static string GetDisplayName(string method)
        {
            switch (method)
            {
                case PASSWORD:
                    return Text.passwordText;
                case SMS:
                    return Text.SMSVerification;
                case EMAIL_ACCESS_CODE:
                    return Text.EmailVerification;
                case SHARED_ACCESS_CODE:
                    return Text.SharedVerification;
                // Unknown methods and NONE both show the NONE label.
                default:
                    return Text.NONE;
            }
        }

        private static Geometry GetIcon(string method)
        {
            // A method without an icon gets the NONE icon. A new Geometry is parsed on each call.
            return Geometry.Parse(MethodIcons.TryGetValue(method, out string icon) ? icon : MethodIcons[NONE]);
        }

        /// <summary>
        /// Shows the chosen methods and what follows from them: the password field for PASSWORD,
        /// the recipients' numbers for SMS, the dropdown entries and the help texts.
        /// </summary>
        private void UpdateVerificationView()
        {
            FirstVerificationChoiceText.Text = GetDisplayName(VerificationMethod);
            SecondVerificationChoiceText.Text = GetDisplayName(VerificationMethod2);
            FirstVerificationIcon.Data = GetIcon(VerificationMethod);
            SecondVerificationIcon.Data = GetIcon(VerificationMethod2);

            // The password field appears when PASSWORD is chosen in either dropdown.
            PasswordStackPanel.Visibility = IsChosen(PASSWORD) ? Visibility.Visible : Visibility.Collapsed;

            // The number list shows only when SMS is chosen in either dropdown; the rows
            // themselves are built by SyncRecipientRows.
            Visibility recipientsVisibility = IsChosen(SMS) ? Visibility.Visible : Visibility.Collapsed;
            RecipientsTextBlock.Visibility = recipientsVisibility;
            RecipientsBorder.Visibility = recipientsVisibility;

            // The dropdowns are refilled on every change, because the resolver's entries depend on
            // the current choices.
            FillDropdowns();
            UpdateVerificationTooltips();
        }

        /// <summary>
        /// Offers in each dropdown what VerificationDropdownResolver allows for the allowed
        /// methods, the chosen methods and the shared access code availability.
        /// </summary>
        private void FillDropdowns()
        {
            // A null allowed list counts as no allowed methods. The two-factor requirement is read
            // from the right panel and counts as false while the panel is not set.
            VerificationDropdownOptions options = VerificationDropdownResolver.Resolve(
                CaldeDor.AllowedVerifications ?? Enumerable.Empty<string>(),
                VerificationMethod,
                VerificationMethod2,
                sharedAccessCodeAvailable,
                RightPanelUserControl != null && RightPanelUserControl.TwoFactorAuthenticationRequired);

            // Both dropdowns are rebuilt, the second one even while it is hidden.
            FillDropdown(Verification_PopUp, options.First, FirstVerificationMethod_Pressed);
            FillDropdown(Verification2_PopUp, options.Second, SecondVerificationMethod_Pressed);
        }

        private void FillDropdown(StackPanel popUp, IEnumerable<VerificationOption> options, MouseButtonEventHandler pressed)
        {
            // Old entries are dropped first, together with the handlers attached to them.
            popUp.Children.Clear();
            foreach (VerificationOption option in options)
            {
                // Tag carries the method identifier that the pressed handler reads back. Disabled
                // entries are grey and show an arrow cursor.
                TextBlock textBlock = new TextBlock
                {
                    Cursor = option.Enabled ? Cursors.Hand : Cursors.Arrow,
                    Foreground = new SolidColorBrush(option.Enabled ? Colors.Black : Colors.Gray),
                    Margin = new Thickness(5),
                    Tag = option.Method,
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = GetDisplayName(option.Method),
                    IsEnabled = option.Enabled
                };
                // WPF shows no tooltip on a disabled element unless SetShowOnDisabled is set, so
                // this makes the reason visible.
                if (!option.Enabled)
                {
                    textBlock.ToolTip = Text.CompanyPassWordVerificationUnavailable;
                    ToolTipService.SetShowOnDisabled(textBlock, true);
                }
                // Attached to every entry, but WPF raises no mouse events on disabled elements, so
                // only enabled entries can be picked.
                textBlock.MouseDown += pressed;
                popUp.Children.Add(textBlock);
            }
        }

        /// <summary>
        /// Puts each help text of the server on the info button of the dropdown that
        /// VerificationTooltipResolver names for it.
        /// </summary>
        private void UpdateVerificationTooltips()
        {
            // Both tooltips are cleared first, so a method that lost its help text does not keep
            // the old one.
            FirstVerificationInfoCanvas.ToolTip = null;
            SecondVerificationInfoCanvas.ToolTip = null;

            if (verificationExplanations != null)
            {
                foreach (Dictionary<string, string> explanation in verificationExplanations)
                {
                    // Entries without both keys are skipped.
                    if (explanation == null
                        || !explanation.TryGetValue(EXPLANATION_METHOD_KEY, out string method)
                        || !explanation.TryGetValue(EXPLANATION_TEXT_KEY, out string text))
                    {
                        continue;
                    }

                    // The second method is passed as null while the second dropdown is hidden, so
                    // no help lands on its info button. Entries the resolver places nowhere are
                    // ignored, and a later entry for the same target overwrites an earlier one.
                    switch (VerificationTooltipResolver.Resolve(VerificationMethod, secondMethodShown ? VerificationMethod2 : null, method))
                    {
                        case VerificationTooltipTarget.First:
                            FirstVerificationInfoCanvas.ToolTip = text;
                            break;
                        case VerificationTooltipTarget.Second:
                            SecondVerificationInfoCanvas.ToolTip = text;
                            break;
                    }
                }
            }

            // Hidden rather than Collapsed keeps the space of an info icon that has no text.
            FirstVerificationInfoCanvas.Visibility = FirstVerificationInfoCanvas.ToolTip != null ? Visibility.Visible : Visibility.Hidden;
            SecondVerificationInfoCanvas.Visibility = SecondVerificationInfoCanvas.ToolTip != null ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Asks the server whether the shared access code can be used for the recipients of the
        /// mail; the right panel's CompanyPasswordDisabled follows the answer.
        /// </summary>
        private async Task RefreshSharedAccessCodeAvailabilityAsync()
        {
            // Works before Configure by falling back to the right panel's mail item. With neither,
            // nothing changes.
            CaldeDorMailItem mailItem = caldeDorMailItem ?? RightPanelUserControl?.CaldeDorMailItem;
            if (mailItem == null)
            {
                return;
            }

            // The server is asked only when SHARED_ACCESS_CODE is an allowed method; otherwise the
            // code counts as unavailable.
            if (CaldeDor.AllowedVerifications != null && CaldeDor.AllowedVerifications.Contains(SHARED_ACCESS_CODE))
            {
                sharedAccessCodeAvailable = await APIManager.GetSharedAccessCodeAvailability(mailItem.MailItem);
            }
            else
            {
                sharedAccessCodeAvailable = false;
            }

            // The right panel's flag is the inverse of the availability.
            RightPanelUserControl.CompanyPasswordDisabled = !sharedAccessCodeAvailable;
            EventLogger.LogDebug("Shared access code available: " + sharedAccessCodeAvailable, "");
            // Refills the dropdowns, so entries that depend on the answer are enabled or disabled
            // accordingly.
            FillDropdowns();
        }

        private void Verification_Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The availability is checked again each time the dropdown opens. The task is not
            // awaited, so the dropdown opens at once and its entries refill when the answer
            // arrives.
            if (ToggleDropdown(Verification_Border, Verification_DropBox, FirstVerificationArrow))
            {
                RefreshSharedAccessCodeAvailabilityAsync();
            }
        }

        private void TwoFactorVerificationBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same check as when the first dropdown opens.
            if (ToggleDropdown(TwoFactorVerificationBorder, Verification2_DropBox, SecondVerificationArrow))
            {
                RefreshSharedAccessCodeAvailabilityAsync();
            }
        }

        /// <summary>
        /// Opens the dropdown when it is closed and closes it otherwise; true when it opened.
        /// </summary>
        private static bool ToggleDropdown(Border border, Border dropBox, Path arrow)
        {
            // Collapsed means closed. An opened dropdown gets the portal colour border and an up
            // arrow.
            if (dropBox.Visibility == Visibility.Collapsed)
            {
                border.BorderBrush = new SolidColorBrush(CaldeDor.PortalColor);
                arrow.Data = Geometry.Parse(Constants.ARROW_UP);
                dropBox.Visibility = Visibility.Visible;
                return true;
            }

            CloseDropdown(border, dropBox, arrow);
            return false;
        }

        private static void CloseDropdown(Border border, Border dropBox, Path arrow)
        {
            // The grey border also removes any red mark that SetError put on the same border.
            border.BorderBrush = new SolidColorBrush(Constants.BORDER_COLOR_GREY);
            arrow.Data = Geometry.Parse(Constants.ARROW_DOWN);
            dropBox.Visibility = Visibility.Collapsed;
        }

        private static void ClearError(Border border, TextBlock errorText)
        {
            // Uses the same grey reset as CloseDropdown, but hides the error text instead of the
            // dropdown.
            border.BorderBrush = new SolidColorBrush(Constants.BORDER_COLOR_GREY);
            errorText.Visibility = Visibility.Collapsed;
        }

        private void FirstVerificationMethod_Pressed(object sender, MouseButtonEventArgs e)
        {
            // The method identifier comes from the Tag set in FillDropdown.
            VerificationMethod = (string)((TextBlock)sender).Tag;
            CloseDropdown(Verification_Border, Verification_DropBox, FirstVerificationArrow);
            ClearError(Verification_Border, Verification_ErrorText);
            // The choice is stored first, because VerificationMethodChanged writes it to
            // DownloadSettings and redraws from it.
            VerificationMethodChanged();
        }

        private void SecondVerificationMethod_Pressed(object sender, MouseButtonEventArgs e)
        {
            VerificationMethod2 = (string)((TextBlock)sender).Tag;
            CloseDropdown(TwoFactorVerificationBorder, Verification2_DropBox, SecondVerificationArrow);
            ClearError(TwoFactorVerificationBorder, TwoFactorVerification_ErrorText);
            VerificationMethodChanged();
        }

        private void VerificationMethodChanged()
        {
            EventLogger.LogDebug("Verification methods chosen: " + VerificationMethod + ", " + VerificationMethod2, "");
            // Before Configure, only the view changes.
            if (caldeDorMailItem != null)
            {
                caldeDorMailItem.DownloadSettings.VerificationMethod = VerificationMethod;
                caldeDorMailItem.DownloadSettings.VerificationMethod2 = VerificationMethod2;
                // Choosing SMS builds a row for each current transfer recipient. Choosing another
                // method keeps the existing rows and only hides them.
                if (IsChosen(SMS))
                {
                    SyncRecipientRows(caldeDorMailItem.RecipientManager.GetTransferRecipients(caldeDorMailItem.MailItem));
                }
            }
            UpdateVerificationView();
        }

        #endregion

        #region Password

        private void Password_pb_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Skips the events that SetPassword itself raises when it copies the text into this
            // field.
            if (!passwordSyncing)
            {
                SetPassword(Password_pb.Password);
            }
        }

        private void Password_Revealed_tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!passwordSyncing)
            {
                SetPassword(Password_Revealed_tb.Text);
            }
        }

        private void Password_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            password_hinttext.Visibility = Visibility.Hidden;
        }

        private void Password_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The hint returns only when the field is left with an empty password.
            if (CaldeDorMailPassword.Equals(""))
            {
                password_hinttext.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shows the password as text, or hidden again.
        /// </summary>
        private void PasswordRevealCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Switches between the PasswordBox and the plain TextBox. Both already hold the same
            // text, so nothing is copied here.
            bool reveal = Password_Revealed_tb.Visibility != Visibility.Visible;
            Password_Revealed_tb.Visibility = reveal ? Visibility.Visible : Visibility.Collapsed;
            Password_pb.Visibility = reveal ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Keeps both password fields, the mail item's DownloadSettings and the rule check in step
        /// with the password typed.
        /// </summary>
        private void SetPassword(string password)
        {
            CaldeDorMailPassword = password;

            // The flag makes the change events raised by these copies return early. The
            // comparisons also skip assignments that would change nothing.
            passwordSyncing = true;
            if (Password_pb.Password != password)
            {
                Password_pb.Password = password;
            }
            if (Password_Revealed_tb.Text != password)
            {
                Password_Revealed_tb.Text = password;
            }
            passwordSyncing = false;

            // The hint stays hidden while either field has focus, even when the password is empty.
            if (password.Length > 0 || Password_pb.IsKeyboardFocusWithin || Password_Revealed_tb.IsKeyboardFocusWithin)
            {
                password_hinttext.Visibility = Visibility.Hidden;
            }
            else
            {
                password_hinttext.Visibility = Visibility.Visible;
            }

            if (caldeDorMailItem != null)
            {
                caldeDorMailItem.DownloadSettings.Password = password;
            }

            // Any change to the password clears the red mark of each dropdown that chose PASSWORD,
            // even if the password is now empty.
            if (VerificationMethod == PASSWORD)
            {
                ClearError(Verification_Border, Verification_ErrorText);
            }
            if (VerificationMethod2 == PASSWORD)
            {
                ClearError(TwoFactorVerificationBorder, TwoFactorVerification_ErrorText);
            }

            // The rules are checked on every change, including the initial password set by
            // Configure.
            CheckPasswordRules();
        }

        /// <summary>
        /// Judges the password against each rule of CaldeDor.PasswordRules (when enabled): the
        /// result per rule goes into PassWordValid, the mail item's PasswordValidator and the list
        /// shown under the password.
        /// </summary>
        private void CheckPasswordRules()
        {
            PasswordRules passwordRules = CaldeDor.PasswordRules;
            // Rules that are disabled or missing reach the evaluator as null.
            IList<PasswordRule> rules = passwordRules != null && passwordRules.Enabled ? passwordRules.Rules : null;
            PasswordEvaluation evaluation = PasswordRuleEvaluator.Evaluate(rules, CaldeDorMailPassword);

            // One bool per evaluated rule, in rule order.
            PassWordValid = evaluation.PerRule.Select(result => result.Ok).ToList();

            PasswordRulesTitle.Text = passwordRules?.Title;
            // The title shows only when at least one rule was evaluated and a title is set.
            PasswordRulesTitle.Visibility = evaluation.PerRule.Count > 0 && !string.IsNullOrEmpty(passwordRules?.Title) ? Visibility.Visible : Visibility.Collapsed;
            PasswordRulesStackPanel.Children.Clear();

            for (int i = 0; i < evaluation.PerRule.Count; i++)
            {
                // PerRule is read in step with the rules list, so entry i belongs to rules[i].
                PasswordRule rule = rules[i];
                bool ok = evaluation.PerRule[i].Ok;

                if (caldeDorMailItem?.PasswordValidator != null)
                {
                    // Keyed by DisplayName, so two rules with the same name share one entry and
                    // the later result wins.
                    caldeDorMailItem.PasswordValidator.rulesDictionary[rule.DisplayName] = ok;
                }

                // A passed rule shows a check mark in the portal colour. A failed rule shows a
                // cross in red, with the rule's error message as its tooltip.
                PasswordRulesStackPanel.Children.Add(new TextBlock
                {
                    Text = (ok ? "\u2713 " : "\u2717 ") + rule.DisplayName,
                    Foreground = new SolidColorBrush(ok ? CaldeDor.PortalColor : Constants.RED),
                    TextWrapping = TextWrapping.Wrap,
                    ToolTip = ok ? null : rule.ErrorMessage
                });
            }
        }

        #endregion

        #region Recipients' mobile numbers

        /// <summary>
        /// Lists a mobile number field for each recipient: fields of recipients that left the
        /// mail are removed, new recipients get a field filled from the sender's address book.
        /// </summary>
        private void SyncRecipientRows(List<TransferRecipient> recipients)
        {
            // Recipients without an address are left out. Duplicates stay in this list but
            // collapse through Distinct below.
            List<string> addresses = recipients.Select(recipient => recipient.MailAddress).Where(address => !string.IsNullOrEmpty(address)).ToList();

            // ToList takes a snapshot of the keys, because the loop removes entries from
            // recipientRows.
            foreach (string address in recipientRows.Keys.Except(addresses).ToList())
            {
                RecipientsStackPanel.Children.Remove(recipientRows[address]);
                recipientRows.Remove(address);
                recipientNumberBoxes.Remove(address);
                invalidRecipientNumbers.Remove(address);
            }

            // Existing rows keep their typed numbers. Only addresses without a row get a new one,
            // in recipient order.
            foreach (string address in addresses.Distinct())
            {
                if (!recipientRows.ContainsKey(address))
                {
                    AddRecipientRow(address);
                }
            }
        }

        /// <summary>
        /// The row is added before the first await, and the address-book lookup finishes later;
        /// callers of this async void method do not wait for it.
        /// </summary>
        private async void AddRecipientRow(string mailAddress)
        {
            // Grey placeholder laid over the number box. Turning off hit testing lets clicks pass
            // through to the box beneath.
            TextBlock hint = new TextBlock
            {
                Text = Text.EnterPhoneNumber,
                Foreground = new SolidColorBrush(Colors.Gray),
                Margin = new Thickness(3, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                IsHitTestVisible = false
            };
            TextBox numberBox = new TextBox
            {
                Tag = mailAddress,
                BorderThickness = new Thickness(0),
                Background = Brushes.Transparent,
                VerticalContentAlignment = VerticalAlignment.Center
            };
            // Each edit shows or hides the placeholder and drops any error mark for this address,
            // including its entry in invalidRecipientNumbers.
            numberBox.TextChanged += (sender, e) =>
            {
                hint.Visibility = numberBox.Text.Length == 0 ? Visibility.Visible : Visibility.Hidden;
                ClearRecipientNumberError(mailAddress);
            };

            Grid numberGrid = new Grid();
            numberGrid.Children.Add(numberBox);
            numberGrid.Children.Add(hint);

            StackPanel rowPanel = new StackPanel();
            rowPanel.Children.Add(new TextBlock { Text = mailAddress, TextTrimming = TextTrimming.CharacterEllipsis });
            rowPanel.Children.Add(numberGrid);

            Border row = new Border
            {
                Margin = new Thickness(0, 0, 0, 5),
                Padding = new Thickness(5),
                BorderThickness = new Thickness(1),
                BorderBrush = new SolidColorBrush(Constants.BORDER_COLOR_GREY),
                CornerRadius = new CornerRadius(5),
                Child = rowPanel
            };

            // Registered before the await, so SyncRecipientRows sees the row at once and does not
            // add a second one for the same address.
            recipientRows[mailAddress] = row;
            recipientNumberBoxes[mailAddress] = numberBox;
            RecipientsStackPanel.Children.Add(row);

            Contact contact = await AddressBookFactory.GetInstance(CurrentUserEmailAdress).GetContact(mailAddress);
            // The looked-up number fills the box only while it is empty, so anything the user
            // typed in the meantime is kept.
            if (!string.IsNullOrEmpty(contact?.MobileNr) && numberBox.Text.Length == 0)
            {
                numberBox.Text = contact.MobileNr;
            }
        }

        private void SetRecipientNumberError(string mailAddress)
        {
            invalidRecipientNumbers.Add(mailAddress);
            // Requires a row for the address. Every caller passes an address taken from
            // recipientNumberBoxes or from the row's own handler.
            recipientRows[mailAddress].BorderBrush = new SolidColorBrush(Constants.RED);
            recipientNumberBoxes[mailAddress].Foreground = new SolidColorBrush(Constants.RED);
        }

        private void ClearRecipientNumberError(string mailAddress)
        {
            invalidRecipientNumbers.Remove(mailAddress);
            recipientRows[mailAddress].BorderBrush = new SolidColorBrush(Constants.BORDER_COLOR_GREY);
            recipientNumberBoxes[mailAddress].Foreground = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// Gives the recipients with the mobile numbers entered for them, each validated by
        /// PhoneNumberValidator and saved to the sender's address book; an error when a number is
        /// missing or wrong (its field is marked).
        /// </summary>
        public Result<List<TransferRecipient>> GetStackPanelRecipients(List<TransferRecipient> transferRecipients)
        {
            // Rows are synced first, so the check covers exactly the given recipients. New rows
            // start empty while their address-book lookup may still be running.
            SyncRecipientRows(transferRecipients);
            string errorMessage = null;

            foreach (TransferRecipient recipient in transferRecipients)
            {
                // Recipients without an address or a row are skipped and count as fine.
                if (string.IsNullOrEmpty(recipient.MailAddress) || !recipientNumberBoxes.TryGetValue(recipient.MailAddress, out TextBox numberBox))
                {
                    continue;
                }

                string number = numberBox.Text.Trim();
                if (number.Length == 0)
                {
                    SetRecipientNumberError(recipient.MailAddress);
                    // Every field is checked and marked, but the message is that of the first
                    // problem found. For example, an empty first field and a wrong second field
                    // give the mandatory-number message.
                    errorMessage = errorMessage ?? Text.smsAuthenticationMandatoryError;
                    continue;
                }

                Result<string> validation = PhoneNumberValidator.Instance.Validate(number);
                if (validation.IsError())
                {
                    SetRecipientNumberError(recipient.MailAddress);
                    errorMessage = errorMessage ?? Text.IncorrectPhoneNumber;
                    continue;
                }

                // The text the validator returns replaces the typed text, is set on the recipient
                // and is saved to the address book. Recipients checked before a failing one still
                // have their numbers saved.
                numberBox.Text = validation.GetValue();
                recipient.MobileNumber = validation.GetValue();
                AddressBookFactory.GetInstance(CurrentUserEmailAdress).SaveContact(recipient.MailAddress, recipient.MobileNumber);
            }

            if (errorMessage != null)
            {
                EventLogger.LogDebug("Not every recipient has a valid mobile number.", "");
                // On error, recipients that passed already have MobileNumber set, but the list
                // itself is not returned.
                return Result<List<TransferRecipient>>.Error(errorMessage);
            }
            return Result<List<TransferRecipient>>.Success(transferRecipients);
        }

        /// <summary>
        /// True when every listed recipient has a mobile number that was not found wrong; the
        /// fields without one are marked.
        /// </summary>
        public bool CheckRecipientsMobileNumberValid()
        {
            bool valid = true;
            // This does not run the validator. It checks only for blank fields and for earlier
            // failures, and ToList takes a snapshot before marking.
            foreach (KeyValuePair<string, TextBox> entry in recipientNumberBoxes.ToList())
            {
                if (string.IsNullOrWhiteSpace(entry.Value.Text) || invalidRecipientNumbers.Contains(entry.Key))
                {
                    SetRecipientNumberError(entry.Key);
                    valid = false;
                }
            }
            return valid;
        }

        #endregion

        #region Number of downloads and days

        /// <summary>
        /// Shows the amount clamped to [1, max] by BoundedAmount; minus and plus are offered only
        /// when the settings make the amount editable, and each is disabled at its bound.
        /// </summary>
        private static int ShowAmount(TextBox textBox, UIElement minus, UIElement plus, int amount, int max, bool editable)
        {
            // For example, with a maximum of 5, an amount of 0 becomes 1 and an amount of 7
            // becomes 5.
            BoundedAmount bounded = BoundedAmount.Clamp(amount, max);
            string text = bounded.Value.ToString();
            // The text is written only when it differs, which stops the TextChanged handler from
            // calling back here without end. After a correction, the caret moves to the end.
            if (textBox.Text != text)
            {
                textBox.Text = text;
                textBox.CaretIndex = text.Length;
            }
            // When the settings forbid editing, the box is read-only and both buttons are hidden;
            // Hidden keeps their space.
            textBox.IsReadOnly = !editable;

            minus.Visibility = editable ? Visibility.Visible : Visibility.Hidden;
            plus.Visibility = editable ? Visibility.Visible : Visibility.Hidden;
            // A button at its bound is disabled and dimmed to 0.4 opacity.
            minus.IsEnabled = !bounded.AtMin;
            minus.Opacity = bounded.AtMin ? 0.4 : 1.0;
            plus.IsEnabled = !bounded.AtMax;
            plus.Opacity = bounded.AtMax ? 0.4 : 1.0;
            return bounded.Value;
        }

        private void SetDownloadAmount(int amount)
        {
            TransferAvailabilitySettingsV1 availability = CaldeDor.DownloadSettings;
            // Needs Configure first, because it writes to caldeDorMailItem directly. The clamped
            // value becomes the new base for plus and minus.
            lastDownloadAmount = ShowAmount(DownLoadAmountText, MinusCanvas, PlusCanvas, amount, availability.TimesDownloadable, availability.TimesDownloadableEditable);
            // The clamped text, not the typed one, goes to DownloadSettings.
            caldeDorMailItem.DownloadSettings.NumberOfTimesToDownload = DownLoadAmountText.Text;
        }

        private void SetDaysAmount(int amount)
        {
            TransferAvailabilitySettingsV1 availability = CaldeDor.DownloadSettings;
            lastDaysAmount = ShowAmount(DaysAmountText, MinusCanvasDate, PlusCanvasDate, amount, availability.DaysAvailable, availability.DaysAvailableEditable);
            caldeDorMailItem.DownloadSettings.NumberOfDaysToStore = DaysAmountText.Text;
            // The expiry date follows the new number of days.
            SetDateAndTime();
        }

        private void DownLoadAmountText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (caldeDorMailItem != null)
            {
                // Typed values are clamped at once. For example, typing 99 with a maximum of 30
                // turns the box into 30.
                SetDownloadAmount(BoundedAmount.ParseOr(DownLoadAmountText.Text, lastDownloadAmount));
            }
        }

        private void DaysAmountText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (caldeDorMailItem != null)
            {
                SetDaysAmount(BoundedAmount.ParseOr(DaysAmountText.Text, lastDaysAmount));
            }
        }

        private void MinusCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Steps from the last clamped value; ShowAmount clamps the result again.
            SetDownloadAmount(lastDownloadAmount - 1);
        }

        private void PlusCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetDownloadAmount(lastDownloadAmount + 1);
        }

        private void MinusCanvasDate_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetDaysAmount(lastDaysAmount - 1);
        }

        private void PlusCanvasDate_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SetDaysAmount(lastDaysAmount + 1);
        }

        #endregion

        #region Download link

        private void LinkCreationToggleButton_Changed(object sender, RoutedEventArgs e)
        {
            OnButtonCheck();
        }

        /// <summary>
        /// Shows the link part as the toggle asks: the link button when link creation is on and,
        /// once made, the link to copy. While a link is being made (ButtonLinkGeneratedPressed)
        /// the progress stays.
        /// </summary>
        public void OnButtonCheck()
        {
            // While a link is being made the progress must stay visible, so toggle changes are
            // ignored.
            if (ButtonLinkGeneratedPressed)
            {
                return;
            }

            bool linkCreation = LinkCreationToggleButton.IsChecked == true;
            // Resets the progress, so a later upload starts from zero.
            LinkProgressStackPanel.Visibility = Visibility.Collapsed;
            progressbar.Visibility = Visibility.Collapsed;
            progressbar.Value = 0;
            Progress_tb.Text = "";
            CancelTransferButton.IsEnabled = true;
            TransferLinkDownloadButton.Visibility = linkCreation ? Visibility.Visible : Visibility.Collapsed;
            // The link shows only while the toggle is on and a link has been made.
            LinkGeneratedDockPanel.Visibility = linkCreation && linkGeneratedSuccesful ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Uploads the files of the mail without sending it; the progress shows here and the link
        /// follows through LinkGeneratedSuccesful.
        /// </summary>
        private void TransferLinkDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before the upload starts, so OnButtonCheck leaves the progress alone and the
            // upload progress is shown on this page.
            ButtonLinkGeneratedPressed = true;
            linkGeneratedSuccesful = false;
            GeneratedLinkText.Text = "";
            TransferLinkDownloadButton.Visibility = Visibility.Collapsed;
            LinkGeneratedDockPanel.Visibility = Visibility.Collapsed;
            LinkProgressStackPanel.Visibility = Visibility.Visible;

            EventLogger.LogInfo("Generate link button pressed.", "");
            List<TransferRecipient> recipients = caldeDorMailItem.RecipientManager.GetTransferRecipients(caldeDorMailItem.MailItem);
            // The addresses are captured now, so recipients added later can be told apart from
            // those the link covers.
            LinkRecipients = recipients.Select(recipient => recipient.MailAddress).ToList();
            EmailActions.ProcessGenerateLink(caldeDorMailItem, recipients);

            // The checks before the upload stopped it (they tell the user why).
            if (!caldeDorMailItem.BusySending)
            {
                ButtonLinkGeneratedPressed = false;
                OnButtonCheck();
            }
        }

        private void CancelTransferButton_Click(object sender, RoutedEventArgs e)
        {
            // Cleared before cancelling, so a later OnButtonCheck can reset the view.
            ButtonLinkGeneratedPressed = false;
            caldeDorMailItem.RightPanel.Cancel();
        }

        /// <summary>
        /// The link is made (GeneratedLinkText holds it): it is shown to copy and the mail is free
        /// to be sent.
        /// </summary>
        public void LinkGeneratedSuccesful()
        {
            EventLogger.LogInfo("Download link generated.", "");
            linkGeneratedSuccesful = true;
            // Must be false before OnButtonCheck runs, or that method would return without showing
            // the link.
            ButtonLinkGeneratedPressed = false;
            caldeDorMailItem.BusySending = false;
            OnButtonCheck();
        }

        private void CopyCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Copies the link text exactly as shown in GeneratedLinkText.
            Clipboard.SetText(GeneratedLinkText.Text);
        }

        #endregion
    }
}
