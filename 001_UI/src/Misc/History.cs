/*
 * Turns a move description into a UI history entry and hands it to the in-game UI singleton. Plain
 * moves and en passant captures record the from and to cells, how many figures moved, whether the
 * whole tower moved, the mover's team and the check flag. Castling records only whether it was
 * long or short, plus the team. Any other move type throws NotImplementedException and records
 * nothing.
 */
using System.Linq;
using Classes;
using static Types;

namespace Misc
{
    public class History
    {
        public History()
        {

        }
        
        /// <summary>
        /// Main method of <see cref="History"/>.
        /// Saves move step into history so it can be displayed in UI.
        /// </summary>
        /// <param name="moveInfo"></param>
        /// <exception cref="System.NotImplementedException"></exception>
        public void SaveMoveToHistory(MoveInfo moveInfo)
        {
            AssertsManager.AssertByNull(moveInfo);

            // Moving and CaptureEnPassant share one writer because both are recorded as a plain
            // from-to step.
            switch (moveInfo.MoveType)
            {
                case RuleMoveType.Moving:
                case RuleMoveType.CaptureEnPassant:
                    WriteRegularMoveStep(moveInfo);
                    break;
                case RuleMoveType.Castling:
                    WriteCastlingMoveStep(moveInfo);
                    break;
                default:
                    throw new System.NotImplementedException();
            }
        }

        private void WriteRegularMoveStep(MoveInfo moveInfo)
        {
            AssertsManager.AssertByNull(moveInfo);

            // The first listed figure is treated as the top of the moving part and the last as its
            // base; MoveProcessor also takes the last entry as the base.
            Figure movingTowerTopFigure = moveInfo.MovingTowerFigures.First();
            Figure movingTowerBaseFigure = moveInfo.MovingTowerFigures.Last();
            var historyMove = new UI.Data.HistoryMoveInfo();
            // StartCell and EndCell are nullable, and .Value throws InvalidOperationException when
            // either is missing.
            historyMove.FromCell = moveInfo.StartCell.Value.ToString();
            historyMove.ToCell = moveInfo.EndCell.Value.ToString();
            // The count is top Index minus base Index plus 1 (Index grows upward). For example,
            // base 1 and top 3 gives 3 figures.
            historyMove.FromCount = movingTowerTopFigure.Index - movingTowerBaseFigure.Index + 1;
            
            int moveFigureCount = movingTowerTopFigure.Index - movingTowerBaseFigure.Index + 1;
            // The whole tower moves when the count equals top Index plus 1, which means the base
            // figure has Index 0.
            int fullTowerMoveFigureCount = movingTowerTopFigure.Index + 1; 
            // Example: top Index 2 and base Index 0 give a moved count of 3, equal to the full
            // count of 3, so the flag is true. With base Index 1 the moved count is 2 against 3,
            // so it is false.
            historyMove.IsFullTowerMoving = moveFigureCount == fullTowerMoveFigureCount;            
            
            historyMove.Team = Utils.Converter.ConvertLegacy(movingTowerTopFigure.Team);
            historyMove.IsCheck = moveInfo.IsEnemyKingUnderCheck;
            InGameLevel.UICohesive.Instance.AddMoveStepToHistory(historyMove);
        }

        private void WriteCastlingMoveStep(MoveInfo moveInfo)
        {
            AssertsManager.AssertByNull(moveInfo);
            // The asserted condition is the bad case: anything other than exactly two parameters,
            // which are the figure and cell MoveProcessor reads from MoveTypeParams.
            AssertsManager.AssertByCond(moveInfo.MoveTypeParams.Length != 2, "Некорректное количество параметров для рокировки");

            var historyMove = new UI.Data.HistoryMoveInfo();

            // The first parameter is the castle figure. MoveProcessor.Process writes history
            // before applying the move, so this Cell is read before any board or animation call
            // for the move.
            Cell castleFigureCell = (moveInfo.MoveTypeParams[0] as Figure).Cell;
            // X 1 marks long castling and X 8 short castling; any other X throws ArgumentException
            // before anything reaches the UI.
            switch (castleFigureCell.X)
            {
                case 1:
                    historyMove.IsLongCastling = true;
                    break;
                case 8:
                    historyMove.IsShortCastling = true;
                    break;
                default:
                    throw new System.ArgumentException();
            }

            // Castling entries set no from or to cell; the team comes from the first listed
            // figure.
            historyMove.Team = Utils.Converter.ConvertLegacy(moveInfo.MovingTowerFigures.First().Team);
            InGameLevel.UICohesive.Instance.AddMoveStepToHistory(historyMove);
        }
    }
}
