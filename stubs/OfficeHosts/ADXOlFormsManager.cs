// Stand-in for Add-in Express's AddinExpress.OL forms manager: ADXOlFormsManager holds the form
// items; each ADXOlFormsCollectionItem names its form class and creates one form per Outlook window
// (explorer or inspector) the first time that window asks for it. The item types and layouts that say
// where Outlook shows a form are kept but not acted on: there is no Outlook window to show it in.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AddinExpress.OL
{
    public class ADXOlFormsManager
    {
        public ADXOlFormsManager()
        {
            Items = new ADXOlFormsCollection();
            CurrentInstance = this;
        }

        public static ADXOlFormsManager CurrentInstance { get; private set; }

        public ADXOlFormsCollection Items { get; }
    }

    public class ADXOlFormsCollection : Collection<ADXOlFormsCollectionItem>
    {
    }

    public class ADXOlFormsCollectionItem
    {
        private readonly List<KeyValuePair<object, ADXOlForm>> forms = new List<KeyValuePair<object, ADXOlForm>>();
        private object currentWindow;

        /// <summary>Full name of the form class, e.g. "OutlookAddIn1.ADXOlRightPanel".</summary>
        public string FormClassName { get; set; }

        public ADXOlInspectorItemTypes InspectorItemTypes { get; set; }

        public ADXOlInspectorLayout InspectorLayout { get; set; }

        public ADXOlExplorerItemTypes ExplorerItemTypes { get; set; }

        public ADXOlExplorerLayout ExplorerLayout { get; set; }

        /// <summary>The form of this item in the given window, created on the window's first request.</summary>
        public ADXOlForm GetForm(object window)
        {
            currentWindow = window;
            foreach (var pair in forms)
            {
                if (Equals(pair.Key, window))
                    return pair.Value;
            }

            var form = CreateForm();
            forms.Add(new KeyValuePair<object, ADXOlForm>(window, form));
            return form;
        }

        /// <summary>The form of the window asked for last.</summary>
        public ADXOlForm GetCurrentForm()
        {
            return GetForm(currentWindow);
        }

        private ADXOlForm CreateForm()
        {
            // The type is looked up by name only now: loading a form that hosts WPF fails where
            // WPF is missing, so nothing may touch the type before a form is wanted.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(FormClassName, false);
                if (type != null)
                    return (ADXOlForm)Activator.CreateInstance(type);
            }
            throw new TypeLoadException("Form class not found: " + FormClassName);
        }
    }

    [Flags]
    public enum ADXOlInspectorItemTypes
    {
        olMail = 1
    }

    public enum ADXOlInspectorLayout
    {
        RightSubpane = 1,
        TopSubpane
    }

    [Flags]
    public enum ADXOlExplorerItemTypes
    {
        olMailItem = 1
    }

    public enum ADXOlExplorerLayout
    {
        RightSubpane = 1
    }
}
