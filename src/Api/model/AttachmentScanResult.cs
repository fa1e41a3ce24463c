/*
 * Two plain data types: one empty, one pairing a match flag with text.
 */
namespace OutlookAddIn1.Api.model
{
    public class AttachmentScanResult
    {

        public AttachmentScanResult(){}

    }

    public class AttachmentScan
    {
        public bool MatchFound { get; set; }
        /// <summary>
        /// Not kept in step with MatchFound; callers set both.
        /// </summary>
        public string Match { get; set; }
    }
 }
