/*
 * Runs the send pipeline for one intercepted mail. It builds a CaldeDor link and uploads the
 * attachments through AttachmentProcessor. It then either shows the link in the right panel or
 * rewrites the mail body and sends the message. Process is the entry point; on success it strips
 * the attachments and hands sending to Send on a separate STA thread. Send uses a Redemption
 * inline-response send or a plain MailItem.Send, with one retry through RenewRecipients. Most UI
 * work goes through the dispatcher captured at construction, and any failure or cancellation
 * removes the transfer's restore entry and shows an error dialog.
 */
#pragma warning disable CS8625
#pragma warning disable CS8632
#pragma warning disable S4487
using Newtonsoft.Json;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Attachment;
using OutlookAddIn1.Dialogs;
using OutlookAddIn1.Exceptions;
using OutlookAddIn1.Http;
using OutlookAddIn1.Http.Json;
using OutlookAddIn1.Mail;
using OutlookAddIn1.Progress;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Recipient;
using OutlookAddIn1.Restore;
using OutlookAddIn1.Sys;
using OutlookAddIn1.Utilities;
using Redemption;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using static OutlookAddIn1.Http.RequestSender;
using Application = System.Windows.Application;
using File = System.IO.File;
using Task = System.Threading.Tasks.Task;
using MessageBox = System.Windows.MessageBox;
using OutlookAddIn1.RedemptionManagement;

namespace OutlookAddIn1
{
    public class MailProcessorAsync
    {
        /// <summary>
        /// Vector path geometry passed as the icon argument to every error dialog in this class.
        /// </summary>
        private const string PathErrorData = "M11,15H13V17H11V15M11,7H13V13H11V7M12,2C6.47,2 2,6.5 2,12A10,10 0 0,0 12,22A10,10 0 0,0 22,12A10,10 0 0,0 12,2M12,20A8,8 0 0,1 4,12A8,8 0 0,1 12,4A8,8 0 0,1 20,12A8,8 0 0,1 12,20Z";
        Dispatcher currentDisPatcher;
        /// <summary>
        /// Captured in Process just before the send thread starts; Send reads it to tell an inline
        /// response from a normal compose window.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Explorer explorer;
        private string TransferId { get; set; }
        private string ConversationId { get; set; }
        private CaldeDorMailItem CaldeDorMailItem { get; set; }
        private List<TransferRecipient> TransferRecipients { get; set; }
        private ProgressReporter ProgressReporter { get; set; }
        private IProgress<ProgressModel> Progress { get; set; }
        private AttachmentProcessor AttachmentProcessor { get; set; }
        private ADXOlRightPanel adxolRightPanel;
        /// <summary>
        /// Takes the dispatcher from CaldeDor's shared static, so UI calls made from the later send
        /// thread still reach the thread that owns that dispatcher.
        /// </summary>
        public MailProcessorAsync(string transferId, string conversationId, CaldeDorMailItem caldeDorMailItem, List<TransferRecipient> transferRecipients, ProgressReporter progressReporter, IProgress<ProgressModel> progress)
        {
            currentDisPatcher = CaldeDor.currentDisPatcher;
            TransferId = transferId;
            ConversationId = conversationId;
            CaldeDorMailItem = caldeDorMailItem;
            TransferRecipients = transferRecipients;
            ProgressReporter = progressReporter;
            Progress = progress;
        }

