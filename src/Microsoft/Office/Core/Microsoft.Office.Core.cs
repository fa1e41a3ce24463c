#pragma warning disable 1591

namespace Microsoft.Office.Core {
    using System.Runtime.InteropServices;
    
    
    [TypeIdentifierAttribute("000C0396-0000-0000-C000-000000000046", "Microsoft.Office.Core.IRibbonControl")]
    [GuidAttribute("000C0395-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface IRibbonControl {
        
        [DispIdAttribute(2)]
        [return: MarshalAsAttribute(UnmanagedType.IDispatch)]
        object Context {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [DispIdAttribute(2)]
            [return: MarshalAsAttribute(UnmanagedType.IDispatch)]
            get;
        }
    }
    
    [TypeIdentifierAttribute("000C0396-0000-0000-C000-000000000046", "Microsoft.Office.Core.IRibbonExtensibility")]
    [GuidAttribute("000C0396-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface IRibbonExtensibility {
        
        /// <summary>
        /// Receives the ribbon id and returns the ribbon XML for it as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispIdAttribute(1)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        string GetCustomUI([InAttribute()] [MarshalAsAttribute(UnmanagedType.BStr)] string RibbonID);
    }
    

    [TypeIdentifierAttribute("000C0396-0000-0000-C000-000000000046", "Microsoft.Office.Core.IRibbonUI")]
    [GuidAttribute("000C03A7-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface IRibbonUI {
        
        /// <summary>
        /// Asks Office to refresh every control of this ribbon, which calls its callbacks again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispIdAttribute(1)]
        void Invalidate();
    }
}
#pragma warning restore 1591
