/*
 * Starts the add-in through CaldeDor.RuntimeStartup over an in-memory Outlook application and
 * checks what start-up loads and how it behaves when the server cannot be reached. It also checks
 * which ribbon XML is returned and how configuration values are resolved from registry policy,
 * user settings and the UI culture. Each test writes registry values under HKCU and restores or
 * deletes them in finally, and tests that start the add-in also shut it down there.
 * ApplicationManager.Instance and CaldeDor's settings are static and shared across the whole
 * collection.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AddinExpress.OL;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Win32;
using OutlookAddIn1.Dlp;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Settings;
using Xunit;

namespace OutlookAddIn1.Tests
{
    /// <summary>Add-in start, the ribbon XML and the configuration they rest on.</summary>
    [Collection("CaldeDor")]
    public class StartTests
    {
        /// <summary>
        /// RuntimeRequestService is asked with this identifier below and must answer with the
        /// add-in's Ribbon.
        /// </summary>
        private static readonly Guid IRibbonExtensibilityGuid = new Guid("000C0396-0000-0000-C000-000000000046");

        private static CaldeDor StartAddIn()
        {
            // Cleared first so that a flag left set by an earlier test cannot make a failed
            // start-up look loaded.
            ApplicationManager.Instance.CaldeDorLoaded = false;
            // The host is an in-memory Outlook application rather than a running Outlook, so
            // start-up can run inside the test process.
            var addIn = new CaldeDor(new RuntimeFactory(), new HostServiceProvider(new InMemoryOutlook.OutlookApplication("start@example.com", "Start Test")));
            addIn.RuntimeStartup();
            return addIn;
        }

        [Fact]
        public void StartUp_AgainstStandIn_LoadsSettingsRulesAndOptions()
        {
            TestEnvironment.UseStandInServer();
            var addIn = StartAddIn();
            try
            {
                Assert.True(ApplicationManager.Instance.CaldeDorLoaded);
                // The local test server is expected to report no valid licence, while the other
                // settings still load.
                Assert.False(CaldeDor.PluginSettingsV2.LicenseValid);
                Assert.NotNull(CaldeDor.DownloadSettings);
                // The static shortcuts must be the very objects held by PluginSettingsV2, so a
                // change made through either one is seen through both.
                Assert.Same(CaldeDor.PluginSettingsV2.DownloadSettings, CaldeDor.DownloadSettings);
                Assert.Same(CaldeDor.PluginSettingsV2.RestoreSentMailSettings, CaldeDor.RestoreSentMailSettings);
                Assert.Equal(CaldeDor.PluginSettingsV2.KeepOriginalSubject, CaldeDor.KeepOriginalMailSubject);
                Assert.NotEmpty(CaldeDor.PasswordRules.Rules);
                Assert.NotEmpty(CaldeDor.AllowedVerifications);
                Assert.Same(addIn, ApplicationManager.Instance.CaldeDor);
                // Form registration order is checked as well: the right panel first, then the top
                // bar.
                Assert.Equal("OutlookAddIn1.ADXOlRightPanel", ADXOlFormsManager.CurrentInstance.Items[0].FormClassName);
                Assert.Equal("OutlookAddIn1.ADXTopbar", ADXOlFormsManager.CurrentInstance.Items[1].FormClassName);
                Assert.IsType<Ribbon>(addIn.RuntimeRequestService(IRibbonExtensibilityGuid));
            }
            finally
            {
                addIn.RuntimeShutdown();
            }
        }

        [Fact]
        public void StartUp_WithServerAway_NotLoaded_UntilLoadedAgain()
        {
            TestEnvironment.UseStandInServer();
            // UnusedPort gives a loopback port with no listener, so every connection attempt is
            // expected to fail.
            TestEnvironment.SetSetting("SERVER", "localhost:" + UnusedPort());
            // Allows one retry, which the timing check below expects to come about a second after
            // the first attempt.
            TestEnvironment.SetSetting("STARTUP_CONNECTION_RETRY_COUNT", "1");
            var stopwatch = Stopwatch.StartNew();
            var addIn = StartAddIn();
            try
            {
                Assert.False(ApplicationManager.Instance.CaldeDorLoaded);
                Assert.True(stopwatch.ElapsedMilliseconds >= 1000, "start-up asked the server once more, a second later");

                TestEnvironment.UseStandInServer();
                // Once the server setting is restored, loading again must succeed without
                // restarting the add-in.
                addIn.LoadCaldeDorPlugin().Wait();

                Assert.True(ApplicationManager.Instance.CaldeDorLoaded);
            }
            finally
            {
                // Deleting the retry count returns start-up to its default behaviour for later
                // tests.
                TestEnvironment.SetSetting("STARTUP_CONNECTION_RETRY_COUNT", null);
                TestEnvironment.UseStandInServer();
                addIn.RuntimeShutdown();
            }
        }

        [Theory]
        [InlineData("Microsoft.Outlook.Explorer", true)]
        [InlineData("Microsoft.Outlook.Mail.Compose", true)]
        [InlineData("", false)]
        public void GetCustomUI_GivesRibbonXmlForExplorerAndCompose(string ribbonId, bool ribbonXml)
        {
            // Explorer and compose ids must give XML containing a customUI element, and an empty
            // id must give an empty string rather than null.
            string customUI = new Ribbon().GetCustomUI(ribbonId);

            if (ribbonXml)
                Assert.Contains("<customUI", customUI);
            else
                Assert.Equal("", customUI);
        }

        [Theory]
        [InlineData(null, null, false, -1L)]
        [InlineData(null, "20", true, 20L)]
        [InlineData("50", "20", true, 50L)]
        public void SymbolicLinkTreshold_GroupPolicyBeforeUserSetting(string policy, string user, bool configured, long resolved)
        {
            // Rows: with neither value set, the setting is unconfigured and GetValue returns the
            // default -1; a user value of 20 is used; a policy of 50 wins over the user's 20.
            SetPolicy("SYMBOLIC_LINK_TRESHOLD", policy);
            TestEnvironment.SetSetting("SYMBOLIC_LINK_TRESHOLD", user);
            try
            {
                Assert.Equal(configured, Config.Instance.SymbolicLinkTreshold.Configured);
                Assert.Equal(resolved, SettingValueManager.GetValue<long>(-1, Config.Instance.SymbolicLinkTreshold));
            }
            finally
            {
                SetPolicy("SYMBOLIC_LINK_TRESHOLD", null);
                TestEnvironment.SetSetting("SYMBOLIC_LINK_TRESHOLD", null);
            }
        }

        [Fact]
        public void Language_NoneConfigured_DisplayLanguageWhenOffered_ElseEnglish()
        {
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            TestEnvironment.SetSetting("LANGUAGE", null);
            // Reload drops any cached LANGUAGE value, so the culture fallback is what gets tested.
            Config.Reload();
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                // Both checks follow a single Reload, so Language must follow the culture current
                // when it is read: German gives de and Japanese falls back to en.
                Assert.Equal("de", Config.Instance.Language);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ja-JP");
                Assert.Equal("en", Config.Instance.Language);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        [Fact]
        public void ClientSettings_RoundTripThroughRegistry()
        {
            try
            {
                // Written under the client's own names, while the cleanup deletes LANGUAGE and
                // DEBUG_MODE, so the writer is expected to store them under those registry names.
                ClientToRegistryRegexController.WriteKeyToRegistry("Language", "nl");
                ClientToRegistryRegexController.WriteKeyToRegistry("DebugMode", "2");
                ClientToRegistryRegexController.WriteKeyToRegistry("USER_API_KEY_someone@example.com", "device-key");
                ClientToRegistryRegexController.WriteKeyToRegistry("DoNotShow0kbMessageDialogAgain", "True");
                // Reload makes Config re-read the values just written.
                Config.Reload();

                Assert.Equal("nl", Config.Instance.Language);
                Assert.Equal(2, Config.Instance.DebugMode);
                Assert.Equal("device-key", Config.GetUserApiKeyForSender("Someone@Example.com"));
                Assert.Null(Config.GetUserApiKeyForSender("nobody@example.com"));
                // DoNotShow0kbMessageDialogAgain must be stored under its own name with its value
                // unchanged.
                using (var key = Registry.CurrentUser.OpenSubKey(@"Software\CaldeDor"))
                    Assert.Equal("True", key.GetValue("DoNotShow0kbMessageDialogAgain"));
            }
            finally
            {
                foreach (var name in new[] { "LANGUAGE", "DEBUG_MODE", "USER_API_KEY_someone@example.com", "DoNotShow0kbMessageDialogAgain" })
                    TestEnvironment.SetSetting(name, null);
                Config.Reload();
            }
        }

        private static void SetPolicy(string name, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Policies\CaldeDor"))
            {
                // DeleteValue with false does nothing when the value is absent, so clearing a
                // policy that was never set does not throw.
                if (value == null) key.DeleteValue(name, false); else key.SetValue(name, value);
            }
        }

        private static int UnusedPort()
        {
            // Port 0 lets the system choose a free loopback port; stopping the listener releases
            // it, so at the moment of return nothing is listening there.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
