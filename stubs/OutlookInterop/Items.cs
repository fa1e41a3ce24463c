// Stand-in for the Outlook object model's primary interop assembly (Microsoft.Office.Interop.Outlook):
// mail, appointment and contact items, recipients, attachments, user properties, accounts and
// address book entries, declared as in the interop assembly (see Application.cs).
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void ItemEvents_10_CloseEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_WriteEventHandler(ref bool Cancel);

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_CloseEventHandler Close;
        event ItemEvents_10_WriteEventHandler Write;
    }

    [ComImport, Guid("00063034-0000-0000-C000-000000000046")]
    public interface _MailItem
    {
        dynamic Parent { get; }
        string Subject { get; set; }
        /// <summary>
        /// Body is read-only in this stub, as are BodyFormat and Sensitivity below; Outlook's
        /// MailItem lets all three be set as well.
        /// </summary>
        string Body { get; }
        string HTMLBody { get; set; }
        OlBodyFormat BodyFormat { get; }
        OlSensitivity Sensitivity { get; }
        Recipients Recipients { get; }
        Attachments Attachments { get; }
        UserProperties UserProperties { get; }
        Inspector GetInspector { get; }
        Account SendUsingAccount { get; }
        dynamic Move(MAPIFolder DestFldr);
        void Save();
        void Send();
    }

    [ComImport, Guid("00063034-0000-0000-C000-000000000046")]
    public interface MailItem : _MailItem, ItemEvents_10_Event
    {
    }

    [ComImport, Guid("00063033-0000-0000-C000-000000000046")]
    public interface _AppointmentItem
    {
        Attachments Attachments { get; }
    }

    [ComImport, Guid("00063033-0000-0000-C000-000000000046")]
    public interface AppointmentItem : _AppointmentItem
    {
    }

    /// <summary>
    /// No members in this stub, unlike Outlook's ContactItem, which exposes the contact's names,
    /// addresses and phone numbers.
    /// </summary>
    [ComImport, Guid("00063021-0000-0000-C000-000000000046")]
    public interface ContactItem
    {
    }

    [ComImport, Guid("00063045-0000-0000-C000-000000000046")]
    public interface Recipient
    {
        string Address { get; }
        AddressEntry AddressEntry { get; }
        string Name { get; }
        /// <summary>
        /// Type is read-only in this stub; Outlook also lets a recipient's type be set.
        /// </summary>
        int Type { get; }
        void Delete();
    }

    [ComImport, Guid("0006303B-0000-0000-C000-000000000046")]
    public interface Recipients : IEnumerable
    {
        int Count { get; }
        Recipient Add(string Name);
    }

    [ComImport, Guid("00063007-0000-0000-C000-000000000046")]
    public interface Attachment
    {
        string DisplayName { get; }
        string FileName { get; }
        int Index { get; }
        int Size { get; }
        void Delete();
        void SaveAsFile(string Path);
    }

    [ComImport, Guid("0006303C-0000-0000-C000-000000000046")]
    public interface Attachments : IEnumerable
    {
        int Count { get; }
        Attachment this[object Index] { get; }
        Attachment Add(object Source, [Optional] object Type, [Optional] object Position, [Optional] object DisplayName);
        void Remove(int Index);
    }

    [ComImport, Guid("00063042-0000-0000-C000-000000000046")]
    public interface UserProperty
    {
        dynamic Value { get; set; }
        void Delete();
    }

    [ComImport, Guid("0006303D-0000-0000-C000-000000000046")]
    public interface UserProperties
    {
        UserProperty Add(string Name, OlUserPropertyType Type, [Optional] object AddToFolderFields, [Optional] object DisplayFormat);
        UserProperty Find(string Name, [Optional] object Custom);
    }

    /// <summary>
    /// Empty in this stub; Outlook's PropertyAccessor reads and writes MAPI properties through
    /// GetProperty and SetProperty.
    /// </summary>
    [ComImport, Guid("0006302D-0000-0000-C000-000000000046")]
    public interface PropertyAccessor
    {
    }

    [ComImport, Guid("000630C5-0000-0000-C000-000000000046")]
    public interface _Account
    {
        string SmtpAddress { get; }
    }

    [ComImport, Guid("000630C5-0000-0000-C000-000000000046")]
    public interface Account : _Account
    {
    }

    [ComImport, Guid("000630C9-0000-0000-C000-000000000046")]
    public interface _ExchangeUser
    {
        string PrimarySmtpAddress { get; }
    }

    [ComImport, Guid("000630C9-0000-0000-C000-000000000046")]
    public interface ExchangeUser : _ExchangeUser
    {
    }

    [ComImport, Guid("000630CA-0000-0000-C000-000000000046")]
    public interface ExchangeDistributionList
    {
    }

    [ComImport, Guid("0006304A-0000-0000-C000-000000000046")]
    public interface AddressEntries
    {
    }
}
