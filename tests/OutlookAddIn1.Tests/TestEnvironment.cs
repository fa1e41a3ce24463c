using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace OutlookAddIn1.Tests
{
    /// <summary>
    /// Points the add-in at the server stand-in the test command starts, the way an administrator
    /// would: through the registry values under HKCU\Software\CaldeDor.
    /// </summary>
    public static class TestEnvironment
    {
        public const string Server = "localhost:5443";
        public static readonly string ApiKey = Environment.GetEnvironmentVariable("CALDEDOR_STANDIN_APIKEY") ?? "caldedor-standin-key";
        public static readonly string DataDir = Environment.GetEnvironmentVariable("CALDEDOR_STANDIN_DATA") ?? "/tmp/caldedor-standin";

        public static void UseStandInServer()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\CaldeDor"))
            {
                key.SetValue("SERVER", Server);
                key.SetValue("API_KEY", ApiKey);
            }
        }

        public static void SetSetting(string name, object value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\CaldeDor"))
            {
                if (value == null) key.DeleteValue(name, false); else key.SetValue(name, value);
            }
        }

        /// <summary>The device code the server stand-in "mailed" to this address.</summary>
        public static string DeliveredCode(string address)
        {
            return File.ReadAllText(Path.Combine(DataDir, "outbox", address + ".txt")).Trim();
        }
    }

    [CollectionDefinition("CaldeDor", DisableParallelization = true)]
    public class CaldeDorCollection
    {
    }
}
