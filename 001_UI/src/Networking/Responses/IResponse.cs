namespace Networking.Responses
{
    /// <summary>
    /// Marker of a response that a client raises for its subscribers.
    /// </summary>
    public interface IResponse
    {
    }
}
