namespace UI.Data
{
    public enum TournamentSystem
    {
        Swiss,
        Circular,
        Knockout
    }

    /// <summary>
    /// The viewer's relation to a tournament: not signed on (a guest) or signed on.
    /// </summary>
    public enum ParticipantStatus
    {
        Guest,
        SignedOn
    }

    /// <summary>
    /// One participant's result in one tour.
    /// </summary>
    public enum ParticipantTourResult
    {
        Absent,
        Late,
        Win,
        Loose,
        Draw,
        LackOfOpponent,
        InGame
    }
}
