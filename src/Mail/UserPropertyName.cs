/*
 * Defines the fixed set of names used for Outlook user properties on a mail, as a class with a
 * private constructor so no other names can be created. Each instance adds itself to collection
 * while static fields initialize, so collection ends up holding all fourteen in declaration order.
 */
using System.Collections.Generic;

namespace OutlookAddIn1.Mail
{
    public class UserPropertyName
    {
        private UserPropertyName(string value)
        {
            Value = value;
            collection.Add(this);
        }
        public string Value { get; private set; }

        /// <summary>
        /// Must stay declared above the instances: static fields initialize in textual order, and a
        /// constructor running before this line would find collection null.
        /// </summary>
        public static readonly List<UserPropertyName> collection = new List<UserPropertyName>();

        public static readonly UserPropertyName MAIL_ITEM_ID = new UserPropertyName("CaldeDorMailItemID");
        public static readonly UserPropertyName MAIL_HASH = new UserPropertyName("MailHash");
        public static readonly UserPropertyName SUBJECT = new UserPropertyName("ConversationTopic");
        public static readonly UserPropertyName SEND_ENCRYPTED = new UserPropertyName("SendEncrypted");
        public static readonly UserPropertyName MAIL_SENT = new UserPropertyName("MailSent");
        public static readonly UserPropertyName DOWNLOAD_LANGUAGE = new UserPropertyName("DownloadLanguage");
        public static readonly UserPropertyName INITIAL_LANG_CODE = new UserPropertyName("InitialLanguageCode");
        /// <summary>
        /// The Value strings are the stored property names; renaming one means properties already
        /// saved under the old string are no longer found through this field.
        /// </summary>
        public static readonly UserPropertyName PASSWORD = new UserPropertyName("Password");
        public static readonly UserPropertyName NR_OF_DAYS_TO_STORE = new UserPropertyName("NumberOfDaysToStore");
        public static readonly UserPropertyName NR_OF_TIMES_TO_DOWNLOAD = new UserPropertyName("NumberOfTimeToDownload");
        public static readonly UserPropertyName VERIFICATION_METHOD_1 = new UserPropertyName("VerificationMethod1");
        public static readonly UserPropertyName VERIFICATION_METHOD_2 = new UserPropertyName("VerificationMethod2");
        public static readonly UserPropertyName SENT = new UserPropertyName("Sent");
        public static readonly UserPropertyName BUSY_SENDING = new UserPropertyName("BusySending");
    }
}
