using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.Api.model;
using OutlookAddIn1.Mail;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Settings;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1.Restore
{
    /// <summary>
    /// Keeps the original message and attachments of a mail sent with CaldeDor under a restore id
    /// (the transfer id), writes that id into the sent body after IDENTIFIER and, when the sent
    /// mail arrives in Sent Items, puts the original back into it.
    /// </summary>
    public static class MailRestoreManager
    {
        public const string IDENTIFIER = "CaldeDorRestoreId:";

        /// <summary>Number of characters after IDENTIFIER that hold the restore id.</summary>
        private const int RESTORE_ID_LENGTH = 25;

        private const string RESTORED_ENCRYPTED = "CaldeDorRestoredEncryptedMail";
        private const string RESTORED_ATTACHMENTS = "CaldeDorRestoredAttachmentMail";

        private const string SUBJECT_FILE = "subject.txt";
        private const string BODY_FILE = "body.html";
        private const string KIND_FILE = "kind.txt";
        private const string ATTACHMENTS_FOLDER = "attachments";
        private const string KIND_ATTACHMENTS = "attachments";
        private const string KIND_ENCRYPTED = "encrypted";

        /// <summary>Written into a restore item once its mail has been restored.</summary>
        internal const string RESTORED_FILE = "restored.txt";

        internal static string RestoreDirectory => Path.Combine(FileLocations.FC_APPDATA_FOLDER, "Restore");

        /// <summary>
        /// Keeps the mail's subject, body and attachments under the restore id. Files attached
        /// through the ribbon (placeholders in the mail) are not kept, but named in the restored body.
        /// </summary>
        public static void SaveRestoreItem(MailItem mailItem, string restoreId, List<string> ribbonFileNames, bool attachmentsOnly)
        {
            string directory = Path.Combine(RestoreDirectory, restoreId);
            Directory.CreateDirectory(directory);

            string body = mailItem.HTMLBody;
            if (ribbonFileNames.Count > 0)
            {
                body = InsertHidden(body, "", "<p>" + Text.mailRestoreInterceptedRestoredAttachments + " "
                    + string.Join(", ", ribbonFileNames.Select(Path.GetFileName)) + "</p>", false);
            }

            File.WriteAllText(Path.Combine(directory, SUBJECT_FILE), mailItem.Subject ?? "");
            File.WriteAllText(Path.Combine(directory, BODY_FILE), body ?? "");
            File.WriteAllText(Path.Combine(directory, KIND_FILE), attachmentsOnly ? KIND_ATTACHMENTS : KIND_ENCRYPTED);

            for (int i = 1; i <= mailItem.Attachments.Count; i++)
            {
                Microsoft.Office.Interop.Outlook.Attachment attachment = mailItem.Attachments[i];
                // Placeholders of ribbon files are not kept, nor, when only the attachments go with
                // CaldeDor, the images of the body, which stay in the sent mail.
                if (ribbonFileNames.Contains(attachment.DisplayName)) continue;
                if (attachmentsOnly && MailUtil.IsInDefaultSkipList(mailItem.HTMLBody, attachment)) continue;

                string attachmentDirectory = Path.Combine(directory, ATTACHMENTS_FOLDER, i.ToString());
                Directory.CreateDirectory(attachmentDirectory);
                attachment.SaveAsFile(Path.Combine(attachmentDirectory, attachment.FileName));
            }

            EventLogger.LogInfo("Original mail kept for restore.", restoreId);
        }

        /// <summary>
        /// Writes the restore id (the transfer id) into the body, once, so the sent mail can be
        /// restored when it arrives in Sent Items.
        /// </summary>
        public static void UpdateMailItemForRestore(CaldeDorMailItem caldeDorMailItem)
        {
            string body = caldeDorMailItem.MailItem.HTMLBody ?? "";
            if (body.Contains(IDENTIFIER) || string.IsNullOrEmpty(caldeDorMailItem.TransferId)) return;

            caldeDorMailItem.MailItem.HTMLBody = InsertHidden(body, IDENTIFIER + caldeDorMailItem.TransferId.PadRight(RESTORE_ID_LENGTH), "", true);
            EventLogger.LogDebug("Restore id written into the mail body.", caldeDorMailItem.TransferId);
        }

        /// <summary>
        /// Puts the original subject, body and attachments kept under the restore id back into the
        /// sent mail (CaldeDor removed the attachments it sent), then moves it to the restore folder when the settings ask for one. The id
        /// read from the body may be followed by other text, so the kept item it starts with is used.
        /// </summary>
        public static void Restore(MailItem mailItem, string restoreId)
        {
            string directory = FindRestoreItem(restoreId);
            if (directory == null)
            {
                EventLogger.LogInfo("No restore item found for restore id: " + restoreId.Trim());
                return;
            }

            bool attachmentsOnly = File.ReadAllText(Path.Combine(directory, KIND_FILE)) == KIND_ATTACHMENTS;

            mailItem.Subject = File.ReadAllText(Path.Combine(directory, SUBJECT_FILE));
            mailItem.HTMLBody = InsertHidden(File.ReadAllText(Path.Combine(directory, BODY_FILE)),
                attachmentsOnly ? RESTORED_ATTACHMENTS : RESTORED_ENCRYPTED, "", true);

            string attachmentsDirectory = Path.Combine(directory, ATTACHMENTS_FOLDER);
            if (Directory.Exists(attachmentsDirectory))
            {
                foreach (var attachmentDirectory in Directory.GetDirectories(attachmentsDirectory).OrderBy(d => int.Parse(Path.GetFileName(d))))
                {
                    foreach (var file in Directory.GetFiles(attachmentDirectory))
                    {
                        mailItem.Attachments.Add(file, OlAttachmentType.olByValue, mailItem.Attachments.Count + 1, Path.GetFileName(file));
                    }
                }
            }

            mailItem.Save();
            File.WriteAllText(Path.Combine(directory, RESTORED_FILE), DateTime.Now.ToString("o"));
            EventLogger.LogInfo("Original mail restored in Sent Items.", Path.GetFileName(directory));

            MoveToRestoreFolder(mailItem);
        }

        public static void RemoveRestoreItem(string restoreId)
        {
            string directory = Path.Combine(RestoreDirectory, restoreId);
            if (Directory.Exists(directory))
            {
                FileUtilities.Delete(directory);
                EventLogger.LogDebug("Restore item removed.", restoreId);
            }
        }

        /// <summary>
        /// A mail restored from a message sent encrypted with CaldeDor (also when it is forwarded
        /// or replied to), which must go with CaldeDor again.
        /// </summary>
        public static bool IsRestoredEncryptedMailItem(MailItem mailItem)
        {
            return mailItem.HTMLBody != null && mailItem.HTMLBody.Contains(RESTORED_ENCRYPTED);
        }

        /// <summary>
        /// A mail restored from a message whose attachments were sent with CaldeDor.
        /// </summary>
        public static bool IsRestoredAttachmentMailItem(string htmlBody)
        {
            return htmlBody != null && htmlBody.Contains(RESTORED_ATTACHMENTS);
        }

        private static string FindRestoreItem(string restoreId)
        {
            if (!Directory.Exists(RestoreDirectory)) return null;

            return Directory.GetDirectories(RestoreDirectory)
                .Where(directory => restoreId.StartsWith(Path.GetFileName(directory), StringComparison.Ordinal))
                .OrderByDescending(directory => Path.GetFileName(directory).Length)
                .FirstOrDefault();
        }

        /// <summary>
        /// Places a hidden text, and/or visible html, at the top of the body or, with atTop false,
        /// at its end.
        /// </summary>
        private static string InsertHidden(string htmlBody, string hiddenText, string html, bool atTop)
        {
            string insert = (hiddenText.Length > 0 ? "<div style=\"display:none\">" + hiddenText + "</div>" : "") + html;
            if (atTop)
            {
                int bodyTagIndex = htmlBody.IndexOf("<body", StringComparison.OrdinalIgnoreCase);
                return bodyTagIndex == -1 ? insert + htmlBody : htmlBody.Insert(htmlBody.IndexOf(">", bodyTagIndex) + 1, insert);
            }
            int bodyCloseIndex = htmlBody.IndexOf("</body>", StringComparison.OrdinalIgnoreCase);
            return bodyCloseIndex == -1 ? htmlBody + insert : htmlBody.Insert(bodyCloseIndex, insert);
        }

        private static void MoveToRestoreFolder(MailItem mailItem)
        {
            RestoreSentMailSettingsV1 settings = CaldeDor.RestoreSentMailSettings ?? new RestoreSentMailSettingsV1();
            if (!GetSetting(RegistrySetting.RESTORE_USE_SEPARATE_FOLDER, settings.RestoreUseSeparateFolder)) return;

            string folderName = GetSetting(RegistrySetting.RESTORE_FOLDER_NAME, settings.RestoreFolderName);
            if (string.IsNullOrEmpty(folderName))
            {
                EventLogger.LogError("A separate restore folder is set, but it has no name. The mail stays in Sent Items.");
                return;
            }

            MAPIFolder sentItems = (MAPIFolder)mailItem.Parent;
            MAPIFolder parent = GetSetting(RegistrySetting.RESTORE_FOLDER_INSIDE_SENT_ITEMS, settings.RestoreFolderInsideSentItems)
                ? sentItems
                : (MAPIFolder)sentItems.Parent;

            MAPIFolder restoreFolder = null;
            foreach (MAPIFolder folder in parent.Folders)
            {
                if (folder.Name == folderName) restoreFolder = folder;
            }
            if (restoreFolder == null)
            {
                restoreFolder = parent.Folders.Add(folderName);
            }

            mailItem.Move(restoreFolder);
            EventLogger.LogInfo("Restored mail moved to folder: " + folderName);
        }

        /// <summary>
        /// A restore setting from the registry (group policy first, then the user's value) before
        /// the value of the company settings.
        /// </summary>
        private static T GetSetting<T>(RegistrySetting setting, T serverValue)
        {
            string value = Config.ReadPolicyOrUserValue(setting);
            object registryValue = typeof(T) == typeof(bool) ? (object)Config.IsTrue(value) : value;
            return SettingValueManager.GetValue(serverValue, new SettingValue<T>(value != null, (T)registryValue));
        }
    }
}
