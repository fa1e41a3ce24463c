namespace OutlookAddIn1.Api
{
    /// <summary>
    /// The server's answer without a value: { "success": ..., "errorMessage": ... }.
    /// </summary>
    public class ApiResult
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }

        public ApiResult()
        {
        }

        public ApiResult(bool success)
        {
            Success = success;
        }
    }
}
