// Stand-in for Add-in Express's AddinExpress.OL.ADXOlForm: a form embedded in an Outlook window
// that raises ADXBeforeFormShow/ADXAfterFormShow when it is shown, ADXAfterFormHide when it is
// hidden, ADXEnter when it is activated, and ADXFolderSwitch/ADXInspectorActivate when the host
// reports a folder switch or an inspector activation (RaiseADX... methods).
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
        public event EventHandler<ADXFolderSwitchEventArgs> ADXFolderSwitch;
        public event EventHandler<ADXInspectorActivateEventArgs> ADXInspectorActivate;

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
            RaiseADXEnter();
        }

        /// <summary>The form (or its Outlook window pane) received the focus.</summary>
        public void RaiseADXEnter()
        {
            ADXEnter?.Invoke(this, new ADXEnterEventArgs());
        }

        /// <summary>The explorer the form belongs to switched to another folder.</summary>
        public void RaiseADXFolderSwitch()
        {
            ADXFolderSwitch?.Invoke(this, new ADXFolderSwitchEventArgs());
        }

        /// <summary>The inspector the form belongs to was activated.</summary>
        public void RaiseADXInspectorActivate()
        {
            ADXInspectorActivate?.Invoke(this, new ADXInspectorActivateEventArgs());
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
