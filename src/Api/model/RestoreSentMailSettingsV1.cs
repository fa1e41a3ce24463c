/*
 * Settings for restoring sent mail: whether to restore, whether to use a separate folder, whether
 * that folder sits inside Sent Items, and its name.
 */
namespace OutlookAddIn1.Api.model
{
    public class RestoreSentMailSettingsV1
    {
        public bool RestoreOriginalMail { get; set; }
        public bool RestoreUseSeparateFolder { get; set; }
        public bool RestoreFolderInsideSentItems { get; set; }
        public string RestoreFolderName { get; set; }
    }
}