        public async Task Process()
        {
            // The panel is read from the mail item at the start of every call, and later steps use
            // it for the cancellation token, progress hiding and link display.
            adxolRightPanel = CaldeDorMailItem.RightPanel;
            EventLogger.LogInfo("Processing mail item", "");
            try
            {
                // The link is built before the upload and kept in the LinkUtil singleton; the
                // link-only branch later reads it back with getRawLink.
                LinkUtil.Instance.GenerateCaldeDorLink(CaldeDor.PluginSettingsV2.Hostname, TransferId, TransferRecipients);
                EventLogger.LogInfo($"CaldeDor link has been generated successfully for transfer: {TransferId}", TransferId);

                AttachmentProcessor = new AttachmentProcessor(TransferId, ConversationId, CaldeDorMailItem, CaldeDorMailItem.AttachmentManager.RibbonFileNames, TransferRecipients, ProgressReporter, Progress);

                var result = await AttachmentProcessor.Process();
                // If the user cancelled during the upload, this throws into the outer catch, which
                // removes the restore entry and hides progress instead of editing or sending the
                // mail.
                this.adxolRightPanel.GetCancellationToken().ThrowIfCancellationRequested();
                if (result.IsSuccess())
                {
                    EventLogger.LogInfo($"Attachments have been processed succesfully. Response from server: {result.IsSuccess()} for transfer: {TransferId}", TransferId);
                    Progress.Report(ProgressModel.Finish());
                    // Attachments are stripped before the branch on the generate-link button, so
                    // both the link-only path and the send path lose them.
                    RemoveAttachments();
                    if (adxolRightPanel.GenerateLinkButtonPressed())
                    {
                        // In link-only mode nothing is sent; the panel just shows the raw link at
                        // ContextIdle priority.
                        this.currentDisPatcher.Invoke(async () =>
                        {
                            adxolRightPanel.SetGeneratedLinkText(LinkUtil.Instance.getRawLink());
                            adxolRightPanel.SetLinkGeneratedSuccesful();
                        }, DispatcherPriority.ContextIdle);
                    }
                    else
                    {
                        await ContentEditor.EditMailContentAsync(result, CaldeDorMailItem);
                        // Keeps the finished progress state visible for two seconds before it is
                        // hidden.
                        await Task.Delay(2000);
                        Progress.Report(ProgressModel.Hide());
                        // This is the last cancellation point; once the send thread starts, the
                        // send can no longer be cancelled.
                        this.adxolRightPanel.GetCancellationToken().ThrowIfCancellationRequested();
                        try
                        {
                            // The item is flagged as sent before the send actually happens. The
                            // flag stays set even if Send later fails, because Send catches its
                            // own exceptions.
                            CaldeDorMailItem.Sent = true;
                            this.explorer = ApplicationManager.Instance.Application.ActiveExplorer();
                            // Send runs on a new STA thread that Process does not join. The reset
                            // calls below run right after Start and do not wait for the send to
                            // finish.
                            Thread thread = new Thread(() =>
                            {
                                this.Send();
                            });
                            thread.SetApartmentState(ApartmentState.STA);
                            thread.Start();
                            CaldeDorMailItem.AttachmentManager.ResetInterceptedAttachments();
                        }
                        catch (Exception e) { EventLogger.LogError("Exception occurred in mailprocessor. " + e.Message + "\n" + e.StackTrace, this.TransferId); }
                        finally
                        {
                            // User download settings are reset whether or not starting the send
                            // thread threw.
                            CaldeDorMailItem.DownloadSettings.ResetUserSettings();
                        }

                    }
                }
                else
                {
                    // On a failed upload, the saved copy for restoring the original mail is
                    // dropped if either the plugin setting or the config enables restore.
                    if (CaldeDor.RestoreSentMailSettings.RestoreOriginalMail || Config.Instance.RestoreOriginalMail)
                    {
                        MailRestoreManager.RemoveRestoreItem(this.TransferId);
                    }
                    // A dialog appears only for a non-empty error message; a failure without a
                    // message only hides the progress below.
                    if (result.GetErrorMessage() != null && result.GetErrorMessage().Length > 0)
                    {

                        // An IO error from attachment handling gets the fixed file-error text. Any
                        // other message is shown as-is in a modal CaldeDorDialog.
                        if (result.GetErrorMessage().Equals(AttachmentProcessor.IO_EXCEPTION_ERROR))
                        {

                            currentDisPatcher.Invoke(() =>
                            {
                                WPFDialogManager.SetDialog(
                                        Text.fileIOExceptionError,
                                        PathErrorData,
                                        Text.fileError,
                                        new VersionNumberProvider().GetVersion(),
                                        Visibility.Collapsed,
                                        Text.ok,
                                        Constants.RED,
                                        "",
                                        Visibility.Collapsed);
                            }, DispatcherPriority.ContextIdle);
                        }
                        else
                        {
                            currentDisPatcher.Invoke(() =>
                            {
                                CaldeDorDialog caldeDorDialog = new CaldeDorDialog();
                                caldeDorDialog.SetDialog(
                                    Text.error,
                                    PathErrorData,
                                    result.GetErrorMessage(),
                                    new VersionNumberProvider().GetVersion(),
                                    Visibility.Collapsed,
                                    Text.ok,
                                    Constants.RED,
                                    "",
                                    Visibility.Collapsed);
                                // ShowDialog blocks the dispatcher callback, so the panel's
                                // progress is hidden only after the user closes the dialog.
                                caldeDorDialog.ShowDialog();
                                adxolRightPanel.HideProgress();
                            }, DispatcherPriority.Background);
                            
                        }
                    }
                    // Runs for every failed result, with or without a message.
                    Progress.Report(ProgressModel.Hide());

                }
            }
            catch (Exception e)
            {
                EventLogger.LogError("Exception occurred at mailprocessor line 126" + e.StackTrace + "\n" + e.Message, this.TransferId);
                if (CaldeDor.RestoreSentMailSettings.RestoreOriginalMail || Config.Instance.RestoreOriginalMail)
                {
                    MailRestoreManager.RemoveRestoreItem(this.TransferId);
                }
                currentDisPatcher.Invoke(() =>
                {
                    adxolRightPanel.HideProgress();
                    // An exception whose message is the disposed-CancellationTokenSource text
                    // closes quietly. Progress is hidden, but no error dialog is shown.
                    if (!e.Message.Equals("The CancellationTokenSource has been disposed."))
                    {
                        WPFDialogManager.SetDialog(
                                Text.error,
                                PathErrorData,
                                Text.errorSendingFailed,
                                new VersionNumberProvider().GetVersion(),
                                Visibility.Collapsed,
                                Text.ok,
                                Constants.RED,
                                "",
                                Visibility.Collapsed);
                    }
                    Progress.Report(ProgressModel.Hide());
                });
            }
        }
        /// <summary>
        /// Runs on the STA thread started by Process. Exceptions are logged and turned into a
        /// sending-failed dialog rather than rethrown, so nothing reaches Process.
        /// </summary>
        private void Send()
        {
            try
            {
                // User properties set on the item are removed before it leaves.
                UserPropertyUtil.RemoveAll(CaldeDorMailItem.MailItem);
                // When the explorer has an active inline reply, Redemption's SafeExplorer sends
                // it. If explorer is null, the call falls through to SendMail.
                if (explorer != null && explorer.ActiveInlineResponse != null)
                {
                    EventLogger.LogDebug("MailItem is Inline Response", "");
                    SafeExplorer safeExplorer = RedemptionManager.Instance.GetNewSafeExplorer();
                    safeExplorer.Item = explorer;
                    safeExplorer.ActiveInlineResponseSend();
                    EventLogger.LogInfo("Inline response sent.", "");
                }
                else
                {
                    EventLogger.LogDebug("Trying to Send Email Message", "");
                    SendMail();
                }
                // The panel is hidden only when sending finished without an exception.
                currentDisPatcher.Invoke(() =>
                {
                    this.CaldeDorMailItem.RightPanel.Hide();
                }, DispatcherPriority.Normal);
            }
            catch (Exception e)
            {
                EventLogger.LogError($"An exception occurred while sending message: {e.Message}\n{e.StackTrace}\n", "");
                WPFDialogManager.SetDialog(Text.error, PathErrorData, Text.errorSendingFailed, new VersionNumberProvider().GetVersion(), Visibility.Collapsed, Text.ok, Constants.RED, "", Visibility.Collapsed);
            }
            finally
            {
                this.CaldeDorMailItem.RightPanel.HideProgress();
            }
            // Temp files are cleaned after every attempt, including failed ones, because the catch
            // above swallows the error.
            FileUtilities.CleanUpTempFiles();
        }
        /// <summary>
        /// Throws on any deletion error after logging it; Process's outer catch then shows the
        /// sending-failed dialog.
        /// </summary>
        private void RemoveAttachments()
        {
            try
            {
                // Outlook attachment indexes start at 1, and deleting an entry shifts the ones
                // after it. Walking backward keeps the remaining indexes valid: with 3
                // attachments, indexes 3, 2 and 1 are removed in that order.
                for (int i = CaldeDorMailItem.MailItem.Attachments.Count; i >= 1; i--)
                {
                    // In link-only, attachments-only or files-only mode, attachments that MailUtil
                    // matches against the HTML body's default skip list stay. In every other case
                    // each attachment is deleted.
                    if (this.CaldeDorMailItem.RightPanel.GenerateLinkButtonPressed()  || CaldeDor.PluginSettingsV2.CaldeDorForAttachmentsOnly.AttachmentsOnlyEnabled || CaldeDorMailItem.RightPanel.IsSendFilesOnly())
                    {
                        if (!MailUtil.IsInDefaultSkipList(CaldeDorMailItem.mailItem.HTMLBody, CaldeDorMailItem.mailItem.Attachments[i])) { CaldeDorMailItem.MailItem.Attachments[i].Delete(); }
                    }
                    else
                    {
                        CaldeDorMailItem.MailItem.Attachments[i].Delete();
                    }

                }
            }
            catch (Exception e)
            {
                EventLogger.LogError("Exception at mailprocessor. " + e.Message + "\n" + e.StackTrace + "\n", "");
                throw;
            }
            EventLogger.LogDebug("SuccessFully removed Attachments", "");
        }


