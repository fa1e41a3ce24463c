namespace OutlookAddIn1.Recipient
{
    /// <summary>
    /// Recipient when transfering a mail.
    /// </summary>
    public class TransferRecipient
    {
        /// <summary>
        /// Recipient mail address.
        /// </summary>
        public string MailAddress { get; private set; }
        /// <summary>
        /// Recipient mail domain.
        /// </summary>
        public string Domain => MailAddress?.Substring(MailAddress.IndexOf('@') + 1);
        /// <summary>
        /// Recipient mobile number.
        /// </summary>
        public string MobileNumber { get; set; }
        /// <summary>
        /// Recipient name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Recipient is CC.
        /// </summary>
        public bool IsCc { get; set; }
        /// <summary>
        /// Recipient is BCC.
        /// </summary>
        public bool IsBcc { get; set; }
        /// <summary>
        /// Recipient is a receiver of the email.
        /// </summary>
        public bool IsReceiver { get; set; }

        /// <summary>
        /// Create a transfer recipient.
        /// </summary>
        /// <param name="mailAddress"></param>
        public TransferRecipient(string mailAddress)
        {
            MailAddress = mailAddress;
        }

        public TransferRecipient(string mailAddress, string mobileNumber)
        {
            MailAddress = mailAddress;
            MobileNumber = mobileNumber;
        }

        /// <summary>
        /// Get string value of the recipient to be used in transfer server application.
        /// 
        /// If smsVerification is not true, only the mail address is returned.
        /// </summary>
        /// <param name="smsVerification"></param>
        /// <returns></returns>
        public string GetApiString(bool smsVerification)
        {
            return smsVerification ? MailAddress + "|" + MobileNumber : MailAddress;
        }
    }
}
