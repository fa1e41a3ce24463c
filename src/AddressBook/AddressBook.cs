/*
 * Keeps one sender's contacts, mapping mail address to mobile number, in a dictionary backed by an
 * encrypted JSON file in the app-data folder and, for registered senders, by the server through
 * APIManager. The constructor loads the file. GetContact answers from the dictionary and falls
 * back to the server, caching what it finds. SaveContact updates the dictionary and the file
 * before calling the server, and every change rewrites the whole file under a password built from
 * the API key and the sender.
 */
using Newtonsoft.Json;
using OutlookAddIn1.Api;
using OutlookAddIn1.Api.model;
using OutlookAddIn1.Exceptions;
using OutlookAddIn1.Restore;
using OutlookAddIn1.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace OutlookAddIn1.AddressBook
{
    // Cache of all addressbook for a given sender used for preffiled encryption
    public class AddressBook
    {
        private readonly string sender;
        private Dictionary<string, Contact> addressBookDictionary = new Dictionary<string, Contact>();
        /// <summary>
        /// Stays null if setup throws before it is assigned; the first save then fails, is caught
        /// and turns saving off.
        /// </summary>
        private string addressBookFilePath;
        /// <summary>
        /// Turns false after the first failed write and never back, so later changes live only in
        /// memory.
        /// </summary>
        private bool saveTolocalAddressBook = true;

        public AddressBook(string sender)
        {
            this.sender = sender;
            this.InitLocalAddressBook();
        }

        private void InitLocalAddressBook()
        {
            try
            {
                Directory.CreateDirectory(FileLocations.FC_APPDATA_FOLDER);
                // The name uses the first 15 characters of the sender's SHA-512 hash, giving each
                // sender its own file without the address in the name.
                addressBookFilePath = Path.Combine(FileLocations.FC_APPDATA_FOLDER, "address_book_" + HashUtil.GetSha512Hash(sender).Substring(0, 15) + ".json");
                if (File.Exists(addressBookFilePath))
                {
                    string fileContent = File.ReadAllText(addressBookFilePath);
                    if (!string.IsNullOrEmpty(fileContent))
                    {
                        string decryptedContent = EncryptUtil.DecryptString(fileContent, GetEncryptionPassword());
                        addressBookDictionary = JsonConvert.DeserializeObject<Dictionary<string, Contact>>(decryptedContent);
                    }
                }
            }
            catch (EncryptionException e)
            {
                // On a decryption failure the dictionary stays empty and the file is deleted, so
                // the next save writes a fresh file under the current password.
                EventLogger.LogError($"Failed while decrypting local addressbook: {e.Message}. Current local addressbook will be removed, so a new one can be created", "");
                // delete existing local addressbook to ensure that the user can start over again 
                try { File.Delete(addressBookFilePath); } catch (Exception deleteException) { EventLogger.LogError($"Failed to delete local addressbook file: {addressBookFilePath}. Message: {deleteException.Message}", ""); }
            }
            catch (Exception e)
            {
                // Any other failure leaves the file in place and the dictionary empty.
                EventLogger.LogError($"Failed to load local addressbook. Message: {e.Message}", "");
            }
        }

        public async Task<Contact> GetContact(string mailAddress)
        {
            if (addressBookDictionary.TryGetValue(mailAddress, out Contact cachedContact))
            {
                // An entry read from the file may lack MailAddress; the key fills it in and the
                // file is rewritten.
                if (string.IsNullOrEmpty(cachedContact.MailAddress))
                {
                    cachedContact.MailAddress = mailAddress;
                    SaveLocalAddressBook();
                }
                return cachedContact;
            }
            Contact contact = null;

            // Unregistered senders never reach the server, so a miss returns null; failed lookups
            // are not cached and are retried on the next call.
            if (UserRegistration.UserRegistrationController.IsUserRegistered(sender))
            {
                CaldeDorAddressBookRecipientResult result = await APIManager.GetAddressBookEntry(sender, mailAddress);
                if (null != result && result.Success)
                {
                    contact = ToContact(mailAddress, result.Value);
                    addressBookDictionary[mailAddress] = contact;
                    SaveLocalAddressBook();
                }
            }
            return contact;
        }

        public async Task<Contact> SaveContact(string mailAddress, string mobileNr)
        {
            var newContact = new Contact(mailAddress, mobileNr);

            // An unchanged number skips both the file write and the server call. The match is
            // ordinal: with "0612" cached, a new "0612" returns the cached object and "0613"
            // replaces it. A cached null number never matches.
            if (addressBookDictionary.TryGetValue(mailAddress, out Contact cachedContact)
                    && cachedContact.MobileNr != null
                    && cachedContact.MobileNr.Equals(mobileNr))
            {
                return cachedContact;
            }
            addressBookDictionary[newContact.MailAddress] = newContact;
            SaveLocalAddressBook();
            if (UserRegistration.UserRegistrationController.IsUserRegistered(sender))
            {
                // The server result is not inspected, so the local entry stays even when this call
                // reports failure.
                await APIManager.SaveAddressBookEntry(sender, newContact.MailAddress, newContact.MobileNr);
            }
            return newContact;
        }

        private Contact ToContact(string mailAddress, CaldeDorAddressBookRecipient recipient)
        {
            return new Contact(mailAddress, recipient.MobileNr);
        }

        private void SaveLocalAddressBook()
        {
            if (!saveTolocalAddressBook)
            {
                return;
            }
            try
            {
                using (StreamWriter fw = File.CreateText(addressBookFilePath))
                {
                    string serialized = JsonConvert.SerializeObject(addressBookDictionary);
                    fw.Write(EncryptUtil.EncryptString(serialized, GetEncryptionPassword()));
                }
            }
            catch (Exception e)
            {
                saveTolocalAddressBook = false;
                EventLogger.LogError($"Failed to save local address book: {e.Message}", "");
            }
        }

        private string GetEncryptionPassword()
        {
            return Config.Instance.APIKey + sender;
        }
    }
}
