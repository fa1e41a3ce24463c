/*
 * A mail address and mobile number pair that AddressBook caches, writes to its encrypted file and
 * sends to the server.
 */
namespace OutlookAddIn1.AddressBook
{
    public class Contact
    {
        public string MailAddress { get; set; }
        public string MobileNr { get; set; }

        public Contact(string mailAddress, string mobileNr)
        {
            this.MailAddress = mailAddress;
            this.MobileNr = mobileNr;
        }
    }
}
