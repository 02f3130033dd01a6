/*
 * Holds the logical model of the figures on the board. Each Figure has a Cell and an Index within
 * the tower on that cell, with Index 0 at the bottom and higher values stacked above it. Ids are
 * taken from positions in the view list given at creation. Lookups scan Figures one by one, except
 * the id lookup. MoveTowerToTop and MoveFigureToTop record the last tower move and then place
 * figures through MoveTo, which also sets each figure's moved flag. Clone copies the figures, the
 * moved flags and the last move, so figures on the copy can be moved without moving this board's
 * figures.
 */
using System;
using System.Collections.Generic;
using Classes;
using static Types;
using UnityEngine;

public class Board : ICloneable
{
    /// <summary>
    /// Describes the last recorded move: the figure it started from, the figure then on top of the
    /// moved stack, and the source and destination cells.
    /// </summary>
    public struct TowerMoveInfo
    {
        public Figure BaseFigure { get; set; }
        public Figure TopFigure { get; set; }
        public Cell SrcCell { get; set; }
        public Cell DstCell { get; set; }
    }

    public List<Figure> Figures { get; private set; }

    public MoveInfo LastMoveInfo { get; private set; }

    /// <summary>
    /// Marks whether each figure has moved at least once. MoveTo sets the flag and never clears it,
    /// Clone carries it over, and IsFigureWasMoving throws for a figure that is not a key here.
    /// </summary>
    private readonly Dictionary<Figure, bool> _figureToIsMoveFlagsMap;
    /// <summary>
    /// Maps each id to its figure. FindFigure(int) uses it, and so does Clone, to point the copy's
    /// last move at the copy's own figures.
    /// </summary>
    private readonly Dictionary<int, Figure> _figuresByIdMap;
    private TowerMoveInfo _lastTowerMove;

    #region Initialization

    private Board()
    {
        Figures = new List<Figure>();
        _figureToIsMoveFlagsMap = new();
        _figuresByIdMap = new();
        // A null TopFigure means no move has been recorded yet, and IsLastMoveAreToStepPawn then
        // returns false.
        _lastTowerMove = new TowerMoveInfo {TopFigure = null};
    }

    /// <summary>
    /// Создает доску с указанными фигурами без вычисления их позиций!
    /// Позиции нужно указывать вручную.
    /// </summary>
    public static Board CreateFromFiguresList(List<FigureView> figures)
    {
        AssertsManager.AssertByNull(figures);

        var board = new Board();
        // The list position becomes the id, so ids run from 0 to Count-1 in the order of the
        // views.
        for (var i = 0; i < figures.Count; i++)
        {
            var view = figures[i];
            var viewModel = new Figure(i, view);
            board.Figures.Add(viewModel);
            // Every figure starts out as not yet moved.
            board._figureToIsMoveFlagsMap.Add(viewModel, false);
            board._figuresByIdMap[viewModel.Id] = viewModel;
        }

        return board;
    }
    #endregion
    
    /// <summary>
    /// Compares by reference, not by Equals, so a clone taken from another board is rejected even
    /// though it wraps the same view.
    /// </summary>
    private bool IsFigureToThisBoardRelative(Figure figure)
    {
        AssertsManager.AssertByNull(figure);

        foreach (var fig in Figures)
            if (fig == figure)
                return true;
        
        return false;
    }

    public bool IsPawn(Figure figure)
    {
        AssertsManager.AssertByNull(figure);
        
        if (!IsFigureToThisBoardRelative(figure))
        {
            throw new Exception("Попытка работы с фигурой из другой виртуальной доски!");
        }

        // A flipped figure of a pawn type no longer counts as a pawn here, while IsPawnType
        // ignores the flip.
        return IsPawnType(figure) && !figure.IsFlipped;
    }

    public bool IsPawnType(Figure figure)
    {
        AssertsManager.AssertByNull(figure);

        if (!IsFigureToThisBoardRelative(figure))
        {
            throw new Exception("Попытка работы с фигурой из другой виртуальной доски!");
        }
        
        if (figure.Type == FigureTypes.PawnHelga ||
            figure.Type == FigureTypes.PawnQueen ||
            figure.Type == FigureTypes.PawnCastle ||
            figure.Type == FigureTypes.PawnBishop ||
            figure.Type == FigureTypes.PawnKnight)
        {
            return true;
        }

        return false;
    }

