using OutlookAddIn1.Api;
using OutlookAddIn1.Properties;
using OutlookAddIn1.Sys;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1.Sender
{
    public class PhoneNumberValidator
    {
        public static PhoneNumberValidator Instance { get; } = new PhoneNumberValidator();

        private PhoneNumberValidator()
        {
        }

        /// <summary>
        /// Lets the server validate the mobile number; on success the value is the number as the
        /// server formats it.
        /// </summary>
        public Result<string> Validate(string mobileNumber)
        {
            TypedApiResult<string> result = APIManager.ValidateMobileNr(mobileNumber).Result;
            if (result != null && result.Success)
            {
                return Result<string>.Success(result.Value);
            }
            EventLogger.LogDebug("Mobile number is not valid.", "");
            return Result<string>.Error(Text.msisdnSenderWrong);
        }
    }
}
