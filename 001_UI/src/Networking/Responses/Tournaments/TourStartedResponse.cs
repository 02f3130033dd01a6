/*
 * Empty response, so subscribers learn everything from its type alone.
 */
namespace Networking.Responses.Tournaments
{
    public class TourStartedResponse : IResponse
    {

    }
}
