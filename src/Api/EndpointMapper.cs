/*
 * Turns each EndPoint into a full HTTPS address by joining the scheme, the server from
 * Config.Instance and the fixed path from the table. Because the server is read on each call,
 * every address follows the configuration as it was last loaded.
 */
using System.Collections.Generic;

namespace OutlookAddIn1.Api
{
    /// <summary>
    /// The address on the configured CaldeDor server of each endpoint.
    /// </summary>
    public static class EndpointMapper
    {
        /// <summary>
        /// Fixed paths below the server. GET_CALDEDOR_USER and SAVE_CALDEDOR_USER share one path.
        /// An EndPoint that is missing from this table makes the lookup throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<EndPoint, string> Paths = new Dictionary<EndPoint, string>
        {
            { EndPoint.SENDIVITE, "/CaldeDor/api/invites" },
            { EndPoint.LOG, "/CaldeDor/api/logs" },
            { EndPoint.SCANATTACHMENTS, "/CaldeDor/api/scan/attachments" },
            { EndPoint.SCAN_TEXT, "/CaldeDor/api/scan/text" },
            { EndPoint.CHECK_FILE, "/CaldeDor/api/check" },
            { EndPoint.VALIDATE_UPLOAD, "/CaldeDor/api/upload/validate" },
            { EndPoint.GET_PASSWORD_RULES, "/CaldeDor/api/settings/passwordrules" },
            { EndPoint.GENERATE_INVITEID, "/CaldeDor/api/transfer/id" },
            { EndPoint.SEND_OUTLOOK_TRANSFER, "/CaldeDor/api/outlook/transfer" },
            { EndPoint.SENDFILE, "/CaldeDor/api/outlook/transfer/file" },
            { EndPoint.DOWNLOAD, "/CaldeDor/api/download" },
            { EndPoint.GET_CALDEDOR_USER, "/CaldeDor/api/addressbook" },
            { EndPoint.SAVE_CALDEDOR_USER, "/CaldeDor/api/addressbook" },
            { EndPoint.GET_VERIFICATION_SETTINGS, "/CaldeDor/api/settings/verification" },
            { EndPoint.GET_SHARED_VERIFICATION_AVAILABILITY, "/CaldeDor/api/verification/shared" },
            { EndPoint.OUTLOOK_WINDOWS_SETTINGS, "/CaldeDor/api/settings/outlook" },
            { EndPoint.VALIDATE_MOBILE_NR, "/CaldeDor/api/mobilenumber/validate" }
        };

        public static string GetEndPointAddress(EndPoint endPoint)
        {
            return "https://" + Config.Instance.Server + Paths[endPoint];
        }
    }
}
