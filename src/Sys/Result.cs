/*
 * Carries either a success value or an error message. The constructor is private, so instances
 * come only from Success or Error. Callers check IsError before choosing GetValue or
 * GetErrorMessage.
 */
namespace OutlookAddIn1.Sys
{
    /// <summary>
    /// The outcome of an operation inside the add-in: a value on success, an error message otherwise.
    /// </summary>
    public class Result<T>
    {
        private readonly bool success;
        private readonly T value;
        private readonly string errorMessage;

        private Result(bool success, T value, string errorMessage)
        {
            this.success = success;
            this.value = value;
            this.errorMessage = errorMessage;
        }

        public static Result<T> Success(T value)
        {
            // The error message stays null on success.
            return new Result<T>(true, value, null);
        }

        public static Result<T> Error(string errorMessage)
        {
            // GetValue on an error result gives default(T), such as null or zero, and does not
            // throw.
            return new Result<T>(false, default(T), errorMessage);
        }

        public bool IsSuccess()
        {
            return success;
        }

        public bool IsError()
        {
            return !success;
        }

        public T GetValue()
        {
            return value;
        }

        public string GetErrorMessage()
        {
            return errorMessage;
        }
    }
}
