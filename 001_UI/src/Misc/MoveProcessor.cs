/*
 * Carries out a move in two steps: it records the move in History, then plays the matching
 * animation and updates the Board. The base of the moving tower is the last entry of
 * MovingTowerFigures, and the destination is EndCell. Plain moves may flip figures as chosen by
 * RuleMovingFlipTargets flags. Castling and en passant throw on any flip flag and instead move a
 * second figure taken from MoveTypeParams.
 */
using Classes;
using static Types;

namespace Misc
{
    public class MoveProcessor
    {     
        private readonly InGameLevel.Animation.IFigureAnimationModule _animationModule;
        private readonly Board _board;
        private readonly History _history;
        
        public MoveProcessor(InGameLevel.Animation.IFigureAnimationModule animationModule, Board board, History history)
        {
            _animationModule = animationModule;
            _board = board;
            _history = history;
        }

        /// <summary>
        /// Main method of <see cref="MoveProcessor"/>.
        /// </summary>
        /// <param name="moveInfo"></param>
        public void Process(MoveInfo moveInfo)
        {
            // History goes first, so it reads figure cells and indices before any board or
            // animation call for this move.
            _history.SaveMoveToHistory(moveInfo);
            ApplyMoveToBoard(moveInfo);
        }

        // ReSharper disable Unity.PerformanceAnalysis
        private void ApplyMoveToBoard(MoveInfo moveInfo)
        {
            var movingTowerFigures = moveInfo.MovingTowerFigures;
            // Index ^1 is the last figure, the same base that History takes with Last().
            Figure movingTowerBaseFigure = movingTowerFigures[^1];
            Cell movingTowerDestCell = moveInfo.EndCell.Value;
            
            switch (moveInfo.MoveType)  
            {
                case RuleMoveType.Moving:
                    PlaceFigureByDefault(movingTowerBaseFigure, movingTowerDestCell, moveInfo.FlipTargets);
                    break;
               
                case RuleMoveType.Castling:
                    // For a flags enum, default is the zero value, so any set flag aborts the
                    // castling.
                    if (moveInfo.FlipTargets != default)
                    {
                        throw new System.Exception("При рокировке фигуры не могут переворачиваться!");
                    }
                    // MoveTypeParams[0] is the castle figure and [1] is its destination; the
                    // unboxing cast throws if [1] is not a Cell, while a non-Figure [0] becomes
                    // null through as.
                    PlaceFigureWithCastling(movingTowerBaseFigure, movingTowerDestCell, moveInfo.MoveTypeParams[0] as Figure, (Cell)moveInfo.MoveTypeParams[1]);
                    break;

                case RuleMoveType.CaptureEnPassant:
                    if (moveInfo.FlipTargets != default)
                    {
                        throw new System.Exception("При взятии на проходе фигуры не могут переворачиваться!");
                    }
                    PlaceFigureWithCaptureEnPassant(movingTowerBaseFigure, movingTowerDestCell, moveInfo.MoveTypeParams[0] as Figure);
                    break;
                
                default:
                    throw new System.NotImplementedException();
            }
        }

        private void PlaceFigureByDefault(Figure figure, Cell targetCell, RuleMovingFlipTargets flipTargets)
        {
            _animationModule.PlaceDefault(figure, targetCell, flipTargets);
            
            // Each flag is tested on its own, so one move can flip up to three figures. These
            // flips run before MoveTowerToTop, so figure.Cell, figure.Index and targetCell still
            // describe the board as it was before the move.
            if (flipTargets.HasFlag(RuleMovingFlipTargets.Active))
            {
                _board.GetTopFigure(figure).Flip();
            }
            if (flipTargets.HasFlag(RuleMovingFlipTargets.UnderActive))
            {
                // Index - 1 at the same cell is the figure directly under the moving base.
                _board.FindFigure(figure.Cell, figure.Index - 1).Flip();
            }
            if (flipTargets.HasFlag(RuleMovingFlipTargets.Target))
            {
                // Because it is looked up before MoveTowerToTop, this is the target's top as it
                // stood before the tower arrives.
                _board.GetTopFigure(targetCell).Flip();
            }
            _board.MoveTowerToTop(figure, targetCell);
        }

        private void PlaceFigureWithCastling(Figure figure, Cell targetCell, Figure castleFigure, Cell castleDestCell)
        {
            _animationModule.PlaceCastling(figure, targetCell, castleFigure, castleDestCell);
            // Both figures move singly, the moving figure first and then the castle figure, which
            // is the same order CastlingMove applies.
            _board.MoveFigureToTop(figure, targetCell);
            _board.MoveFigureToTop(castleFigure, castleDestCell);
        }
        
        private void PlaceFigureWithCaptureEnPassant(Figure figure, Cell targetCell, Figure pawnFigure)
        {
            _animationModule.PlaceEnPassant(figure, targetCell, pawnFigure);
            // The captured pawn is moved to the target cell first and the moving tower after it,
            // the same victim-then-pawn order that CaptureEnPassantMove.Apply uses.
            _board.MoveFigureToTop(pawnFigure, targetCell);
            _board.MoveTowerToTop(figure, targetCell);
        }
    }
}
