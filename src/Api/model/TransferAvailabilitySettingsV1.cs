/*
 * Download-count and day limits for a transfer, each paired with a flag that says whether it may
 * be edited.
 */
namespace OutlookAddIn1.Api.model
{
    public class TransferAvailabilitySettingsV1
    {
        //TimesDownloadableDefault 999
        public int TimesDownloadable { get; set; } = 999;
        public bool TimesDownloadableEditable { get; set; }

        //DaysAvailableDefault 999
        public int DaysAvailable { get; set; } = 999;
        public bool DaysAvailableEditable { get; set; }
    }
}
