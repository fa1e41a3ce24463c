// Stand-in for the Outlook object model's primary interop assembly (Microsoft.Office.Interop.Outlook):
// application, session, inspectors and explorers, declared as in the interop assembly (ComImport
// interfaces with Outlook's IIDs, coclass interfaces joining an interface and its events interface).
// No [TypeIdentifier]: it would make them NoPIA local types that no other assembly (the in-memory
// Outlook, the tests) could name or implement.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [ComImport, Guid("00063001-0000-0000-C000-000000000046")]
    public interface _Application
    {
        Application Application { get; }
        dynamic Parent { get; }
        NameSpace Session { get; }
        string Name { get; }
        string Version { get; }
        Explorers Explorers { get; }
        Inspectors Inspectors { get; }
        Explorer ActiveExplorer();
        Inspector ActiveInspector();
        dynamic CreateItem(OlItemType ItemType);
        NameSpace GetNamespace(string Type);
        void Quit();
    }

    public delegate void ApplicationEvents_11_StartupEventHandler();
    public delegate void ApplicationEvents_11_QuitEventHandler();
    public delegate void ApplicationEvents_11_NewMailExEventHandler(string EntryIDCollection);

    public interface ApplicationEvents_11_Event
    {
        event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        event ApplicationEvents_11_NewMailExEventHandler NewMailEx;
        event ApplicationEvents_11_StartupEventHandler Startup;
        event ApplicationEvents_11_QuitEventHandler Quit;
    }

    [ComImport, Guid("00063001-0000-0000-C000-000000000046")]
    public interface Application : _Application, ApplicationEvents_11_Event
    {
    }

    [ComImport, Guid("00063002-0000-0000-C000-000000000046")]
    public interface _NameSpace
    {
        Application Application { get; }
        dynamic Parent { get; }
        string Type { get; }
        Recipient CurrentUser { get; }
        string CurrentProfileName { get; }
        Folders Folders { get; }
        Recipient CreateRecipient(string RecipientName);
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
        dynamic GetItemFromID(string EntryIDItem, [Optional] object EntryIDStore);
    }

    [ComImport, Guid("00063002-0000-0000-C000-000000000046")]
    public interface NameSpace : _NameSpace
    {
    }

    [ComImport, Guid("00063005-0000-0000-C000-000000000046")]
    public interface _Inspector
    {
        Application Application { get; }
        dynamic Parent { get; }
        NameSpace Session { get; }
        dynamic CurrentItem { get; }
        string Caption { get; }
        dynamic WordEditor { get; }
        void Activate();
        void Close(OlInspectorClose SaveMode);
        void Display([Optional] object Modal);
    }

    public delegate void InspectorEvents_10_ActivateEventHandler();
    public delegate void InspectorEvents_10_DeactivateEventHandler();
    public delegate void InspectorEvents_10_CloseEventHandler();

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_ActivateEventHandler Activate;
        event InspectorEvents_10_DeactivateEventHandler Deactivate;
        event InspectorEvents_10_CloseEventHandler Close;
    }

    [ComImport, Guid("00063005-0000-0000-C000-000000000046")]
    public interface Inspector : _Inspector, InspectorEvents_10_Event
    {
    }

    [ComImport, Guid("00063008-0000-0000-C000-000000000046")]
    public interface _Inspectors : IEnumerable
    {
        Application Application { get; }
        dynamic Parent { get; }
        int Count { get; }
        Inspector this[object Index] { get; }
        Inspector Add(object Item);
    }

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public interface InspectorsEvents_Event
    {
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    [ComImport, Guid("00063008-0000-0000-C000-000000000046")]
    public interface Inspectors : _Inspectors, InspectorsEvents_Event
    {
    }

    [ComImport, Guid("00063003-0000-0000-C000-000000000046")]
    public interface _Explorer
    {
        Application Application { get; }
        dynamic Parent { get; }
        NameSpace Session { get; }
        MAPIFolder CurrentFolder { get; set; }
        Selection Selection { get; }
        dynamic ActiveInlineResponse { get; }
        string Caption { get; }
        void Activate();
        void Close();
        void Display();
    }

    public delegate void ExplorerEvents_10_ActivateEventHandler();
    public delegate void ExplorerEvents_10_DeactivateEventHandler();
    public delegate void ExplorerEvents_10_FolderSwitchEventHandler();
    public delegate void ExplorerEvents_10_BeforeFolderSwitchEventHandler(object NewFolder, ref bool Cancel);
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();
    public delegate void ExplorerEvents_10_CloseEventHandler();
    public delegate void ExplorerEvents_10_InlineResponseEventHandler(object Item);
    public delegate void ExplorerEvents_10_InlineResponseCloseEventHandler();

    public interface ExplorerEvents_10_Event
    {
        event ExplorerEvents_10_ActivateEventHandler Activate;
        event ExplorerEvents_10_DeactivateEventHandler Deactivate;
        event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;
        event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        event ExplorerEvents_10_CloseEventHandler Close;
        event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;
    }

    [ComImport, Guid("00063003-0000-0000-C000-000000000046")]
    public interface Explorer : _Explorer, ExplorerEvents_10_Event
    {
    }

    [ComImport, Guid("0006300A-0000-0000-C000-000000000046")]
    public interface _Explorers : IEnumerable
    {
        Application Application { get; }
        dynamic Parent { get; }
        int Count { get; }
        Explorer this[object Index] { get; }
        Explorer Add(object Folder, [Optional] object DisplayMode);
    }

    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);

    public interface ExplorersEvents_Event
    {
        event ExplorersEvents_NewExplorerEventHandler NewExplorer;
    }

    [ComImport, Guid("0006300A-0000-0000-C000-000000000046")]
    public interface Explorers : _Explorers, ExplorersEvents_Event
    {
    }

    [ComImport, Guid("00063087-0000-0000-C000-000000000046")]
    public interface Selection : IEnumerable
    {
        Application Application { get; }
        dynamic Parent { get; }
        int Count { get; }
        dynamic this[object Index] { get; }
    }
}