        private void SendMail()
        {
            EventLogger.LogDebug("Trying to send email message.", TransferId);
            try
            {
                // A null item or MailItem only logs, without throwing, so Send still goes on to
                // hide the panel.
                if (CaldeDorMailItem != null && CaldeDorMailItem.MailItem != null)
                {
                    CaldeDorMailItem.MailItem.Send();
                    EventLogger.LogDebug("MailItem is sent.", TransferId);
                    EventLogger.LogDebug("SuccessFully sent mailItem Attachments", TransferId);
                }
                else
                {
                    EventLogger.LogDebug("CaldeDorMailItem is null while sending.", TransferId);
                }
            }
            catch (Exception e)
            {
                // A failed send gets exactly one retry, after the recipients are rebuilt. If the
                // retry also fails, the error is rethrown to Send's catch.
                EventLogger.LogError("Could not send MailItem: " + e.Message + "\n" + e.StackTrace, "");
                //retry to send email when sending failed.
                try
                {
                    RenewRecipients(CaldeDorMailItem.MailItem);
                    EventLogger.LogDebug("Trying to re-send mailitem", "");
                    CaldeDorMailItem.MailItem.Send();
                }
                catch (Exception e2)
                {
                    EventLogger.LogError("Tried to re-send MailItem, but failed: " + e2.Message + "\n" + e2.StackTrace + "\n", "");
                    throw;
                }
            }
            FileUtilities.CleanUpTempFiles();

        }


