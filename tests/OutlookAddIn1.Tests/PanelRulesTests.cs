/*
 * Each test hands fixed inputs, mostly InlineData rows, to one static resolver or evaluator of the
 * panel's rules and checks the answer, so neither Outlook nor a server is involved. Resolve turns
 * a comma list into the allowed methods, and Methods reduces options to their names in their
 * order, so tests can check order as well as membership.
 */
using System.Collections.Generic;
using System.Linq;
using OutlookAddIn1.MailActions;
using OutlookAddIn1.Password;
using OutlookAddIn1.Settings;
using Xunit;

namespace OutlookAddIn1.Tests
{
    /// <summary>
    /// The rules the home page of the right panel rests on (the page itself is WPF and does not
    /// run here): what the verification dropdowns offer, where a help text goes, the amounts of
    /// downloads and days, and the password rule check.
    /// </summary>
    [Collection("CaldeDor")]
    public class PanelRulesTests
    {
        /// <summary>
        /// Resolve splits this on commas without trimming, so a space around a comma would end up
        /// inside a method name.
        /// </summary>
        private const string AllMethods = "NONE,PASSWORD,SMS,EMAIL_ACCESS_CODE,SHARED_ACCESS_CODE";

        private static VerificationDropdownOptions Resolve(string allowed, string method1, string method2, bool sharedAvailable, bool twoFactorRequired)
        {
            return VerificationDropdownResolver.Resolve(allowed.Split(','), method1, method2, sharedAvailable, twoFactorRequired);
        }

        private static List<string> Methods(IEnumerable<VerificationOption> options)
        {
            return options.Select(option => option.Method).ToList();
        }

