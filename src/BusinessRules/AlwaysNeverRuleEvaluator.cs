using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using static OutlookAddIn1.Api.model.BusinessRulesV1;

namespace OutlookAddIn1.BusinessRules
{
    /// <summary>
    /// Result of matching recipient addresses against the company's ALWAYS/NEVER
    /// send rules. NeverWithCaldeDor: every recipient matched a NEVER rule and none
    /// matched an ALWAYS rule. AlwaysWithCaldeDor: a recipient matched an ALWAYS rule.
    /// </summary>
    public class AlwaysNeverRuleOutcome
    {
        public bool NeverWithCaldeDor { get; set; }
        public bool AlwaysWithCaldeDor { get; set; }
    }

    /// <summary>
    /// Pure matcher: only the rule objects and the recipient address strings go in;
    /// an AlwaysNeverRuleOutcome comes out. Each recipient is parsed as a MailAddress
    /// and its host used for the domain comparison, so an address that is not a
    /// well-formed email raises FormatException.
    /// </summary>
    public static class AlwaysNeverRuleEvaluator
    {
        public static AlwaysNeverRuleOutcome Evaluate(
            IList<string> recipientAddresses, CaldeDorSendRule alwaysRule, CaldeDorSendRule neverRule)
        {
        var outcome = new AlwaysNeverRuleOutcome();
        string[] recipients = recipientAddresses.ToArray();
        bool neverWithCaldeDor = false;

        int matchNever = 0;
        foreach (string recipient in recipients)
        {
            string domain = new MailAddress(recipient).Host;

            if (neverRule.Enabled &&
                (neverRule.EmailList.Contains(recipient, StringComparer.CurrentCultureIgnoreCase) ||
                 (neverRule.DomainList.Contains(domain, StringComparer.CurrentCultureIgnoreCase) &&
                  (!alwaysRule.Enabled || !alwaysRule.EmailList.Contains(recipient, StringComparer.CurrentCultureIgnoreCase)))))
            {
                // The recipient matched NEVER and ALWAYS, or Only NEVER
                // The NEVER Rule is the winning rule
                neverWithCaldeDor = true;
                matchNever++;
            }

            if (alwaysRule.Enabled &&
                (alwaysRule.EmailList.Contains(recipient, StringComparer.CurrentCultureIgnoreCase) ||
                 (alwaysRule.DomainList.Contains(domain, StringComparer.CurrentCultureIgnoreCase) &&
                  (!neverRule.Enabled || !neverRule.EmailList.Contains(recipient, StringComparer.CurrentCultureIgnoreCase)))))
            {
                // The recipient matched ALWAYS and NEVER, or Only ALWAYS
                // The ALWAYS rule is the winning rule
                outcome.AlwaysWithCaldeDor = true;
                return outcome;
            }
        }

        if (neverWithCaldeDor && matchNever >= recipients.Length)
        {
            outcome.NeverWithCaldeDor = true;
        }

        return outcome;
        }
    }
}
