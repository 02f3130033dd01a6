/*
 * Models one figure: a fixed id, the view it belongs to, its type and team, its flip state, and
 * its current Cell and Index within a tower. Equality depends only on the shared view, so a figure
 * and its clone on another board are equal yet stay separate objects whose Cell and Index change
 * independently.
 */
using System;
using Classes;
using static Types;
using UnityEngine;

public class Figure : ICloneable, IEquatable<Figure>
{
    public int Id { get; }
    public Cell Cell { get; set; }
    public FigureView ViewFigureView { get; private set; }
    public FigureTypes Type { get; private set; }
    public GameTeam Team { get; private set; }
    public int Index { get; set; }
    public bool IsFlipped { get; private set; }

    #region Initialization

    /// <summary>
    /// Leaves every other property at its default. Clone fills them in through an object
    /// initializer.
    /// </summary>
    public Figure(int id)
    {
        Id = id;
    }

    public Figure(int id, FigureView viewFigureView) : this(id)
    {
        AssertsManager.AssertByNull(viewFigureView);

        ViewFigureView = viewFigureView;
        Type = viewFigureView.Type;
        Index = 0;
        Team = viewFigureView.Team;
        IsFlipped = false;

        // The start cell is derived from type, team and side: e.g. a White left Knight starts
        // at (2,1), a Black Queen pawn at (4,7).
        Cell = CalcCellFromType();
    }

    #endregion

    /// <summary>
    /// Two figures are equal when they wrap the same view object, whatever their cell or level.
    /// Board.FindFigure(Figure) relies on this.
    /// </summary>
    public bool Equals(Figure target)
    {
        if (target == null) return false;
        return ViewFigureView == target.ViewFigureView;
    }

    public object Clone()
    {
        // The view reference is shared, so the clone stays Equal to this figure.
        return new Figure(Id)
        {
            ViewFigureView = this.ViewFigureView,
            Type = this.Type,
            Index = this.Index,
            Cell = this.Cell.Clone(),
            Team = this.Team,
            IsFlipped = this.IsFlipped
        };
    }

    /// <summary>
    /// After a flip, Board.IsPawn no longer treats a pawn-type figure as a pawn.
    /// </summary>
    public void Flip()
    {
        IsFlipped = !IsFlipped;
    }

    /// <summary>
    /// Rows 1/2 belong to team White and rows 8/7 to the other team. Sided types need a non-null
    /// Side or the assert fires.
    /// </summary>
    private Cell CalcCellFromType()
    {
        var cellX = 0;
        var cellY = 0;

        // We need hard coding(
        switch (Type)
        {
            case FigureTypes.PawnHelga:
            case FigureTypes.PawnQueen:
            case FigureTypes.PawnCastle:
            case FigureTypes.PawnKnight:
            case FigureTypes.PawnBishop:
                cellY = Team == GameTeam.White ? 2 : 7;
                break;
            case FigureTypes.King:
            case FigureTypes.Queen:
            case FigureTypes.Castle:
            case FigureTypes.Knight:
            case FigureTypes.Bishop:
                cellY = Team == GameTeam.White ? 1 : 8;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(Type), Type, null);
        }
        
        var figureOnBoardSide = ViewFigureView.Side;
        // The column follows the type, and each pawn variant shares its piece's column. For
        // example, PawnBishop and Bishop use column 3 on the left and 6 on the right.
        switch (Type)
        {
            case FigureTypes.PawnHelga:
            case FigureTypes.King:
                cellX = 5;
                break;
            case FigureTypes.PawnQueen:
            case FigureTypes.Queen:
                cellX = 4;
                break;
            case FigureTypes.PawnCastle:
            case FigureTypes.Castle:
                AssertsManager.AssertByNull(figureOnBoardSide);
                cellX = figureOnBoardSide == FigureOnBoardSide.Left ? 1 : 8;
                break;
            case FigureTypes.PawnKnight:
            case FigureTypes.Knight:
                AssertsManager.AssertByNull(figureOnBoardSide);
                cellX = figureOnBoardSide == FigureOnBoardSide.Left ? 2 : 7;
                break;
            case FigureTypes.PawnBishop:
            case FigureTypes.Bishop:
                AssertsManager.AssertByNull(figureOnBoardSide);
                cellX = figureOnBoardSide == FigureOnBoardSide.Left ? 3 : 6;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(Type), Type, null);
        }

        return new Cell(cellX, cellY);
    }
}
