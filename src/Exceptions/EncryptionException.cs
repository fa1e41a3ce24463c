/*
 * Exception pairing a caller-supplied message with the inner exception that caused it.
 */
using System;

namespace OutlookAddIn1.Exceptions
{
    public class EncryptionException : Exception
    {
        public EncryptionException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
