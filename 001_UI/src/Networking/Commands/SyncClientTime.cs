/*
 * Holds both teams' clock times, which GameClient puts into one SyncTimersTimeMessage in
 * white-then-black order. Both properties stay settable after construction.
 */
namespace Networking.Commands
{
    public class SyncClientTime : ICommand
    {
        public SyncClientTime(float whiteTeamTime, float blackTeamTime)
        {
            WhiteTeamTime = whiteTeamTime;
            BlackTeamTime = blackTeamTime;
        }

        public float WhiteTeamTime { get; set; }
        public float BlackTeamTime { get; set; }
    }
}
