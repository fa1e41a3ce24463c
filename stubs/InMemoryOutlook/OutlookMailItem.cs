// Stand-in for Outlook itself (the host program the add-in runs in): an in-memory mail item with its
// recipients, attachments (files in the application's temp folder) and user properties. Save raises
// Write and puts a new item into Drafts, Close raises Close, Send raises the application's ItemSend
// and, unless cancelled, moves the item into Sent Items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook;

namespace InMemoryOutlook
{
    public class OutlookMailItem : MailItem
    {
        /// <summary>The date Outlook reports for a mail that has not been sent.</summary>
        private static readonly DateTime None = new DateTime(4501, 1, 1);

        private readonly OutlookApplication application;
        private readonly OutlookRecipients recipients;
        private readonly OutlookAttachments attachments;
        private readonly OutlookUserProperties userProperties;
        private string subject;
        private string body = "";
        private string htmlBody = "<html><body></body></html>";
        private OlBodyFormat bodyFormat = OlBodyFormat.olFormatHTML;
        private OlSensitivity sensitivity = OlSensitivity.olNormal;
        private OlImportance importance = OlImportance.olImportanceNormal;

        internal OutlookMailItem(OutlookApplication application)
        {
            this.application = application;
            recipients = new OutlookRecipients(this);
            attachments = new OutlookAttachments(this);
            userProperties = new OutlookUserProperties(this);
            CreationTime = LastModificationTime = DateTime.Now;
        }

        /// <summary>The folder holding the item; null until it is saved.</summary>
        internal OutlookFolder Folder { get; set; }

        internal void Changed()
        {
            Saved = false;
        }

        public Application Application => application;

        /// <summary>The folder holding the item; Drafts for a new item.</summary>
        public object Parent => Folder ?? application.Drafts;

        public NameSpace Session => application.Session;

        public string EntryID { get; private set; } = "";

        public string MessageClass { get; set; } = "IPM.Note";

        public string Subject
        {
            get => subject;
            set { subject = value; Changed(); }
        }

        public string Body
        {
            get => body;
            set
            {
                body = value ?? "";
                htmlBody = "<html><body>" + WebUtility.HtmlEncode(body).Replace("\r\n", "\n").Replace("\n", "<br>") + "</body></html>";
                Changed();
            }
        }

