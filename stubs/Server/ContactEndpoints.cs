// Stand-in for the CaldeDor transfer server's people: invites (the sender's device key checked as for
// every request, the invitees recorded in invites.json), address book entries per sender
// (addressbook.json), whether the recipients can use the shared access code (they have been
// invited), and mobile number validation.
using System.Text.RegularExpressions;

internal static class ContactEndpoints
{
    private const string InvitesFile = "invites.json";
    private const string AddressBookFile = "addressbook.json";

    private static readonly Regex MobileNumberPattern = new Regex(@"^\+[1-9][0-9]{7,14}$");
    private static readonly Regex Separators = new Regex(@"[\s\-.()/]");

    private sealed record Person(string Name, string EmailAddress, string MobileNr);

    private sealed record InviteRequest(string ApiKey, string DeviceApiKey, Person Sender, List<string> Invitees);

    private sealed record SharedAvailabilityRequest(string SenderEmailAddress, List<string> Recipients);

    private sealed record MobileNumberRequest(string MobileNumber);

    private sealed class Invite
    {
        public string Sender { get; set; }
        public string SenderMobileNr { get; set; }
        public string Invitee { get; set; }
        public DateTime InvitedUtc { get; set; }
    }

    public static void MapContactEndpoints(this WebApplication app)
    {
        app.MapPost("/CaldeDor/api/invites", SendInvites);
        app.MapGet("/CaldeDor/api/addressbook/{address}", GetAddressBookEntry);
        app.MapPut("/CaldeDor/api/addressbook", SaveAddressBookEntry);
        app.MapPost("/CaldeDor/api/verification/shared", SharedAccessCodeAvailability);
        app.MapPost("/CaldeDor/api/mobilenumber/validate", ValidateMobileNumber);
    }

    private static async Task<IResult> SendInvites(HttpRequest request)
    {
        string language = StandInConfig.Language(request);
        InviteRequest body = await StandInConfig.ReadBody<InviteRequest>(request);
        if (body?.Sender?.EmailAddress == null) return StandInConfig.Failure(StandInConfig.Message(language, "invalidRequest"));

        IResult refused = StandInConfig.CheckCompanyKey(body.ApiKey, language)
            ?? StandInConfig.CheckDeviceKey(body.DeviceApiKey, body.Sender.EmailAddress, language);
        if (refused != null) return refused;
        string owner = body.Sender.EmailAddress.ToLowerInvariant();

        List<string> invitees = (body.Invitees ?? new List<string>()).Select(invitee => invitee?.Trim()).ToList();
        if (invitees.Count == 0) return StandInConfig.Failure(StandInConfig.Message(language, "noInvitees"), StatusCodes.Status200OK);
        int invalid = invitees.FindIndex(invitee => !StandInConfig.IsEmailAddress(invitee));
        if (invalid >= 0) return StandInConfig.Failure(StandInConfig.Message(language, "invalidEmail", invitees[invalid]), StatusCodes.Status200OK);

        DataFile.Update<List<Invite>>(InvitesFile, invites =>
        {
            foreach (string invitee in invitees.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                invites.Add(new Invite { Sender = owner, SenderMobileNr = body.Sender.MobileNr, Invitee = invitee.ToLowerInvariant(), InvitedUtc = DateTime.UtcNow });
            }
        });
        return StandInConfig.Success();
    }

    private static IResult GetAddressBookEntry(string address, HttpRequest request)
    {
        string language = StandInConfig.Language(request);
        IResult refused = StandInConfig.CheckKeys(request, language, deviceKeyRequired: true);
        if (refused != null) return refused;

        string sender = ((string)request.Headers["FC-Sender"]).ToLowerInvariant();
        Person entry = DataFile.Read<Dictionary<string, Dictionary<string, Person>>>(AddressBookFile)
            .GetValueOrDefault(sender)?.GetValueOrDefault(address.Trim().ToLowerInvariant());
        return entry == null
            ? StandInConfig.Failure(StandInConfig.Message(language, "entryNotFound", address), StatusCodes.Status404NotFound)
            : StandInConfig.Success(entry);
    }

    private static async Task<IResult> SaveAddressBookEntry(HttpRequest request)
    {
        string language = StandInConfig.Language(request);
        IResult refused = StandInConfig.CheckKeys(request, language, deviceKeyRequired: true);
        if (refused != null) return refused;

        Person body = await StandInConfig.ReadBody<Person>(request);
        if (body == null || !StandInConfig.IsEmailAddress(body.EmailAddress?.Trim()))
        {
            return StandInConfig.Failure(StandInConfig.Message(language, "invalidEmail", body?.EmailAddress));
        }
        string mobileNumber = NormalisedMobileNumber(body.MobileNr);
        if (mobileNumber == null) return StandInConfig.Failure(StandInConfig.Message(language, "invalidMobileNumber", body.MobileNr));

        string sender = ((string)request.Headers["FC-Sender"]).ToLowerInvariant();
        var entry = new Person(body.Name, body.EmailAddress.Trim(), mobileNumber);
        DataFile.Update<Dictionary<string, Dictionary<string, Person>>>(AddressBookFile, book =>
        {
            if (!book.TryGetValue(sender, out Dictionary<string, Person> entries)) book[sender] = entries = new Dictionary<string, Person>();
            entries[entry.EmailAddress.ToLowerInvariant()] = entry;
        });
        return StandInConfig.Success(entry);
    }

    /// <summary>The shared access code can be used when every recipient has been invited by the company.</summary>
    private static async Task<IResult> SharedAccessCodeAvailability(HttpRequest request)
    {
        SharedAvailabilityRequest body = await StandInConfig.ReadBody<SharedAvailabilityRequest>(request);
        if (body?.Recipients == null || body.Recipients.Count == 0) return Results.Json(false);

        var invited = new HashSet<string>(DataFile.Read<List<Invite>>(InvitesFile).Select(invite => invite.Invitee));
        return Results.Json(body.Recipients.All(recipient => recipient != null && invited.Contains(recipient.Trim().ToLowerInvariant())));
    }

    private static async Task<IResult> ValidateMobileNumber(HttpRequest request)
    {
        string language = StandInConfig.Language(request);
        IResult refused = StandInConfig.CheckCompanyKey(request.Headers["FC-API-Key"], language);
        if (refused != null) return refused;

        MobileNumberRequest body = await StandInConfig.ReadBody<MobileNumberRequest>(request);
        string mobileNumber = NormalisedMobileNumber(body?.MobileNumber);
        return mobileNumber == null
            ? StandInConfig.Failure(StandInConfig.Message(language, "invalidMobileNumber", body?.MobileNumber), StatusCodes.Status200OK)
            : StandInConfig.Success(mobileNumber);
    }

    /// <summary>
    /// The number in international form (+ country code and subscriber number, 8 to 15 digits), with
    /// separators dropped, 00 read as +, and a national number (one leading 0) given the company's
    /// country code; null when it is no such number.
    /// </summary>
    private static string NormalisedMobileNumber(string mobileNumber)
    {
        if (mobileNumber == null) return null;
        string number = Separators.Replace(mobileNumber, "");
        if (number.StartsWith("00")) number = "+" + number.Substring(2);
        else if (number.StartsWith("0")) number = "+" + (string)StandInConfig.Rules["defaultCountryCode"] + number.Substring(1);
        return MobileNumberPattern.IsMatch(number) ? number : null;
    }
}
