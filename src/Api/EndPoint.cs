using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using OutlookAddIn1.Forms.CommonModals;
using OutlookAddIn1.Form;
using OutlookAddIn1.Settings;
using OutlookAddIn1.Utils;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Windows.Forms;
using OutlookAddIn1.Properties;
using FormDialog = OutlookAddIn1.Forms.CommonModals.FormDialog;
using OutlookAddIn1.Api.DataStructures;
using OutlookAddIn1.Api.DataStructures.Obsolete;
using OutlookAddIn1.Api.Encryption;
using OutlookAddIn1.Api.Hashing;
using OutlookAddIn1.Api.File;
using OutlookAddIn1.MailActions;
using OutlookAddIn1.UserControls;
using OutlookAddIn1.Util;
using System.Windows.Forms.Integration;
using OutlookAddIn1.Forms.Hyperlinks;
using Microsoft.Win32;
using System.Windows;
using SP = System.Windows;

namespace OutlookAddIn1.Api
{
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
