using System;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Attachment;
using OutlookAddIn1.MailActions;
using OutlookAddIn1.Settings;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1.Mail
{
    public partial class MailItemWrapper
    {
        public MailItemWrapper(MailItem item, Ribbon ribbon, string id)
        {
            Initialize(this, item, ribbon, id);
        }

        /// <summary>
        /// Sets up a new CaldeDor mail item: its Outlook mail item and ribbon, its id (the one given,
        /// else the one kept in the mail's MAIL_ITEM_ID user property, else a new one, kept there),
        /// its managers and whether it is sent with CaldeDor by default.
        /// </summary>
        internal static void Initialize(CaldeDorMailItem caldeDorMailItem, MailItem item, Ribbon ribbon, string id)
        {
            caldeDorMailItem.MailItem = item;
            caldeDorMailItem.Ribbon = ribbon;

            if (string.IsNullOrEmpty(id))
            {
                id = UserPropertyUtil.GetValue(item, UserPropertyName.MAIL_ITEM_ID);
            }
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString();
            }
            UserPropertyUtil.CreateOrUpdate(item, UserPropertyName.MAIL_ITEM_ID, id);
            caldeDorMailItem.ID = id;

            caldeDorMailItem.DownloadSettings = new DownloadSettings();
            caldeDorMailItem.MailActionManager = new MailActionManager();
            caldeDorMailItem.RecipientManager = new RecipientManager();
            caldeDorMailItem.LanguageSettings = new LanguageSettings();
            caldeDorMailItem.AttachmentManager = new RibbonAttachmentManager();
            caldeDorMailItem.ContactManager = new ContactManager();
            caldeDorMailItem.PasswordValidator = new PasswordValidator();
            caldeDorMailItem.SetSendWithCaldeDorDefaults();
        }

        public override void AddEventHandlers()
        {
            ((ItemEvents_10_Event)MailItem).Write += MailItem_Write;
            ((ItemEvents_10_Event)MailItem).Close += MailItem_Close;
        }

        public override void RemoveEventHandlers()
        {
            ((ItemEvents_10_Event)MailItem).Write -= MailItem_Write;
            ((ItemEvents_10_Event)MailItem).Close -= MailItem_Close;
            Ribbon.RemoveObserver(this);
        }

        /// <summary>
        /// A mail closed unsent whose ribbon attachments were taken out when it was saved tells the
        /// user so: a mail to be sent with CaldeDor with the saved-message dialog, another with the
        /// 0 KB dialog. A mail that is not being sent is no longer tracked.
        /// </summary>
        private void MailItem_Close(ref bool Cancel)
        {
            if (!Sent && !BusySending && _0kbDeleted)
            {
                if (SendEncrypted)
                {
                    ShowCaldeDorSavedMailDialog();
                }
                else
                {
                    Show0KBDialog();
                }
            }

            if (!BusySending)
            {
                ApplicationManager.RemoveMailItem(this);
            }

            RemoveEventHandlers();
            DisposeCaldeDorMailItem();
        }
    }
}
