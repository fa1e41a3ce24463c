/*
 * Rewrites an outgoing mail on the stored UI dispatcher once its transfer result is available. In
 * encryption mode it replaces the subject and body with the configured templates. Otherwise it
 * inserts a download link into the existing body and, when either restore setting is on, prepares
 * the item for restoring. The right panel's cancel button is disabled in both branches.
 */
using OutlookAddIn1.Api;
using OutlookAddIn1.Sys;
using OutlookAddIn1.Utilities;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace OutlookAddIn1.Mail
{
    internal class ContentEditor
    {
        public static async Task EditMailContentAsync(Result<TransferModel> result, CaldeDorMailItem caldeDorMailItem)
        {
            // Invoke runs the edits on the dispatcher's thread at ContextIdle priority, which lets
            // higher-priority pending work run first. The mail item and the panel are touched only
            // on that thread.
            CaldeDor.currentDisPatcher.Invoke(new Action(async () =>
            {
                EventLogger.LogDebug("Editing mail content", "");

                TransferModel transferModel = result.GetValue();
                // The template path is taken only when attachments-only mode is off globally and
                // the panel is not set to send files only. In every other case the original body
                // is kept and a link is added to it.
                if (!CaldeDor.PluginSettingsV2.CaldeDorForAttachmentsOnly.AttachmentsOnlyEnabled && !caldeDorMailItem.RightPanel.IsSendFilesOnly())
                {
                    EventLogger.LogDebug("MailItem needs to be encrypted. Adding encryption content.", "");

                    string senderName = MailUtil.GetSenderName(caldeDorMailItem.MailItem);
                    string senderEmailAdress = Sender.Sender.Instance.GetEmailAddres();

                    string subject = CaldeDor.PluginSettingsV2.MailTemplateSubject;
                    // The template subject overwrites the original whenever keeping the original
                    // is disabled or DLPSubjectFound is set.
                    if (!CaldeDor.KeepOriginalMailSubject || caldeDorMailItem.DLPSubjectFound)
                    {
                        string uploadSuccessSubject = PlaceholderReplacer.ProcessEncryptionSubject(subject, transferModel.ConversationId, senderEmailAdress);
                        // An empty processed subject becomes a single space, so the subject
                        // assigned here is never empty.
                        caldeDorMailItem.MailItem.Subject = string.IsNullOrEmpty(uploadSuccessSubject) ? " " : uploadSuccessSubject;
                    }

                    caldeDorMailItem.MailItem.HTMLBody = PlaceholderReplacer.ProcessEncryptionBody(CaldeDor.PluginSettingsV2.MailTemplateBody,
                        transferModel.ConversationId, senderEmailAdress, caldeDorMailItem);
                    caldeDorMailItem.RightPanel.DisableCancelButton();

                    EventLogger.LogDebug("Encryption mailContent added.", "");
                }
                else
                {
                    EventLogger.LogDebug("CaldeDorForAttachmentsOnly is enabled: placing download link in mail body", "");

                    caldeDorMailItem.MailItem.HTMLBody = PlaceholderReplacer.ProcessAttachmentOnlyBody(CaldeDor.PluginSettingsV2.CaldeDorForAttachmentsOnly, caldeDorMailItem.MailItem.HTMLBody);

                    // Either the downloaded restore settings or the local config can switch on
                    // preparation for restoring.
                    if (CaldeDor.RestoreSentMailSettings.RestoreOriginalMail || Config.Instance.RestoreOriginalMail)
                    {
                        Restore.MailRestoreManager.UpdateMailItemForRestore(caldeDorMailItem);
                    }

                    EventLogger.LogDebug("CaldeDorForAttachmentsOnly: download link is placed in mail body", "");
                }
                caldeDorMailItem.RightPanel.DisableCancelButton();
            }), DispatcherPriority.ContextIdle);
        }
    }
}
