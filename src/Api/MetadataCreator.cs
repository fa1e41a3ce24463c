/*
 * Builds the flat string-to-string dictionary that describes one transfer: sender, verification
 * methods, subject and body, recipients by role, download limits, keys and file metadata. The
 * constructor sorts the recipients into receiver, cc and bcc lists. CreateEncryptedMetadata reads
 * the mail item's download settings and right panel, the global config and the plugin settings at
 * call time. With SMS verification the sender's mobile number is read on the dispatcher thread.
 * Any failure is logged with the transfer id and rethrown.
 */
using Newtonsoft.Json;
using OutlookAddIn1.Attachment;
using OutlookAddIn1.Mail;
using OutlookAddIn1.Recipient;
using OutlookAddIn1.Utilities;
using System;
using System.Collections.Generic;

namespace OutlookAddIn1.Api
{
    public class MetadataCreator
    {

        private CaldeDorMailItem caldeDorMailItem;
        private readonly string transferId;
        private readonly List<UploadFile> files;
        /// <summary>
        /// Taken from the list at construction; it sets nrOfFilesInTransfer and decides whether
        /// fileMetadata is added.
        /// </summary>
        private readonly int fileCount;
        private List<TransferRecipient> transferReceiverRecipients;
        private List<TransferRecipient> transferCcRecipients;
        private List<TransferRecipient> transferBccRecipients;
        /// <summary>
        /// Stays null when no html is passed, and "comment" then holds null.
        /// </summary>
        private readonly string mailHtml;
        private readonly string conversationId;

        /// <summary>
        /// A static initializer copies CaldeDor.currentDisPatcher when this type is first used; a
        /// later reassignment of that field is not seen here.
        /// </summary>
        public static System.Windows.Threading.Dispatcher currentDisPatcher = CaldeDor.currentDisPatcher;

