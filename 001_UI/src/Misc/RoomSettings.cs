using static Types;

namespace Misc
{
    /// <summary>
    /// Settings of the game room the core plays in: the clock (seconds), whether it runs without a
    /// clock, the user's team and whether the user came to the room first (and so waits for the
    /// opponent).
    /// </summary>
    public class RoomSettings
    {
        public int MainTime { get; set; }
        public int AdditionalTime { get; set; }
        public bool IsUseNoLimits { get; set; }
        public GameTeam UserTeam { get; set; }
        public bool IsFirstConnectedPlayer { get; set; }
    }
}
