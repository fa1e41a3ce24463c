namespace OutlookAddIn1.Utilities
{
    /// <summary>The add-in assembly's version, shown to the user and sent to the server.</summary>
    public class VersionNumberProvider
    {
        public string GetVersion()
        {
            return GetVersionNumber();
        }

        public string GetVersionNumber()
        {
            return typeof(VersionNumberProvider).Assembly.GetName().Version.ToString();
        }
    }
}