        /// <summary>
        /// NONE is missing from a dropdown that already has it chosen (rows one and two), from the
        /// second dropdown when two-factor is required (row three), and from the first when the
        /// allowed list lacks it, though the second still offers it (row four).
        /// </summary>
        [Theory]
        [InlineData(AllMethods, "PASSWORD", "NONE", false, true, false)]
        [InlineData(AllMethods, "NONE", "SMS", false, false, true)]
        [InlineData(AllMethods, "PASSWORD", "SMS", true, true, false)]
        [InlineData("PASSWORD,SMS", "PASSWORD", "SMS", false, false, true)]
        public void DropdownsOfferNoneOnlyWhereItCanBeChosen(string allowed, string method1, string method2, bool twoFactorRequired, bool noneFirst, bool noneSecond)
        {
            VerificationDropdownOptions options = Resolve(allowed, method1, method2, true, twoFactorRequired);

            Assert.Equal(noneFirst, Methods(options.First).Contains("NONE"));
            Assert.Equal(noneSecond, Methods(options.Second).Contains("NONE"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SharedAccessCodeIsEnabledOnlyWhenAvailable(bool available)
        {
            // An unavailable shared code stays listed exactly once in each dropdown, as Single
            // demands, and only its Enabled flag follows the argument.
            VerificationDropdownOptions options = Resolve(AllMethods, "PASSWORD", "NONE", available, false);

            Assert.Equal(available, options.First.Single(option => option.Method == "SHARED_ACCESS_CODE").Enabled);
            Assert.Equal(available, options.Second.Single(option => option.Method == "SHARED_ACCESS_CODE").Enabled);
            Assert.All(options.First.Where(option => option.Method != "SHARED_ACCESS_CODE"), option => Assert.True(option.Enabled));
        }

        [Fact]
        public void ChosenMethodsAreNotOfferedAgain()
        {
            // Both chosen methods leave both lists, each dropdown's own choice included; NONE
            // heads the first list and closes the second.
            VerificationDropdownOptions options = Resolve(AllMethods, "PASSWORD", "SMS", true, false);

            Assert.Equal(new[] { "NONE", "EMAIL_ACCESS_CODE", "SHARED_ACCESS_CODE" }, Methods(options.First));
            Assert.Equal(new[] { "EMAIL_ACCESS_CODE", "SHARED_ACCESS_CODE", "NONE" }, Methods(options.Second));
        }

        /// <summary>
        /// Help goes to the dropdown holding the entry method; with method2 null, an entry method
        /// other than method1 still goes to the second, and with both set a method in neither gets
        /// no target.
        /// </summary>
        [Theory]
        [InlineData("SMS", "PASSWORD", "SMS", VerificationTooltipTarget.First)]
        [InlineData("SMS", "PASSWORD", "PASSWORD", VerificationTooltipTarget.Second)]
        [InlineData("SMS", null, "PASSWORD", VerificationTooltipTarget.Second)]
        [InlineData("SMS", "PASSWORD", "EMAIL_ACCESS_CODE", VerificationTooltipTarget.None)]
        public void HelpTextGoesToTheDropdownOfItsMethod(string method1, string method2, string entryMethod, VerificationTooltipTarget expected)
        {
            Assert.Equal(expected, VerificationTooltipResolver.Resolve(method1, method2, entryMethod));
        }

        /// <summary>
        /// 0 with maximum 10 becomes 1 at the minimum, 12 becomes 10 at the maximum, and 1 with
        /// maximum 1 is at both ends at once.
        /// </summary>
        [Theory]
        [InlineData(0, 10, 1, true, false)]
        [InlineData(5, 10, 5, false, false)]
        [InlineData(12, 10, 10, false, true)]
        [InlineData(1, 1, 1, true, true)]
        public void AmountIsClampedToOneAndTheSettingsMaximum(int amount, int max, int value, bool atMin, bool atMax)
        {
            BoundedAmount bounded = BoundedAmount.Clamp(amount, max);

            Assert.Equal(value, bounded.Value);
            Assert.Equal(atMin, bounded.AtMin);
            Assert.Equal(atMax, bounded.AtMax);
        }

        /// <summary>
        /// Text that does not parse gives back the last valid amount passed in, here 3.
        /// </summary>
        [Theory]
        [InlineData("7", 7)]
        [InlineData("abc", 3)]
        public void TypedAmountFallsBackToTheLastValidOne(string typed, int expected)
        {
            Assert.Equal(expected, BoundedAmount.ParseOr(typed, 3));
        }

        /// <summary>
        /// PerRule must come back in this order; after the C# escape the second pattern is \d, one
        /// digit anywhere in the password.
        /// </summary>
        private static readonly List<PasswordRule> Rules = new List<PasswordRule>
        {
            new PasswordRule { Name = "LENGTH", DisplayName = "At least 8 characters", Regex = ".{8,}" },
            new PasswordRule { Name = "DIGIT", DisplayName = "A digit", Regex = "\\d" }
        };

        /// <summary>
        /// A null password fails every rule rather than throwing, and AllValid is the per-rule
        /// results joined by and.
        /// </summary>
        [Theory]
        [InlineData("abcdefg1", true, true)]
        [InlineData("abcdefgh", true, false)]
        [InlineData(null, false, false)]
        public void PasswordIsJudgedPerRule(string password, bool lengthOk, bool digitOk)
        {
            PasswordEvaluation evaluation = PasswordRuleEvaluator.Evaluate(Rules, password);

            Assert.Equal(new[] { "LENGTH", "DIGIT" }, evaluation.PerRule.Select(result => result.Name));
            Assert.Equal(new[] { lengthOk, digitOk }, evaluation.PerRule.Select(result => result.Ok));
            Assert.Equal(lengthOk && digitOk, evaluation.AllValid);
        }

        [Fact]
        public void WithoutRulesEveryPasswordIsValid()
        {
            // A null rule list yields no per-rule results and accepts any password, null included.
            PasswordEvaluation evaluation = PasswordRuleEvaluator.Evaluate(null, null);

            Assert.Empty(evaluation.PerRule);
            Assert.True(evaluation.AllValid);
        }
    }
}
