namespace OutlookAddIn1.Attachment
{
    /// <summary>
    /// A file to upload: its name and size in bytes.
    /// </summary>
    public class UploadFile
    {
        public string Filename { get; set; }
        public long Size { get; set; }
    }
}
