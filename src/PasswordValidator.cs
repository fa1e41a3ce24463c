/*
 * On construction, builds a table of the configured password rules keyed by display name, each
 * value starting as false, and keeps the rule list itself alongside it.
 */
using OutlookAddIn1.Password;
using System.Collections.Generic;

#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable CA1057 // String URI overloads call System.Uri constructors
#pragma warning disable CA1056 // Change type of parameter url from string to System.Uri
#pragma warning disable CA1055 // URI-like return values should not be strings
#pragma warning disable CA1716 // Identifiers should not match keywords
#pragma warning disable CA1508 // Avoid dead conditional code
#pragma warning disable CA1031 // Do not catch general exception types
#pragma warning disable S1104 // Prefix non-constant static fields with "s_" and use PascalCase for the rest.
#pragma warning disable S101 // Types should be named in PascalCase
#pragma warning disable S3358 // Ternary operators should not be nested
#pragma warning disable CS1591

namespace OutlookAddIn1
{
    public class PasswordValidator
    {
        /// <summary>
        /// Keys are rule display names; the values start as false and are left for other code to
        /// update.
        /// </summary>
        public Dictionary<string, bool> rulesDictionary { get; set; } = new Dictionary<string, bool>();
        public IList<PasswordRule> passwordRules { get; }

        public PasswordValidator()
        {
            passwordRules = CaldeDor.PasswordRules.Rules;
            SetPasswordDictionary(CaldeDor.PasswordRules);
        }

        private void SetPasswordDictionary(PasswordRules passwordRules)
        {
            // When the configured rules are null, the dictionary stays empty and passwordRules is
            // null too.
            if (passwordRules.Rules == null) return;

            foreach (var rule in passwordRules.Rules)
            {
                // Add throws if two rules share a display name, which makes the constructor fail.
                rulesDictionary.Add(rule.DisplayName, false);
            }
        }
    }
}
