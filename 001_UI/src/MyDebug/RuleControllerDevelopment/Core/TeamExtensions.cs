/*
 * Returns the other team: White maps to Black, and every other value maps to White.
 */
namespace MyDebug.RuleControllerDevelopment.Core
{
    public static class TeamExtensions
    {
        public static Team GetOpposite(this Team team)
        {
            return team == Team.White ? Team.Black : Team.White;
        }
    }
}
