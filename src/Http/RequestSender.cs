using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OutlookAddIn1.Api;
using OutlookAddIn1.Utilities;

namespace OutlookAddIn1.Http
{
    /// <summary>
    /// Sends a transfer to the CaldeDor server: first its metadata (SEND_OUTLOOK_TRANSFER, JSON),
    /// then each file (SENDFILE, multipart form with transferId, index, size and file). Each call
    /// returns the server's answer text, to be classified by UploadResponseClassifier, or null when
    /// the server could not be reached.
    /// </summary>
    public static class RequestSender
    {
        // Uploads of large files take longer than HttpClient's default timeout; the send is ended
        // through the cancellation token instead.
        private static readonly HttpClient httpClient = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public static Task<string> SendMetadata(Dictionary<string, string> metadata, string sender, CancellationToken cancellationToken)
        {
            var request = CreateRequest(EndPoint.SEND_OUTLOOK_TRANSFER, sender);
            request.Content = new StringContent(JsonConvert.SerializeObject(metadata), Encoding.UTF8, "application/json");
            return Send(request, cancellationToken);
        }

        /// <summary>
        /// Uploads file number index of the transfer; bytesSent is told each block that went out.
        /// </summary>
        public static async Task<string> SendFile(string transferId, int index, string filePath, string fileName, string sender, Action<long> bytesSent, CancellationToken cancellationToken)
        {
            using (var stream = File.OpenRead(filePath))
            using (var content = new MultipartFormDataContent())
            {
                content.Add(new StringContent(transferId), "transferId");
                content.Add(new StringContent(index.ToString()), "index");
                content.Add(new StringContent(stream.Length.ToString()), "size");
                content.Add(new ProgressStreamContent(stream, bytesSent, cancellationToken), "file", fileName);

                var request = CreateRequest(EndPoint.SENDFILE, sender);
                request.Content = content;
                return await Send(request, cancellationToken).ConfigureAwait(false);
            }
        }

        private static HttpRequestMessage CreateRequest(EndPoint endPoint, string sender)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, EndpointMapper.GetEndPointAddress(endPoint));
            request.Headers.Add("FC-API-Key", Config.Instance.APIKey);
            request.Headers.Add("FC-Sender", sender);
            string deviceApiKey = Config.GetUserApiKeyForSender(sender);
            if (!string.IsNullOrEmpty(deviceApiKey))
            {
                request.Headers.Add("FC-Device-API-Key", deviceApiKey);
            }
            return request;
        }

        private static async Task<string> Send(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                using (request)
                using (var response = await httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        EventLogger.LogError("CaldeDor server returned the following status code: " + response.StatusCode + " with reason: " + response.ReasonPhrase, "");
                    }
                    return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
            catch (HttpRequestException e)
            {
                EventLogger.LogError("Could not reach the CaldeDor server: " + e.Message + "\n" + e.InnerException?.Message, "");
                return null;
            }
        }
    }
}
