namespace OutlookAddIn1.Settings
{
    /// <summary>
    /// A size or count amount clamped to [1, max], together with whether that value
    /// hit the lower or upper bound.
    /// </summary>
    public struct BoundedAmount
    {
        public int Value { get; }
        public bool AtMin { get; }
        public bool AtMax { get; }

        public BoundedAmount(int value, bool atMin, bool atMax)
        {
            Value = value;
            AtMin = atMin;
            AtMax = atMax;
        }

        public static BoundedAmount Clamp(int amount, int max)
        {
            if (amount < 1) amount = 1;
            if (amount > max) amount = max;
            return new BoundedAmount(amount, amount == 1, amount == max);
        }

        /// <summary>Parses the user's text, falling back to lastValid when it doesn't parse.</summary>
        public static int ParseOr(string raw, int lastValid)
        {
            return int.TryParse(raw, out int amount) ? amount : lastValid;
        }
    }
}
