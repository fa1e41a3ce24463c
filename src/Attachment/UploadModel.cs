using System.Collections.Generic;

namespace OutlookAddIn1.Attachment
{
    /// <summary>
    /// The files of one transfer.
    /// </summary>
    public class UploadModel
    {
        public List<UploadFile> Files { get; set; } = new List<UploadFile>();
    }
}
