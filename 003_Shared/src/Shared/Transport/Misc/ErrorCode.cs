namespace Shared.Transport.Misc
{
    /// <summary>
    /// Transport error codes raised with the error events of the server and client wrappers.
    /// </summary>
    public enum ErrorCode
    {
        ServerClockingError,
        ServerStartingError,
        ServerSendingError,
        ServerKickingError,
        ServerGetClientIpError,
        ClientClockingError,
        ClientConnectingError,
        ClientSendingError
    }
}
