using System;

namespace MyDebug.RuleControllerDevelopment.Core
{
    /// <summary>
    /// A board cell, 0-based: X is the file and Y the rank, both 0..7. A cell off the board is
    /// null.
    /// </summary>
    public readonly struct Cell
    {
        public int X { get; }
        public int Y { get; }

        public Cell(int x, int y)
        {
            X = x;
            Y = y;
        }

        public bool IsNull => X < 0 || X > 7 || Y < 0 || Y > 7;

        public Cell Offset(int xOffset, int yOffset)
        {
            return new Cell(X + xOffset, Y + yOffset);
        }

        /// <summary>
        /// One bit per cell, rank by rank: bit Y * 8 + X.
        /// </summary>
        public ulong ToOnBoardBitMask()
        {
            return 1UL << (Y * 8 + X);
        }

        /// <summary>
        /// The direction from the given cell to this one, each axis as -1, 0 or 1.
        /// </summary>
        public (int X, int Y) GetOrientationVector(Cell fromCell)
        {
            return (Math.Sign(X - fromCell.X), Math.Sign(Y - fromCell.Y));
        }
    }
}
