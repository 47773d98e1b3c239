/*
 * Runs MuipClient against a MuipStub started for each test on a free loopback port. The stub
 * writes to a StringWriter, which the tests read to see which command arrived and for which uid.
 * Each client is built through TestConfig from the MUIP address, port, region and uid keys, so a
 * single field can be changed per case.
 */
using System.Net;
using System.Net.Sockets;
using Hk4eGm.Services;
using MuipServer;

namespace Hk4eGm.Tests;

/// <summary>MuipClient against the MUIP stand-in, started in-process on a free loopback port.</summary>
public sealed class MuipClientTests : IDisposable
{
    private readonly StringWriter _console = new();
    private readonly int _port;
    private readonly MuipStub _server;

    public MuipClientTests()
    {
        // Binding port 0 lets the system choose an unused port. The port number is read and the
        // listener is released so that MuipStub can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = new MuipStub(_port, "cn_gf01", _console);
    }

    public void Dispose() => _server.Dispose();

    private MuipClient Client(string uid = "10001", string region = "cn_gf01", string host = "127.0.0.1") =>
        new(TestConfig.With(("MUIP", "IP地址", host), ("MUIP", "端口", _port.ToString()), ("MUIP", "区服", region), ("MUIP", "玩家UID", uid)));

    [Fact]
    public async Task ExecSendsTheCommandWithTheConfiguredUidAndRegion()
    {
        var result = await Client().ExecAsync("item add 201 1");
        Assert.True(result.Ok);
        Assert.Equal("uid 10001: item add 201 1", _console.ToString().Trim());
    }

    [Fact]
    public async Task BlankAddressThrowsBeforeAnyRequest()
    {
        await Assert.ThrowsAsync<MuipException>(() => Client(host: "").ExecAsync("item add 201 1"));
        Assert.Equal("", _console.ToString());
    }

    [Fact]
    public async Task RegionMismatchIsNotOk()
    {
        var result = await Client(region: "os_usa").ExecAsync("item add 201 1");
        Assert.False(result.Ok);
        Assert.Contains("region not match", MuipClient.Describe(result));
    }

    [Fact]
    public async Task OnlineCountCountsTheUidsThatSentCommands()
    {
        await Client("10001").ExecAsync("player level 90");
        await Client("10002").ExecAsync("player level 90");
        await Client("10001").ExecAsync("revive");
        // Three commands from two uids, with 10001 sending twice, must count as 2, so repeats from
        // one uid do not add to the count.
        Assert.Equal(2, await Client().OnlineCountAsync());
    }

    [Fact]
    public async Task AddArtifactSendsEquipAddForTheGivenUid()
    {
        var result = await Client().AddArtifactAsync("10003", "75514", 20, "10001", ["501204", "501224"]);
        Assert.Equal("成功", MuipClient.Describe(result));
        // The expected text shows the layout: the uid prefix, then the remaining arguments in the
        // order they were passed, separated by spaces.
        Assert.Equal("uid 10003: equip add 75514 20 10001 501204 501224", _console.ToString().Trim());
    }
}
