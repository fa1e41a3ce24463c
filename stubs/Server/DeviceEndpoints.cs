// Stand-in for the CaldeDor transfer server's device registration: register makes a device code and
// "mails" it (writes it to <data>/outbox/<address>.txt); verify checks the code and issues the
// device API key, remembered per sender (devices.json: key -> sender address).
using System.Security.Cryptography;

internal static class DeviceEndpoints
{
    private const string PendingFile = "registrations.json";

    /// <summary>The code as mailed: a prefix the add-in drops, then the digits the server checks.</summary>
    private const string CodePrefix = "FC-";

    private sealed record RegisterRequest(string Name, string EmailAddress, string ApiKey, string DeviceName);

    private sealed record VerifyRequest(string EmailAddress, string VerificationCode);

    private sealed class Pending
    {
        public string Code { get; set; }
        public string DeviceName { get; set; }
    }

    public static void MapDeviceEndpoints(this WebApplication app)
    {
        app.MapPost("/CaldeDor/api/user/devices/register", Register);
        app.MapPost("/CaldeDor/api/user/devices/verify", Verify);
    }

    private static async Task<IResult> Register(HttpRequest request)
    {
        string language = StandInConfig.Language(request);
        RegisterRequest body = await StandInConfig.ReadBody<RegisterRequest>(request);
        if (body == null) return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"));

        IResult refused = StandInConfig.CheckCompanyKey(body.ApiKey, language);
        if (refused != null) return refused;
        string address = body.EmailAddress?.Trim();
        if (!StandInConfig.IsEmailAddress(address)) return StandInConfig.Failure(StandInConfig.Message(language, "invalidEmail", address));

        string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
        DataFile.Update<Dictionary<string, Pending>>(PendingFile,
            pending => pending[address.ToLowerInvariant()] = new Pending { Code = code, DeviceName = body.DeviceName });
        DataFile.WriteText(Path.Combine("outbox", address + ".txt"), CodePrefix + code);
        return StandInConfig.Success();
    }

    private static async Task<IResult> Verify(HttpRequest request)
    {
        string language = StandInConfig.Language(request);
        VerifyRequest body = await StandInConfig.ReadBody<VerifyRequest>(request);
        if (body == null || !StandInConfig.IsEmailAddress(body.EmailAddress?.Trim()))
        {
            return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"));
        }

        string sender = body.EmailAddress.Trim().ToLowerInvariant();
        Pending registration = DataFile.Read<Dictionary<string, Pending>>(PendingFile).GetValueOrDefault(sender);
        if (registration == null) return StandInConfig.Failure(StandInConfig.Message(language, "noRegistration", body.EmailAddress));
        if (body.VerificationCode != registration.Code) return StandInConfig.Failure(StandInConfig.Message(language, "wrongCode"));

        string deviceApiKey = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(32));
        DataFile.Update<Dictionary<string, string>>(StandInStore.DevicesFile, devices => devices[deviceApiKey] = sender);
        DataFile.Update<Dictionary<string, Pending>>(PendingFile, pending => pending.Remove(sender));

        // The add-in takes the key from the comma-separated part holding "value", so it comes first.
        return Results.Json(new { value = deviceApiKey, success = true, error = false, errorMessage = (string)null });
    }
}
