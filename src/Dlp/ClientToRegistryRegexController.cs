using System;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using OutlookAddIn1.Settings;

namespace OutlookAddIn1.Dlp
{
    /// <summary>
    /// Writes the client's settings to HKCU\Software\CaldeDor. A client name in camel case that,
    /// split at its capitals, is a RegistrySetting ("DebugMode" is DEBUG_MODE, "Language" is
    /// LANGUAGE) is stored under that setting's name, so Config reads it back; any other name
    /// ("DoNotShow0kbMessageDialogAgain", a user API key value) is stored as given.
    /// </summary>
    public static class ClientToRegistryRegexController
    {
        private static readonly Regex WordStart = new Regex("(?<=[a-z0-9])(?=[A-Z])");

        public static void WriteKeyToRegistry(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Config.REGISTRY_KEY))
            {
                key.SetValue(ToRegistryName(name), value);
            }
        }

        internal static string ToRegistryName(string clientName)
        {
            string settingName = WordStart.Replace(clientName, "_").ToUpperInvariant();
            return Enum.IsDefined(typeof(RegistrySetting), settingName) ? settingName : clientName;
        }
    }
}
