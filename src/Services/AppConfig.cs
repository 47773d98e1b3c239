/*
 * Reads config.ini from the program's directory once, at construction, into a map from section to
 * key to value. Get, GetInt and Set then work only on that map, and nothing reaches the disk until
 * Save rewrites the whole file. Lines are trimmed before parsing. A key that appears again, even
 * under a repeated header of the same section, overwrites the earlier value.
 */
using System.IO;
using System.Text;

namespace Hk4eGm.Services;

/// <summary>
/// config.ini beside the program: [节] headers and 键=值 lines, kept in memory until Save.
/// </summary>
public sealed class AppConfig
{
    public static string AppDir => AppContext.BaseDirectory;
    public static string ConfigPath => Path.Combine(AppDir, "config.ini");

    private readonly Dictionary<string, Dictionary<string, string>> _sections = new();

    public AppConfig()
    {
        if (!File.Exists(ConfigPath)) return;
        Dictionary<string, string>? section = null;
        foreach (var raw in File.ReadAllLines(ConfigPath, Encoding.UTF8))
        {
            var line = raw.Trim();
            if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
            // A header must both start with [ and end with ]. A line such as "[MUIP" falls
            // through, has no =, and is dropped, so the keys after it stay in the previous
            // section.
            if (line[0] == '[' && line[^1] == ']') { section = Section(line[1..^1].Trim()); continue; }
            // Only the first = splits the line, so "a=b=c" stores key a with value b=c. eq > 0
            // also rejects a line starting with =, whose key would be empty.
            int eq = line.IndexOf('=');
            // Keys before the first header or lines without = have nowhere to go.
            if (section != null && eq > 0) section[line[..eq].Trim()] = line[(eq + 1)..].Trim();
        }
    }

    private Dictionary<string, string> Section(string name)
    {
        if (!_sections.TryGetValue(name, out var s)) _sections[name] = s = new Dictionary<string, string>();
        return s;
    }

    /// <summary>
    /// A value that is present but empty or only whitespace counts as missing: "IP地址= " returns
    /// def.
    /// </summary>
    public string Get(string section, string key, string def = "") =>
        _sections.TryGetValue(section, out var s) && s.TryGetValue(key, out var v) && !string.IsNullOrWhiteSpace(v) ? v : def;

    /// <summary>
    /// Get is called without def, so a missing, blank or non-numeric value such as "abc" falls to
    /// this def.
    /// </summary>
    public int GetInt(string section, string key, int def = 0) => int.TryParse(Get(section, key), out var n) ? n : def;

    public void Set(string section, string key, string value) => Section(section)[key] = value;

    /// <summary>
    /// Comments and blank lines from the original file are not kept. Output is UTF-8 without a
    /// byte-order mark, with \n line ends and a blank line after each section.
    /// </summary>
    public void Save()
    {
        var sb = new StringBuilder();
        foreach (var (name, values) in _sections)
        {
            sb.Append('[').Append(name).Append("]\n");
            foreach (var (k, v) in values) sb.Append(k).Append('=').Append(v).Append('\n');
            sb.Append('\n');
        }
        File.WriteAllText(ConfigPath, sb.ToString(), new UTF8Encoding(false));
    }

    /// <summary>
    /// Only the word true, in any letter case, turns a switch on. Values such as "yes" or "1" leave
    /// it off.
    /// </summary>
    public bool MySqlEnabled => Get("应用", "启用MySQL").Equals("true", StringComparison.OrdinalIgnoreCase);
    public bool SshEnabled => Get("应用", "启用SSH").Equals("true", StringComparison.OrdinalIgnoreCase);
    public string Uid => Get("MUIP", "玩家UID");
}