        /// <summary>
        /// Rebuilds the recipient list from plain address strings: each recipient's Address is
        /// saved and the recipient deleted, then every saved address is added back. Only the
        /// address string carries over to the new entries.
        /// </summary>
        private void RenewRecipients(Microsoft.Office.Interop.Outlook.MailItem mailItem)
        {
            EventLogger.LogDebug("Renewing recipients", "");
            List<string> addresses = new List<string>();
            foreach (Microsoft.Office.Interop.Outlook.Recipient recipient in mailItem.Recipients)
            {
                addresses.Add(recipient.Address);
                recipient.Delete();
            }
            foreach (string address in addresses)
            {
                mailItem.Recipients.Add(address);
            }
            EventLogger.LogDebug("Successfully renewed recipients", "");
        }
        /// <summary>
        /// Shows the stored raw link and marks the panel as generated, the same two calls the
        /// link-only branch of Process makes.
        /// </summary>
        private async void GenerateLinkButton_Click()
        {
            adxolRightPanel.SetGeneratedLinkText(LinkUtil.Instance.getRawLink());
            adxolRightPanel.SetLinkGeneratedSuccesful();
        }
        /// <summary>
        /// Calls Send on the caller's own thread. explorer holds whatever Process last stored; if
        /// it is still null, sending goes through SendMail.
        /// </summary>
        private void SendMail_Click()
        {
            Send();
        }
    }
}
