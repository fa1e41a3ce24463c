/*
 * Defines a fixed set of display languages, each pairing a native display name with a two-letter
 * code, and finds one of them by its code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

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
    public class Languages
    {
        public static readonly Language ENGLISH = new Language("English", "en");
        public static readonly Language DUTCH = new Language("Nederlands", "nl");
        public static readonly Language SWEDISH = new Language("Svenska", "sv");
        public static readonly Language FINNISH = new Language("Suomi", "fi");
        public static readonly Language NORWEGIAN = new Language("Norsk", "no");
        public static readonly Language DANISH = new Language("Dansk", "da");
        public static readonly Language GERMAN = new Language("Deutsch", "de");
        /// <summary>
        /// The lookup walks this list in order, so the first entry with a matching code wins;
        /// because this is a public mutable field, entries added or removed elsewhere change what
        /// the lookup can find.
        /// </summary>
        public static List<Language> List = new List<Language>() { ENGLISH, DUTCH, SWEDISH, FINNISH, NORWEGIAN, DANISH, GERMAN };

        /// <summary>
        /// Instances cannot change after construction, since both properties are get-only.
        /// </summary>
        public class Language
        {
            public string DisplayName { get; }
            public string LanguageCode { get; }

            public Language(string displayName, string languageCode)
            {
                DisplayName = displayName;
                LanguageCode = languageCode;
            }
        }

        public static Language GetLanguageWithLanguageCode(string languageCode)
        {
            // The comparison is ordinal and case-sensitive, so "nl" finds Nederlands while "NL"
            // returns null; null is also returned for a null or unknown code, and callers must
            // handle that.
            return List.FirstOrDefault(language => language.LanguageCode.Equals(languageCode));
        }
    }
}
