/*
 * Server address-book entry; AddressBook keeps only MobileNr from it and takes the mail address
 * from the lookup.
 */
namespace OutlookAddIn1.Api.model
{
    public class CaldeDorAddressBookRecipient
    {
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNr { get; set; }
    }
}
