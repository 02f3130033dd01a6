/*
 * Command that carries a single tournament id as a string, stored exactly as passed in.
 */
namespace Networking.Commands.Tournaments
{
    public class SubscribeToListeningTournament : ICommand
    {
        public string TournamentId;

        public SubscribeToListeningTournament(string tournamentId)
        {
            TournamentId = tournamentId;
        }
    }
}
