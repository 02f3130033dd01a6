/*
 * Reversible move of a tower, given by its base figure and a destination, on the board passed in.
 * The start cell and the pawns to flip are fixed once in the constructor from the board as it is
 * then, so the move must be applied in the state it was built for. Apply ticks move counters,
 * moves the tower and flips the chosen pawns. Undo moves the tower back, rolls the counters back
 * and flips the same pawns again, which restores them because Flip toggles. FlipTargets carries up
 * to three such pawns, and null means no flip.
 */
using MyDebug.RuleControllerDevelopment.Core.Figures;

namespace MyDebug.RuleControllerDevelopment.Core.Moves
{
    public sealed class DefaultMove : IMove
    {
        private readonly Board _board;
        private readonly IFigure _movingTowerBaseFigure;
        private readonly Cell _from;
        private readonly Cell _to;
        private readonly FlipTargets _flipTargets;

        public IFigure TowerBaseFigure => _movingTowerBaseFigure;
        public Cell From => _from;
        public Cell To => _to;

        public DefaultMove(Board board, IFigure selectedFigure, Cell destCell)
        {
            _board = board;
            _movingTowerBaseFigure = selectedFigure;
            _from = _board.GetCell(_movingTowerBaseFigure);
            _to = destCell;
            
            _flipTargets = CalcFlipTargets(_from, _to, _board.FindTower(_movingTowerBaseFigure), _movingTowerBaseFigure);
        }

        /// <summary>
        /// Counters are ticked before Board.Move, on the tower that holds the base figure at the
        /// start cell.
        /// </summary>
        public void Apply()
        {
            // tick moves
            foreach (var figure in _board.FindTower(_movingTowerBaseFigure).Figures)
            {
                _board.TickMoveCounter(figure);
            }

            
            _board.Move(_movingTowerBaseFigure, _to);
            _flipTargets.MovingTowerFigure?.Flip();
            _flipTargets.UnderMovingTowerFigure?.Flip();
            _flipTargets.TargetTowerFigure?.Flip();
        }

        public void Undo()
        {
            _board.Move(_movingTowerBaseFigure, _from);
            // Counters are rolled back after the move back, on the tower that holds the base
            // figure once it is on the start cell again.
            foreach (var figure in _board.FindTower(_movingTowerBaseFigure).Figures)
            {
                _board.RollbackMoveCounter(figure);
            }
            
            _flipTargets.MovingTowerFigure?.Flip();
            _flipTargets.UnderMovingTowerFigure?.Flip();
            _flipTargets.TargetTowerFigure?.Flip();
        }

        private FlipTargets CalcFlipTargets(Cell startCell, Cell destCell, Tower movingTower, IFigure slicingFigure)
        {
            // Any figure that is not a PawnFigure becomes null here and is never flipped. The
            // lower figure is the one just below the base in the tower found for it, and it is
            // null when the base is the bottom.
            var movingTowerFigure = movingTower.GetTopFigure() as PawnFigure;
            var underMovingTowerFigure = movingTower.GetLowerFigure(slicingFigure) as PawnFigure;
            var targetTowerFigure = _board.FindTower(destCell)?.GetTopFigure() as PawnFigure;


            if (movingTowerFigure != null)
            {
                // Because && binds tighter than ||, the top pawn is kept only when it is still a
                // pawn and lands on Y 7 for White or Y 0 for Black. Example: an unflipped White
                // pawn moving to Y 7 is kept and flips; the same pawn moving to Y 5 is dropped.
                if (movingTowerFigure.IsPawnNow == false || movingTowerFigure.Team == Team.White && destCell.Y != 7 ||
                    movingTowerFigure.Team == Team.Black && destCell.Y != 0)
                {
                    movingTowerFigure = null;
                }
            }
            if (underMovingTowerFigure != null)
            {
                // The figure under the base is kept when it is White on start Y 7 or Black on
                // start Y 0. Its IsPawnNow is not checked, so Flip toggles it either way.
                if (underMovingTowerFigure.Team == Team.White && startCell.Y != 7 || 
                    underMovingTowerFigure.Team == Team.Black && startCell.Y != 0)
                {
                    underMovingTowerFigure = null;
                }
            }
            // The target's top is kept only while it is flipped, so the flip turns it back into a
            // pawn. An empty target cell yields null through ?.
            if (targetTowerFigure != null && targetTowerFigure.IsPawnNow == true)
            {
                targetTowerFigure = null;
            }
            
            
            return new FlipTargets(movingTowerFigure, underMovingTowerFigure, targetTowerFigure);
        }
    }
    
    /// <summary>
    /// A null field means that figure is not flipped, and the Is properties simply test for null.
    /// </summary>
    public readonly struct FlipTargets
    {
        public readonly PawnFigure MovingTowerFigure;
        public readonly PawnFigure UnderMovingTowerFigure;
        public readonly PawnFigure TargetTowerFigure;
        
        public bool IsMovingTowerFigureFlip => MovingTowerFigure != null;
        public bool IsUnderMovingTowerTopFigureFlip => UnderMovingTowerFigure != null;
        public bool IsTargetTowerTopFigureFlip => TargetTowerFigure != null;
        
        public FlipTargets(
            PawnFigure movingTowerFigure = null, 
            PawnFigure underMovingTowerFigure = null,
            PawnFigure targetTowerFigure = null)
        {
            MovingTowerFigure = movingTowerFigure;
            UnderMovingTowerFigure = underMovingTowerFigure;
            TargetTowerFigure = targetTowerFigure;
        }
    }
}
