using OutlookAddIn1.Restore;
using System.IO;
using System.Net.Http;

namespace OutlookAddIn1.Persistence
{
    public static class FileManager
    {
        /// <summary>
        /// Saves a temporary copy of the attachment in the temp folder and returns its location and
        /// its content for an upload. The content is read into memory, so the caller may delete the
        /// copy while the content is still in use.
        /// </summary>
        public static void GetScannedAttachement(Microsoft.Office.Interop.Outlook.Attachment attachment, out string temporaryCopiedFileLocation, out StreamContent fileStreamContent)
        {
            Directory.CreateDirectory(FileLocations.FC_TEMP_FOLDER);
            temporaryCopiedFileLocation = Path.Combine(FileLocations.FC_TEMP_FOLDER, attachment.FileName);
            attachment.SaveAsFile(temporaryCopiedFileLocation);
            fileStreamContent = new StreamContent(new MemoryStream(File.ReadAllBytes(temporaryCopiedFileLocation)));
        }
    }
}
