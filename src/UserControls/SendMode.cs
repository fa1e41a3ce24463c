using System.Windows.Forms;
using OutlookAddIn1.Api;
using OutlookAddIn1.Api.DataStructures;
using OutlookAddIn1.Api.DataStructures.Obsolete;
using OutlookAddIn1.Api.File;
using OutlookAddIn1.Forms;
using OutlookAddIn1.Settings;
using OutlookAddIn1.Util;

namespace OutlookAddIn1.UserControls
{
    public enum SendMode
    {
        FULL_MAIL,
        FILES
    }
}
