// Stand-in for the game server's MUIP HTTP interface, which is part of the game's server and can't be
// had here. It answers cmd=1116 (a GM command) and cmd=1101 (the online count) on 127.0.0.1 only.
// Start: dotnet run --project stubs/MuipServer -- <port> [region]
using System.Net;
using System.Text;
using System.Text.Json;

namespace MuipServer;

public sealed class MuipStub : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly string _region;
    private readonly TextWriter _console;
    // Every uid that has sent a command counts as online.
    private readonly HashSet<string> _online = new();

    public MuipStub(int port, string? region, TextWriter console)
    {
        _region = region ?? "";
        _console = console;
        _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        _listener.Start();
        _ = Serve();
    }

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch (Exception) { return; } // stopped
            var body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Answer(ctx.Request.QueryString)));
            ctx.Response.ContentType = "application/json";
            await ctx.Response.OutputStream.WriteAsync(body);
            ctx.Response.Close();
        }
    }

    private object Answer(System.Collections.Specialized.NameValueCollection query)
    {
        var uid = query["uid"] ?? "";
        var region = query["region"] ?? "";
        switch (query["cmd"])
        {
            case "1116" when uid.Trim().Length == 0:
                return Reply(1, "uid is empty");
            case "1116" when _region.Length > 0 && region.Length > 0 && region != _region:
                return Reply(1, "region not match");
            case "1116":
                _console.WriteLine($"uid {uid}: {query["msg"]}");
                _online.Add(uid);
                return Reply(0, "succ");
            case "1101":
                return Reply(0, "succ", new { online_player_num_total = _online.Count });
            default:
                return Reply(1, "unknown cmd");
        }
    }

    private static object Reply(int retcode, string msg, object? data = null) => new { retcode, msg, data = data ?? new { } };

    public void Dispose() => _listener.Close();

    public static void Main(string[] args)
    {
        using var server = new MuipStub(int.Parse(args[0]), args.Length > 1 ? args[1] : null, Console.Out);
        Console.WriteLine($"MUIP stand-in on http://127.0.0.1:{args[0]}/api");
        Thread.Sleep(Timeout.Infinite);
    }
}
