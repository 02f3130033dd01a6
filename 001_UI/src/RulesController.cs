using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Classes;
using static Types;
using UnityEngine;


public partial class RulesController //Правила игры
{

    //Доска и фигуры
    private Board _mainBoard;
    //Каталог потенциальных ходов для выбранной фигуры
    public List<MoveInfo> Moves { get; private set; }


    //Конструктор
    public RulesController(Board mainBoard)
    {
        AssertsManager.AssertByNull(mainBoard, "Для корректной работы контроллера правил требуется доска");

        _mainBoard  = mainBoard;
        Moves       = new List<MoveInfo>();
    }

    //Ищем доступные ходы для указанной башни
    public List<MoveInfo> ComputeAvailableMoves(Figure towerBaseFigure)
    {
        AssertsManager.AssertByNull(towerBaseFigure, "Для расчета ходов требуется базовая фигура башни");

        // Stores the result in Moves so that IsAvailableMove and GetMoveInfo answer for this tower
        // until the next call or ClearMoves.
        Moves = this.ComputeAvailableMoves(_mainBoard, towerBaseFigure);
        return Moves;
    }
    //Вычислить возможные ходы для заданной фигуры
    private List<MoveInfo> ComputeAvailableMoves(Board board, Figure towerBaseFigure)
    {
        AssertsManager.AssertByNull(board, "Для расчета ходов требуется доска!");
        AssertsManager.AssertByNull(towerBaseFigure, "Для расчета ходов требуется базовая фигура башни");


        // Moves are driven by the top figure of the tower, while towerBaseFigure marks the lowest
        // figure that travels with it, so choosing a lower base moves a taller stack.
        Figure topFigure = board.GetTopFigure(towerBaseFigure);
        // The list runs top first, base last; the rule helpers read First() as the mover and
        // Last() as the base.
        List<Figure> towerFigures = this.FillTowerFiguresList(board, topFigure, towerBaseFigure);
        // Castling and en passant are added only here for the selected tower, never in the check
        // scan, so special moves cannot count as an attack on a king.
        List<MoveInfo> moves = this.FillMovesWithBaseRulesOnly(board, towerFigures);

        //Правила для фигур с индивидуальной обработкой
        if (topFigure.Type == FigureTypes.King)
            _Rule_Inc_King_Castling(board, towerFigures, moves);
        else if (board.IsPawn(topFigure))
            _Rule_Inc_Pawn_CaptureEnPassant(board, towerFigures, moves);

        //Правила исключения
        _Rule_Exc_OnKingPlace(board, moves);

        // The two exclusion rules each re-check the current check state and only log a warning if
        // called in the wrong one, so this branch must stay in step with their guards.
        if (this.IsKingUnderCheck(board, topFigure.Team))
            _Rule_Exc_UnderCheckNotMoving(board, towerBaseFigure, moves);
        else
            _Rule_Exc_TestOnCheckAfterMove(board, towerBaseFigure, moves);

        // Runs last so the "gives check" mark is computed only for moves still active after the
        // self-check filters.
        this._CheckEnemyKingCheckForAllMoves(board, moves, 
                        (topFigure.Team == GameTeam.White)? GameTeam.Black : GameTeam.White);

        return moves;
    }

    //Вычисляем ходы без специальных правил для фигур
    private List<MoveInfo> FillMovesWithBaseRulesOnly(Board board, List<Figure> towerFigures)
    {
        AssertsManager.AssertByNull(board, "Расчет ходов требует доску");
        AssertsManager.AssertByNull(towerFigures, "Для расчета ходов требуется список фигур башни");

        var moves = new List<MoveInfo>();

        // Only the top figure of the tower decides which movement pattern applies; figures under
        // it never add moves.
        Figure towerFigure = towerFigures.First();

        //Собираем правила хода по фигуре
        if(board.IsPawn(towerFigure))
            _Rule_Inc_Pawn(board, towerFigures, moves);
        else
            switch (towerFigure.Type)
            {
                // PawnHelga combines rook, bishop and knight patterns; the other Pawn* types move
                // like their plain counterparts.
                case FigureTypes.PawnHelga:
                    _Rule_Inc_Helga(board, towerFigures, moves);
                    break;

                case FigureTypes.PawnQueen:
                case FigureTypes.Queen:
                    _Rule_Inc_Queen(board, towerFigures, moves);
                    break;

                case FigureTypes.PawnCastle:
                case FigureTypes.Castle:
                    _Rule_Inc_Castle(board, towerFigures, moves);
                    break;

                case FigureTypes.PawnBishop:
                case FigureTypes.Bishop:
                    _Rule_Inc_Bishop(board, towerFigures, moves);
                    break;

                case FigureTypes.PawnKnight:
                case FigureTypes.Knight:
                    _Rule_Inc_Knight(board, towerFigures, moves);
                    break;

                case FigureTypes.King:
                    _Rule_Inc_King(board, towerFigures, moves);
                    break;

                default:
                    // Any type not listed here ends in a crash report and a null list, which
                    // callers that iterate the result would not survive.
                    CrashHandler.Report("Недопустимая ветка кода");
                    return null;
            }


        //Исключения для конкретной доски
        this._Rule_Exc_OnKingPlace(board, moves);

        return moves;
    }


