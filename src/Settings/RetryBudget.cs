namespace OutlookAddIn1.Settings
{
    /// <summary>
    /// A bounded count of retry attempts: consumed once per retry, exhausted when it
    /// reaches zero. A negative initial count is treated as zero.
    /// </summary>
    public class RetryBudget
    {
        private int remaining;

        public RetryBudget(int initial)
        {
            remaining = initial < 0 ? 0 : initial;
        }

        public int Remaining => remaining;

        /// <summary>Consumes one retry; false when the budget is already exhausted.</summary>
        public bool TryConsume()
        {
            if (remaining <= 0) return false;
            remaining--;
            return true;
        }
    }
}
