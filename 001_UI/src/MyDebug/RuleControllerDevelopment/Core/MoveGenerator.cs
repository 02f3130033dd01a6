/*
 * Finds every target cell for a selected figure, or for the upper part of a tower that starts at
 * it, and marks each cell as an available or unavailable move. Generate first builds a bitmask of
 * attacked cells for each top figure of the opposing team. It then gathers candidate moves from
 * the pattern of the tower's top figure, plus pawn captures, en passant and castling. Next it
 * drops a candidate landing on a king's tower and filters the rest through one of two rule sets,
 * chosen by whether the own king is attacked now. Those filters put parts of towers on other cells
 * through a VirtualMover to see which rays open, and UndoAll reverts them before Generate returns.
 */
using System;
using System.Collections.Generic;
using MyDebug.RuleControllerDevelopment.Core.Figures;
using MyDebug.RuleControllerDevelopment.Core.Moves;
using Classes;

namespace MyDebug.RuleControllerDevelopment.Core
{
    /// <summary>
    /// Apart from the board, history and mover, the only state is the attack map, which each
    /// Generate call replaces; IsKingUnderCheck and the private filters all read that latest map.
    /// </summary>
    public sealed class MoveGenerator
    {
        private readonly Board _board;
        private readonly History _history;

        /// <summary>
        /// Keyed by the top figure of each tower of the team opposite the last moving figure; each
        /// value has the bits from ToOnBoardBitMask for every cell that figure attacks. It is
        /// rebuilt at the start of Generate, read by castling, both exclusion steps and
        /// IsKingUnderCheck, and stays null until the first Generate.
        /// </summary>
        private Dictionary<IFigure, ulong> _attackedSquares; /* For each team figures */
        /// <summary>
        /// Shares the board given to the constructor, so its temporary moves change what GetCell,
        /// FindTower and CalcAttackedSquares see until UndoAll runs.
        /// </summary>
        private readonly VirtualMover _mover;

        public MoveGenerator(Board board, History history)
        {
            _board = board;
            _history = history;
            _mover = new VirtualMover(board);
        }

        /// <summary>
        /// Для выбранной фигуры генерирует все доступные ходы
        /// </summary>
        public List<Result<AvailableMove, UnavailableMove>> Generate(IFigure selectedFigure)
        {
            // A non-empty mover list means an earlier Generate never reached UndoAll, for example
            // because an exclusion step threw, so the board may still hold temporary positions and
            // any result from it would be computed on the wrong position.
            if(!_mover.IsMoveListEmpty) throw new ValravioLogger.LoggedException("List Mover`а не был очищен, а значит не все ходы были отменены при предыдущем вызове Generate!");

            // The top figure decides the movement pattern and the team; the selected figure may
            // sit lower in the same tower and only marks the base of the part that moves.
            IFigure movingFigure = _board.FindTower(selectedFigure).GetTopFigure();

            // The masks are taken on the real board before any temporary move, so they show where
            // the moving team's king can be attacked in the current position.
            _attackedSquares = CalcAllAttackedSquares(movingFigure.Team.GetOpposite());

            List<IMove> moves = new List<IMove>();
            CalcBaseMoves(moves, selectedFigure);
            // Pawn captures and en passant apply only while the top figure still acts as a pawn;
            // castling applies only when the top figure is a DefaultFigure of type King.
            if (movingFigure is PawnFigure pawnFigure && pawnFigure.IsPawnNow)
            {
                CalcPawnAttackMoves(moves, pawnFigure, selectedFigure);
                CalcCaptureEnPassantMoves(moves, pawnFigure, selectedFigure);
            }
            else if (movingFigure is DefaultFigure defaultFigure && defaultFigure.Type == FigureType.King)
            {
                CalcCastlingMove(moves, defaultFigure);
            }
            
            // Target cells are recorded before any filtering so that a filtered-out move can still
            // be reported, as UnavailableMove, in the order in which the candidates were
            // generated.
            List<Cell> cellsWithCorrectMove = new List<Cell>();
            foreach (IMove move in moves)
            {
                cellsWithCorrectMove.Add(GetCellFromMove(move));
            }
            
            // Removes at most one candidate: the first one whose target cell holds a tower whose
            // Type() reports King.
            ExcludeOnKingPlaceMove(moves);
            // The branch is chosen on the real position: under check only moves that answer the
            // check survive; otherwise only moves that leave the own king unexposed survive.
            if (IsKingUnderCheck(movingFigure.Team)) ExcludeUnderCheckNotMoveRuleMoves(moves, selectedFigure);
            else ExcludeCheckAfterMoveRuleMoves(moves, selectedFigure);

            // Must come after both exclusion steps, which may have placed the moving part on other
            // cells; without it the board keeps those positions and the next Generate throws at
            // its guard.
            _mover.UndoAll();

            List<Result<AvailableMove, UnavailableMove>> allResults = new List<Result<AvailableMove, UnavailableMove>>();
            
            // Example: a rook with candidate cells A, B and C, where the filters removed the move
            // to B, yields Available(A), Unavailable(B), Available(C) in that order.
            foreach (Cell cellWithCorrectMove in cellsWithCorrectMove)
            {
                bool wasAdded = false;
                for (int i = 0; i < moves.Count; i++)
                {
                    IMove move = moves[i];
                    if (GetCellFromMove(move).Equals(cellWithCorrectMove))
                    {
                        allResults.Add(new AvailableMove(cellWithCorrectMove, move));
                        // The matched move is removed so that two targets on the same cell are
                        // each paired with a different surviving move.
                        moves.RemoveAt(i);
                        wasAdded = true;
                        break;
                    }
                }

                // A cell whose move was filtered out still appears in the result, as an
                // UnavailableMove that carries no move.
                if (!wasAdded) allResults.Add(new UnavailableMove(cellWithCorrectMove));
            }

            return allResults;
        }

