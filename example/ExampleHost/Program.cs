// The example host: does Outlook's part in starting the add-in, against the in-memory Outlook and
// the CaldeDor server stand-in on this machine, and prints what the add-in answered.
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Win32;
using OutlookAddIn1;
using OutlookAddIn1.ApplicationManagement;

namespace ExampleHost
{
    internal static class Program
    {
        private static readonly Guid IRibbonExtensibilityGuid = new Guid("000C0396-0000-0000-C000-000000000046");

        private static void Main()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\CaldeDor"))
            {
                key.SetValue("SERVER", "localhost:5443");
                key.SetValue("API_KEY", Environment.GetEnvironmentVariable("CALDEDOR_STANDIN_APIKEY") ?? "caldedor-standin-key");
            }

            var outlook = new InMemoryOutlook.OutlookApplication("user@example.com", "Example User");
            var addIn = new CaldeDor(new RuntimeFactory(), new HostServiceProvider(outlook));
            addIn.RuntimeStartup();

            // Outlook calls the ribbon object late bound, through IRibbonExtensibility's dispatch interface.
            dynamic ribbon = addIn.RuntimeRequestService(IRibbonExtensibilityGuid);
            string customUI = ribbon.GetCustomUI("Microsoft.Outlook.Explorer");

            Console.WriteLine("CaldeDor loaded: " + ApplicationManager.Instance.CaldeDorLoaded);
            Console.WriteLine("Licence valid: " + CaldeDor.PluginSettingsV2.LicenseValid);
            Console.WriteLine("Ribbon controls: " + string.Join(", ", XDocument.Parse(customUI).Descendants().Attributes("id").Select(id => id.Value)));

            addIn.RuntimeShutdown();
        }
    }
}
