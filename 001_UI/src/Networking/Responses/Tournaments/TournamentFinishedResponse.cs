/*
 * Response carrying one tournament id, kept as a public string field.
 */
namespace Networking.Responses.Tournaments
{
    public class TournamentFinishedResponse : IResponse
    {
        public string TournamentId;

        public TournamentFinishedResponse(string tournamentId)
        {
            TournamentId = tournamentId;
        }
    }
}
