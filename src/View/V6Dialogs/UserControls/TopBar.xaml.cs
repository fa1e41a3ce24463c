/*
 * Binds a WPF top bar control to the CaldeDorMailItem of the mail being viewed. It keeps the
 * item's TopBar and RightPanel references pointing at the forms of the current window.
 * DockPanel_Loaded runs Configure unless the control's item already has a top bar, and Deconfigure
 * hides the bar on send. GetCaldeDorMailItem resolves the wrapper from the active inspector's
 * stored ID.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Mail;
using OutlookAddIn1.Properties;

namespace OutlookAddIn1.View.V6Dialogs.UserControls
{
    /// <summary>
    /// Interaction logic for TopBar.xaml
    /// </summary>
    public partial class TopBar : UserControl
    {
        public CaldeDorMailItem CaldeDorMailItem { get; set; }

        public TopBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Covers three cases. With no current top bar form, the forms for the item's own inspector
        /// are looked up and stored on the item. With a current form, an old top bar from an
        /// inspector is hidden and flagged before the item is pointed at the new form. With no
        /// item, the current top bar is hidden.
        /// </summary>
        public void Configure(CaldeDorMailItem caldeDorMailItem, bool fromInspector)
        {
            ADXTopbar adxTopbar = (ADXTopbar)ADXOlFormsManager.CurrentInstance.Items[1].GetCurrentForm();
            CaldeDorStatus_tb.Text = Text.SendWithCaldeDor;
            if (adxTopbar == null && caldeDorMailItem != null)
            {
                adxTopbar = (ADXTopbar)ADXOlFormsManager.CurrentInstance.Items[1].GetForm(caldeDorMailItem.MailItem.GetInspector);
                CaldeDorMailItem = caldeDorMailItem;
                CaldeDorMailItem.TopBar = adxTopbar;
                Console.WriteLine(CaldeDorMailItem.TopBar.Visible);
                CaldeDorMailItem.RightPanel = (ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetForm(caldeDorMailItem.MailItem.GetInspector);
            }
            else if (caldeDorMailItem != null)
            {
                if (caldeDorMailItem.TopBar != null && fromInspector )
                {
                    caldeDorMailItem.TopBar.Hide();
                    caldeDorMailItem.IsOldTopBarHidden = true;
                }
                else
                {
                    caldeDorMailItem.IsOldTopBarHidden = false;
                }
                CaldeDorMailItem = caldeDorMailItem;
                //set in-mem TopBar to the new instance
                CaldeDorMailItem.TopBar = adxTopbar;
                
            }
            else
            {
                if (adxTopbar != null)
                {
                    adxTopbar.Hide();
                }
            }

        }
        
        /// <summary>
        /// Skips a top bar that Configure already hid, so it is not hidden twice.
        /// </summary>
        public void Deconfigure()
        {
            //hide topbar from current viewed mail when "send" is pressed
            if (CaldeDorMailItem != null && !CaldeDorMailItem.IsOldTopBarHidden && CaldeDorMailItem.TopBar != null)
            {
                CaldeDorMailItem.TopBar.Hide();
            }
        }

        /// <summary>
        /// Get the CaldeDorMailItem belonging to the currently active inspector window.
        /// </summary>
        /// <returns>The CaldeDorMailItem belonging to the currently active inspector window, null if
        /// the current window is not an inspector window</returns>
        private CaldeDorMailItem GetCaldeDorMailItem()
        {
            // Gives null when no inspector is active, for example in the main explorer window.
            Inspector inspector = Globals.CaldeDor.Application.ActiveInspector();
            if (inspector == null)
                return null;
            MailItem mailItem = inspector.CurrentItem as MailItem;
   
            return ApplicationManager.GetCorrespondingCaldeDorMailItemForId(UserPropertyUtil.GetValue(mailItem, UserPropertyName.MAIL_ITEM_ID));
        }

        private void DockPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Leaves alone a control whose item already has a top bar; fromInspector is true
            // whenever an inspector is active.
            if (CaldeDorMailItem?.TopBar != null) return;

            Configure(GetCaldeDorMailItem(), Globals.CaldeDor.Application.ActiveInspector() != null);
        }

    }
}
