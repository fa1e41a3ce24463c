// Stand-in for the CaldeDor transfer server's checks: scans of subject and body and of attachments
// against the business rules of rules.json (word list and regular expressions), file names against
// its blocked extensions and transfer ids against those in use (XML answers), upload validation
// (blocked extensions and size limits), and the add-in's log lines (<data>/logs).
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http.Features;

internal static class ScanEndpoints
{
    private static readonly TimeSpan RegexTimeout = TimeSpan.FromSeconds(5);

    private sealed record ScanTextRequest(string Subject, string Body);

    private sealed record FileMetadata(string Filename, long Size);

    private sealed record ValidateUploadRequest(string Lang, List<FileMetadata> FileMetadataList);

    private sealed record LogRequest(string Action, string Message);

    private sealed record RegexRule(bool Enabled, string Regex);

    private sealed record WordListRule(bool Enabled, List<string> WordList);

    private sealed record BusinessRules(bool Enabled, bool ScanAttachments, WordListRule WordlistRule,
        RegexRule BsnRule, RegexRule IbanRule, RegexRule CreditCardRule);

    private static readonly BusinessRules Rules =
        StandInConfig.Rules["businessRules"].Deserialize<BusinessRules>(new JsonSerializerOptions(JsonSerializerDefaults.Web));

    public static void MapScanEndpoints(this WebApplication app)
    {
        app.MapPost("/CaldeDor/api/scan/text", ScanText);
        app.MapPost("/CaldeDor/api/scan/attachments", ScanAttachment);
        app.MapPost("/CaldeDor/api/check", Check);
        app.MapPost("/CaldeDor/api/upload/validate", ValidateUpload);
        app.MapPost("/CaldeDor/api/logs", Log);
    }

    private static async Task<IResult> ScanText(HttpRequest request)
    {
        string language = StandInConfig.Language(request);
        IResult refused = StandInConfig.CheckKeys(request, language);
        if (refused != null) return refused;
        ScanTextRequest body = await StandInConfig.ReadBody<ScanTextRequest>(request);
        if (body == null) return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"));

        if (Rules.Enabled)
        {
            string match = FindMatch(body.Subject ?? "");
            if (match != null) return ScanResult(match, "Subject");
            match = FindMatch(body.Body ?? "");
            if (match != null) return ScanResult(match, "Body");
        }
        return ScanResult(null, null);
    }

    private static async Task<IResult> ScanAttachment(HttpRequest request)
    {
        IHttpMaxRequestBodySizeFeature bodySize = request.HttpContext.Features.Get<IHttpMaxRequestBodySizeFeature>();
        if (bodySize != null && !bodySize.IsReadOnly) bodySize.MaxRequestBodySize = null;

        string language = StandInConfig.Language(request);
        IResult refused = StandInConfig.CheckKeys(request, language);
        if (refused != null) return refused;
        if (!request.HasFormContentType) return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"));
        IFormCollection form = await request.ReadFormAsync(new FormOptions { MultipartBodyLengthLimit = long.MaxValue });
        IFormFile attachment = form.Files["attachment"];
        if (attachment == null) return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"));

        if (Rules.Enabled && Rules.ScanAttachments)
        {
            using var content = new MemoryStream();
            await attachment.CopyToAsync(content);
            string match = FindMatch(Encoding.UTF8.GetString(content.ToArray()));
            if (match != null) return ScanResult(match, "Attachment");
        }
        return ScanResult(null, null);
    }

    /// <summary>With fileID: how many transfers use that id; else whether the file name may be sent.</summary>
    private static async Task<IResult> Check(HttpRequest request)
    {
        if (!request.HasFormContentType) return Xml(new XElement("error", "The request is not a form."), StatusCodes.Status400BadRequest);
        IFormCollection form = await request.ReadFormAsync();
        if (!StandInStore.IsCompanyKey(form["APIKey"]))
        {
            return Xml(new XElement("error", StandInConfig.Message("en", "invalidApiKey")), StatusCodes.Status401Unauthorized);
        }

        if (form.ContainsKey("fileID"))
        {
            return Xml(new XElement("amount", StandInStore.IsTransferIdUsed(form["fileID"]) ? 1 : 0));
        }
        // The add-in URL-encodes the name before it is form-encoded.
        string filename = WebUtility.UrlDecode(form["filename"].ToString());
        return Xml(new XElement("valid", (!string.IsNullOrEmpty(filename) && !IsBlocked(filename)).ToString()));
    }

