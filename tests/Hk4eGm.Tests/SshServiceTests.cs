using Hk4eGm.Services;

namespace Hk4eGm.Tests;

/// <summary>SshService against the sshd that tests/run.sh starts on 127.0.0.1:2222 for its test user.</summary>
public sealed class SshServiceTests : IDisposable
{
    private readonly SshService _ssh = new(TestConfig.With(("SSH", "IP地址", "127.0.0.1"), ("SSH", "端口", "2222"),
        ("SSH", "用户名", "hk4etest"), ("SSH", "密码", "hk4e-test"), ("SSH", "服务目录", "/home/hk4etest/srv")));

    public void Dispose() => _ssh.Disconnect();

    [Fact]
    public void RunReturnsStdoutThenStderr()
    {
        Assert.Equal("out\nerr", _ssh.Run("echo err >&2; echo out"));
    }

    [Fact]
    public void StartsFindsMeasuresAndStopsAService()
    {
        var game = SshService.Services.Single(s => s.Key == "GameServer");
        // A script without exec, so that its command line keeps its name while it sleeps.
        _ssh.Run("mkdir -p ~/srv/GameServer && printf '#!/bin/bash\\nsleep 300\\n' > ~/srv/GameServer/GameServer && chmod +x ~/srv/GameServer/GameServer");
        _ssh.Start(game);

        Assert.NotNull(_ssh.Pid(game));
        Assert.Matches(@"^[\d.,]+\t[\d.,]+$", _ssh.Resource(game));
        Assert.Contains("已关闭", _ssh.Stop(game));
        Assert.Null(_ssh.Pid(game));
    }

    [Fact]
    public void ClearLogsEmptiesTheLogFolder()
    {
        _ssh.Run("mkdir -p ~/srv/logs && touch ~/srv/logs/game.log");
        Assert.Equal("日志已清理", _ssh.ClearLogs());
        Assert.Equal("", _ssh.Run("ls ~/srv/logs"));
    }
}
