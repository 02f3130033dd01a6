namespace InGame.Modules.Core.States.Interfaces
{
    /// <summary>
    /// The stored moves of the game have all been replayed.
    /// </summary>
    public interface IEndGameStateSyncHandler
    {
        void EndGameStateSync();
    }
}
