/*
 * Hands out one AddressBook per sender string, built on first request and kept in a static
 * dictionary for the life of the process, so every caller for a sender shares one cache and file.
 */
using System.Collections.Generic;

namespace OutlookAddIn1.AddressBook
{
    public class AddressBookFactory
    {
        private static readonly Dictionary<string, AddressBook> senderAddressBookDictionary = new Dictionary<string, AddressBook>();

        public static AddressBook GetInstance(string sender)
        {
            if (!senderAddressBookDictionary.ContainsKey(sender))
            {
                senderAddressBookDictionary.Add(sender, new AddressBook(sender));
            }
            return senderAddressBookDictionary[sender];
        }
    }
}
