// Stand-in for the CaldeDor transfer server: what the server remembers (company key, device API keys
// per sender, transfer ids in use), persisted as JSON files under the data folder
// (env CALDEDOR_STANDIN_DATA, default /tmp/caldedor-standin).
public static class StandInStore
{
    internal const string DevicesFile = "devices.json";
    private const string TransferIdsFile = "transfer-ids.json";

    private static readonly string CompanyKey = Environment.GetEnvironmentVariable("CALDEDOR_STANDIN_APIKEY") ?? "caldedor-standin-key";

    public static string DataDir { get; } = Directory.CreateDirectory(
        Environment.GetEnvironmentVariable("CALDEDOR_STANDIN_DATA") ?? "/tmp/caldedor-standin").FullName;

    public static bool IsCompanyKey(string apiKey)
    {
        return !string.IsNullOrEmpty(apiKey) && apiKey == CompanyKey;
    }

    /// <summary>The sender address the device API key was issued to, or null when unknown.</summary>
    public static string SenderForDeviceKey(string deviceApiKey)
    {
        if (string.IsNullOrEmpty(deviceApiKey)) return null;
        return DataFile.Read<Dictionary<string, string>>(DevicesFile).GetValueOrDefault(deviceApiKey);
    }

    public static bool IsTransferIdUsed(string transferId)
    {
        return DataFile.Read<List<string>>(TransferIdsFile).Contains(transferId);
    }

    public static void MarkTransferIdUsed(string transferId)
    {
        DataFile.Update<List<string>>(TransferIdsFile, ids =>
        {
            if (!ids.Contains(transferId)) ids.Add(transferId);
        });
    }
}
