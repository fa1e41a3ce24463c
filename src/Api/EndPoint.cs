/*
 * Declares a plain enum of endpoint identifiers; it holds no URLs, routes or logic of its own.
 */
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using OutlookAddIn1.Settings;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Forms;
using OutlookAddIn1.Properties;
using OutlookAddIn1.MailActions;
using OutlookAddIn1.UserControls;
using System.Windows.Forms.Integration;
using Microsoft.Win32;
using System.Windows;
using SP = System.Windows;

namespace OutlookAddIn1.Api
{
    /// <summary>
    /// Members take implicit integer values from 0 in declaration order, so SENDIVITE is 0 and
    /// VALIDATE_MOBILE_NR is 16; inserting or reordering members changes any stored or serialized
    /// numbers.
    /// </summary>
    public enum EndPoint
    {
        SENDIVITE,
        LOG,
        SCANATTACHMENTS,
        SCAN_TEXT,
        CHECK_FILE,
        VALIDATE_UPLOAD,
        GET_PASSWORD_RULES,
        GENERATE_INVITEID,
        SEND_OUTLOOK_TRANSFER,
        SENDFILE,
        DOWNLOAD,
        GET_CALDEDOR_USER,
        SAVE_CALDEDOR_USER,
        GET_VERIFICATION_SETTINGS,
        GET_SHARED_VERIFICATION_AVAILABILITY,
        OUTLOOK_WINDOWS_SETTINGS,
        VALIDATE_MOBILE_NR
    }
}
