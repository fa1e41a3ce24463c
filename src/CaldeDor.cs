using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Threading;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.Api;
using OutlookAddIn1.Api.model;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Mail;
using OutlookAddIn1.Password;
using OutlookAddIn1.Settings;
using OutlookAddIn1.Utilities;
using Exception = System.Exception;

namespace OutlookAddIn1
{
    /// <summary>
    /// The add-in. Start-up reads the configuration, fetches the settings, password rules and
    /// verification options from the server into the statics below, hooks Outlook's ItemSend, new
    /// inspectors, inline responses and Sent Items, and sets up the Add-in Express forms. Its
    /// fields and start-up methods hold no WPF type, so it also starts where WPF is missing.
    /// </summary>
    public sealed partial class CaldeDor
    {
        private const int RETRY_DELAY_MILLISECONDS = 1000;

        public static PluginSettingsV2 PluginSettingsV2 { get; set; } = new PluginSettingsV2();
        // Read from PluginSettingsV2, so settings loaded again (after a reconnect) count at once.
        public static TransferAvailabilitySettingsV1 DownloadSettings => PluginSettingsV2.DownloadSettings ?? new TransferAvailabilitySettingsV1();
        public static RestoreSentMailSettingsV1 RestoreSentMailSettings => PluginSettingsV2.RestoreSentMailSettings ?? new RestoreSentMailSettingsV1();
        public static PasswordRules PasswordRules { get; set; } = new PasswordRules();
        public static IList<string> AllowedVerifications { get; set; }
        public static bool KeepOriginalMailSubject => PluginSettingsV2.KeepOriginalSubject;
        public static bool RegisterButtonPressed { get; set; }

        // Kept as text and as object: fields of WPF types would stop this class loading without WPF.
        private static string portalColor;
        private static object dispatcher;

        /// <summary>The portal's primary colour from the settings (blue until the settings came).</summary>
        public static Color PortalColor
        {
            get => string.IsNullOrEmpty(portalColor) ? Constants.BLUE : (Color)ColorConverter.ConvertFromString(portalColor);
            set => portalColor = value.ToString();
        }

        /// <summary>The dispatcher of the thread Outlook started the add-in on.</summary>
        public static Dispatcher currentDisPatcher
        {
            get => (Dispatcher)dispatcher;
            set => dispatcher = value;
        }

        private ADXOlFormsManager formsManager;
        private Inspectors inspectors;
        private Explorer explorer;

        private void CaldeDor_Startup(object sender, EventArgs e)
        {
            EventLogger.LogInfo("Starting CaldeDor " + new VersionNumberProvider().GetVersion());
            SetDispatcher();

            ApplicationManager.Instance.Application = Application;
            ApplicationManager.Instance.CaldeDor = this;

            HookOutlookEvents();
            CreateFormsManager();

            LoadCaldeDorPlugin().Wait();
        }

        private void CaldeDor_Shutdown(object sender, EventArgs e)
        {
            Application.ItemSend -= EmailActions.Application_ItemSend;
            inspectors.NewInspector -= Inspectors_NewInspector;
            if (explorer != null)
            {
                explorer.InlineResponse -= Explorer_InlineResponse;
            }
            EventLogger.LogInfo("CaldeDor has shut down.");
        }

        protected override object CreateRibbonExtensibilityObject()
        {
            return new Ribbon();
        }

