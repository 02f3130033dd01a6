/*
 * Tournament systems; Swiss is the only value defined.
 */
namespace Networking.Api.Common
{
    public enum TournamentSystem
    {
        Swiss
    }
}
