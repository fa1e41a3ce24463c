// Stand-in for Redemption's SafeExplorer: wraps an Outlook explorer (Item) and sends the inline
// response that is open in its reading pane.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Redemption
{
    public class SafeExplorer
    {
        /// <summary>The Outlook explorer object.</summary>
        public object Item { get; set; }

        /// <summary>Sends the explorer's ActiveInlineResponse mail item.</summary>
        public void ActiveInlineResponseSend()
        {
            var response = LateBound(Item, "ActiveInlineResponse", BindingFlags.GetProperty);
            LateBound(response, "Send", BindingFlags.InvokeMethod);
        }

        /// <summary>
        /// Reads a property or calls a parameterless method by name. The Outlook types live in the
        /// add-in assembly, so they are reached late: through IDispatch for a COM object, otherwise
        /// on the object's class or, for members implemented explicitly, on its interfaces.
        /// </summary>
        private static object LateBound(object target, string name, BindingFlags kind)
        {
            var type = target.GetType();
            if (Marshal.IsComObject(target))
                return type.InvokeMember(name, kind, null, target, null);

            var memberType = kind == BindingFlags.GetProperty ? MemberTypes.Property : MemberTypes.Method;
            var flags = BindingFlags.Public | BindingFlags.Instance;
            foreach (var candidate in new[] { type }.Concat(type.GetInterfaces()))
            {
                if (candidate.GetMember(name, memberType, flags).Length > 0)
                    return candidate.InvokeMember(name, kind | flags, null, target, null);
            }
            throw new MissingMemberException(type.FullName, name);
        }
    }
}
