/*
 * Streams a file as HTTP request content in blocks of up to 81,920 bytes and reports each block's
 * byte count to a callback, so an upload can show progress. RequestSender adds it as the file part
 * of a multipart form.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace OutlookAddIn1.Http
{
    /// <summary>
    /// Request content that streams a file and tells, after each block, how many bytes were sent.
    /// </summary>
    internal class ProgressStreamContent : HttpContent
    {
        private const int BUFFER_SIZE = 81920;

        private readonly Stream stream;
        private readonly Action<long> bytesSent;
        private readonly CancellationToken cancellationToken;

        public ProgressStreamContent(Stream stream, Action<long> bytesSent, CancellationToken cancellationToken)
        {
            this.stream = stream;
            this.bytesSent = bytesSent;
            this.cancellationToken = cancellationToken;
        }

        protected override async Task SerializeToStreamAsync(Stream target, TransportContext context)
        {
            var buffer = new byte[BUFFER_SIZE];
            int read;
            // ReadAsync returns 0 at the end of the stream, which ends the loop; the token can
            // stop both the read and the write.
            while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false)) > 0)
            {
                await target.WriteAsync(buffer, 0, read, cancellationToken).ConfigureAwait(false);
                bytesSent?.Invoke(read);
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            // Gives the stream's Length as the content length, so the stream must know its length,
            // as a file stream does.
            length = stream.Length;
            return true;
        }
    }
}
