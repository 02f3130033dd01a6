/*
 * Data-free command, and GameClient sends a RequestGameTeamMessage when it receives one.
 */
namespace Networking.Commands
{
    public class RequestGameTeam : ICommand
    {
        public RequestGameTeam()
        {

        }
    }
}
