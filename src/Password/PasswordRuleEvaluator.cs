using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace OutlookAddIn1.Password
{
    /// <summary>
    /// Per-rule evaluation result: one entry per rule, plus whether all rules passed.
    /// </summary>
    public class PasswordEvaluation
    {
        public IReadOnlyList<PasswordRuleResult> PerRule { get; }
        public bool AllValid { get; }

        public PasswordEvaluation(IReadOnlyList<PasswordRuleResult> perRule, bool allValid)
        {
            PerRule = perRule;
            AllValid = allValid;
        }
    }

    public struct PasswordRuleResult
    {
        public string Name { get; }
        public bool Ok { get; }

        public PasswordRuleResult(string name, bool ok)
        {
            Name = name;
            Ok = ok;
        }
    }

    /// <summary>
    /// Evaluates a password against a list of regular-expression rules, per rule
    /// and as a whole. A null password is evaluated as the empty string.
    /// </summary>
    public static class PasswordRuleEvaluator
    {
        public static PasswordEvaluation Evaluate(IList<PasswordRule> rules, string password)
        {
            var perRule = new List<PasswordRuleResult>();
            bool allValid = true;
            if (rules != null)
            {
                foreach (PasswordRule rule in rules)
                {
                    bool ok = new Regex(rule.Regex).Matches(password ?? "").Count > 0;
                    if (!ok) allValid = false;
                    perRule.Add(new PasswordRuleResult(rule.Name, ok));
                }
            }
            return new PasswordEvaluation(perRule, allValid);
        }
    }
}
