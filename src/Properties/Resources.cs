namespace OutlookAddIn1.Properties
{
    /// <summary>
    /// Images embedded in the add-in assembly as plain resources.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The CaldeDor logo shown on the ribbon buttons.
        /// </summary>
        internal static System.Drawing.Bitmap CaldeDorLogo
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("OutlookAddIn1.Resources.CaldeDorLogo.png"))
                using (var image = new System.Drawing.Bitmap(stream))
                {
                    // GDI+ reads an image from its stream lazily, so a copy is returned that no
                    // longer needs the stream.
                    return new System.Drawing.Bitmap(image);
                }
            }
        }
    }
}
