/*
 * Empty response that GameClient raises when a DrawAcceptedMessage arrives from the server.
 */
namespace Networking.Responses.Games
{
    public class DrawAcceptedResponse : IResponse
    {

    }
}
