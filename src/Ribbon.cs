/*
 * Supplies the Outlook ribbon callbacks: the ribbon XML from embedded resources, visibility, label
 * and image callbacks, the Invite and right-panel buttons, and a replacement for the built-in
 * attach command. Ribbon_Load stores the IRibbonUI in a static field and pushes the loaded flag to
 * observers held in a static list shared by all instances. The panel buttons and the attach
 * override look up the CaldeDorMailItem for the current item through ApplicationManager, creating
 * a wrapper when none exists. The attach override adds small files normally and turns large ones
 * into empty placeholder attachments whose real paths are tracked in the item's AttachmentManager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using AddinExpress.OL;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Dialogs;
using OutlookAddIn1.Mail;
using OutlookAddIn1.Observers;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Restore;
using OutlookAddIn1.Utilities;
using Exception = System.Exception;
using MailItem = Microsoft.Office.Interop.Outlook.MailItem;

namespace OutlookAddIn1
{
    [ComVisible(true)]
    public class Ribbon : IRibbonExtensibility, Subject
    {
        /// <summary>
        /// Path markup parsed by Geometry.Parse in CaldeDorDialog.SetDialog to draw the alert icon
        /// of the error dialogs shown below.
        /// </summary>
        private const string AlertIconPath = "M11,15H13V17H11V15M11,7H13V13H11V7M12,2C6.47,2 2,6.5 2,12A10,10 0 0,0 12,22A10,10 0 0,0 22,12A10,10 0 0,0 12,2M12,20A8,8 0 0,1 4,12A8,8 0 0,1 12,4A8,8 0 0,1 20,12A8,8 0 0,1 12,20Z";

        /// <summary>
        /// Static, so the ribbon UI handed over in Ribbon_Load is reachable without a Ribbon
        /// instance.
        /// </summary>
        public static IRibbonUI ribbon;
        public int ccCount = 0;
        /// <summary>
        /// Static, so observers registered through any Ribbon instance are shared, and all of them
        /// are notified by whichever instance loads.
        /// </summary>
        private static List<Observer> Observers { get; set; } = new List<Observer>();
        /// <summary>
        /// Set only by Ribbon_Load. NotifyObservers passes this value on, so observers notified by
        /// an instance that has not loaded receive false.
        /// </summary>
        private bool RibbonLoaded { get; set; }

        public Ribbon()
        {
            EventLogger.LogDebug("Constructed new Ribbon");
        }

        #region IRibbonExtensibility Members

        public string GetCustomUI(string ribbonID)
        {
            EventLogger.LogInfo("Getting custom UI for the ribbon.");
            // Explorer and compose windows get the same embedded XML. Any other ribbon ID gets an
            // empty string, so no custom UI is added there.
            switch (ribbonID)
            {
                case "Microsoft.Outlook.Explorer":
                    return GetResourceText("OutlookAddIn1.Ribbon.xml");
                case "Microsoft.Outlook.Mail.Compose":
                    return GetResourceText("OutlookAddIn1.Ribbon.xml");
                default:
                    return "";
            }
        }
        /// <summary>
        /// The static ribbon field is assigned before observers are told the ribbon is loaded, so
        /// they can already reach it when notified.
        /// </summary>
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            ribbon = ribbonUI;
            RibbonLoaded = true;
            NotifyObservers();
            EventLogger.LogInfo("Ribbon has loaded");
        }

		/// <summary>
		/// Visibility callback. When the core has not loaded, it shows a modal error dialog, marks
		/// the add-in as unusable and hides this part of the ribbon. Each call made in that state
		/// shows the dialog again.
		/// </summary>
		public bool GetRightRibbonHalfVisible(IRibbonControl control)
		{
            EventLogger.LogInfo("Ribbon visibility determined: " + ApplicationManager.Instance.CaldeDorLoaded);
			if (!ApplicationManager.Instance.CaldeDorLoaded)
			{
				CaldeDorDialog caldeDorDialog = new CaldeDorDialog();
				caldeDorDialog.SetDialog(OutlookAddIn1.Properties.Text.RibbonUnavailable, AlertIconPath, OutlookAddIn1.Properties.Text.OpenOutlookFirst, new VersionNumberProvider().GetVersion(), Visibility.Collapsed, OutlookAddIn1.Properties.Text.ok, Constants.RED);
                caldeDorDialog.ShowDialog();
                ApplicationManager.Instance.CanUseCaldeDor = false;
				return false;
			}
			return true;
		}
        public Bitmap GetEncryptMailImage(IRibbonControl control) 
        {
            return new Bitmap(Resources.CaldeDorLogo);
        }

        /// <summary>
        /// Prefers the wrapper ApplicationManager already tracks for this MailItem and only builds
        /// a fresh one when that lookup returns null.
        /// </summary>
        private static CaldeDorMailItem RetrieveCaldeDorMailItem(MailItem mailItem)
        {
            var caldeDorMailItem = ApplicationManager.Instance.GetCorrespondingCaldeDorMailItemForMailItem(mailItem);
            if (caldeDorMailItem == null)
                caldeDorMailItem = CreateNewMailItem(mailItem);

            return caldeDorMailItem;
        }

        private static CaldeDorMailItem CreateNewMailItem(MailItem mailItem)
        {
            EventLogger.LogDebug("No corresponding CaldeDorMailItem found for MailItem, instantiating a new CaldeDorMailItem");
            // The three extra arguments are passed as null, so the new wrapper starts without
            // them.
            return MailItemWrapperFactory.Instance.CreateCaldeDorMailItemWrapper(mailItem, null, null, null);
        }

        #endregion

        /// <summary>
        /// Invites recipient to use transfer, "right panel" is a bit misleading, it is the
        /// panel that allows you to invite someone to CaldeDor Transfer.
        /// </summary>
        /// <param name="control"></param>
        public void Invite(IRibbonControl control)
        {
            // Items[0] of the forms manager is the right panel form. The cast result is null when
            // there is no current form, and then nothing happens.
            var rightPanel = (ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetCurrentForm();

            if (rightPanel == null)
                return;
            // Marks the panel as opened from the ribbon before it navigates to the invite page and
            // becomes visible.
            rightPanel.RibbonPressed = true;
            rightPanel.NavigateToInvitePage(true);
            rightPanel.Visible = true;
        }

        /// <summary>
        /// Opens the right panel for the mail in the active inspector and hides the top bar form
        /// (Items[1]). The wrapper is found by the item's stored ID. If any step throws, the catch
        /// path retrieves or creates the wrapper from the MailItem itself and configures the panel
        /// unconditionally. This includes the NullReferenceException raised when no wrapper matches
        /// the ID.
        /// </summary>
        public void ShowRightPanel(IRibbonControl control)
        {
            try
            {
                var inspector = Globals.CaldeDor.Application.ActiveInspector();
                var mailItem = inspector.CurrentItem as MailItem;
                var id = UserPropertyUtil.GetValue(mailItem, UserPropertyName.MAIL_ITEM_ID);
                ((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetForm(inspector)).RibbonPressed = true;
                var caldeDorMailItem = ApplicationManager.GetCorrespondingCaldeDorMailItemForId(id);
                // An already visible panel means nothing more to do; RibbonPressed has still been
                // set above.
                if (((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetForm(inspector)).Visible) return;
                // Only a wrapper without a panel is configured, so an existing panel binding is
                // kept.
                if (caldeDorMailItem.RightPanel == null)
                {
                    ((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetForm(inspector)).Configure(caldeDorMailItem);
                }

                ((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetForm(inspector)).SetEncrypted(true);
                ((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetForm(inspector)).ShowRightPanel();
                ((ADXTopbar)ADXOlFormsManager.CurrentInstance.Items[1].GetForm(inspector)).Visible = false;
            }
            catch (Exception)
            {
                // Fallback path: a missing ID or wrapper is replaced by one found or created
                // directly from the MailItem.
                var inspector = Globals.CaldeDor.Application.ActiveInspector();
                var caldeDorMailItem = RetrieveCaldeDorMailItem(inspector.CurrentItem as MailItem);
                if (((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetForm(inspector)).Visible) return;
                ((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetForm(inspector)).Configure(caldeDorMailItem);
                ((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetForm(inspector)).SetEncrypted(true);
                ((ADXOlRightPanel)ADXOlFormsManager.CurrentInstance.Items[0].GetForm(inspector)).Visible = true;
                ((ADXTopbar)ADXOlFormsManager.CurrentInstance.Items[1].GetForm(inspector)).Hide();
            }

        }


        #region Helpers

        /// <summary>
        /// Scans the assembly's manifest resource names case-insensitively and returns the full
        /// text of the first match, or null when no name matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            
            return null;
        } // GetResourceText

        #endregion

		/// <summary>
		/// Replaces Outlook's attach command. With an invalid license, cancelDefault is false and
		/// Outlook runs its own attach. Otherwise files chosen in a multi-select dialog go to the
		/// inspector's item or the explorer's inline response. Files within the thresholds of
		/// IsSymbolicLinkAttachment are added directly. Larger ones, for a mail with a wrapper,
		/// become an empty placeholder attachment named after the source path, whose size and path
		/// are recorded in the wrapper's AttachmentManager.
		/// </summary>
		public void AttachOverride(IRibbonControl control, ref bool cancelDefault)
		{
			if (!CaldeDor.PluginSettingsV2.LicenseValid) 
            {
				cancelDefault = false;
                return;
            }

            var openFileDialog = new OpenFileDialog
            {
                Multiselect = true
            };
            // Declared outside the try so the finally block can release whichever COM objects were
            // actually obtained.
            Inspector inspector = null;
            Explorer explorer = null;
            MailItem mailItem = null;
            AppointmentItem appointmentItem = null;
            Attachments attach = null;
            try
            {
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {

                    // Takes an inspector's current item or an explorer's inline reply. The as
                    // casts leave mailItem or appointmentItem null when the item is of the other
                    // kind.
                    if (control.Context is Inspector)
                    {
                        inspector = control.Context as Inspector;
                        mailItem = inspector.CurrentItem as MailItem;
                        appointmentItem = inspector.CurrentItem as AppointmentItem;

                    }
                    else if (control.Context is Explorer)
                    {
                        explorer = control.Context as Explorer;
                        mailItem = explorer.ActiveInlineResponse as MailItem;
                        appointmentItem = explorer.ActiveInlineResponse as AppointmentItem;
                    }

                    CaldeDorMailItem caldeDorMailItem = null;

                    if (mailItem != null)
                    {
                        caldeDorMailItem = RetrieveCaldeDorMailItem(mailItem);
                        EventLogger.LogDebug("Ribbon AttachOverride tried to retrieve CaldeDorMailItem: " + caldeDorMailItem);
                        attach = caldeDorMailItem.mailItem.Attachments;
                    }
                    foreach (var file in openFileDialog.FileNames)
                    {

                        // Stays true when no direct add succeeds. A file over the threshold, or
                        // one whose add threw, therefore reaches the placeholder path below
                        // whenever a wrapper exists.
                        bool bigAttach = true;
                        try
                        {
                            var fileInfo = new FileInfo(file);
                            // Without a wrapper every file takes the direct path, because the size
                            // check only applies to a wrapped mail.
                            if (caldeDorMailItem == null || !IsSymbolicLinkAttachment(fileInfo.Length))
                            {                       
                                if (caldeDorMailItem?.MailItem != null)
                                {
                                    // Attached by value under its bare file name.
                                    attach.Add(file, OlAttachmentType.olByValue, 1, fileInfo.Name);
                                    bigAttach = false;
                                }
                                else if (appointmentItem != null)
                                {
                                    // Appointments have no wrapper, so they always take this
                                    // direct path, even for large files.
                                    appointmentItem.Attachments.Add(file, null, 1, fileInfo.Name);
                                    bigAttach = false;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // After a failed add, the COM references are released and the mail
                            // item and its Attachments collection are fetched again from the
                            // inspector or inline response, so later files use fresh objects.
                            EventLogger.LogError("Failed to open the file: " + e.Message +"\n" + e.StackTrace + "\n");
                            if (attach != null)
                            {
                                Marshal.ReleaseComObject(attach);
                            }
                            if (caldeDorMailItem?.MailItem != null)
                            {
                                Marshal.ReleaseComObject(caldeDorMailItem.MailItem);
                            }
                            if (caldeDorMailItem != null && inspector != null)
                            {
                                caldeDorMailItem.MailItem = inspector.CurrentItem as MailItem;
                            }
                            else if (caldeDorMailItem != null && explorer != null)
                            {
                                caldeDorMailItem.MailItem = explorer.ActiveInlineResponse as MailItem;
                            }
                            if (caldeDorMailItem?.MailItem != null)
                            {
                                attach = caldeDorMailItem.MailItem.Attachments;
                            }
                        }
                        // Placeholder path: an empty file with a random name is written in
                        // FC_FOLDER and attached under the full source path as its display name.
                        if (bigAttach && caldeDorMailItem != null)
                        {
                            string dirName = FileLocations.FC_FOLDER;
                            string dummyFile = dirName + RandomGenerator.RandomFileName();
                            try
                            {
                                DirectoryInfo info = new DirectoryInfo(dirName);
                                if (!info.Exists)
                                {
                                    info.Create();
                                }
                                // Zero-length content keeps the attachment itself empty; the real
                                // file's size is added to TotalSizeRibbonAttachments instead.
                                System.IO.File.WriteAllText(dummyFile, string.Empty);
                            }
                            catch (Exception e)
                            {
                                EventLogger.LogError("Failed to create directory/write file " + e.Message + "\n" + e.StackTrace + "\n");
                                CaldeDorDialog caldeDorDialog = new CaldeDorDialog();
                                caldeDorDialog.SetDialog(OutlookAddIn1.Properties.Text.error, AlertIconPath, e.Message, new VersionNumberProvider().GetVersion(), Visibility.Collapsed, OutlookAddIn1.Properties.Text.ok, Constants.RED);
                                caldeDorDialog.ShowDialog();
                                // Returning here skips any remaining files, while the finally
                                // block still releases the COM objects.
                                return;
                            }
                            caldeDorMailItem.AttachmentManager.TotalSizeRibbonAttachments += new FileInfo(file).Length;
                            attach.Add(dummyFile, OlAttachmentType.olByValue, 1, file);
                            // Once attached, the placeholder file is no longer needed on disk; a
                            // failed delete is ignored.
                            try
                            {
                                System.IO.File.Delete(dummyFile);
                            }
                            catch
                            {
                                // ignored
                            }
                            // RibbonFileNames keeps the real path behind each placeholder.
                            caldeDorMailItem.AttachmentManager.RibbonFileNames.Add(file);
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the early return after a write failure, and
                // releases each COM object that was acquired.
                openFileDialog.Dispose();
                if (attach != null)
                {
                    Marshal.ReleaseComObject(attach);
                }
                if (appointmentItem != null)
                {
                    Marshal.ReleaseComObject(appointmentItem);
                }
                if (mailItem != null)
                {
                    Marshal.ReleaseComObject(mailItem);
                }
                if (inspector != null)
                {
                    Marshal.ReleaseComObject(inspector);
                }
                if (explorer != null)
                {
                    Marshal.ReleaseComObject(explorer);
                }
            }
            
		}

        /// <summary>
        /// True when a file of this many bytes must go as a placeholder. Two thresholds in
        /// megabytes apply: AttachmentSizeThreshold when SendToLocalDomains is on, and the
        /// configured symbolic link threshold unless it is -1, which disables it. With a threshold
        /// of 10, a file counts when it is larger than 10 * 1024 * 1024 = 10485760 bytes.
        /// </summary>
        private static bool IsSymbolicLinkAttachment(long size)
        {
            var symbolicLinkSize = Settings.SettingValueManager.GetValue<long>(-1, Config.Instance.SymbolicLinkTreshold);
            return (CaldeDor.PluginSettingsV2.SendToLocalDomains && size > 1024 * 1024 * CaldeDor.PluginSettingsV2.AttachmentSizeThreshold) || (size > (1024 * 1024 * symbolicLinkSize) && symbolicLinkSize != -1);
        }

        public string GetEncryptMailLabel(IRibbonControl control)
        {
            return OutlookAddIn1.Properties.Text.Invite;
        }

        /// <summary>
        /// Adds to the static list without a duplicate check, so an observer registered twice is
        /// notified twice.
        /// </summary>
        public void RegisterObserver(Observer o)
        {
            Observers.Add(o);
        }

        public void RemoveObserver(Observer o)
        {
            Observers.Remove(o);
        }

        /// <summary>
        /// Passes this instance's RibbonLoaded value to each registered observer in registration
        /// order.
        /// </summary>
        public void NotifyObservers()
        {
            EventLogger.LogDebug("Notifying observers");
            foreach (var observer in Observers)
            {
                observer.Update(RibbonLoaded);
            }
        }
    }
}
