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
        public static async Task EditMailContentAsync(Result<TransferModel> result, CaldeDorMailItem fMailItem)
        {
            CaldeDor.currentDisPatcher.Invoke(new Action(async () =>
            {
                EventLogger.LogDebug("Editing mail content", "");

                TransferModel transferModel = result.GetValue();
                if (!CaldeDor.PluginSettingsV2.CaldeDorForAttachmentsOnly.AttachmentsOnlyEnabled && !fMailItem.RightPanel.IsSendFilesOnly())
                {
                    EventLogger.LogDebug("MailItem needs to be encrypted. Adding encryption content.", "");

                    string senderName = MailUtil.GetSenderName(fMailItem.MailItem);
                    string senderEmailAdress = Sender.Sender.Instance.GetEmailAddres();

                    string subject = CaldeDor.PluginSettingsV2.MailTemplateSubject;
                    if (!CaldeDor.KeepOriginalMailSubject || fMailItem.DLPSubjectFound)
                    {
                        string uploadSuccessSubject = PlaceholderReplacer.ProcessEncryptionSubject(subject, transferModel.ConversationId, senderEmailAdress);
                        fMailItem.MailItem.Subject = string.IsNullOrEmpty(uploadSuccessSubject) ? " " : uploadSuccessSubject;
                    }

                    string body = CaldeDor.PluginSettingsV2.MailTemplateBody;
                    fMailItem.MailItem.HTMLBody = PlaceholderReplacer.ProcessEncryptionBody(body,
                        transferModel.ConversationId, senderEmailAdress, fMailItem);
                    fMailItem.RightPanel.DisableCancelButton();

                    EventLogger.LogDebug("Encryption mailContent added.", "");
                }
                else
                {
                    EventLogger.LogDebug("CaldeDorForAttachmentsOnly is enabled: placing download link in mail body", "");

                    fMailItem.MailItem.HTMLBody = PlaceholderReplacer.ProcessAttachmentOnlyBody(CaldeDor.PluginSettingsV2.CaldeDorForAttachmentsOnly, fMailItem.MailItem.HTMLBody);

                    if (CaldeDor.RestoreSentMailSettings.RestoreOriginalMail || Config.Instance.RestoreOriginalMail)
                    {
                        Restore.MailRestoreManager.UpdateMailItemForRestore(fMailItem);
                    }

                    EventLogger.LogDebug("CaldeDorForAttachmentsOnly: download link is placed in mail body", "");
                }
                fMailItem.RightPanel.DisableCancelButton();
            }), DispatcherPriority.ContextIdle);
        }
    }
}
