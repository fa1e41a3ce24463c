/*
 * Decides which mail actions apply to an outgoing mail item and registers them on the item's
 * action manager. INVITE is added when the HTML body contains the item's invite id. ENCRYPT is
 * added when the item is flagged for encryption, or when configuration, restore state or its
 * attachments require sending through CaldeDor. For attachments, at least one must fall outside
 * the default skip list; after that, ribbon attachments, a restored attachment mail, a forcing
 * setting or a size threshold can each trigger the action.
 */
using OutlookAddIn1.MailActions;
using OutlookAddIn1.Utilities;
using System;
using System.IO;

namespace OutlookAddIn1
{
    #pragma warning disable IDE1006 // Naming Styles
    #pragma warning disable CA1057 // String URI overloads call System.Uri constructors
    #pragma warning disable CA1056 // Change type of parameter url from string to System.Uri
    #pragma warning disable CA1055 // URI-like return values should not be strings
    #pragma warning disable CA1716 // Identifiers should not match keywords
    #pragma warning disable CA1508 // Avoid dead conditional code
    #pragma warning disable CA1031 // Do not catch general exception types
    #pragma warning disable S1104 // Prefix non-constant static fields with "s_" and use PascalCase for the rest.
    #pragma warning disable S101 // Types should be named in PascalCase
    #pragma warning disable S3358 // Ternary operators should not be nested
    #pragma warning disable CS1591

    internal class MailActionQualifier
    {

        public static void AddMailActions(OutlookAddIn1.Mail.CaldeDorMailItem caldeDorMailItem)
        {
            MailActionManager mailActionManager = caldeDorMailItem.MailActionManager;

            // The two checks are independent, so one mail can receive both INVITE and ENCRYPT.
            if (MailHasInvite(caldeDorMailItem.MailItem.HTMLBody, caldeDorMailItem.InviteId))
            {
                mailActionManager.AddMailAction(MailAction.INVITE);
            }

            if (MailShouldBeSentWithCaldeDor(caldeDorMailItem) || caldeDorMailItem.SendEncrypted)
            {
                mailActionManager.AddMailAction(MailAction.ENCRYPT);
            }

            EventLogger.LogCollection("The following mail action are related to this mail item: ", mailActionManager.MailActions);
        }


        private static bool MailHasInvite(string content, string inviteId)
        {
            // An id of ten characters or fewer counts as no invite, even when that text occurs in
            // the body; the match is an ordinal substring test on the HTML.
            if (inviteId != null && inviteId.Length > 10 && content.Contains(inviteId))
            {
                EventLogger.LogDebug("Determine if MailItem has Invite: True", ""); 
                return true;
            }

            EventLogger.LogDebug("Determine if MailItem has Invite: False", "");
            return false;
        }

        public static bool MailShouldBeSentWithCaldeDor(Mail.CaldeDorMailItem caldeDorMailItem)
        {
            // Any one of the three conditions is enough; the attachment check runs first and logs
            // its own result.
            return MailHasCaldeDorAttachments(caldeDorMailItem) || Config.Instance.ForceUseCaldeDorForMessageAndAttachments || Restore.MailRestoreManager.IsRestoredEncryptedMailItem(caldeDorMailItem.MailItem);
        }

        private static bool MailHasCaldeDorAttachments(Mail.CaldeDorMailItem caldeDorMailItem)
        {
            EventLogger.LogInfo("Determine if MailItem needs SEND_ATTACHMENTS", "");
            if (!HasValidAttachments(caldeDorMailItem))
            {
                EventLogger.LogDebug("Determine if MailItem has CaldeDor attachments: False", "");
                return false;
            }

            // Any one of these reasons is enough once an attachment outside the skip list exists;
            // without such an attachment even the forcing settings leave this false, though
            // ForceUseCaldeDorForMessageAndAttachments still applies through
            // MailShouldBeSentWithCaldeDor.
            if (CompanyWantsToSendWithCaldeDor(caldeDorMailItem) || Restore.MailRestoreManager.IsRestoredAttachmentMailItem(caldeDorMailItem.MailItem.HTMLBody) || 
                Config.Instance.ForceUseCaldeDorForAttachments || Config.Instance.ForceUseCaldeDorForMessageAndAttachments)
            {
                EventLogger.LogDebug("Determine if MailItem has CaldeDor attachments: True", "");
                return true;
            }

            EventLogger.LogDebug("Determine if MailItem has CaldeDor attachments: False", "");
            return false;
        }