        /// <summary> Вычисляет карту Сигнатура-Поля не выключая фигуру из учета </summary>
        private Dictionary<IFigure, ulong> CalcAllAttackedSquares(Team targetTeam)
        {
            // Only the top figure of each tower is mapped, so figures lower in a tower add no
            // attacked cells, and two towers can never share a key.
            Dictionary<IFigure, ulong> outMap = new Dictionary<IFigure, ulong>();
            foreach (Tower tower in _board.GetTeamTowers(targetTeam))
            {
                IFigure figure = tower.GetTopFigure();
                outMap[figure] = CalcAttackedSquares(figure);
            }
            return outMap;
        }

        /// <summary> Вычисляет все поля которые атакует данная фигура не выключая ее из учета </summary>
        private ulong CalcAttackedSquares(IFigure targetFigure)
        {
            // A pawn that acts as a pawn attacks only its two forward diagonal cells. Queen joins
            // the line and diagonal rays, and Helga adds the knight jumps to both. Any other Type
            // throws ArgumentOutOfRangeException, so a new figure type needs a case here as well
            // as in CalcBaseMoves.
            switch (targetFigure)
            {
                case PawnFigure pawn when pawn.IsPawnNow: return __PawnSquares(targetFigure);
                default:
                    {
                        switch (targetFigure.Type)
                        {
                            case FigureType.Castle: return __LineSquares(targetFigure);
                            case FigureType.Bishop: return __DiagonalSquares(targetFigure);
                            case FigureType.Knight: return __KnightSquares(targetFigure);
                            case FigureType.King:   return __KingSquares(targetFigure);
                            case FigureType.Queen:  return __LineSquares(targetFigure) | __DiagonalSquares(targetFigure);
                            case FigureType.Helga:  return __LineSquares(targetFigure) | __DiagonalSquares(targetFigure) | __KnightSquares(targetFigure);
                            default: throw new ArgumentOutOfRangeException(nameof(targetFigure));
                        }
                    }
            }

            ulong __PawnSquares(IFigure figure)
            {
                long mask = 0b_00000000;
                // White attacks toward increasing Y and black toward decreasing Y. The pawn's
                // straight step never enters the mask; only the two cells one row forward and one
                // column aside do.
                int yDirection = (figure.Team == Team.White) ? 1 : -1;
                Cell baseCell = _board.GetCell(figure);
                return (ulong)mask
                    | __TryDefine(baseCell, xOffset: 1, yOffset: yDirection)
                    | __TryDefine(baseCell, xOffset: -1, yOffset: yDirection);
#region Search Square
                ulong __TryDefine(Cell baseCell, int xOffset, int yOffset)
                {
                    ulong squareMask = 0b_00000000;
                    Cell testCell = baseCell.Offset(xOffset, yOffset);
                    // An offset off the board comes back as a cell with IsNull set and adds no
                    // bit, so a pawn on the edge column attacks a single cell.
                    if (!testCell.IsNull)
                    {
                        squareMask |= testCell.ToOnBoardBitMask();
                    }
                    return squareMask;
                }
#endregion
            }

            ulong __DiagonalSquares(IFigure figure)
            {
                long mask = 0b_00000000;
                Cell baseCell = _board.GetCell(figure);
                return (ulong)mask
                    | __TryDefine(baseCell, xOffset: 1, yOffset: 1)
                    | __TryDefine(baseCell, xOffset: 1, yOffset: -1)
                    | __TryDefine(baseCell, xOffset: -1, yOffset: 1)
                    | __TryDefine(baseCell, xOffset: -1, yOffset: -1)
                    ;

#region Search Square
                ulong __TryDefine(Cell baseCell, int xOffset, int yOffset)
                {
                    ulong finalMask = 0b_00000000;
                    // At most seven steps, the longest run on the 8 by 8 board that the castling
                    // code assumes; the loop also ends early at the board edge.
                    for(int i = 1; i < 8; i++)
                    {
                        Cell testCell = baseCell.Offset(xOffset * i, yOffset * i);
                        if (testCell.IsNull)
                        {
                            break;
                        }
                        finalMask |= testCell.ToOnBoardBitMask();
                        // The occupied cell is added before the break, so a ray includes its first
                        // blocker of either team and nothing behind it. Example: a bishop on (2,0)
                        // with a tower on (4,2) gets (3,1) and (4,2) in that direction, but not
                        // (5,3).
                        if (_board.FindTower(testCell) != null)
                        {
                            break;
                        }
                    }
                    return finalMask;
                }
#endregion
            }

            ulong __LineSquares(IFigure figure)
            {
                long mask = 0b_00000000;
                Cell baseCell = _board.GetCell(figure);
                return (ulong)mask
                    | __TryDefine(baseCell, xOffset: 1, yOffset: 0)
                    | __TryDefine(baseCell, xOffset: -1, yOffset: 0)
                    | __TryDefine(baseCell, xOffset: 0, yOffset: 1)
                    | __TryDefine(baseCell, xOffset: 0, yOffset: -1)
                    ;

#region Search Square
                ulong __TryDefine(Cell baseCell, int xOffset, int yOffset)
                {
                    ulong finalMask = 0b_00000000;
                    // Same ray rule as the diagonal search: in each orthogonal direction the first
                    // occupied cell is included and ends the ray.
                    for (int i = 1; i < 8; i++)
                    {
                        Cell testCell = baseCell.Offset(xOffset * i, yOffset * i);
                        if (testCell.IsNull)
                        {
                            break;
                        }
                        finalMask |= testCell.ToOnBoardBitMask();
                        if (_board.FindTower(testCell) != null)
                        {
                            break;
                        }
                    }
                    return finalMask;
                }
#endregion
            }

            ulong __KnightSquares(IFigure figure)
            {
                long mask = 0b_00000000;
                Cell baseCell = _board.GetCell(figure);
                // All eight jumps that land on the board are set, whatever stands on the target or
                // in between.
                return (ulong)mask
                    | __TryDefine(baseCell, xOffset: 1, yOffset: 2)
                    | __TryDefine(baseCell, xOffset: 2, yOffset: 1)
                    | __TryDefine(baseCell, xOffset: 2, yOffset: -1)
                    | __TryDefine(baseCell, xOffset: 1, yOffset: -2)
                    | __TryDefine(baseCell, xOffset: -1, yOffset: -2)
                    | __TryDefine(baseCell, xOffset: -2, yOffset: -1)
                    | __TryDefine(baseCell, xOffset: -2, yOffset: 1)
                    | __TryDefine(baseCell, xOffset: -1, yOffset: 2)
                    ;

#region Search Square
                ulong __TryDefine(Cell baseCell, int xOffset, int yOffset)
                {
                    ulong squareMask = 0b_00000000;
                    Cell testCell = baseCell.Offset(xOffset, yOffset);
                    if (!testCell.IsNull)
                    {
                        squareMask |= testCell.ToOnBoardBitMask();
                    }
                    return squareMask;
                }
#endregion
            }

            ulong __KingSquares(IFigure figure)
            {
                long mask = 0b_00000000;
                Cell baseCell = _board.GetCell(figure);
                // Up to eight neighbouring cells; whether the other side attacks them is not
                // considered when building this mask.
                return (ulong)mask
                    | __TryDefine(baseCell, xOffset: 0,  yOffset: 1)
                    | __TryDefine(baseCell, xOffset: 1,  yOffset: 1)
                    | __TryDefine(baseCell, xOffset: 1,  yOffset: 0)
                    | __TryDefine(baseCell, xOffset: 1,  yOffset: -1)
                    | __TryDefine(baseCell, xOffset: 0,  yOffset: -1)
                    | __TryDefine(baseCell, xOffset: -1, yOffset: -1)
                    | __TryDefine(baseCell, xOffset: -1, yOffset: 0)
                    | __TryDefine(baseCell, xOffset: -1, yOffset: 1)
                    ;

#region Search Square
                ulong __TryDefine(Cell baseCell, int xOffset, int yOffset)
                {
                    ulong squareMask = 0b_00000000;
                    Cell testCell = baseCell.Offset(xOffset, yOffset);
                    if (!testCell.IsNull)
                    {
                        squareMask |= testCell.ToOnBoardBitMask();
                    }
                    return squareMask;
                }
#endregion
            }
        }

