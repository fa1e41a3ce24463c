using Newtonsoft.Json;

namespace OutlookAddIn1.Api
{
    /// <summary>
    /// Name and size of a file of a transfer, as sent to the server.
    /// </summary>
    public class FileMetadata
    {
        [JsonProperty("filename")]
        public string Filename { get; private set; }

        [JsonProperty("size")]
        public long Size { get; private set; }

        public FileMetadata(string filename, long size)
        {
            Filename = filename;
            Size = size;
        }
    }
}
