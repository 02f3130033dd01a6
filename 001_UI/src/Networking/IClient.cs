namespace Networking
{
    /// <summary>
    /// A client of one of the game's servers (matchmaking, tournaments) over a NetworkService:
    /// commands go out as messages, messages come back as responses to subscribers.
    /// </summary>
    public interface IClient
    {
    }
}
