// Stand-in for Add-in Express's AddinExpress.OL.ADXOlForm: a form embedded in an Outlook window
// that raises ADXBeforeFormShow/ADXAfterFormShow when it is shown, ADXAfterFormHide when it is
// hidden and ADXEnter when it is activated. ADXFolderSwitch and ADXInspectorActivate are declared
// for the add-in's handlers; nothing here raises them.
using System;
using AddinExpress.Extensions;

namespace AddinExpress.OL
{
    public delegate void ADXBeforeFormShowEventHandler();

    public delegate void ADXAfterFormShowEventHandler();

    public class ADXOlForm : ADXForm
    {
        public event ADXBeforeFormShowEventHandler ADXBeforeFormShow;
        public event ADXAfterFormShowEventHandler ADXAfterFormShow;
        public event EventHandler<ADXAfterFormHideEventArgs> ADXAfterFormHide;
        public event EventHandler<ADXEnterEventArgs> ADXEnter;
        public event EventHandler<ADXFolderSwitchEventArgs> ADXFolderSwitch { add { } remove { } }
        public event EventHandler<ADXInspectorActivateEventArgs> ADXInspectorActivate { add { } remove { } }

        protected override void SetVisibleCore(bool value)
        {
            bool wasVisible = Visible;
            if (value && !wasVisible)
                ADXBeforeFormShow?.Invoke();
            base.SetVisibleCore(value);
            // A handler may have hidden the form again while it was being shown.
            if (value && !wasVisible && Visible)
                ADXAfterFormShow?.Invoke();
            else if (!value && wasVisible && !Visible)
                ADXAfterFormHide?.Invoke(this, new ADXAfterFormHideEventArgs());
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            ADXEnter?.Invoke(this, new ADXEnterEventArgs());
        }

        public class ADXAfterFormHideEventArgs : EventArgs
        {
        }

        public class ADXEnterEventArgs : EventArgs
        {
        }

        public class ADXFolderSwitchEventArgs : EventArgs
        {
        }

        public class ADXInspectorActivateEventArgs : EventArgs
        {
        }
    }
}
