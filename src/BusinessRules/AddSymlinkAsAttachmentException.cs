/*
 * Exception that carries only a caller-supplied message and no inner exception.
 */
using System;

namespace OutlookAddIn1.BusinessRules
{
    public class AddSymlinkAsAttachmentException : Exception
    {
        public AddSymlinkAsAttachmentException(string message) : base(message)
        {
        }

    }
}