    public bool IsFigureWasMoving(Figure figure)
    {
        AssertsManager.AssertByNull(figure);

        if (_figureToIsMoveFlagsMap.TryGetValue(figure, out bool flag))
        {
            return flag;
        }

        throw new Exception("Фигура не найдена в списке фигур для заданной доски!");
    }

    /// <summary>
    /// True if a figure at any tower level stands on the cell.
    /// </summary>
    public bool HasFigure(Cell? cell)
    {
        AssertsManager.AssertByNull(cell);

        foreach (var figure in Figures)
            if (figure.Cell.Equals(cell))
                return true;

        return false;
    }

    /// <summary>
    /// Looks at the top of the last moved stack. Example: a pawn moved from (5,2) to (5,4) gives a
    /// vector of (0,2), so the result is true. A one-row step or a sideways change gives false.
    /// </summary>
    public bool IsLastMoveAreToStepPawn()
    {
        if (_lastTowerMove.TopFigure == null) return false;
        if (!IsPawn(_lastTowerMove.TopFigure)) return false;

        var dirVector = new Vector2
        {
            x = _lastTowerMove.DstCell.X - _lastTowerMove.SrcCell.X,
            y = _lastTowerMove.DstCell.Y - _lastTowerMove.SrcCell.Y,
        };
        if (dirVector.x == 0 && System.Math.Abs(dirVector.y) == 2) return true;
        return false;
    }

    /// <summary>
    /// The struct is returned by value, so changing the result leaves the board's record as it was.
    /// </summary>
    public TowerMoveInfo GetLastTowerMoveInfo() => _lastTowerMove;

    /// <summary>
    /// Type, team and side must all match exactly, so for a sideless type the side must stay null.
    /// The first match in list order is returned, and the method throws when nothing matches.
    /// </summary>
    public Figure FindFigure(FigureTypes? type, GameTeam? team, FigureOnBoardSide? side = null)
    {
        AssertsManager.AssertByNull(type);
        AssertsManager.AssertByNull(team);
        foreach (var fig in Figures)
            if (fig.Type == type &&
                fig.Team == team &&
                fig.ViewFigureView.Side == side)
                return fig;
        throw new Exception("Попытка найти фигуру с некорректными параметрами!");
    }

    public Figure FindFigure(int id)
    {
        // An unknown id (e.g. from the network) gives null, which TryUnpack reports as a failure.
        return _figuresByIdMap.TryGetValue(id, out var figure) ? figure : null;
    }

    /// <summary>
    /// Matches by Figure.Equals, which compares views, so a figure from a cloned board is mapped to
    /// this board's figure for the same view.
    /// </summary>
    public Figure FindFigure(Figure otherBoardFigure)
    {
        AssertsManager.AssertByNull(otherBoardFigure);

        foreach (var fig in Figures)
            if (fig.Equals(otherBoardFigure))
                return fig;

        throw new Exception(
            "При попытке поиска объекта фигуры из другой доски не было найденони одной фигуры, что невозможно!");
    }

    /// <summary>
    /// Returns the figure at that exact tower level on the cell. The index must lie between 0 and
    /// MAX_FIGURES_IN_TOWER-1.
    /// </summary>
    public Figure FindFigure(Cell? cell, int index)
    {
        AssertsManager.AssertByNull(cell);
        AssertsManager.AssertByRange(index, 0, Consts.MAX_FIGURES_IN_TOWER - 1, $"{nameof(index)} был вне диапазона");

        foreach (var figure in Figures)
            if (figure.Cell.Equals(cell) && figure.Index == index)
                return figure;

        // Фигуры нет на обозначенной клетке
        return null;
    }

    /// <summary>
    /// Compares view references and returns null for a view that has no figure on this board.
    /// </summary>
    public Figure FindFigure(FigureView viewFigureView)
    {
        AssertsManager.AssertByNull(viewFigureView);

        foreach (var figure in Figures)
            if (figure.ViewFigureView == viewFigureView)
                return figure;

        return null;
    }

    /// <summary>
    /// Возвращает верхнюю фигуру башни на заданной клетке.
    /// Если таковой нет - null.
    /// </summary>
    public Figure GetTopFigure(Cell? figureCell)
    {
        AssertsManager.AssertByNull(figureCell);

        Figure topFigureRes = null;

        foreach (var figure in Figures)
        {
            if (!figure.Cell.Equals(figureCell))
                continue;

            // Keeps the figure with the highest Index on the cell. For example, levels 0, 1 and 2
            // yield the figure at level 2.
            if ((topFigureRes == null) || (topFigureRes.Index < figure.Index))
            {
                topFigureRes = figure;
            }
        }

        return topFigureRes;
    }

