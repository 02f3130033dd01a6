/*
 * Empty response that GameClient raises when a DrawDeclinedMessage arrives from the server.
 */
namespace Networking.Responses.Games
{
    public class DrawDeclinedResponse : IResponse
    {

    }
}
