/*
 * Checks a wrapped mail before sending, starts link generation, and handles items that arrive in
 * Sent Items. CheckMailAttachments first rejects ribbon-listed attachments that are empty, then
 * rejects any body that is not HTML. Each rejection shows an error dialog, clears BusySending and
 * returns true; false means no problem was found. ProcessGenerateLink runs the shared
 * ProcessMessage path with a null argument and a local cancel flag. SentItems_ItemAdd looks for
 * the restore marker in the sent HTML body and hands the text after it to MailRestoreManager.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Attachment;
using OutlookAddIn1.Dialogs;
using OutlookAddIn1.Exceptions;
using OutlookAddIn1.Http;
using OutlookAddIn1.Mail;
using OutlookAddIn1.Progress;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Recipient;
using OutlookAddIn1.Restore;
using OutlookAddIn1.Sys;
using OutlookAddIn1.Utilities;
using Attachment = Microsoft.Office.Interop.Outlook.Attachment;
using Exception = System.Exception;
using File = System.IO.File;
using Thread = System.Threading.Thread;

namespace OutlookAddIn1.Mail;

public partial class EmailActions
{
    public static bool CheckMailAttachments(CaldeDorMailItem caldeDorMailItem)
    {
        // The empty-attachment check runs before the body-format check, so a mail failing both
        // only reports the attachments.
        var attachments_0kb = Get0kbAttachments(caldeDorMailItem);
        if (attachments_0kb.Count > 0)
        {
            EventLogger.LogCollection($"{attachments_0kb.Count} invalid attachment(s) added.", attachments_0kb);
            // The count picks the wording: 1 gives single0KbFile, while 3 gives multiple0KbFiles.
            var message = attachments_0kb.Count > 1 ? Text.multiple0KbFiles : Text.single0KbFile;

            WPFDialogManager.SetDialog(
                Text.invalidAttachment,
                ErrorIconPath,
                message,
                new VersionNumberProvider().GetVersion(),
                Visibility.Collapsed,
                Text.ok,
                Constants.RED,
                "",
                Visibility.Collapsed);

            // The flag is cleared on each rejection so the mail is not left marked as sending
            // after the dialog.
            caldeDorMailItem.BusySending = false;
            return true;
        }

        // Plain text and rich text bodies are both refused; only olFormatHTML passes.
        if (!caldeDorMailItem.mailItem.BodyFormat.Equals(OlBodyFormat.olFormatHTML))
        {
            WPFDialogManager.SetDialog(
                Text.error,
                ErrorIconPath,
                Text.RichTextBodyFormat,
                new VersionNumberProvider().GetVersion(),
                Visibility.Collapsed,
                Text.ok,
                Constants.RED,
                "",
                Visibility.Collapsed);

            caldeDorMailItem.BusySending = false;
            return true;
        }

        return false;
    }

    private static ISet<string> Get0kbAttachments(CaldeDorMailItem caldeDorMailItem)
    {
        EventLogger.LogInfo($"MailItem contains {caldeDorMailItem.MailItem.Attachments.Count.ToString()} attachments.");

        var ribbonFileNames = caldeDorMailItem.AttachmentManager.RibbonFileNames;

        EventLogger.LogInfo($"MailItem contains {ribbonFileNames.Count.ToString()} ribbon attachments.");

        // Detection is done by AttachmentUtil from the mail and the ribbon file names; the result
        // is a set, so a name appears at most once.
        return AttachmentUtil.GetEmptyAttachmentSet(caldeDorMailItem.MailItem, ribbonFileNames);
    }
    
    public static void ProcessGenerateLink(CaldeDorMailItem caldeDorMailItem, List<TransferRecipient> recipients)
    {
        var cancelSend = false;
        // cancelSend only satisfies the ref parameter; its value is not read afterwards.
        ProcessMessage(caldeDorMailItem, recipients, null, ref cancelSend);
    }

    private static void SentItems_ItemAdd(object Item)
    {
        var mailItem = Item as MailItem;
        
        // Because && binds tighter than ||, this returns when the item is not a MailItem, or when
        // both restore settings are off; either setting alone enables restoring.
        if (mailItem == null || !CaldeDor.RestoreSentMailSettings.RestoreOriginalMail && !Config.Instance.RestoreOriginalMail) return; // The outlook item is not an mail item, or not set to restore

        if (mailItem.HTMLBody.Contains(MailRestoreManager.IDENTIFIER))
        {
            try
            {
                // Takes exactly 25 characters after the marker; if fewer remain, Substring throws
                // and the catch below logs it, so no restore or cleanup happens.
                var restoreId = mailItem.HTMLBody.Substring(mailItem.HTMLBody.IndexOf(MailRestoreManager.IDENTIFIER) + MailRestoreManager.IDENTIFIER.Length, 25); //Max length of restore ID is 25

                MailRestoreManager.Restore(mailItem, restoreId);

                FileUtilities.CleanUpRestoreDirectory();
            }
            catch (Exception e)
            {
                EventLogger.LogError(
                    $"Failed to add items: {e.Message}\n{e.StackTrace}\n");
            }
        }
        else
        {
            EventLogger.LogInfo("No restore ID found in message in sent items");
        }
    }
}
