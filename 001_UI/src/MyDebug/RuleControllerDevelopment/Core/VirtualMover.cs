/*
 * Plays DefaultMoves on a board and keeps them on a stack so they can be taken back in reverse
 * order. Move builds and applies a move at once. Undo reverts only the latest move and does
 * nothing when the stack is empty. UndoAll unwinds every move, last first, so each Undo runs on
 * the board its Apply left.
 */
using System.Collections.Generic;
using MyDebug.RuleControllerDevelopment.Core.Moves;
using MyDebug.RuleControllerDevelopment.Core.Figures;

namespace MyDebug.RuleControllerDevelopment.Core
{
    public class VirtualMover
    {
        private Board _board;
        private Stack<DefaultMove> _moves;

        public VirtualMover(Board board)
        {
            _board = board;
            _moves = new Stack<DefaultMove>();
        }

        public bool IsMoveListEmpty => _moves.Count == 0;

        public void Move(IFigure movingTowerBaseFigure, Cell destCell)
        {
            var move = new DefaultMove(_board, movingTowerBaseFigure, destCell);
            move.Apply();
            _moves.Push(move);
        }

        public void Undo()
        {
            if (_moves.Count == 0)
            {
                return;
            }

            _moves.Pop().Undo();
        }
        
        public void UndoAll()
        {
            while (_moves.Count > 0)
            {
                Undo();
            }
        }
    }
}
