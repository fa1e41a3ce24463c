// Stand-in for the CaldeDor transfer server: its storage, one JSON file per kind of record under the
// data folder. Every read and write goes through one lock, and a write replaces the file whole.
using System.Text.Json;

internal static class DataFile
{
    private static readonly object Gate = new object();

    public static T Read<T>(string name) where T : new()
    {
        lock (Gate)
        {
            string path = Path.Combine(StandInStore.DataDir, name);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) ?? new T() : new T();
        }
    }

    public static void Update<T>(string name, Action<T> change) where T : new()
    {
        lock (Gate)
        {
            T records = Read<T>(name);
            change(records);
            string path = Path.Combine(StandInStore.DataDir, name);
            string temporary = path + ".tmp";
            File.WriteAllText(temporary, JsonSerializer.Serialize(records, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(temporary, path, true);
        }
    }

    public static void WriteText(string relativePath, string text)
    {
        lock (Gate)
        {
            string path = Path.Combine(StandInStore.DataDir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path + ".tmp", text);
            File.Move(path + ".tmp", path, true);
        }
    }

    public static void AppendLine(string relativePath, string line)
    {
        lock (Gate)
        {
            string path = Path.Combine(StandInStore.DataDir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, line + Environment.NewLine);
        }
    }
}
