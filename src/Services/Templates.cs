using System.IO;
using System.Text.Json;

namespace Hk4eGm.Services;

/// <summary>邮件/指令模板的 json 文件读写</summary>
public sealed class Templates
{
    public static string MailPath => Path.Combine(AppConfig.AppDir, "MailTemplate.json");
    public static string CmdPath => Path.Combine(AppConfig.AppDir, "CmdTemplate.json");

    public static List<Dictionary<string, JsonElement>> LoadMail() => Load(MailPath);
    public static void SaveMail(List<Dictionary<string, JsonElement>> items) => Save(MailPath, items);
    public static List<Dictionary<string, JsonElement>> LoadCmd() => Load(CmdPath);
    public static void SaveCmd(List<Dictionary<string, JsonElement>> items) => Save(CmdPath, items);

    private static List<Dictionary<string, JsonElement>> Load(string path)
    {
        // A missing file, a non-array root or unparsable JSON all give an empty list. Non-object
        // entries are dropped.
        if (!File.Exists(path)) return [];
        try
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            if (doc.RootElement.ValueKind != JsonValueKind.Array) return [];
            // Values are cloned because elements of a JsonDocument become invalid once doc is
            // disposed.
            return doc.RootElement.EnumerateArray()
                .Where(x => x.ValueKind == JsonValueKind.Object)
                .Select(x => x.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.Clone()))
                .ToList();
        }
        catch { return []; }
    }

    private static void Save(string path, List<Dictionary<string, JsonElement>> items) =>
        File.WriteAllText(path, JsonSerializer.Serialize(items, new JsonSerializerOptions
        { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
}