        /// <summary> Вычисляет базовые заложенные правилами игры (основные шаги, а не какие-то бонусы, включая рокировки) ходы всех фигур </summary>
        private void CalcBaseMoves(List<IMove> allMoves, IFigure selectedFigure)
        {
            // Every destination below is an offset from this cell, which is where the selected
            // figure and the rest of its tower stand.
            Cell figureCell = _board.GetCell(selectedFigure);
            // The top of the selected figure's tower picks the pattern, as in Generate; the
            // selected figure only marks the base of the part that moves.
            IFigure topFigure = _board.FindTower(selectedFigure).GetTopFigure();
            // Queen and Helga run several patterns into the same list, so candidates appear in the
            // order diagonal, then line, then knight.
            switch (topFigure)
            {
                case PawnFigure pawn when pawn.IsPawnNow: __PawnStandardMoves(); return;
                default:
                {
                    switch (topFigure.Type)
                    {
                        case FigureType.Castle: __LineStandardMoves(); return;
                        case FigureType.Bishop: __DiagonalStandardMoves(); return;
                        case FigureType.Knight: __KnightStandardMoves(); return;
                        case FigureType.King: __KingStandardMoves(); return;
                        case FigureType.Queen: __DiagonalStandardMoves(); __LineStandardMoves(); return;
                        case FigureType.Helga: __DiagonalStandardMoves(); __LineStandardMoves(); __KnightStandardMoves(); return;
                        default: throw new ArgumentOutOfRangeException(nameof(selectedFigure));
                    }
                }
            }

        #region Specific Moves

            void __PawnStandardMoves()
            {
                // Forward is +Y for white and -Y for black, the same direction the pawn's attack
                // mask uses.
                int yDirection = (topFigure.Team == Team.White) ? 1 : -1;
                __MoveYOn(yDirection, out bool hasStopCriteria);
                // The double step is tried only when the single step hit neither the board edge
                // nor a tower, and only for a pawn that has not moved yet.
                if (!hasStopCriteria && !_board.IsMoved(topFigure)) __MoveYOn(yDirection * 2, out bool _);
            }

            /// <summary> В случае остутсвия стоп-критерии возвращает false </summary>
            void __MoveYOn(int yOffset, out bool hasStopCriteria)
            {
                Cell offsetCell = figureCell.Offset(xOffset: 0, yOffset: yOffset);
                
                // Stepping off the board counts as a stop, so the double step is never tried from
                // the last row.
                if (offsetCell.IsNull)
                {
                    hasStopCriteria = true;
                    return;
                }
                
                // A tower ahead always stops the pawn. One of the moving team still yields a move
                // onto it, while an enemy tower yields no move, because the straight step is never
                // a capture. Example: a white unmoved pawn on (3,1) with (3,2) empty gets (3,2),
                // then tries (3,3).
                Tower offsetCellTower = _board.FindTower(offsetCell);
                if (offsetCellTower != null)
                {
                    if (offsetCellTower.Team() == topFigure.Team) allMoves.Add(new DefaultMove(_board, selectedFigure, offsetCell));
                    hasStopCriteria = true;
                }
                else {
                    allMoves.Add(new DefaultMove(_board, selectedFigure, offsetCell));
                    hasStopCriteria = false;
                }
            }

            void __LineStandardMoves()
            {
                __MoveUntilStopCriteriaOn(xOffset: 1, yOffset: 0);
                __MoveUntilStopCriteriaOn(xOffset: -1, yOffset: 0);
                __MoveUntilStopCriteriaOn(xOffset: 0, yOffset: 1);
                __MoveUntilStopCriteriaOn(xOffset: 0, yOffset: -1);
            }
            
            void __DiagonalStandardMoves()
            {
                __MoveUntilStopCriteriaOn(xOffset: 1, yOffset: 1);
                __MoveUntilStopCriteriaOn(xOffset: 1, yOffset: -1);
                __MoveUntilStopCriteriaOn(xOffset: -1, yOffset: 1);
                __MoveUntilStopCriteriaOn(xOffset: -1, yOffset: -1);
            }

            void __KnightStandardMoves()
            {
                __MoveAndAdd(xOffset: 1, yOffset: 2);
                __MoveAndAdd(xOffset: 2, yOffset: 1);
                __MoveAndAdd(xOffset: 2, yOffset: -1);
                __MoveAndAdd(xOffset: 1, yOffset: -2);
                __MoveAndAdd(xOffset: -1, yOffset: -2);
                __MoveAndAdd(xOffset: -2, yOffset: -1);
                __MoveAndAdd(xOffset: -2, yOffset: 1);
                __MoveAndAdd(xOffset: -1, yOffset: 2);
            }
            
            void __KingStandardMoves()
            {
                __MoveAndAdd(xOffset: 0, yOffset: 1);
                __MoveAndAdd(xOffset: 1, yOffset: 1);
                __MoveAndAdd(xOffset: 1, yOffset: 0);
                __MoveAndAdd(xOffset: 1, yOffset: -1);
                __MoveAndAdd(xOffset: 0, yOffset: -1);
                __MoveAndAdd(xOffset: -1, yOffset: -1);
                __MoveAndAdd(xOffset: -1, yOffset: 0);
                __MoveAndAdd(xOffset: -1, yOffset: 1);
            }

            void __MoveAndAdd(int xOffset, int yOffset)
            {
                // No occupancy check is made here, so knight and king candidates include cells
                // holding towers of either team.
                Cell offsetCell = figureCell.Offset(xOffset, yOffset);
                if (!offsetCell.IsNull) allMoves.Add(new DefaultMove(_board, selectedFigure, offsetCell));
            }
            
            void __MoveUntilStopCriteriaOn(int xOffset, int yOffset)
            {
                // Adds cells step by step and stops after the first cell holding any figure. Both
                // a move onto an enemy tower and one onto an own tower are offered, but nothing
                // behind either.
                for (int i = 1; i < 8; i++)
                {
                    Cell offsetCell = figureCell.Offset(i * xOffset, i * yOffset);
                    if (offsetCell.IsNull) break;
                    allMoves.Add(new DefaultMove(_board, selectedFigure, offsetCell));
                    if (_board.HasFigure(offsetCell)) break;
                }
            }
            
        #endregion
        }

