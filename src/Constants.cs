using System.Windows.Media;

namespace OutlookAddIn1
{
    /// <summary>
    /// Colours, icon path data and the plug-in version address. The WPF colours are properties,
    /// so this class holds no WPF-typed field and loads where WPF is missing (UPDATE_URL is read
    /// there).
    /// </summary>
    public static class Constants
    {
        public static Color RED => Color.FromRgb(0xD3, 0x2F, 0x2F);
        public static Color YELLOW => Color.FromRgb(0xF9, 0xA8, 0x25);
        public static Color BLUE => Color.FromRgb(0x00, 0x78, 0xD4);
        public static Color BORDER_COLOR_GREY => Color.FromRgb(0xAB, 0xAD, 0xB3);

        public const string CLOSE = "M19,6.41L17.59,5L12,10.59L6.41,5L5,6.41L10.59,12L5,17.59L6.41,19L12,13.41L17.59,19L19,17.59L13.41,12L19,6.41Z";
        public const string ARROW_UP = "M7.41,15.41L12,10.83L16.59,15.41L18,14L12,8L6,14L7.41,15.41Z";
        public const string ARROW_DOWN = "M7.41,8.58L12,13.17L16.59,8.58L18,10L12,16L6,10L7.41,8.58Z";

        /// <summary>Where the latest plug-in version is served (plain text), on the configured server.</summary>
        public static string UPDATE_URL => "https://" + Config.Instance.Server + "/CaldeDor/api/plugin/version";
    }
}
