/*
 * Records whether a check passed and, only when it failed, the message to show. Instances come
 * from Success or Error, and callers test IsInValid before reading GetErrorMessage.
 */
namespace OutlookAddIn1.Sys
{
    /// <summary>
    /// The outcome of a check: valid, or invalid with the message to show.
    /// </summary>
    public class ValidationResult
    {
        private readonly bool valid;
        private readonly string errorMessage;

        private ValidationResult(bool valid, string errorMessage)
        {
            this.valid = valid;
            this.errorMessage = errorMessage;
        }

        public static ValidationResult Success()
        {
            // A valid result carries a null message, so GetErrorMessage gives null here.
            return new ValidationResult(true, null);
        }

        public static ValidationResult Error(string errorMessage)
        {
            return new ValidationResult(false, errorMessage);
        }

        public bool IsInValid()
        {
            return !valid;
        }

        public string GetErrorMessage()
        {
            return errorMessage;
        }
    }
}
