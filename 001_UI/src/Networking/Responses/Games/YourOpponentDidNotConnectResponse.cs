/*
 * Empty response that GameClient raises when a YourOpponentDidNotConnectMessage arrives from the
 * server.
 */
namespace Networking.Responses.Games
{
    public class YourOpponentDidNotConnectResponse : IResponse
    {

    }
}
