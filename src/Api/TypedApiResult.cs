/*
 * Holds a server answer that carries a typed value, and builds failed answers on the client side.
 */
using System.Net;

namespace OutlookAddIn1.Api
{
    /// <summary>
    /// The server's answer with a typed value: { "success": ..., "value": ..., "errorMessage": ... }.
    /// </summary>
    public class TypedApiResult<T>
    {
        public bool Success { get; set; }
        public T Value { get; set; }
        public string ErrorMessage { get; set; }

        public static TypedApiResult<T> Error(string errorMessage)
        {
            return new TypedApiResult<T> { Success = false, ErrorMessage = errorMessage };
        }

        public static TypedApiResult<T> Error(HttpStatusCode statusCode, string reason)
        {
            // For example, HttpStatusCode.NotFound with reason "Not Found" gives the message "404
            // Not Found".
            return Error((int)statusCode + " " + reason);
        }
    }
}