    //Возвращает true, если требуемая клетка среди доступных
    public bool IsAvailableMove(Cell? targetCell)
    {
        AssertsManager.AssertByNull(targetCell, "Для проверки хода требуется ячейка доски!");

        // Only the list from the last ComputeAvailableMoves call is searched; after ClearMoves
        // every cell is rejected.
        MoveInfo targetMoveInfo = this.GetMoveInfo(targetCell);

        //Если в каталоге для текущего выделения существует требуемая ячейка и она включена, значит ход возможен
        if (targetMoveInfo != null && targetMoveInfo.IsActive)
            return true;

        return false;
    }

    //Возвращаем информацию о ходе по указанной ячейке
    public MoveInfo GetMoveInfo(Cell? targetCell)
    {
        AssertsManager.AssertByNull(targetCell, "Для проверки хода требуется ячейка доски!");

        // The first match wins; if two moves shared an end cell, only the first would be seen.
        foreach (var moveInfo in Moves)
            if (targetCell.Equals(moveInfo.EndCell))
                return moveInfo;

        return null;
    }

    //Перевести контроллер в состояние по умолчанию
    public void ClearMoves()
    {
        Moves.Clear();
    }


    //Попытка добавления базового хода башни
    //Расчет выполняется на текущий ход, осуществляется только проверка, без перемещения
    private bool TryAddBaseMove(int xOffset, int yOffset, Board board, List<Figure> towerFigures, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для поиска хода требуется доска");
        AssertsManager.AssertByNull(towerFigures, "Для расчета базового хода требуется список фигур башни");
        AssertsManager.AssertByNull(moves, "Для расчета базового хода требуется ссылку на список ходов");
        
        // towerFigures is ordered top first, so First() is the figure whose step is tested and
        // Last() is the base of the moving stack.
        Figure targetFigure = towerFigures.First();
        Figure baseTowerFigure = towerFigures.Last();

        //Фактическое положение фигуры
        Cell currentCell = targetFigure.Cell;

        //Фигура в предполагаемой ячейке для хода
        bool hasEndFigure = board.TryGetTopFigure(targetFigure, xOffset, yOffset, out Figure endFigure);

        //Ячейка для продолжения перебора
        //1) найдена фигура на доске --- ячейка фигуры
        //2) фигура не найдена, но можем шагнуть по правилу и ячейка на доске --- смещенная на заданный шаг ячейка
        //3) фигура не найдена и ходить нельзя --- вернуть NULL, как признак тупика и отмены продолжения цикла
        Cell? endCell = null;
        // An occupied target cell is always accepted here whatever its team; friendly stacking is
        // a legal move in this variant, and only the king capture is filtered later.
        if (hasEndFigure) 
            endCell = endFigure.Cell;
        else if (Cell.IsOnBoardCell(currentCell.X + xOffset, currentCell.Y + yOffset))
            endCell = new Cell(currentCell.X + xOffset, currentCell.Y + yOffset);
        
        // False means the step left the board; sliding loops use it to stop a direction.
        if (!endCell.HasValue) return false;

        //Добавляем ход в список
        var move = new MoveInfo(towerFigures);
        move.EndCell = endCell;
        move.EndFigure = endFigure;
        move.MoveType = RuleMoveType.Moving;

        // Landing on a flipped figure is recorded so the move handler can treat that target
        // specially.
        if (endFigure != null && endFigure.IsFlipped)
            move.FlipTargets |= RuleMovingFlipTargets.Target;

        //Рассчитываем необходимость переворота передней фигуры
        if (board.IsPawn(targetFigure) && ((targetFigure.Team == GameTeam.White && endCell.Value.Y == 8) ||
                                           (targetFigure.Team == GameTeam.Black && endCell.Value.Y == 1) ))
        {
            // A pawn reaching the far rank, Y 8 for White or Y 1 for Black, is marked to flip when
            // it lands.
            move.FlipTargets |= RuleMovingFlipTargets.Active;
        }
        
        //Рассчитываем необходимость переворота поддерживающей фигуры
        int baseFigureIndex = baseTowerFigure.Index;
        // Index 0 is the bottom of a cell, so only a base with something under it can leave a
        // figure behind.
        if (baseFigureIndex > 0)
        {
            // The figure directly under the moving base stays on the start cell and becomes the
            // new top there; if it is a pawn already on its far rank it must flip once uncovered.
            Figure tmpFigure = board.FindFigure(currentCell, baseFigureIndex - 1);
            if (board.IsPawn(tmpFigure) && ((tmpFigure.Team == GameTeam.White && currentCell.Y == 8) ||
                                            (tmpFigure.Team == GameTeam.Black && currentCell.Y == 1) ))
            {
                move.FlipTargets |= RuleMovingFlipTargets.UnderActive;
            }
        }

        moves.Add(move);

        return true;
    }


