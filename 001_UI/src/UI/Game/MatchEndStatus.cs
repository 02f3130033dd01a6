namespace UI.Game
{
    /// <summary>
    /// Why a match ended; the result screen picks its title and reason text from it.
    /// </summary>
    public enum MatchEndStatus
    {
        Mate,
        Time,
        Abandon,
        Surrender,
        Stalemate,
        Draw
    }
}
