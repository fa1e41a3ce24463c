/*
 * Fills placeholder tokens in configured subject and body templates and positions a download link
 * inside an existing HTML body. The encryption methods shorten the conversation ID to its first
 * eight characters and take link values from the LinkUtil singleton. The attachments-only method
 * inserts a prefixed link after the opening body tag or before the closing one, depending on the
 * configured location.
 */
using OutlookAddIn1.Api.model;
using OutlookAddIn1.Utilities;
using System;

namespace OutlookAddIn1.Mail
{
    public class PlaceholderReplacer
    {
        public static string DIVCLASS = @"<div class='InviteClass'>" ;
        public static string DIV = "</div>";

        public static string ProcessEncryptionSubject(string template, string cid, string senderEmailAddress)
        {
            if (template.Contains(MailPlaceholders.CID))
            {
                if (!string.IsNullOrEmpty(cid))
                {
                    // [CID] is replaced only when the ID has at least eight characters; a shorter,
                    // null or empty ID leaves the token in the text. For example, "abc" keeps
                    // [CID], while "1234567890" gives "12345678".
                    if (cid.Length >= 8)
                    {
                        template = template.Replace(MailPlaceholders.CID, cid.Substring(0, 8));
                    }
                }
            }

            // Every [FROM] becomes the sender address, whether or not [CID] was handled.
            template = template.Replace(MailPlaceholders.FROM, senderEmailAddress);

            return template;
        }

        public static string ProcessEncryptionBody(string template, string cid, string senderEmailAddress,
            CaldeDorMailItem caldeDorMailItem)
        {
            // The link is fetched even when the template has no [LINK] token.
            string link = LinkUtil.Instance.getLink();
            if (template.Contains(MailPlaceholders.CID))
            {
                if (!string.IsNullOrEmpty(cid))
                {
                    if (cid.Length >= 8)
                    {
                        template = template.Replace(MailPlaceholders.CID, cid.Substring(0, 8));
                    }
                }
            }

            if (template.Contains(MailPlaceholders.LINK))
            {
                template = template.Replace(MailPlaceholders.LINK, link);
            }

            // [URL] receives the raw link and [DATE] receives the panel's maximum storage date.
            template = template.Replace(MailPlaceholders.FROM, senderEmailAddress)
                .Replace(MailPlaceholders.URL, LinkUtil.Instance.getRawLink())
                .Replace(MailPlaceholders.DATE, caldeDorMailItem.RightPanel.ReturnMaxDaysStoreAmountDate());

            return template;
        }
        
        /// <summary>
        /// Puts the downloadlink in the caldedorForAttachmentsOnly configured position
        /// </summary>
        /// <param name="attachmentOnlyV1Settings"></param>
        /// <param name="htmlBody"></param>
        /// <returns></returns>
        public static string ProcessAttachmentOnlyBody(CaldeDorForAttachmentsOnlyV1 attachmentOnlyV1Settings, string htmlBody)
        {
            // The configured prefix text carries the [LINK] token, and that token is replaced by
            // the download link.
            string link = attachmentOnlyV1Settings.AttachmentLinkPrefixText.Replace(MailPlaceholders.LINK, LinkUtil.Instance.getDownloadLink());

            if ("top".Equals(attachmentOnlyV1Settings.AttachmentLinkLocation))
            {
                string bodyTag = "<body";
                int bodyTagIndex = htmlBody.IndexOf(bodyTag);

                if (bodyTagIndex != -1)
                {
                    // The link goes just after the '>' that closes the body start tag, so the
                    // tag's attributes stay intact. For example, "<body class='x'>Hi" becomes
                    // "<body class='x'>" + link + "<br/><br/>Hi".
                    htmlBody = htmlBody.Insert(htmlBody.IndexOf(">", bodyTagIndex) + 1, link  + "<br/><br/>");
                }
                else
                {
                    htmlBody = link + "<br/><br/>" + htmlBody;
                }
            }
            else if ("bottom".Equals(attachmentOnlyV1Settings.AttachmentLinkLocation))
            {
                string bodyCloseTag = "</body>";
                int bodyCloseIndex = htmlBody.IndexOf(bodyCloseTag);
                if (bodyCloseIndex != -1) 
                {
                    // The link goes directly before </body>, preceded by two line breaks. Without
                    // that tag, the link is appended at the very end.
                    htmlBody = htmlBody.Insert(bodyCloseIndex, "<br/><br/>" + link);
                }
                else
                {
                    htmlBody = htmlBody + "<br/><br/>" + link;
                }
            }
            // A location other than exactly "top" or "bottom" (the check is case-sensitive)
            // returns the body unchanged.
            return htmlBody;
        }
    }
}