    //Вычислить ходы для пешки
    private void _Rule_Inc_Pawn(Board board, List<Figure> towerFigures, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerFigures, "Для расчета доступных ходов требуется список фигур башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");

        Figure targetFigure = towerFigures.First();

        // White moves up the Y axis, Black down, matching the promotion ranks 8 and 1.
        int yDir = (targetFigure.Team == GameTeam.White)? +1 : -1;

        //Определяем присутствие фигуры перед пешкой
        bool upCellFigureIsExists = board.TryGetTopFigure(targetFigure, 0, yDir, out Figure upFigure);
        bool doubleUpCellFigureIsExists = board.TryGetTopFigure(targetFigure, 0, yDir * 2, out Figure doubleUpFigure);

        //Определяем присутствие фигуры по диагоналям перед пешкой
        bool diagonalLeftCellFigureIsExists = board.TryGetTopFigure(targetFigure, -1, yDir, out Figure diagonalLeftFigure);
        bool diagonalRightCellFigureIsExists = board.TryGetTopFigure(targetFigure, +1, yDir, out Figure diagonalRightFigure);

        //Рассчитываем доступные ходы исходя из состояния поля вокруг пешки
        if (!upCellFigureIsExists)
        {
            //Просто ходим вперед, если нет фигуры
            this.TryAddBaseMove(0, yDir, board, towerFigures, moves);
        }
        else if (upCellFigureIsExists && upFigure.Team == targetFigure.Team)
        {
            //Просто ходим вперед, если перед фигурой своя пешка
            this.TryAddBaseMove(0, yDir, board, towerFigures, moves);
        }

        //На первом ходу можем ходить на две клетки, если клетка пуста
        if (!doubleUpCellFigureIsExists && !upCellFigureIsExists && !board.IsFigureWasMoving(targetFigure))
        {
            this.TryAddBaseMove(0, 2 * yDir, board, towerFigures, moves);
        }
        else if (doubleUpCellFigureIsExists && !upCellFigureIsExists && doubleUpFigure.Team == targetFigure.Team && !board.IsFigureWasMoving(targetFigure))
        {
            //Исключением является ситуация, когда на второй верхний клетке своя пешка. 
            //Тогда ходим на неё
            this.TryAddBaseMove(0, 2 * yDir, board, towerFigures, moves);
        }
        
