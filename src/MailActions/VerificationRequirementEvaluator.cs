namespace OutlookAddIn1.MailActions
{
    /// <summary>
    /// Why a verification setup is unacceptable for sending. Ok means it passes.
    /// </summary>
    public enum VerificationRequirement
    {
        Ok,
        SharedCodeUnavailableMethod1,
        SharedCodeUnavailableMethod2,
        PasswordInvalidMethod1,
        PasswordInvalidMethod2,
        SecondMethodRequired,
        SenderMobileInvalid
    }

    /// <summary>
    /// Which dropdown a verification tooltip is about.
    /// </summary>
    public enum VerificationTooltipTarget
    {
        First,
        Second,
        None
    }

    /// <summary>
    /// Decides whether the current verification setup (method dropdowns, company
    /// validation flag, password policy, sender mobile) is acceptable for sending, and
    /// names the first failing requirement. Both methods are checked for
    /// SHARED_ACCESS_CODE and PASSWORD; the sender-mobile check applies when either
    /// method is SMS.
    /// </summary>
    public static class VerificationRequirementEvaluator
    {
        public static VerificationRequirement Evaluate(
            string method1,
            string method2,
            bool companyValidationDisabled,
            bool twoMethodRequired,
            bool passwordListValid,
            bool passwordEmpty,
            bool senderMobileValid,
            bool senderMobileEmpty)
        {
            if (method1 == "SHARED_ACCESS_CODE" && companyValidationDisabled)
                return VerificationRequirement.SharedCodeUnavailableMethod1;

            if (method2 == "SHARED_ACCESS_CODE" && companyValidationDisabled)
                return VerificationRequirement.SharedCodeUnavailableMethod2;

            if (method1 == "PASSWORD" && (!passwordListValid || passwordEmpty))
                return VerificationRequirement.PasswordInvalidMethod1;

            if (method2 == "PASSWORD" && (!passwordListValid || passwordEmpty))
                return VerificationRequirement.PasswordInvalidMethod2;

            if (twoMethodRequired && method2 == "NONE")
                return VerificationRequirement.SecondMethodRequired;

            if ((method1 == "SMS" || method2 == "SMS") && (!senderMobileValid || senderMobileEmpty))
                return VerificationRequirement.SenderMobileInvalid;

            return VerificationRequirement.Ok;
        }
    }
}
