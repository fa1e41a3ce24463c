/*
 * Handles saving and dialog side effects for a mail wrapped in its own window. On each Outlook
 * write of the item, the CaldeDor settings are stored as user properties and any attachment whose
 * display name matches a ribbon-added file is removed. Warning and information dialogs are gated
 * by values under HKCU\Software\CaldeDor that a ticked remind checkbox sets to "True". Update is
 * the ribbon observer callback that loads the plugin if needed and invalidates the ribbon.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.ApplicationManagement;
using OutlookAddIn1.Utilities;
using Microsoft.Win32;
using OutlookAddIn1.Dialogs;
using OutlookAddIn1.Dlp;
using OutlookAddIn1.Properties;
using Exception = System.Exception;
using Ribbon = OutlookAddIn1.Ribbon;

namespace OutlookAddIn1.Mail
{
    public partial class MailItemWrapper : CaldeDorMailItem
    {
        /// <summary>
        /// _0kb is set by Run0KBCheck once a ribbon-added attachment is present and is not cleared
        /// in this code; _0kbDeleted records that Delete0KBAttachments has run.
        /// </summary>
        private bool _0kb = false;
        private bool _0kbDeleted = false;

        private void Show0KBDialog()
        {
            // CreateSubKey opens the key if it already exists and creates it otherwise, so key is
            // non-null here even on first use.
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\CaldeDor\"))
            {
                // A missing value is seeded with "False", meaning the dialog should be shown.
                if (key.GetValue("DoNotShow0kbMessageDialogAgain") == null)
                {
                    ClientToRegistryRegexController.WriteKeyToRegistry("DoNotShow0kbMessageDialogAgain", "False");
                }

                // The dialog appears only while no send is in progress and the stored value is
                // exactly "False".
                if (!BusySending && key.GetValue("DoNotShow0kbMessageDialogAgain").Equals("False"))
                {
                    var newDialog = new CaldeDorDialog();
                    newDialog.SetDialog(Text.sendingWarning, "M12,2L1,21H23M12,6L19.53,19H4.47M11,10V14H13V10M11,16V18H13V16", GetDraftWarningMessage(), new VersionNumberProvider().GetVersion(), Visibility.Collapsed, Text.ok, Constants.YELLOW, "", Visibility.Visible);
                    newDialog.ShowDialog();

                    // IsChecked is a nullable bool; only a definite true is stored, written as
                    // "True" by ToString, which then stops the check above from passing.
                    if (newDialog.remindCheckbox.IsChecked != null && newDialog.remindCheckbox.IsChecked.Value)
                    {
                        ClientToRegistryRegexController.WriteKeyToRegistry("DoNotShow0kbMessageDialogAgain", newDialog.remindCheckbox.IsChecked.ToString());
                    }
                }
            }
        }

        private string GetDraftWarningMessage()
        {
            List<string> removedFileNames = new List<string>();
            // Ribbon entries may be full paths; FileInfo.Name keeps only the last segment, so
            // C:\tmp\a.pdf and b.txt become "a.pdf, b.txt" in place of [FILES].
            AttachmentManager.RibbonFileNames.ForEach((string filename) =>
            {
                removedFileNames.Add(new System.IO.FileInfo(filename).Name);
            });

            return Text.DraftWarning.Replace("[FILES]", string.Join(", ", removedFileNames));
        }


        /// <summary>
        /// The doctor method for the events being used to determine the 
        /// saving of attachments. The mail's CaldeDor settings are saved with it as user properties.
        /// </summary>
        /// <param name="Cancel"></param>
        private void MailItem_Write(ref bool Cancel)
        {
            // Properties are saved before any attachment is removed; Cancel is left unchanged, so
            // Outlook carries on with the write.
            SaveMailItemProperties(false);
            Run0KBCheck();
            if (_0kb)
            {
                Delete0KBAttachments();
            }
        }

        /// <summary>
        /// Run a check which identifies when a 0kb file was attached.
        /// </summary>
        private void Run0KBCheck()
        {
            // Stops at the first attachment whose display name is in RibbonFileNames; the match is
            // on display name, not on path.
            foreach (Microsoft.Office.Interop.Outlook.Attachment attachment in MailItem.Attachments)
            {
                if (AttachmentManager.RibbonFileNames.Contains(attachment.DisplayName))
                {
                    _0kb = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Go through the attachments and remove every attachment
        /// that was added through the ribbon.
        /// </summary>
        private void Delete0KBAttachments()
        {
            int count = 0;
            _0kbDeleted = true;
            // Indices are collected first so that no attachment is removed while the same
            // collection is being enumerated.
            List<int> attachmentsToRemove = new List<int>();

            foreach (Microsoft.Office.Interop.Outlook.Attachment attachment in MailItem.Attachments)
            {
                if (AttachmentManager.RibbonFileNames.Contains(attachment.DisplayName))
                {
                    attachmentsToRemove.Add(attachment.Index);
                }
            }

            foreach (int i in attachmentsToRemove)
            {
                // Each removal shifts later attachments down by one, so the index is reduced by
                // the number already removed: collected indices 2 and 4 become Remove(2) then
                // Remove(3). This holds when the indices were collected in ascending order.
                MailItem.Attachments.Remove(i - count);
                count++;
            }
        }

        private void ShowCaldeDorSavedMailDialog()
        {
            EventLogger.LogDebug("Determine if the Save dialog has to be shown");

            // Defaults to showing; only a stored value of exactly "True" turns it off, and a
            // missing key, missing value or read error leaves it on.
            bool showDialog = true;
            try
            {
                // OpenSubKey returns null when the key does not exist, which is logged below; the
                // true argument opens it writable.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\CaldeDor\", true))
                {
                    if (key != null)
                    {
                        var dialogSetting = key.GetValue("DoNotShowSavedMessageDialogAgain");

                        if (dialogSetting != null)
                        {
                            var value = dialogSetting.ToString();

                            if (!string.IsNullOrEmpty(value))
                            {
                                if (value.Equals("True"))  //User does not want the dialog shown again
                                {
                                    showDialog = false;
                                }
                                else //User wants the dialog to be shown again if the key contains anything else then True
                                {
                                    showDialog = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        EventLogger.LogError("Key could not be read");
                    }

                }
            }
            catch (Exception e)
            {
                EventLogger.LogError($"Could not read from registry key, if the user wants to see the save message again: {e.Message}\n{e.StackTrace}\n");
            }

            EventLogger.LogDebug($"Show save message is set to: {showDialog}");

            if (showDialog)
            {
                //Show the draft warning dialog, unless the user turned it off
                using (var key = Registry.CurrentUser.CreateSubKey(@"Software\CaldeDor\"))
                {
                    if (key.GetValue("DoNotShowDraftWarningDialogAgain") == null)
                    {
                        ClientToRegistryRegexController.WriteKeyToRegistry("DoNotShowDraftWarningDialogAgain", "False");
                    }

                    // Unlike the 0kb dialog, which needs exactly "False", this one shows for any
                    // stored value other than "True".
                    if (!BusySending && !key.GetValue("DoNotShowDraftWarningDialogAgain").Equals("True"))
                    {
                        var newDialog = new CaldeDorDialog();
                        newDialog.SetDialog(Text.sendingWarning, "M12,2L1,21H23M12,6L19.53,19H4.47M11,10V14H13V10M11,16V18H13V16", GetDraftWarningMessage(), new VersionNumberProvider().GetVersion(), Visibility.Collapsed, Text.ok, Constants.YELLOW, "", Visibility.Visible);
                        newDialog.ShowDialog();

                        if (newDialog.remindCheckbox.IsChecked != null && newDialog.remindCheckbox.IsChecked.Value)
                        {
                            ClientToRegistryRegexController.WriteKeyToRegistry("DoNotShowDraftWarningDialogAgain", newDialog.remindCheckbox.IsChecked.ToString());
                        }
                    }
                }

                // DoNotShowAddRecipientDialogAgain is only seeded here; this method neither reads
                // nor changes it further.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\CaldeDor\"))
                {
                    if (key.GetValue("DoNotShowAddRecipientDialogAgain") == null)
                    {
                        ClientToRegistryRegexController.WriteKeyToRegistry("DoNotShowAddRecipientDialogAgain", "False");
                    }

                    var dialog = new CaldeDorDialog();
                    dialog.SetDialog(Text.CaldeDorSavedMessageTitle, "M11,9H13V7H11M12,20C7.59,20 4,16.41 4,12C4,7.59 7.59,4 12,4C16.41,4 20,7.59 20,12C20,16.41 16.41,20 12,20M12,2A10,10 0 0,0 2,12A10,10 0 0,0 12,22A10,10 0 0,0 22,12A10,10 0 0,0 12,2M11,17H13V11H11V17Z", Text.CaldeDorSavedMessage, new VersionNumberProvider().GetVersion(), Visibility.Visible, Text.ok, Constants.BLUE, "", Visibility.Visible);
                    dialog.ShowDialog();

                    if (dialog.remindCheckbox.IsChecked!=null && dialog.remindCheckbox.IsChecked.Value)
                    {
                        try
                        {
                            // Writing "True" here suppresses both this dialog and the draft
                            // warning above on later saves, since both sit behind showDialog.
                            ClientToRegistryRegexController.WriteKeyToRegistry("DoNotShowSavedMessageDialogAgain", dialog.remindCheckbox.IsChecked.ToString());
                        }
                        catch (Exception e)
                        {
                            EventLogger.LogError($"Could not write user choice to registery: {e.Message}\n{e.StackTrace}\n");
                        }
                    }

                    dialog.Close();
                }
            }
        }

        private void DisposeCaldeDorMailItem()
        {
            EventLogger.LogInfo("Disposing CaldeDor MailItem: " + ID);

            // Disposal here only logs the ID and closes the error dialog.
            ErrorDialog.Close();
        }

        public override void Update(bool value)
        {
            // A false value is ignored entirely.
            if (value)
            {
                if (!ApplicationManager.Instance.CaldeDorLoaded)
                {
                    EventLogger.LogDebug("CaldeDor plugin has not loaded yet. Tyring to load now.");
                    // Wait blocks the calling thread until the plugin load task finishes, so the
                    // ribbon is invalidated only after loading.
                    ApplicationManager.Instance.CaldeDor.LoadCaldeDorPlugin().Wait();
                }

                Ribbon.ribbon.Invalidate();

                EventLogger.LogInfo("Invalidated ribbon!");
            }
        }
    }
}
