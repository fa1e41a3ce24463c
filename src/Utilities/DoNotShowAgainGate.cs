using System;

namespace OutlookAddIn1.Utilities
{
    /// <summary>
    /// Decides whether a "don't show this again" notice should still be shown, given the
    /// stored value of its setting. The two policies are inverted relative to each other.
    /// </summary>
    public static class DoNotShowAgainGate
    {
        public enum ShowPolicy
        {
            /// <summary>
            /// Show only when the stored value is the literal string "False".
            /// </summary>
            ShowWhenEqualsFalse,

            /// <summary>
            /// Show unless the stored value is the literal string "True".
            /// </summary>
            ShowUnlessEqualsTrue
        }

        public static bool ShouldShow(object storedValue, ShowPolicy policy)
        {
            switch (policy)
            {
                case ShowPolicy.ShowWhenEqualsFalse:
                    return storedValue.Equals("False");
                case ShowPolicy.ShowUnlessEqualsTrue:
                    return !storedValue.Equals("True");
                default:
                    throw new ArgumentOutOfRangeException(nameof(policy), policy, null);
            }
        }
    }
}
