/*
 * Enumerates two send modes; the default is FULL_MAIL, value 0.
 */
using System.Windows.Forms;
using OutlookAddIn1.Api;
using OutlookAddIn1.Settings;

namespace OutlookAddIn1.UserControls
{
    public enum SendMode
    {
        FULL_MAIL,
        FILES
    }
}
