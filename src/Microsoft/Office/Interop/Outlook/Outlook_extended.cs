#pragma warning disable 1591

namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Item arrives as an IDispatch object; Cancel is passed by reference, so a handler that sets
    /// it to true stops the send.
    /// </summary>
    [TypeIdentifierAttribute("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.ApplicationEvents_11_ItemSendEventHandler")]
    public delegate void ApplicationEvents_11_ItemSendEventHandler([InAttribute()] [MarshalAsAttribute(UnmanagedType.IDispatch)] object Item, [InAttribute()] [OutAttribute()] ref bool Cancel);

    /// <summary>
    /// Without arguments, TypeIdentifierAttribute takes the type's identity from its GuidAttribute
    /// and full name.
    /// </summary>
    [TypeIdentifierAttribute()]
    [GuidAttribute("0006304B-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface AddressEntry
    {
        /// <summary>
        /// Getter and setter share one dispatch id, and the string crosses as a BSTR in both
        /// directions.
        /// </summary>
        [DispIdAttribute(12291)]
        string Address
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispIdAttribute(12291)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispIdAttribute(12291)]
            [param: In()]
            [param: MarshalAsAttribute(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Get-only, and returned as a COM interface pointer to an AddressEntries collection.
        /// </summary>
        [DispIdAttribute(772)]
        Outlook.AddressEntries Members
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispIdAttribute(772)]
            [return: MarshalAsAttribute(UnmanagedType.Interface)]
            get;
        }

        [DispIdAttribute(12289)]
        string Name
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispIdAttribute(12289)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispIdAttribute(12289)]
            [param: In()]
            [param: MarshalAsAttribute(UnmanagedType.BStr)]
            set;
        }

        [DispIdAttribute(12290)]
        string Type
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispIdAttribute(12290)]
            [return: MarshalAsAttribute(UnmanagedType.BStr)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispIdAttribute(12290)]
            [param: In()]
            [param: MarshalAsAttribute(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Returns the Outlook ContactItem for this entry through the COM interface.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispIdAttribute(64240)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        Outlook.ContactItem GetContact();

        /// <summary>
        /// GetExchangeUser and GetExchangeDistributionList give Exchange views of the entry;
        /// AddressEntryUserType tells which one applies.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispIdAttribute(64241)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        Outlook.ExchangeUser GetExchangeUser();

        /// <summary>
        /// Read-only, and returned as an OlAddressEntryUserType enum value, so no MarshalAs
        /// attribute is needed.
        /// </summary>
        [DispIdAttribute(64242)]
        Outlook.OlAddressEntryUserType AddressEntryUserType
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispIdAttribute(64242)]
            get;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispIdAttribute(64239)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        Outlook.ExchangeDistributionList GetExchangeDistributionList();

        /// <summary>
        /// Gives access to MAPI properties of the entry that have no member of their own here.
        /// </summary>
        [DispIdAttribute(64253)]
        Outlook.PropertyAccessor PropertyAccessor
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispIdAttribute(64253)]
            [return: MarshalAsAttribute(UnmanagedType.Interface)]
            get;
        }
    }

}
#pragma warning restore 1591
