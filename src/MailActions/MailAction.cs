using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.Forms.CommonModals;
using OutlookAddIn1.MilestoneControl;
using SP = System.Windows;
using OutlookAddIn1.Api;
using OutlookAddIn1.Settings;
using OutlookAddIn1.UserControls;
using OutlookAddIn1.Util;

namespace OutlookAddIn1.MailActions
{
    public enum MailAction
    {
        INVITE,
        ENCRYPT
    }
}
