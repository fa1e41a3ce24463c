using System;
using Microsoft.Office.Tools.Outlook;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace OutlookAddIn1
{
    [StartupObject(0)]
    public sealed partial class CaldeDor : OutlookAddInBase
    {
        private readonly Factory factory;

        internal Microsoft.Office.Interop.Outlook.Application Application;

        public CaldeDor(Factory factory, IServiceProvider serviceProvider)
            : base(factory, serviceProvider, "AddIn", "CaldeDor")
        {
            this.factory = factory;
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The factory can be set once per process; an add-in started again keeps the first.
            if (Globals.Factory == null)
            {
                Globals.Factory = factory;
            }
            Application = GetHostItem<Microsoft.Office.Interop.Outlook.Application>(typeof(Microsoft.Office.Interop.Outlook.Application), "Application");
            Globals.CaldeDor = this;
        }

        protected override void FinishInitialization()
        {
            InternalStartup();
            base.FinishInitialization();
        }

        private void InternalStartup()
        {
            Startup += CaldeDor_Startup;
            Shutdown += CaldeDor_Shutdown;
        }
    }
}
