/*
 * Carries a password-rules lookup outcome: a success flag, the rules, or an error message.
 */
using System;

namespace OutlookAddIn1.Password
{
    public class PasswordRulesResult
    {
        public Boolean Success { get; set; }
        public PasswordRules Value { get; set; }
        public string ErrorMessage { get; set; }
    }
}