        public string HTMLBody
        {
            get => htmlBody;
            set
            {
                htmlBody = value ?? "";
                string text = Regex.Replace(htmlBody, "<(head|style|script)[^>]*>.*?</\\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                text = Regex.Replace(text, "<br[^>]*>|</p>|</div>", "\r\n", RegexOptions.IgnoreCase);
                body = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
                Changed();
            }
        }

        public OlBodyFormat BodyFormat
        {
            get => bodyFormat;
            set { bodyFormat = value; Changed(); }
        }

        public OlSensitivity Sensitivity
        {
            get => sensitivity;
            set { sensitivity = value; Changed(); }
        }

        public OlImportance Importance
        {
            get => importance;
            set { importance = value; Changed(); }
        }

        public string To
        {
            get => Names(OlMailRecipientType.olTo);
            set => SetNames(OlMailRecipientType.olTo, value);
        }

        public string CC
        {
            get => Names(OlMailRecipientType.olCC);
            set => SetNames(OlMailRecipientType.olCC, value);
        }

        public string BCC
        {
            get => Names(OlMailRecipientType.olBCC);
            set => SetNames(OlMailRecipientType.olBCC, value);
        }

        public Recipients Recipients => recipients;

        public Attachments Attachments => attachments;

        public UserProperties UserProperties => userProperties;

        public PropertyAccessor PropertyAccessor => throw new NotImplementedException();

        public Inspector GetInspector => application.InspectorFor(this);

        public Account SendUsingAccount { get; set; }

        public AddressEntry Sender { get; set; }

        public string SenderEmailAddress => Sender?.Address ?? "";

        public string SenderEmailType => Sender?.Type ?? "";

        public string SenderName => Sender?.Name ?? "";

        public bool Sent { get; private set; }

        public bool Saved { get; private set; }

        public bool UnRead { get; set; }

        public int Size => (subject ?? "").Length + body.Length + htmlBody.Length + attachments.Cast<Attachment>().Sum(attachment => attachment.Size);

        public DateTime CreationTime { get; }

        public DateTime LastModificationTime { get; private set; }

        public DateTime ReceivedTime { get; private set; } = None;

        public DateTime SentOn { get; private set; } = None;

        /// <summary>Raises Write; unless cancelled the item is saved, a new one into Drafts.</summary>
        public void Save()
        {
            bool cancel = false;
            Write?.Invoke(ref cancel);
            if (cancel) return;

            if (EntryID.Length == 0) EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            LastModificationTime = DateTime.Now;
            Saved = true;
            if (Folder == null) application.Drafts.ItemList.Add(this);
        }

        /// <summary>Raises Close; unless cancelled the item's inspector window closes (saving first with olSave).</summary>
        public void Close(OlInspectorClose SaveMode)
        {
            bool cancel = false;
            close?.Invoke(ref cancel);
            if (cancel) return;

            if (SaveMode == OlInspectorClose.olSave) Save();
            application.InspectorFor(this).CloseWindow();
        }

        /// <summary>
        /// Raises the item's Send and the application's ItemSend; unless cancelled the item is sent by
        /// the current user: its window or inline response closes and it moves into Sent Items.
        /// </summary>
        public void Send()
        {
            bool cancel = false;
            send?.Invoke(ref cancel);
            if (cancel || application.RaiseItemSend(this)) return;

            Sent = true;
            Sender = application.Session.CurrentUser.AddressEntry;
            SentOn = ReceivedTime = LastModificationTime = DateTime.Now;
            if (EntryID.Length == 0) EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            Saved = true;
            application.InspectorFor(this).CloseWindow();
            if (application.Explorer.ActiveInlineResponse == this) application.Explorer.CloseInlineResponse();
            MoveTo(application.SentItems);
        }

        public void Display(object Modal)
        {
            application.Open(this);
        }

        public object Move(MAPIFolder DestFldr)
        {
            MoveTo((OutlookFolder)DestFldr);
            return this;
        }

        public void Delete()
        {
            Folder?.ItemList.Remove(this);
        }

        public object Copy()
        {
            throw new NotImplementedException();
        }

        public MailItem Reply()
        {
            throw new NotImplementedException();
        }

        public MailItem ReplyAll()
        {
            throw new NotImplementedException();
        }

        public MailItem Forward()
        {
            throw new NotImplementedException();
        }

        private void MoveTo(OutlookFolder folder)
        {
            Folder?.ItemList.Remove(this);
            folder.ItemList.Add(this);
        }

        private string Names(OlMailRecipientType type)
        {
            return string.Join("; ", recipients.OfType(type).Select(recipient => recipient.Name));
        }

        private void SetNames(OlMailRecipientType type, string names)
        {
            foreach (OutlookRecipient recipient in recipients.OfType(type).ToList())
            {
                recipient.Delete();
            }
            foreach (string name in (names ?? "").Split(';').Select(name => name.Trim()).Where(name => name.Length > 0))
            {
                recipients.Add(name).Type = (int)type;
            }
        }

        public event ItemEvents_10_OpenEventHandler Open;
        public event ItemEvents_10_WriteEventHandler Write;
        public event ItemEvents_10_ReadEventHandler Read;
        public event ItemEvents_10_PropertyChangeEventHandler PropertyChange;
        public event ItemEvents_10_CustomPropertyChangeEventHandler CustomPropertyChange;
        public event ItemEvents_10_AttachmentAddEventHandler AttachmentAdd;
        public event ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemove;
        public event ItemEvents_10_BeforeDeleteEventHandler BeforeDelete;
        public event ItemEvents_10_UnloadEventHandler Unload;

        private ItemEvents_10_CloseEventHandler close;
        private ItemEvents_10_SendEventHandler send;
        private ItemEvents_10_ReplyEventHandler reply;
        private ItemEvents_10_ReplyAllEventHandler replyAll;
        private ItemEvents_10_ForwardEventHandler forward;

        event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close { add { close += value; } remove { close -= value; } }
        event ItemEvents_10_SendEventHandler ItemEvents_10_Event.Send { add { send += value; } remove { send -= value; } }
        event ItemEvents_10_ReplyEventHandler ItemEvents_10_Event.Reply { add { reply += value; } remove { reply -= value; } }
        event ItemEvents_10_ReplyAllEventHandler ItemEvents_10_Event.ReplyAll { add { replyAll += value; } remove { replyAll -= value; } }
        event ItemEvents_10_ForwardEventHandler ItemEvents_10_Event.Forward { add { forward += value; } remove { forward -= value; } }
    }