        public static bool HasValidAttachments(Mail.CaldeDorMailItem caldeDorMailItem)
        {
            bool hasAttachments = caldeDorMailItem.MailItem.Attachments.Count > 0;
            bool attachmentsNotInDefaulSkipList = !AllAttachmentsInSkipList(caldeDorMailItem.MailItem);

            EventLogger.LogDebug("Determine if MailItem has CaldeDor attachments. MoreThanOneAttachment is: " + hasAttachments + " and " +
                " attachmentsNotInDefaulSkipList is: " + attachmentsNotInDefaulSkipList, "");
            return hasAttachments && attachmentsNotInDefaulSkipList;
        }

        private static bool AllAttachmentsInSkipList(Microsoft.Office.Interop.Outlook.MailItem mailItem)
        {
            int skipCount = 0;
            foreach (Microsoft.Office.Interop.Outlook.Attachment att in mailItem.Attachments)
            {
                if (MailUtil.IsInDefaultSkipList(mailItem.HTMLBody, att))
                {
                    ++skipCount;
                }
            }
            // With no attachments both counts are zero and this returns true, a case
            // HasValidAttachments already rules out with its own count check.
            return mailItem.Attachments.Count == skipCount;
        }

        private static bool CompanyWantsToSendWithCaldeDor(Mail.CaldeDorMailItem caldeDorMailItem)
        {
            // Any ribbon attachment size above zero requires CaldeDor, whatever the recipients or
            // the threshold.
            if (caldeDorMailItem.AttachmentManager.TotalSizeRibbonAttachments > 0) return true;

            // The size threshold is checked only when internal domains are configured for CaldeDor
            // or at least one recipient is external.
            if (UseCaldeDorForInternalDomains() || MailValidator.Instance.HasExternalRecipients(caldeDorMailItem.MailItem.Recipients))
            {
                if (AttachmentSizeTresholdReached(caldeDorMailItem))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool UseCaldeDorForInternalDomains()
        {
            return CaldeDor.PluginSettingsV2.SendToLocalDomains;
        }


        private static bool AttachmentSizeTresholdReached(Mail.CaldeDorMailItem caldeDorMailItem)
        {
            // The setting is in megabytes; a value of 10 gives 10,485,760 bytes.
            long threshold = CaldeDor.PluginSettingsV2.AttachmentSizeThreshold * 1024 * 1024;
            long fileSize = caldeDorMailItem.AttachmentManager.TotalSizeRibbonAttachments;
            // The comparison is strict, so a total exactly equal to the threshold does not count
            // as reached.
            if (fileSize > threshold)
            {
                return true;
            }

            foreach (Microsoft.Office.Interop.Outlook.Attachment attachment in caldeDorMailItem.MailItem.Attachments)
            {
                long size = 0;

                // When the size reads zero, the attachment is measured by saving a copy to the
                // temp folder, reading its length and deleting the copy; if that fails, the error
                // is logged and the attachment counts as zero bytes.
                if (attachment.Size != 0)
                {
                    size = attachment.Size;
                }
                else
                {
                    try
                    {
                        string tempPath = Restore.FileLocations.FC_TEMP_FOLDER + attachment.FileName;
                        attachment.SaveAsFile(tempPath);
                        size = new FileInfo(tempPath).Length;
                        File.Delete(tempPath);
                    }
                    catch (Exception e)
                    {
                        EventLogger.LogError("Unable to access the temp path: " + e.Message + "\n" + e.StackTrace + "\n", "");
                    }
                }

                fileSize += size;
                // The method returns as soon as the running total passes the threshold; with a 10
                // MB threshold, attachments of 6 MB and 5 MB stop on the second one, at 11,534,336
                // bytes.
                if (fileSize > threshold) return true;
            }
            return false;
        }
    }      
}
