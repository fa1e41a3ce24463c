/*
 * Obtains a new transfer ID from the ID creator, or shows an error dialog and hands back an empty
 * string when creation fails. It also creates the configured temp folder when that folder is
 * missing.
 */
using OutlookAddIn1.Api;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Restore;
using OutlookAddIn1.Sys;
using OutlookAddIn1.Utilities;
using System.Windows;

namespace OutlookAddIn1.GeneratorFile
{
    class Generator
    {
        public static string GenerateTransferId(Mail.CaldeDorMailItem caldeDorMailItem)
        {
            // Reading .Result blocks the calling thread until the asynchronous ID request has
            // finished.
            Result<string> transferIdCreatorResult = TransferIdCreator.GenerateID().Result;

            if (transferIdCreatorResult.IsError())
            {
                WPFDialogManager.SetDialog(Text.error, "M11,15H13V17H11V15M11,7H13V13H11V7M12,2C6.47,2 2,6.5 2,12A10,10 0 0,0 12,22A10,10 0 0,0 22,12A10,10 0 0,0 12,2M12,20A8,8 0 0,1 4,12A8,8 0 0,1 12,4A8,8 0 0,1 20,12A8,8 0 0,1 12,20Z",
                transferIdCreatorResult.GetErrorMessage(), new VersionNumberProvider().GetVersion(), Visibility.Collapsed, Text.ok, Constants.RED, "", Visibility.Collapsed);
                // Callers receive an empty string instead of an exception when ID creation fails,
                // so they have to check for it.
                return "";
            }
            return transferIdCreatorResult.GetValue();
        }

        /// <summary>
        /// Create temp directory if it does not exist
        /// </summary>
        public static void CreateTempDirectory()
        {
            string folderPath = FileLocations.FC_TEMP_FOLDER;
            // Creation and logging happen only when the folder is absent, so repeated calls leave
            // an existing folder as it is.
            if (!System.IO.Directory.Exists(folderPath))
            {
                // Create the directory
                System.IO.Directory.CreateDirectory(folderPath);

                EventLogger.LogInfo("Temp directory has been created:" + folderPath, "");
            }
        }
    }
}
