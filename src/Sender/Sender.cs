using OutlookAddIn1.Settings;
using OutlookAddIn1.Dlp;

namespace OutlookAddIn1.Sender
{
    /// <summary>
    /// The sender the panel works for: its mail address (set when the panel is configured for a
    /// mail item) and its mobile phone number (kept in the registry as SENDER_MOBILE_PHONE_NUMBER).
    /// </summary>
    public class Sender
    {
        public static Sender Instance { get; } = new Sender();

        private string emailAddres;

        private Sender()
        {
        }

        public string GetEmailAddres()
        {
            return emailAddres;
        }

        public void SetEmailAddres(string emailAddres)
        {
            this.emailAddres = emailAddres;
        }

        public void SetMobilePhoneNumber(string mobilePhoneNumber)
        {
            ClientToRegistryRegexController.WriteKeyToRegistry(RegistrySetting.SENDER_MOBILE_PHONE_NUMBER.ToString(), mobilePhoneNumber);
        }
    }
}
