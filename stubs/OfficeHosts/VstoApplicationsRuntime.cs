// Stand-in for the VSTO runtime's Microsoft.VisualStudio.Tools.Applications.Runtime: the attribute
// the generated add-in part carries to give its start-up order.
using System;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int order)
        {
        }
    }
}
