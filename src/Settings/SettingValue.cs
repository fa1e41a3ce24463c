namespace OutlookAddIn1.Settings
{
    /// <summary>
    /// A setting as read from the registry: Configured tells whether group policy or the user's
    /// registry set it at all, Value holds what was set.
    /// </summary>
    public class SettingValue<T>
    {
        public SettingValue(bool configured, T value)
        {
            Configured = configured;
            Value = value;
        }

        public bool Configured { get; }

        public T Value { get; }
    }
}
