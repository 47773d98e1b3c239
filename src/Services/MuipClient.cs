using System.Net.Http;
using System.Text.Json;

namespace Hk4eGm.Services;

public sealed record MuipResult(int Retcode, string Message, int OnlinePlayers)
{
    /// <summary>
    /// Both conditions must hold. A zero code alone does not count as success.
    /// </summary>
    public bool Ok => Retcode == 0 && Message != "retcode";
}

public sealed class MuipException : Exception
{
    public MuipException(string message) : base(message) { }
}

/// <summary>
/// Speaks to the game server's MUIP HTTP interface. The [MUIP] settings are read at each call, so a
/// change on the 设置 page applies without a restart.
/// </summary>
public sealed class MuipClient
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(6) };
    private readonly AppConfig _cfg;

    public MuipClient(AppConfig cfg) => _cfg = cfg;

    /// <summary>Sends a GM command for uid, or for the configured 玩家UID when uid is null.</summary>
    public Task<MuipResult> ExecAsync(string command, string? uid = null) =>
        CallAsync($"cmd=1116&uid={Uri.EscapeDataString(uid ?? _cfg.Uid)}&region={Region}&msg={Uri.EscapeDataString(command)}");

    public async Task<int> OnlineCountAsync() => (await CallAsync($"cmd=1101&region={Region}")).OnlinePlayers;

    public Task<MuipResult> AddArtifactAsync(string uid, string artifactId, int level, string mainProp, IEnumerable<string> subProps) =>
        ExecAsync(string.Join(' ', new[] { "equip", "add", artifactId, level.ToString(), mainProp }.Concat(subProps)), uid);

    public static string Describe(MuipResult result) => result.Ok ? "成功" : $"失败（{result.Retcode}）{result.Message}";

    private string Region => Uri.EscapeDataString(_cfg.Get("MUIP", "区服", ""));

    private async Task<MuipResult> CallAsync(string query)
    {
        var host = _cfg.Get("MUIP", "IP地址", "");
        var port = _cfg.Get("MUIP", "端口", "");
        if (host.Length == 0 || port.Length == 0) throw new MuipException("请先在 设置 页填写 MUIP 的 IP地址 和 端口");
        var body = await Http.GetStringAsync($"http://{host}:{port}/api?{query}");
        try
        {
            using var doc = JsonDocument.Parse(body);
            var root = doc.RootElement;
            var msg = root.TryGetProperty("msg", out var m) && m.ValueKind == JsonValueKind.String ? m.GetString()! : "";
            var online = root.TryGetProperty("data", out var d) && d.ValueKind == JsonValueKind.Object
                && d.TryGetProperty("online_player_num_total", out var n) ? n.GetInt32() : 0;
            return new MuipResult(root.GetProperty("retcode").GetInt32(), msg, online);
        }
        catch (Exception)
        {
            // Whatever does not parse as {"retcode", "msg", "data"} is not a MUIP reply.
            throw new MuipException("MUIP 返回的不是有效的回复：" + body);
        }
    }
}