    /// <summary>
    /// Возвращает верхнюю фигуру башни, смещенной от заданной фигуры
    /// на заданное количество ячеек.
    /// Возвращает res = null если таковой нет или если вне доски.
    /// </summary>
    public bool TryGetTopFigure(Figure baseFigure, int xOffset, int yOffset, out Figure figure)
    {
        AssertsManager.AssertByNull(baseFigure);

        var baseCell = baseFigure.Cell;
        figure = null;

        // An offset that leaves the board returns false, with figure left null.
        if (!Cell.IsOnBoardCell(baseCell.X + xOffset, baseCell.Y + yOffset))
            return false;

        var offsetCell = new Cell(baseCell.X + xOffset, baseCell.Y + yOffset);

        var offsetFigure = GetTopFigure(offsetCell);

        if (offsetFigure != null)
        {
            figure = offsetFigure;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Возвращает самую верхнюю фигуру башни на клетке заданной фигуры.
    /// </summary>
    public Figure GetTopFigure(Figure figure)
    {
        AssertsManager.AssertByNull(figure);

        return GetTopFigure(figure.Cell);
    }

    public bool IsTopTowerFigure(Figure figure)
    {
        AssertsManager.AssertByNull(figure);

        // Compares by reference, and is also true for a figure that stands alone on its cell.
        if (GetTopFigure(figure) == figure) return true;

        return false;
    }

    /// <summary>
    /// Возвращает нижнюю фигуру башни на заданной клетке
    /// Если таковой нет - null,
    /// Если башня одна  - нижняя фигура она же и является.
    /// </summary>
    public Figure GetBottomFigure(Cell? figureCell)
    {
        AssertsManager.AssertByNull(figureCell);

        Figure bottomFigureRes = null;

        foreach (var figure in Figures)
        {
            if (!figure.Cell.Equals(figureCell))
                continue;

            // Keeps the figure with the lowest Index on the cell, which is normally level 0.
            if ((bottomFigureRes == null) || (bottomFigureRes.Index > figure.Index))
            {
                bottomFigureRes = figure;
            }
        }

        return bottomFigureRes;
    }

    /// <summary>
    /// Возвращает самую нижнюю фигуру башни на клетке заданной фигуры.
    /// </summary>
    public Figure GetBottomFigure(Figure figure)
    {
        AssertsManager.AssertByNull(figure);

        return GetBottomFigure(figure.Cell);
    }

    public bool IsBottomTowerFigure(Figure figure)
    {
        AssertsManager.AssertByNull(figure);

        if (GetBottomFigure(figure) == figure) return true;

        return false;
    }

    /// <summary>
    /// Перемещает фигуру только по вертикали.
    /// Теоретически, можно использовать этот метод для постановки фигуры сверху на клетку,
    /// но экономически нерациональнее, т.к. SoftMoveTo.
    /// **ВНИМАНИЕ**: При использовании этого метода ставится ВЕРХНЯЯ фигура башни!
    /// </summary>
    public void MoveTo(Figure figure, Cell? destCell, int index = 0)
    {
        AssertsManager.AssertByNull(figure);
        AssertsManager.AssertByNull(destCell);
        AssertsManager.AssertByRange(index, 0, Consts.MAX_FIGURES_IN_TOWER - 1, "inTowerIndex был вне  диапазона");

        // Moving onto the figure's own cell is only logged, but the occupancy check below still
        // throws when the figure's own level is requested.
        if (figure.Cell.Equals(destCell))
            Debug.LogError("figureView.Cell и destCell были равны!");

        // Throws only when that exact level is taken. Gaps and levels above the top are not
        // checked, so the caller chooses a fitting index.
        var dstCellSuchFigure = FindFigure(destCell, index);
        if (dstCellSuchFigure != null)
        {
            throw new Exception("Попытка переместить фигуру \"в\" другую фигуру!");
        }

        figure.Cell = destCell.Value;
        figure.Index = index;
        // The flag is set on the first move and stays true after that.
        if (!IsFigureWasMoving(figure))
        {
            _figureToIsMoveFlagsMap[figure] = true;
        }
    }

    /// <summary>
    /// Ставит башню вторым параметром сверху (под первую)  точкой поставки является
    /// вызывающая сторона предоставленной башни. 
    /// </summary>
    public void MoveTowerToTop(Figure towerBaseFigure, Cell? destCell)
    {
        AssertsManager.AssertByNull(towerBaseFigure);
        AssertsManager.AssertByNull(destCell);
        
        // The base of the moved stack lands one level above the destination's top figure, or at
        // level 0 when the destination cell is empty.
        var destCellTopFigure = GetTopFigure(destCell);
        var targetFigureIndex = destCellTopFigure == null ? 0 : destCellTopFigure.Index + 1;

        var towerBaseFigureIndex = towerBaseFigure.Index;
        // Example: the base is at level 1 of a three-high tower and the destination's top is at
        // level 0. The target is 1 and the offset 0, so levels 1 and 2 keep their indexes on the
        // new cell.
        var offset = targetFigureIndex - towerBaseFigureIndex;

        // The source cell and the base index are captured before the loop, because MoveTo changes
        // Cell and Index as each figure moves, and towerBaseFigure itself is one of the figures
        // being moved.
        var figData =
            (SrcTowerCell: towerBaseFigure.Cell,
                TowerBaseFigureIndex: towerBaseFigureIndex,
                TowerMoveOffset: offset);
        // The top of the moving stack is the figure that IsLastMoveAreToStepPawn later tests for
        // being a pawn.
        _lastTowerMove.TopFigure = GetTopFigure(towerBaseFigure);
        _lastTowerMove.BaseFigure = towerBaseFigure;
        _lastTowerMove.SrcCell = towerBaseFigure.Cell;
        _lastTowerMove.DstCell = destCell.Value;

        if (towerBaseFigure.Cell.Equals(destCell))
            throw new Exception("towerBaseFigure.Cell и destCell были равны!");

        // Every figure at or above the base on the source cell is shifted by the same offset, so
        // the stack keeps its order. A figure that has already moved no longer matches the source
        // cell, so it is not moved twice.
        foreach (var figure in Figures)
        {
            if (figure.Cell.Equals(figData.SrcTowerCell) && figure.Index >= figData.TowerBaseFigureIndex)
            {
                var figTargetIndex = figure.Index + figData.TowerMoveOffset;
                MoveTo(figure, destCell, figTargetIndex);
            }
        }
    }
    
    public void MoveFigureToTop(Figure figure, Cell? destCell)
    {
        AssertsManager.AssertByNull(figure);
        AssertsManager.AssertByNull(destCell);

        // Only the top figure of a tower may be moved on its own.
        if (!IsTopTowerFigure(figure))
        {
            throw new Exception(
                $"Нельзя \"вырывать\" фигуру из башни. Переносим этим методом сверху вниз по одной!");
        }

        if (figure.Cell.Equals(destCell))
        {
            throw new Exception("figureView.Cell и destCell были равны!");
        }

        var destCellTopFigure = GetTopFigure(destCell);
        // Here TopFigure and BaseFigure both hold the moved figure.
        _lastTowerMove.TopFigure = figure;
        _lastTowerMove.BaseFigure = figure;
        _lastTowerMove.SrcCell = figure.Cell;
        _lastTowerMove.DstCell = destCell.Value;
        // The figure lands one level above the destination's top, or at 0 on an empty cell.
        var targetIndex = destCellTopFigure == null ? 0 : destCellTopFigure.Index + 1;

        MoveTo(figure, destCell, targetIndex);
    }

    public object Clone()
    {
        var boardCopy = new Board();

        foreach (var fig in Figures)
        {
            // A cloned figure keeps its Id, which the id map below relies on to translate the last
            // move.
            var clonedFig = fig.Clone() as Figure;
            boardCopy.Figures.Add(clonedFig);
            // The moved flag is read from this board through the original figure and stored under
            // its clone.
            boardCopy._figureToIsMoveFlagsMap.Add(clonedFig, IsFigureWasMoving(fig));
            boardCopy._figuresByIdMap[clonedFig.Id] = clonedFig;
        }
        // The last move is kept (with this copy's figures), so en passant is seen on the copy too.
        boardCopy._lastTowerMove = _lastTowerMove;
        boardCopy._lastTowerMove.TopFigure = _lastTowerMove.TopFigure == null ? null : boardCopy.FindFigure(_lastTowerMove.TopFigure.Id);
        boardCopy._lastTowerMove.BaseFigure = _lastTowerMove.BaseFigure == null ? null : boardCopy.FindFigure(_lastTowerMove.BaseFigure.Id);

        return boardCopy;
    }
}
