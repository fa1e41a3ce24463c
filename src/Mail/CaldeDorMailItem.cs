using OutlookAddIn1.Attachment;
using OutlookAddIn1.Dialogs;
using OutlookAddIn1.MailActions;
using OutlookAddIn1.Observers;
using OutlookAddIn1.Settings;
using OutlookAddIn1.Utilities;
using Microsoft.Office.Interop.Outlook;
using System.Collections.Generic;

namespace OutlookAddIn1.Mail
{
    public abstract class CaldeDorMailItem : Observer
    {
        public string id; //Identifies each CaldeDorMailItem instance.

        public Ribbon ribbon; //Connection to the Outlook ribbon. The ribbon can be toggled between enabled and disabled.

        public MailItem mailItem; //An Outlook mail item. Writen in User properties.

        public string ID { get => id; set => id = value; }
        public string TransferId { get; set; } //Used when sending a mail to know what to update when the mail is sent.
        public string InviteId { get; set; } //Used for tracking purposes when launching CaldeDor from outlook through an Invite link.

        public bool DomainConflict { get; set; } //Marks the message with a domain conflict if true
        public bool BusinessRulesProcessed { get; set; } //Required for the message flow to register business rules for the mail

        public bool NeverSendWithCaldeDor { get; set; } = false;


        private bool sent; //Keeps track on weather the mail has been sent or not.
        private bool busySending; //Keeps track on weather the mail is currently sending or not.
        public List<string> NeverSendWithCaldeDorList = new List<string>();
        public List<string> AlwaysSendWithCaldeDorList = new List<string>();

        public CaldeDorDialog errorDialog; //Used to tell the user what went wrong when sending a CaldeDorMail,

        public MailActionManager mailActionManager; //Used for searching and deleting UI elements in the ribbon.
        public RecipientManager recipientManager; //Keeps track and easy access to the recipients email addresses.
        public LanguageSettings languageSettings; //Language used when displaying messages.
        public ContactManager contactManager; //Contains logic to get contacts softphone number. Also gets contacts languages.
        public DownloadSettings downloadSettings; //Contains settings for storing the files sent with CaldeDor.
        public PasswordValidator passwordValidator; //Makes sure the password is created properly.
        public RibbonAttachmentManager attachmentManager; //Used to keep track of attachments in the ribbonControl.

        public CaldeDorDialog ErrorDialog
        {
            get
            {
                if (errorDialog == null || !errorDialog.IsActive)
                {
                    errorDialog = new CaldeDorDialog();
                }
                return errorDialog;
            }
            set => errorDialog = value;
        }

        //An object used to lock and make it thread safe when reading and writing
        //the Sent and BusySending status.
        private static readonly object sendStateLock = new object();

        public Ribbon Ribbon { get => ribbon; set => ribbon = value; }

        public MailItem MailItem { get => mailItem; set => mailItem = value; }

        public bool IsNewMailItem { get; set; } //Defines if a new mail item or the saved one should be shown.
        public bool IsMailRemoved { get; set; } = false;

        public bool SendEncrypted { get; set; } // Indicator shown if the message is going to be sent secured with CaldeDor or not.

        public bool DLPSubjectFound { get; set; } = false; // Indicator shown if the subject of a message doesn't comply with Data Loss Prevention policy.

        public MailActionManager MailActionManager { get => mailActionManager; set => mailActionManager = value; }
        public RecipientManager RecipientManager { get => recipientManager; set => recipientManager = value; }
        public LanguageSettings LanguageSettings { get => languageSettings; set => languageSettings = value; }
        public ContactManager ContactManager { get => contactManager; set => contactManager = value; }
        public DownloadSettings DownloadSettings { get => downloadSettings; set => downloadSettings = value; }
        public PasswordValidator PasswordValidator { get => passwordValidator; set => passwordValidator = value; }

        public RibbonAttachmentManager AttachmentManager { get => attachmentManager; set => attachmentManager = value; }

