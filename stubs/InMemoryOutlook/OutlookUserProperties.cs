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
        private object value;

        protected OutlookUserProperty()
        {
        }

        private static readonly Lazy<System.Type> DispatchType = new Lazy<System.Type>(EmitDispatchType);

        internal static OutlookUserProperty Create(OutlookUserProperties collection, string name, OlUserPropertyType type)
        {
            var property = (OutlookUserProperty)Activator.CreateInstance(DispatchType.Value);
            property.collection = collection;
            property.Name = name;
            property.Type = type;
            property.Value = DefaultValue(type);
            return property;
        }

        private static object DefaultValue(OlUserPropertyType type)
        {
            switch (type)
            {
                case OlUserPropertyType.olYesNo:
                    return false;
                case OlUserPropertyType.olNumber:
                case OlUserPropertyType.olCurrency:
                case OlUserPropertyType.olPercent:
                    return 0d;
                case OlUserPropertyType.olInteger:
                case OlUserPropertyType.olDuration:
                    return 0;
                case OlUserPropertyType.olDateTime:
                    return new DateTime(4501, 1, 1);
                default:
                    return "";
            }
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

        public Application Application => collection.Application;

        public object Parent => collection.Parent;

        public string Name { get; private set; }

        public OlUserPropertyType Type { get; private set; }

        public object Value
        {
            get => value;
            set { this.value = value; collection.Changed(); }
        }

        public string Formula { get; set; } = "";

        public void Delete()
        {
            collection.Remove(collection.IndexOf(this) + 1);
        }
    }

    public class OutlookUserProperties : UserProperties
    {
        private readonly OutlookMailItem mail;
        private readonly List<OutlookUserProperty> properties = new List<OutlookUserProperty>();

        internal OutlookUserProperties(OutlookMailItem mail)
        {
            this.mail = mail;
        }

        internal int IndexOf(OutlookUserProperty property)
        {
            return properties.IndexOf(property);
        }

        internal void Changed()
        {
            mail.Changed();
        }

        public Application Application => mail.Application;

        public object Parent => mail;

        public int Count => properties.Count;

        public UserProperty this[object Index] => Index is string name ? Find(name) : properties[Convert.ToInt32(Index) - 1];

        public UserProperty Add(string Name, OlUserPropertyType Type, [Optional] object AddToFolderFields, [Optional] object DisplayFormat)
        {
            OutlookUserProperty property = OutlookUserProperty.Create(this, Name, Type);
            properties.Add(property);
            mail.Changed();
            return property;
        }

        public UserProperty Find(string Name, [Optional] object Custom)
        {
            return properties.FirstOrDefault(property => string.Equals(property.Name, Name, StringComparison.OrdinalIgnoreCase));
        }

        public void Remove(int Index)
        {
            properties.RemoveAt(Index - 1);
            mail.Changed();
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return properties.ToList().GetEnumerator();
        }
    }
}
