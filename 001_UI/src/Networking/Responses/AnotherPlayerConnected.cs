/*
 * Empty response that GameClient raises when a ClientConnectedMessage arrives from the server.
 */
namespace Networking.Responses
{
    public class AnotherPlayerConnected : IResponse
    {

    }
}
