using static Types;

/// <summary>
/// A network or local game room's settings as the game core reads them: the clock (seconds), the
/// user's side and whether the user came to the room first.
/// </summary>
public class RoomSettings
{
    public int MainTime;
    public int AdditionalTime;
    public bool IsUseNoLimits;
    public GameTeam UserTeam;
    public bool IsFirstConnectedPlayer;
}
