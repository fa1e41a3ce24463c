namespace OutlookAddIn1.Api
{
    /// <summary>
    /// The wire format for identifying the sender to the backend: SMS verification
    /// identifies the sender as "email|mobile", every other method identifies them by
    /// email alone.
    /// </summary>
    public static class SenderIdentity
    {
        public static string Format(string email, string mobileNumber, bool useSmsVerification)
        {
            return useSmsVerification ? email + "|" + mobileNumber : email;
        }
    }
}
