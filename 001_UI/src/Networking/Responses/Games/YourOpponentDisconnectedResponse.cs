/*
 * Empty response that GameClient raises when a YourOpponentDisconnectedMessage arrives from the
 * server.
 */
namespace Networking.Responses.Games
{
    public class YourOpponentDisconnectedResponse : IResponse
    {

    }
}
