// Stand-in for Outlook itself (the host program the add-in runs in): an in-memory Outlook application
// with its session, current user, folders (Inbox, Drafts, Sent Items, ...), inspectors and explorer.
// It holds everything in memory (attachments as files in a temp folder) and raises the events the
// add-in hooks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Outlook;

namespace InMemoryOutlook
{
    public class OutlookApplication : Application
    {
        private readonly OutlookNameSpace session;
        private readonly OutlookInspectors inspectors;
        private readonly OutlookExplorer explorer;
        private OutlookInspector activeInspector;

        public OutlookApplication(string userAddress, string userName)
        {
            TempFolder = Path.Combine(Path.GetTempPath(), "InMemoryOutlook", Guid.NewGuid().ToString("N"));
            session = new OutlookNameSpace(this, userAddress, userName);
            inspectors = new OutlookInspectors(this);
            explorer = new OutlookExplorer(this, session.Inbox);
        }

        /// <summary>Where attachments are kept, a file per attachment.</summary>
        internal string TempFolder { get; }

        public OutlookFolder Drafts => session.Drafts;

        public OutlookFolder SentItems => session.SentItems;

        public OutlookExplorer Explorer => explorer;

        /// <summary>A new mail item, as CreateItem(olMailItem).</summary>
        public OutlookMailItem NewMail()
        {
            return new OutlookMailItem(this);
        }

        /// <summary>
        /// Opens the mail in an inspector window: a new window raises NewInspector; the window becomes
        /// the active inspector.
        /// </summary>
        public OutlookInspector Open(OutlookMailItem mail)
        {
            OutlookInspector inspector = InspectorFor(mail);
            if (!inspectors.Contains(inspector))
            {
                inspectors.Open(inspector);
            }
            inspector.Activate();
            return inspector;
        }

        /// <summary>The mail's open inspector, else a new one that is not shown yet.</summary>
        internal OutlookInspector InspectorFor(OutlookMailItem mail)
        {
            return inspectors.For(mail) ?? new OutlookInspector(this, mail);
        }

        internal void Activated(OutlookInspector inspector)
        {
            activeInspector = inspector;
        }

        internal void Closed(OutlookInspector inspector)
        {
            inspectors.Close(inspector);
            if (activeInspector == inspector)
            {
                activeInspector = inspectors.LastOrDefault();
            }
        }

        /// <summary>Raises ItemSend; true when a handler cancelled the send.</summary>
        internal bool RaiseItemSend(object item)
        {
            bool cancel = false;
            ItemSend?.Invoke(item, ref cancel);
            return cancel;
        }

        public Application Application => this;

        public object Parent => null;

        public NameSpace Session => session;

        public string Name => "Outlook";

        public string Version => "16.0.0.0";

        public Explorers Explorers => throw new NotImplementedException();

        public Inspectors Inspectors => inspectors;

        public Explorer ActiveExplorer()
        {
            return explorer;
        }

        public Inspector ActiveInspector()
        {
            return activeInspector;
        }

        public object CreateItem(OlItemType ItemType)
        {
            if (ItemType != OlItemType.olMailItem) throw new NotImplementedException();
            return NewMail();
        }

        public NameSpace GetNamespace(string Type)
        {
            return session;
        }

        public void Quit()
        {
            quit?.Invoke();
        }

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;

        public event ApplicationEvents_11_NewMailExEventHandler NewMailEx;

        public event ApplicationEvents_11_StartupEventHandler Startup;

        private ApplicationEvents_11_QuitEventHandler quit;

        event ApplicationEvents_11_QuitEventHandler ApplicationEvents_11_Event.Quit
        {
            add { quit += value; }
            remove { quit -= value; }
        }
    }

    public class OutlookNameSpace : NameSpace
    {
        private readonly OutlookApplication application;
        private readonly OutlookFolders folders;
        private readonly OutlookRecipient currentUser;
        private readonly Dictionary<OlDefaultFolders, OutlookFolder> defaultFolders = new Dictionary<OlDefaultFolders, OutlookFolder>();

        internal OutlookNameSpace(OutlookApplication application, string userAddress, string userName)
        {
            this.application = application;
            currentUser = new OutlookRecipient(application, this, new OutlookAddressEntry(userAddress, userName));
            folders = new OutlookFolders(application, this);
            OutlookFolder store = folders.Create(userAddress);
            defaultFolders[OlDefaultFolders.olFolderInbox] = store.SubFolders.Create("Inbox");
            defaultFolders[OlDefaultFolders.olFolderDrafts] = store.SubFolders.Create("Drafts");
            defaultFolders[OlDefaultFolders.olFolderSentMail] = store.SubFolders.Create("Sent Items");
            defaultFolders[OlDefaultFolders.olFolderOutbox] = store.SubFolders.Create("Outbox");
            defaultFolders[OlDefaultFolders.olFolderDeletedItems] = store.SubFolders.Create("Deleted Items");
        }

