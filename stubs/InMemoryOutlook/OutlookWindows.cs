// Stand-in for Outlook itself (the host program the add-in runs in): inspector windows (a mail opened
// in its own window) and the explorer (the main window with its current folder and the inline
// response being written in its reading pane).
using System;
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

        /// <summary>Closes the window without closing the item: raises the inspector's Close.</summary>
        internal void CloseWindow()
        {
            if (!((OutlookInspectors)application.Inspectors).Contains(this)) return;
            close?.Invoke();
            application.Closed(this);
        }

        public Application Application => application;

        public object Parent => application;

        public NameSpace Session => application.Session;

        public object CurrentItem => mail;

        public string Caption => mail.Subject;

        public object WordEditor => throw new NotImplementedException();

        public void Activate()
        {
            application.Activated(this);
            activate?.Invoke();
        }

        /// <summary>Closes the item shown, which closes this window.</summary>
        public void Close(OlInspectorClose SaveMode)
        {
            mail.Close(SaveMode);
        }

        public void Display(object Modal)
        {
            application.Open(mail);
        }

        public event InspectorEvents_10_DeactivateEventHandler Deactivate;

        private InspectorEvents_10_ActivateEventHandler activate;
        private InspectorEvents_10_CloseEventHandler close;

        event InspectorEvents_10_ActivateEventHandler InspectorEvents_10_Event.Activate { add { activate += value; } remove { activate -= value; } }
        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close { add { close += value; } remove { close -= value; } }
    }

    public class OutlookInspectors : Inspectors
    {
        private readonly OutlookApplication application;
        private readonly List<OutlookInspector> inspectors = new List<OutlookInspector>();

        internal OutlookInspectors(OutlookApplication application)
        {
            this.application = application;
        }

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

        public Application Application => application;

        public object Parent => application;

        public int Count => inspectors.Count;

        public Inspector this[object Index] => inspectors[Convert.ToInt32(Index) - 1];

        public Inspector Add(object Item)
        {
            return application.InspectorFor((OutlookMailItem)Item);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return inspectors.ToList().GetEnumerator();
        }

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    public class OutlookExplorer : Explorer
    {
        private readonly OutlookApplication application;
        private MAPIFolder currentFolder;

        internal OutlookExplorer(OutlookApplication application, OutlookFolder folder)
        {
            this.application = application;
            currentFolder = folder;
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

        public Application Application => application;

        public object Parent => application;

        public NameSpace Session => application.Session;

        /// <summary>The folder shown; a new one raises FolderSwitch.</summary>
        public MAPIFolder CurrentFolder
        {
            get => currentFolder;
            set
            {
                currentFolder = value;
                FolderSwitch?.Invoke();
            }
        }

        public Selection Selection => throw new NotImplementedException();

        public object ActiveInlineResponse { get; private set; }

        public string Caption => currentFolder.Name + " - " + application.Session.CurrentUser.Address + " - Outlook";

        public void Activate()
        {
            activate?.Invoke();
        }

        public void Close()
        {
            close?.Invoke();
        }

        public void Display()
        {
        }

        public event ExplorerEvents_10_DeactivateEventHandler Deactivate;
        public event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        public event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;
        public event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        public event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        public event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;

        private ExplorerEvents_10_ActivateEventHandler activate;
        private ExplorerEvents_10_CloseEventHandler close;

        event ExplorerEvents_10_ActivateEventHandler ExplorerEvents_10_Event.Activate { add { activate += value; } remove { activate -= value; } }
        event ExplorerEvents_10_CloseEventHandler ExplorerEvents_10_Event.Close { add { close += value; } remove { close -= value; } }
    }
}
