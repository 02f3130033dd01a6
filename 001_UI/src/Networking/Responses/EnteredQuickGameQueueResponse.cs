/*
 * Empty response that MatchmakingClient raises on QuickGameQueueEnteredMessage, using the alias
 * QuickGameEnteredQueueResponse.
 */
namespace Networking.Responses
{
    public class EnteredQuickGameQueueResponse : IResponse
    {

    }
}
