/*
 * Empty response that GameClient raises when an OfferDrawMessage arrives from the server.
 */
namespace Networking.Responses.Games
{
    public class OfferedDrawResponse : IResponse
    {

    }
}
