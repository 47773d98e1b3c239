/*
 * Loads tab-separated ID and name lists from the Data folder beside the program, one DataCatalog
 * per list, all read when a DataStore is built. Each catalog keeps its entries in file order, plus
 * the distinct categories in order of first appearance. Search filters entries by the "ID Name"
 * label.
 */
using System.IO;

namespace Hk4eGm.Services;

public sealed record DataEntry(string Id, string Name, string Category)
{
    public string Label => Id + " " + Name;
}

/// <summary>One list of the game's data, in file order.</summary>
public sealed class DataCatalog
{
    public List<DataEntry> Entries { get; } = new();
    public List<string> Categories { get; } = new();

    /// <summary>Reads "ID\tName[\tCategory]" lines; a missing file leaves the catalog empty.</summary>
    public DataCatalog(string path)
    {
        if (!File.Exists(path)) return;
        foreach (var line in File.ReadAllLines(path))
        {
            var f = line.Split('\t');
            // Lines with fewer than two fields or a blank ID are skipped. An empty third field
            // gives an entry with no category and adds nothing to Categories.
            if (f.Length < 2 || f[0].Trim().Length == 0) continue;
            var entry = new DataEntry(f[0].Trim(), f[1].Trim(), f.Length > 2 ? f[2].Trim() : "");
            Entries.Add(entry);
            if (entry.Category.Length > 0 && !Categories.Contains(entry.Category)) Categories.Add(entry.Category);
        }
    }

    /// <summary>
    /// Uses a case-sensitive ordinal substring match, so the text can hit either the ID or the
    /// name. An empty text matches every entry, and Take returns the first limit of them in file
    /// order.
    /// </summary>
    public IEnumerable<DataEntry> Search(string text, int limit) =>
        Entries.Where(e => e.Label.Contains(text)).Take(limit);
}

/// <summary>The game's data lists, loaded from Data/&lt;name&gt;.txt beside the program.</summary>
public sealed class DataStore
{
    public DataCatalog Item { get; } = Load(nameof(Item));
    public DataCatalog Weapon { get; } = Load(nameof(Weapon));
    public DataCatalog Avatar { get; } = Load(nameof(Avatar));
    public DataCatalog Artifact { get; } = Load(nameof(Artifact));
    public DataCatalog ArtifactCat { get; } = Load(nameof(ArtifactCat));
    public DataCatalog ArtifactMain { get; } = Load(nameof(ArtifactMain));
    public DataCatalog ArtifactSub { get; } = Load(nameof(ArtifactSub));
    public DataCatalog Monster { get; } = Load(nameof(Monster));
    public DataCatalog Gadget { get; } = Load(nameof(Gadget));
    public DataCatalog Quest { get; } = Load(nameof(Quest));
    public DataCatalog Dungeon { get; } = Load(nameof(Dungeon));

    /// <summary>
    /// The property initializers call this once per list, so Quest reads Data/Quest.txt.
    /// </summary>
    private static DataCatalog Load(string name) => new(Path.Combine(AppConfig.AppDir, "Data", name + ".txt"));
}
