using static Types;

/// <summary>
/// Tells whose turn it is.
/// </summary>
public interface IGameStateProvider
{
    GameTeam CurrentGameTeam { get; }
}
