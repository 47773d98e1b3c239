/*
 * Checks that values survive a Save and a fresh load, that blank, missing and non-numeric values
 * give the caller's default, and that switches are on only for true in any case. The first test
 * writes the real config path beside the test binary and always deletes it afterwards. The other
 * tests build their configs through TestConfig.With.
 */
using Hk4eGm.Services;

namespace Hk4eGm.Tests;

public sealed class AppConfigTests
{
    [Fact]
    public void SavedValuesComeBackFromANewConfig()
    {
        try
        {
            var cfg = new AppConfig();
            cfg.Set("快捷启动", "游戏路径", @"D:\游戏\启动.exe");
            cfg.Set("MUIP", "端口", "20011");
            cfg.Save();
            // Comments and blank lines are skipped when the file is read.
            File.AppendAllText(AppConfig.ConfigPath, "; 端口=1\n\n# 端口=2\n");

            var again = new AppConfig();
            Assert.Equal(@"D:\游戏\启动.exe", again.Get("快捷启动", "游戏路径", ""));
            Assert.Equal(20011, again.GetInt("MUIP", "端口", 0));
        }
        finally { File.Delete(AppConfig.ConfigPath); }
    }

    [Fact]
    public void BlankMissingOrNonNumericValuesFallBackToTheDefault()
    {
        // A single space counts as blank, so the address falls back just like the key that is
        // absent.
        var cfg = TestConfig.With(("MySQL", "IP地址", " "), ("MySQL", "端口", "abc"));
        Assert.Equal("127.0.0.1", cfg.Get("MySQL", "IP地址", "127.0.0.1"));
        Assert.Equal("root", cfg.Get("MySQL", "用户名", "root"));
        Assert.Equal(3306, cfg.GetInt("MySQL", "端口", 3306));
    }

    [Fact]
    public void SwitchesAreOnOnlyForTrueInAnyCase()
    {
        var cfg = TestConfig.With(("应用", "启用MySQL", "True"), ("应用", "启用SSH", "yes"));
        Assert.True(cfg.MySqlEnabled);
        Assert.False(cfg.SshEnabled);
    }
}
