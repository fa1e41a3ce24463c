using System;
using OutlookAddIn1.Properties;

namespace OutlookAddIn1.Progress
{
    /// <summary>
    /// Model for ProgressForm.
    /// </summary>
    public class ProgressModel
    {
        /// <summary>
        /// Bytes uploaded in upload. Divide on Total to get progress.
        /// </summary>
        public long BytesUploaded { get; private set; }

        /// <summary>
        /// Should the window be hidden?
        /// </summary>
        public bool HideForm { get; private set; }
        /// <summary>
        /// Has an error occured
        /// </summary>
        public bool IsError { get; private set; }
        /// <summary>
        /// Error message
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Show the form
        /// </summary>
        public bool Show { get; private set; }
        /// <summary>
        /// Finished show sending finished message.
        /// </summary>
        public bool Finished { get; private set; }

        /// <summary>
        /// Model with amount of bytes uploaded.
        /// </summary>
        /// <param name="bytesUploaded"></param>
        public ProgressModel(long bytesUploaded)
        {
            BytesUploaded = bytesUploaded;
        }

        private ProgressModel()
        {
        }

        /// <summary>
        /// Model with start flag.
        /// </summary>
        /// <returns></returns>
        public static ProgressModel Start()
        {
            return new ProgressModel()
            {
                Show = true,
            };
        }

        /// <summary>
        /// Model with finish flag.
        /// </summary>
        /// <returns></returns>
        public static ProgressModel Finish()
        {
            return new ProgressModel()
            {
                Finished = true
            };
        }

        /// <summary>
        /// Hide form model.
        /// </summary>
        /// <returns></returns>
        public static ProgressModel Hide()
        {
            return new ProgressModel()
            {
                HideForm = true
            };
        }

        /// <summary>
        /// Model with error and error message.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static ProgressModel Error(string errorMessage)
        {
            return new ProgressModel()
            {
                IsError = true,
                ErrorMessage = errorMessage
            };
        }
    }
}
