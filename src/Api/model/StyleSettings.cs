/*
 * Branding settings grouped into images and colors. All values are strings that are neither parsed
 * nor checked here, and both groups start null until assigned.
 */
namespace OutlookAddIn1.Api.model
{
    public class StyleSettingsV1
    {
        public CompanyImagesV1 Images { get; set; }
        public PortalColorsV1 Colors { get; set; }
    }

    public class CompanyImagesV1
    {
        public string Logo { get; set; }
        public string Background { get; set; }
    }

    public class PortalColorsV1
    {
        public string PrimaryColor { get; set; }
        public string SecondaryColor { get; set; }
        public string TertiaryColor { get; set; }
        public string AccentColor { get; set; }
        public string DisabledColor { get; set; }
        public string StyleColor { get; set; }
    }
}
