using MyDebug.RuleControllerDevelopment.Core.Moves;

namespace MyDebug.RuleControllerDevelopment.Core
{
    /// <summary>
    /// A destination cell that a move may reach, with the move that gets there.
    /// </summary>
    public class AvailableMove
    {
        public Cell Cell { get; }
        public IMove Move { get; }

        public AvailableMove(Cell destCell, IMove move)
        {
            Cell = destCell;
            Move = move;
        }
    }
}
