/*
 * Wraps every call the Outlook add-in makes to its server: device registration and verification,
 * business-rule scans of mail text and attachments, invites, file and ID checks, password rules,
 * verification options, settings, address book entries, transfer validation and mobile number
 * checks. Most methods build a JSON or form payload, attach API keys from Config either in the
 * body or as FC-* headers, post it, and deserialize the reply into a result type. Most failures
 * are caught, written to EventLogger, and turned into an error result, a default-constructed
 * result, or a fixed boolean, so callers usually get a value rather than an exception.
 * VerifyDeviceKey stores the device key in Config.Instance.UserAPIKey, and later calls put the
 * value of Config.GetUserApiKeyForSender into their headers.
 */
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using OutlookAddIn1.Api;
using OutlookAddIn1.Api.model;
using OutlookAddIn1.Attachment;
using OutlookAddIn1.Password;
using OutlookAddIn1.Persistence;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Sender;
using OutlookAddIn1.Sys;
using OutlookAddIn1.UserRegistration;
using OutlookAddIn1.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using Exception = System.Exception;
using Action = System.Action;
using EndPoint = OutlookAddIn1.Api.EndPoint;

namespace OutlookAddIn1
{
    /// <summary>
    /// Holds no per-call state; the shared client and the dispatcher are the only static state, and
    /// Config.Instance supplies server, keys and language at each call.
    /// </summary>
    public static class APIManager
    {
        /// <summary>
        /// Shared by most methods and created once with GZip and Deflate decompression, so
        /// compressed replies are read as plain text. VerifyDeviceKey and ScanText create their own
        /// HttpClient, so the Accept-Language header set through SetLang does not reach those two
        /// requests.
        /// </summary>
        private static readonly HttpClient httpClient;
        /// <summary>
        /// Copied once from CaldeDor.currentDisPatcher when the type initializes; SendInvites
        /// queues its error dialog on this dispatcher. Being public, it can be reassigned later.
        /// </summary>
        public static Dispatcher currentDisPatcher;
        /// <summary>
        /// Runs once, before the first use of any member. The client must exist before SetLang
        /// runs, because SetLang writes to its default headers.
        /// </summary>
        static APIManager()
        {
            httpClient = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate });
            currentDisPatcher = CaldeDor.currentDisPatcher;
            SetLang(GetLangCode());
        }

        /// <summary>
        /// Clears the Accept-Language list before adding, so only one language is ever sent:
        /// SetLang("nl") followed by SetLang("en") leaves just "en". Only requests sent through the
        /// shared client carry it.
        /// </summary>
        public static void SetLang(string lang)
        {
            httpClient.DefaultRequestHeaders.AcceptLanguage.Clear();
            httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue(lang));
        }


        /// <summary>
        /// Builds the register URL directly from Config.Instance.Server rather than through
        /// EndpointMapper. It returns the ErrorMessage field of the reply, or the exception text if
        /// any step throws, so callers must judge success from the string alone.
        /// </summary>
        public static async Task<String> Register(String emailAddres)
        {
            try
            {
                OutlookAddIn1.Utilities.EventLogger.LogInfo("User has no UserAPIKey registered in the registry. Starting registration process.\n", "");
                string uri = "https://" + Config.Instance.Server + "/CaldeDor/api/user/devices/register";


                // The e-mail address is sent as both name and emailAddress. The configured API key
                // travels in the body here, not in an FC-API-Key header.
                var payload = new Dictionary<string, string>
                {
                    { "name", emailAddres },
                    { "emailAddress", emailAddres },
                    { "apiKey", Config.Instance.APIKey },
                    { "deviceName", "Outlook" }
                };


                // Serialization runs on a thread-pool task, and the result is sent as UTF-8 JSON.
                var httpContent = new StringContent(await Task.Run(() =>
                {
                    return JsonConvert.SerializeObject(payload);
                }), Encoding.UTF8, "application/json");

                HttpResponseMessage response = await httpClient.PostAsync(uri, httpContent).ConfigureAwait(false);

                // A failing status is only logged. The body is still read and parsed, so an error
                // payload from the server can reach the caller through ErrorMessage.
                if (!response.IsSuccessStatusCode)
                {
                    OutlookAddIn1.Utilities.EventLogger.LogError("CaldeDor server returned the following status code: " + response.StatusCode + " with reason: " + response.ReasonPhrase + "\n", "");
                }

                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                // If the body holds no JSON object, result is null and reading ErrorMessage
                // throws. The catch below then returns the exception message instead.
                VerificationOptionsResult result = JsonConvert.DeserializeObject<VerificationOptionsResult>(body);

                OutlookAddIn1.Utilities.EventLogger.LogDebug("Successfully registered user: " + emailAddres + "\n", "");

                return result.ErrorMessage;
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to register device: "
                    + ex.Message + "\n", "");

                return ex.Message;
            }
        }

        /// <summary>
        /// Normalizes the key the user typed, posts it with the mail address, and saves the device
        /// API key from the reply. Reaching the final return means ErrorMessage was null, so a null
        /// return signals success.
        /// </summary>
        public static async Task<string> VerifyDeviceKey(string mailAddress, string deviceKey)
        {
            string verificationCode = "";
            VerifyDeviceKey result = null;
            try
            {
                // Removes all whitespace, then drops the first three characters: "ABC 123 456"
                // becomes "ABC123456" and then "123456". A null key, or one shorter than three
                // characters after stripping, throws here and yields Text.DeviceKeyEmpty.
                verificationCode = Regex.Replace(deviceKey, @"\s+", "").Remove(0, 3);
            }
            catch
            {
                return Text.DeviceKeyEmpty;
            }
            // A key of exactly three characters leaves an empty code and takes the else branch,
            // which gives the same DeviceKeyEmpty message.
            if (!String.IsNullOrEmpty(verificationCode))
            {

                string uri = "https://" + Config.Instance.Server + "/CaldeDor/api/user/devices/verify";



                var payload = new Dictionary<string, string>
                 {
                 { "emailAddress", mailAddress },
                 { "verificationCode", verificationCode }
                 };


                try
                {
                    var client = new HttpClient();

                    var httpContent = new StringContent(await Task.Run(() =>
                    {
                        return JsonConvert.SerializeObject(payload);
                    }), Encoding.UTF8, "application/json");

                    var response = await client.PostAsync(uri, httpContent).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        OutlookAddIn1.Utilities.EventLogger.LogError("CaldeDor server returned the following status code: " + response.StatusCode + " with reason: " + response.ReasonPhrase + "\n", "");
                    }

                    var responseBody = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    result = JsonConvert.DeserializeObject<VerifyDeviceKey>(responseBody);
                    // A non-null ErrorMessage ends the call here, so the key extraction below runs
                    // only when the server reported no error.
                    if(result.ErrorMessage != null)
                    {
                        return result.ErrorMessage;
                    }

                    // Reads the key from the raw response text rather than from the deserialized
                    // object. Every comma-separated piece that contains "value" is split on
                    // colons. The text after the last colon, with all double quotes removed,
                    // becomes the key: "value":"k1" yields k1. If several pieces match, the last
                    // one wins.
                    var parts = responseBody.Split(',');
                    foreach (string part in parts)
                    {
                        if (part.Contains("value"))
                        {
                            var keyAndValue = part.Split(':');
                            UserRegistrationController.UserApiKey = keyAndValue[keyAndValue.Length - 1];
                            StringBuilder apiKeyString = new StringBuilder();

                            foreach (var character in UserRegistrationController.UserApiKey)
                            {
                                if (!character.Equals('\"'))
                                {
                                    apiKeyString.Append(character);
                                }
                            }
                            UserRegistrationController.UserApiKey = apiKeyString.ToString();
                            // The key is kept both in the static
                            // UserRegistrationController.UserApiKey and in Config, where later
                            // requests look it up.
                            Config.Instance.UserAPIKey = UserRegistrationController.UserApiKey;
                            OutlookAddIn1.Utilities.EventLogger.LogInfo("USERAPIKEY has been stored.", "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    OutlookAddIn1.Utilities.EventLogger.LogError("Unable to verify device key: "
                        + ex.Message + "\n", "");
                    return ex.Message;
                }

            }
            else
            {
                return Text.DeviceKeyEmpty;
            }

            return result.ErrorMessage;
        }


        /// <summary>
        /// Returns the raw body from the update URL. Nothing is caught here, so network errors and
        /// non-success statuses, which GetStringAsync turns into exceptions, reach the caller.
        /// </summary>
        public static async Task<string> GetLatestPluginVersion()
        {
            return await httpClient.GetStringAsync(Constants.UPDATE_URL);
        }

        /// <summary>
        /// Sends the subject and body for a business-rules scan. Any exception yields a generic
        /// error result, but a failing status is only logged and its body is still parsed.
        /// </summary>
        public static async Task<TypedApiResult<BusinessRulesScanResult>> ScanText(string mailSubject, string mailBody, string senderEmailAddres)
        {
            try
            {
                OutlookAddIn1.Utilities.EventLogger.LogDebug("Sending subject and body text to server for business rules scanning", "");


                string uri = EndpointMapper.GetEndPointAddress(EndPoint.SCAN_TEXT);

                var payload = new Dictionary<string, string>
                    {
                    { "subject", mailSubject },
                    { "body", mailBody }
                    };


                var httpContent = new StringContent(await Task.Run(() =>
                {
                    return JsonConvert.SerializeObject(payload);
                }), Encoding.UTF8, "application/json");

                // The three FC-* headers sit on the content headers, so they travel with this
                // request body. The device key is looked up per sender address.
                httpContent.Headers.Add("FC-API-Key", Config.Instance.APIKey);
                httpContent.Headers.Add("FC-Sender", senderEmailAddres);
                httpContent.Headers.Add("FC-Device-API-Key", Config.GetUserApiKeyForSender(senderEmailAddres));

                var client = new HttpClient();

                HttpResponseMessage response = await client.PostAsync(uri, httpContent).ConfigureAwait(false);

                if (!response.IsSuccessStatusCode)
                {
                    OutlookAddIn1.Utilities.EventLogger.LogError("CaldeDor server returned the following status code: " + response.StatusCode + " with reason: " + response.ReasonPhrase + "\n", "");
                }

                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                return JsonConvert.DeserializeObject<TypedApiResult<BusinessRulesScanResult>>(body);
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("DLP: Failed to scan text: " + ex.Message, "");
            }

            return TypedApiResult<BusinessRulesScanResult>.Error("Failed to scan mail subject and body");
        }

        /// <summary>
        /// Copies each attachment to a temporary file and posts it as a multipart "attachment"
        /// field. The first result with MatchFound is returned at once, and later attachments are
        /// not sent. Otherwise the last parsed result is returned. For example, with three
        /// attachments where the second matches, the second result comes back and the third is
        /// never scanned. A failing attachment is logged and skipped. With no attachments, or when
        /// every attachment fails, the generic error is returned.
        /// </summary>
        public static async Task<TypedApiResult<BusinessRulesScanResult>> ScanAttachments(Attachments attachments, String emailAddres)
        {
            string uri = EndpointMapper.GetEndPointAddress(EndPoint.SCANATTACHMENTS);
            TypedApiResult<BusinessRulesScanResult> cleanResult = null;

            foreach (Microsoft.Office.Interop.Outlook.Attachment attachment in attachments)
            {
                string temporaryCopiedFileLocation = null;
                try
                {
                    using (var multipartFormContent = new MultipartFormDataContent())
                    {
                        FileManager.GetScannedAttachement(attachment, out temporaryCopiedFileLocation, out StreamContent fileStreamContent);

                        multipartFormContent.Headers.Add("FC-API-Key", Config.Instance.APIKey);
                        multipartFormContent.Headers.Add("FC-Device-API-Key", Config.GetUserApiKeyForSender(emailAddres));
                        multipartFormContent.Headers.Add("FC-Sender", emailAddres);
                        multipartFormContent.Add(fileStreamContent, "attachment", attachment.FileName);

                        var response = await httpClient.PostAsync(uri, multipartFormContent);
                        // A non-2xx status throws here. That attachment then goes to the catch and
                        // does not replace cleanResult.
                        response.EnsureSuccessStatusCode();
                        var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                        var scanResult = JsonConvert.DeserializeObject<TypedApiResult<BusinessRulesScanResult>>(body);

                        // A null result, or one with no Value, counts as clean and is kept as the
                        // fallback.
                        if (scanResult?.Value != null && scanResult.Value.MatchFound)
                        {
                            return scanResult;
                        }
                        cleanResult = scanResult;
                    }
                }
                catch (Exception ex)
                {
                    OutlookAddIn1.Utilities.EventLogger.LogError("DLP: Failed to scan attachments: " + ex.Message, "");
                }
                finally
                {
                    // The finally block runs on the early return too, so the temporary copy is
                    // deleted whether the scan matched, was clean or failed.
                    if (temporaryCopiedFileLocation != null)
                    {
                        File.Delete(temporaryCopiedFileLocation);
                    }
                }
            }

            return cleanResult ?? TypedApiResult<BusinessRulesScanResult>.Error("Failed to scan attachments");
        }

        /// <summary>
        /// Invites the given recipients on behalf of the current sender, with all keys sent in the
        /// JSON body. It returns Success(true) only when both the HTTP status and the reply's
        /// Success flag are positive. Every failure returns Error with an empty message, so the
        /// cause is found only in the log or the dialog.
        /// </summary>
        public static async Task<Result<Boolean>> SendInvites(List<string> recipients, String mobilenumber = "")
        {
            var senderEmailAddres = Sender.Sender.Instance.GetEmailAddres();


            var uri = EndpointMapper.GetEndPointAddress(EndPoint.SENDIVITE);

            // The device key comes from UserRegistrationController here, not from
            // Config.GetUserApiKeyForSender as in the header-based calls.
            var userEmailApiKey = UserRegistrationController.GetUserEmailApiKey(senderEmailAddres);
            var senderObject = new Dictionary<string, string>
            {
                {"name", senderEmailAddres },
                {"emailAddress", senderEmailAddres},
                {"mobileNr", mobilenumber }
            };

            var payloads = new Dictionary<string, Object>
            {
                {"apiKey", Config.Instance.APIKey},
                {"deviceApiKey", userEmailApiKey},
                {"sender", senderObject },
                {"invitees", recipients}
            };

            try
            {
                var httpContent = new StringContent(await Task.Run(() =>
                {
                    return JsonConvert.SerializeObject(payloads);
                }).ConfigureAwait(false), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync(uri, httpContent).ConfigureAwait(false);

                // The body is parsed before the status is checked, so a non-JSON error body throws
                // and ends in the catch with the same empty error.
                var responseBody = await response.Content.ReadAsStringAsync();
                var inviteResult = JsonConvert.DeserializeObject<VerificationOptionsResult>(responseBody);

                if (!response.IsSuccessStatusCode)
                {
                    OutlookAddIn1.Utilities.EventLogger.LogDebug("InviteIDResult is not a success.", "");
                    return Result<bool>.Error("");
                }
                else if (!inviteResult.Success)
                {
                    // Shows the server's ErrorMessage in a dialog on the stored dispatcher. Wait
                    // blocks until the queued call has run.
                    currentDisPatcher.BeginInvoke(new Action(() => 
                    {
                        WPFDialogManager.SetDialog(
                       Text.error,
                       "M11,15H13V17H11V15M11,7H13V13H11V7M12,2C6.47,2 2,6.5 2,12A10,10 0 0,0 12,22A10,10 0 0,0 22,12A10,10 0 0,0 12,2M12,20A8,8 0 0,1 4,12A8,8 0 0,1 12,4A8,8 0 0,1 20,12A8,8 0 0,1 12,20Z",
                       inviteResult.ErrorMessage,
                       new VersionNumberProvider().GetVersion(),
                       Visibility.Collapsed,
                       Text.ok,
                       Constants.RED,
                       "",
                       Visibility.Collapsed); 
                    }), DispatcherPriority.Loaded, null).Wait();

                    return Result<bool>.Error("");
                }

                return Result<Boolean>.Success(true);
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to sent invites:" + ex.Message
                                     + "\nStackTrace: " + ex.StackTrace + "\n", "");
            }
            return Result<bool>.Error("");
        }

        /// <summary>
        /// Asks the server whether this sender may send a file with this name and MIME type, and
        /// expects an XML reply.
        /// </summary>
        public static async Task<ValidationResult> CheckFile(String sender, String filename, String mime)
        {
            OutlookAddIn1.Utilities.EventLogger.LogDebug("Check file to verify that CaldeDor can send it. FileName: " + filename
                + ". MimeType: " + mime
                + ". From sender: " + sender, "");

            var uri = EndpointMapper.GetEndPointAddress(EndPoint.CHECK_FILE);

            var payloads = new Dictionary<string, String>
            {
                {"APIKey", Config.Instance.APIKey},
                {"sender", sender},
                {"filename", WebUtility.UrlEncode(filename)},
                {"mime", mime }
            };

            try
            {
                var httpContent = new FormUrlEncodedContent(payloads);

                var response = await httpClient.PostAsync(uri, httpContent).ConfigureAwait(false);

                if (!response.IsSuccessStatusCode)
                {
                    return ValidationResult.Error(Text.noConnectionError);
                }

                var responseAsString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                var xml = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities that the
                // response refers to.
                xml.XmlResolver = null;

                try
                {
                    xml.LoadXml(responseAsString);
                }
                catch (Exception ex)
                {
                    OutlookAddIn1.Utilities.EventLogger.LogError("Invalid server response: " + ex.Message
                        + "\nStackTrace: " + ex.StackTrace + "\n", "");
                    return ValidationResult.Error(Text.serverErrorInvalidResponse);
                }

                // Only the exact text "True" in the first valid element passes. "true", a missing
                // element (Item(0) is null and throws) or any other exception falls through to the
                // blocked-extension message below. A network exception therefore also reports the
                // file as blocked.
                if (xml.GetElementsByTagName("valid").Item(0).InnerText.Equals("True"))
                {
                    OutlookAddIn1.Utilities.EventLogger.LogDebug("Filename is valid. FileName: " + filename
                    + ". MimeType: " + mime
                    + ". From sender: " + sender, "");
                    return ValidationResult.Success();
                }
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to check if file is valid to be send: " + ex.Message + "\n", "");
            }

            OutlookAddIn1.Utilities.EventLogger.LogDebug("Filename is not valid. FileName: " + filename
                + ". MimeType: " + mime
                + ". From sender: " + sender, "");

            return ValidationResult.Error(filename + " " + Text.fileExtentionBlockedError);
        }

        /// <summary>
        /// Returns true when the ID is not already in use. It posts to the CHECK_FILE endpoint with
        /// a fileID field instead of file details.
        /// </summary>
        public static async Task<Boolean> CheckId(String id)
        {
            OutlookAddIn1.Utilities.EventLogger.LogDebug("Check ID, to verify if this is an already existing ID. ID: " + id, "");

            var uri = EndpointMapper.GetEndPointAddress(EndPoint.CHECK_FILE);

            var payloads = new Dictionary<string, String>
            {
                {"APIKey", Config.Instance.APIKey},
                {"fileID", id}
            };

            try
            {
                var httpContent = new FormUrlEncodedContent(payloads);

                var response = await httpClient.PostAsync(uri, httpContent).ConfigureAwait(false);

                var responseAsString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                var xml = new XmlDocument();
                xml.XmlResolver = null;

                // The HTTP status is not checked; whatever body comes back is parsed as XML.
                xml.LoadXml(responseAsString);

                // Only an amount other than "0" gives false: "0" gives true and "2" gives false.
                // Any exception, such as a network failure, bad XML or a missing amount element,
                // is logged, and the method still returns true.
                if (!xml.GetElementsByTagName("amount").Item(0).InnerText.Equals("0"))
                {
                    OutlookAddIn1.Utilities.EventLogger.LogDebug("FileId already exists. ID: " + id, "");

                    return false;
                }
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to check the ID: " + ex.Message
                                     + "\nStackTrace: " + ex.StackTrace + "\n", "");
            }

            OutlookAddIn1.Utilities.EventLogger.LogDebug("FileId does not already exist. ID: " + id, "");


            return true;
        }

        /// <summary>
        /// Asks for the password rules in the configured language, or in lang when none is
        /// configured. Any exception yields a default-constructed PasswordRulesResult;
        /// IsServerAvailable reads its Success flag to decide whether the server is reachable.
        /// </summary>
        public static async Task<PasswordRulesResult> GetPasswordRules(string lang)
        {
            OutlookAddIn1.Utilities.EventLogger.LogInfo("Retrieving password rules from server", "");
            lang = GetLangCode(lang);

            try
            {
                var uri = EndpointMapper.GetEndPointAddress(EndPoint.GET_PASSWORD_RULES);

                var payload = new Dictionary<string, string>
                {
                    { "apiKey", Config.Instance.APIKey },
                    { "lang", lang }
                };


                var httpContent = new StringContent(await Task.Run(() =>
                {
                    return JsonConvert.SerializeObject(payload);
                }).ConfigureAwait(false), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync(uri, httpContent).ConfigureAwait(false);

                // Logs the response object's string form, which holds status and headers but not
                // the body.
                OutlookAddIn1.Utilities.EventLogger.LogInfo("The following response has been returned form the server: "
                    + response, "");

                // The status is not checked, so any JSON body is deserialized, even from an error
                // reply.
                return JsonConvert.DeserializeObject<PasswordRulesResult>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to get the passwordrules: " + ex.Message
                    + "\nStackTrace: " + ex.StackTrace + "\n", "");
            }

            return new PasswordRulesResult();
        }

        /// <summary>
        /// Follows the same pattern as GetPasswordRules, but serializes inline. Failures give an
        /// empty VerificationOptionsResult.
        /// </summary>
        public static async Task<VerificationOptionsResult> GetVerificationOptions(string lang)
        {
            try
            {
                lang = GetLangCode(lang);

                var uri = EndpointMapper.GetEndPointAddress(EndPoint.GET_VERIFICATION_SETTINGS);

                var payload = new Dictionary<string, string>
                {
                    { "apiKey", Config.Instance.APIKey },
                    { "lang", lang }
                };


                var httpContent = new StringContent(JsonConvert.SerializeObject(payload),
                Encoding.UTF8,
                "application/json");

                var response = await httpClient.PostAsync(uri, httpContent).ConfigureAwait(false);

                return JsonConvert.DeserializeObject<VerificationOptionsResult>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to get verification options: " + ex.Message
                    + "\nStackTrace: " + ex.StackTrace + "\n", "");
            }

            return new VerificationOptionsResult();
        }

        public static async Task<CaldeDorAddressBookRecipientResult> GetAddressBookEntry(string senderMailAddress, string addressBookEntryAddress)
        {
            try
            {
                // The entry address is appended as a path segment exactly as given, and the FC-*
                // headers go on the request itself.
                var uri = EndpointMapper.GetEndPointAddress(EndPoint.GET_CALDEDOR_USER) + "/" + addressBookEntryAddress;

                var request = new HttpRequestMessage(HttpMethod.Get, uri);

                request.Headers.Add("FC-API-Key", Config.Instance.APIKey);
                request.Headers.Add("FC-Sender", senderMailAddress);
                request.Headers.Add("FC-Device-API-Key", Config.GetUserApiKeyForSender(senderMailAddress));
                request.Headers.Add("Accept-Encoding", "gzip, deflate");
                request.Headers.Add("Connection", "keep-alive");

                var response = await httpClient.SendAsync(request);

                return JsonConvert.DeserializeObject<CaldeDorAddressBookRecipientResult>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to get address book entry: " + ex.Message
                    + "\nStackTrace: " + ex.StackTrace + "\n", "");
            }

            return new CaldeDorAddressBookRecipientResult();
        }

        /// <summary>
        /// Creates or updates an address book entry with a PUT. Only status 200 counts as saved, so
        /// a 204 or 201 returns false, and so does any exception.
        /// </summary>
        public static async Task<Boolean> SaveAddressBookEntry(string senderMailAddress, string addressBookEntryAddress, string addressBookEntryMobileNumber)
        {
            try
            {
                var uri = EndpointMapper.GetEndPointAddress(EndPoint.SAVE_CALDEDOR_USER);

                var payload = new Dictionary<string, string>
                {
                    {"name", addressBookEntryAddress },
                    {"emailAddress", addressBookEntryAddress},
                    {"mobileNr", addressBookEntryMobileNumber }
                };


                var httpContentContainer = new StringContent(await Task.Run(() =>
                {
                    return JsonConvert.SerializeObject(payload);
                }).ConfigureAwait(false), Encoding.UTF8, "application/json");

                var request = new HttpRequestMessage(HttpMethod.Put, uri);

                request.Headers.Add("FC-API-Key", Config.Instance.APIKey);
                request.Headers.Add("FC-Sender", senderMailAddress);
                request.Headers.Add("FC-Device-API-Key", Config.GetUserApiKeyForSender(senderMailAddress));
                request.Content = httpContentContainer;

                var response = await httpClient.SendAsync(request);

                return response.StatusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to save address book entry: " + ex.Message + "\n  Message:" + ex.StackTrace, "");
            }

            return false;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe failures; every exception is
        /// caught and logged here. The response is ignored.
        /// </summary>
        public static async void LogGenerateLinkDialog(string dialogAction, string message)
        {
            try
            {
                var senderEmailAddress = "";
                // Uses the Exchange user's primary SMTP address when the current user resolves to
                // an Exchange user, and otherwise the session user's plain address.
                if (Globals.CaldeDor.Application.Session.CurrentUser.AddressEntry.GetExchangeUser() != null)
                {
                    senderEmailAddress = Globals.CaldeDor.Application.Session.CurrentUser.AddressEntry.GetExchangeUser().PrimarySmtpAddress;
                }
                else
                {
                    senderEmailAddress = Globals.CaldeDor.Application.Session.CurrentUser.Address;
                }

                var uri = EndpointMapper.GetEndPointAddress(EndPoint.LOG);

                var payload = new Dictionary<string, string>
                {
                    {"action", dialogAction },
                    {"message", message},
                };


                var httpContent = new StringContent(await Task.Run(() =>
                {
                    return JsonConvert.SerializeObject(payload);
                }).ConfigureAwait(false), Encoding.UTF8, "application/json");

                var request = new HttpRequestMessage(HttpMethod.Post, uri);

                request.Headers.Add("FC-API-Key", Config.Instance.APIKey);
                request.Headers.Add("FC-Device-API-Key", Config.GetUserApiKeyForSender(senderEmailAddress));
                request.Headers.Add("FC-Sender", senderEmailAddress);
                request.Content = httpContent;

                await httpClient.SendAsync(request);
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to log the dialog: " + ex.Message + "\n  Message:" + ex.StackTrace, "");
            }
        }

        /// <summary>
        /// Sends only the name and size of each file for validation, not its contents. The status
        /// is not checked. On any exception it returns new ApiResult(true) instead of an error.
        /// </summary>
        public static async Task<ApiResult> ValidateTransfer(string lang, UploadModel uploadModel)
        {
            lang = GetLangCode(lang);
            OutlookAddIn1.Utilities.EventLogger.LogInfo("Validating transfer.", "");

            try
            {
                var uri = EndpointMapper.GetEndPointAddress(EndPoint.VALIDATE_UPLOAD);

                var validateUpload = new ValidateUploadModel(lang, uploadModel.Files.ConvertAll(file => new FileMetadata(file.Filename, file.Size)));

                var httpContent = new StringContent(await Task.Run(() =>
                {
                    return JsonConvert.SerializeObject(validateUpload);
                }), Encoding.UTF8, "application/json");

                HttpResponseMessage response = await httpClient.PostAsync(uri, httpContent);

                return JsonConvert.DeserializeObject<ApiResult>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to validate the transfer: " + ex.Message + "\n Message :" + ex.StackTrace, "");
            }

            return new ApiResult(true);
        }

        /// <summary>
        /// Blocks the calling thread on GetPasswordRules and treats that reply's Success flag as
        /// server availability. GetPasswordRules catches its own errors, so this catch handles what
        /// escapes it, such as a null result.
        /// </summary>
        public static bool IsServerAvailable()
        {
            OutlookAddIn1.Utilities.EventLogger.LogDebug("Determine if server is available.", "");

            // The UI culture is only the fallback; GetPasswordRules replaces it with
            // Config.Instance.Language when one is set.
            var lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            PasswordRulesResult passwordRulesResult;
            Boolean serverIsAvailable;

            try
            {
                passwordRulesResult = GetPasswordRules(lang).Result;

                OutlookAddIn1.Utilities.EventLogger.LogDebug("Retrieved PassWordRules. Result is Succes: "
                    + passwordRulesResult.Success, "");

                serverIsAvailable = passwordRulesResult.Success;
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Exception occurred while fetching paswordrules for serveravailability. \n Message: " + ex.Message + "\n", "");
                serverIsAvailable = false;
            }

            return serverIsAvailable;
        }
        /// <summary>
        /// Fetches the add-in settings, sending the API key, language, the fixed user agent
        /// "outlookAddIn" and the add-in's version number.
        /// </summary>
        public static async Task<TypedApiResult<PluginSettingsV2>> GetOutlookSettings(string lang)
        {
            OutlookAddIn1.Utilities.EventLogger.LogInfo("Retrieving settings from server.", "");

            try
            {
                lang = GetLangCode(lang);

                var uri = EndpointMapper.GetEndPointAddress(EndPoint.OUTLOOK_WINDOWS_SETTINGS);

                // A missing or empty API key returns noAPIKeyError before any network call.
                if (Config.Instance.APIKey == null || Config.Instance.APIKey.Length == 0)
                {
                    OutlookAddIn1.Utilities.EventLogger.LogError("API key is not set.", "");

                    return TypedApiResult<PluginSettingsV2>.Error(Text.noAPIKeyError);
                }
         
                var version = new VersionNumberProvider().GetVersionNumber();

                var body = new StringContent(JsonConvert.SerializeObject(
                    new Dictionary<string, string> {
                { "apiKey", Config.Instance.APIKey },
                { "lang", lang },
                { "userAgent", "outlookAddIn" },
                { "version", version }
                    }),
                Encoding.UTF8,
                "application/json");

                HttpResponseMessage response = await httpClient.PostAsync(uri, body).ConfigureAwait(false);

                if (!response.IsSuccessStatusCode)
                {
                    OutlookAddIn1.Utilities.EventLogger.LogError("CaldeDor server returned the following status code: "
                        + response.StatusCode + "\n with reason: " + response.ReasonPhrase, "");

                    // A non-success status becomes an error result carrying the status code and
                    // reason phrase.
                    return TypedApiResult<PluginSettingsV2>.Error(response.StatusCode, response.ReasonPhrase);
                }

                return JsonConvert.DeserializeObject<TypedApiResult<PluginSettingsV2>>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to retrieve the settings: " + ex.StackTrace + ex.Message, "");

                // Whether an exception maps to Text.sslError depends only on whether the inner
                // exception's message contains "SSL/TLS". Any other failure returns the raw
                // exception message.
                if (ex.InnerException != null && ex.InnerException.Message.Contains("SSL/TLS"))
                {
                    return TypedApiResult<PluginSettingsV2>.Error(Text.sslError);
                }
                return TypedApiResult<PluginSettingsV2>.Error(ex.Message);
            }

        }

        /// <summary>
        /// Collects the SMTP address of every recipient and asks whether a shared access code is
        /// available for this sender and these recipients. Recipients are gathered before the try,
        /// so an exception while reading them reaches the caller.
        /// </summary>
        public static async Task<bool> GetSharedAccessCodeAvailability(MailItem mailItem)
        {
            List<string> recipients = new List<string>();

            foreach (Microsoft.Office.Interop.Outlook.Recipient recipient in mailItem.Recipients)
            {
                recipients.Add(MailUtil.GetRecipientSMTPAddress(recipient));
            }

            try
            {
                var uri = EndpointMapper.GetEndPointAddress(EndPoint.GET_SHARED_VERIFICATION_AVAILABILITY);

                var payload = new Dictionary<string, Object>
                {
                    {"senderEmailAddress", MailUtil.GetSenderSMTPAddress(mailItem) },
                    {"recipients", recipients}
                };


                var httpContent = new StringContent(await Task.Run(() =>
                {
                    return JsonConvert.SerializeObject(payload);
                }).ConfigureAwait(false), Encoding.UTF8, "application/json");

                var response = await httpClient.PostAsync(uri, httpContent).ConfigureAwait(false);

                if (!response.IsSuccessStatusCode)
                {
                    OutlookAddIn1.Utilities.EventLogger.LogDebug("InviteIDResult is not a success.", "");

                    return false;
                }

                // The body must be a bare JSON boolean such as true or false. A non-success status
                // or any exception gives false.
                return JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to retrieve company access code: " + ex.Message
                      + "\n Message: " + ex.StackTrace, "");
            }

            return false;
        }

        /// <summary>
        /// Only the FC-API-Key header is sent. The request message is disposed when the block ends.
        /// </summary>
        public static async Task<TypedApiResult<string>> ValidateMobileNr(string mobileNumber)
        {
            OutlookAddIn1.Utilities.EventLogger.LogDebug("Calling 'validate-mobile-number' api", "");

            var uri = EndpointMapper.GetEndPointAddress(EndPoint.VALIDATE_MOBILE_NR);
            var payload = new Dictionary<string, string>
            {
                { "mobileNumber", mobileNumber }
            };

            try
            {
                string jsonPayload = await Task.Run(() =>
                {
                    return JsonConvert.SerializeObject(payload);
                }).ConfigureAwait(false);


                using (var httpRequest = new HttpRequestMessage(HttpMethod.Post, uri))
                {
                    httpRequest.Headers.Add("FC-API-Key", Config.Instance.APIKey);
                    httpRequest.Content = new StringContent(jsonPayload, Encoding.UTF8, "application/json");

                    var response = await httpClient.SendAsync(httpRequest).ConfigureAwait(false);

                    if (!response.IsSuccessStatusCode)
                    {
                        OutlookAddIn1.Utilities.EventLogger.LogDebug("'validate-mobile-number' api returned non-success status code: "
                            + response.StatusCode, "");

                        // The status enum's name goes into the message, for example "API returned
                        // status code: BadRequest".
                        return TypedApiResult<string>.Error("API returned status code: " + response.StatusCode);
                    }

                    return JsonConvert.DeserializeObject<TypedApiResult<string>>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
            catch (Exception ex)
            {
                OutlookAddIn1.Utilities.EventLogger.LogError("Failed to call 'validate-mobile-number' api: " + ex.Message + "\nStackTrace: " + ex.StackTrace + "\n", "");

                return TypedApiResult<string>.Error("An error occurred: " + ex.Message);
            }
        }

        /// <summary>
        /// A language configured in Config.Instance.Language overrides the argument: with "de"
        /// configured and "en" passed, the result is "de". A null or empty setting returns the
        /// argument unchanged.
        /// </summary>
        private static string GetLangCode(String twoLetterISOLanguageName)
        {
            if (string.IsNullOrEmpty(Config.Instance.Language))
            {
                return twoLetterISOLanguageName;
            }
            else
            {
                return Config.Instance.Language;
            }
        }

        /// <summary>
        /// Falls back to the two-letter name of the current UI culture. The static constructor uses
        /// it to set the first Accept-Language value.
        /// </summary>
        private static string GetLangCode()
        {
            return GetLangCode(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }
    }
}
