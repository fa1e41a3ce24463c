// Stand-in for Outlook itself (the host program the add-in runs in): the folders of the mailbox
// (Inbox, Drafts, Sent Items, ... and folders added below them) and their items, which raise ItemAdd
// and ItemRemove.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;

namespace InMemoryOutlook
{
    public class OutlookFolder : Folder
    {
        private readonly OutlookApplication application;

        internal OutlookFolder(OutlookApplication application, OutlookFolders collection, string name)
        {
            this.application = application;
            Collection = collection;
            Name = name;
            SubFolders = new OutlookFolders(application, this);
            ItemList = new OutlookItems(this);
        }

        internal OutlookFolders Collection { get; private set; }

        internal OutlookFolders SubFolders { get; }

        internal OutlookItems ItemList { get; }

        public Application Application => application;

        /// <summary>The folder above; the session for a store's top folder.</summary>
        public object Parent => Collection.Parent;

        public NameSpace Session => application.Session;

        public string Name { get; set; }

        public string EntryID { get; } = Guid.NewGuid().ToString("N").ToUpperInvariant();

        public string FolderPath => Parent is OutlookFolder parent ? parent.FolderPath + "\\" + Name : "\\\\" + Name;

        public OlItemType DefaultItemType => OlItemType.olMailItem;

        public Folders Folders => SubFolders;

        public Items Items => ItemList;

        public void Delete()
        {
            Collection.Remove(Collection.IndexOf(this) + 1);
        }

        public void Display()
        {
            application.Explorer.CurrentFolder = this;
        }

        public void MoveTo(MAPIFolder DestinationFolder)
        {
            Collection.Remove(Collection.IndexOf(this) + 1);
            Collection = ((OutlookFolder)DestinationFolder).SubFolders;
            Collection.Insert(this);
        }
    }

    public class OutlookFolders : Folders
    {
        private readonly OutlookApplication application;
        private readonly List<OutlookFolder> folders = new List<OutlookFolder>();

        /// <param name="parent">The folder holding these folders, or the session for the stores.</param>
        internal OutlookFolders(OutlookApplication application, object parent)
        {
            this.application = application;
            Parent = parent;
        }

        internal OutlookFolder Create(string name)
        {
            var folder = new OutlookFolder(application, this, name);
            folders.Add(folder);
            return folder;
        }

        internal void Insert(OutlookFolder folder)
        {
            folders.Add(folder);
        }

        internal int IndexOf(OutlookFolder folder)
        {
            return folders.IndexOf(folder);
        }

        /// <summary>The mail items in these folders and all folders below them.</summary>
        internal IEnumerable<OutlookMailItem> AllItems()
        {
            return folders.SelectMany(folder => folder.ItemList.Cast<OutlookMailItem>().Concat(folder.SubFolders.AllItems()));
        }

        public Application Application => application;

        public object Parent { get; }

        public int Count => folders.Count;

        public MAPIFolder this[object Index] => Index is string name
            ? folders.FirstOrDefault(folder => folder.Name == name)
            : folders[Convert.ToInt32(Index) - 1];

        public MAPIFolder Add(string Name, object Type)
        {
            return Create(Name);
        }

        public void Remove(int Index)
        {
            folders.RemoveAt(Index - 1);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return folders.ToList().GetEnumerator();
        }
    }

    public class OutlookItems : Items
    {
        private readonly OutlookFolder folder;
        private readonly List<OutlookMailItem> items = new List<OutlookMailItem>();
        private int cursor;

        internal OutlookItems(OutlookFolder folder)
        {
            this.folder = folder;
        }

        /// <summary>Puts the item into the folder: raises ItemAdd with it.</summary>
        internal void Add(OutlookMailItem item)
        {
            item.Folder = folder;
            items.Add(item);
            ItemAdd?.Invoke(item);
        }

        /// <summary>Takes the item out of the folder: raises ItemRemove.</summary>
        internal void Remove(OutlookMailItem item)
        {
            if (!items.Remove(item)) return;
            item.Folder = null;
            ItemRemove?.Invoke();
        }

        public Application Application => folder.Application;

        public object Parent => folder;

        public int Count => items.Count;

        public object this[object Index] => items[Convert.ToInt32(Index) - 1];

        public object Add(object Type)
        {
            throw new NotImplementedException();
        }

        public object GetFirst()
        {
            cursor = 0;
            return GetNext();
        }

        public object GetNext()
        {
            return cursor < items.Count ? items[cursor++] : null;
        }

        public void Remove(int Index)
        {
            Remove(items[Index - 1]);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return items.ToList().GetEnumerator();
        }

        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        public event ItemsEvents_ItemChangeEventHandler ItemChange;
        public event ItemsEvents_ItemRemoveEventHandler ItemRemove;
    }
}
