using Microsoft.Office.Interop.Outlook;
using System;

namespace OutlookAddIn1
{
    public static class MailUtil
    {
        /// <summary>
        /// The SMTP address the mail is sent from: the account chosen for the mail, else the
        /// Outlook user (also for a null mail item, e.g. the panel opened without a mail).
        /// </summary>
        public static string GetSenderSMTPAddress(MailItem mailItem)
        {
            if (mailItem?.SendUsingAccount != null)
            {
                return mailItem.SendUsingAccount.SmtpAddress;
            }
            return GetRecipientSMTPAddress(Globals.CaldeDor.Application.Session.CurrentUser);
        }

        public static string GetSenderName(MailItem mailItem)
        {
            return Globals.CaldeDor.Application.Session.CurrentUser.Name;
        }

        /// <summary>
        /// The primary SMTP address of an Exchange user, else the recipient's own address.
        /// </summary>
        public static string GetRecipientSMTPAddress(Microsoft.Office.Interop.Outlook.Recipient recipient)
        {
            ExchangeUser exchangeUser = recipient.AddressEntry?.GetExchangeUser();
            if (exchangeUser != null)
            {
                return exchangeUser.PrimarySmtpAddress;
            }
            return recipient.Address;
        }

        /// <summary>
        /// Attachments CaldeDor leaves in the mail: images embedded in the HTML body (cid: references).
        /// </summary>
        public static bool IsInDefaultSkipList(string htmlBody, Microsoft.Office.Interop.Outlook.Attachment attachment)
        {
            return htmlBody != null && htmlBody.IndexOf("cid:" + attachment.FileName, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
