/*
 * Attachments-only mode settings; when AttachmentsOnlyEnabled is set, MetadataCreator blanks the
 * transfer's subject and comment.
 */
namespace OutlookAddIn1.Api.model
{
    public class CaldeDorForAttachmentsOnlyV1
    {
        public bool AttachmentsOnlyEnabled { get; set; }
        public string AttachmentLinkPrefixText { get; set; }
        public string AttachmentLinkLocation { get; set; }
    }
}
