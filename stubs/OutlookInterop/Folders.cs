// Stand-in for the Outlook object model's primary interop assembly (Microsoft.Office.Interop.Outlook):
// folders and their items, declared as in the interop assembly (see Application.cs).
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [ComImport, Guid("00063006-0000-0000-C000-000000000046")]
    public interface MAPIFolder
    {
        Application Application { get; }
        dynamic Parent { get; }
        NameSpace Session { get; }
        string Name { get; set; }
        string EntryID { get; }
        string FolderPath { get; }
        OlItemType DefaultItemType { get; }
        Folders Folders { get; }
        Items Items { get; }
        void Delete();
        void Display();
        void MoveTo(MAPIFolder DestinationFolder);
    }

    [ComImport, Guid("00063006-0000-0000-C000-000000000046")]
    public interface Folder : MAPIFolder
    {
    }

    [ComImport, Guid("00063040-0000-0000-C000-000000000046")]
    public interface _Folders : IEnumerable
    {
        Application Application { get; }
        dynamic Parent { get; }
        int Count { get; }
        MAPIFolder this[object Index] { get; }
        MAPIFolder Add(string Name, [Optional] object Type);
        void Remove(int Index);
    }

    [ComImport, Guid("00063040-0000-0000-C000-000000000046")]
    public interface Folders : _Folders
    {
    }

    [ComImport, Guid("00063041-0000-0000-C000-000000000046")]
    public interface _Items : IEnumerable
    {
        Application Application { get; }
        dynamic Parent { get; }
        int Count { get; }
        dynamic this[object Index] { get; }
        dynamic Add([Optional] object Type);
        dynamic GetFirst();
        dynamic GetNext();
        void Remove(int Index);
    }

    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ItemsEvents_ItemChangeEventHandler(object Item);
    public delegate void ItemsEvents_ItemRemoveEventHandler();

    public interface ItemsEvents_Event
    {
        event ItemsEvents_ItemAddEventHandler ItemAdd;
        event ItemsEvents_ItemChangeEventHandler ItemChange;
        event ItemsEvents_ItemRemoveEventHandler ItemRemove;
    }

    [ComImport, Guid("00063041-0000-0000-C000-000000000046")]
    public interface Items : _Items, ItemsEvents_Event
    {
    }
}