        /// <summary>
        /// Sets up whether the message is sent with CaldeDor by default.
        /// The message is sent encrypted when the config forces CaldeDor for messages and attachments
        /// or sets CaldeDor as the default for attachments.
        /// </summary>
        public void SetSendWithCaldeDorDefaults()
        {
            SendEncrypted = Config.Instance.ForceUseCaldeDorForMessageAndAttachments || Config.Instance.SetDefaultUseCaldeDorForAttachments;
            EventLogger.LogInfo("Set CaldeDor defaults for the Ribbon. SendEncrypted: " + SendEncrypted.ToString(), "");
        }

        /// <summary>
        /// Saves this CaldeDor mail with CaldeDor properties properties for persistinance on the mail item in Outlook.
        /// </summary>
        public void SaveMailItemProperties(bool saveMailItem)
        {
            EventLogger.LogDebug("Generating Properties to save for this CaldeDorMailItem", "");

            //Update setting values, per user preferences
            //If the right panel is available its number of days and number of downloads are used.
            if (RightPanel != null)
            {
                DownloadSettings.NumberOfDaysToStore = RightPanel.ReturnMaxDaysStoreAmount();
                DownloadSettings.NumberOfTimesToDownload = RightPanel.ReturnDownloadAmount();
            }

            UserPropertyUtil.CreateOrUpdate(mailItem, UserPropertyName.MAIL_SENT, Sent);
            UserPropertyUtil.CreateOrUpdate(mailItem, UserPropertyName.SEND_ENCRYPTED, SendEncrypted);
            UserPropertyUtil.CreateOrUpdate(mailItem, UserPropertyName.DOWNLOAD_LANGUAGE, LanguageSettings.DownloadLanguage);
            UserPropertyUtil.CreateOrUpdate(mailItem, UserPropertyName.INITIAL_LANG_CODE, LanguageSettings.InitialLanguageCode);
            UserPropertyUtil.CreateOrUpdate(mailItem, UserPropertyName.PASSWORD, DownloadSettings.Password);
            UserPropertyUtil.CreateOrUpdate(mailItem, UserPropertyName.NR_OF_DAYS_TO_STORE, DownloadSettings.NumberOfDaysToStore);
            UserPropertyUtil.CreateOrUpdate(mailItem, UserPropertyName.NR_OF_TIMES_TO_DOWNLOAD, DownloadSettings.NumberOfTimesToDownload);
            UserPropertyUtil.CreateOrUpdate(mailItem, UserPropertyName.VERIFICATION_METHOD_1, DownloadSettings.VerificationMethod);
            UserPropertyUtil.CreateOrUpdate(mailItem, UserPropertyName.VERIFICATION_METHOD_2, DownloadSettings.VerificationMethod2);
            UserPropertyUtil.CreateOrUpdate(mailItem, UserPropertyName.BUSY_SENDING, BusySending);

            if (saveMailItem)
            {
                EventLogger.LogDebug("User properties have been updated and the mail item will be saved.", "");
                mailItem.Save();
            }
            else
            {
                EventLogger.LogDebug("User properties have been updated.", "");
            }
        }

