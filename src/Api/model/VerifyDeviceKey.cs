/*
 * Response wrapper whose Value is a string, alongside Success, Error and ErrorMessage.
 */
namespace OutlookAddIn1.Api.model
{
    public class VerifyDeviceKey
    {
        public bool Success { get; set; }
        public bool Error { get; set; }
        public string ErrorMessage { get; set; }
        public string Value { get; set; }
    }
}
