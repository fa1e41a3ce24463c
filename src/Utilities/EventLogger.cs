using System;
using System.Collections.Generic;
using System.IO;
using OutlookAddIn1.Restore;

namespace OutlookAddIn1.Utilities
{
    /// <summary>
    /// Writes the add-in's log file (CaldeDor.log in FileLocations.FC_APPDATA_FOLDER) at the level of
    /// Config.DebugMode: 0 errors only, 1 also info, 2 also debug. The optional id (a transfer id)
    /// goes into the line. Secrets are never passed in: callers log them through Redact.
    /// </summary>
    public static class EventLogger
    {
        public enum EventIdentifier
        {
            CANCELCLICK
        }

        private const int ERROR = 0;
        private const int INFO = 1;
        private const int DEBUG = 2;

        private static readonly object padlock = new object();

        public static string LogFile => Path.Combine(FileLocations.FC_APPDATA_FOLDER, "CaldeDor.log");

        public static void LogError(string message, string id = "")
        {
            Write(ERROR, "ERROR", message, id);
        }

        public static void LogInfo(string message, string id = "")
        {
            Write(INFO, "INFO", message, id);
        }

        public static void LogDebug(string message, string id = "")
        {
            Write(DEBUG, "DEBUG", message, id);
        }

        public static void LogDebug(EventIdentifier eventIdentifier, string details)
        {
            Write(DEBUG, "DEBUG", eventIdentifier + ": " + details, "");
        }

        public static void LogCollection<T>(string message, IEnumerable<T> collection)
        {
            LogInfo(message + " " + string.Join(", ", collection));
        }

        private static void Write(int level, string levelName, string message, string id)
        {
            if (level > Config.Instance.DebugMode)
                return;

            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{levelName}]{(string.IsNullOrEmpty(id) ? "" : " [" + id + "]")} {message}{Environment.NewLine}";
            try
            {
                lock (padlock)
                {
                    Directory.CreateDirectory(FileLocations.FC_APPDATA_FOLDER);
                    File.AppendAllText(LogFile, line);
                }
            }
            catch (Exception)
            {
                // Logging must never stop the add-in.
            }
        }
    }
}