        /// <summary>
        /// Loads CaldeDor: fetches the settings (asking again as often as
        /// STARTUP_CONNECTION_RETRY_COUNT allows), the password rules and the verification options in
        /// the configured or UI language, and sets the statics. CaldeDor counts as loaded only when
        /// the settings came; otherwise the ribbon tells the user, and a mail item loads it again later.
        /// </summary>
        public async Task LoadCaldeDorPlugin()
        {
            Config.Reload();
            EventLogger.LogInfo($"Loading CaldeDor. Server: {Config.Instance.Server}, API key: {Redact.Secret(Config.Instance.APIKey)}, language: {Config.Instance.Language}, log level: {Config.Instance.DebugMode}");

            // APIManager asks in the configured language, else in this one.
            string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            var retries = new RetryBudget(Config.Instance.StartupConnectionRetryCount);

            TypedApiResult<PluginSettingsV2> settings = await APIManager.GetOutlookSettings(lang).ConfigureAwait(false);
            while (!settings.Success && retries.TryConsume())
            {
                EventLogger.LogInfo($"The server did not give the settings; asking again ({retries.Remaining} retries left).");
                await Task.Delay(RETRY_DELAY_MILLISECONDS).ConfigureAwait(false);
                settings = await APIManager.GetOutlookSettings(lang).ConfigureAwait(false);
            }

            if (!settings.Success)
            {
                EventLogger.LogError("CaldeDor could not load: the server did not give the settings.");
                return;
            }

            PasswordRulesResult passwordRules = await APIManager.GetPasswordRules(lang).ConfigureAwait(false);
            VerificationOptionsResult verificationOptions = await APIManager.GetVerificationOptions(lang).ConfigureAwait(false);

            PluginSettingsV2 = settings.Value;
            portalColor = settings.Value.StyleSettings?.Colors?.PrimaryColor;
            EventLogger.LogInfo("The plugin settings are retrieved: " + PluginSettingsV2);

            if (passwordRules.Success)
            {
                PasswordRules = passwordRules.Value;
            }
            else
            {
                EventLogger.LogError("The password rules could not be retrieved: " + passwordRules.ErrorMessage);
            }

            if (verificationOptions.Success)
            {
                AllowedVerifications = verificationOptions.Value.AllowedVerificationMethods;
            }
            else
            {
                EventLogger.LogError("The verification options could not be retrieved: " + verificationOptions.ErrorMessage);
            }

            ApplicationManager.Instance.CaldeDorLoaded = true;
            ApplicationManager.Instance.CanUseCaldeDor = true;
            EventLogger.LogInfo("CaldeDor has loaded.");
        }

        private void HookOutlookEvents()
        {
            Application.ItemSend += EmailActions.Application_ItemSend;
            EmailActions.HookSentItems(Application);

            inspectors = Application.Inspectors;
            inspectors.NewInspector += Inspectors_NewInspector;

            explorer = Application.ActiveExplorer();
            if (explorer != null)
            {
                explorer.InlineResponse += Explorer_InlineResponse;
            }
        }

        /// <summary>The right panel (item 0) and the top bar (item 1), named only: their types host WPF.</summary>
        private void CreateFormsManager()
        {
            formsManager = new ADXOlFormsManager();
            formsManager.Items.Add(new ADXOlFormsCollectionItem
            {
                FormClassName = "OutlookAddIn1.ADXOlRightPanel",
                InspectorItemTypes = ADXOlInspectorItemTypes.olMail,
                InspectorLayout = ADXOlInspectorLayout.RightSubpane,
                ExplorerItemTypes = ADXOlExplorerItemTypes.olMailItem,
                ExplorerLayout = ADXOlExplorerLayout.RightSubpane
            });
            formsManager.Items.Add(new ADXOlFormsCollectionItem
            {
                FormClassName = "OutlookAddIn1.ADXTopbar",
                InspectorItemTypes = ADXOlInspectorItemTypes.olMail,
                InspectorLayout = ADXOlInspectorLayout.TopSubpane
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetDispatcher()
        {
            try
            {
                currentDisPatcher = Dispatcher.CurrentDispatcher;
            }
            catch (Exception e)
            {
                EventLogger.LogError("No dispatcher for the user interface: " + e.Message);
            }
        }

        private void Inspectors_NewInspector(Inspector Inspector)
        {
            try
            {
                WrapOpenedMailItem(Inspector.CurrentItem as MailItem);
            }
            catch (Exception e)
            {
                EventLogger.LogError($"Failed to track the mail item of a new inspector: {e.Message}\n{e.StackTrace}\n");
            }
        }

        private void Explorer_InlineResponse(object Item)
        {
            try
            {
                WrapInlineResponse(Item as MailItem);
            }
            catch (Exception e)
            {
                EventLogger.LogError($"Failed to track an inline response: {e.Message}\n{e.StackTrace}\n");
            }
        }

        /// <summary>
        /// Tracks a mail item opened in its own window. An inline response that was popped out is
        /// already tracked and becomes a full mail item wrapper.
        /// </summary>
        private static void WrapOpenedMailItem(MailItem mailItem)
        {
            if (mailItem == null)
                return;

            var caldeDorMailItem = ApplicationManager.Instance.GetCorrespondingCaldeDorMailItemForMailItem(mailItem);
            if (caldeDorMailItem is InlineMailItemWrapper inlineMailItem)
            {
                inlineMailItem.ChangeType();
            }
            else if (caldeDorMailItem == null)
            {
                MailItemWrapperFactory.Instance.CreateCaldeDorMailItemWrapper(mailItem, null, null, null);
            }
        }

        private void WrapInlineResponse(MailItem mailItem)
        {
            if (mailItem == null)
                return;

            InlineMailItemWrapperFactory.Instance.CreateCaldeDorMailItemWrapper(mailItem, null, null, explorer);
        }
    }
}
