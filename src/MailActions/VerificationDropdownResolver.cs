using System.Collections.Generic;

namespace OutlookAddIn1.MailActions
{
    /// <summary>
    /// One entry for a verification method dropdown.
    /// </summary>
    public struct VerificationOption
    {
        public string Method { get; }
        public bool Enabled { get; }

        public VerificationOption(string method, bool enabled)
        {
            Method = method;
            Enabled = enabled;
        }
    }

    /// <summary>
    /// What the two verification dropdowns should offer, as lists in display order.
    /// The caller decides how to render a disabled option — this only decides what is
    /// offered and what may be enabled.
    /// </summary>
    public class VerificationDropdownOptions
    {
        public IReadOnlyList<VerificationOption> First { get; }
        public IReadOnlyList<VerificationOption> Second { get; }

        public VerificationDropdownOptions(
            IReadOnlyList<VerificationOption> first,
            IReadOnlyList<VerificationOption> second)
        {
            First = first;
            Second = second;
        }
    }

    /// <summary>
    /// Turns the allowed-method list plus the current selection into the options each
    /// verification dropdown offers.
    /// </summary>
    public static class VerificationDropdownResolver
    {
        /// <summary>
        /// On the first dropdown NONE is offered only when it is not already the current
        /// first method. On the second dropdown NONE is appended when it is not the
        /// current second method and two-factor verification is not required.
        /// </summary>
        public static VerificationDropdownOptions Resolve(
            IEnumerable<string> allowedMethods,
            string method1,
            string method2,
            bool sharedAccessCodeAvailable,
            bool twoFactorRequired)
        {
            var first = new List<VerificationOption>();
            var second = new List<VerificationOption>();

            foreach (string allowed in allowedMethods)
            {
                bool alreadyChosen = allowed == method1 || allowed == method2;

                switch (allowed)
                {
                    case "NONE":
                        if (method1 != "NONE")
                            first.Add(new VerificationOption("NONE", true));
                        break;
                    case "PASSWORD":
                    case "SMS":
                    case "EMAIL_ACCESS_CODE":
                        if (alreadyChosen) break;
                        first.Add(new VerificationOption(allowed, true));
                        second.Add(new VerificationOption(allowed, true));
                        break;
                    case "SHARED_ACCESS_CODE":
                        if (alreadyChosen) break;
                        first.Add(new VerificationOption(allowed, sharedAccessCodeAvailable));
                        second.Add(new VerificationOption(allowed, sharedAccessCodeAvailable));
                        break;
                }
            }

            if (method2 != "NONE" && !twoFactorRequired)
                second.Add(new VerificationOption("NONE", true));

            return new VerificationDropdownOptions(first, second);
        }
    }

    /// <summary>
    /// Which dropdown's help tooltip a verification error belongs to. With no second
    /// method the second dropdown is chosen.
    /// </summary>
    public static class VerificationTooltipResolver
    {
        public static VerificationTooltipTarget Resolve(string method1, string method2, string entryMethod)
        {
            if (method1 == entryMethod)
                return VerificationTooltipTarget.First;

            if (method2 != null && method2 == entryMethod)
                return VerificationTooltipTarget.Second;

            if (method2 == null)
                return VerificationTooltipTarget.Second;

            return VerificationTooltipTarget.None;
        }
    }

    /// <summary>
    /// Whether an already-composed outgoing message carries this session's invite.
    /// The >10 guard keeps a short/empty id from spuriously "matching" everything.
    /// Comparison is ordinal.
    /// </summary>
    public static class InviteDetector
    {
        public static bool HasInvite(string content, string inviteId)
        {
            return inviteId != null && inviteId.Length > 10 && content.Contains(inviteId);
        }
    }
}
