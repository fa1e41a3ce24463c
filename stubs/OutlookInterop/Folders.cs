// Stand-in for the Outlook object model's primary interop assembly (Microsoft.Office.Interop.Outlook):
// folders and their items, declared as in the interop assembly (see Application.cs).
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [ComImport, Guid("00063006-0000-0000-C000-000000000046")]
    public interface MAPIFolder
    {
        dynamic Parent { get; }
        string Name { get; }
        Folders Folders { get; }
        Items Items { get; }
    }

    [ComImport, Guid("00063006-0000-0000-C000-000000000046")]
    public interface Folder : MAPIFolder
    {
    }

    [ComImport, Guid("00063040-0000-0000-C000-000000000046")]
    public interface _Folders : IEnumerable
    {
        MAPIFolder Add(string Name, [Optional] object Type);
    }

    [ComImport, Guid("00063040-0000-0000-C000-000000000046")]
    public interface Folders : _Folders
    {
    }

    public delegate void ItemsEvents_ItemAddEventHandler(object Item);

    public interface ItemsEvents_Event
    {
        event ItemsEvents_ItemAddEventHandler ItemAdd;
    }

    /// <summary>
    /// Only the ItemAdd event is declared in this stub; Outlook's Items also has Count, Find,
    /// Restrict and an indexer.
    /// </summary>
    [ComImport, Guid("00063041-0000-0000-C000-000000000046")]
    public interface Items : ItemsEvents_Event
    {
    }
}
