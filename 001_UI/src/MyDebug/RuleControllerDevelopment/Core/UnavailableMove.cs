/*
 * Immutable wrapper around a single destination cell set at construction.
 */
namespace MyDebug.RuleControllerDevelopment.Core
{
    public class UnavailableMove
    {
        public Cell Cell { get; }

        public UnavailableMove(Cell destCell)
        {
            Cell = destCell;
        }
    }
}
