/*
 * Empty response type, so its type alone is the whole signal to subscribers.
 */
namespace Networking.Responses
{
    public class OtherClientConnected : IResponse
    {

    }
}
