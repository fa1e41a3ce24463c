namespace OutlookAddIn1.Properties
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class Text
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Text()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("OutlookAddIn1.Properties.Text", typeof(Text).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AddRecipientAfterLinkGenerated => ResourceManager.GetString("AddRecipientAfterLinkGenerated", resourceCulture);
        internal static string AppointmentItemDLP => ResourceManager.GetString("AppointmentItemDLP", resourceCulture);
        internal static string AttachmentInMeetingItemText => ResourceManager.GetString("AttachmentInMeetingItemText", resourceCulture);
        internal static string BusySending => ResourceManager.GetString("BusySending", resourceCulture);
        internal static string cancel => ResourceManager.GetString("cancel", resourceCulture);
        internal static string CompanyPassWordVerificationUnavailable => ResourceManager.GetString("CompanyPassWordVerificationUnavailable", resourceCulture);
        internal static string Confirm => ResourceManager.GetString("Confirm", resourceCulture);
        internal static string ConfirmRegistration => ResourceManager.GetString("ConfirmRegistration", resourceCulture);
        internal static string ContactSystemAdmin => ResourceManager.GetString("ContactSystemAdmin", resourceCulture);
        internal static string continueSending => ResourceManager.GetString("continueSending", resourceCulture);
        internal static string Danish => ResourceManager.GetString("Danish", resourceCulture);
        internal static string DeviceCodeBorderHint => ResourceManager.GetString("DeviceCodeBorderHint", resourceCulture);
        internal static string DeviceCodeBorderLabelText => ResourceManager.GetString("DeviceCodeBorderLabelText", resourceCulture);
        internal static string DeviceCodeInfo => ResourceManager.GetString("DeviceCodeInfo", resourceCulture);
        internal static string DeviceKeyEmpty => ResourceManager.GetString("DeviceKeyEmpty", resourceCulture);
        internal static string dlpErrorAddAttachments => ResourceManager.GetString("dlpErrorAddAttachments", resourceCulture);
        internal static string Done => ResourceManager.GetString("Done", resourceCulture);
        internal static string DoNotAskAgainDialog => ResourceManager.GetString("DoNotAskAgainDialog", resourceCulture);
        internal static string DraftWarning => ResourceManager.GetString("DraftWarning", resourceCulture);
        internal static string Dutch => ResourceManager.GetString("Dutch", resourceCulture);
        internal static string Email => ResourceManager.GetString("Email", resourceCulture);
        internal static string EmailVerification => ResourceManager.GetString("EmailVerification", resourceCulture);
        internal static string EncryptingMessagePleaseWait => ResourceManager.GetString("EncryptingMessagePleaseWait", resourceCulture);
        internal static string English => ResourceManager.GetString("English", resourceCulture);
        internal static string EnterPhoneNumber => ResourceManager.GetString("EnterPhoneNumber", resourceCulture);
        internal static string error => ResourceManager.GetString("error", resourceCulture);
        internal static string errorMessageEncryptionFailed => ResourceManager.GetString("errorMessageEncryptionFailed", resourceCulture);
        internal static string errorSendingFailed => ResourceManager.GetString("errorSendingFailed", resourceCulture);
        internal static string Expires => ResourceManager.GetString("Expires", resourceCulture);
        internal static string CaldeDorSavedMessage => ResourceManager.GetString("CaldeDorSavedMessage", resourceCulture);
        internal static string CaldeDorSavedMessageTitle => ResourceManager.GetString("CaldeDorSavedMessageTitle", resourceCulture);
        internal static string fileError => ResourceManager.GetString("fileError", resourceCulture);
        internal static string fileExtentionBlockedError => ResourceManager.GetString("fileExtentionBlockedError", resourceCulture);
        internal static string fileIOExceptionError => ResourceManager.GetString("fileIOExceptionError", resourceCulture);
        internal static string Finnish => ResourceManager.GetString("Finnish", resourceCulture);
        internal static string FirstVerificationMethod => ResourceManager.GetString("FirstVerificationMethod", resourceCulture);
        internal static string French => ResourceManager.GetString("French", resourceCulture);
        internal static string generalErrorPrefix => ResourceManager.GetString("generalErrorPrefix", resourceCulture);
        internal static string GenerateLinkExplantionToolTipText => ResourceManager.GetString("GenerateLinkExplantionToolTipText", resourceCulture);
        internal static string GenerateLinkText => ResourceManager.GetString("GenerateLinkText", resourceCulture);
        internal static string German => ResourceManager.GetString("German", resourceCulture);
        internal static string IncorrectPhoneNumber => ResourceManager.GetString("IncorrectPhoneNumber", resourceCulture);
        internal static string InfoRegisterDevice => ResourceManager.GetString("InfoRegisterDevice", resourceCulture);
        internal static string invalidAttachment => ResourceManager.GetString("invalidAttachment", resourceCulture);
        internal static string invalidSenderDomain => ResourceManager.GetString("invalidSenderDomain", resourceCulture);
        internal static string invalidUserApiKey => ResourceManager.GetString("invalidUserApiKey", resourceCulture);
        internal static string Invite => ResourceManager.GetString("Invite", resourceCulture);
        internal static string InviteDescription => ResourceManager.GetString("InviteDescription", resourceCulture);
        internal static string InviteEmailError => ResourceManager.GetString("InviteEmailError", resourceCulture);
        internal static string InviteSomeone => ResourceManager.GetString("InviteSomeone", resourceCulture);
        internal static string isNotCompatibleWith => ResourceManager.GetString("isNotCompatibleWith", resourceCulture);
        internal static string Italian => ResourceManager.GetString("Italian", resourceCulture);
        internal static string Language => ResourceManager.GetString("Language", resourceCulture);
        internal static string licenseInvalidMessage => ResourceManager.GetString("licenseInvalidMessage", resourceCulture);
        internal static string LinkCreationToggleButtonText => ResourceManager.GetString("LinkCreationToggleButtonText", resourceCulture);
        internal static string mailRestoreInterceptedRestoredAttachments => ResourceManager.GetString("mailRestoreInterceptedRestoredAttachments", resourceCulture);
        internal static string mailRestoreRestoredAttachments => ResourceManager.GetString("mailRestoreRestoredAttachments", resourceCulture);
        internal static string mailRestoreSentSubject => ResourceManager.GetString("mailRestoreSentSubject", resourceCulture);
        internal static string MaxDateInfoText => ResourceManager.GetString("MaxDateInfoText", resourceCulture);
        internal static string MaxDownloadsInfoText => ResourceManager.GetString("MaxDownloadsInfoText", resourceCulture);
        internal static string MessageCantBeSend => ResourceManager.GetString("MessageCantBeSend", resourceCulture);
        internal static string MissingLinkInMailBody => ResourceManager.GetString("MissingLinkInMailBody", resourceCulture);
        internal static string msisdnSenderWrong => ResourceManager.GetString("msisdnSenderWrong", resourceCulture);
        internal static string multiple0KbFiles => ResourceManager.GetString("multiple0KbFiles", resourceCulture);
        internal static string NeverSendWithCaldeDor => ResourceManager.GetString("NeverSendWithCaldeDor", resourceCulture);
        internal static string noAPIKeyError => ResourceManager.GetString("noAPIKeyError", resourceCulture);
        internal static string noConnectionError => ResourceManager.GetString("noConnectionError", resourceCulture);
        internal static string NONE => ResourceManager.GetString("NONE", resourceCulture);
        internal static string Norwegian => ResourceManager.GetString("Norwegian", resourceCulture);
        internal static string numberOfDownloads => ResourceManager.GetString("numberOfDownloads", resourceCulture);
        internal static string ok => ResourceManager.GetString("ok", resourceCulture);
        internal static string oldServerVersion => ResourceManager.GetString("oldServerVersion", resourceCulture);
        internal static string OpenOutlookFirst => ResourceManager.GetString("OpenOutlookFirst", resourceCulture);
        internal static string PasswordError => ResourceManager.GetString("PasswordError", resourceCulture);
        internal static string passwordInvalid => ResourceManager.GetString("passwordInvalid", resourceCulture);
        internal static string passwordMandatory => ResourceManager.GetString("passwordMandatory", resourceCulture);
        internal static string passwordText => ResourceManager.GetString("passwordText", resourceCulture);
        internal static string PhoneNumberSaved => ResourceManager.GetString("PhoneNumberSaved", resourceCulture);
        internal static string prepareAttachmentsError => ResourceManager.GetString("prepareAttachmentsError", resourceCulture);
        internal static string Recipients => ResourceManager.GetString("Recipients", resourceCulture);
        internal static string RegisterDevice => ResourceManager.GetString("RegisterDevice", resourceCulture);
        internal static string RegistrationMandatory => ResourceManager.GetString("RegistrationMandatory", resourceCulture);
        internal static string RegistrationText => ResourceManager.GetString("RegistrationText", resourceCulture);
        internal static string RemoveRecipient => ResourceManager.GetString("RemoveRecipient", resourceCulture);
        internal static string RibbonUnavailable => ResourceManager.GetString("RibbonUnavailable", resourceCulture);
        internal static string RichTextBodyFormat => ResourceManager.GetString("RichTextBodyFormat", resourceCulture);
        internal static string SecondVerificationMethod => ResourceManager.GetString("SecondVerificationMethod", resourceCulture);
        internal static string SecondVerificationRequired => ResourceManager.GetString("SecondVerificationRequired", resourceCulture);
        internal static string seeSaveMessageAgain => ResourceManager.GetString("seeSaveMessageAgain", resourceCulture);
        internal static string SendAnyway => ResourceManager.GetString("SendAnyway", resourceCulture);
        internal static string sendErrorPluginNotLoaded => ResourceManager.GetString("sendErrorPluginNotLoaded", resourceCulture);
        internal static string SendFilesButtonDescription => ResourceManager.GetString("SendFilesButtonDescription", resourceCulture);
        internal static string SendFilesButtonTitle => ResourceManager.GetString("SendFilesButtonTitle", resourceCulture);
        internal static string SendFilesPageTitle => ResourceManager.GetString("SendFilesPageTitle", resourceCulture);
        internal static string Sending => ResourceManager.GetString("Sending", resourceCulture);
        internal static string sendingNotPossible => ResourceManager.GetString("sendingNotPossible", resourceCulture);
        internal static string sendingWarning => ResourceManager.GetString("sendingWarning", resourceCulture);
        internal static string SendInvitation => ResourceManager.GetString("SendInvitation", resourceCulture);
        internal static string SendInviteButtonTitle => ResourceManager.GetString("SendInviteButtonTitle", resourceCulture);
        internal static string SendInviteTo => ResourceManager.GetString("SendInviteTo", resourceCulture);
        internal static string SendMailButtonDescription => ResourceManager.GetString("SendMailButtonDescription", resourceCulture);
        internal static string SendMailButtonTitle => ResourceManager.GetString("SendMailButtonTitle", resourceCulture);
        internal static string SendMailPageTitle => ResourceManager.GetString("SendMailPageTitle", resourceCulture);
        internal static string SendWithCaldeDor => ResourceManager.GetString("SendWithCaldeDor", resourceCulture);
        internal static string sendWithoutCaldedor => ResourceManager.GetString("sendWithoutCaldedor", resourceCulture);
        internal static string serverErrorInvalidResponse => ResourceManager.GetString("serverErrorInvalidResponse", resourceCulture);
        internal static string Settings => ResourceManager.GetString("Settings", resourceCulture);
        internal static string SharedVerification => ResourceManager.GetString("SharedVerification", resourceCulture);
        internal static string single0KbFile => ResourceManager.GetString("single0KbFile", resourceCulture);
        internal static string smsAuthenticationMandatoryError => ResourceManager.GetString("smsAuthenticationMandatoryError", resourceCulture);
        internal static string SMSVerification => ResourceManager.GetString("SMSVerification", resourceCulture);
        internal static string Spanish => ResourceManager.GetString("Spanish", resourceCulture);
        internal static string sslError => ResourceManager.GetString("sslError", resourceCulture);
        internal static string Subject => ResourceManager.GetString("Subject", resourceCulture);
        internal static string Swedish => ResourceManager.GetString("Swedish", resourceCulture);
        internal static string TheAttachments => ResourceManager.GetString("TheAttachments", resourceCulture);
        internal static string TheLocation => ResourceManager.GetString("TheLocation", resourceCulture);
        internal static string TheMessage => ResourceManager.GetString("TheMessage", resourceCulture);
        internal static string transferProtectionMandatory => ResourceManager.GetString("transferProtectionMandatory", resourceCulture);
        internal static string updateDialogMessage => ResourceManager.GetString("updateDialogMessage", resourceCulture);
        internal static string updateDialogTitle => ResourceManager.GetString("updateDialogTitle", resourceCulture);
        internal static string updateRecommended => ResourceManager.GetString("updateRecommended", resourceCulture);
        internal static string updateRequired => ResourceManager.GetString("updateRequired", resourceCulture);
        internal static string updateSkipThisVersion => ResourceManager.GetString("updateSkipThisVersion", resourceCulture);
        internal static string VerificationMethod => ResourceManager.GetString("VerificationMethod", resourceCulture);
        internal static string versionInformationPlugin => ResourceManager.GetString("versionInformationPlugin", resourceCulture);
        internal static string versionInformationServer => ResourceManager.GetString("versionInformationServer", resourceCulture);
        internal static string versionMismatch => ResourceManager.GetString("versionMismatch", resourceCulture);
        internal static string VersionNumber => ResourceManager.GetString("VersionNumber", resourceCulture);
        internal static string virusFound => ResourceManager.GetString("virusFound", resourceCulture);
        internal static string yourMobileNr => ResourceManager.GetString("yourMobileNr", resourceCulture);
        internal static string YourSenderMobileNumber => ResourceManager.GetString("YourSenderMobileNumber", resourceCulture);
    }
}
