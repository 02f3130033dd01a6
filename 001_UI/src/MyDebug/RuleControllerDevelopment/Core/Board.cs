using System.Collections.Generic;
using MyDebug.RuleControllerDevelopment.Core.Figures;

namespace MyDebug.RuleControllerDevelopment.Core
{
    /// <summary>
    /// An 8x8 board of towers, at most one per cell, and a move counter for each figure. A figure
    /// whose counter is above zero counts as moved.
    /// </summary>
    public class Board
    {
        private readonly Tower[,] _towers = new Tower[8, 8];
        private readonly Dictionary<IFigure, int> _moveCounters = new Dictionary<IFigure, int>();

        public Board(IDictionary<Cell, Tower> towers)
        {
            foreach (KeyValuePair<Cell, Tower> pair in towers)
            {
                _towers[pair.Key.X, pair.Key.Y] = pair.Value;
            }
        }

        /// <summary>
        /// The whole tower on the figure's cell, or null when the figure is not on the board.
        /// </summary>
        public Tower FindTower(IFigure figure)
        {
            foreach (Tower tower in _towers)
            {
                if (tower != null && tower.GetIndex(figure) != null) return tower;
            }
            return null;
        }

        /// <summary>
        /// Null when the cell is empty.
        /// </summary>
        public Tower FindTower(Cell cell)
        {
            return _towers[cell.X, cell.Y];
        }

        public Cell GetCell(IFigure figure)
        {
            return GetCell(FindTower(figure));
        }

        /// <summary>
        /// A null cell when the tower is not on the board.
        /// </summary>
        public Cell GetCell(Tower tower)
        {
            for (int x = 0; x < 8; x++)
            {
                for (int y = 0; y < 8; y++)
                {
                    if (tower != null && _towers[x, y] == tower) return new Cell(x, y);
                }
            }
            return new Cell(-1, -1);
        }

        /// <summary>
        /// The towers whose top figure belongs to the team.
        /// </summary>
        public IEnumerable<Tower> GetTeamTowers(Team team)
        {
            foreach (Tower tower in _towers)
            {
                if (tower != null && tower.Team() == team) yield return tower;
            }
        }

        public Tower GetTeamAnyTower(Team team)
        {
            foreach (Tower tower in GetTeamTowers(team))
            {
                return tower;
            }
            return null;
        }

        public bool HasFigure(Cell cell)
        {
            return FindTower(cell) != null;
        }

        public bool IsMoved(IFigure figure)
        {
            return _moveCounters.TryGetValue(figure, out int counter) && counter > 0;
        }

        public IFigure GetKingFigure(Team team)
        {
            foreach (Tower tower in _towers)
            {
                if (tower == null) continue;
                foreach (IFigure figure in tower.Figures)
                {
                    if (figure.Type == FigureType.King && figure.Team == team) return figure;
                }
            }
            return null;
        }

        public void TickMoveCounter(IFigure figure)
        {
            _moveCounters.TryGetValue(figure, out int counter);
            _moveCounters[figure] = counter + 1;
        }

        public void RollbackMoveCounter(IFigure figure)
        {
            _moveCounters.TryGetValue(figure, out int counter);
            _moveCounters[figure] = counter - 1;
        }

        /// <summary>
        /// Takes the base figure and everything above it off its cell and puts them on top of the
        /// destination tower, or on the destination cell when it is empty. Figures below the base
        /// stay where they were.
        /// </summary>
        public void Move(IFigure towerBaseFigure, Cell destCell)
        {
            Cell startCell = GetCell(towerBaseFigure);
            Tower startTower = FindTower(startCell);

            Tower movingTower;
            if (startTower.GetBottomFigure() == towerBaseFigure)
            {
                movingTower = startTower;
                _towers[startCell.X, startCell.Y] = null;
            }
            else
            {
                movingTower = startTower.Split(towerBaseFigure);
            }

            Tower destTower = FindTower(destCell);
            if (destTower == null) _towers[destCell.X, destCell.Y] = movingTower;
            else destTower.Combine(movingTower);
        }
    }
}
