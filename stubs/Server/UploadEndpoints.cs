// Stand-in for the CaldeDor server's transfer upload and download: the Outlook add-in sends a
// transfer's metadata (SEND_OUTLOOK_TRANSFER, JSON) and then each file (SENDFILE, multipart form
// with transferId, index, size and file); the transfer is complete, with a conversation id and a
// download link, once all its files are in. DOWNLOAD serves the stored files back.
// Stored under <data>/uploads/<transferId>/: metadata.json, files/<index> (+ .name), complete.json.
using System.Net;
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
        public DateTime CompletedUtc { get; set; }
        public Dictionary<string, int> Downloads { get; set; } = new Dictionary<string, int>();
    }

    public static void MapUploadEndpoints(this WebApplication app)
    {
        app.MapPost("/CaldeDor/api/outlook/transfer", ReceiveMetadata);
        app.MapPost("/CaldeDor/api/outlook/transfer/file", ReceiveFile);
        app.MapGet("/CaldeDor/api/download/{transferId}", ListFiles);
        app.MapGet("/CaldeDor/api/download/{transferId}/{index:int}", DownloadFile);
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
            return Refused("The metadata is not valid JSON.");
        }

        string transferId = metadata?.GetValueOrDefault("ids");
        if (transferId == null || !TransferIdPattern.IsMatch(transferId)) return Refused("Invalid transfer id.");
        if (StandInStore.IsTransferIdUsed(transferId)) return Refused("The transfer id has already been used.");
        if (!int.TryParse(metadata.GetValueOrDefault("nrOfFilesInTransfer"), out int fileCount) || fileCount < 0)
        {
            return Refused("Invalid number of files.");
        }

        string folder = TransferFolder(transferId);
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "metadata.json"), JsonSerializer.Serialize(metadata));

        lock (CompletionLock)
        {
            return fileCount == 0 ? Complete(transferId, metadata, request) : StandInConfig.Success();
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

        if (transferId == null || !TransferIdPattern.IsMatch(transferId)) return Refused("Invalid transfer id.");
        Dictionary<string, string> metadata = ReadMetadata(transferId);
        if (metadata == null) return Refused("Unknown transfer.");
        if (File.Exists(Path.Combine(TransferFolder(transferId), "complete.json"))) return Refused("The transfer is already complete.");
        int fileCount = int.Parse(metadata["nrOfFilesInTransfer"]);
        if (!int.TryParse(form["index"], out int index) || index < 0 || index >= fileCount) return Refused("Invalid file index.");
        if (file == null) return Refused("No file received.");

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
            return allFilesIn ? Complete(transferId, metadata, request) : StandInConfig.Success();
        }
    }

    private static IResult ListFiles(string transferId, HttpRequest request)
    {
        IResult refused = CheckAvailable(transferId, request, out _);
        if (refused != null) return refused;

        string[] names = FileNames(transferId);
        if (names.Length == 1) return DownloadFile(transferId, 0, request);

        var page = new StringBuilder("<html><body><ul>");
        for (int i = 0; i < names.Length; i++)
        {
            page.Append($"<li><a href=\"{transferId}/{i}{request.QueryString}\">{WebUtility.HtmlEncode(names[i])}</a></li>");
        }
        return Results.Content(page.Append("</ul></body></html>").ToString(), "text/html");
    }

    private static IResult DownloadFile(string transferId, int index, HttpRequest request)
    {
        IResult refused = CheckAvailable(transferId, request, out Dictionary<string, string> metadata);
        if (refused != null) return refused;

        string[] names = FileNames(transferId);
        if (index < 0 || index >= names.Length) return Results.NotFound();

        string completionPath = Path.Combine(TransferFolder(transferId), "complete.json");
        lock (CompletionLock)
        {
            var completion = JsonSerializer.Deserialize<Completion>(File.ReadAllText(completionPath));
            int downloads = completion.Downloads.GetValueOrDefault(index.ToString());
            if (int.TryParse(metadata.GetValueOrDefault("downloadLoadable_value"), out int maxDownloads) && downloads >= maxDownloads)
            {
                return Refused("The file has been downloaded the maximum number of times.", StatusCodes.Status410Gone);
            }
            completion.Downloads[index.ToString()] = downloads + 1;
            File.WriteAllText(completionPath, JsonSerializer.Serialize(completion));
        }
        return Results.File(Path.Combine(TransferFolder(transferId), "files", index.ToString()), "application/octet-stream", names[index]);
    }

    /// <summary>
    /// A transfer can be downloaded once complete, until its storage days are over, with the
    /// password when password verification was chosen.
    /// </summary>
    private static IResult CheckAvailable(string transferId, HttpRequest request, out Dictionary<string, string> metadata)
    {
        metadata = TransferIdPattern.IsMatch(transferId) ? ReadMetadata(transferId) : null;
        string completionPath = metadata == null ? null : Path.Combine(TransferFolder(transferId), "complete.json");
        if (completionPath == null || !File.Exists(completionPath)) return Results.NotFound();

        var completion = JsonSerializer.Deserialize<Completion>(File.ReadAllText(completionPath));
        if (int.TryParse(metadata.GetValueOrDefault("storeDays_value"), out int days) && completion.CompletedUtc.AddDays(days) < DateTime.UtcNow)
        {
            return Refused("The transfer has expired.", StatusCodes.Status410Gone);
        }

        bool passwordChosen = metadata.GetValueOrDefault("verificationMethod1") == "PASSWORD" || metadata.GetValueOrDefault("verificationMethod2") == "PASSWORD";
        if (passwordChosen && request.Query["password"].ToString() != (metadata.GetValueOrDefault("password") ?? ""))
        {
            return Refused("The password is not correct.", StatusCodes.Status401Unauthorized);
        }
        return null;
    }

    private static IResult Complete(string transferId, Dictionary<string, string> metadata, HttpRequest request)
    {
        string conversationId = metadata.GetValueOrDefault("conversationId");
        var completion = new Completion
        {
            ConversationId = string.IsNullOrEmpty(conversationId) ? Guid.NewGuid().ToString("N") : conversationId,
            CompletedUtc = DateTime.UtcNow
        };
        File.WriteAllText(Path.Combine(TransferFolder(transferId), "complete.json"), JsonSerializer.Serialize(completion));
        StandInStore.MarkTransferIdUsed(transferId);

        string downloadLink = $"https://{request.Host}/CaldeDor/api/download/{transferId}";
        return StandInConfig.Success(new { conversationId = completion.ConversationId, downloadLink });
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

    private static string[] FileNames(string transferId)
    {
        string filesFolder = Path.Combine(TransferFolder(transferId), "files");
        if (!Directory.Exists(filesFolder)) return Array.Empty<string>();
        return Directory.GetFiles(filesFolder, "*.name")
            .OrderBy(path => int.Parse(Path.GetFileNameWithoutExtension(path)))
            .Select(File.ReadAllText)
            .ToArray();
    }

    private static string TransferFolder(string transferId)
    {
        return Path.Combine(StandInStore.DataDir, "uploads", transferId);
    }

    private static IResult Refused(string message, int statusCode = StatusCodes.Status400BadRequest)
    {
        return StandInConfig.Failure(message, statusCode);
    }
}
