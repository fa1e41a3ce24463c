/*
 * Hosts a WPF panel in an Outlook form docked beside mail items, and lets the sending code read
 * the user's choices from it and drive its progress display. Values such as passwords,
 * verification methods, download limits, the expiry date and recipient numbers are read straight
 * from the hosted control's pages. Progress, size text and reset calls can come from any thread,
 * because they queue their UI work on a shared dispatcher. A cancellation source is created by
 * SetCancellationToken, handed out by GetCancellationToken, signalled by Cancel and disposed by
 * HideProgress, so these calls must come in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using AddinExpress.OL;
using Microsoft.Office.Interop.Outlook;
using OutlookAddIn1.Mail;
using OutlookAddIn1.Sys;
using OutlookAddIn1.Recipient;
using OutlookAddIn1.UserControls;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1
{
    public class ADXOlRightPanel : ADXOlForm
    {
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// A static initializer runs once, so this keeps the dispatcher reference CaldeDor held at
        /// that moment and does not follow any later reassignment.
        /// </summary>
        public static Dispatcher currentDisPatcher = CaldeDor.currentDisPatcher;
        private IContainer components;
        private ElementHost elementHost1;
        private RightPanelUserControl rightPanelUserControl1;

        public ADXOlRightPanel()
        {
            InitializeComponent();
            ADXAfterFormShow += ADXOlRightPanel_ADXAfterFormShow;
            ADXAfterFormHide += ADXOlRightPanel_ADXAfterFormHide;
            // The panel starts hidden and becomes visible only through ShowRightPanel.
            Visible = false;
        }

        public bool RibbonPressed { get; set; }
        public bool InlineMessagePressed { get; set; }
        public bool CloseButtonPressed { get; set; }
        public bool BusinessRuleTriggered { get; set; }


        private void ADXOlRightPanel_ADXAfterFormHide(object sender, ADXAfterFormHideEventArgs e)
        {
            // Only a hide caused by the close button clears RibbonPressed, so other hides keep a
            // ribbon-opened panel eligible to show again.
            if (CloseButtonPressed)
            {
                RibbonPressed = false;
                CloseButtonPressed = false;
            }
        }

        internal void DisableCancelButton()
        {
            rightPanelUserControl1.ProgressBarPage.CancelTransferButton.IsEnabled = false;
        }

        private void ADXOlRightPanel_ADXAfterFormShow()
        {
            Explorer explorer = Globals.CaldeDor.Application.ActiveExplorer();
            Console.WriteLine(explorer.CurrentFolder.Name);
            var name = explorer.CurrentFolder.Name;
            // Outside the Drafts folder (named in Outlook's language), only a ribbon press keeps the
            // panel up; an inline-message press alone is not enough there.
            if (!name.Equals(Globals.CaldeDor.Application.Session.GetDefaultFolder(OlDefaultFolders.olFolderDrafts).Name) && !RibbonPressed)
            {
                Hide();
                return;
            }

            if (RibbonPressed || InlineMessagePressed)
            {
                ShowRightPanel();
            }

            // With no mail item configured and neither flag set, the panel is hidden again even in
            // Drafts.
            if (rightPanelUserControl1.CaldeDorMailItem == null && !RibbonPressed && !InlineMessagePressed)
            {
                Hide();
            }

          
            // The inline flag is cleared after every show, so each inline press opens the panel
            // only once.
            InlineMessagePressed = false;
        }


        public void Configure(CaldeDorMailItem caldeDorMailItem)
        {
            rightPanelUserControl1.Configure(caldeDorMailItem);
        }


        public void Deconfigure()
        {
            rightPanelUserControl1.Deconfigure();
        }

        public void HideInvitePanel()
        {
            rightPanelUserControl1.InvitePage.Visibility = Visibility.Collapsed;
        }


        public void SetCancellationToken()
        {
            cancellationTokenSource = new CancellationTokenSource();
        }

        public string ReturnPassword()
        {
            return rightPanelUserControl1.HomePage.CaldeDorMailPassword;
        }

        public bool ReturnVerificationMethodRequired()
        {
            return rightPanelUserControl1.TwoFactorAuthenticationRequired;
        }

        public string ReturnDownloadAmount()
        {
            return rightPanelUserControl1.HomePage.DownLoadAmountText.Text;
        }

        public string ReturnMaxDaysStoreAmount()
        {
            return rightPanelUserControl1.HomePage.DaysAmountText.Text;
        }
        
       public CaldeDorMailItem GetCaldeDorMailItemInMemory()
        {
            return rightPanelUserControl1.CaldeDorMailItem;
        }

        public string ReturnMaxDaysStoreAmountDate()
        {
            // DateTime.Parse uses the current culture and throws FormatException if the text
            // cannot be parsed; in the output format, "/" is replaced by the culture's date
            // separator.
            return DateTime.Parse(
                    rightPanelUserControl1.HomePage.DateTextBlock.Text)
                .ToString("dd/MM/yyyy");
        }

        public string ReturnVerificationMethod()
        {
            return rightPanelUserControl1.HomePage.VerificationMethod;
        }
        public bool CompanyValidationDisabled()
        {
            return rightPanelUserControl1.CompanyPasswordDisabled;
        }
        public string ReturnVerificationMethod2()
        {
            return rightPanelUserControl1.HomePage.VerificationMethod2;
        }

        public void DisableCloseButton()
        {
            rightPanelUserControl1.DisableCloseButton();
        }

        public bool IsSendFilesOnly()
        {
            // Returns true only in FILES mode when no business rule has been triggered; a
            // triggered rule makes this false whatever the mode is.
            return SendMode.FILES == rightPanelUserControl1.SendMode && !BusinessRuleTriggered;
        }
        public bool GenerateLinkButtonPressed()
        {
            return rightPanelUserControl1.HomePage.ButtonLinkGeneratedPressed;
        }
        public void SetLinkGeneratedSuccesful()
        {
             rightPanelUserControl1.HomePage.LinkGeneratedSuccesful();
        }
        public bool GetLinkGeneratedSuccesful()
        {
            return rightPanelUserControl1.HomePage.linkGeneratedSuccesful;
        }
        public string GetGeneratedLink()
        {
            return rightPanelUserControl1.HomePage.GeneratedLinkText.Text;
        }
        public List<string> GetLinkRecipients()
        {
            return rightPanelUserControl1.HomePage.LinkRecipients;
        }

        public void ResetGenerateLinkButton()
        {
            // The flag is cleared before OnButtonCheck so that the re-check runs with the button
            // already unset.
            rightPanelUserControl1.HomePage.ButtonLinkGeneratedPressed = false;
            rightPanelUserControl1.HomePage.OnButtonCheck();
        }

        public void SetGeneratedLinkText(string link)
        {
            rightPanelUserControl1.HomePage.GeneratedLinkText.Text = link;
        }

        public List<bool> PassWordVerificationValidList()
        {
            return rightPanelUserControl1.HomePage.PassWordValid;
        }

        public void NavigateToInvitePage(bool fromRibbon)
        {
            // The version text is filled in before navigation, so it is already set when the
            // invite page appears.
            rightPanelUserControl1.SenderMobilePhoneNumberPage.VersionNumberTextBlock.Text =
                Properties.Text.VersionNumber + ": " + new VersionNumberProvider().GetVersion();
            rightPanelUserControl1.NavigateToInvite(fromRibbon);
        }

        internal void EnableCloseButton()
        {
            rightPanelUserControl1.EnableCloseButton();
        }

        public void NavigateToHomePage()
        {
            rightPanelUserControl1.ShowStartPage();
        }

        public void Cancel()
        {
            EventLogger.LogDebug(EventLogger.EventIdentifier.CANCELCLICK, Environment.StackTrace);
            EventLogger.LogDebug("Progress has been cancelled. \n");
            // When link creation is enabled and a mail item is configured, the link button state
            // is re-checked before cancelling.
            if (CaldeDor.PluginSettingsV2.EnableLinkCreation && rightPanelUserControl1.CaldeDorMailItem != null &&
                rightPanelUserControl1.CaldeDorMailItem.MailItem.Attachments.Count >= 0)
                rightPanelUserControl1.HomePage.OnButtonCheck();
            // The source exists only after SetCancellationToken; without it, this just skips
            // signalling and still resets the view.
            if (cancellationTokenSource != null)
                cancellationTokenSource.Cancel();
            HideProgress();
        }

        public CancellationToken GetCancellationToken()
        {
            EventLogger.LogDebug("Retrieved CancellationToken.\n");
            // Requires SetCancellationToken to have run first, because the source field is used
            // without a null check.
            return cancellationTokenSource.Token;
        }

        public int GetProgress()
        {
            return (int)rightPanelUserControl1.ProgressBarPage.progressbar.Value;
        }

        public void SetFilesProgressText(long value, long filesSize)
        {
            currentDisPatcher.BeginInvoke(
                new Action(() =>
                {
                    // When every byte is counted, the size text is replaced by the encrypting
                    // message; otherwise it shows "done / total", for example 524288 and 2097152
                    // give "512.00 KB / 2.00 MB".
                    if (value == filesSize)
                    {
                        rightPanelUserControl1.ProgressBarPage.Size_tb.Text =
                            Properties.Text.EncryptingMessagePleaseWait;
                    }
                    else
                    {
                        rightPanelUserControl1.ProgressBarPage.Size_tb.Text = ConvertToSize(value) + " / " + ConvertToSize(filesSize);
                    }
                })
                , System.Windows.Threading.DispatcherPriority.Loaded
                , null
            );
        }

        /// <summary>
        /// Chooses the largest unit the value reaches, using 1024-based steps, and formats it to
        /// two decimals: 1073741824 and above in GB, 1048576 and above in MB, everything else in
        /// KB. For example, 1572864 gives "1.50 MB", and 512 gives "0.50 KB".
        /// </summary>
        public static string ConvertToSize(long value)
        {
            string suffix;
            if (value >= 0x40000000)
            {
                var result = value / (double)0x40000000;
                suffix = string.Format("{0:F2} GB", result);
                return suffix;
            }

            if (value >= 0x100000)
            {
                var result = value / (double)0x100000;
                suffix = string.Format("{0:F2} MB", result);
                return suffix;
            }
            {
                var result = value / (double)0x400;
                suffix = string.Format("{0:F2} KB", result);
                return suffix;
            }
        }


        public void SetProgress(int value)
        {
            // The link-generation flag decides which progress bar is driven: the home page's bar
            // for link creation, the separate progress page for sending.
            if (GenerateLinkButtonPressed())
            {
                currentDisPatcher.BeginInvoke(
                    new Action(() =>
                    {
                        rightPanelUserControl1.HomePage.TransferLinkDownloadButton.Visibility =
                            Visibility.Collapsed;
                        // Once the link bar holds 100, later updates are ignored, so a finished
                        // bar does not move back.
                        if (rightPanelUserControl1.HomePage.progressbar.Value != 100)
                        {
                            if (!rightPanelUserControl1.HomePage.progressbar.Visibility
                                    .Equals(Visibility.Visible))
                            {
                                rightPanelUserControl1.HomePage.progressbar.Visibility =
                                    Visibility.Visible;
                            }

                            rightPanelUserControl1.HomePage.progressbar.Value = value;
                            rightPanelUserControl1.HomePage.Progress_tb.Text = value + "%";
                            EventLogger.LogDebug("Generate link progress value is: " +
                                                 rightPanelUserControl1.HomePage.progressbar.Value);
                        }
                    })
                    , System.Windows.Threading.DispatcherPriority.Loaded
                    , null
                );
            }
            else
            {
                currentDisPatcher.BeginInvoke(
                    new Action(() =>
                    {
                        // The check reads the bar's value before it is set. A call with 100 while
                        // the bar shows 99 sets it to 100 and prints "100%". Only the next call
                        // finds 100 and switches to the done text.
                        if (rightPanelUserControl1.ProgressBarPage.progressbar.Value != 100)
                        {
                            // On the first update of a send, the progress page is swapped in, and
                            // the home page, selection page and side icons are hidden.
                            if (!rightPanelUserControl1.ProgressBarPage.Visibility
                                .Equals(Visibility.Visible))
                            {
                                rightPanelUserControl1.ProgressBarPage.Visibility = Visibility.Visible;
                                rightPanelUserControl1.HomePage.Visibility = Visibility.Hidden;
                                rightPanelUserControl1.SelectionPage.Visibility = Visibility.Collapsed;
                                rightPanelUserControl1.SideIconsStackPanel.Visibility = Visibility.Hidden;
                                rightPanelUserControl1.ProgressBarPage.ProgressTextBlock.Text =
                                    Properties.Text.Sending;
                            }

                            rightPanelUserControl1.ProgressBarPage.progressbar.Value = value;
                            rightPanelUserControl1.ProgressBarPage.Progress_tb.Text = value + "%";
                            EventLogger.LogDebug("VALUE IS " +
                                                 rightPanelUserControl1.ProgressBarPage.progressbar.Value);
                        }
                        else
                        {
                            rightPanelUserControl1.ProgressBarPage.Progress_tb.Text = Properties.Text.Done;
                            rightPanelUserControl1.ProgressBarPage.Size_tb.Visibility = Visibility.Collapsed;
                        }
                    })
                    , System.Windows.Threading.DispatcherPriority.Loaded
                    , null
                );
            }
        }

        internal void ShowRightPanel()
        {
            // Visible is set and the connection is checked before Show, so the panel is flagged
            // visible by the time it appears.
            Visible = true;
            rightPanelUserControl1.CheckConnection();
            Show();
        }

        public void HideProgress()
        {
            // The UI reset is queued, but the source is disposed right away on the calling thread,
            // so disposal happens before the queued reset runs.
            currentDisPatcher.BeginInvoke(
                new Action(() =>
                {
                    rightPanelUserControl1.ProgressBarPage.Visibility = Visibility.Collapsed;
                    rightPanelUserControl1.HomePage.Visibility = Visibility.Visible;
                    rightPanelUserControl1.SettingsButton.Visibility = Visibility.Visible;
                    rightPanelUserControl1.ProgressBarPage.progressbar.Value = 0;
                    // The queued action expects a configured mail item, because it clears
                    // BusySending on it without a null check.
                    rightPanelUserControl1.CaldeDorMailItem.BusySending = false;
                })
                , System.Windows.Threading.DispatcherPriority.Loaded
                , null
            );
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Dispose();
            }
        }


        public Result<List<TransferRecipient>> GetMobileNumberRecipients(
            List<TransferRecipient> transferRecipients)
        {
            return rightPanelUserControl1.HomePage
                .GetStackPanelRecipients(transferRecipients);
        }

        public void SetErrorCode(string verificationMethod, string errorMessage)
        {
            // Only the exact string "verificationMethod" marks the verification border; any other
            // value marks the two-factor border.
            if (verificationMethod.Equals("verificationMethod"))
                rightPanelUserControl1.HomePage.SetError(rightPanelUserControl1.HomePage.Verification_Border,
                    errorMessage);
            else
                rightPanelUserControl1.HomePage.SetError(
                    rightPanelUserControl1.HomePage.TwoFactorVerificationBorder, errorMessage);
        }

        public void SetEncrypted(bool sendEncrypted)
        {
            rightPanelUserControl1.CaldeDorMailItem.SendEncrypted = sendEncrypted;
        }

        public bool GetEncrypted()
        {
            return rightPanelUserControl1.CaldeDorMailItem.SendEncrypted;
        }

        public bool ForcedWithCaldeDor()
        {
            return rightPanelUserControl1.Forced;
        }

        public bool CheckPhoneNumbers()
        {
            return rightPanelUserControl1.HomePage.CheckRecipientsMobileNumberValid();
        }

        public string SenderMobileNumber()
        {
            return rightPanelUserControl1.SenderMobilePhoneNumberPage.SenderNumber_tb.Text;
        }

        public void ShowRightPanelSettingsMenu()
        {
            rightPanelUserControl1.SenderMobilePhoneNumberPage.SetSenderNumberError();
            rightPanelUserControl1.ShowSettingsMenu();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills the form's 320 by 600 client area with an ElementHost holding the WPF control, and
        /// keeps the form on top of other windows.
        /// </summary>
        private void InitializeComponent()
        {
            elementHost1 = new ElementHost();
            rightPanelUserControl1 = new RightPanelUserControl();
            SuspendLayout();
            elementHost1.Dock = DockStyle.Fill;
            elementHost1.Location = new System.Drawing.Point(0, 0);
            elementHost1.Name = "elementHost1";
            elementHost1.Size = new System.Drawing.Size(320, 600);
            elementHost1.TabIndex = 0;
            elementHost1.Text = "elementHost1";
            elementHost1.Child = rightPanelUserControl1;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            ClientSize = new System.Drawing.Size(320, 600);
            Controls.Add(elementHost1);
            Location = new System.Drawing.Point(0, 0);
            Name = "ADXOlRightPanel";
            Text = "ADXOlForm1";
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
