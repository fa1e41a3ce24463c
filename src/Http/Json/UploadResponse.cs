using OutlookAddIn1.Api;

namespace OutlookAddIn1.Http.Json
{
    /// <summary>
    /// The server's JSON answer to the metadata and each file of a transfer:
    /// { "success": ..., "errorCode": ..., "errorMessage": ..., "value": { "conversationId": ... } }.
    /// The value is present once the last file has been received and the transfer is complete.
    /// </summary>
    public class UploadResponse
    {
        public bool Success { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public TransferModel Value { get; set; }
    }
}
