// Stand-in for Outlook itself (the host program the add-in runs in): inspector windows (a mail opened
// in its own window) and the explorer (the main window with its current folder and the inline
// response being written in its reading pane).
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;

namespace InMemoryOutlook
{
    public class OutlookInspector : Inspector
    {
        private readonly OutlookApplication application;
        private readonly OutlookMailItem mail;

        internal OutlookInspector(OutlookApplication application, OutlookMailItem mail)
        {
            this.application = application;
            this.mail = mail;
        }

        /// <summary>Closes the window without closing the item.</summary>
        internal void CloseWindow()
        {
            if (!((OutlookInspectors)application.Inspectors).Contains(this)) return;
            application.Closed(this);
        }

        public object CurrentItem => mail;

        public void Activate()
        {
            application.Activated(this);
        }
    }

    public class OutlookInspectors : Inspectors
    {
        private readonly List<OutlookInspector> inspectors = new List<OutlookInspector>();

        internal bool Contains(OutlookInspector inspector)
        {
            return inspectors.Contains(inspector);
        }

        internal OutlookInspector For(OutlookMailItem mail)
        {
            return inspectors.FirstOrDefault(inspector => inspector.CurrentItem == mail);
        }

        internal OutlookInspector LastOrDefault()
        {
            return inspectors.LastOrDefault();
        }

        /// <summary>Shows a new window: raises NewInspector.</summary>
        internal void Open(OutlookInspector inspector)
        {
            inspectors.Add(inspector);
            NewInspector?.Invoke(inspector);
        }

        internal void Close(OutlookInspector inspector)
        {
            inspectors.Remove(inspector);
        }

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    public class OutlookExplorer : Explorer
    {
        internal OutlookExplorer(OutlookFolder folder)
        {
            CurrentFolder = folder;
        }

        /// <summary>Starts an inline response (reply or new mail in the reading pane): raises InlineResponse.</summary>
        public void OpenInlineResponse(OutlookMailItem mail)
        {
            ActiveInlineResponse = mail;
            InlineResponse?.Invoke(mail);
        }

        /// <summary>Closes the inline response: raises InlineResponseClose.</summary>
        public void CloseInlineResponse()
        {
            InlineResponseClose?.Invoke();
            ActiveInlineResponse = null;
        }

        /// <summary>The folder shown.</summary>
        public MAPIFolder CurrentFolder { get; }

        public object ActiveInlineResponse { get; private set; }

        public void Activate()
        {
        }

        public event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        public event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;
    }
}
