/*
 * Holds one named password rule: a display name, a numeric value, a regex pattern string and an
 * error message.
 */
using System;
using System.Text.RegularExpressions;

namespace OutlookAddIn1.Password
{
    public class PasswordRule
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public Int32 Value { get; set; }
        public string Regex { get; set; }
        public string ErrorMessage { get; set; }
    }
}
