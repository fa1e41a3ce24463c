// Stand-in for the Outlook object model's primary interop assembly (Microsoft.Office.Interop.Outlook):
// application, session, inspectors and explorers, declared as in the interop assembly (ComImport
// interfaces with Outlook's IIDs, coclass interfaces joining an interface and its events interface).
// No [TypeIdentifier]: it would make them NoPIA local types that no other assembly (the in-memory
// Outlook, the tests) could name or implement.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [ComImport, Guid("00063001-0000-0000-C000-000000000046")]
    public interface _Application
    {
        NameSpace Session { get; }
        Inspectors Inspectors { get; }
        Explorer ActiveExplorer();
        Inspector ActiveInspector();
    }

    public interface ApplicationEvents_11_Event
    {
        event ApplicationEvents_11_ItemSendEventHandler ItemSend;
    }

    [ComImport, Guid("00063001-0000-0000-C000-000000000046")]
    public interface Application : _Application, ApplicationEvents_11_Event
    {
    }

    [ComImport, Guid("00063002-0000-0000-C000-000000000046")]
    public interface _NameSpace
    {
        Recipient CurrentUser { get; }
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
    }

    [ComImport, Guid("00063002-0000-0000-C000-000000000046")]
    public interface NameSpace : _NameSpace
    {
    }

    [ComImport, Guid("00063005-0000-0000-C000-000000000046")]
    public interface _Inspector
    {
        dynamic CurrentItem { get; }
        void Activate();
    }

    [ComImport, Guid("00063005-0000-0000-C000-000000000046")]
    public interface Inspector : _Inspector
    {
    }

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public interface InspectorsEvents_Event
    {
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    [ComImport, Guid("00063008-0000-0000-C000-000000000046")]
    public interface Inspectors : InspectorsEvents_Event
    {
    }

    [ComImport, Guid("00063003-0000-0000-C000-000000000046")]
    public interface _Explorer
    {
        MAPIFolder CurrentFolder { get; }
        dynamic ActiveInlineResponse { get; }
        void Activate();
    }

    public delegate void ExplorerEvents_10_InlineResponseEventHandler(object Item);
    public delegate void ExplorerEvents_10_InlineResponseCloseEventHandler();

    public interface ExplorerEvents_10_Event
    {
        event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;
    }

    [ComImport, Guid("00063003-0000-0000-C000-000000000046")]
    public interface Explorer : _Explorer, ExplorerEvents_10_Event
    {
    }
}
