/*
 * Runs the add-in's server-facing code end to end against the local server that
 * TestEnvironment.UseStandInServer writes into HKCU\Software\CaldeDor. It covers registration and
 * device-key checks, invites, address validation, the encrypted per-sender address book, server
 * availability, transfer-id generation, file and text scanning, version lookup and phone-number
 * formatting. Most tests make fresh random addresses, so server and registry state left by other
 * tests or runs is unlikely to collide. The shared CaldeDor collection runs these tests one at a
 * time because they change registry values and static settings that the add-in reads globally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using OutlookAddIn1.Api;
using OutlookAddIn1.Api.model;
using OutlookAddIn1.Http;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Restore;
using OutlookAddIn1.Sender;
using OutlookAddIn1.UserRegistration;
using OutlookAddIn1.Utilities;
using Xunit;

namespace OutlookAddIn1.Tests
{
    using LocalAddressBook = OutlookAddIn1.AddressBook.AddressBook;

    /// <summary>
    /// The add-in's server client (APIManager, AddressBook, TransferIdCreator and their helpers)
    /// against the CaldeDor server stand-in.
    /// </summary>
    [Collection("CaldeDor")]
    public class ServerClientTests
    {
        public ServerClientTests()
        {
            // xUnit builds a new instance for every test, so this runs before each one and resets
            // SERVER and API_KEY even if an earlier test left another server configured.
            TestEnvironment.UseStandInServer();
        }

        private static string NewAddress()
        {
            return "user-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.com";
        }

        /// <summary>Registers a new sender as the registration page does: register, code, verify, store.</summary>
        private static async Task<string> RegisterNewSender()
        {
            string sender = NewAddress();
            // Register and VerifyDeviceKey report success as a null or empty error text, and the
            // code passed to verification is the one the server wrote to its outbox file for this
            // address.
            Assert.True(string.IsNullOrEmpty(await APIManager.Register(sender)));
            Assert.True(string.IsNullOrEmpty(await APIManager.VerifyDeviceKey(sender, TestEnvironment.DeliveredCode(sender))));
            // Stores the verified key under the sender's address in the registry, which later
            // lookups such as UserApiKey and IsUserRegistered are expected to find.
            UserRegistrationController.WriteUserEmailApiKeyToRegistry(sender);
            return sender;
        }

        [Fact]
        public async Task Register_DeliveredCodeVerified_UserApiKeyStoredForSender()
        {
            string sender = await RegisterNewSender();

            // UserApiKey must hold the key just stored, and the same value must sit in the
            // registry value named USER_API_KEY_ followed by the address.
            string key = UserRegistrationController.UserApiKey;
            Assert.False(string.IsNullOrEmpty(key));
            using (RegistryKey registry = Registry.CurrentUser.OpenSubKey(@"Software\CaldeDor"))
            {
                Assert.Equal(key, registry.GetValue("USER_API_KEY_" + sender));
            }
            // Looking up with the upper-cased address must still return the key, so sender lookups
            // are expected to ignore case.
            Assert.Equal(key, UserRegistrationController.GetUserEmailApiKey(sender.ToUpperInvariant()));
            Assert.True(UserRegistrationController.IsUserRegistered(sender));
        }

        [Fact]
        public async Task VerifyDeviceKey_WrongCode_Error()
        {
            string sender = NewAddress();
            Assert.True(string.IsNullOrEmpty(await APIManager.Register(sender)));

            // Whatever the delivered code is, appending a 7 makes it longer and therefore
            // different, so verification must return a non-empty error.
            string error = await APIManager.VerifyDeviceKey(sender, TestEnvironment.DeliveredCode(sender) + "7");

            Assert.False(string.IsNullOrEmpty(error));
        }

        [Theory]
        [InlineData("")]
        [InlineData("abc")]
        public async Task VerifyDeviceKey_NoCodeAfterPrefix_DeviceKeyEmpty(string code)
        {
            // No registration happens here, yet both an empty code and "abc" must give
            // Text.DeviceKeyEmpty rather than some other error.
            Assert.Equal(Text.DeviceKeyEmpty, await APIManager.VerifyDeviceKey(NewAddress(), code));
        }

        [Theory]
        [InlineData(true, false, true)]
        [InlineData(true, true, false)]
        [InlineData(false, false, false)]
        public void RegistrationRequiredButNotRegistered_FollowsSettingAndStoredKey(bool mandatory, bool keyStored, bool expected)
        {
            string sender = NewAddress();
            // A non-null value writes a key for this sender and null deletes it, so the middle
            // column decides whether the sender counts as registered.
            TestEnvironment.SetSetting("USER_API_KEY_" + sender, keyStored ? "device-key" : null);
            // PluginSettingsV2 is static and read by other tests, so the original object is kept
            // here and put back in finally.
            PluginSettingsV2 settings = CaldeDor.PluginSettingsV2;
            try
            {
                CaldeDor.PluginSettingsV2 = new PluginSettingsV2 { RegistrationMandatory = mandatory };
                // Rows: mandatory with no stored key gives true, mandatory with a key gives false,
                // and not mandatory gives false whatever is stored.
                Assert.Equal(expected, UserRegistrationController.IsRegisrationRequiredButNotRegistered(sender));
            }
            finally
            {
                CaldeDor.PluginSettingsV2 = settings;
                TestEnvironment.SetSetting("USER_API_KEY_" + sender, null);
            }
        }

        [Fact]
        public async Task SendInvites_UnregisteredSender_TwoAddressesAccepted()
        {
            // The Sender singleton gets an address that is never registered, and the test still
            // expects invites for two new addresses to succeed.
            Sender.Sender.Instance.SetEmailAddres(NewAddress());

            var result = await APIManager.SendInvites(new List<string> { NewAddress(), NewAddress() });

            Assert.True(result.IsSuccess());
        }

        [Theory]
        [InlineData("bob@example.com", true)]
        [InlineData("bob@example", false)]
        public void MailValidator_SenderAndInviteeAddresses(string address, bool valid)
        {
            // "bob@example" has no dot in its domain and is refused; the static check and the
            // sender-address validator must agree on every row.
            Assert.Equal(valid, MailValidator.IsValidEmail(address));
            Assert.Equal(!valid, MailValidator.Instance.ValidateSenderMailAddress(address).IsInValid());
        }

        [Fact]
        public async Task AddressBook_SavedNumber_ReadBackFromEncryptedFile()
        {
            string sender = NewAddress();
            string contact = NewAddress();
            // Saving writes the entry to the per-sender file whose name AddressBookFile rebuilds.
            await new LocalAddressBook(sender).SaveContact(contact, "+31612345678");

            // The plain number must not appear in the file text, showing the contents are
            // encrypted; a second AddressBook instance then reads it back, so the value comes from
            // the file and not from the first instance's memory.
            Assert.DoesNotContain("+31612345678", File.ReadAllText(AddressBookFile(sender)));
            Assert.Equal("+31612345678", (await new LocalAddressBook(sender).GetContact(contact)).MobileNr);
        }

        [Fact]
        public async Task AddressBook_RegisteredSender_EntryFetchedFromServer()
        {
            string sender = await RegisterNewSender();
            string contact = NewAddress();
            // The entry is saved only through the server API and never through the local address
            // book, so GetContact below must obtain it from the server.
            Assert.True(await APIManager.SaveAddressBookEntry(sender, contact, "+31687654321"));

            Assert.Equal("+31687654321", (await new LocalAddressBook(sender).GetContact(contact)).MobileNr);
        }

        [Fact]
        public void AddressBook_FileEncryptedWithAnotherKey_Dropped()
        {
            string sender = NewAddress();
            string file = AddressBookFile(sender);
            Directory.CreateDirectory(FileLocations.FC_APPDATA_FOLDER);
            // Writes a file encrypted with a key the address book does not use for this sender.
            File.WriteAllText(file, EncryptUtil.EncryptString("{}", "another key"));

            // Only the constructor runs, and it alone must delete the file it cannot decrypt.
            new LocalAddressBook(sender);

            Assert.False(File.Exists(file));
        }

        private static string AddressBookFile(string sender)
        {
            // Rebuilds the add-in's file name from the first 15 characters of the SHA-512 hash of
            // the sender; the address-book tests above depend on this matching the name the add-in
            // uses.
            return Path.Combine(FileLocations.FC_APPDATA_FOLDER, "address_book_" + HashUtil.GetSha512Hash(sender).Substring(0, 15) + ".json");
        }

        [Fact]
        public void IsServerAvailable_ServerUpThenAway()
        {
            Assert.True(APIManager.IsServerAvailable());
            try
            {
                // Nothing is expected to listen on port 1, so the check must fail; finally writes
                // the working server back for later tests.
                TestEnvironment.SetSetting("SERVER", "localhost:1");
                Assert.False(APIManager.IsServerAvailable());
            }
            finally
            {
                TestEnvironment.UseStandInServer();
            }
        }

        [Fact]
        public async Task TransferIdCreator_FirstIdClashes_AnotherIdMade()
        {
            // Sends metadata for an empty transfer under this id so the server records it, after
            // which CheckId must report it as taken.
            string usedId = RandomGenerator.GenerateTransferId();
            var metadata = new Dictionary<string, string> { { "ids", usedId }, { "nrOfFilesInTransfer", "0" }, { "conversationId", "" } };
            await RequestSender.SendMetadata(metadata, "sender@example.com", CancellationToken.None);
            Assert.False(await APIManager.CheckId(usedId));

            // The next random source created on this thread hands out the used id's characters.
            CryptoConfig.AddAlgorithm(typeof(ScriptedRandom), "System.Security.Cryptography.RandomNumberGenerator");
            // Each character becomes its position in Characters, e.g. 'a' is 0, 'A' is 26 and '0'
            // is 52, so the scripted generator should rebuild usedId as the first candidate.
            var script = new Queue<byte>(usedId.Select(c => (byte)Characters.IndexOf(c)));
            ScriptedRandom.Script = script;
            var result = await TransferIdCreator.GenerateID();

            // An empty queue shows every scripted byte was consumed; a result unlike usedId that
            // the server accepts shows GenerateID saw the clash and drew a new id from real random
            // bytes.
            Assert.Empty(script);
            Assert.True(result.IsSuccess());
            Assert.NotEqual(usedId, result.GetValue());
            Assert.True(await APIManager.CheckId(result.GetValue()));
        }

        /// <summary>
        /// 62 characters whose order the index mapping above relies on.
        /// </summary>
        private const string Characters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        /// <summary>Plays the bytes scripted for the current thread, then real random bytes.</summary>
        public class ScriptedRandom : RandomNumberGenerator
        {
            /// <summary>
            /// ThreadStatic keeps each thread's script separate, and a thread with no script gets
            /// real random bytes.
            /// </summary>
            [ThreadStatic] public static Queue<byte> Script;
            private readonly RandomNumberGenerator random = new RNGCryptoServiceProvider();

            public override void GetBytes(byte[] data)
            {
                // With a script present the whole buffer is filled from it; if the queue holds
                // fewer bytes than the buffer, Dequeue throws InvalidOperationException.
                if (Script == null || Script.Count == 0) { random.GetBytes(data); return; }
                for (int i = 0; i < data.Length; i++) data[i] = Script.Dequeue();
            }

            public override void GetNonZeroBytes(byte[] data)
            {
                // Non-zero bytes are never scripted and always come from the real generator.
                random.GetNonZeroBytes(data);
            }
        }

        [Theory]
        [InlineData("setup.exe", true)]
        [InlineData("report.pdf", false)]
        public async Task CheckFile_BlockedExtensionRefused(string fileName, bool blocked)
        {
            // Sender and content type stay fixed and only the extension varies: setup.exe must be
            // refused and report.pdf accepted.
            var result = await APIManager.CheckFile("sender@example.com", fileName, "application/octet-stream");

            Assert.Equal(blocked, result.IsInValid());
        }

        [Theory]
        [InlineData("Quarterly figures", "The CONFIDENTIAL numbers are attached.", true)]
        public async Task ScanText_RuleWordFound(string subject, string body, bool matchFound)
        {
            string sender = await RegisterNewSender();

            // The sender is registered first, and the server's rules are expected to match the
            // word CONFIDENTIAL in the body.
            var result = await APIManager.ScanText(subject, body, sender);

            Assert.True(result.Success);
            Assert.Equal(matchFound, result.Value.MatchFound);
        }

        [Fact]
        public async Task GetLatestPluginVersion_VersionText()
        {
            // Trim removes surrounding whitespace such as a trailing newline; the pattern needs at
            // least two dot-separated number groups, e.g. 1.4 or 2.0.17.
            Assert.Matches(@"^\d+(\.\d+)+$", (await APIManager.GetLatestPluginVersion()).Trim());
        }

        [Theory]
        [InlineData("06-12345678", "+31612345678")]
        [InlineData("12ab", null)]
        public void PhoneNumberValidator_GoodNumberFormatted_BadNumberRefused(string number, string formatted)
        {
            // "06-12345678" is expected to come back as +31612345678, with the dash gone and the
            // leading 0 replaced by +31; "12ab" must fail.
            var result = PhoneNumberValidator.Instance.Validate(number);

            Assert.Equal(formatted != null, result.IsSuccess());
            // On success the formatted value is compared and on failure the error text, which must
            // be Text.msisdnSenderWrong.
            Assert.Equal(formatted ?? Text.msisdnSenderWrong, formatted != null ? result.GetValue() : result.GetErrorMessage());
        }
    }
}
