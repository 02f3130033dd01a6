namespace Networking.Api.Common
{
    /// <summary>
    /// A participant's result in one tour. ParticipantResultChangedMessage carries it as a number,
    /// so the order of the values is part of the protocol.
    /// </summary>
    public enum ParticipantTourResult
    {
        Absent,
        Late,
        Win,
        Lose,
        Draw,
        LackOfOpponent,
        InGame
    }
}
