using Hk4eGm.Services;

// The tests share config.ini and CmdTemplate.json beside them, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hk4eGm.Tests;

internal static class TestConfig
{
    /// <summary>A config whose given values are set in memory, over whatever config.ini holds.</summary>
    public static AppConfig With(params (string Section, string Key, string Value)[] values)
    {
        var cfg = new AppConfig();
        foreach (var (section, key, value) in values) cfg.Set(section, key, value);
        return cfg;
    }
}
