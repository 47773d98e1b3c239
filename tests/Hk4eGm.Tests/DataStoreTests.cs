/*
 * Checks that every shipped Data list loads non-empty, with each label starting with its ID. It
 * also checks that weapon categories keep their order of first appearance and that a missing file
 * gives an empty catalog.
 */
using Hk4eGm.Services;

namespace Hk4eGm.Tests;

public sealed class DataStoreTests
{
    [Fact]
    public void ShippedListsLoad()
    {
        var data = new DataStore();
        var catalogs = new[] { data.Item, data.Weapon, data.Avatar, data.Artifact, data.ArtifactCat, data.ArtifactMain,
            data.ArtifactSub, data.Monster, data.Gadget, data.Quest, data.Dungeon };
        foreach (var catalog in catalogs)
        {
            Assert.NotEmpty(catalog.Entries);
            // The pages take the label's text before the first space as the ID.
            Assert.All(catalog.Entries, e => Assert.Equal(e.Id, e.Label.Split(' ')[0]));
        }
        Assert.Equal(["单手剑", "双手剑", "长柄武器", "法器", "弓"], data.Weapon.Categories);
        Assert.Empty(new DataCatalog(Path.Combine(AppConfig.AppDir, "Data", "无.txt")).Entries);
    }

    [Fact]
    public void SearchFiltersByTextAndKeepsToTheLimit()
    {
        var items = new DataStore().Item;
        Assert.Equal(["201 原石"], items.Search("原石", 10).Select(e => e.Label));
        // An empty search text matches every entry, so the result must be exactly the first three
        // entries in file order.
        Assert.Equal(items.Entries.Take(3), items.Search("", 3));
    }
}
