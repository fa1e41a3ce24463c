// Stand-in for Outlook itself (the host program the add-in runs in): an in-memory Outlook application
// with its session, current user, folders (Inbox, Drafts, Sent Items), inspectors and explorer.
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
            session = new OutlookNameSpace(userAddress, userName);
            inspectors = new OutlookInspectors();
            explorer = new OutlookExplorer(session.Inbox);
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

        public NameSpace Session => session;

        public Inspectors Inspectors => inspectors;

        public Explorer ActiveExplorer()
        {
            return explorer;
        }

        public Inspector ActiveInspector()
        {
            return activeInspector;
        }

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;
    }

    public class OutlookNameSpace : NameSpace
    {
        private readonly OutlookRecipient currentUser;
        private readonly Dictionary<OlDefaultFolders, OutlookFolder> defaultFolders = new Dictionary<OlDefaultFolders, OutlookFolder>();

        internal OutlookNameSpace(string userAddress, string userName)
        {
            currentUser = new OutlookRecipient(new OutlookAddressEntry(userAddress, userName));
            OutlookFolder store = new OutlookFolders(this).Create(userAddress);
            defaultFolders[OlDefaultFolders.olFolderInbox] = store.SubFolders.Create("Inbox");
            defaultFolders[OlDefaultFolders.olFolderDrafts] = store.SubFolders.Create("Drafts");
            defaultFolders[OlDefaultFolders.olFolderSentMail] = store.SubFolders.Create("Sent Items");
        }

        internal OutlookFolder Inbox => defaultFolders[OlDefaultFolders.olFolderInbox];

        internal OutlookFolder Drafts => defaultFolders[OlDefaultFolders.olFolderDrafts];

        internal OutlookFolder SentItems => defaultFolders[OlDefaultFolders.olFolderSentMail];

        public Recipient CurrentUser => currentUser;

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            // Only Inbox, Drafts and Sent Items exist here, and any other folder type throws.
            // Outlook returns its other default folders, such as Calendar or Contacts.
            if (!defaultFolders.TryGetValue(FolderType, out OutlookFolder folder)) throw new NotImplementedException();
            return folder;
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

        /// <summary>
        /// This throws, whereas Outlook returns a PropertyAccessor for the entry.
        /// </summary>
        public PropertyAccessor PropertyAccessor => throw new NotImplementedException();

        /// <summary>
        /// This always gives null here. Outlook returns the contact when the entry belongs to one.
        /// </summary>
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
        internal OutlookRecipient(OutlookAddressEntry addressEntry)
        {
            AddressEntry = addressEntry;
        }

        internal OutlookRecipients Collection { get; set; }

        public string Address => AddressEntry?.Address;

        public AddressEntry AddressEntry { get; }

        public string Name => AddressEntry?.Name;

        /// <summary>OlMailRecipientType: 1 To, 2 CC, 3 BCC.</summary>
        public int Type { get; } = (int)OlMailRecipientType.olTo;

        public void Delete()
        {
            Collection?.Remove(this);
        }
    }

    public class OutlookRecipients : Recipients
    {
        private readonly List<OutlookRecipient> recipients = new List<OutlookRecipient>();

        internal void Remove(OutlookRecipient recipient)
        {
            recipient.Collection = null;
            recipients.Remove(recipient);
        }

        public int Count => recipients.Count;

        /// <summary>
        /// The text is used as both address and name with no resolving. In Outlook the recipient
        /// stays unresolved until it is resolved or the mail is sent.
        /// </summary>
        public Recipient Add(string Name)
        {
            var recipient = new OutlookRecipient(new OutlookAddressEntry(Name, Name))
            {
                Collection = this
            };
            recipients.Add(recipient);
            return recipient;
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return recipients.ToList().GetEnumerator();
        }
    }
}