        private void CalcPawnAttackMoves(List<IMove> allMoves, PawnFigure topTowerFigure, IFigure selectedFigure)
        {
            // The cell is taken from the top figure, which shares the tower with the selected
            // figure; the move is still built for selectedFigure so that the same part of the
            // tower moves.
            Cell baseCell = _board.GetCell(topTowerFigure);
            int yDirection = (topTowerFigure.Team == Team.White) ? 1 : -1;
            
            __FillOffsetCell(baseCell.Offset(1, yDirection));
            __FillOffsetCell(baseCell.Offset(-1, yDirection));

        #region Fill Offset Cells

            void __FillOffsetCell(Cell offsetCell)
            {
                // A diagonal cell is offered only when it holds a tower of the other team; an
                // empty diagonal cell or an own tower yields nothing here.
                if (offsetCell.IsNull) return;
                
                Tower offsetCellTower = _board.FindTower(offsetCell);
                if (offsetCellTower == null) return;
                if (offsetCellTower.Team() == topTowerFigure.Team) return;
                
                allMoves.Add(new DefaultMove(_board, selectedFigure, offsetCell));
            }

        #endregion
        }

        /// <summary>
        /// Offers en passant only against a pawn the history reports as just double-stepped, now
        /// standing right beside this pawn on the same row. The move lands behind that pawn: one
        /// row down from it for a white victim and one row up for a black one.
        /// </summary>
        private void CalcCaptureEnPassantMoves(List<IMove> allMoves, PawnFigure topTowerFigure, IFigure selectedFigure)
        {
            // Continues only when the latest history entry is an enemy pawn's two-row step.
            if (!TryGetEnemyPawn(topTowerFigure.Team, out PawnFigure enemyPawnFigure)) return;

            Cell baseCell = _board.GetCell(topTowerFigure);
            Cell enemyPawnCell = _board.GetCell(enemyPawnFigure);

            // The victim must stand on the same row in an adjacent column. Example: a white pawn
            // on (4,4) and a black pawn that just went (3,6) to (3,4) share Y 4, and their X
            // values differ by one.
            if (baseCell.Y != enemyPawnCell.Y) return;
            if ((baseCell.X + 1 != enemyPawnCell.X) && (baseCell.X - 1 != enemyPawnCell.X)) return;

            // For a black victim yOffset is +1, so the target in that example is (3,5), the cell
            // the black pawn passed over.
            int yOffset = (enemyPawnFigure.Team == Team.White) ? -1 : 1;
            Cell targetBeatCell = new Cell(enemyPawnCell.X, baseCell.Y + yOffset);
            
            // Both parts end on the same target cell. GetCellFromMove reads it through
            // VictimPawnMove.To, both for filtering and for pairing with the recorded cell.
            DefaultMove pawnMove = new DefaultMove(_board, selectedFigure, targetBeatCell);
            DefaultMove victimPawnMove = new DefaultMove(_board, enemyPawnFigure, targetBeatCell);
            
            allMoves.Add(new CaptureEnPassantMove(pawnMove, victimPawnMove));
        }