        internal OutlookFolder Inbox => defaultFolders[OlDefaultFolders.olFolderInbox];

        internal OutlookFolder Drafts => defaultFolders[OlDefaultFolders.olFolderDrafts];

        internal OutlookFolder SentItems => defaultFolders[OlDefaultFolders.olFolderSentMail];

        public Application Application => application;

        public object Parent => application;

        public string Type => "MAPI";

        public Recipient CurrentUser => currentUser;

        public string CurrentProfileName => "Outlook";

        public Folders Folders => folders;

        public Recipient CreateRecipient(string RecipientName)
        {
            return new OutlookRecipient(application, this, new OutlookAddressEntry(RecipientName, RecipientName));
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            if (!defaultFolders.TryGetValue(FolderType, out OutlookFolder folder)) throw new NotImplementedException();
            return folder;
        }

        public object GetItemFromID(string EntryIDItem, object EntryIDStore)
        {
            return folders.AllItems().FirstOrDefault(item => item.EntryID == EntryIDItem);
        }
    }

    /// <summary>An SMTP address book entry (no Exchange user or list behind it).</summary>
    public class OutlookAddressEntry : AddressEntry
    {
        internal OutlookAddressEntry(string address, string name)
        {
            Address = address;
            Name = name;
        }

        public string Address { get; set; }

        public string Name { get; set; }

        public string Type { get; set; } = "SMTP";

        public AddressEntries Members => null;

        public OlAddressEntryUserType AddressEntryUserType => OlAddressEntryUserType.olSmtpAddressEntry;

        public PropertyAccessor PropertyAccessor => throw new NotImplementedException();

        public ContactItem GetContact()
        {
            return null;
        }

        public ExchangeUser GetExchangeUser()
        {
            return null;
        }

        public ExchangeDistributionList GetExchangeDistributionList()
        {
            return null;
        }
    }

    public class OutlookRecipient : Recipient
    {
        private readonly OutlookApplication application;

        internal OutlookRecipient(OutlookApplication application, object parent, OutlookAddressEntry addressEntry)
        {
            this.application = application;
            Parent = parent;
            AddressEntry = addressEntry;
        }

        internal OutlookRecipients Collection { get; set; }

        public Application Application => application;

        public object Parent { get; }

        public string Address => AddressEntry?.Address;

        public AddressEntry AddressEntry { get; set; }

        public string Name => AddressEntry?.Name;

        /// <summary>OlMailRecipientType: 1 To, 2 CC, 3 BCC.</summary>
        public int Type { get; set; } = (int)OlMailRecipientType.olTo;

        public int Index => Collection == null ? 0 : Collection.IndexOf(this) + 1;

        public bool Resolved => Address != null && Address.Contains("@");

        public PropertyAccessor PropertyAccessor => throw new NotImplementedException();

        public void Delete()
        {
            Collection?.Remove(Index);
        }

        public bool Resolve()
        {
            return Resolved;
        }
    }

    public class OutlookRecipients : Recipients
    {
        private readonly OutlookMailItem mail;
        private readonly List<OutlookRecipient> recipients = new List<OutlookRecipient>();

        internal OutlookRecipients(OutlookMailItem mail)
        {
            this.mail = mail;
        }

        internal int IndexOf(OutlookRecipient recipient)
        {
            return recipients.IndexOf(recipient);
        }

        internal IEnumerable<OutlookRecipient> OfType(OlMailRecipientType type)
        {
            return recipients.Where(recipient => recipient.Type == (int)type);
        }

        public Application Application => mail.Application;

        public object Parent => mail;

        public int Count => recipients.Count;

        public Recipient this[object Index] => Index is string name
            ? recipients.FirstOrDefault(recipient => recipient.Name == name)
            : recipients[Convert.ToInt32(Index) - 1];

        public Recipient Add(string Name)
        {
            var recipient = new OutlookRecipient((OutlookApplication)mail.Application, mail, new OutlookAddressEntry(Name, Name))
            {
                Collection = this
            };
            recipients.Add(recipient);
            mail.Changed();
            return recipient;
        }

        public void Remove(int Index)
        {
            recipients[Index - 1].Collection = null;
            recipients.RemoveAt(Index - 1);
            mail.Changed();
        }

        public bool ResolveAll()
        {
            return recipients.All(recipient => recipient.Resolve());
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return recipients.ToList().GetEnumerator();
        }
    }
}
