/*
 * Hosts a WPF top bar in a 608 by 32 Outlook form that is kept hidden at all times. The
 * constructor and the before-show, enter, folder-switch, inspector-activate and visibility-change
 * handlers all set Visible to false. Deconfigure is the only outward call, and it forwards to the
 * hosted bar.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using AddinExpress.OL;
using OutlookAddIn1.View.V6Dialogs.UserControls;
using Color = System.Drawing.Color;

namespace OutlookAddIn1
{
    public class ADXTopbar : ADXOlForm
    {
        private IContainer components;
        private ElementHost elementHost1;
        private TopBar topBar1;

        public ADXTopbar()
        {
            InitializeComponent();
            ADXInspectorActivate += ADXTopbar_ADXInspectorActivate;
            ADXFolderSwitch += ADXTopbar_ADXFolderSwitch;
            VisibleChanged += ADXTopbar_VisibleChanged;
            ADXEnter += ADXTopbar_ADXEnter;
            ADXBeforeFormShow += ADXTopbar_ADXBeforeFormShow;
            Visible = false;
        }

        private void ADXTopbar_ADXBeforeFormShow()
        {
            Visible = false;
        }

        private void ADXTopbar_VisibleChanged(object sender, EventArgs e)
        {
            // Once the form is hidden, setting false again changes nothing, so this handler does
            // not keep triggering itself.
            Visible = false;
        }

        private void ADXTopbar_ADXEnter(object sender, ADXEnterEventArgs e)
        {
            Visible = false;
        }

        private void ADXTopbar_ADXFolderSwitch(object sender, ADXOlForm.ADXFolderSwitchEventArgs args)
        {
            Visible = false;
        }

        private void ADXTopbar_ADXInspectorActivate(object sender, ADXOlForm.ADXInspectorActivateEventArgs args)
        {
            Visible = false;
        }

  

        public void Deconfigure()
        {
            topBar1.Deconfigure();
        }

        /// <summary>
        /// The form is shown rarely or never, but its hosted components are still released here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            elementHost1 = new ElementHost();
            topBar1 = new TopBar();
            SuspendLayout();
            elementHost1.BackColor = Color.Transparent;
            elementHost1.Dock = DockStyle.Fill;
            elementHost1.Location = new System.Drawing.Point(0, 0);
            elementHost1.Name = "elementHost1";
            elementHost1.Size = new System.Drawing.Size(608, 32);
            elementHost1.TabIndex = 0;
            elementHost1.Text = "elementHost1";
            elementHost1.Child = topBar1;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            ClientSize = new System.Drawing.Size(608, 32);
            Controls.Add(elementHost1);
            Location = new System.Drawing.Point(0, 0);
            Name = "ADXTopbar";
            Text = "ADXTopbar";
            ResumeLayout(false);
        }
    }
}
