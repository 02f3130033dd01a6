/*
 * Returns the other team: Black for White, and White for any other value.
 */
using static Types;

public static class GameTeamExtensions
{
    public static GameTeam GetOpposite(this GameTeam team)
    {
        return team == GameTeam.White ? GameTeam.Black : GameTeam.White;
    }
}
