/*
 * Checks that command templates saved with Templates.SaveCmd load back with the same values and
 * the same key order. It also checks that a missing or malformed file at Templates.CmdPath loads
 * as an empty list. Each test deletes the file when done.
 */
using System.Text.Json;
using Hk4eGm.Services;

namespace Hk4eGm.Tests;

public sealed class TemplatesTests
{
    [Fact]
    public void SavedCommandTemplatesComeBack()
    {
        try
        {
            Templates.SaveCmd([new Dictionary<string, JsonElement>
            {
                ["指令名称"] = JsonSerializer.SerializeToElement("满级"),
                ["指令"] = JsonSerializer.SerializeToElement("player level 90"),
            }]);
            var row = Assert.Single(Templates.LoadCmd());
            Assert.Equal(["指令名称", "指令"], row.Keys);
            Assert.Equal("满级", row["指令名称"].GetString());
            Assert.Equal("player level 90", row["指令"].GetString());
        }
        finally { File.Delete(Templates.CmdPath); }
    }

    [Fact]
    public void MissingOrBrokenFileGivesAnEmptyList()
    {
        Assert.Empty(Templates.LoadCmd());
        try
        {
            // Truncated JSON must make LoadCmd return an empty list rather than throw.
            File.WriteAllText(Templates.CmdPath, "[{\"指令\":");
            Assert.Empty(Templates.LoadCmd());
        }
        finally { File.Delete(Templates.CmdPath); }
    }
}
