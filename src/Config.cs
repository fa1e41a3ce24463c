using System;
using System.Globalization;
using Microsoft.Win32;
using OutlookAddIn1.Settings;
using OutlookAddIn1.UserRegistration;

namespace OutlookAddIn1
{
    /// <summary>
    /// The add-in's settings, read from HKCU\Software\CaldeDor under the names of RegistrySetting.
    /// Settings resolved through SettingValueManager (SettingValue) take a group policy value from
    /// HKCU\Software\Policies\CaldeDor first. The registry is read when a setting is asked for, so
    /// values set by the host or an administrator count from then on; Language, DebugMode and
    /// UserAPIKey keep what the add-in set in this session until Reload.
    /// </summary>
    public class Config
    {
        public const string REGISTRY_KEY = @"Software\CaldeDor";
        public const string POLICY_REGISTRY_KEY = @"Software\Policies\CaldeDor";

        public static Config Instance { get; } = new Config();

        private string language;
        private int? debugMode;
        private string userApiKey;

        private Config()
        {
        }

        public string Server => ReadString(RegistrySetting.SERVER);

        public string APIKey => ReadString(RegistrySetting.API_KEY);

        public string UserAPIKey
        {
            get => userApiKey ?? ReadString(RegistrySetting.USER_API_KEY);
            set => userApiKey = value;
        }

        /// <summary>
        /// The configured language; when none is configured, the Windows display language if the
        /// add-in offers it (Languages.List), else English.
        /// </summary>
        public string Language
        {
            get => language ?? ReadString(RegistrySetting.LANGUAGE)
                ?? (Languages.GetLanguageWithLanguageCode(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ?? Languages.ENGLISH).LanguageCode;
            set => language = value;
        }

        /// <summary>Log level: 0 errors, 1 info, 2 debug.</summary>
        public int DebugMode
        {
            get => debugMode ?? (int.TryParse(ReadString(RegistrySetting.DEBUG_MODE), out int mode) ? mode : 0);
            set => debugMode = value;
        }

        public bool RestoreOriginalMail => ReadBool(RegistrySetting.RESTORE_ORIGINAL_MAIL);

        public bool ForceUseCaldeDorForAttachments => ReadBool(RegistrySetting.FORCE_USE_CALDEDOR_FOR_ATTACHMENTS);

        public bool ForceUseCaldeDorForMessageAndAttachments => ReadBool(RegistrySetting.FORCE_USE_CALDEDOR_FOR_MESSAGE_AND_ATTACHMENTS);

        public bool SetDefaultUseCaldeDorForAttachments => ReadBool(RegistrySetting.SET_DEFAULT_USE_CALDEDOR_FOR_ATTACHMENTS);

        /// <summary>Size in MB above which a file is attached as a link; group policy first.</summary>
        public SettingValue<long> SymbolicLinkTreshold
        {
            get
            {
                string value = ReadPolicyOrUserValue(RegistrySetting.SYMBOLIC_LINK_TRESHOLD);
                return long.TryParse(value, out long treshold) ? new SettingValue<long>(true, treshold) : new SettingValue<long>(false, 0);
            }
        }

        /// <summary>How many times start-up asks the server again when it does not answer.</summary>
        public int StartupConnectionRetryCount => int.TryParse(ReadString(RegistrySetting.STARTUP_CONNECTION_RETRY_COUNT), out int count) ? count : 0;

        /// <summary>Drops what this session set, so every setting is read from the registry again.</summary>
        public static void Reload()
        {
            Instance.language = null;
            Instance.debugMode = null;
            Instance.userApiKey = null;
        }

        /// <summary>
        /// The user (device) API key stored for this sender: the value
        /// UserRegistrationController.UserApiKeyPrefix ("USER_API_KEY_") + the sender address in
        /// lower case, under HKCU\Software\CaldeDor. Null when the sender has none.
        /// </summary>
        public static string GetUserApiKeyForSender(string sender)
        {
            if (string.IsNullOrEmpty(sender))
                return null;

            return ReadString(REGISTRY_KEY, UserRegistrationController.UserApiKeyPrefix + sender.ToLowerInvariant());
        }

        private static string ReadString(RegistrySetting setting)
        {
            return ReadString(REGISTRY_KEY, setting.ToString());
        }

        private static bool ReadBool(RegistrySetting setting)
        {
            return IsTrue(ReadString(setting));
        }

        /// <summary>A setting's group policy value, else the user's; null when neither is set.</summary>
        public static string ReadPolicyOrUserValue(RegistrySetting setting)
        {
            return ReadString(POLICY_REGISTRY_KEY, setting.ToString()) ?? ReadString(setting);
        }

        /// <summary>A registry flag is on as "1" or "True".</summary>
        public static bool IsTrue(string value)
        {
            return value == "1" || (bool.TryParse(value, out bool result) && result);
        }

        private static string ReadString(string keyName, string valueName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName))
            {
                return key?.GetValue(valueName)?.ToString();
            }
        }
    }
}
