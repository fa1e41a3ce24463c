/*
 * Enumerates two mail actions; an unassigned MailAction defaults to INVITE, whose value is 0.
 */
using Microsoft.Office.Interop.Outlook;
using SP = System.Windows;
using OutlookAddIn1.Api;
using OutlookAddIn1.Settings;
using OutlookAddIn1.UserControls;

namespace OutlookAddIn1.MailActions
{
    public enum MailAction
    {
        INVITE,
        ENCRYPT
    }
}
