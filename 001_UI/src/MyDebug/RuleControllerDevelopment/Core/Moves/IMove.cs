namespace MyDebug.RuleControllerDevelopment.Core.Moves
{
    /// <summary>
    /// A move that can be applied and then undone. Undo expects the board to be exactly as Apply
    /// left it.
    /// </summary>
    public interface IMove
    {
        void Apply();
        void Undo();
    }
}
