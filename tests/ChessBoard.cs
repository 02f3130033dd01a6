using System.Collections.Generic;
using UnityEngine;
using static Types;

namespace Tests
{
    /// <summary>
    /// The 32 figures in the order the game view spawns them (ids 0..15 White, 16..31 Black), made
    /// into a Board by Board.CreateFromFiguresList as the game does; cells written "e2".
    /// </summary>
    internal static class ChessBoard
    {
        public static Board Create()
        {
            var views = new List<FigureView>();
            foreach (GameTeam team in new[] { GameTeam.White, GameTeam.Black })
            {
                void Add(FigureTypes type, FigureOnBoardSide? side = null)
                    => views.Add(new FigureView(new GameObject($"{team}_{type}{side}"), type, team, side));

                Add(FigureTypes.PawnHelga);
                Add(FigureTypes.PawnQueen);
                Add(FigureTypes.PawnCastle, FigureOnBoardSide.Left);
                Add(FigureTypes.PawnCastle, FigureOnBoardSide.Right);
                Add(FigureTypes.PawnBishop, FigureOnBoardSide.Left);
                Add(FigureTypes.PawnBishop, FigureOnBoardSide.Right);
                Add(FigureTypes.PawnKnight, FigureOnBoardSide.Left);
                Add(FigureTypes.PawnKnight, FigureOnBoardSide.Right);
                Add(FigureTypes.King);
                Add(FigureTypes.Queen);
                Add(FigureTypes.Castle, FigureOnBoardSide.Left);
                Add(FigureTypes.Castle, FigureOnBoardSide.Right);
                Add(FigureTypes.Bishop, FigureOnBoardSide.Left);
                Add(FigureTypes.Bishop, FigureOnBoardSide.Right);
                Add(FigureTypes.Knight, FigureOnBoardSide.Left);
                Add(FigureTypes.Knight, FigureOnBoardSide.Right);
            }
            return Board.CreateFromFiguresList(views);
        }

        public static Cell C(string name) => new Cell(name[0] - 'a' + 1, name[1] - '0');

        public static Figure Top(this Board board, string cell) => board.GetTopFigure(C(cell));

        /// <summary>Moves the tower from the given base upward onto a cell, as a plain move does.</summary>
        public static void Move(this Board board, string from, string to) => board.MoveTowerToTop(board.Top(from), C(to));
    }
}
