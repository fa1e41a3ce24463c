/*
 * Outcome of a business-rules scan: whether a rule matched, the matched text and its location;
 * ToString gives its JSON form.
 */
using Newtonsoft.Json;

namespace OutlookAddIn1.Api.model
{
    public class BusinessRulesScanResult
    {
        public bool MatchFound { get; set; }
        public string Match { get; set; }
        public string MatchLocation { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
