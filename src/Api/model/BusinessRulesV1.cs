/*
 * Business-rule settings as carried in PluginSettingsV2: a master switch, attachment scanning, an
 * internal-domain switch and one object per rule. Each rule object has its own Enabled flag plus a
 * pattern, threshold, word list or address and domain lists. The nested classes hold data only and
 * carry no logic.
 */
using System.Collections.Generic;

namespace OutlookAddIn1.Api.model
{
    public class BusinessRulesV1
    {
        public bool Enabled { get; set; }
        public bool ScanAttachments { get; set; }
        public SensitivityMailRule ConfidentialMailRule { get; set; }
        public bool EnabledForInternalDomains { get; set; }
        public RegexRule BsnRule { get; set; }
        public RegexRule IbanRule { get; set; }
        public CaldeDorSendRule AlwaysCaldedorRule { get; set; }
        public CaldeDorSendRule NeverCaldedorRule { get; set; }
        public RegexRule CreditCardRule { get; set; }
        public ThresholdRule CheckBccRule { get; set; }
        public WordListRule WordlistRule { get; set; }

        public class RegexRule
        {
            public bool Enabled { get; set; }
            public string Regex { get; set; }
        }

        public class ThresholdRule
        {
            public bool Enabled { get; set; }
            public int Threshold { get; set; }
        }

        public class SensitivityMailRule
        {
            public bool Enabled { get; set; }
        }

        public class WordListRule
        {
            /// <summary>
            /// The lists in these rules are not initialized and stay null until assigned; an unset
            /// Threshold is 0.
            /// </summary>
            public List<string> WordList { get; set; }
            public bool Enabled { get; set; }
        }

        public class CaldeDorSendRule
        {
            public bool Enabled { get; set; }
            public List<string> EmailList { get; set; }
            public List<string> DomainList { get; set; }
        }
    }
}
