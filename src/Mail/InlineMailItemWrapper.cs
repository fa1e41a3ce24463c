using System;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1.Mail
{
    public partial class InlineMailItemWrapper : CaldeDorMailItem
    {
        private readonly Microsoft.Office.Interop.Outlook.Explorer explorer;

        private void Explorer_InlineResponseClose()
        {
            // Close method is called for external/native mails, AND for our mailitems (outgoing / reply / etc...).
            // Make sure our issue is release the mail item once it was send through

            if (!Sent && !BusySending)
            {
                string mailHash = CaldeDorMailItemWrapperFactory.GetCurrentMailHash(this, MailItem);

                if (ApplicationManager.Instance.OpenedEmailIds.Contains(ID))
                {
                    // The inline response opened a CaldeDor Mailitem (example the user switches
                    // from a new mail to a reply) so the object should get removed since a new
                    // one was created in the itemLoad event when the item was opened,
                    // and the mailID is stored.
                    ApplicationManager.RemoveInlineMailItem(this);
                }
                else
                {
                    EventLogger.LogDebug("Explorer_InlineResponseClose event handler tried to retrieve the corresponding mailItem: " + this, "");


                    UserPropertyUtil.GetValue(MailItem, UserPropertyName.MAIL_HASH);
                    UserPropertyUtil.CreateOrUpdate(MailItem, UserPropertyName.MAIL_HASH, mailHash);

                    ApplicationManager.RemoveMailItem(this);
                }
            }
            else if (Sent && !BusySending) // The mail was sent and needs to be saved again in outlook so it has the red exclamation mark when offline to send it
            {
                try
                {
                    EventLogger.LogInfo("Saving mailitem since it was sent");

                    MailItem.Save();
                }
                catch (System.Runtime.InteropServices.COMException)
                {

                }

                EventLogger.LogInfo($"Trying to remove mailitem from management, from InlineMailItemWrapper close method, since 'Sent' is: {Sent} and BusySending is: {BusySending}");

                if (!CaldeDor.RestoreSentMailSettings.RestoreOriginalMail)
                {
                    ApplicationManager.RemoveMailItem(this);
                }
            }

            RemoveEventHandlers();
        }

        public MailItemWrapper ChangeType()
        {
            MailItemWrapper mailItemWrapper = (MailItemWrapper)MailItemWrapperFactory.Instance.CreateCaldeDorMailItemWrapper(this.MailItem, this.Ribbon, this.ID, null);

            mailItemWrapper.SendEncrypted = this.SendEncrypted;
            mailItemWrapper.Sent = this.Sent;
            mailItemWrapper.DownloadSettings = this.DownloadSettings;
            mailItemWrapper.LanguageSettings = this.LanguageSettings;
            mailItemWrapper.AttachmentManager = this.AttachmentManager;
            mailItemWrapper.ContactManager = this.ContactManager;
            mailItemWrapper.MailActionManager = this.MailActionManager;
            mailItemWrapper.RecipientManager = this.RecipientManager;

            bool found = false;
            int index = 0;

            for (int i = 0; i < ApplicationManager.CaldeDorMailItems.Count; i++)
            {
                if (ApplicationManager.CaldeDorMailItems[i].ID.Equals(this.ID))
                {
                    found = true;
                    index = i;
                }
            }

            if (found)
            {
                ApplicationManager.CaldeDorMailItems.RemoveAt(index);
                ApplicationManager.CaldeDorMailItems.Add(mailItemWrapper);
            }


            this.RemoveEventHandlers();


            return mailItemWrapper;
        }

    }
}
