// Stand-in for the CaldeDor server's transfer upload: the Outlook add-in sends a transfer's
// metadata (SEND_OUTLOOK_TRANSFER, JSON) and then each file (SENDFILE, multipart form with
// transferId, index, size and file); the transfer is complete, with a conversation id, once all its
// files are in.
// Stored under <data>/uploads/<transferId>/: metadata.json, files/<index> (+ .name), complete.json.
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http.Features;

public static class UploadEndpoints
{
    // The EICAR antivirus test signature stands for a virus (kept in two parts so this file is not one).
    private static readonly byte[] EicarSignature = Encoding.ASCII.GetBytes(@"X5O!P%@AP[4\PZX54(P^)7CC)7}$" + "EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*");
    private static readonly Regex TransferIdPattern = new Regex("^[A-Za-z0-9_-]{1,64}$");
    private static readonly object CompletionLock = new object();

    private sealed class Completion
    {
        public string ConversationId { get; set; }
    }

    public static void MapUploadEndpoints(this WebApplication app)
    {
        app.MapPost("/CaldeDor/api/outlook/transfer", ReceiveMetadata);
        app.MapPost("/CaldeDor/api/outlook/transfer/file", ReceiveFile);
    }

    private static async Task<IResult> ReceiveMetadata(HttpRequest request)
    {
        IResult refused = StandInConfig.CheckKeys(request, StandInConfig.Language(request));
        if (refused != null) return refused;

        Dictionary<string, string> metadata;
        try
        {
            metadata = await JsonSerializer.DeserializeAsync<Dictionary<string, string>>(request.Body);
        }
        catch (JsonException)
        {
            return StandInConfig.Failure("The metadata is not valid JSON.");
        }

        string transferId = metadata?.GetValueOrDefault("ids");
        if (transferId == null || !TransferIdPattern.IsMatch(transferId)) return StandInConfig.Failure("Invalid transfer id.");
        if (StandInStore.IsTransferIdUsed(transferId)) return StandInConfig.Failure("The transfer id has already been used.");
        if (!int.TryParse(metadata.GetValueOrDefault("nrOfFilesInTransfer"), out int fileCount) || fileCount < 0)
        {
            return StandInConfig.Failure("Invalid number of files.");
        }

        string folder = TransferFolder(transferId);
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "metadata.json"), JsonSerializer.Serialize(metadata));

        lock (CompletionLock)
        {
            return fileCount == 0 ? Complete(transferId, metadata) : StandInConfig.Success();
        }
    }

    private static async Task<IResult> ReceiveFile(HttpRequest request)
    {
        // Files of any size: no request body limit here.
        var bodySize = request.HttpContext.Features.Get<IHttpMaxRequestBodySizeFeature>();
        if (bodySize != null && !bodySize.IsReadOnly) bodySize.MaxRequestBodySize = null;

        IResult refused = StandInConfig.CheckKeys(request, StandInConfig.Language(request));
        if (refused != null) return refused;

        IFormCollection form = await new FormFeature(request, new FormOptions { MultipartBodyLengthLimit = long.MaxValue })
            .ReadFormAsync(request.HttpContext.RequestAborted);
        string transferId = form["transferId"];
        IFormFile file = form.Files["file"];

        if (transferId == null || !TransferIdPattern.IsMatch(transferId)) return StandInConfig.Failure("Invalid transfer id.");
        Dictionary<string, string> metadata = ReadMetadata(transferId);
        if (metadata == null) return StandInConfig.Failure("Unknown transfer.");
        if (File.Exists(Path.Combine(TransferFolder(transferId), "complete.json"))) return StandInConfig.Failure("The transfer is already complete.");
        int fileCount = int.Parse(metadata["nrOfFilesInTransfer"]);
        if (!int.TryParse(form["index"], out int index) || index < 0 || index >= fileCount) return StandInConfig.Failure("Invalid file index.");
        if (file == null) return StandInConfig.Failure("No file received.");

        string filesFolder = Path.Combine(TransferFolder(transferId), "files");
        string path = Path.Combine(filesFolder, index.ToString());
        try
        {
            Directory.CreateDirectory(filesFolder);
            using (var target = File.Create(path))
            {
                await file.CopyToAsync(target, request.HttpContext.RequestAborted);
            }
        }
        catch (IOException e)
        {
            return Results.Json(new { error = "IoException", errorMessage = e.Message }, statusCode: 500);
        }

        if (long.TryParse(form["size"], out long size) && size != new FileInfo(path).Length)
        {
            // Not everything arrived: the add-in sends the file again.
            File.Delete(path);
            return Results.Text("try again");
        }
        if (ContainsVirus(path))
        {
            File.Delete(path);
            return StandInConfig.Failure("A virus was found in " + file.FileName, StatusCodes.Status400BadRequest, "VIRUS_FOUND");
        }
        File.WriteAllText(path + ".name", Path.GetFileName(file.FileName));

        lock (CompletionLock)
        {
            bool allFilesIn = Directory.GetFiles(filesFolder, "*.name").Length == fileCount;
            return allFilesIn ? Complete(transferId, metadata) : StandInConfig.Success();
        }
    }

    private static IResult Complete(string transferId, Dictionary<string, string> metadata)
    {
        string conversationId = metadata.GetValueOrDefault("conversationId");
        var completion = new Completion
        {
            ConversationId = string.IsNullOrEmpty(conversationId) ? Guid.NewGuid().ToString("N") : conversationId
        };
        File.WriteAllText(Path.Combine(TransferFolder(transferId), "complete.json"), JsonSerializer.Serialize(completion));
        StandInStore.MarkTransferIdUsed(transferId);

        return StandInConfig.Success(new { conversationId = completion.ConversationId });
    }

    private static bool ContainsVirus(string path)
    {
        byte[] buffer = new byte[81920 + EicarSignature.Length];
        using (var stream = File.OpenRead(path))
        {
            int kept = 0;
            int read;
            while ((read = stream.Read(buffer, kept, buffer.Length - kept)) > 0)
            {
                int length = kept + read;
                if (buffer.AsSpan(0, length).IndexOf(EicarSignature) >= 0) return true;
                kept = Math.Min(EicarSignature.Length - 1, length);
                Array.Copy(buffer, length - kept, buffer, 0, kept);
            }
        }
        return false;
    }

    private static Dictionary<string, string> ReadMetadata(string transferId)
    {
        string path = Path.Combine(TransferFolder(transferId), "metadata.json");
        return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : null;
    }

    private static string TransferFolder(string transferId)
    {
        return Path.Combine(StandInStore.DataDir, "uploads", transferId);
    }
}