        public MetadataCreator(CaldeDorMailItem caldeDorMailItem, string transferId, string conversationId, List<UploadFile> files, List<TransferRecipient> transferRecipients, string html)
        {
            this.caldeDorMailItem = caldeDorMailItem;
            this.transferId = transferId;
            this.files = files;
            fileCount = files.Count;

            if (html != null)
            {
                this.mailHtml = html;
            }
            transferReceiverRecipients = new List<TransferRecipient>();
            transferCcRecipients = new List<TransferRecipient>();
            transferBccRecipients = new List<TransferRecipient>();
            this.conversationId = conversationId;

            // Each recipient goes to the first role it has, checked in the order receiver, cc,
            // bcc; a recipient with none of the three is left out of the metadata.
            foreach (TransferRecipient recipient in transferRecipients)
            {
                if (recipient.IsReceiver)
                {
                    transferReceiverRecipients.Add(recipient);
                }
                else if (recipient.IsCc)
                {
                    transferCcRecipients.Add(recipient);
                }
                else if (recipient.IsBcc)
                {
                    transferBccRecipients.Add(recipient);
                }
            }

            EventLogger.LogDebug("Constructed MetadataCreator.", "");
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so every key below must be added once; such a
        /// throw is logged and rethrown like any other failure.
        /// </summary>
        public Dictionary<string, string> CreateEncryptedMetadata()
        {
            EventLogger.LogDebug("Creating Encrypted Metadata.", "");
            Dictionary<string, string> metadata = new Dictionary<string, string>();
            string version = new VersionNumberProvider().GetVersionNumber();

            try
            {
                // Held in a local so the dispatcher delegate below reads the same panel.
                var rightPanel = caldeDorMailItem.RightPanel;
                caldeDorMailItem.RightPanel.GenerateLinkButtonPressed();
                string fromName = MailUtil.GetSenderName(caldeDorMailItem.MailItem);
                metadata.Add("fromName", fromName);

                string sender;
                metadata.Add("verificationMethod1", caldeDorMailItem.DownloadSettings.VerificationMethod);
                metadata.Add("verificationMethod2", caldeDorMailItem.DownloadSettings.VerificationMethod2);
                metadata.Add("createLink", caldeDorMailItem.RightPanel.GenerateLinkButtonPressed().ToString());
                // Both verification methods must be non-null here, and the comparison with "SMS"
                // is case-sensitive.
                bool useSmsVerification = caldeDorMailItem.DownloadSettings.VerificationMethod.Equals("SMS")
                    || caldeDorMailItem.DownloadSettings.VerificationMethod2.Equals("SMS");
                if (useSmsVerification)
                {

                    // Invoke blocks until the delegate has run on the dispatcher thread, so "from"
                    // is present before the keys below are added.
                    currentDisPatcher.Invoke(new Action(() =>
                    {
                        
                        sender = Sender.Sender.Instance.GetEmailAddres() + "|" + rightPanel.SenderMobileNumber();
                        metadata.Add("from", sender);
                    }), System.Windows.Threading.DispatcherPriority.Loaded);
                }
                
                else
                {
                    sender = Sender.Sender.Instance.GetEmailAddres();
                    metadata.Add("from", sender);
                }
                

                // Make sure subject and message are empty when make link
                if (caldeDorMailItem.RightPanel.GenerateLinkButtonPressed() 
                    || CaldeDor.PluginSettingsV2.CaldeDorForAttachmentsOnly.AttachmentsOnlyEnabled
                    || caldeDorMailItem.RightPanel.IsSendFilesOnly())
                {
                    // Besides link creation, attachments-only mode and files-only sending also
                    // blank the subject and comment; CaldeDorForAttachmentsOnly is read only when
                    // no link is being generated.
                    metadata.Add("subject", "");
                    metadata.Add("comment", "");
                }
                else
                {
                    metadata.Add("subject", caldeDorMailItem.MailItem.Subject);
                    metadata.Add("comment", mailHtml);
                }

                metadata.Add("useEncryption", "true");

                // Indexes restart at 0 for each role: two receivers and one cc give rec0,
                // nameRec0, rec1, nameRec1, cc0, nameCc0.
                for (int i = 0; i < transferReceiverRecipients.Count; i++)
                {
                    metadata.Add("rec" + i, transferReceiverRecipients[i].GetApiString(useSmsVerification));
                    metadata.Add("nameRec" + i, transferReceiverRecipients[i].Name);
                }
                for (int i = 0; i < transferCcRecipients.Count; i++)
                {
                    metadata.Add("cc" + i, transferCcRecipients[i].GetApiString(useSmsVerification));
                    metadata.Add("nameCc" + i, transferCcRecipients[i].Name);
                }
                for (int i = 0; i < transferBccRecipients.Count; i++)
                {
                    metadata.Add("bcc" + i, transferBccRecipients[i].GetApiString(useSmsVerification));
                    metadata.Add("nameBcc" + i, transferBccRecipients[i].Name);
                }

                metadata.Add("ids", transferId);
                metadata.Add("password", caldeDorMailItem.DownloadSettings.Password);
                // Like useEncryption, this is always the same constant.
                metadata.Add("dontNotify", "true");
                metadata.Add("storeDays_value", caldeDorMailItem.DownloadSettings.NumberOfDaysToStore);
                metadata.Add("downloadLoadable_value", caldeDorMailItem.DownloadSettings.NumberOfTimesToDownload);
                metadata.Add("APIKey", Config.Instance.APIKey);
                // Looked up for the address from Sender.Sender.Instance and added only when
                // non-empty.
                string deviceApiKey = UserRegistration.UserRegistrationController.GetUserEmailApiKey(Sender.Sender.Instance.GetEmailAddres());
                if (!string.IsNullOrEmpty(deviceApiKey))
                {
                    metadata.Add("deviceApiKey", deviceApiKey);
                }
                metadata.Add("nrOfFilesInTransfer", fileCount.ToString());
                metadata.Add("version", version);
                metadata.Add("conversationId", conversationId);
                metadata.Add("userAgent", "outlookAddIn");

                // lang is left out when no language is configured.
                if (Config.Instance.Language != null)
                {
                    metadata.Add("lang", Config.Instance.Language);
                }

                if (fileCount > 0)
                {
                    // A JSON array with one FileMetadata per file, in list order.
                    string fileMetadataJson = JsonConvert.SerializeObject(files.ConvertAll(file => new FileMetadata(file.Filename, file.Size)));
                    metadata.Add("fileMetadata", fileMetadataJson);
                }
            }
            catch (Exception e)
            {
                EventLogger.LogError($"Failed to create encrypted metadata: {e.Message}\n{e.StackTrace}\n{e.InnerException}", this.transferId);
                // The bare throw keeps the original stack trace, and the half-filled dictionary is
                // discarded.
                throw;
            }
            EventLogger.LogDebug("Constructed Encrypted Metadata.", "");
            return metadata;
        }
    }
}
