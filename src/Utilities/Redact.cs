namespace OutlookAddIn1.Utilities
{
    /// <summary>
    /// Presence-only rendering for diagnostic output: the value itself never reaches a
    /// log line, but whether it was set, distinctly empty, or absent stays visible.
    /// </summary>
    public static class Redact
    {
        public static string Secret(string value)
        {
            if (value == null) return "(null)";
            if (value.Length == 0) return "(empty)";
            return "(set, " + value.Length + " chars)";
        }
    }
}
