using System;
using System.Threading;

namespace OutlookAddIn1.Progress
{
    /// <summary>
    /// Counts the bytes of a transfer that have been uploaded, so the progress can be shown as a
    /// percentage of the total and as "done / total".
    /// </summary>
    public class ProgressReporter
    {
        private long bytesUploaded;

        /// <summary>
        /// The size of all files in the transfer.
        /// </summary>
        public long TotalBytes { get; set; }

        /// <summary>
        /// Adds (or, for a retried upload, takes back) bytes and returns the model to report.
        /// </summary>
        public ProgressModel AddBytes(long bytes)
        {
            return new ProgressModel(Interlocked.Add(ref bytesUploaded, bytes));
        }

        public int GetPercentage(long uploaded)
        {
            if (TotalBytes <= 0)
            {
                return 100;
            }
            return (int)Math.Max(0, Math.Min(100, uploaded * 100 / TotalBytes));
        }
    }
}
