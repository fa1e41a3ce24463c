// Stand-in for the Outlook interop assembly: src/Microsoft/Office/Interop/Outlook/Outlook_extended.cs marks
// AddressEntry and the ItemSend delegate with [TypeIdentifier]. The real attribute makes a type a NoPIA local
// type, which no other assembly can name or implement (error CS1748), so the in-memory Outlook could not
// implement AddressEntry nor raise ItemSend. Declared in this namespace, this attribute is the one those two
// lines bind to; it only records its arguments. Removed together with the other stand-in declarations when
// the add-in is built against the real interop assembly.
using System;

namespace Microsoft.Office.Interop.Outlook
{
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Delegate)]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute()
        {
        }

        public TypeIdentifierAttribute(string scope, string identifier)
        {
            Scope = scope;
            Identifier = identifier;
        }

        public string Scope { get; }

        public string Identifier { get; }
    }
}
