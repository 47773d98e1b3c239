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
