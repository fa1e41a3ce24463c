// Stand-in for the CaldeDor transfer server's settings for a company API key: the plug-in settings
// (PluginSettingsV2; the licence is never valid here), password rules and verification options, with
// their texts in the requested language where settings.json has it, else English; and the latest
// plug-in version as plain text.
using System.Text.Json.Nodes;

internal static class SettingsEndpoints
{
    private sealed record SettingsRequest(string ApiKey, string Lang, string UserAgent, string Version);

    public static void MapSettingsEndpoints(this WebApplication app)
    {
        app.MapPost("/CaldeDor/api/settings/outlook", OutlookSettings);
        app.MapPost("/CaldeDor/api/settings/passwordrules", PasswordRulesEndpoint);
        app.MapPost("/CaldeDor/api/settings/verification", VerificationOptionsEndpoint);
        app.MapGet("/CaldeDor/api/plugin/version", () => Results.Text((string)StandInConfig.Settings["latestPluginVersion"]));
    }

    private static async Task<IResult> OutlookSettings(HttpRequest request)
    {
        SettingsRequest body = await StandInConfig.ReadBody<SettingsRequest>(request);
        string language = StandInConfig.Language(request, body?.Lang);
        if (body == null) return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"));
        IResult refused = StandInConfig.CheckCompanyKey(body.ApiKey, language);
        if (refused != null) return refused;

        JsonNode texts = StandInConfig.Texts(language);
        JsonObject settings = StandInConfig.Settings["pluginSettings"].DeepClone().AsObject();
        settings["businessRules"] = StandInConfig.Rules["businessRules"].DeepClone();
        settings["caldeDorForAttachmentsOnly"]["attachmentLinkPrefixText"] = texts["attachmentLinkPrefixText"].DeepClone();
        settings["mailTemplateSubject"] = texts["mailTemplateSubject"].DeepClone();
        settings["mailTemplateBody"] = texts["mailTemplateBody"].DeepClone();
        // The host the download links point at is the one the add-in reaches this server by.
        settings["hostname"] = request.Host.Value;
        settings["recipientVerificationOptions"] = VerificationOptions(language);
        settings["version"] = StandInConfig.Settings["latestPluginVersion"].DeepClone();
        settings["compatibilityState"] = CompatibilityState(body.Version);
        // No licence is ever valid at this stand-in.
        settings["licenseValid"] = false;
        return StandInConfig.Success(settings);
    }

    private static async Task<IResult> PasswordRulesEndpoint(HttpRequest request)
    {
        SettingsRequest body = await StandInConfig.ReadBody<SettingsRequest>(request);
        string language = StandInConfig.Language(request, body?.Lang);
        if (body == null) return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"));
        IResult refused = StandInConfig.CheckCompanyKey(body.ApiKey, language);
        return refused ?? StandInConfig.Success(PasswordRules(language));
    }

    private static async Task<IResult> VerificationOptionsEndpoint(HttpRequest request)
    {
        SettingsRequest body = await StandInConfig.ReadBody<SettingsRequest>(request);
        string language = StandInConfig.Language(request, body?.Lang);
        if (body == null) return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"));
        IResult refused = StandInConfig.CheckCompanyKey(body.ApiKey, language);
        return refused ?? StandInConfig.Success(VerificationOptions(language));
    }

    private static JsonObject PasswordRules(string language)
    {
        JsonNode texts = StandInConfig.Texts(language);
        JsonObject passwordRules = StandInConfig.Settings["passwordRules"].DeepClone().AsObject();
        passwordRules["title"] = texts["passwordRulesTitle"].DeepClone();
        foreach (JsonNode rule in passwordRules["rules"].AsArray())
        {
            JsonNode ruleTexts = texts["passwordRules"][(string)rule["name"]];
            rule["displayName"] = ruleTexts["displayName"].DeepClone();
            rule["errorMessage"] = ruleTexts["errorMessage"].DeepClone();
        }
        return passwordRules;
    }

    private static JsonObject VerificationOptions(string language)
    {
        JsonObject options = StandInConfig.Settings["verificationOptions"].DeepClone().AsObject();
        options["passwordRules"] = PasswordRules(language);
        var explanations = new JsonArray();
        foreach (JsonNode method in options["allowedVerificationMethods"].AsArray())
        {
            explanations.Add(new JsonObject
            {
                ["method"] = (string)method,
                ["explanation"] = StandInConfig.Texts(language)["verificationMethods"][(string)method]?.DeepClone()
            });
        }
        options["verificationMethodsExplanation"] = explanations;
        return options;
    }

    /// <summary>The add-in's version against the latest and the minimum supported one.</summary>
    private static string CompatibilityState(string version)
    {
        if (!Version.TryParse(version, out Version asked)) return "UNKNOWN";
        if (asked < Version.Parse((string)StandInConfig.Settings["minimumPluginVersion"])) return "UPDATE_REQUIRED";
        if (asked < Version.Parse((string)StandInConfig.Settings["latestPluginVersion"])) return "UPDATE_RECOMMENDED";
        return "VALID";
    }
}
