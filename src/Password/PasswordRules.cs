/*
 * Groups password rules under a title with an enabled flag; Rules stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace OutlookAddIn1.Password
{
    public class PasswordRules
    {
        public Boolean Enabled { get; set; }
        public string Title { get; set; }
        public IList<PasswordRule> Rules { get; set; }

        public PasswordRules()
        {
        }
    }
}
