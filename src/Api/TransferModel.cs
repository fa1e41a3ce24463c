namespace OutlookAddIn1.Api
{
    /// <summary>
    /// The server's answer to a completed transfer: the conversation the download link points to.
    /// </summary>
    public class TransferModel
    {
        public string ConversationId { get; set; }
    }
}
