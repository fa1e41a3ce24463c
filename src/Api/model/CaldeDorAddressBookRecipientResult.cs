/*
 * Response wrapper for an address-book lookup; AddressBook uses Value only when Success is true.
 */
namespace OutlookAddIn1.Api.model
{
    public class CaldeDorAddressBookRecipientResult
    {
        public bool Success { get; set; }
        public bool Error { get; set; }
        public string ErrorMessage { get; set; }
        public CaldeDorAddressBookRecipient Value { get; set; }
    }
}
