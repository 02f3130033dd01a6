/*
 * Response carrying one tournament id, kept as a public string field.
 */
namespace Networking.Responses.Tournaments
{
    public class TournamentStartedResponse : IResponse
    {
        public string TournamentId;

        public TournamentStartedResponse(string tournamentId)
        {
            TournamentId = tournamentId;
        }
    }
}
