/*
 * Command bundling a snapshot of game state: the hovered figure, the last move, the set of figures
 * that have moved, and whose turn it is. The HashSet is kept by reference, so later changes the
 * caller makes to it show through this object.
 */
using System.Collections.Generic;
using Classes;
using static Types;
using UnityEngine.EventSystems;

namespace Networking.Commands
{
    public class ProvideGameState : ICommand
    {
        public ProvideGameState(Figure hoveredFigure, MoveInfo lastMove, HashSet<Figure> movedFigures, GameTeam teamTurn)
        {
            HoveredFigure = hoveredFigure;
            LastMove = lastMove;
            MovedFigures = movedFigures;
            TeamTurn = teamTurn;
        }

        public Figure HoveredFigure { get; }
        public MoveInfo LastMove { get; }
        public HashSet<Figure> MovedFigures { get; }
        public GameTeam TeamTurn { get; }
    }
}
