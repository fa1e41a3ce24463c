using OutlookAddIn1.Api.model;

namespace OutlookAddIn1.Settings
{
    /// <summary>
    /// How the files sent with CaldeDor can be downloaded: password, verification methods, number
    /// of days they are stored and number of times they can be downloaded.
    /// </summary>
    public class DownloadSettings
    {
        public string Password { get; set; }
        public string NumberOfDaysToStore { get; set; }
        public string NumberOfTimesToDownload { get; set; }
        public string VerificationMethod { get; set; }
        public string VerificationMethod2 { get; set; }

        public DownloadSettings()
        {
            ResetUserSettings();
        }

        /// <summary>
        /// Sets the values back to the CaldeDor defaults of the company settings.
        /// </summary>
        public void ResetUserSettings()
        {
            TransferAvailabilitySettingsV1 availability = CaldeDor.DownloadSettings ?? new TransferAvailabilitySettingsV1();
            VerificationOptions verificationOptions = CaldeDor.PluginSettingsV2?.RecipientVerificationOptions ?? new VerificationOptions();

            Password = "";
            NumberOfDaysToStore = availability.DaysAvailable.ToString();
            NumberOfTimesToDownload = availability.TimesDownloadable.ToString();
            VerificationMethod = verificationOptions.DefaultVerificationMethod ?? "NONE";
            VerificationMethod2 = verificationOptions.DefaultSecondVerificationMethod ?? "NONE";
        }
    }
}
