/*
 * The three states a tournament can report: waiting, started, finished.
 */
namespace Networking.Api.Common
{
    public enum TournamentStatus
    {
        WaitingForPlayers,
        Started,
        Finished
    }
}
