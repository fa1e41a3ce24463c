// Stand-in for Outlook itself (the host program the add-in runs in): the user properties of an
// in-memory mail item. Outlook also answers a user property's flags through IDispatch as the member
// "[DispID=107]", which UserPropertyUtil reads and writes with Type.InvokeMember. On a managed object
// InvokeMember is plain reflection, so the objects handed out are of a subclass, emitted once at run
// time, that has a real property of that name (no C# identifier can spell it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;

namespace InMemoryOutlook
{
    public class OutlookUserProperty : UserProperty
    {
        /// <summary>The property's flags ("[DispID=107]"); 4 marks it printable, as Outlook creates it.</summary>
        protected long flags = 4L;

        private OutlookUserProperties collection;

        protected OutlookUserProperty()
        {
        }

        private static readonly Lazy<System.Type> DispatchType = new Lazy<System.Type>(EmitDispatchType);

        internal static OutlookUserProperty Create(OutlookUserProperties collection, string name)
        {
            var property = (OutlookUserProperty)Activator.CreateInstance(DispatchType.Value);
            property.collection = collection;
            property.Name = name;
            return property;
        }

        /// <summary>A sealed subclass with the public long property "[DispID=107]" over <see cref="flags"/>.</summary>
        private static System.Type EmitDispatchType()
        {
            var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("InMemoryOutlook.Dispatch"), AssemblyBuilderAccess.Run);
            var type = assembly.DefineDynamicModule("InMemoryOutlook.Dispatch")
                .DefineType("InMemoryOutlook.DispatchUserProperty", TypeAttributes.Public | TypeAttributes.Sealed, typeof(OutlookUserProperty));

            ConstructorInfo baseConstructor = typeof(OutlookUserProperty).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            ILGenerator il = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, System.Type.EmptyTypes).GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, baseConstructor);
            il.Emit(OpCodes.Ret);

            const string name = "[DispID=107]";
            FieldInfo field = typeof(OutlookUserProperty).GetField(nameof(flags), BindingFlags.Instance | BindingFlags.NonPublic);
            const MethodAttributes accessor = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;
            MethodBuilder getter = type.DefineMethod("get_" + name, accessor, typeof(long), System.Type.EmptyTypes);
            il = getter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, field);
            il.Emit(OpCodes.Ret);
            MethodBuilder setter = type.DefineMethod("set_" + name, accessor, null, new[] { typeof(long) });
            il = setter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, field);
            il.Emit(OpCodes.Ret);
            PropertyBuilder property = type.DefineProperty(name, PropertyAttributes.None, typeof(long), null);
            property.SetGetMethod(getter);
            property.SetSetMethod(setter);

            return type.CreateType();
        }

        internal string Name { get; private set; }

        public object Value { get; set; }

        public void Delete()
        {
            collection.Remove(this);
        }
    }

    public class OutlookUserProperties : UserProperties
    {
        private readonly List<OutlookUserProperty> properties = new List<OutlookUserProperty>();

        internal void Remove(OutlookUserProperty property)
        {
            properties.Remove(property);
        }

        public UserProperty Add(string Name, OlUserPropertyType Type, [Optional] object AddToFolderFields, [Optional] object DisplayFormat)
        {
            OutlookUserProperty property = OutlookUserProperty.Create(this, Name);
            properties.Add(property);
            return property;
        }

        public UserProperty Find(string Name, [Optional] object Custom)
        {
            return properties.FirstOrDefault(property => string.Equals(property.Name, Name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