        private void CalcCastlingMove(List<IMove> allMoves, DefaultFigure kingFigure)
        {
            Cell kingFigureCell = _board.GetCell(kingFigure);
            // Castling is refused once the king has moved or while its cell lies in the attack map
            // built at the start of Generate.
            if (_board.IsMoved(kingFigure)) return;
            if(IsKingUnderCheck(kingFigure.Team)) return;
            // A multi-figure tower under an unmoved king is only logged; it is not a reason to
            // refuse castling.
            if(_board.FindTower(kingFigure).Size != 1) ValravioLogger.LogWarning(1, "При рокировке в башне короля было более 1 фигуры, но при этом она ни разу не ходила. Возможно, используется какая-то нестандартная стартовая расстановка фигур.");

            // The king must stand on column 4 of its home row: row 0 for white, row 7 for black.
            int kingYLine = kingFigure.Team == Team.White ? 0 : 7;

            if (kingFigureCell.X != 4 || kingFigureCell.Y != kingYLine) return;
            
            __CheckShortCastling();
            __CheckLongCastling();

        #region Castlings

            void __CheckShortCastling()
            {
                // The corner cell's tower must be topped by an unmoved Castle of the king's team.
                Cell rookCell = new Cell(7, kingYLine);
                Tower testTower = _board.FindTower(rookCell);
                if(testTower == null) return;
                if (!(testTower.GetTopFigure() is DefaultFigure rookFigure) || rookFigure.Type != FigureType.Castle) return;
                if(rookFigure.Team != kingFigure.Team || _board.IsMoved(rookFigure)) return;
                if(testTower.Size != 1) ValravioLogger.LogWarning(1, "При рокировке в башне ладьи было более 1 фигуры, но при этом она ни разу не ходила. Возможно, используется какая-то нестандартная стартовая расстановка фигур.");

                // Columns 5 and 6 must be empty and unattacked; the king crosses 5 and lands on 6,
                // and the rook lands on 5. White example: king (4,0) to (6,0), rook (7,0) to
                // (5,0).
                Cell firstTestedCell = new Cell(6, kingYLine);
                Cell secondTestedCell = new Cell(5, kingYLine);
                if(_board.HasFigure(firstTestedCell)) return;
                if(_board.HasFigure(secondTestedCell)) return;
                
                if(IsCellInMultiMask(firstTestedCell, _attackedSquares)) return;
                if(IsCellInMultiMask(secondTestedCell, _attackedSquares)) return;

                DefaultMove rookMove = new DefaultMove(_board, rookFigure, secondTestedCell);
                DefaultMove kingMove = new DefaultMove(_board, kingFigure, firstTestedCell);
                allMoves.Add(new CastlingMove(kingMove, rookMove));
            }

            void __CheckLongCastling()
            {
                Cell rookCell = new Cell(0, kingYLine);
                Tower testTower = _board.FindTower(rookCell);
                if(testTower == null) return;
                if (!(testTower.GetTopFigure() is DefaultFigure rookFigure) || rookFigure.Type != FigureType.Castle) return;
                if(rookFigure.Team != kingFigure.Team || _board.IsMoved(rookFigure)) return;
                if(testTower.Size != 1) ValravioLogger.LogWarning(1, "При рокировке в башне ладьи было более 1 фигуры, но при этом она ни разу не ходила. Возможно, используется какая-то нестандартная стартовая расстановка фигур.");

                // Columns 1, 2 and 3 must be empty, but only 2 and 3 are checked against attacks:
                // the king crosses 3 and lands on 2, and column 1 is crossed only by the rook.
                // White example: king (4,0) to (2,0), rook (0,0) to (3,0).
                Cell firstTestedCell = new Cell(2, kingYLine);
                Cell secondTestedCell = new Cell(3, kingYLine);
                Cell thirdTestedCell = new Cell(1, kingYLine);
                if(_board.HasFigure(firstTestedCell)) return;
                if(_board.HasFigure(secondTestedCell)) return;
                if(_board.HasFigure(thirdTestedCell)) return;
                
                if(IsCellInMultiMask(firstTestedCell, _attackedSquares)) return;
                if(IsCellInMultiMask(secondTestedCell, _attackedSquares)) return;

                DefaultMove rookMove = new DefaultMove(_board, rookFigure, secondTestedCell);
                DefaultMove kingMove = new DefaultMove(_board, kingFigure, firstTestedCell);
                allMoves.Add(new CastlingMove(kingMove, rookMove));
            }
            
        #endregion
        }

        private void ExcludeOnKingPlaceMove(List<IMove> allMoves)
        {
            IMove excludeMove = null;
            foreach (IMove move in allMoves)
            {
                Cell moveCell = GetCellFromMove(move);
                Tower moveCellTower = _board.FindTower(moveCell);
                // A king tower of either team qualifies, since Type() is read from the tower
                // without comparing its team to the moving team.
                if (moveCellTower != null && moveCellTower.Type() == FigureType.King)
                {
                    excludeMove = move;
                    break;
                }
            }
            if (excludeMove != null)  allMoves.Remove(excludeMove);
        }

