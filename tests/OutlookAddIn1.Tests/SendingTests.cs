/*
 * Tests of what happens around sending a mail, run against in-memory Outlook objects, the server
 * that TestEnvironment.UseStandInServer selects, or plain inputs. Several first set static state
 * (TestEnvironment settings, CaldeDor.PluginSettingsV2, the LinkUtil singleton) and only then call
 * the code under test, so that setup has to stay ahead of the call. Server calls block on each
 * task's Result instead of awaiting it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using InMemoryOutlook;
using Newtonsoft.Json;
using OutlookAddIn1.Api.model;
using OutlookAddIn1.Attachment;
using OutlookAddIn1.BusinessRules;
using OutlookAddIn1.Http;
using OutlookAddIn1.Http.Json;
using OutlookAddIn1.Mail;
using OutlookAddIn1.MailActions;
using OutlookAddIn1.Recipient;
using OutlookAddIn1.Restore;
using OutlookAddIn1.Utilities;
using Xunit;
using static OutlookAddIn1.Api.model.BusinessRulesV1;

namespace OutlookAddIn1.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so other classes in the CaldeDor
    /// collection cannot change this static state while a test runs.
    /// </summary>
    [Collection("CaldeDor")]
    public class SendingTests
    {
        /// <summary>
        /// Without a separate folder the restored item stays in Sent Items; with one it lands in a
        /// Restored folder, either inside Sent Items or in a folder whose path ends in the sender's
        /// domain.
        /// </summary>
        [Theory]
        [InlineData(false, false, "\\Sent Items")]
        [InlineData(true, true, "\\Sent Items\\Restored")]
        [InlineData(true, false, "@example.com\\Restored")]
        public void SentItemWithRestoreIdGetsOriginalMessageAndAttachmentsBack(bool separateFolder, bool insideSentItems, string folderPathEnd)
        {
            // Each row first sets the three stored restore settings to null, so none of them keeps
            // a value an earlier row or test stored.
            foreach (var setting in new[] { "RESTORE_USE_SEPARATE_FOLDER", "RESTORE_FOLDER_INSIDE_SENT_ITEMS", "RESTORE_FOLDER_NAME" })
            {
                TestEnvironment.SetSetting(setting, null);
            }
            CaldeDor.PluginSettingsV2.RestoreSentMailSettings = new RestoreSentMailSettingsV1
            {
                RestoreOriginalMail = true, RestoreUseSeparateFolder = separateFolder, RestoreFolderInsideSentItems = insideSentItems, RestoreFolderName = "Restored"
            };
            var outlook = new OutlookApplication("sender@example.com", "Sender");
            // Hooked before the mail is sent, because the assertions after Send expect the restore
            // to have happened during Send itself.
            EmailActions.HookSentItems(outlook);

            string file = Path.Combine(Path.GetTempPath(), "contract-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "contract text");
            OutlookMailItem original = outlook.NewMail();
            original.Subject = "Contract";
            original.HTMLBody = "<html><body>Please sign.</body></html>";
            original.Attachments.Add(file);
            // Twenty hex characters of a GUID, unique per run; below, the id is padded with spaces
            // to 25 after IDENTIFIER inside a hidden div, and after Send that marker must be gone
            // from the body.
            string restoreId = Guid.NewGuid().ToString("N").Substring(0, 20);
            // The original's subject, body and attachment are saved under restoreId before the
            // replacement mail is sent, and the assertions expect all three back on the sent item.
            MailRestoreManager.SaveRestoreItem(original, restoreId, new List<string>(), false);

            OutlookMailItem sent = outlook.NewMail();
            sent.Subject = "Secure message";
            sent.HTMLBody = "<html><body><div style=\"display:none\">" + MailRestoreManager.IDENTIFIER + restoreId.PadRight(25)
                + "</div>Open the link</body></html>";
            sent.Send();

            Assert.Equal("Contract", sent.Subject);
            Assert.Contains("Please sign.", sent.HTMLBody);
            Assert.DoesNotContain(MailRestoreManager.IDENTIFIER, sent.HTMLBody);
            Assert.True(MailRestoreManager.IsRestoredEncryptedMailItem(sent));
            Assert.Equal(1, sent.Attachments.Count);
            string restored = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Outlook attachment collections start at index 1, and with Count 1 this is the only
            // attachment.
            sent.Attachments[1].SaveAsFile(restored);
            Assert.Equal("contract text", File.ReadAllText(restored));
            Assert.EndsWith(folderPathEnd, ((OutlookFolder)sent.Parent).FolderPath);
        }

        [Fact]
        public void UploadThroughRequestSenderCompletesWithConversationId()
        {
            const string content = "quarterly figures";
            TestEnvironment.UseStandInServer();
            const string sender = "sender@example.com";
            // The upload endpoint accepts ids of 1 to 64 letters, digits, _ or -, and refuses one
            // already used, so each run takes a fresh 20-character id.
            string transferId = Guid.NewGuid().ToString("N").Substring(0, 20);
            // With an empty conversationId the server makes up a GUID at completion; with one file
            // the metadata answer is a plain success, and the upload of index 0 completes the
            // transfer.
            var metadata = new Dictionary<string, string>
            {
                { "ids", transferId }, { "nrOfFilesInTransfer", "1" }, { "conversationId", "" }
            };
            Assert.Equal(UploadOutcome.Ok, UploadResponseClassifier.Classify(RequestSender.SendMetadata(metadata, sender, CancellationToken.None).Result));

            string file = Path.GetTempFileName();
            File.WriteAllText(file, content);
            long bytesSent = 0;
            string answer = RequestSender.SendFile(transferId, 0, file, "figures.txt", sender, bytes => bytesSent += bytes, CancellationToken.None).Result;

            Assert.Equal(UploadOutcome.Ok, UploadResponseClassifier.Classify(answer));
            // The progress callback adds up the reported byte counts; File.WriteAllText wrote
            // UTF-8 without a BOM, one byte per character here, so the total is 17,
            // content.Length.
            Assert.Equal(content.Length, bytesSent);
            Assert.False(string.IsNullOrEmpty(JsonConvert.DeserializeObject<UploadResponse>(answer).Value.ConversationId));
        }

        /// <summary>
        /// A seven-character id leaves [CID] in place while [FROM] is still replaced, a longer one
        /// is cut to its first eight characters, 12345678, and a null id also leaves [CID].
        /// </summary>
        [Theory]
        [InlineData("Secure [CID] from [FROM]", "1234567", "Secure [CID] from a@b.nl")]
        [InlineData("Secure [CID] from [FROM]", "123456789abc", "Secure 12345678 from a@b.nl")]
        [InlineData("Secure [CID]", null, "Secure [CID]")]
        public void EncryptionSubjectUsesFirstEightCharactersOfConversationId(string template, string cid, string expected)
        {
            Assert.Equal(expected, PlaceholderReplacer.ProcessEncryptionSubject(template, cid, "a@b.nl"));
        }

        /// <summary>
        /// Top puts the link and two breaks right after the opening body tag, its attributes kept,
        /// and bottom puts two breaks and the link before &lt;/body&gt;; without body tags they go
        /// at the start or end of the text, and none leaves it unchanged.
        /// </summary>
        [Theory]
        [InlineData("top", "<html><body class='x'>Hi</body></html>", "<html><body class='x'>{L}<br/><br/>Hi</body></html>")]
        [InlineData("top", "Hi", "{L}<br/><br/>Hi")]
        [InlineData("bottom", "<html><body>Hi</body></html>", "<html><body>Hi<br/><br/>{L}</body></html>")]
        [InlineData("bottom", "Hi", "Hi<br/><br/>{L}")]
        [InlineData("none", "Hi", "Hi")]
        public void AttachmentOnlyBodyPlacesDownloadLink(string location, string body, string expected)
        {
            // ProcessAttachmentOnlyBody is given no link, yet the expected text holds a URL built
            // from this host and id, so this call has to come first.
            LinkUtil.Instance.GenerateCaldeDorLink("files.example.com", "abc123", new List<TransferRecipient>());
            var settings = new CaldeDorForAttachmentsOnlyV1 { AttachmentLinkPrefixText = "Files: [LINK]", AttachmentLinkLocation = location };
            string link = "Files: <a href=\"https://files.example.com/CaldeDor/api/download/abc123\">https://files.example.com/CaldeDor/api/download/abc123</a>";

            Assert.Equal(expected.Replace("{L}", link), PlaceholderReplacer.ProcessAttachmentOnlyBody(settings, body));
        }

        /// <summary>
        /// Never needs every recipient on the never rule (a public.org address plus an other.com
        /// one is neither), one recipient on the always rule is enough, and an address on the never
        /// list beats its domain on the always list.
        /// </summary>
        [Theory]
        [InlineData("a@public.org", true, false)]
        [InlineData("a@public.org,b@other.com", false, false)]
        [InlineData("a@secure.com", false, true)]
        [InlineData("news@secure.com", true, false)]
        [InlineData("vip@partner.com,a@public.org", false, true)]
        [InlineData("b@other.com", false, false)]
        public void AlwaysNeverRulesDecideBySenderAddressAndDomain(string recipients, bool never, bool always)
        {
            var alwaysRule = new CaldeDorSendRule { Enabled = true, EmailList = new List<string> { "vip@partner.com" }, DomainList = new List<string> { "secure.com" } };
            var neverRule = new CaldeDorSendRule { Enabled = true, EmailList = new List<string> { "news@secure.com" }, DomainList = new List<string> { "public.org" } };

            AlwaysNeverRuleOutcome outcome = AlwaysNeverRuleEvaluator.Evaluate(recipients.Split(','), alwaysRule, neverRule);

            Assert.Equal(never, outcome.NeverWithCaldeDor);
            Assert.Equal(always, outcome.AlwaysWithCaldeDor);
        }

        [Fact]
        public void AttachmentScanFindsTheMatchInALaterAttachment()
        {
            TestEnvironment.UseStandInServer();
            OutlookMailItem mail = new OutlookApplication("sender@example.com", "Sender").NewMail();
            // Each file gets a fresh folder of its own, and only the second, payroll.txt, holds
            // the word the scan is expected to report.
            foreach (var (name, text) in new[] { ("notes.txt", "lunch menu for friday"), ("payroll.txt", "salary of all staff") })
            {
                string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
                File.WriteAllText(Path.Combine(folder, name), text);
                mail.Attachments.Add(Path.Combine(folder, name));
            }

            var result = APIManager.ScanAttachments(mail.Attachments, "sender@example.com").Result;

            Assert.True(result.Value.MatchFound);
            Assert.Equal("salary", result.Value.Match, ignoreCase: true);
        }

        /// <summary>
        /// The rows show the order: success false with errorMessage IoException is ServerRejected,
        /// not IoError, and generatedPassword wins over an error field; try again is the plain text
        /// the upload endpoint sends when a file's size does not match.
        /// </summary>
        [Theory]
        [InlineData(null, UploadOutcome.GeneralError)]
        [InlineData("try again", UploadOutcome.Retry)]
        [InlineData("{\"success\":false,\"errorCode\":\"VIRUS_FOUND\"}", UploadOutcome.VirusFound)]
        [InlineData("{\"success\":false,\"errorCode\":\"DEVICE_API_KEY_INVALID\"}", UploadOutcome.DeviceKeyInvalid)]
        [InlineData("{\"success\":false,\"errorMessage\":\"IoException\"}", UploadOutcome.ServerRejected)]
        [InlineData("{\"generatedPassword\":\"x\",\"error\":\"IoException\"}", UploadOutcome.GeneratedPassword)]
        [InlineData("{\"error\":\"IoException\"}", UploadOutcome.IoError)]
        [InlineData("{\"success\":true}", UploadOutcome.Ok)]
        public void UploadAnswerIsClassifiedByTheFirstMatchingCheck(string answer, UploadOutcome expected)
        {
            Assert.Equal(expected, UploadResponseClassifier.Classify(answer));
        }

        /// <summary>
        /// Shared code checks come first (rows one and two report them despite an invalid password
        /// list), and an empty password fails even when the list is valid; the password and
        /// sender-mobile checks count only for a chosen PASSWORD or SMS, so the last row passes
        /// with both failing.
        /// </summary>
        [Theory]
        [InlineData("SHARED_ACCESS_CODE", "PASSWORD", true, false, false, true, true, false, VerificationRequirement.SharedCodeUnavailableMethod1)]
        [InlineData("EMAIL", "SHARED_ACCESS_CODE", true, false, true, false, true, false, VerificationRequirement.SharedCodeUnavailableMethod2)]
        [InlineData("PASSWORD", "NONE", false, false, false, false, true, false, VerificationRequirement.PasswordInvalidMethod1)]
        [InlineData("PASSWORD", "NONE", false, false, true, true, true, false, VerificationRequirement.PasswordInvalidMethod1)]
        [InlineData("EMAIL", "PASSWORD", false, false, true, true, true, false, VerificationRequirement.PasswordInvalidMethod2)]
        [InlineData("EMAIL", "NONE", false, true, true, false, true, false, VerificationRequirement.SecondMethodRequired)]
        [InlineData("SMS", "NONE", false, false, true, false, false, false, VerificationRequirement.SenderMobileInvalid)]
        [InlineData("EMAIL", "SMS", false, false, true, false, true, true, VerificationRequirement.SenderMobileInvalid)]
        [InlineData("SMS", "PASSWORD", false, true, true, false, true, false, VerificationRequirement.Ok)]
        [InlineData("SHARED_ACCESS_CODE", "NONE", false, false, false, true, false, true, VerificationRequirement.Ok)]
        public void VerificationSetupNamesTheFirstFailingRequirement(string method1, string method2, bool companyValidationDisabled,
            bool twoMethodRequired, bool passwordListValid, bool passwordEmpty, bool senderMobileValid, bool senderMobileEmpty,
            VerificationRequirement expected)
        {
            Assert.Equal(expected, VerificationRequirementEvaluator.Evaluate(method1, method2, companyValidationDisabled,
                twoMethodRequired, passwordListValid, passwordEmpty, senderMobileValid, senderMobileEmpty));
        }
    }
}
