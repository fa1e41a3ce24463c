/*
 * Holds the recipients gathered for a transfer in one list and can empty that list, writing a
 * debug log entry first.
 */
using OutlookAddIn1.Recipient;
using OutlookAddIn1.Utilities;
using System.Collections.Generic;

#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable CA1057 // String URI overloads call System.Uri constructors
#pragma warning disable CA1056 // Change type of parameter url from string to System.Uri
#pragma warning disable CA1055 // URI-like return values should not be strings
#pragma warning disable CA1716 // Identifiers should not match keywords
#pragma warning disable CA1508 // Avoid dead conditional code
#pragma warning disable CA1031 // Do not catch general exception types
#pragma warning disable S1104 // Prefix non-constant static fields with "s_" and use PascalCase for the rest.
#pragma warning disable S101 // Types should be named in PascalCase
#pragma warning disable S3358 // Ternary operators should not be nested
#pragma warning disable CS1591

namespace OutlookAddIn1
{
    public class ContactManager
    {
        public List<TransferRecipient> RecipientList { get; set; } = new List<TransferRecipient>();

        public void RemoveContacts()
        {
            EventLogger.LogDebug("Clearing contacts", "");
            // The existing list is cleared in place rather than replaced, so any code holding a
            // reference to RecipientList sees it empty afterwards; the setter can still swap in a
            // different list.
            RecipientList.Clear();
        }
    }
}