    public class OutlookAttachment : Attachment
    {
        private readonly OutlookAttachments collection;

        internal OutlookAttachment(OutlookAttachments collection, string storedFile, OlAttachmentType type, int position, string displayName)
        {
            this.collection = collection;
            StoredFile = storedFile;
            Type = type;
            Position = position;
            DisplayName = displayName;
        }

        /// <summary>The attachment's copy in the application's temp folder.</summary>
        internal string StoredFile { get; }

        public Application Application => collection.Application;

        public object Parent => collection.Parent;

        public string DisplayName { get; set; }

        public string FileName => Path.GetFileName(StoredFile);

        /// <summary>The path of a linked (by reference) file; empty for a file attached by value.</summary>
        public string PathName => Type == OlAttachmentType.olByReference ? StoredFile : "";

        public int Index => collection.IndexOf(this) + 1;

        public int Position { get; set; }

        public OlAttachmentType Type { get; }

        public int Size => (int)new FileInfo(StoredFile).Length;

        public PropertyAccessor PropertyAccessor => throw new NotImplementedException();

        public void Delete()
        {
            collection.Remove(Index);
        }

        public void SaveAsFile(string Path)
        {
            File.Copy(StoredFile, Path, true);
        }
    }

    public class OutlookAttachments : Attachments
    {
        private readonly OutlookMailItem mail;
        private readonly List<OutlookAttachment> attachments = new List<OutlookAttachment>();

        internal OutlookAttachments(OutlookMailItem mail)
        {
            this.mail = mail;
        }

        internal int IndexOf(OutlookAttachment attachment)
        {
            return attachments.IndexOf(attachment);
        }

        public Application Application => mail.Application;

        public object Parent => mail;

        public int Count => attachments.Count;

        public Attachment this[object Index] => attachments[Convert.ToInt32(Index) - 1];

        /// <summary>
        /// Attaches the file at Source: by value a copy in the application's temp folder, by
        /// reference a link to the file itself. The display name is the file name unless given.
        /// </summary>
        public Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName)
        {
            if (!(Source is string path)) throw new NotImplementedException();
            OlAttachmentType type = Type is OlAttachmentType given ? given : OlAttachmentType.olByValue;
            string stored = path;
            if (type != OlAttachmentType.olByReference)
            {
                string folder = System.IO.Path.Combine(((OutlookApplication)mail.Application).TempFolder, Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                stored = System.IO.Path.Combine(folder, System.IO.Path.GetFileName(path));
                File.Copy(path, stored);
            }
            var attachment = new OutlookAttachment(this, stored, type, Position is int position ? position : attachments.Count + 1,
                DisplayName as string ?? System.IO.Path.GetFileName(path));
            attachments.Add(attachment);
            mail.Changed();
            return attachment;
        }

        public void Remove(int Index)
        {
            OutlookAttachment attachment = attachments[Index - 1];
            attachments.RemoveAt(Index - 1);
            if (attachment.Type != OlAttachmentType.olByReference) File.Delete(attachment.StoredFile);
            mail.Changed();
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return attachments.ToList().GetEnumerator();
        }
    }
}
