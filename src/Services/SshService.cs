using Renci.SshNet;

namespace Hk4eGm.Services;

public sealed record ServiceDef(string Key, string Label, string Process, string Kind = "java");

/// <summary>
/// Holds one SSH session that connects on demand. Every remote action goes through Run.
/// </summary>
public sealed class SshService
{
    private readonly AppConfig _cfg;
    private SshClient? _client;
    private SftpClient? _sftp;
    public Action<string>? Log { get; set; }
    public SshService(AppConfig cfg) => _cfg = cfg;
    public bool Connected => _client?.IsConnected == true;

    public string Connect()
    {
        // Drop any old session first so that reconnecting never leaves two sessions open.
        Disconnect();
        // The same 用户名 value is used both as the login user and for password authentication. The 8
        // s timeout applies to connecting.
        var conn = new ConnectionInfo(_cfg.Get("SSH", "IP地址", "127.0.0.1"), _cfg.GetInt("SSH", "端口", 22),
            _cfg.Get("SSH", "用户名", "root"),
            new PasswordAuthenticationMethod(_cfg.Get("SSH", "用户名", "root"), _cfg.Get("SSH", "密码", ""))) { Timeout = TimeSpan.FromSeconds(8) };
        var c = new SshClient(conn);
        c.Connect();
        _client = c;
        return "SSH 连接成功";
    }

    public void Disconnect()
    {
        try { _client?.Disconnect(); } catch { }
        _client?.Dispose(); _client = null;
        try { _sftp?.Disconnect(); } catch { }
        _sftp?.Dispose(); _sftp = null;
    }

    /// <summary>
    /// Single-quotes a value for the shell. An embedded ' becomes '\'' (close, escaped quote,
    /// reopen), so it's becomes 'it'\''s'.
    /// </summary>
    private static string Quote(string value) => "'" + value.Replace("'", "'\\''") + "'";

    public string Run(string command, int timeoutMs = 25000)
    {
        if (!Connected) Connect();
        // A login shell loads the profile (PATH and so on). The command is quoted as one argument,
        // so its pipes and ; run inside bash.
        using var cmd = _client!.CreateCommand("bash -l -c " + Quote(command));
        cmd.CommandTimeout = TimeSpan.FromMilliseconds(timeoutMs);
        var stdout = cmd.Execute();
        var stderr = cmd.Error;
        // stderr is appended after stdout, so callers see errors as part of the returned text.
        return (stdout + stderr).Trim();
    }

    /// <summary>
    /// The trailing slash is trimmed so that joins like {dir}/sdk never produce //.
    /// </summary>
    public string ServerDir => _cfg.Get("SSH", "服务目录", "/genshin/srv").TrimEnd('/');

    public string? Pid(ServiceDef svc)
    {
        // pgrep -f matches the full command line. Only an all-digit line counts as a PID, and only
        // the first match is used.
        var lines = Run("pgrep -f " + Quote(svc.Process)).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        return lines.FirstOrDefault(x => x.Trim().All(char.IsDigit))?.Trim();
    }

    public string Resource(ServiceDef svc)
    {
        // Fields 6 and 9 of the first matching top line, joined by a tab.
        return Run("top -b -n 1 -E m | grep " + Quote(svc.Process) + " | awk '{print $6\"\\t\"$9}' | head -n 1").Trim();
    }

    public string Start(ServiceDef svc, string bind = "0.0.0.0")
    {
        var dir = ServerDir;
        // sdk is restarted inside a detached screen session: quit the old one, create a new one,
        // then type the java command (\n presses Enter). Other kinds run under nohup with their
        // output discarded.
        string cmd = svc.Kind switch
        {
            "sdk" => $"screen -S sdkserver -X quit; screen -dmS sdkserver; screen -S sdkserver -X stuff 'cd {dir}/sdk && java -jar {dir}/sdk/sdk-server.jar\\n'",
            "via" => $"cd {dir} ; nohup ./ViaGenshin >/dev/null 2>&1 &",
            _ => $"cd {dir}/{Quote(svc.Key)} ; nohup ./{Quote(svc.Key)} -i {Quote(bind)} >/dev/null 2>&1 &",
        };
        return Run(cmd);
    }

    /// 先正常关闭 → 等待超时仍未退出就强制关掉
    public string Stop(ServiceDef svc, int waitSeconds = 12)
    {
        var pid = Pid(svc);
        if (pid == null) return svc.Label + " 未运行";
        // SIGTERM first, then poll every 0.8 s. With the default 12 s that is at most about 15
        // checks before SIGKILL hits the same pid.
        Run("kill -15 " + pid);
        var deadline = DateTime.UtcNow.AddSeconds(waitSeconds);
        while (DateTime.UtcNow < deadline)
        {
            if (Pid(svc) == null) return svc.Label + " 已关闭（" + pid + "）";
            Thread.Sleep(800);
        }
        Run("kill -9 " + pid);
        return svc.Label + " 等待超时，已强制关闭（" + pid + "）";
    }

    public string ClearLogs()
    {
        var outp = Run("rm -rf " + ServerDir + "/logs/*");
        // rm prints nothing on success, so empty output is reported as cleared.
        return outp.Length > 0 ? outp : "日志已清理";
    }

    /// <summary>
    /// Process is the match pattern and can differ from Key (Via runs as ViaGenshin). Kind selects
    /// the start command.
    /// </summary>
    public static readonly ServiceDef[] Services =
    [
        new("GameServer", "GameServer 游戏服", "GameServer", "java"),
        new("MuipServer", "MuipServer GM接口", "MuipServer", "java"),
        new("GateServer", "GateServer 网关", "GateServer", "java"),
        new("NodeServer", "NodeServer 节点", "NodeServer", "java"),
        new("DbGate", "DbGate 数据库网关", "DbGate", "java"),
        new("Dispatch", "Dispatch 调度", "Dispatch", "java"),
        new("Via", "Via 代理", "ViaGenshin", "via"),
        new("Sdk", "SDK 登录服", "sdkserver", "sdk"),
        new("MultiServer", "MultiServer 多服", "MultiServer", "java"),
    ];
}
