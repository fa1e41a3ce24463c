/*
 * Declares the Globals part that holds the ribbon collection, and that collection type, which is
 * built from a RibbonFactory.
 */
using Microsoft.Office.Tools.Ribbon;

namespace OutlookAddIn1
{
    internal sealed partial class Globals
    {
        private static ThisRibbonCollection _ThisRibbonCollection;
    }

    internal sealed partial class ThisRibbonCollection : RibbonCollectionBase
    {
        internal ThisRibbonCollection(RibbonFactory factory)
            : base(factory)
        {
        }
    }
}
