/*
 * Recipient verification settings: whether a second method is required or enabled, the allowed
 * methods, the defaults and the password rules. The allowed-method list and PasswordRules start as
 * new objects, while the default method strings and the explanation list start null.
 */
using System.Collections.Generic;
using OutlookAddIn1.Password;
using OutlookAddIn1.Recipient;

namespace OutlookAddIn1.Api.model
{
    public class VerificationOptions
    {
        public bool SecondVerificationMethodRequired { get; set; }
        public bool SecondVerificationMethodEnabled { get; set; }
        public IList<string> AllowedVerificationMethods { get; set; } = new List<string>();
        public string DefaultVerificationMethod { get; set; }
        public string DefaultSecondVerificationMethod { get; set; }
        public PasswordRules PasswordRules { get; set; } = new PasswordRules();

        public IList<Dictionary<string, string>> verificationMethodsExplanation { get; set; }
    }
}
