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
        private readonly OutlookApplication application;
        private readonly OutlookRecipients recipients = new OutlookRecipients();
        private readonly OutlookAttachments attachments;
        private readonly OutlookUserProperties userProperties = new OutlookUserProperties();
        private string body = "";
        private string htmlBody = "<html><body></body></html>";

        internal OutlookMailItem(OutlookApplication application)
        {
            this.application = application;
            attachments = new OutlookAttachments(application);
        }

        /// <summary>The folder holding the item; null until it is saved.</summary>
        internal OutlookFolder Folder { get; set; }

        /// <summary>The folder holding the item; Drafts for a new item.</summary>
        public object Parent => Folder ?? application.Drafts;

        public string Subject { get; set; }

        public string Body => body;

        public string HTMLBody
        {
            get => htmlBody;
            set
            {
                htmlBody = value ?? "";
                string text = Regex.Replace(htmlBody, "<(head|style|script)[^>]*>.*?</\\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                text = Regex.Replace(text, "<br[^>]*>|</p>|</div>", "\r\n", RegexOptions.IgnoreCase);
                body = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            }
        }

        public OlBodyFormat BodyFormat => OlBodyFormat.olFormatHTML;

        public OlSensitivity Sensitivity => OlSensitivity.olNormal;

        public Recipients Recipients => recipients;

        public Attachments Attachments => attachments;

        public UserProperties UserProperties => userProperties;

        public Inspector GetInspector => application.InspectorFor(this);

        public Account SendUsingAccount => null;

        /// <summary>Raises Write; unless cancelled a new item is saved into Drafts.</summary>
        public void Save()
        {
            bool cancel = false;
            Write?.Invoke(ref cancel);
            if (cancel) return;

            if (Folder == null) application.Drafts.ItemList.Add(this);
        }

        /// <summary>Raises Close; unless cancelled the item's inspector window closes.</summary>
        public void Close()
        {
            bool cancel = false;
            close?.Invoke(ref cancel);
            if (cancel) return;

            application.InspectorFor(this).CloseWindow();
        }

        /// <summary>
        /// Raises the application's ItemSend; unless cancelled the item is sent: its window or inline
        /// response closes and it moves into Sent Items.
        /// </summary>
        public void Send()
        {
            if (application.RaiseItemSend(this)) return;

            application.InspectorFor(this).CloseWindow();
            if (application.Explorer.ActiveInlineResponse == this) application.Explorer.CloseInlineResponse();
            application.SentItems.ItemList.Add(this);
        }

        public object Move(MAPIFolder DestFldr)
        {
            ((OutlookFolder)DestFldr).ItemList.Add(this);
            return this;
        }

        public event ItemEvents_10_WriteEventHandler Write;

        private ItemEvents_10_CloseEventHandler close;

        event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close { add { close += value; } remove { close -= value; } }
    }

    public class OutlookAttachment : Attachment
    {
        private readonly OutlookAttachments collection;

        internal OutlookAttachment(OutlookAttachments collection, string storedFile, string displayName)
        {
            this.collection = collection;
            StoredFile = storedFile;
            DisplayName = displayName;
        }

        /// <summary>The attachment's copy in the application's temp folder.</summary>
        internal string StoredFile { get; }

        public string DisplayName { get; }

        public string FileName => Path.GetFileName(StoredFile);

        public int Index => collection.IndexOf(this) + 1;

        public int Size => (int)new FileInfo(StoredFile).Length;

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
        private readonly OutlookApplication application;
        private readonly List<OutlookAttachment> attachments = new List<OutlookAttachment>();

        internal OutlookAttachments(OutlookApplication application)
        {
            this.application = application;
        }

        internal int IndexOf(OutlookAttachment attachment)
        {
            return attachments.IndexOf(attachment);
        }

        public int Count => attachments.Count;

        public Attachment this[object Index] => attachments[Convert.ToInt32(Index) - 1];

        /// <summary>
        /// Attaches a copy of the file at Source, kept in the application's temp folder. The display
        /// name is the file name unless given.
        /// </summary>
        public Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName)
        {
            if (!(Source is string path)) throw new NotImplementedException();
            string folder = System.IO.Path.Combine(application.TempFolder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string stored = System.IO.Path.Combine(folder, System.IO.Path.GetFileName(path));
            File.Copy(path, stored);
            var attachment = new OutlookAttachment(this, stored, DisplayName as string ?? System.IO.Path.GetFileName(path));
            attachments.Add(attachment);
            return attachment;
        }

        public void Remove(int Index)
        {
            OutlookAttachment attachment = attachments[Index - 1];
            attachments.RemoveAt(Index - 1);
            File.Delete(attachment.StoredFile);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return attachments.ToList().GetEnumerator();
        }
    }
}
