// Stand-in for Outlook itself (the host program the add-in runs in): the folders of the mailbox
// (Inbox, Drafts, Sent Items and folders added below them) and their items, which raise ItemAdd.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;

namespace InMemoryOutlook
{
    public class OutlookFolder : Folder
    {
        internal OutlookFolder(OutlookFolders collection, string name)
        {
            Collection = collection;
            Name = name;
            SubFolders = new OutlookFolders(this);
            ItemList = new OutlookItems(this);
        }

        internal OutlookFolders Collection { get; }

        internal OutlookFolders SubFolders { get; }

        internal OutlookItems ItemList { get; }

        /// <summary>The folder above; the session for a store's top folder.</summary>
        public object Parent => Collection.Parent;

        public string Name { get; }

        public string FolderPath => Parent is OutlookFolder parent ? parent.FolderPath + "\\" + Name : "\\\\" + Name;

        public Folders Folders => SubFolders;

        public Items Items => ItemList;
    }

    public class OutlookFolders : Folders
    {
        private readonly List<OutlookFolder> folders = new List<OutlookFolder>();

        /// <param name="parent">The folder holding these folders, or the session for the stores.</param>
        internal OutlookFolders(object parent)
        {
            Parent = parent;
        }

        internal OutlookFolder Create(string name)
        {
            var folder = new OutlookFolder(this, name);
            folders.Add(folder);
            return folder;
        }

        internal object Parent { get; }

        public MAPIFolder Add(string Name, object Type)
        {
            return Create(Name);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return folders.ToList().GetEnumerator();
        }
    }

    public class OutlookItems : Items
    {
        private readonly OutlookFolder folder;

        internal OutlookItems(OutlookFolder folder)
        {
            this.folder = folder;
        }

        /// <summary>Puts the item into the folder: raises ItemAdd with it.</summary>
        internal void Add(OutlookMailItem item)
        {
            item.Folder = folder;
            ItemAdd?.Invoke(item);
        }

        public event ItemsEvents_ItemAddEventHandler ItemAdd;
    }
}
