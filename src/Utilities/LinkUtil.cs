using System.Collections.Generic;
using OutlookAddIn1.Recipient;

namespace OutlookAddIn1.Utilities
{
    /// <summary>
    /// The link to a transfer on the CaldeDor server, built from the company's host name and the
    /// transfer id: as a plain address (raw link) and as an HTML anchor for the mail body.
    /// </summary>
    public class LinkUtil
    {
        public static LinkUtil Instance { get; } = new LinkUtil();

        private string rawLink = "";

        private LinkUtil()
        {
        }

        public void GenerateCaldeDorLink(string hostname, string transferId, List<TransferRecipient> recipients)
        {
            string host = hostname.StartsWith("http://") || hostname.StartsWith("https://") ? hostname : "https://" + hostname;
            rawLink = host.TrimEnd('/') + "/CaldeDor/api/download/" + transferId;
            EventLogger.LogDebug($"Generated link for transfer {transferId} to {recipients?.Count ?? 0} recipient(s).", transferId);
        }

        /// <summary>
        /// The link as an HTML anchor, for the [LINK] placeholder of the mail template.
        /// </summary>
        public string getLink()
        {
            return "<a href=\"" + rawLink + "\">" + rawLink + "</a>";
        }

        public string getRawLink()
        {
            return rawLink;
        }

        /// <summary>
        /// The link to download the files as an HTML anchor, placed in the body when only the
        /// attachments are sent with CaldeDor.
        /// </summary>
        public string getDownloadLink()
        {
            return getLink();
        }
    }
}
