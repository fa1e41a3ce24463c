using System.Collections.Generic;

namespace OutlookAddIn1.MailActions
{
    /// <summary>
    /// Send-time decision logic for the attachment size threshold.
    /// </summary>
    public static class AttachmentSizeDecision
    {
        /// <summary>
        /// True when the cumulative attachment size crosses the file-size threshold.
        /// The total starts at the ribbon's size estimate and then adds each attachment
        /// size in turn, stopping at the first crossing.
        /// </summary>
        public static bool SizeThresholdReached(
            long ribbonTotalSize,
            IEnumerable<long> attachmentSizes,
            long thresholdBytes)
        {
            long totalBytes = ribbonTotalSize;
            if (totalBytes > thresholdBytes) return true;

            foreach (long attachmentSize in attachmentSizes)
            {
                totalBytes += attachmentSize;
                if (totalBytes > thresholdBytes) return true;
            }

            return false;
        }
    }
}
