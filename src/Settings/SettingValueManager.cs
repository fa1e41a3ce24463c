namespace OutlookAddIn1.Settings
{
    /// <summary>
    /// Resolves the effective value for a setting with precedence:
    /// group policy (registry) → server default (account settings) → built-in fallback.
    /// GPO always wins, even when the server has its own opinion.
    /// </summary>
    public static class SettingValueManager
    {
        public static string GetValue(string serverValue, SettingValue<string> registrySettingValue, string defaultValue)
        {
            if (registrySettingValue.Configured)
                return registrySettingValue.Value;

            if (!string.IsNullOrEmpty(serverValue))
                return serverValue;

            return defaultValue;
        }

        public static T GetValue<T>(T serverValue, SettingValue<T> registrySettingValue)
        {
            if (registrySettingValue.Configured)
                return registrySettingValue.Value;

            return serverValue;
        }
    }
}