        /// <summary>
        /// <para>
        /// Убирает из допустимых все те ходы, которые нарушают правило:
        /// <list type="bullet">
        ///     <item>Под шахом необходимо отвести фигуру от необходимости защиты короля.</item>
        /// </list>
        /// </para>
        /// 
        /// <para>
        /// Так же убирает ходы которые связаны с перемещением нижней фигуры или всей башни, если король так или иначе находился под атакой
        /// Тем самым отвод фигуры, открывающий шах от другого союзного игрока трактуется как невозможный, и его нужно избегать.
        /// </para>
        /// </summary>
        private void ExcludeUnderCheckNotMoveRuleMoves(List<IMove> allMoves, IFigure selectedFigure)
        {
            // isFullTowerMoving is true when the selected figure is the tower's bottom, so the
            // whole tower leaves its cell; otherwise a lower part stays behind on the old cell.
            Tower movingTower = _board.FindTower(selectedFigure);
            
            IFigure kingFigure = _board.GetKingFigure(movingTower.Team());
            Cell kingFigureCell = _board.GetCell(kingFigure);
            bool isFullTowerMoving = selectedFigure.Equals(movingTower.GetBottomFigure());
            // The enemy top figures whose masks cover the king's cell. Generate calls this step
            // only after IsKingUnderCheck found that cell in the same map, and the common-figure
            // path indexes the first attacker directly.
            List<IFigure> assaultFigures = __GetAssaultFigures(kingFigureCell);
            
            switch(movingTower.GetTopFigure())
            {
                // A tower topped by a king is filtered by how safe its destinations are; any other
                // tower must answer the check by itself.
                case DefaultFigure defaultFigure when defaultFigure.Type == FigureType.King: __KingFigureCheck(); return;
                default: __CommonFigureCheck(); return;
            }
            
            List<IFigure> __GetAssaultFigures(Cell targetCell)
            {
                List<IFigure> outFigures = new List<IFigure>();
                foreach (KeyValuePair<IFigure, ulong> pair in _attackedSquares)
                {
                    if (IsCellInMask(targetCell, pair.Value)) outFigures.Add(pair.Key);
                }
                return outFigures;
            }

        #region King Processing

            void __KingFigureCheck()
            {
                // With one attacker, the king's tower is moved onto the attacker's cell and the
                // attacker's mask is recomputed, so it reflects a board where the tower is gone
                // from the king's cell. With several attackers, every other attacker is measured
                // while the tower sits on the first attacker's cell, and then the first attacker
                // is measured with the tower on the second attacker's cell. The masks are ORed
                // together. Example: a rook checking along a row then also covers the cell behind
                // the king, so a retreat along that row is removed.
                if (isFullTowerMoving)
                {
                    ulong bitMask = 0b_00000000;
                    if (assaultFigures.Count == 1)
                    {
                        _mover.Move(selectedFigure, _board.GetCell(assaultFigures[0]));
                        bitMask |= CalcAttackedSquares(assaultFigures[0]);
                    }
                    else
                    {
                        _mover.Move(selectedFigure, _board.GetCell(assaultFigures[0]));
                        for (int i = 1; i < assaultFigures.Count; i++)
                        {
                            bitMask |= CalcAttackedSquares(assaultFigures[i]);
                        }
                        _mover.Move(selectedFigure, _board.GetCell(assaultFigures[1]));
                        bitMask |= CalcAttackedSquares(assaultFigures[0]);
                    }

                    // A destination is dropped when it lies in the recomputed mask or in any mask
                    // of the real position. The i-- keeps the index on the element that slid into
                    // the removed slot.
                    for (int i = 0; i < allMoves.Count; i++)
                    {
                        Cell moveCell = GetCellFromMove(allMoves[i]);
                        if (IsCellInMask(moveCell, bitMask))
                        {
                            allMoves.RemoveAt(i);
                            i--;
                        }
                        else if (IsCellInMultiMask(moveCell, _attackedSquares))
                        {
                            allMoves.RemoveAt(i);
                            i--;
                        }
                    }

                    return;
                }

                // Only an upper part containing the king moves, so lowerFigure stays on the old
                // cell. An enemy lowerFigure is not in the attack map, which holds top figures
                // only, so its mask is computed after the part has been moved away.
                IFigure lowerFigure = movingTower.GetLowerFigure(selectedFigure);
                ulong mask = 0b_00000000;
                if (lowerFigure.Team != movingTower.Team())
                {
                    _mover.Move(selectedFigure, _board.GetCell(assaultFigures[0]));
                    mask = CalcAttackedSquares(lowerFigure);
                }

                // mask stays zero when lowerFigure belongs to the own team, and then only the
                // attack map decides.
                for (int i = 0; i < allMoves.Count; i++)
                {
                    Cell moveCell = GetCellFromMove(allMoves[i]);

                    if (IsCellInMultiMask(moveCell, _attackedSquares))
                    {
                        allMoves.RemoveAt(i);
                        i--;
                    }
                    else if (IsCellInMask(moveCell, mask))
                    {
                        allMoves.RemoveAt(i);
                        i--;
                    }
                }
            }

        #endregion

        #region Common Figure Processing

            void __CommonFigureCheck()
            {
                // With two or more attackers, no move of a non-king part answers them all, so
                // every candidate is removed.
                if (assaultFigures.Count <= 1)
                {
                    __NonKingFigureCheck();
                    return;
                }
                
                allMoves.Clear();
            }
            
            void __NonKingFigureCheck()
            {
                // Here exactly one attacker exists, since Generate reaches this step only under
                // check.
                IFigure singleAssaultFigure = assaultFigures[0];
                
                if (isFullTowerMoving)
                {
                    // Enemy figures whose masks cover the tower's cell may aim at the king through
                    // it. The tower is moved onto the attacker's cell, and each such figure is
                    // measured again, except pawns, knights and figures whose orientation from the
                    // tower's cell differs from that from the king's cell. If the king's cell
                    // falls inside the new mask, moving the tower opens a second line onto the
                    // king, and no move is allowed.
                    List<IFigure> assaultFigureAfterMove = __GetAssaultFigures(_board.GetCell(selectedFigure));
                    if (assaultFigureAfterMove.Count != 0)
                    {
                        Cell selectedFigureCell = _board.GetCell(selectedFigure);

                        _mover.Move(selectedFigure, _board.GetCell(singleAssaultFigure));
                        ulong mask = 0b_00000000;
                        foreach (IFigure assaultFigure in assaultFigureAfterMove)
                        {
                            Cell testedCell = _board.GetCell(assaultFigure);
                            if (assaultFigure is PawnFigure pawnFigure && pawnFigure.IsPawnNow) continue;
                            if (assaultFigure.Type == FigureType.Knight) continue;
                            if (selectedFigureCell.GetOrientationVector(testedCell) != kingFigureCell.GetOrientationVector(testedCell)) continue;
                            mask |= CalcAttackedSquares(assaultFigure);
                        }
                        if (IsCellInMask(kingFigureCell, mask))
                        {
                            allMoves.Clear();
                            return;
                        }
                    }
                }
                else
                {
                    // A part leaving an enemy lower figure is put on the attacker's cell and the
                    // lower figure's mask is taken; if that mask reaches the king, leaving
                    // uncovers another check, and nothing is allowed.
                    IFigure lowerFigure = movingTower.GetLowerFigure(selectedFigure);
                    if (lowerFigure.Team != movingTower.Team())
                    {
                        _mover.Move(selectedFigure, _board.GetCell(singleAssaultFigure));
                        if (IsCellInMask(kingFigureCell, CalcAttackedSquares(lowerFigure)))
                        {
                            allMoves.Clear();
                            return;
                        }
                    }
                }

                // Surviving moves must capture the attacker or stand between it and the king.
                for (int i = 0; i < allMoves.Count; i++)
                {
                    Cell moveCell = GetCellFromMove(allMoves[i]);
                    if (!_board.GetCell(singleAssaultFigure).Equals(moveCell))
                    {
                        // A pawn or knight check cannot be blocked, so only the capture survives.
                        if (singleAssaultFigure is PawnFigure pawnFigure && pawnFigure.IsPawnNow || singleAssaultFigure.Type == FigureType.Knight)
                        {
                            allMoves.RemoveAt(i);
                            i--;
                            continue;
                        }
                        
                        // A block cell must be in the attacker's mask and share the king's
                        // orientation from the attacker, which limits it to the ray between them.
                        // Example: a rook on (0,4) checks a king on (5,4); (2,4) stays, while
                        // (0,6) is in the mask but lies in another direction and goes.
                        Cell assaultFigureCell = _board.GetCell(singleAssaultFigure);
                        if (!IsCellInMask(moveCell, _attackedSquares[singleAssaultFigure]) || moveCell.GetOrientationVector(assaultFigureCell) != kingFigureCell.GetOrientationVector(assaultFigureCell))
                        {
                            allMoves.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
            
        #endregion
        }

        private void ExcludeCheckAfterMoveRuleMoves(List<IMove> allMoves, IFigure selectedFigure)
        {
            // Runs when the king is not attacked: it removes only moves that would expose the
            // king, either through a pin on the moving tower or through the enemy figure left
            // below a moving part.
            Tower movingTower = _board.FindTower(selectedFigure);
            Team movingTowerTeam = movingTower.Team();
            
            IFigure kingFigure = _board.GetKingFigure(movingTowerTeam);
            bool isFullTowerMoving = selectedFigure.Equals(movingTower.GetBottomFigure());

            switch(movingTower.GetTopFigure())
            {
                case DefaultFigure defaultFigure when defaultFigure.Type == FigureType.King: __KingFigureCheck(); return;
                default: __CommonFigureCheck(); return;
            }

        #region King Processing

            void __KingFigureCheck()
            {
                // The whole king tower moves, so any destination covered by an enemy mask is
                // dropped; with no check, no ray currently ends on the king's cell.
                if (isFullTowerMoving)
                {
                    for (int i = 0; i < allMoves.Count; i++)
                    {
                        Cell moveCell = GetCellFromMove(allMoves[i]);
                        if (IsCellInMultiMask(moveCell, _attackedSquares))
                        {
                            allMoves.RemoveAt(i);
                            i--;
                        }
                    }

                    return;
                }

                IFigure lowerFigure = movingTower.GetLowerFigure(selectedFigure);
                ulong mask = 0b_00000000;
                // The destination is some enemy tower's cell; what matters for the mask is that
                // the part has left its cell, so the enemy figure below it gets its own rays.
                if (lowerFigure.Team != movingTower.Team())
                {
                    Tower offsetTower = _board.GetTeamAnyTower(movingTowerTeam.GetOpposite());
                    _mover.Move(selectedFigure, _board.GetCell(offsetTower));
                    mask = CalcAttackedSquares(lowerFigure);
                }

                for (int i = 0; i < allMoves.Count; i++)
                {
                    Cell moveCell = GetCellFromMove(allMoves[i]);
                    if (IsCellInMask(moveCell, mask))
                    {
                        allMoves.RemoveAt(i);
                        i--;
                    }
                    else if (IsCellInMultiMask(moveCell, _attackedSquares))
                    {
                        allMoves.RemoveAt(i);
                        i--;
                    }
                }
            }

        #endregion

        #region Common Figure Processing

            void __CommonFigureCheck()
            {
                Cell kingFigureCell = _board.GetCell(kingFigure);

                switch (isFullTowerMoving)
                {
                    case true:
                        {
                            // When no enemy mask reaches the tower's cell, nothing can pin it, and
                            // all candidates stand.
                            if (!IsCellInMultiMask(_board.GetCell(movingTower), _attackedSquares)) return;
                            Cell movingTowerOldCell = _board.GetCell(movingTower);
                            
                            // The tower is put on the king's cell through the mover, which frees
                            // its old cell for the recomputed rays below.
                            _mover.Move(selectedFigure, _board.GetCell(kingFigure));

                            #region Search New Assault Figure

                            // A pinning figure attacked the tower's old cell and, recomputed with
                            // the tower gone, reaches the king's cell. Only the first such figure
                            // found is used.
                            IFigure assaultFigure = null;
                            ulong assaultFigureMask = 0b_00000000;
                            foreach (KeyValuePair<IFigure, ulong> pair in _attackedSquares)
                            {
                                if (IsCellInMask(movingTowerOldCell, pair.Value))
                                {
                                    ulong theFigureNewMask = CalcAttackedSquares(pair.Key);
                                    if (IsCellInMask(kingFigureCell, theFigureNewMask))
                                    {
                                        assaultFigure = pair.Key;
                                        assaultFigureMask = theFigureNewMask;
                                        break;
                                    }
                                }
                            }

                            if (assaultFigure == null) return;

                            #endregion

                            // Kept moves are the capture of the pinning figure, or cells in its
                            // new mask with the king's orientation from it, that is, along the pin
                            // line. Example: bishop (0,0), tower (2,2), king (4,4): (1,1), (3,3)
                            // and (0,0) stay, and (2,3) goes.
                            Cell assaultFigureCell = _board.GetCell(assaultFigure);
                            for (int i = 0; i < allMoves.Count; i++)
                            {
                                Cell moveCell = GetCellFromMove(allMoves[i]);
                                if (moveCell.Equals(assaultFigureCell)) continue;
                                
                                // A pawn or knight as pinning figure leaves only the capture.
                                if (assaultFigure is PawnFigure pawnFigure && pawnFigure.IsPawnNow || assaultFigure.Type == FigureType.Knight)
                                {
                                    allMoves.RemoveAt(i);
                                    i--;
                                    continue;
                                }
                                
                                if (!IsCellInMask(moveCell, assaultFigureMask))
                                {
                                    allMoves.RemoveAt(i);
                                    i--;
                                    continue;
                                }

                                if (moveCell.GetOrientationVector(assaultFigureCell) != kingFigureCell.GetOrientationVector(assaultFigureCell))
                                {
                                    allMoves.RemoveAt(i);
                                    i--;
                                    continue;
                                }
                            }

                            return;
                        }
                    case false:
                        {
                            // When the moving part sits on an enemy lower figure, the part is put
                            // on the king's cell and that figure's mask taken; if the mask does
                            // not reach the king's cell, leaving is harmless and all candidates
                            // stand.
                            IFigure lowerFigure = movingTower.GetLowerFigure(selectedFigure);
                            if (lowerFigure.Team == movingTower.Team()) return;
                            
                            Cell movingFigureOldCell = _board.GetCell(selectedFigure);
                            _mover.Move(selectedFigure, _board.GetCell(kingFigure));
                            ulong figuresMask = CalcAttackedSquares(lowerFigure);
                            if (!IsCellInMask(kingFigureCell, figuresMask)) return;

                            // A pawn or knight below gives a check that no move of this part can
                            // block, so every candidate goes.
                            switch (lowerFigure)
                            {
                                case PawnFigure pawnFigure when pawnFigure.IsPawnNow:
                                case { Type: FigureType.Knight }:
                                    allMoves.Clear();
                                    return;
                            }
                            
                            // Otherwise a move survives only inside the lower figure's mask and in
                            // the king's orientation from the tower's cell, which keeps the part
                            // between that figure and the king.
                            for (int i = 0; i < allMoves.Count; i++)
                            {
                                Cell moveCell = GetCellFromMove(allMoves[i]);
                                if (IsCellInMask(moveCell, figuresMask))
                                {
                                    if (moveCell.GetOrientationVector(movingFigureOldCell) != kingFigureCell.GetOrientationVector(movingFigureOldCell))
                                    {
                                        allMoves.RemoveAt(i);
                                        i--;
                                    }
                                    continue;
                                }
                                
                                allMoves.RemoveAt(i);
                                i--;
                            }

                            return;
                        }
                }
            }
            
        #endregion
        }

        /// <summary>
        /// Reads the map of the latest Generate, so the answer holds only for the team whose
        /// opponent that map was built from. Before any Generate the map is null, and the foreach
        /// over its values throws.
        /// </summary>
        public bool IsKingUnderCheck(Team kingTeam)
        {
            IFigure kingFigure = _board.GetKingFigure(kingTeam);
            Cell kingFigureCell = _board.GetCell(kingFigure);

            return IsCellInMultiMask(kingFigureCell, _attackedSquares);
        }

        /// <summary>
        /// True when the mask from ToOnBoardBitMask shares any set bit with bitMask; a zero bitMask
        /// never matches.
        /// </summary>
        private bool IsCellInMask(Cell testCell, ulong bitMask)
        {
            return (testCell.ToOnBoardBitMask() & bitMask) != 0;
        }

        /// <summary>
        /// Stops at the first mask that contains the cell; an empty map gives false.
        /// </summary>
        private bool IsCellInMultiMask(Cell targetCell, Dictionary<IFigure, ulong> attackedCellsMap)
        {
            foreach (ulong bitMask in attackedCellsMap.Values)
            {
                if (IsCellInMask(targetCell, bitMask)) return true;
            }

            return false;
        }

        /// <summary>
        /// For castling this is the king's destination; for en passant it is the victim move's
        /// destination, which equals the capturing pawn's. Any other IMove type throws.
        /// </summary>
        private Cell GetCellFromMove(IMove move)
        {
            return move switch
            {
                DefaultMove defaultMove => defaultMove.To,
                CastlingMove castlingMove => castlingMove.KingMove.To,
                CaptureEnPassantMove captureMove => captureMove.VictimPawnMove.To,
                
                _ => throw new Exception(),
            };
        }

        /// <summary>
        /// Проверяет ход пешки забором пустого поля при неподвижной пешке
        /// </summary>
        private bool TryGetEnemyPawn(Team pawnTeam, out PawnFigure enemyPawnFigure)
        {
            enemyPawnFigure = null;
            
            // Only the latest history entry is examined, and it must be a DefaultMove.
            if (_history.Peek() is not DefaultMove lastDefaultMove)
            {
                return false;
            }

            // The moved tower is found through its base figure. Its top must still be a pawn, and
            // the move must span exactly two rows. Example: a black pawn's last move from (3,6) to
            // (3,4) passes this test.
            IFigure enemyTowerFigure = _board.FindTower(lastDefaultMove.TowerBaseFigure).GetTopFigure();
            if (enemyTowerFigure is not PawnFigure pawnFigure || !pawnFigure.IsPawnNow || Math.Abs(lastDefaultMove.To.Y - lastDefaultMove.From.Y) != 2)
            {
                return false;
            }
            // The pawn must belong to the opponent of pawnTeam; a two-row step by the own team
            // yields no en passant.
            if (pawnFigure.Team != pawnTeam.GetOpposite())
            {
                return false;
            }

            enemyPawnFigure = pawnFigure;
            return true;
        }
    }
}
