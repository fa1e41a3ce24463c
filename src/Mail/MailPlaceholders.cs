/*
 * Holds the bracketed tokens that mail templates contain and that PlaceholderReplacer swaps for
 * sender, link, conversation ID, URL and date values.
 */
namespace OutlookAddIn1.Mail
{
    public class MailPlaceholders
    {
        public static readonly string FROM = "[FROM]";
        public static readonly string LINK = "[LINK]";
        public static readonly string CID = "[CID]";
        public static readonly string URL = "[URL]";
        public static readonly string SENDER_NAME = "[SENDER_NAME]";
        public static readonly string DATE = "[DATE]";
    }     
}
