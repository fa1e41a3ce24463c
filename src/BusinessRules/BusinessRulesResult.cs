namespace OutlookAddIn1.BusinessRules
{
    /// <summary>
    /// What the business rules found in a message: the matched text and where it was found
    /// (Subject, Body, Location or Attachment).
    /// </summary>
    public class BusinessRulesResult
    {
        public bool MatchFound { get; set; }
        public string Match { get; set; }
        public string MatchLocation { get; set; }
    }
}
