using System;
using System.IO;

namespace OutlookAddIn1.Restore
{
    /// <summary>
    /// The folders the add-in keeps its files in. FC_FOLDER and FC_TEMP_FOLDER end with a directory
    /// separator: callers append file names to them.
    /// </summary>
    public static class FileLocations
    {
        /// <summary>The add-in's own data: log file, address books, restore items.</summary>
        public static readonly string FC_APPDATA_FOLDER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CaldeDor");

        /// <summary>Placeholder files for attachments added through the ribbon.</summary>
        public static readonly string FC_FOLDER = Path.Combine(Path.GetTempPath(), "CaldeDor") + Path.DirectorySeparatorChar;

        /// <summary>Copies of attachments while they are checked and uploaded.</summary>
        public static readonly string FC_TEMP_FOLDER = Path.Combine(FC_FOLDER, "Temp") + Path.DirectorySeparatorChar;
    }
}
