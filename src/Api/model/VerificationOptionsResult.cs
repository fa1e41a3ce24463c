/*
 * Response wrapper carrying VerificationOptions in Value, with Success, Error and ErrorMessage.
 */
namespace OutlookAddIn1.Api.model
{
    public class VerificationOptionsResult
    {
        public bool Success { get; set; }
        public bool Error { get; set; }
        public string ErrorMessage { get; set; }
        public VerificationOptions Value { get; set; }
    }
}
