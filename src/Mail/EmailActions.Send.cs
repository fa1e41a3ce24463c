/*
 * Decides, when Outlook raises ItemSend for a mail, whether Outlook sends it itself or CaldeDor
 * takes it over. Mails CaldeDor already processed pass through. Mails with a generated link pass
 * only while the link and recipients still match. Mails whose qualified actions include ENCRYPT
 * are cancelled and handed to ProcessMessage once the right panel is open. ProcessMessage copies
 * the panel's download settings, checks verification, business rules and SMS numbers, gets a
 * transfer id, may keep the original for restore, and then starts MailProcessorAsync on the
 * dispatcher with progress shown on the panel. Every error shown in a dialog leaves the send
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Api;
using OutlookAddIn1.Api.model;
using OutlookAddIn1.BusinessRules;
using OutlookAddIn1.GeneratorFile;
using OutlookAddIn1.MailActions;
using OutlookAddIn1.Progress;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Recipient;
using OutlookAddIn1.Restore;
using OutlookAddIn1.Sender;
using OutlookAddIn1.Settings;
using OutlookAddIn1.Sys;
using OutlookAddIn1.Utilities;
using Exception = System.Exception;

namespace OutlookAddIn1.Mail
{
    public partial class EmailActions
    {
        /// <summary>
        /// Path data drawn as the icon of the red error dialog in ShowError.
        /// </summary>
        private const string ErrorIconPath = "M11,15H13V17H11V15M11,7H13V13H11V7M12,2C6.47,2 2,6.5 2,12A10,10 0 0,0 12,22A10,10 0 0,0 22,12A10,10 0 0,0 12,2M12,20A8,8 0 0,1 4,12A8,8 0 0,1 12,4A8,8 0 0,1 20,12A8,8 0 0,1 12,20Z";
        /// <summary>
        /// Path data for the icon of the yellow warning dialog shown when the mail must go without
        /// CaldeDor.
        /// </summary>
        private const string WarningIconPath = "M12,2L1,21H23M12,6L19.53,19H4.47M11,10V14H13V10M11,16V18H13V16";

        /// <summary>
        /// The Sent Items of the session; kept so that its ItemAdd handler stays hooked.
        /// </summary>
        private static Items sentItems;

        /// <summary>
        /// Hooks SentItems_ItemAdd to the Sent Items folder, so mails sent with CaldeDor get their
        /// original content restored.
        /// </summary>
        public static void HookSentItems(Microsoft.Office.Interop.Outlook.Application application)
        {
            // Unhooks the handler from the collection hooked earlier, so a repeated call leaves
            // only one collection raising SentItems_ItemAdd.
            if (sentItems != null)
            {
                sentItems.ItemAdd -= SentItems_ItemAdd;
            }
            sentItems = application.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Items;
            sentItems.ItemAdd += SentItems_ItemAdd;
            EventLogger.LogDebug("Sent Items hooked for restoring mails.");
        }

        /// <summary>
        /// Outlook's ItemSend: a mail that goes through CaldeDor is taken out of Outlook's send
        /// (Cancel) and processed; any other mail is sent by Outlook as usual.
        /// </summary>
        public static void Application_ItemSend(object Item, ref bool Cancel)
        {
            // Any exception is logged and swallowed; Cancel keeps whatever value it had by then,
            // so Outlook may still send the mail.
            try
            {
                // Items of other types leave Cancel untouched, and Outlook sends them as usual.
                if (Item is MailItem mailItem)
                {
                    HandleItemSend(mailItem, ref Cancel);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogError($"Failed to handle the sending of a mail: {e.Message}\n{e.StackTrace}\n");
            }
        }

        private static void HandleItemSend(MailItem mailItem, ref bool cancel)
        {
            // Reuses the wrapper the application manager keeps for this mail; a mail without one
            // gets a new wrapper built from the mail alone.
            CaldeDorMailItem caldeDorMailItem = ApplicationManager.Instance.GetCorrespondingCaldeDorMailItemForMailItem(mailItem)
                ?? MailItemWrapperFactory.Instance.CreateCaldeDorMailItemWrapper(mailItem, null, null, null);

            // Sent marks a mail that CaldeDor processed and now sends itself, so ItemSend runs for
            // it a second time; returning here leaves Cancel as it is, so the mail is not taken
            // over again.
            if (caldeDorMailItem.Sent)
            {
                // CaldeDor processed this mail and sends it now; it keeps the restore id when restore is on.
                if (CaldeDor.RestoreSentMailSettings.RestoreOriginalMail || Config.Instance.RestoreOriginalMail)
                {
                    // Restore is on when either the server's restore setting or the local registry
                    // flag is set.
                    MailRestoreManager.UpdateMailItemForRestore(caldeDorMailItem);
                }
                EventLogger.LogInfo("Mail processed by CaldeDor is being sent.", caldeDorMailItem.TransferId);
                return;
            }

            if (!ApplicationManager.Instance.CaldeDorLoaded || !CaldeDor.PluginSettingsV2.LicenseValid)
            {
                // Without CaldeDor Outlook sends the mail as usual, unless the user chose to send it securely.
                if (caldeDorMailItem.SendEncrypted)
                {
                    // Cancelling keeps a mail the user marked for secure sending from going out
                    // unencrypted.
                    cancel = true;
                    // Plug-in not loaded gives the plug-in error; loaded but without a valid
                    // licence gives the licence message.
                    ShowError(ApplicationManager.Instance.CaldeDorLoaded ? Text.licenseInvalidMessage : Text.sendErrorPluginNotLoaded);
                }
                EventLogger.LogInfo("CaldeDor is not available; the mail is not sent with CaldeDor.");
                return;
            }

            // A link already generated in the panel means the files went up earlier; such a mail
            // then goes through Outlook or not at all, and never reaches ProcessMessage.
            if (caldeDorMailItem.RightPanel != null && caldeDorMailItem.RightPanel.GetLinkGeneratedSuccesful())
            {
                // Cancel is the inverse of the check: true when the link is missing from the body
                // or a recipient was added.
                cancel = !CanSendWithGeneratedLink(caldeDorMailItem, mailItem);
                return;
            }

            // A new MailActionManager is made on each send, so actions qualified on an earlier
            // attempt do not carry over.
            caldeDorMailItem.MailActionManager = new MailActionManager();
            MailActionQualifier.AddMailActions(caldeDorMailItem);
            // Only ENCRYPT sends the mail through CaldeDor; other actions alone leave Outlook to
            // send it.
            if (!caldeDorMailItem.MailActionManager.MailActions.Contains(MailAction.ENCRYPT))
            {
                EventLogger.LogInfo("Mail is sent without CaldeDor.");
                return;
            }

            // From here Outlook's send is cancelled; only ProcessMessage can clear it again, when
            // business rules say the mail must go without CaldeDor.
            cancel = true;

            // BusySending is set in ProcessMessage before the upload starts, so pressing Send
            // again meanwhile only shows a message.
            if (caldeDorMailItem.BusySending)
            {
                ShowError(Text.BusySending);
                return;
            }

            if (caldeDorMailItem.RightPanel == null || !caldeDorMailItem.RightPanel.Visible)
            {
                // The download settings are chosen in the panel before the mail can go.
                ShowRightPanel(caldeDorMailItem);
                // Outlook's send stays cancelled; a later ItemSend with the panel visible goes on
                // to ProcessMessage.
                return;
            }

            // Recipients come from the recipient manager; ProcessMessage may replace them with the
            // panel's mobile-number list.
            ProcessMessage(caldeDorMailItem, caldeDorMailItem.RecipientManager.GetTransferRecipients(mailItem), mailItem, ref cancel);
        }

        /// <summary>
        /// The files of a mail whose link was generated in the panel are on the server already, so
        /// Outlook sends the mail as it is, provided the link is in its body and it has no recipient
        /// the link was not generated for.
        /// </summary>
        private static bool CanSendWithGeneratedLink(CaldeDorMailItem caldeDorMailItem, MailItem mailItem)
        {
            ADXOlRightPanel rightPanel = caldeDorMailItem.RightPanel;
            // A null HTML body counts as empty, so it cannot contain the link; the test is a plain
            // substring search in the HTML.
            if (!(mailItem.HTMLBody ?? "").Contains(rightPanel.GetGeneratedLink()))
            {
                ShowError(Text.MissingLinkInMailBody);
                return false;
            }

            List<string> linkRecipients = rightPanel.GetLinkRecipients();
            if (caldeDorMailItem.RecipientManager.GetTransferRecipients(mailItem).Any(recipient => !linkRecipients.Contains(recipient.MailAddress, StringComparer.OrdinalIgnoreCase)))
            {
                ShowError(Text.AddRecipientAfterLinkGenerated);
                return false;
            }

            EventLogger.LogInfo("Mail with a generated link is sent as it is.");
            return true;
        }

        private static void ShowRightPanel(CaldeDorMailItem caldeDorMailItem)
        {
            var application = ApplicationManager.Instance.Application;
            // The active compose window (inspector) is preferred; otherwise the main explorer
            // window is used.
            object window = (object)application.ActiveInspector() ?? application.ActiveExplorer();
            // The form of the first forms-manager item for that window is cast to the right panel.
            var rightPanel = (ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetForm(window);
            // Marked as opened by the user's action and set to encrypt before it is shown.
            rightPanel.RibbonPressed = true;
            rightPanel.Configure(caldeDorMailItem);
            rightPanel.SetEncrypted(true);
            rightPanel.ShowRightPanel();
        }

        /// <summary>
        /// Sends the mail (or, for a generated link, only its files) with CaldeDor, with the
        /// download settings chosen in the right panel.
        /// </summary>
        /// <param name="item">The mail whose sending raised ItemSend; null when only a link is generated.</param>
        /// <param name="cancelSend">Set true when CaldeDor takes the mail or stops it, so Outlook does not
        /// send it itself; false when the business rules say it goes without CaldeDor.</param>
        public static void ProcessMessage(CaldeDorMailItem caldeDorMailItem, List<TransferRecipient> recipients, MailItem item, ref bool cancelSend)
        {
            // Set first, so every early return below leaves Outlook's send cancelled; only the
            // NeverSendWithCaldeDor branch clears it.
            cancelSend = true;
            // Precondition: the wrapper has a right panel; HandleItemSend calls this only while
            // the panel is visible.
            ADXOlRightPanel rightPanel = caldeDorMailItem.RightPanel;

            // A true result ends processing with the send still cancelled.
            if (CheckMailAttachments(caldeDorMailItem)) return;

            // The wrapper's own DownloadSettings object is filled in place from the panel, and the
            // same wrapper is handed to MailProcessorAsync below.
            DownloadSettings downloadSettings = caldeDorMailItem.DownloadSettings;
            downloadSettings.Password = rightPanel.ReturnPassword();
            downloadSettings.VerificationMethod = rightPanel.ReturnVerificationMethod();
            downloadSettings.VerificationMethod2 = rightPanel.ReturnVerificationMethod2();
            downloadSettings.NumberOfDaysToStore = rightPanel.ReturnMaxDaysStoreAmount();
            downloadSettings.NumberOfTimesToDownload = rightPanel.ReturnDownloadAmount();

            // On failure CheckVerification has already marked the failing field on the panel, so
            // no dialog is shown here.
            if (!CheckVerification(rightPanel, downloadSettings)) return;

            BusinessRulesV1 businessRules = CaldeDor.PluginSettingsV2.BusinessRules;
            // Item is null when only a link is generated, so business rules apply only to a real
            // send.
            if (item != null && businessRules != null && businessRules.Enabled)
            {
                // CheckBusinessRules also sets NeverSendWithCaldeDor, which the next line reads.
                BusinessRulesResult businessRulesResult = CheckBusinessRules(caldeDorMailItem, recipients, businessRules);
                if (caldeDorMailItem.NeverSendWithCaldeDor)
                {
                    WPFDialogManager.SetDialog(Text.sendingWarning, WarningIconPath, Text.NeverSendWithCaldeDor, new VersionNumberProvider().GetVersion(), Visibility.Collapsed, Text.ok, Constants.YELLOW, "", Visibility.Collapsed);
                    // After the warning, clearing cancelSend releases the mail to Outlook, which
                    // sends it without CaldeDor.
                    cancelSend = false;
                    return;
                }
                if (businessRulesResult.MatchFound && CaldeDor.PluginSettingsV2.CaldeDorForAttachmentsOnly.AttachmentsOnlyEnabled)
                {
                    // Only the attachments go with CaldeDor, so a message with protected content cannot be sent.
                    ShowError(BusinessRulesHelper.GetAppointmentBlockedMessage(businessRulesResult));
                    return;
                }
            }

            // SMS chosen as either the first or the second method needs recipients with valid
            // mobile numbers.
            if (downloadSettings.VerificationMethod == "SMS" || downloadSettings.VerificationMethod2 == "SMS")
            {
                Result<List<TransferRecipient>> mobileNumberRecipients = rightPanel.GetMobileNumberRecipients(recipients);
                if (!rightPanel.CheckPhoneNumbers() || mobileNumberRecipients.IsError())
                {
                    // The panel's own error message is shown when it has one, else the generic
                    // phone-number text.
                    ShowError(mobileNumberRecipients.GetErrorMessage() ?? Text.IncorrectPhoneNumber);
                    return;
                }
                // From here the transfer uses the recipient list returned by the panel, not the
                // one passed in.
                recipients = mobileNumberRecipients.GetValue();
            }

            // An empty id stops here with the send cancelled; the id stored on the wrapper is what
            // the later ItemSend logs with.
            string transferId = Generator.GenerateTransferId(caldeDorMailItem);
            if (string.IsNullOrEmpty(transferId)) return;
            caldeDorMailItem.TransferId = transferId;

            // Restore is skipped for link-only calls (item null) and when the generate-link button
            // was pressed.
            if (item != null && !rightPanel.GenerateLinkButtonPressed() && (CaldeDor.RestoreSentMailSettings.RestoreOriginalMail || Config.Instance.RestoreOriginalMail))
            {
                try
                {
                    // Attachments-only holds when the company forces it or the user chose
                    // files-only in the panel.
                    bool attachmentsOnly = CaldeDor.PluginSettingsV2.CaldeDorForAttachmentsOnly.AttachmentsOnlyEnabled || rightPanel.IsSendFilesOnly();
                    MailRestoreManager.SaveRestoreItem(caldeDorMailItem.MailItem, transferId, caldeDorMailItem.AttachmentManager.RibbonFileNames, attachmentsOnly);
                }
                catch (Exception e)
                {
                    // A failed restore save is only logged; the mail is still sent.
                    EventLogger.LogError($"Could not keep the original mail for restore: {e.Message}\n{e.StackTrace}\n", transferId);
                }
            }

            // Set before the upload is scheduled, so a second Send press meets the BusySending
            // check in HandleItemSend.
            caldeDorMailItem.BusySending = true;
            rightPanel.SetCancellationToken();
            var progressReporter = new ProgressReporter();

            // Runs on the dispatcher, so the upload continues and reports its progress on the UI thread.
            CaldeDor.currentDisPatcher.InvokeAsync(() =>
            {
                // Progress<T> captures the dispatcher's synchronization context when it is created
                // here, so ShowProgress runs on the UI thread.
                IProgress<ProgressModel> progress = new Progress<ProgressModel>(model => ShowProgress(rightPanel, progressReporter, model));
                // The returned operation is not awaited, so ItemSend returns at once while the
                // upload goes on.
                return new MailProcessorAsync(transferId, "", caldeDorMailItem, recipients, progressReporter, progress).Process();
            });
            // Logged right after scheduling, before the upload has run.
            EventLogger.LogInfo("Mail is being sent with CaldeDor.", transferId);
        }

        private static void ShowProgress(ADXOlRightPanel rightPanel, ProgressReporter progressReporter, ProgressModel model)
        {
            // Order matters: hide or error wins over finished, and finished over the first show;
            // any other model carries the bytes uploaded.
            if (model.HideForm || model.IsError)
            {
                rightPanel.HideProgress();
            }
            else if (model.Finished)
            {
                rightPanel.SetProgress(100);
            }
            else if (model.Show)
            {
                rightPanel.SetProgress(0);
            }
            else
            {
                // Both the bar and the text are derived from BytesUploaded measured against the
                // reporter's total.
                rightPanel.SetProgress(progressReporter.GetPercentage(model.BytesUploaded));
                rightPanel.SetFilesProgressText(model.BytesUploaded, progressReporter.TotalBytes);
            }
        }

        /// <summary>
        /// Judges the verification setup of the panel; a failing requirement is marked on the panel.
        /// </summary>
        private static bool CheckVerification(ADXOlRightPanel rightPanel, DownloadSettings downloadSettings)
        {
            string method1 = downloadSettings.VerificationMethod;
            string method2 = downloadSettings.VerificationMethod2;
            string senderMobileNumber = rightPanel.SenderMobileNumber();
            // SMS counts when it is chosen as either method.
            bool smsChosen = method1 == "SMS" || method2 == "SMS";
            bool passwordEmpty = string.IsNullOrEmpty(downloadSettings.Password);

            // The sender's number is checked only when SMS is chosen; otherwise that argument is
            // true, so a missing number does not block other methods. The password passes only
            // when no entry in the panel's validity list is false, so an empty list passes.
            VerificationRequirement requirement = VerificationRequirementEvaluator.Evaluate(
                method1,
                method2,
                rightPanel.CompanyValidationDisabled(),
                rightPanel.ReturnVerificationMethodRequired(),
                !rightPanel.PassWordVerificationValidList().Contains(false),
                passwordEmpty,
                !smsChosen || PhoneNumberValidator.Instance.Validate(senderMobileNumber).IsSuccess(),
                string.IsNullOrWhiteSpace(senderMobileNumber));

            EventLogger.LogDebug("Verification requirement: " + requirement);
            // Each failure marks the field of the method it concerns: verificationMethod for the
            // first, verificationMethod2 for the second.
            switch (requirement)
            {
                case VerificationRequirement.SharedCodeUnavailableMethod1:
                    rightPanel.SetErrorCode("verificationMethod", Text.CompanyPassWordVerificationUnavailable);
                    return false;
                case VerificationRequirement.SharedCodeUnavailableMethod2:
                    rightPanel.SetErrorCode("verificationMethod2", Text.CompanyPassWordVerificationUnavailable);
                    return false;
                case VerificationRequirement.PasswordInvalidMethod1:
                    // An empty password gets the mandatory text, a non-empty one the invalid text.
                    rightPanel.SetErrorCode("verificationMethod", passwordEmpty ? Text.passwordMandatory : Text.passwordInvalid);
                    return false;
                case VerificationRequirement.PasswordInvalidMethod2:
                    rightPanel.SetErrorCode("verificationMethod2", passwordEmpty ? Text.passwordMandatory : Text.passwordInvalid);
                    return false;
                case VerificationRequirement.SecondMethodRequired:
                    rightPanel.SetErrorCode("verificationMethod2", Text.SecondVerificationRequired);
                    return false;
                case VerificationRequirement.SenderMobileInvalid:
                    rightPanel.SetErrorCode("verificationMethod", Text.msisdnSenderWrong);
                    // The sender's own number is set in the panel's settings menu, so that menu is
                    // opened.
                    rightPanel.ShowRightPanelSettingsMenu();
                    return false;
                // Any other outcome lets the send go on.
                default:
                    return true;
            }
        }

        /// <summary>
        /// Applies the company's business rules to a mail going with CaldeDor: recipients that must
        /// never go with CaldeDor (NeverSendWithCaldeDor), and protected content (text and attachment
        /// scans, confidential sensitivity, too many BCC recipients) which makes the whole mail go
        /// encrypted.
        /// </summary>
        private static BusinessRulesResult CheckBusinessRules(CaldeDorMailItem caldeDorMailItem, List<TransferRecipient> recipients, BusinessRulesV1 businessRules)
        {
            MailItem mailItem = caldeDorMailItem.MailItem;
            var result = new BusinessRulesResult();
            // These flags are reset on each run, so the outcome of an earlier attempt does not
            // linger.
            caldeDorMailItem.BusinessRulesProcessed = true;
            caldeDorMailItem.NeverSendWithCaldeDor = false;
            caldeDorMailItem.RightPanel.BusinessRuleTriggered = false;

            // With rules off for internal domains, a mail with no external recipient returns an
            // empty result: no match and no trigger.
            if (!businessRules.EnabledForInternalDomains && !MailValidator.Instance.HasExternalRecipients(mailItem.Recipients))
            {
                EventLogger.LogDebug("Business rules do not apply to internal recipients.");
                return result;
            }

            // The always/never check runs only when both rules are configured.
            if (businessRules.AlwaysCaldedorRule != null && businessRules.NeverCaldedorRule != null)
            {
                try
                {
                    AlwaysNeverRuleOutcome outcome = AlwaysNeverRuleEvaluator.Evaluate(recipients.Select(recipient => recipient.MailAddress).ToList(),
                        businessRules.AlwaysCaldedorRule, businessRules.NeverCaldedorRule);
                    caldeDorMailItem.NeverSendWithCaldeDor = outcome.NeverWithCaldeDor;
                    // Recipients matching the never rule end the checks here, before any scan.
                    if (outcome.NeverWithCaldeDor) return result;
                }
                catch (FormatException e)
                {
                    // A malformed rule is logged, NeverSendWithCaldeDor stays false, and the scans
                    // go on.
                    EventLogger.LogError("Could not match the recipients against the always/never rules: " + e.Message);
                }
            }

            string sender = MailUtil.GetSenderSMTPAddress(mailItem);
            // The text is scanned first; attachments are scanned only when the text had no match,
            // attachment scanning is on and the mail has attachments.
            TypedApiResult<BusinessRulesScanResult> scan = WaitOnDispatcher(APIManager.ScanText(mailItem.Subject, mailItem.Body, sender));
            if ((scan?.Value == null || !scan.Value.MatchFound) && businessRules.ScanAttachments && mailItem.Attachments.Count > 0)
            {
                // The attachment result replaces the text result.
                scan = WaitOnDispatcher(APIManager.ScanAttachments(mailItem.Attachments, sender));
            }

            if (scan?.Value != null && scan.Value.MatchFound)
            {
                result.MatchFound = true;
                result.Match = scan.Value.Match;
                // A match without a location is taken to be in an attachment.
                result.MatchLocation = scan.Value.MatchLocation ?? "Attachment";
                // Only a match in the subject sets DLPSubjectFound; the comparison ignores case.
                caldeDorMailItem.DLPSubjectFound = "Subject".Equals(result.MatchLocation, StringComparison.OrdinalIgnoreCase);
                EventLogger.LogInfo("Business rules found protected content in: " + result.MatchLocation);
            }

            bool confidential = businessRules.ConfidentialMailRule != null && businessRules.ConfidentialMailRule.Enabled
                && mailItem.Sensitivity == OlSensitivity.olConfidential;
            // Strictly more BCC recipients than the threshold: with a threshold of 3, four BCC
            // recipients trigger and three do not.
            bool bccThresholdReached = businessRules.CheckBccRule != null && businessRules.CheckBccRule.Enabled
                && recipients.Count(recipient => recipient.IsBcc) > businessRules.CheckBccRule.Threshold;

            // Confidential or BCC triggers mark the panel but leave MatchFound false, so the
            // attachments-only block in ProcessMessage reacts to content matches alone.
            if (result.MatchFound || confidential || bccThresholdReached)
            {
                caldeDorMailItem.RightPanel.BusinessRuleTriggered = true;
            }
            return result;
        }

        /// <summary>
        /// Waits for a server call while the dispatcher keeps running, as the call continues on it.
        /// </summary>
        private static T WaitOnDispatcher<T>(Task<T> task)
        {
            // Pushing a frame runs a nested message loop on this thread until the continuation
            // clears Continue; Result is then read from a finished task.
            var frame = new DispatcherFrame();
            // The continuation runs on the thread pool, not the dispatcher, so it can end the
            // frame while the UI thread is inside it.
            task.ContinueWith(_ => frame.Continue = false, TaskScheduler.Default);
            Dispatcher.PushFrame(frame);
            // A faulted task throws AggregateException here; from ItemSend it reaches the catch in
            // Application_ItemSend.
            return task.Result;
        }

        private static void ShowError(string message)
        {
            // Every error uses the same dialog: error icon, red colour, the plug-in version and
            // the OK text.
            WPFDialogManager.SetDialog(Text.error, ErrorIconPath, message, new VersionNumberProvider().GetVersion(), Visibility.Collapsed, Text.ok, Constants.RED, "", Visibility.Collapsed);
        }
    }
}