    private static async Task<IResult> ValidateUpload(HttpRequest request)
    {
        ValidateUploadRequest body = await StandInConfig.ReadBody<ValidateUploadRequest>(request);
        string language = StandInConfig.Language(request, body?.Lang);
        if (body == null) return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"));

        long maxFileSize = (long)StandInConfig.Rules["maxFileSize"];
        foreach (FileMetadata file in body.FileMetadataList ?? new List<FileMetadata>())
        {
            if (string.IsNullOrEmpty(file?.Filename)) return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"), StatusCodes.Status200OK);
            if (IsBlocked(file.Filename)) return StandInConfig.Failure(StandInConfig.Message(language, "fileBlocked", file.Filename), StatusCodes.Status200OK);
            if (file.Size > maxFileSize) return StandInConfig.Failure(StandInConfig.Message(language, "fileTooLarge", file.Filename), StatusCodes.Status200OK);
        }
        if ((body.FileMetadataList ?? new List<FileMetadata>()).Sum(file => file.Size) > (long)StandInConfig.Rules["maxTransferSize"])
        {
            return StandInConfig.Failure(StandInConfig.Message(language, "transferTooLarge"), StatusCodes.Status200OK);
        }
        return StandInConfig.Success();
    }

    private static async Task<IResult> Log(HttpRequest request)
    {
        string language = StandInConfig.Language(request);
        IResult refused = StandInConfig.CheckKeys(request, language);
        if (refused != null) return refused;
        LogRequest body = await StandInConfig.ReadBody<LogRequest>(request);
        if (body == null) return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"));

        string line = string.Join('\t', DateTime.UtcNow.ToString("o"), (string)request.Headers["FC-Sender"], OneLine(body.Action), OneLine(body.Message));
        DataFile.AppendLine(Path.Combine("logs", "outlook-" + DateTime.UtcNow.ToString("yyyy-MM-dd") + ".log"), line);
        return StandInConfig.Success();
    }

    /// <summary>The first word of the word list or text matching a rule's expression, as found in the text.</summary>
    private static string FindMatch(string text)
    {
        if (Rules.WordlistRule is { Enabled: true, WordList: not null })
        {
            foreach (string word in Rules.WordlistRule.WordList)
            {
                Match found = Regex.Match(text, @"(?<!\w)" + Regex.Escape(word) + @"(?!\w)", RegexOptions.IgnoreCase, RegexTimeout);
                if (found.Success) return found.Value;
            }
        }
        foreach (RegexRule rule in new[] { Rules.BsnRule, Rules.IbanRule, Rules.CreditCardRule })
        {
            if (rule is { Enabled: true } && !string.IsNullOrEmpty(rule.Regex))
            {
                Match found = Regex.Match(text, rule.Regex, RegexOptions.None, RegexTimeout);
                if (found.Success) return found.Value;
            }
        }
        return null;
    }

    private static bool IsBlocked(string filename)
    {
        string extension = Path.GetExtension(filename.Trim().TrimEnd('.', ' ')).ToLowerInvariant();
        return StandInConfig.Rules["blockedExtensions"].AsArray().Any(blocked => (string)blocked == extension);
    }

    private static IResult ScanResult(string match, string location)
    {
        return StandInConfig.Success(new { matchFound = match != null, match, matchLocation = location });
    }

    private static IResult Xml(XElement element, int statusCode = StatusCodes.Status200OK)
    {
        return Results.Content(new XElement("response", element).ToString(), "application/xml", Encoding.UTF8, statusCode);
    }

    private static string OneLine(string text)
    {
        return (text ?? "").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
    }
}
