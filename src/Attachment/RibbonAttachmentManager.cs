using System.Collections.Generic;

namespace OutlookAddIn1.Attachment
{
    /// <summary>
    /// The files attached through the ribbon: the mail only carries an empty placeholder for each,
    /// named after the full path of the file that is uploaded when the mail is sent.
    /// </summary>
    public class RibbonAttachmentManager
    {
        public List<string> RibbonFileNames { get; } = new List<string>();

        public long TotalSizeRibbonAttachments { get; set; }

        public void ResetInterceptedAttachments()
        {
            RibbonFileNames.Clear();
            TotalSizeRibbonAttachments = 0;
        }
    }
}
