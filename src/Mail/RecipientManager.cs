/*
 * Turns each Outlook recipient of a mail item into a TransferRecipient with its SMTP address,
 * display name and list (To, CC or BCC).
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.Recipient;

namespace OutlookAddIn1.Mail
{
    /// <summary>
    /// Gives easy access to the recipients of a mail item as transfer recipients.
    /// </summary>
    public class RecipientManager
    {
        public List<TransferRecipient> GetTransferRecipients(MailItem mailItem)
        {
            var transferRecipients = new List<TransferRecipient>();

            foreach (Microsoft.Office.Interop.Outlook.Recipient recipient in mailItem.Recipients)
            {
                // The three flags compare against different type values, so at most one is true,
                // and any other recipient type leaves all three false.
                transferRecipients.Add(new TransferRecipient(MailUtil.GetRecipientSMTPAddress(recipient))
                {
                    Name = recipient.Name,
                    IsReceiver = recipient.Type == (int)OlMailRecipientType.olTo,
                    IsCc = recipient.Type == (int)OlMailRecipientType.olCC,
                    IsBcc = recipient.Type == (int)OlMailRecipientType.olBCC
                });
            }

            return transferRecipients;
        }
    }
}
