/*
 * Holds the mutable state of one move: the tower of figures being moved, the start and end cells,
 * the figure at the end, the rule type with its parameters, the flip targets and a check flag. The
 * list constructor sets up a fresh active move, while the empty constructor leaves defaults for
 * Types.PackedMoveInfoStruct.TryUnpack to fill.
 */
using System.Collections.Generic;

namespace Classes
{
    public class MoveInfo
    {
        public bool IsActive { get; set; }
        public List<Figure> MovingTowerFigures { get; set; }
        public Types.Cell? StartCell { get; set; }
        public Types.Cell? EndCell { get; set; }
        public Figure EndFigure { get; set; }
        public Types.RuleMoveType? MoveType { get; set; }
        public Types.RuleMovingFlipTargets FlipTargets { get; set; }
        public object[] MoveTypeParams { get; set; }
        public bool IsEnemyKingUnderCheck { get; set; }

        public MoveInfo(List<Figure> movingTowerFigures)
        {
            AssertsManager.AssertByNull(movingTowerFigures);
            MovingTowerFigures = movingTowerFigures;
            // The start cell is read from the first figure, so an empty list throws here.
            StartCell = movingTowerFigures[0].Cell;
            IsActive = true;
            EndCell = null;
            EndFigure = null;
            MoveType = null;
            FlipTargets = 0;
            MoveTypeParams = null;
            IsEnemyKingUnderCheck = false;
        }

        public MoveInfo() { }
    }
}
