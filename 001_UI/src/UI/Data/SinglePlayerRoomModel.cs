/*
 * Single-player game setup: main and additional time, game type, and an infinite-time flag.
 */
namespace UI.Data
{
    public class SinglePlayerRoomModel
    {
        public int MainTime;
        public int AdditionalTime;
        public GameType GameType;
        public bool IsInfinityTimeMode;
    }
}