        /// <summary>
        /// Sets this caldedormailItems properties to read the properties saved on the contained mailitem.
        /// </summary>
        public void ApplySavedSettings()
        {
            EventLogger.LogDebug("This CaldeDorMailItem might have mail item user properties. Setting properties for this CaldeDorMailItem.", "");

            foreach (var property in UserPropertyName.collection)
            {
                EventLogger.LogDebug("Looking for property: " + property.Value, "");

                string propertyValue = UserPropertyUtil.GetValue(MailItem, property);

                if (!string.IsNullOrEmpty(propertyValue))
                {
                    EventLogger.LogDebug("Property found: " + property.Value, "");

                    if (property == UserPropertyName.SEND_ENCRYPTED)
                    {
                        SendEncrypted = bool.Parse(propertyValue);
                        EventLogger.LogDebug("MailItem SendEncrypted: " + SendEncrypted.ToString(), "");
                    }
                    else if (property == UserPropertyName.MAIL_SENT)
                    {
                        Sent = bool.Parse(propertyValue);
                        EventLogger.LogDebug("MailItem Sent: " + Sent.ToString(), "");
                    }
                    else if (property == UserPropertyName.DOWNLOAD_LANGUAGE)
                    {
                        LanguageSettings.DownloadLanguage = propertyValue;
                        EventLogger.LogDebug("MailItem DownloadLanguage: " + LanguageSettings.DownloadLanguage, "");
                    }
                    else if (property == UserPropertyName.INITIAL_LANG_CODE)
                    {
                        LanguageSettings.InitialLanguageCode = propertyValue;
                        EventLogger.LogDebug("MailItem InitialLanguageCode: " + LanguageSettings.InitialLanguageCode, "");
                    }
                    else if (property == UserPropertyName.PASSWORD)
                    {
                        DownloadSettings.Password = propertyValue;
                        EventLogger.LogDebug("MailItem Password has been set.", "");
                    }
                    else if (property == UserPropertyName.NR_OF_DAYS_TO_STORE)
                    {
                        DownloadSettings.NumberOfDaysToStore = (propertyValue.Equals("0") ? CaldeDor.DownloadSettings.DaysAvailable.ToString() : propertyValue);
                        EventLogger.LogDebug("MailItem NumberOfDaysToStore: " + DownloadSettings.NumberOfDaysToStore, "");
                    }
                    else if (property == UserPropertyName.NR_OF_TIMES_TO_DOWNLOAD)
                    {
                        DownloadSettings.NumberOfTimesToDownload = (propertyValue.Equals("0") ? CaldeDor.DownloadSettings.TimesDownloadable.ToString() : propertyValue);
                        EventLogger.LogDebug("MailItem NumberOfTimesToDownload: " + DownloadSettings.NumberOfTimesToDownload, "");
                    }
                    else if (property == UserPropertyName.VERIFICATION_METHOD_1)
                    {
                        DownloadSettings.VerificationMethod = propertyValue;
                        EventLogger.LogDebug("MailItem VerificationMethod1: " + DownloadSettings.VerificationMethod, "");
                    }
                    else if (property == UserPropertyName.VERIFICATION_METHOD_2)
                    {
                        DownloadSettings.VerificationMethod2 = propertyValue;
                        EventLogger.LogDebug("MailItem VerificationMethod2: " + DownloadSettings.VerificationMethod2, "");
                    }
                    else if (property == UserPropertyName.BUSY_SENDING)
                    {
                        BusySending = bool.Parse(propertyValue);
                        EventLogger.LogDebug("MailItem BUsySending: " + BusySending.ToString(), "");
                    }
                }
            }
        }

        public bool IsOldTopBarHidden { get; set; }
        public bool IsOldRightPanelHidden { get; set; }
        public ADXOlRightPanel RightPanel { get; set; }
        public ADXTopbar TopBar { get; set; }

        public virtual void AddEventHandlers()
        {
        }

        public virtual void RemoveEventHandlers()
        {
        }

        /// <summary>
        /// Checking of the message is empty.
        /// </summary>
        /// <param name="mailItem"></param>
        /// <returns></returns>
        public static bool MailItemEmpty(MailItem mailItem)
        {
            string subject = mailItem.Subject;
            string body = mailItem.Body;
            Recipients recipients = mailItem.Recipients;

            return string.IsNullOrEmpty(subject) && string.IsNullOrWhiteSpace(body) && recipients.Count == 0;
        }

        /// <summary>
        /// Sent and BusySending will be used to prevent bugs associated with long sending times.
        /// </summary>
        public virtual bool Sent
        {
            get
            {
                lock (sendStateLock)
                {
                    return sent;
                }
            }
            set
            {
                lock (sendStateLock)
                {
                    sent = value;
                }
            }
        }

        /// <summary>
        /// Sent and BusySending will be used to prevent bugs associated with long sending times.
        /// </summary>
        public virtual bool BusySending
        {
            get
            {
                lock (sendStateLock)
                {
                    return busySending;
                }
            }
            set
            {
                lock (sendStateLock)
                {
                    busySending = value;
                }
            }
        }

        protected CaldeDorMailItem()
        {
        }

        public virtual void Update(bool value)
        {
        }
    }
}
