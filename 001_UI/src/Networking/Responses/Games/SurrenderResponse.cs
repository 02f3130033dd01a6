/*
 * Empty response that GameClient raises when a SurrenderMessage arrives from the server.
 */
namespace Networking.Responses.Games
{
    public class SurrenderResponse : IResponse
    {

    }
}
