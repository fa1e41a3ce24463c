/*
 * Runs one transfer upload. Process saves the mail's attachments and adds the ribbon files,
 * pairing each disk path with its upload entry. It has the server check each file and the whole
 * set, then sends the encrypted metadata and each file by its index in that list. Every server
 * answer goes through UploadResponseClassifier and GetErrorMessage, so the first failing step ends
 * the transfer with a message. Progress is counted in bytes through the shared ProgressReporter,
 * and a cancel from the right panel ends the transfer at any awaited step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Newtonsoft.Json;
using OutlookAddIn1.Api;
using OutlookAddIn1.GeneratorFile;
using OutlookAddIn1.Http;
using OutlookAddIn1.Http.Json;
using OutlookAddIn1.Mail;
using OutlookAddIn1.Progress;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Recipient;
using OutlookAddIn1.Restore;
using OutlookAddIn1.Settings;
using OutlookAddIn1.Sys;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1.Attachment
{
    /// <summary>
    /// Uploads a transfer: saves the mail's attachments and takes the files attached through the
    /// ribbon, has the server validate them, sends the metadata and then each file, and returns
    /// the conversation the server completed the transfer into.
    /// </summary>
    public class AttachmentProcessor
    {
        /// <summary>
        /// Extra attempts per file when the server answers Retry. Once they are spent, the Retry
        /// answer is returned and GetErrorMessage turns it into the sending-failed message.
        /// </summary>
        private const int RETRIES_PER_FILE = 3;
        /// <summary>
        /// Returned as the error message both when saving the attachments throws an IOException and
        /// when a server answer is classified IoError.
        /// </summary>
        public const string IO_EXCEPTION_ERROR = "IoException error";

        /// <summary>
        /// Names the temp subfolder the attachments are saved to and tags every log line of this
        /// transfer.
        /// </summary>
        private readonly string transferId;
        private readonly string conversationId;
        private readonly CaldeDorMailItem caldeDorMailItem;
        /// <summary>
        /// Full paths of the files attached through the ribbon. The mail's placeholders carry the
        /// same text as DisplayName, which is how SaveFiles recognises and skips them.
        /// </summary>
        private readonly List<string> ribbonFileNames;
        private readonly List<TransferRecipient> transferRecipients;
        /// <summary>
        /// Shared byte counter whose AddBytes gives the progress to report. Its TotalBytes is set
        /// in Process before any file is sent.
        /// </summary>
        private readonly ProgressReporter progressReporter;
        private readonly IProgress<ProgressModel> progress;

        public AttachmentProcessor(string transferId, string conversationId, CaldeDorMailItem caldeDorMailItem, List<string> ribbonFileNames, List<TransferRecipient> transferRecipients, ProgressReporter progressReporter, IProgress<ProgressModel> progress)
        {
            this.transferId = transferId;
            this.conversationId = conversationId;
            this.caldeDorMailItem = caldeDorMailItem;
            this.ribbonFileNames = ribbonFileNames;
            this.transferRecipients = transferRecipients;
            this.progressReporter = progressReporter;
            this.progress = progress;
        }

        /// <summary>
        /// Returns Success with the server's TransferModel, or Error with a message to show. An
        /// IOException while saving and a cancel are caught here; other exceptions reach the
        /// caller.
        /// </summary>
        public async Task<Result<TransferModel>> Process()
        {
            // Taken once, so the same token reaches the check after validation, the metadata send
            // and each file send.
            CancellationToken cancellationToken = caldeDorMailItem.RightPanel.GetCancellationToken();
            string sender = Sender.Sender.Instance.GetEmailAddres();

            try
            {
                List<KeyValuePair<string, UploadFile>> files;
                try
                {
                    files = SaveFiles();
                }
                catch (IOException e)
                {
                    EventLogger.LogError("Could not save the attachments: " + e.Message + "\n" + e.StackTrace, transferId);
                    return Result<TransferModel>.Error(IO_EXCEPTION_ERROR);
                }

                // Built in the same order as files, so index i used by SendFile matches the i-th
                // file in the metadata and in the validation request.
                var uploadModel = new UploadModel { Files = files.Select(file => file.Value).ToList() };
                // For example, two files of 300 and 700 bytes give 1000, the total that the
                // AddBytes calls count towards.
                progressReporter.TotalBytes = uploadModel.Files.Sum(file => file.Size);
                // Built from the same file list and the mail's HTML body, before the server has
                // seen any file.
                Dictionary<string, string> metadata = new MetadataCreator(caldeDorMailItem, transferId, conversationId, uploadModel.Files, transferRecipients, caldeDorMailItem.MailItem.HTMLBody).CreateEncryptedMetadata();

                foreach (var file in uploadModel.Files)
                {
                    // Each file is checked by its name and by the MIME type found in the registry.
                    // The first invalid file ends the transfer with its message, and the files
                    // after it are not checked.
                    ValidationResult validation = await APIManager.CheckFile(sender, file.Filename, GetMimeType(file.Filename));
                    if (validation.IsInValid())
                    {
                        return Result<TransferModel>.Error(validation.GetErrorMessage());
                    }
                }

                ApiResult validateResult = await APIManager.ValidateTransfer(Config.Instance.Language, uploadModel);
                // A null result does not stop the transfer; only an answer with Success false
                // does.
                if (validateResult != null && !validateResult.Success)
                {
                    return Result<TransferModel>.Error(validateResult.ErrorMessage);
                }
                // Last point where a cancel stops the transfer before any progress is reported or
                // any data is sent.
                cancellationToken.ThrowIfCancellationRequested();

                progress.Report(ProgressModel.Start());

                string response = await RequestSender.SendMetadata(metadata, sender, cancellationToken);
                // The files are sent only if the metadata answer is classified Ok or
                // GeneratedPassword; any other outcome ends the transfer here.
                string error = GetErrorMessage(UploadResponseClassifier.Classify(response), response);
                if (error != null)
                {
                    return Result<TransferModel>.Error(error);
                }

                // Files go one by one in list order, and the first failing answer stops the rest.
                for (int i = 0; i < files.Count; i++)
                {
                    response = await SendFile(i, files[i].Key, files[i].Value.Filename, sender, cancellationToken);
                    error = GetErrorMessage(UploadResponseClassifier.Classify(response), response);
                    if (error != null)
                    {
                        return Result<TransferModel>.Error(error);
                    }
                }

                // Here response is the answer to the last file, or to the metadata when there are
                // no files. Only this answer is read for the completed TransferModel.
                TransferModel transferModel = JsonConvert.DeserializeObject<UploadResponse>(response)?.Value;
                if (transferModel == null)
                {
                    EventLogger.LogError("The server did not complete the transfer: " + response, transferId);
                    return Result<TransferModel>.Error(Text.errorSendingFailed);
                }

                EventLogger.LogInfo("Transfer completed in conversation: " + transferModel.ConversationId, transferId);
                return Result<TransferModel>.Success(transferModel);
            }
            catch (OperationCanceledException)
            {
                EventLogger.LogInfo("Transfer cancelled.", transferId);
                // A cancel at any awaited step ends here as an error result, logged as info rather
                // than as an error.
                return Result<TransferModel>.Error("");
            }
        }

        /// <summary>
        /// Uploads one file, again while the server asks to try again and retries are left.
        /// </summary>
        private async Task<string> SendFile(int index, string path, string fileName, string sender, CancellationToken cancellationToken)
        {
            // A new budget is made on each call, so each file gets its own RETRIES_PER_FILE
            // retries.
            var retryBudget = new RetryBudget(RETRIES_PER_FILE);
            while (true)
            {
                // Reset for each attempt, so it counts only the bytes of the attempt that may be
                // taken back.
                long sent = 0;
                string response = await RequestSender.SendFile(transferId, index, path, fileName, sender, bytes =>
                {
                    sent += bytes;
                    progress.Report(progressReporter.AddBytes(bytes));
                }, cancellationToken);

                // Any answer other than Retry, or a Retry once the budget is spent, is handed back
                // for the caller to classify again.
                if (UploadResponseClassifier.Classify(response) != UploadOutcome.Retry || !retryBudget.TryConsume())
                {
                    return response;
                }

                EventLogger.LogInfo($"Server asked to send file {index} again, {retryBudget.Remaining} retries left.", transferId);
                // Takes back the bytes of the attempt the server rejected. For example, if 400 of
                // a file's bytes were reported before the Retry, AddBytes(-400) returns the
                // progress to where the file started.
                progress.Report(progressReporter.AddBytes(-sent));
            }
        }

        /// <summary>
        /// The message to show for the server's answer, or null when it is fine.
        /// </summary>
        private string GetErrorMessage(UploadOutcome outcome, string response)
        {
            // Ok and GeneratedPassword mean the step went through. Every other outcome maps to a
            // message, and any outcome not listed falls to the no-connection message.
            switch (outcome)
            {
                case UploadOutcome.Ok:
                case UploadOutcome.GeneratedPassword:
                    return null;
                case UploadOutcome.Retry:
                    return Text.errorSendingFailed;
                case UploadOutcome.VirusFound:
                    return Text.virusFound;
                case UploadOutcome.DeviceKeyInvalid:
                    return Text.invalidUserApiKey;
                case UploadOutcome.IoError:
                    return IO_EXCEPTION_ERROR;
                case UploadOutcome.ServerRejected:
                    // Only this case reads the server's own error text from the response body, and
                    // shows it after the general prefix.
                    string serverMessage = JsonConvert.DeserializeObject<UploadResponse>(response)?.ErrorMessage;
                    EventLogger.LogError("The server refused the transfer: " + serverMessage, transferId);
                    return Text.generalErrorPrefix + " " + serverMessage;
                default:
                    EventLogger.LogError("No answer from the server for the transfer.", transferId);
                    return Text.noConnectionError;
            }
        }

        /// <summary>
        /// Saves the attachments that go with the transfer to the temp folder and adds the files
        /// attached through the ribbon (their placeholders in the mail are skipped). Images embedded
        /// in the body stay in the mail when only the files are sent.
        /// </summary>
        private List<KeyValuePair<string, UploadFile>> SaveFiles()
        {
            // When any of these three conditions holds, attachments that
            // MailUtil.IsInDefaultSkipList matches against the HTML body are left out of the
            // upload.
            bool filesOnly = caldeDorMailItem.RightPanel.GenerateLinkButtonPressed()
                || CaldeDor.PluginSettingsV2.CaldeDorForAttachmentsOnly.AttachmentsOnlyEnabled
                || caldeDorMailItem.RightPanel.IsSendFilesOnly();
            string folder = Path.Combine(FileLocations.FC_TEMP_FOLDER, transferId);
            var files = new List<KeyValuePair<string, UploadFile>>();

            Generator.CreateTempDirectory();
            // Outlook's Attachments collection is 1-based, so i runs from 1 to Count.
            for (int i = 1; i <= caldeDorMailItem.MailItem.Attachments.Count; i++)
            {
                Microsoft.Office.Interop.Outlook.Attachment attachment = caldeDorMailItem.MailItem.Attachments[i];
                // Ribbon placeholders are skipped here because their real files are added from
                // their own paths below.
                if (ribbonFileNames.Contains(attachment.DisplayName)) continue;
                if (filesOnly && MailUtil.IsInDefaultSkipList(caldeDorMailItem.MailItem.HTMLBody, attachment)) continue;

                // A subfolder per attachment index keeps two attachments with the same FileName
                // from overwriting each other, for example ...\1\a.pdf and ...\3\a.pdf.
                string attachmentFolder = Path.Combine(folder, i.ToString());
                Directory.CreateDirectory(attachmentFolder);
                string path = Path.Combine(attachmentFolder, attachment.FileName);
                attachment.SaveAsFile(path);
                // The size is measured from the saved copy on disk, and the key keeps the path
                // that SendFile reads from.
                files.Add(new KeyValuePair<string, UploadFile>(path, new UploadFile { Filename = attachment.FileName, Size = new FileInfo(path).Length }));
            }

            foreach (string ribbonFile in ribbonFileNames)
            {
                // Ribbon files are read from where they already lie: the full path is the key and
                // only the file name is sent. They come after the attachments, so their indexes
                // follow the attachments' indexes.
                files.Add(new KeyValuePair<string, UploadFile>(ribbonFile, new UploadFile { Filename = Path.GetFileName(ribbonFile), Size = new FileInfo(ribbonFile).Length }));
            }

            EventLogger.LogInfo($"{files.Count} file(s) to upload.", transferId);
            return files;
        }

        private static string GetMimeType(string fileName)
        {
            // Looks up the extension's key under HKEY_CLASSES_ROOT, for example .pdf for
            // report.pdf, and reads its Content Type value.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(fileName)))
            {
                // A missing key or value gives application/octet-stream.
                return key?.GetValue("Content Type") as string ?? "application/octet-stream";
            }
        }
    }
}
