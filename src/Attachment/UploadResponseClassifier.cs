namespace OutlookAddIn1.Attachment
{
    /// <summary>
    /// What the backend service reported about an upload.
    /// </summary>
    public enum UploadOutcome
    {
        Ok,
        Retry,
        GeneralError,
        VirusFound,
        DeviceKeyInvalid,
        ServerRejected,
        GeneratedPassword,
        IoError
    }

    /// <summary>
    /// Classifies the service's response text for one upload. The check order matters:
    /// the first matching check decides the outcome.
    /// </summary>
    public static class UploadResponseClassifier
    {
        public static UploadOutcome Classify(string response)
        {
            if (response == null) return UploadOutcome.GeneralError;
            if (response.Equals("try again")) return UploadOutcome.Retry;
            if (response.Contains("VIRUS_FOUND")) return UploadOutcome.VirusFound;
            if (response.Contains("DEVICE_API_KEY_INVALID")) return UploadOutcome.DeviceKeyInvalid;
            if (response.Contains("success\":false")) return UploadOutcome.ServerRejected;
            if (response.Contains("generatedPassword")) return UploadOutcome.GeneratedPassword;
            if (response.Contains("IoException")) return UploadOutcome.IoError;
            return UploadOutcome.Ok;
        }
    }
}
