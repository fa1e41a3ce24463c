// Stand-in for the Outlook object model's primary interop assembly (Microsoft.Office.Interop.Outlook):
// mail, appointment and contact items, recipients, attachments, user properties, accounts and
// address book entries, declared as in the interop assembly (see Application.cs).
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void ItemEvents_10_OpenEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_CloseEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_SendEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_WriteEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_ReadEventHandler();
    public delegate void ItemEvents_10_ReplyEventHandler(object Response, ref bool Cancel);
    public delegate void ItemEvents_10_ReplyAllEventHandler(object Response, ref bool Cancel);
    public delegate void ItemEvents_10_ForwardEventHandler(object Forward, ref bool Cancel);
    public delegate void ItemEvents_10_PropertyChangeEventHandler(string Name);
    public delegate void ItemEvents_10_CustomPropertyChangeEventHandler(string Name);
    public delegate void ItemEvents_10_AttachmentAddEventHandler(Attachment Attachment);
    public delegate void ItemEvents_10_AttachmentRemoveEventHandler(Attachment Attachment);
    public delegate void ItemEvents_10_BeforeDeleteEventHandler(object Item, ref bool Cancel);
    public delegate void ItemEvents_10_UnloadEventHandler();

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_OpenEventHandler Open;
        event ItemEvents_10_CloseEventHandler Close;
        event ItemEvents_10_SendEventHandler Send;
        event ItemEvents_10_WriteEventHandler Write;
        event ItemEvents_10_ReadEventHandler Read;
        event ItemEvents_10_ReplyEventHandler Reply;
        event ItemEvents_10_ReplyAllEventHandler ReplyAll;
        event ItemEvents_10_ForwardEventHandler Forward;
        event ItemEvents_10_PropertyChangeEventHandler PropertyChange;
        event ItemEvents_10_CustomPropertyChangeEventHandler CustomPropertyChange;
        event ItemEvents_10_AttachmentAddEventHandler AttachmentAdd;
        event ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemove;
        event ItemEvents_10_BeforeDeleteEventHandler BeforeDelete;
        event ItemEvents_10_UnloadEventHandler Unload;
    }

    [ComImport, Guid("00063034-0000-0000-C000-000000000046")]
    public interface _MailItem
    {
        Application Application { get; }
        dynamic Parent { get; }
        NameSpace Session { get; }
        string EntryID { get; }
        string MessageClass { get; set; }
        string Subject { get; set; }
        string Body { get; set; }
        string HTMLBody { get; set; }
        OlBodyFormat BodyFormat { get; set; }
        OlSensitivity Sensitivity { get; set; }
        OlImportance Importance { get; set; }
        string To { get; set; }
        string CC { get; set; }
        string BCC { get; set; }
        Recipients Recipients { get; }
        Attachments Attachments { get; }
        UserProperties UserProperties { get; }
        PropertyAccessor PropertyAccessor { get; }
        Inspector GetInspector { get; }
        Account SendUsingAccount { get; set; }
        AddressEntry Sender { get; set; }
        string SenderEmailAddress { get; }
        string SenderEmailType { get; }
        string SenderName { get; }
        bool Sent { get; }
        bool Saved { get; }
        bool UnRead { get; set; }
        int Size { get; }
        DateTime CreationTime { get; }
        DateTime LastModificationTime { get; }
        DateTime ReceivedTime { get; }
        DateTime SentOn { get; }
        void Close(OlInspectorClose SaveMode);
        dynamic Copy();
        void Delete();
        void Display([Optional] object Modal);
        dynamic Move(MAPIFolder DestFldr);
        void Save();
        void Send();
        MailItem Reply();
        MailItem ReplyAll();
        MailItem Forward();
    }

    [ComImport, Guid("00063034-0000-0000-C000-000000000046")]
    public interface MailItem : _MailItem, ItemEvents_10_Event
    {
    }

    [ComImport, Guid("00063033-0000-0000-C000-000000000046")]
    public interface _AppointmentItem
    {
        Application Application { get; }
        dynamic Parent { get; }
        string EntryID { get; }
        string Subject { get; set; }
        string Body { get; set; }
        string Location { get; set; }
        DateTime Start { get; set; }
        DateTime End { get; set; }
        Recipients Recipients { get; }
        Attachments Attachments { get; }
        UserProperties UserProperties { get; }
        Inspector GetInspector { get; }
        void Close(OlInspectorClose SaveMode);
        void Delete();
        void Display([Optional] object Modal);
        void Save();
        void Send();
    }

    [ComImport, Guid("00063033-0000-0000-C000-000000000046")]
    public interface AppointmentItem : _AppointmentItem, ItemEvents_10_Event
    {
    }

    [ComImport, Guid("00063021-0000-0000-C000-000000000046")]
    public interface _ContactItem
    {
        Application Application { get; }
        dynamic Parent { get; }
        string EntryID { get; }
        string FullName { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string CompanyName { get; set; }
        string Email1Address { get; set; }
        string MobileTelephoneNumber { get; set; }
        string BusinessTelephoneNumber { get; set; }
        void Save();
    }

    [ComImport, Guid("00063021-0000-0000-C000-000000000046")]
    public interface ContactItem : _ContactItem, ItemEvents_10_Event
    {
    }

    [ComImport, Guid("00063045-0000-0000-C000-000000000046")]
    public interface Recipient
    {
        Application Application { get; }
        dynamic Parent { get; }
        string Address { get; }
        AddressEntry AddressEntry { get; set; }
        string Name { get; }
        int Type { get; set; }
        int Index { get; }
        bool Resolved { get; }
        PropertyAccessor PropertyAccessor { get; }
        void Delete();
        bool Resolve();
    }

    [ComImport, Guid("0006303B-0000-0000-C000-000000000046")]
    public interface Recipients : IEnumerable
    {
        Application Application { get; }
        dynamic Parent { get; }
        int Count { get; }
        Recipient this[object Index] { get; }
        Recipient Add(string Name);
        void Remove(int Index);
        bool ResolveAll();
    }

    [ComImport, Guid("00063007-0000-0000-C000-000000000046")]
    public interface Attachment
    {
        Application Application { get; }
        dynamic Parent { get; }
        string DisplayName { get; set; }
        string FileName { get; }
        string PathName { get; }
        int Index { get; }
        int Position { get; set; }
        OlAttachmentType Type { get; }
        int Size { get; }
        PropertyAccessor PropertyAccessor { get; }
        void Delete();
        void SaveAsFile(string Path);
    }

    [ComImport, Guid("0006303C-0000-0000-C000-000000000046")]
    public interface Attachments : IEnumerable
    {
        Application Application { get; }
        dynamic Parent { get; }
        int Count { get; }
        Attachment this[object Index] { get; }
        Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName);
        void Remove(int Index);
    }

    [ComImport, Guid("00063042-0000-0000-C000-000000000046")]
    public interface UserProperty
    {
        Application Application { get; }
        dynamic Parent { get; }
        string Name { get; }
        OlUserPropertyType Type { get; }
        dynamic Value { get; set; }
        string Formula { get; set; }
        void Delete();
    }

    [ComImport, Guid("0006303D-0000-0000-C000-000000000046")]
    public interface UserProperties : IEnumerable
    {
        Application Application { get; }
        dynamic Parent { get; }
        int Count { get; }
        UserProperty this[object Index] { get; }
        UserProperty Add(string Name, OlUserPropertyType Type, [Optional] object AddToFolderFields, [Optional] object DisplayFormat);
        UserProperty Find(string Name, [Optional] object Custom);
        void Remove(int Index);
    }

    [ComImport, Guid("0006302D-0000-0000-C000-000000000046")]
    public interface _PropertyAccessor
    {
        Application Application { get; }
        dynamic Parent { get; }
        dynamic GetProperty(string SchemaName);
        void SetProperty(string SchemaName, object Value);
        void DeleteProperty(string SchemaName);
    }

    [ComImport, Guid("0006302D-0000-0000-C000-000000000046")]
    public interface PropertyAccessor : _PropertyAccessor
    {
    }

    [ComImport, Guid("000630C5-0000-0000-C000-000000000046")]
    public interface _Account
    {
        Application Application { get; }
        dynamic Parent { get; }
        string DisplayName { get; }
        string SmtpAddress { get; }
        string UserName { get; }
        Recipient CurrentUser { get; }
    }

    [ComImport, Guid("000630C5-0000-0000-C000-000000000046")]
    public interface Account : _Account
    {
    }

    [ComImport, Guid("000630C9-0000-0000-C000-000000000046")]
    public interface _ExchangeUser
    {
        Application Application { get; }
        dynamic Parent { get; }
        string Address { get; set; }
        string Name { get; set; }
        string PrimarySmtpAddress { get; }
        string FirstName { get; }
        string LastName { get; }
        string CompanyName { get; }
        string MobileTelephoneNumber { get; }
        string BusinessTelephoneNumber { get; }
    }

    [ComImport, Guid("000630C9-0000-0000-C000-000000000046")]
    public interface ExchangeUser : _ExchangeUser
    {
    }

    [ComImport, Guid("000630CA-0000-0000-C000-000000000046")]
    public interface _ExchangeDistributionList
    {
        Application Application { get; }
        dynamic Parent { get; }
        string Address { get; set; }
        string Name { get; set; }
        string PrimarySmtpAddress { get; }
        AddressEntries GetExchangeDistributionListMembers();
    }

    [ComImport, Guid("000630CA-0000-0000-C000-000000000046")]
    public interface ExchangeDistributionList : _ExchangeDistributionList
    {
    }

    [ComImport, Guid("0006304A-0000-0000-C000-000000000046")]
    public interface AddressEntries : IEnumerable
    {
        Application Application { get; }
        dynamic Parent { get; }
        int Count { get; }
        AddressEntry this[object Index] { get; }
    }
}
