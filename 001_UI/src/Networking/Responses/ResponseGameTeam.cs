/*
 * Team sent by the server, already cast from its raw number by GameClient.
 */
using static Types;

namespace Networking.Responses
{
    public class ResponseGameTeam : IResponse
    {
        public GameTeam GameTeam;

        public ResponseGameTeam(GameTeam gameTeam)
        {
            GameTeam = gameTeam;
        }
    }
}