        //Если есть фигура в соседней диагональной ячейке и она чужая, то сужаем ходы на эту ячейку
        if (diagonalLeftCellFigureIsExists && diagonalLeftFigure.Team != targetFigure.Team)
        {
            this.TryAddBaseMove(-1, yDir, board, towerFigures, moves);
        }
        if (diagonalRightCellFigureIsExists && diagonalRightFigure.Team != targetFigure.Team)
        {
            this.TryAddBaseMove(+1, yDir, board, towerFigures, moves);
        }
    }

    //Вычислить ходы для фигуры "Конь"
    private void _Rule_Inc_Knight(Board board, List<Figure> towerFigures, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerFigures, "Для расчета доступных ходов требуется список фигур башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");

        if (!board.IsTopTowerFigure(towerFigures.First()))
            CrashHandler.Report("Фигура, по которой проверяются ходы должна быть верхней!");

        //Проверяем все 8 позиций
        this.TryAddBaseMove(-1, -2, board, towerFigures, moves);
        this.TryAddBaseMove(-2, -1, board, towerFigures, moves);
        this.TryAddBaseMove(-2, 1, board, towerFigures, moves);
        this.TryAddBaseMove(-1, 2, board, towerFigures, moves);
        this.TryAddBaseMove(1, 2, board, towerFigures, moves);
        this.TryAddBaseMove(2, 1, board, towerFigures, moves);
        this.TryAddBaseMove(2, -1, board, towerFigures, moves);
        this.TryAddBaseMove(1, -2, board, towerFigures, moves);
    }

    //Вычислить ходы для фигуры "Слон"
    private void _Rule_Inc_Bishop(Board board, List<Figure> towerFigures, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerFigures, "Для расчета доступных ходов требуется список фигур башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");

        if (!board.IsTopTowerFigure(towerFigures.First()))
            CrashHandler.Report("Фигура, по которой проверяются ходы должна быть верхней!");

        //Проверяем через х1
        for (int i = 1; i < 8; i++)
        {
            // Each ray stops at the board edge, and after adding a move onto any occupied cell, so
            // a slider can land on the first figure but never pass it.
            if (!this.TryAddBaseMove(i, i, board, towerFigures, moves))
                break;

            // TryAddBaseMove returned true, so Last() is the move just added on this step.
            if (moves.Count > 0 && moves.Last().EndFigure != null)
                break;
        }
        for (int i = 1; i < 8; i++)
        {
            if (!this.TryAddBaseMove(i, -i, board, towerFigures, moves))
                break;

            if (moves.Count > 0 && moves.Last().EndFigure != null)
                break;
        }
        for (int i = 1; i < 8; i++)
        {
            if (!this.TryAddBaseMove(-i, i, board, towerFigures, moves))
                break;

            if (moves.Count > 0 && moves.Last().EndFigure != null)
                break;
        }
        for (int i = 1; i < 8; i++)
        {
            if (!this.TryAddBaseMove(-i, -i, board, towerFigures, moves))
                break;

            if (moves.Count > 0 && moves.Last().EndFigure != null)
                break;
        }
    }

    //Вычислить ходы для фигуры "Ладья"
    private void _Rule_Inc_Castle(Board board, List<Figure> towerFigures, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerFigures, "Для расчета доступных ходов требуется список фигур башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");
        
        if (!board.IsTopTowerFigure(towerFigures.First()))
            CrashHandler.Report("Фигура, по которой проверяются ходы должна быть верхней!");


        //Проверяем через х1
        for (int i = 1; i < 8; i++)
        {
            if (!this.TryAddBaseMove(i, 0, board, towerFigures, moves))
                break;

            if (moves.Count > 0 && moves.Last().EndFigure != null)
                break;
        }
        for (int i = 1; i < 8; i++)
        {
            if (!this.TryAddBaseMove(-i, 0, board, towerFigures, moves))
                break;

            if (moves.Count > 0 && moves.Last().EndFigure != null)
                break;
        }
        for (int i = 1; i < 8; i++)
        {
            if (!this.TryAddBaseMove(0, i, board, towerFigures, moves))
                break;

            if (moves.Count > 0 && moves.Last().EndFigure != null)
                break;
        }
        for (int i = 1; i < 8; i++)
        {
            if (!this.TryAddBaseMove(0, -i, board, towerFigures, moves))
                break;

            if (moves.Count > 0 && moves.Last().EndFigure != null)
                break;
        }
    }

    //Вычислить ходы для фигуры "Королева"
    private void _Rule_Inc_Queen(Board board, List<Figure> towerFigures, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerFigures, "Для расчета доступных ходов требуется список фигур башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");

        if (!board.IsTopTowerFigure(towerFigures.First()))
            CrashHandler.Report("Фигура, по которой проверяются ходы должна быть верхней!");

        // Queen is rook rays followed by bishop rays in the same list.
        this._Rule_Inc_Castle(board, towerFigures, moves);
        this._Rule_Inc_Bishop(board, towerFigures, moves);
    }

    //Вычислить ходы для фигуры "Хельга"
    private void _Rule_Inc_Helga(Board board, List<Figure> towerFigures, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerFigures, "Для расчета доступных ходов требуется список фигур башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");

        if (!board.IsTopTowerFigure(towerFigures.First()))
            CrashHandler.Report("Фигура, по которой проверяются ходы должна быть верхней!");


        // Helga adds knight jumps on top of the queen rays; no duplicates arise because the knight
        // cells are never on a ray.
        _Rule_Inc_Castle(board, towerFigures, moves);
        _Rule_Inc_Bishop(board, towerFigures, moves);
        _Rule_Inc_Knight(board, towerFigures, moves);
    }

    //Вычислить ходы для фигуры "Король"
    private void _Rule_Inc_King(Board board, List<Figure> towerFigures, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerFigures, "Для расчета доступных ходов требуется список фигур башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");

        if (!board.IsTopTowerFigure(towerFigures.First()))
            CrashHandler.Report("Фигура, по которой проверяются ходы должна быть верхней!");
        

        //Проверяем все 8 позиций только на одну клетку
        this.TryAddBaseMove(-1, 0, board, towerFigures, moves);
        this.TryAddBaseMove(1, 0, board, towerFigures, moves);
        this.TryAddBaseMove(0, -1, board, towerFigures, moves);
        this.TryAddBaseMove(0, 1, board, towerFigures, moves);
        this.TryAddBaseMove(-1, -1, board, towerFigures, moves);
        this.TryAddBaseMove(-1, 1, board, towerFigures, moves);
        this.TryAddBaseMove(1, -1, board, towerFigures, moves);
        this.TryAddBaseMove(1, 1, board, towerFigures, moves);
    }

    //Вычислить ходы для фигуры "Король" с проверкой на рокировку
    private void _Rule_Inc_King_Castling(Board board, List<Figure> towerFigures, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerFigures, "Для расчета доступных ходов требуется список фигур башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");

        //Рассчитываем ходы на стандартные правила, затем проверяем на возможность рокировки
        Figure topFigure = towerFigures.First();

        // Like the other patterns, only reports the mismatch and continues.
        if (topFigure.Type != FigureTypes.King)
            CrashHandler.Report("Данное правило применимо только к волхву!");

        GameTeam kingTeam = topFigure.Team;


        //Проверка правильности применения при коротком рокировке
        void __ShortCastlingPreRulesCheck()
        {
            //Проверяем, вертикальная ли это рокировка. По умолчанию от наших фигур права рокировки вверх
            //Нужно найти волхва, найти ладью справа и проверить условия передвижения
            Figure castleFigure = board.FindFigure(FigureTypes.Castle, kingTeam, FigureOnBoardSide.Right);

            //Если фигура является нижней, то такой ход невозможен
            if (!board.IsTopTowerFigure(castleFigure))
                return;

            //Если ладья перемещалась, то такой ход невозможен
            if (board.IsFigureWasMoving(castleFigure))
                return;

            //Наши 3 клетки
            Cell anchorCell;
            Cell midCell;
            Cell kingNewCell;

            if (kingTeam == GameTeam.White)
            {
                // Cells 6 and 7 on the back rank must be empty; the king ends on 7 and the rook
                // goes to the anchor cell 6.
                anchorCell = new Cell(6,1);
                midCell = new Cell(7,1);
                kingNewCell = new Cell(7,1);
            }
            else
            {
                anchorCell = new Cell(6,8);
                midCell = new Cell(7,8);
                kingNewCell = new Cell(7,8);
            }
            
            if (board.HasFigure(anchorCell))
                return;
            
            if (board.HasFigure(midCell))
                return;


            //Проверяем, не стоит ли волхв на данный момент под шахом
            var tmpBoard = board.Clone() as Board;
            tmpBoard.MoveFigureToTop(tmpBoard.FindFigure(topFigure), anchorCell);
            if (this.IsKingUnderCheck(tmpBoard, kingTeam))
                return;

            tmpBoard.MoveFigureToTop(tmpBoard.FindFigure(topFigure), midCell);
            if (this.IsKingUnderCheck(tmpBoard, kingTeam))
                return;
            

            //Если клетки пусты, то рокировка допустима. Сохраняем ход в список
            var move = new MoveInfo(towerFigures);
            move.EndCell = kingNewCell;
            move.MoveType = RuleMoveType.Castling;
            // MoveTypeParams carries the rook and its destination cell for the code that performs
            // the castling.
            move.MoveTypeParams = new object[]{castleFigure, anchorCell};
            moves.Add(move);
        }

        //Проверка правильности применения при длинной рокировке
        void __LongCastlingPreRulesCheck()
        {
            //Проверяем, вертикальная ли это рокировка. По умолчанию от наших фигур права рокировки вверх
            //Нужно найти волхва, найти ладью слева и проверить условия передвижения
            Figure castleFigure = board.FindFigure(FigureTypes.Castle, kingTeam, FigureOnBoardSide.Left);

            //Если фигура является нижней, то такой ход невозможен
            if (!board.IsTopTowerFigure(castleFigure))
                return;

            //Если ладья перемещалась, то такой ход невозможен
            if (board.IsFigureWasMoving(castleFigure))
                return;

            //Наши 3 клетки
            Cell anchorCell;
            Cell midCell;
            Cell anchorCell2;
            Cell kingNewCell;  //Новая клетка на которой будем "рокировать"

            if (kingTeam == GameTeam.White)
            {
                // Long castling needs files 4, 3 and 2 empty; the king lands on 3 and the rook on
                // 4, while file 2 is only checked for emptiness, not for attack.
                anchorCell = new Cell(4,1);
                midCell = new Cell(3,1);
                anchorCell2 = new Cell(2,1);
                kingNewCell = new Cell(3,1);
            }
            else
            {
                anchorCell = new Cell(4,8);
                midCell = new Cell(3,8);
                anchorCell2 = new Cell(2,8);
                kingNewCell = new Cell(3,8);
            }
            
            if (board.HasFigure(anchorCell))
                return;
            
            if (board.HasFigure(midCell))
                return;
            
            if (board.HasFigure(anchorCell2))
                return;
            

            //Проверяем, не стоит ли волхв на данный момент под шахом
            var tmpBoard = board.Clone() as Board;
            tmpBoard.MoveFigureToTop(tmpBoard.FindFigure(topFigure), anchorCell);
            if (this.IsKingUnderCheck(tmpBoard, kingTeam))
                return;
            
            tmpBoard.MoveFigureToTop(tmpBoard.FindFigure(topFigure), midCell);
            if (this.IsKingUnderCheck(tmpBoard, kingTeam))
                return;
            

            //Если клетки пусты, то рокировка допустима. Сохраняем ход в список
            var move = new MoveInfo(towerFigures);
            move.EndCell = kingNewCell;
            move.MoveType = RuleMoveType.Castling;
            move.MoveTypeParams = new object[]{castleFigure, anchorCell};
            moves.Add(move);
        }


        //Если волхв уже перемещался, то эти проверки бессмысленны
        if (board.IsFigureWasMoving(topFigure))
            return;
        //Если волхв стоит под шахом, то такой ход запрещен
        if(this.IsKingUnderCheck(board, kingTeam))
            return;

        __ShortCastlingPreRulesCheck();
        __LongCastlingPreRulesCheck();
    }

    //Вычислить ходы для фигуры "Пешка" с проверкой на "взятие на проходе"
    private void _Rule_Inc_Pawn_CaptureEnPassant(Board board, List<Figure> towerFigures, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerFigures, "Для расчета доступных ходов требуется список фигур башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");


        //Рассчитываем ходы на стандартные правила, затем проверяем на возможность взятия на проходе
        Figure topFigure = towerFigures.First();

        //Переменные для экономии ресурсов
        if (!board.IsLastMoveAreToStepPawn())
            return;

        Board.TowerMoveInfo towerMoveInfo = board.GetLastTowerMoveInfo();

        //Если последняя сделанная фигура того же цвета, то нас это не интересует
        if (towerMoveInfo.TopFigure.Team == topFigure.Team)
            return;

        board.TryGetTopFigure(topFigure, -1, 0, out Figure leftFigure);
        board.TryGetTopFigure(topFigure, +1, 0, out Figure rightFigure);
        Cell figureCell = topFigure.Cell;
        int fDir = (topFigure.Team == GameTeam.White)? +1 : -1;

        bool isLeftTargetCell = Cell.IsOnBoardCell(figureCell.X - 1, figureCell.Y + fDir);
        bool isRightTargetCell = Cell.IsOnBoardCell(figureCell.X + 1, figureCell.Y + fDir);

        //Если последней сделанной фигурой является фигура по левой диагонали
        if (towerMoveInfo.TopFigure == leftFigure && isLeftTargetCell)
        {
            var move = new MoveInfo(towerFigures);
            move.EndCell = new Cell(figureCell.X - 1, figureCell.Y + fDir);
            move.MoveType = RuleMoveType.CaptureEnPassant;
            // MoveTypeParams holds the pawn to remove and the landing cell, since the end cell is
            // empty and EndFigure stays null.
            move.MoveTypeParams = new object[]{ leftFigure, new Cell(figureCell.X - 1, figureCell.Y + fDir) };
            moves.Add(move);
        }
        else if (towerMoveInfo.TopFigure == rightFigure && isRightTargetCell)
        {
            var move = new MoveInfo(towerFigures);
            move.EndCell = new Cell(figureCell.X + 1, figureCell.Y + fDir);
            move.MoveType = RuleMoveType.CaptureEnPassant;
            move.MoveTypeParams = new object[]{ rightFigure, new Cell(figureCell.X + 1, figureCell.Y + fDir) };
            moves.Add(move);
        }
    }
    

    //Исключить ходы на клетку с волхвом, если она в ней является верхней
    private void _Rule_Exc_OnKingPlace(Board board, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");
        
        foreach (var moveInfo in moves)
        {
            // Moves onto a king are kept in the list but disabled, so the king can never be
            // captured or stacked on.
            if (moveInfo.IsActive && moveInfo.EndFigure != null && 
                moveInfo.EndFigure.Type == FigureTypes.King)
                moveInfo.IsActive = false;
        }
    }
    
    //Исключить ходы, после которых производится шах королю текущего хода
    //Метод вызывается только когда король текущего цвета не под шахом!
    private void _Rule_Exc_TestOnCheckAfterMove(Board board, Figure towerBaseFigure, List<MoveInfo> moves)
    { 
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerBaseFigure, "Для расчета доступных ходов требуется базовая фигура башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");

        Figure topFigure = board.GetTopFigure(towerBaseFigure);

        if (this.IsKingUnderCheck(board, topFigure.Team))
        {
            Debug.LogWarning("Правило \"После хода шах запрещен\" вызывается только когда волхв не под шахом!");
            return;
        }

        foreach (var moveInfo in moves)
        {
            if (moveInfo.IsActive)
            {
                //Создаем копию доски, передвигаем фигуру (точное копирование, включая специальные правила),
                // и проверяем шах или нет
                var tmpBoard = board.Clone() as Board;
                Figure tmpTowerBaseFigure = tmpBoard.FindFigure(towerBaseFigure);

                if (moveInfo.MoveType == RuleMoveType.CaptureEnPassant)
                    tmpBoard.MoveFigureToTop(tmpBoard.FindFigure(moveInfo.MoveTypeParams[0] as Figure), moveInfo.EndCell);
                tmpBoard.MoveTowerToTop(tmpTowerBaseFigure, moveInfo.EndCell);
                // The uncovered pawn is flipped on the clone as it would be for real, since its
                // new moves can change whether the own king is attacked.
                if(moveInfo.FlipTargets.HasFlag(RuleMovingFlipTargets.UnderActive))
                {
                    // After the tower leaves, the top of StartCell is the figure that was under
                    // its base.
                    Figure tmpFlipPawn = tmpBoard.GetTopFigure(moveInfo.StartCell);
                    if (tmpFlipPawn != null)
                    {
                        if(tmpBoard.IsPawnType(tmpFlipPawn) && !tmpFlipPawn.IsFlipped)
                            tmpFlipPawn.Flip();
                        else 
                            CrashHandler.Report("Невозможное положение фигур!");
                    }
                }

                // Any move leaving the own king attacked is disabled, not removed, so the list
                // still shows it.
                if (this.IsKingUnderCheck(tmpBoard, topFigure.Team))
                    moveInfo.IsActive = false;
            }
        }
    }
    
    [System.Obsolete("После тестов оказалась плохая производительность. Внедрять после дополнительного анализа")]
    private void _Rule_Exc_TestOnCheckAfterMove_mt(Board board, Figure towerBaseFigure, List<MoveInfo> moves)
    { 
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerBaseFigure, "Для расчета доступных ходов требуется базовая фигура башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");

        Figure topFigure = board.GetTopFigure(towerBaseFigure);

        if (this.IsKingUnderCheck(board, topFigure.Team))
        {
            Debug.LogWarning("Правило \"После хода шах запрещен\" вызывается только когда волхв не под шахом!");
            return;
        }

        var threads = new List<Thread>();
        
        //Check every active move
        foreach (var moveInfo in moves)
        {
            if (moveInfo.IsActive)
            {
                // Every worker clones the same board and writes IsActive on its own MoveInfo only.
                Thread thread = new Thread(_th_compute_checkmate);
                
                thread.Name = $"Compute thread for move to cell ({moveInfo.EndCell.Value.X:D},{moveInfo.EndCell.Value.Y:D}";
                threads.Add(thread);
                thread.Start(moveInfo);
            }
        }

        //Await for all threads complete
        foreach (var thread in threads)
        {
            thread.Join();
        }
        return;
        
        void _th_compute_checkmate(object param)
        {
            AssertsManager.AssertByNull(param, "This method MUST BE called only from ParametrizeThreadStart!");

            var moveInfo = param as MoveInfo;
            AssertsManager.AssertByNull(moveInfo, "param MUST BE"+nameof(MoveInfo));
            
            //Создаем копию доски, передвигаем фигуру (точное копирование, включая специальные правила),
            // и проверяем шах или нет
            var tmpBoard = board.Clone() as Board;
            Figure tmpTowerBaseFigure = tmpBoard.FindFigure(towerBaseFigure);

            tmpBoard.MoveTowerToTop(tmpTowerBaseFigure, moveInfo.EndCell);
            if(moveInfo.FlipTargets.HasFlag(RuleMovingFlipTargets.UnderActive))
            {
                Figure tmpFlipPawn = tmpBoard.GetTopFigure(moveInfo.StartCell);
                if (tmpFlipPawn != null)
                {
                    if(tmpBoard.IsPawnType(tmpFlipPawn) && !tmpFlipPawn.IsFlipped)
                        tmpFlipPawn.Flip();
                    else 
                        CrashHandler.Report("Невозможное положение фигур!");
                }
            }

            if (this.IsKingUnderCheck(tmpBoard, topFigure.Team))
                moveInfo.IsActive = false;
        }
    }
    

    //Исключить ходы, после которых не отработает защита
    //Метод вызывается когда волхв под шахом!
    private void _Rule_Exc_UnderCheckNotMoving(Board board, Figure towerBaseFigure, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerBaseFigure, "Для расчета доступных ходов требуется базовая фигура башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");

        Figure topFigure = board.GetTopFigure(towerBaseFigure);

        if (!this.IsKingUnderCheck(board, topFigure.Team))
        {
            Debug.LogWarning("Правило \"Под шахом не ходят\" вызывается только когда волхв под шахом!");
            return;
        }

        foreach (var moveInfo in moves)
        {
            if (moveInfo.IsActive)
            {
                //Создаем копию доски, передвигаем фигуру (точное копирование, включая специальные правила),
                // и проверяем шах или нет
                var tmpBoard = board.Clone() as Board;
                Figure tmpTowerBaseFigure = tmpBoard.FindFigure(towerBaseFigure);
                
                if (moveInfo.MoveType == RuleMoveType.CaptureEnPassant)
                    tmpBoard.MoveFigureToTop(tmpBoard.FindFigure(moveInfo.MoveTypeParams[0] as Figure), moveInfo.EndCell);
                tmpBoard.MoveTowerToTop(tmpTowerBaseFigure, moveInfo.EndCell);
                if(moveInfo.FlipTargets.HasFlag(RuleMovingFlipTargets.UnderActive))
                {
                    Figure tmpFlipPawn = tmpBoard.GetTopFigure(moveInfo.StartCell);
                    if (tmpFlipPawn != null)
                    {
                        if(tmpBoard.IsPawnType(tmpFlipPawn) && !tmpFlipPawn.IsFlipped)
                            tmpFlipPawn.Flip();
                        else 
                            CrashHandler.Report("Невозможное положение фигур!");
                    }
                }
                
                if (this.IsKingUnderCheck(tmpBoard, topFigure.Team))
                    moveInfo.IsActive = false;
            }
        }
    }
    
    [System.Obsolete("После тестов оказалась плохая производительность. Внедрять после дополнительного анализа")]
    private void _Rule_Exc_UnderCheckNotMoving_mt(Board board, Figure towerBaseFigure, List<MoveInfo> moves)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(towerBaseFigure, "Для расчета доступных ходов требуется базовая фигура башни!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");

        Figure topFigure = board.GetTopFigure(towerBaseFigure);

        if (!this.IsKingUnderCheck(board, topFigure.Team))
        {
            Debug.LogWarning("Правило \"Под шахом не ходят\" вызывается только когда волхв под шахом!");
            return;
        }
        

        var threads = new List<Thread>();
        
        //Check every active move
        foreach (var moveInfo in moves)
        {
            if (moveInfo.IsActive)
            {
                Thread thread = new Thread(_th_compute_checkmate);
                
                thread.Name = $"Compute thread for move to cell ({moveInfo.EndCell.Value.X:D},{moveInfo.EndCell.Value.Y:D}";
                threads.Add(thread);
                thread.Start(moveInfo);
            }
        }

        //Await for all threads complete
        foreach (var thread in threads)
        {
            thread.Join();
        }
        return;
            

        void _th_compute_checkmate(object param)
        {
            AssertsManager.AssertByNull(param, "This method MUST BE called only from ParametrizeThreadStart!");

            var moveInfo = param as MoveInfo;
            AssertsManager.AssertByNull(moveInfo, "param MUST BE"+nameof(MoveInfo));
            
            //Create board clone, move current figure (copy even with special rules)
            // and check for check again
            var tmpBoard = board.Clone() as Board;
            Figure tmpTowerBaseFigure = tmpBoard.FindFigure(towerBaseFigure);
            
            tmpBoard.MoveTowerToTop(tmpTowerBaseFigure, moveInfo.EndCell);
            if(moveInfo.FlipTargets.HasFlag(RuleMovingFlipTargets.UnderActive))
            {
                Figure tmpFlipPawn = tmpBoard.GetTopFigure(moveInfo.StartCell);
                if (tmpFlipPawn != null)
                {
                    if(tmpBoard.IsPawnType(tmpFlipPawn) && !tmpFlipPawn.IsFlipped)
                        tmpFlipPawn.Flip();
                    else 
                        CrashHandler.Report("Невозможное положение фигур!");
                }
            }
            
            if (this.IsKingUnderCheck(tmpBoard, topFigure.Team))
                moveInfo.IsActive = false;
        }
    }

    //Проверяем по всем доступным ходам, если ли шах на предполагаемом ходу
    private void _CheckEnemyKingCheckForAllMoves(Board board, List<MoveInfo> moves, GameTeam? enemyKingTeam)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(moves, "Для расчета ходов требуется список ходов");
        AssertsManager.AssertByNull(enemyKingTeam, "Для расчета ходов требуется команда короля соперника!");


        foreach (var moveInfo in moves)
        {
            if (moveInfo.IsActive)
            {
                //Создаем копию доски, передвигаем фигуру (точное копирование, включая специальные правила),
                // и проверяем шах или нет
                var tmpBoard = board.Clone() as Board;
                // Last() is the tower base, so the whole moving stack is replayed, not just the
                // top figure.
                tmpBoard.MoveTowerToTop(tmpBoard.FindFigure(moveInfo.MovingTowerFigures.Last()), moveInfo.EndCell);
                // Here the moving pawn's own promotion flip matters, because a flipped pawn on the
                // end cell may attack the enemy king.
                if(moveInfo.FlipTargets.HasFlag(RuleMovingFlipTargets.Active))
                {
                    Figure tmpFlipPawn = tmpBoard.GetTopFigure(moveInfo.EndCell);
                    if (tmpBoard.IsPawnType(tmpFlipPawn) && !tmpFlipPawn.IsFlipped)
                        tmpFlipPawn.Flip();
                    else 
                        CrashHandler.Report("Невозможное положение фигур!");
                }
                // Only flags the move for display; it never disables it.
                moveInfo.IsEnemyKingUnderCheck = this.IsKingUnderCheck(tmpBoard, enemyKingTeam);
            }
        }
    }
}
