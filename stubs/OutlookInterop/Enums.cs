// Stand-in for the Outlook object model's primary interop assembly (Microsoft.Office.Interop.Outlook):
// the enums the add-in uses, with Outlook's values. Compiled into the add-in like Outlook_extended.cs.
namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// A subset of Outlook's folders, with Outlook's values; the interop enum also holds others,
    /// such as olFolderConflicts and olFolderToDo, that this stub lacks.
    /// </summary>
    public enum OlDefaultFolders
    {
        olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6, olFolderCalendar = 9,
        olFolderContacts = 10, olFolderJournal = 11, olFolderNotes = 12, olFolderTasks = 13, olFolderDrafts = 16,
        olFolderJunk = 23
    }

    public enum OlUserPropertyType
    {
        olOutlookInternal = 0, olText = 1, olNumber = 3, olDateTime = 5, olYesNo = 6, olDuration = 7, olKeywords = 11,
        olPercent = 12, olCurrency = 14, olFormula = 18, olCombination = 19, olInteger = 20, olEnumeration = 21
    }

    public enum OlBodyFormat
    {
        olFormatUnspecified = 0, olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3
    }

    public enum OlSensitivity
    {
        olNormal = 0, olPersonal = 1, olPrivate = 2, olConfidential = 3
    }

    public enum OlAttachmentType
    {
        olByValue = 1, olByReference = 4, olEmbeddeditem = 5, olOLE = 6
    }

    public enum OlMailRecipientType
    {
        olOriginator = 0, olTo = 1, olCC = 2, olBCC = 3
    }

    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry = 0, olExchangeDistributionListAddressEntry = 1, olExchangePublicFolderAddressEntry = 2,
        olExchangeAgentAddressEntry = 3, olExchangeOrganizationAddressEntry = 4, olExchangeRemoteUserAddressEntry = 5,
        olOutlookContactAddressEntry = 10, olOutlookDistributionListAddressEntry = 11, olLdapAddressEntry = 20,
        olSmtpAddressEntry = 30, olOtherAddressEntry = 40
    }
}
