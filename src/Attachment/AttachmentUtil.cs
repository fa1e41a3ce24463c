using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.Restore;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1.Attachment
{
    public static class AttachmentUtil
    {
        /// <summary>
        /// The names of the mail's attachments that are empty (0 KB) files. The placeholders of
        /// files attached through the ribbon are empty on purpose and are not counted.
        /// </summary>
        public static ISet<string> GetEmptyAttachmentSet(MailItem mailItem, List<string> ribbonFileNames)
        {
            var emptyAttachments = new HashSet<string>();

            foreach (Microsoft.Office.Interop.Outlook.Attachment attachment in mailItem.Attachments)
            {
                if (ribbonFileNames.Contains(attachment.DisplayName) || attachment.Size != 0) continue;

                // Outlook may report no size for an attachment it has not saved yet: measure a copy.
                string tempPath = Path.Combine(FileLocations.FC_TEMP_FOLDER, attachment.FileName);
                try
                {
                    Directory.CreateDirectory(FileLocations.FC_TEMP_FOLDER);
                    attachment.SaveAsFile(tempPath);
                    if (new FileInfo(tempPath).Length == 0)
                    {
                        emptyAttachments.Add(attachment.DisplayName);
                    }
                    File.Delete(tempPath);
                }
                catch (System.Exception e)
                {
                    EventLogger.LogError("Unable to measure attachment " + attachment.FileName + ": " + e.Message, "");
                }
            }

            return emptyAttachments;
        }
    }
}
