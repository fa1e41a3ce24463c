namespace OutlookAddIn1.Settings
{
    /// <summary>
    /// The language of the download page and the language code the mail item started with.
    /// </summary>
    public class LanguageSettings
    {
        public string DownloadLanguage { get; set; }
        public string InitialLanguageCode { get; set; }

        /// <summary>
        /// Starts with the add-in's language (Config.Language).
        /// </summary>
        public LanguageSettings()
        {
            string language = Config.Instance.Language;
            DownloadLanguage = language;
            InitialLanguageCode = language;
        }
    }
}
