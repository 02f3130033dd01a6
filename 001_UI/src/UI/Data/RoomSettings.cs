/*
 * Settings for creating a room: main and additional time, room and game type, and the owner's
 * team.
 */
namespace UI.Data
{
    public class RoomSettings
    {
        public int MainTime;
        public int AdditionalTime;
        public RoomType RoomType;
        public GameType GameType;
        public OwnerTeam OwnerTeam;
        public RoomSettings()
        {
        }
    }
}
