// Stand-in for the CaldeDor transfer server: the company's configuration it serves (settings.json:
// plug-in settings, verification options, password rules and their texts per language; rules.json:
// business rules, blocked extensions, size limits), and what every endpoint shares: the language of
// a request, the key checks and the answer shapes the add-in reads.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

internal static class StandInConfig
{
    public static readonly JsonObject Settings = Load("settings.json");
    public static readonly JsonObject Rules = Load("rules.json");

    private static readonly Regex EmailPattern = new Regex(@"^[^@\s/\\]+@[^@\s/\\]+\.[^@\s/\\]+$");

    private static JsonObject Load(string name)
    {
        return JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, name)),
            documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
    }

    /// <summary>The language asked for (the body's lang, else Accept-Language) when there are texts in it, else English.</summary>
    public static string Language(HttpRequest request, string lang = null)
    {
        string asked = string.IsNullOrEmpty(lang) ? request.Headers.AcceptLanguage.ToString() : lang;
        string code = asked.Length >= 2 ? asked.Substring(0, 2).ToLowerInvariant() : "";
        return Settings["texts"].AsObject().ContainsKey(code) ? code : "en";
    }

    public static JsonNode Texts(string language)
    {
        return Settings["texts"][language];
    }

    public static string Message(string language, string name, params object[] arguments)
    {
        return string.Format((string)Texts(language)["messages"][name], arguments);
    }

    public static bool IsEmailAddress(string address)
    {
        return address != null && EmailPattern.IsMatch(address);
    }

    /// <summary>The answer shape of the add-in's result types: success, error, errorMessage, value.</summary>
    public static IResult Success(object value = null)
    {
        return Results.Json(new { success = true, error = false, errorMessage = (string)null, value });
    }

    public static IResult Failure(string errorMessage, int statusCode = StatusCodes.Status400BadRequest, string errorCode = null)
    {
        return Results.Json(new { success = false, error = true, errorMessage, errorCode, value = (object)null }, statusCode: statusCode);
    }

    public static IResult CheckCompanyKey(string apiKey, string language)
    {
        return StandInStore.IsCompanyKey(apiKey) ? null : Failure(Message(language, "invalidApiKey"), StatusCodes.Status401Unauthorized);
    }

    /// <summary>
    /// The company key must be known; a device key, when sent, must belong to the sender; without
    /// one the sender is accepted only when registration is not mandatory (or never, if required).
    /// </summary>
    public static IResult CheckKeys(HttpRequest request, string language, bool deviceKeyRequired = false)
    {
        IResult refused = CheckCompanyKey(request.Headers["FC-API-Key"], language);
        return refused ?? CheckDeviceKey(request.Headers["FC-Device-API-Key"], request.Headers["FC-Sender"], language, deviceKeyRequired);
    }

    public static IResult CheckDeviceKey(string deviceApiKey, string sender, string language, bool deviceKeyRequired = false)
    {
        bool mandatory = deviceKeyRequired || (bool)Settings["pluginSettings"]["registrationMandatory"];
        if (string.IsNullOrEmpty(deviceApiKey) && !mandatory) return null;

        string owner = StandInStore.SenderForDeviceKey(deviceApiKey);
        if (owner == null || !owner.Equals(sender, StringComparison.OrdinalIgnoreCase))
        {
            return Failure(Message(language, "invalidDeviceKey"), StatusCodes.Status401Unauthorized, "DEVICE_API_KEY_INVALID");
        }
        return null;
    }

    /// <summary>The JSON body, or null when it is not valid JSON of that shape.</summary>
    public static async Task<T> ReadBody<T>(HttpRequest request) where T : class
    {
        try
        {
            return await request.ReadFromJsonAsync<T>();
        }
        catch (Exception e) when (e is JsonException || e is InvalidOperationException)
        {
            return null;
        }
    }
}
