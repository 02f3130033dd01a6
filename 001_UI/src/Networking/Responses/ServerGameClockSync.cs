/*
 * Clock times for both teams, copied unchanged by GameClient from SyncTimersTimeMessage. Both
 * properties stay settable.
 */
namespace Networking.Responses
{
    public class ServerGameClockSync : IResponse
    {
        public ServerGameClockSync(float whiteTeamTime, float blackTeamTime)
        {
            WhiteTeamTime = whiteTeamTime;
            BlackTeamTime = blackTeamTime;
        }

        public float WhiteTeamTime { get; set; }
        public float BlackTeamTime { get; set; }
    }
}
