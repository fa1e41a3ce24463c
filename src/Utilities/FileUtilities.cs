/*
 * Deletes leftovers under the add-in's folders. CleanUpTempFiles empties the temp folder but keeps
 * the folder itself. CleanUpRestoreDirectory removes only the restore subfolders that hold the
 * restored marker file. A file or folder that fails to delete is logged rather than thrown, so the
 * remaining entries are still tried.
 */
using System;
using System.IO;
using OutlookAddIn1.Restore;

namespace OutlookAddIn1.Utilities
{
    public static class FileUtilities
    {
        /// <summary>
        /// Deletes the copies of attachments made in the temp folder while sending.
        /// </summary>
        public static void CleanUpTempFiles()
        {
            DeleteContents(FileLocations.FC_TEMP_FOLDER);
        }

        /// <summary>
        /// Deletes the restore items whose original mail has been put back in Sent Items.
        /// </summary>
        public static void CleanUpRestoreDirectory()
        {
            // Without a restore folder there is nothing to list, and GetDirectories would throw.
            if (!Directory.Exists(MailRestoreManager.RestoreDirectory)) return;

            foreach (var directory in Directory.GetDirectories(MailRestoreManager.RestoreDirectory))
            {
                // Folders without the marker are kept untouched.
                if (File.Exists(Path.Combine(directory, MailRestoreManager.RESTORED_FILE)))
                {
                    Delete(directory);
                }
            }
        }

        private static void DeleteContents(string folder)
        {
            if (!Directory.Exists(folder)) return;

            // Files go first, then each subfolder recursively; the folder itself stays.
            foreach (var file in Directory.GetFiles(folder))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception e)
                {
                    EventLogger.LogError($"Could not delete temp file {file}: {e.Message}", "");
                }
            }
            foreach (var directory in Directory.GetDirectories(folder))
            {
                Delete(directory);
            }
        }

        internal static void Delete(string directory)
        {
            try
            {
                // The true flag removes the folder together with all its contents. On failure the
                // folder is left in place and the error is logged.
                Directory.Delete(directory, true);
            }
            catch (Exception e)
            {
                EventLogger.LogError($"Could not delete folder {directory}: {e.Message}", "");
            }
        }
    }
}
