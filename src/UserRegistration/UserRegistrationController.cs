using OutlookAddIn1.Utilities;
using OutlookAddIn1.Dlp;

namespace OutlookAddIn1.UserRegistration
{
    /// <summary>
    /// The device (user) API key per sender address. The key is stored in the registry under
    /// HKCU\Software\CaldeDor as the value "USER_API_KEY_" + the sender address in lower case,
    /// written through ClientToRegistryRegexController.WriteKeyToRegistry and read back by
    /// Config.GetUserApiKeyForSender.
    /// </summary>
    public static class UserRegistrationController
    {
        public const string UserApiKeyPrefix = "USER_API_KEY_";

        /// <summary>
        /// The key the server issued at the last device verification (set by APIManager.VerifyDeviceKey).
        /// </summary>
        public static string UserApiKey { get; set; }

        public static string GetUserEmailApiKey(string senderMailAddress)
        {
            return Config.GetUserApiKeyForSender(senderMailAddress);
        }

        public static bool IsUserRegistered(string senderMailAddress)
        {
            return !string.IsNullOrEmpty(GetUserEmailApiKey(senderMailAddress));
        }

        /// <summary>
        /// The company settings make registration mandatory, but no key is stored for this sender.
        /// </summary>
        public static bool IsRegisrationRequiredButNotRegistered(string senderMailAddress)
        {
            return CaldeDor.PluginSettingsV2.RegistrationMandatory && !IsUserRegistered(senderMailAddress);
        }

        public static void WriteUserEmailApiKeyToRegistry(string senderMailAddress)
        {
            ClientToRegistryRegexController.WriteKeyToRegistry(UserApiKeyPrefix + senderMailAddress.ToLowerInvariant(), UserApiKey);
            EventLogger.LogInfo("User API key " + Redact.Secret(UserApiKey) + " stored for sender: " + senderMailAddress, "");
        }
    }
}
