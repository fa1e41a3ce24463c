/*
 * Builds the message shown when an appointment is blocked by filling two placeholders in a
 * localized template. One placeholder takes the matched text and the other takes a translated name
 * for where the match was found.
 */
using OutlookAddIn1.Properties;
using System;

namespace OutlookAddIn1.BusinessRules
{
    public class BusinessRulesHelper
    {

        public static String GetAppointmentBlockedMessage(BusinessRulesResult result)
        {
            // [SMA] becomes the quoted translated location and [WCSI] becomes the quoted match.
            // For example, a location of "body" turns into the Text.TheMessage string wrapped in
            // double quotes.
            return Text.AppointmentItemDLP.Replace("[SMA]", "\"" + getMatchLocationTranslation(result.MatchLocation) + "\"").
                Replace("[WCSI]", "\"" + result.Match + "\"");
        }

        private static string getMatchLocationTranslation(string matchLocation)
        {
            if ("Subject".Equals(matchLocation, StringComparison.OrdinalIgnoreCase))
            {
                return Text.Subject;
            } 
            else if ("Body".Equals(matchLocation, StringComparison.OrdinalIgnoreCase))
            {
                return Text.TheMessage;
            }
            else if ("Location".Equals(matchLocation, StringComparison.OrdinalIgnoreCase))
            {
                return Text.TheLocation;
            }
            else if ("Attachment".Equals(matchLocation, StringComparison.OrdinalIgnoreCase))
            {
                return Text.TheAttachments;
            }

            // Unrecognized locations, including null, pass through untranslated.
            return matchLocation;
        }
    }
}
