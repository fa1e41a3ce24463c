// Stand-in for the VSTO runtime's ribbon programming model (Microsoft.Office.Tools.Ribbon): the
// ribbon factory and the base of the generated ribbon collection.
namespace Microsoft.Office.Tools.Ribbon
{
    public interface RibbonFactory
    {
    }

    public class RibbonCollectionBase
    {
        protected RibbonCollectionBase(RibbonFactory factory)
        {
        }
    }
}
