using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Classes;
using static Types;

public partial class RulesController //Правила игры
{
    //Проверка на шах заданному цвету волхва
    public bool IsKingUnderCheck(GameTeam? kingTeam)
    {
        AssertsManager.AssertByNull(kingTeam, "Для проверки на шах требуется цвет волхва!");

        return IsKingUnderCheck(_mainBoard, kingTeam);
    }
    private bool IsKingUnderCheck(Board board, GameTeam? kingTeam)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(kingTeam, "Для проверки на шах требуется цвет волхва!");

        //Поиск фигуры 
        Figure kingFigure = board.FindFigure(FigureTypes.King, kingTeam);
        // A king covered by another figure cannot be attacked as a top figure, so that state is
        // reported.
        if (!board.IsTopTowerFigure(kingFigure))
            CrashHandler.Report("На виртуальной доске какая-то фигура была поставлена на волхва!");

        //Рассчитываем ходы всех фигур вражеской команды. Если присутствует ход на волхва заданного цвета, значит шах.
        foreach (var gameFigure in board.Figures)
        {
            // Only top figures attack, each treated as a single figure without its base, since
            // only the top decides the pattern.
            if (!board.IsTopTowerFigure(gameFigure)) continue;

            if (gameFigure.Team == kingTeam) continue;

            List<Figure> towerFigures = this.LonelyFigureToTowerList(board, gameFigure);

            // Base rules only, so castling and en passant never create check and the scan cannot
            // recurse into itself.
            foreach (var moveInfo in FillMovesWithBaseRulesOnly(board, towerFigures))
            {
                if (moveInfo.EndFigure != null && 
                    moveInfo.EndFigure.Type == FigureTypes.King && 
                    moveInfo.EndFigure.Team == kingTeam)
                    return true;
            }
        }

        return false;
    }
    
    [System.Obsolete("Многопоточная реализация показала более плохие результаты по замерамProfiler`а. Пока не использовать. Требуется дополнительный анализ")]
    private bool IsKingUnderCheck_mt(Board board, GameTeam? kingTeam)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(kingTeam, "Для проверки на шах требуется цвет волхва!");

        //Поиск фигуры 
        Figure kingFigure = board.FindFigure(FigureTypes.King, kingTeam);
        if (!board.IsTopTowerFigure(kingFigure))
            CrashHandler.Report("На виртуальной доске какая-то фигура была поставлена на волхва!");


        var threads = new List<Thread>();
        bool isUnderCheck = false;  //Королю заданной команды объявлен шах
        object locker = new object();
        
        //Рассчитываем ходы всех фигур вражеской команды. Если присутствует ход на волхва заданного цвета, значит шах.
        foreach (var gameFigure in board.Figures)
        {
            if (!board.IsTopTowerFigure(gameFigure)) continue;

            if (gameFigure.Team == kingTeam) continue;
 
            Thread thread = new Thread(_th_do_calculate);
            
            thread.Name = $"Compute thread for figureView {gameFigure.ViewFigureView.Name}";
            threads.Add(thread);
            thread.Start(gameFigure);
        }

        //Await for all threads complete
        foreach (var thread in threads)
        {
            thread.Join();
        }
        return isUnderCheck;
        
        void _th_do_calculate(object param)
        {
            AssertsManager.AssertByNull(param, "This method MUST BE called only from ParametrizeThreadStart!");

            Figure gameFigure = param as Figure;
            AssertsManager.AssertByNull(gameFigure, "Не удалось привести param к Figure!");
            
            List<Figure> towerFigures = this.LonelyFigureToTowerList(board, gameFigure);

            foreach (var moveInfo in FillMovesWithBaseRulesOnly(board, towerFigures))
            {
                if (moveInfo.EndFigure != null && 
                    moveInfo.EndFigure.Type == FigureTypes.King && 
                    moveInfo.EndFigure.Team == kingTeam)
                    lock (locker)
                    {
                        isUnderCheck = true;
                    }
            }
        }
    }
    
    //Проверка на мат заданному цвету волхва
    public bool IsKingUnderMate(GameTeam? kingTeam)
    {
        AssertsManager.AssertByNull(kingTeam, "Для проверки на мат требуется цвет волхва!");

        return IsKingUnderMate(_mainBoard, kingTeam);
    }
    private bool IsKingUnderMate(Board board, GameTeam? kingTeam)
    {
        AssertsManager.AssertByNull(board, "Для расчета доступных ходов требуется доска!");
        AssertsManager.AssertByNull(kingTeam, "Для проверки на мат требуется цвет волхва!");
        
        // Check state is read from the main board, not from the board parameter.
        if (!this.IsKingUnderCheck(kingTeam))
            return false;

        
        //Перебираем все башни команды   ----  Нужно делать прям в доске. Список фигур может поменятся в процессе итерации
        foreach (var gameFigure in board.Figures)
        {
            if (!board.IsTopTowerFigure(gameFigure)) continue;

            if (gameFigure.Team != kingTeam) continue;

            bool isLoopNeed     = false;
            int figureIterator  = 0;
            
            // Every tower loops over every lower figure as a base: a lower base of any own tower
            // may move too and can be the only way out.
            if (gameFigure.Index > 0)
                isLoopNeed = true;
            
            //Перебираем все фигуры башни, начиная с верхней
            do
            {
                // figureIterator 0 takes the top as base, 1 the figure below, up to index 0 as the
                // bottom.
                Figure baseFigure = board.FindFigure(gameFigure.Cell, gameFigure.Index - figureIterator);
                // Moves are generated for the lone top figure, and only the chosen base decides
                // how much of the stack travels.
                List<Figure> towerFigures = this.LonelyFigureToTowerList(board, gameFigure);
                //Перебираем все ходы с учетом базовых правил для полученной фигуры башни
                foreach (var moveInfo in FillMovesWithBaseRulesOnly(board, towerFigures))
                {
                    if (moveInfo.IsActive)
                    {
                        var tmpBoard = board.Clone() as Board;
                        Figure tmpBaseFigure = tmpBoard.FindFigure(baseFigure);
                        
                        tmpBoard.MoveTowerToTop(tmpBaseFigure, moveInfo.EndCell);
                        if(moveInfo.FlipTargets.HasFlag(RuleMovingFlipTargets.UnderActive))
                        {
                            //Может отсутствовать, т.к. выбранная фигура мжет быть нижней
                            Figure tmpFlipPawn = tmpBoard.GetTopFigure(moveInfo.StartCell);

                            if (tmpFlipPawn != null)
                            {
                                if(tmpBoard.IsPawnType(tmpFlipPawn) && !tmpFlipPawn.IsFlipped)
                                    tmpFlipPawn.Flip();
                                else 
                                    CrashHandler.Report("Невозможное положение фигур!");
                            }
                        }
                        
                        //Если находим вариант, то мата нет
                        if(!this.IsKingUnderCheck(tmpBoard, kingTeam))
                            return false;
                    }
                }

                figureIterator++;
            } while (isLoopNeed && (figureIterator <= gameFigure.Index) && (isLoopNeed != false));
        }

        // Reached only when no tried move left the king safe.
        return true;
    }
    

    //Определить пат заданному цвету волхва - короля текущего хода!
    public bool IsStalemate(GameTeam? kingTeam)
    {
        return IsStalemate(_mainBoard, kingTeam);
    }
    private bool IsStalemate(Board board, GameTeam? kingTeam)
    {
        AssertsManager.AssertByNull(board, "Для расчета пата требуется доска!");
        AssertsManager.AssertByNull(kingTeam, "Для расчета пата требуется цвет волхва!");

        //Шах по нашему алгоритму пат обозначать не должен. Для лучшей уверенности вызываем явную проверку
        //Если волхв под шахом, то пат мы не рассматриваем
        if (this.IsKingUnderCheck(kingTeam))
            return false;

        //Иначе перебираем все фигуры команды, рассчитывая ходы для всех фигур 
        foreach (var gameFigure in board.Figures)
        {
            // Every figure of an own tower is tried as its base: a lower base may move when the top alone cannot.
            if (board.GetTopFigure(gameFigure).Team != kingTeam) continue;

            //Collection cloning is VERY EXPENSIVE operation
            var tmpBoard = board.Clone() as Board;
            Figure tmpGameFigure = tmpBoard.FindFigure(gameFigure);
            
            //Рассчитываем ходы на каждую фигуру заданного цвета
            foreach (var moveInfo in this.ComputeAvailableMoves(tmpBoard, tmpGameFigure))
            {
                //Если присутствующие ходы, то есть активные, то проверяем их были ли ходы под шахом
                if (moveInfo.IsActive)
                    return false;
            }
        }
        
        return true;
    }


    //Взять список фигур башни
    private List<Figure> FillTowerFiguresList(Board board, Figure topFigure, Figure baseFigure)
    {
        AssertsManager.AssertByNull(board, "Для создания списка фигур башни требуется доска!");
        AssertsManager.AssertByNull(topFigure, "Для создания списка фигур башни требуется верхняя фигура!");
        AssertsManager.AssertByNull(baseFigure, "Для создания списка фигур башни требуется базовая фигура!");

        if (!board.IsTopTowerFigure(topFigure))
            CrashHandler.Report("Передаваемая фигура должна быть верхней!");


        //Переменные для экономии ресурсов
        var towerFigures    = new List<Figure>();
        int topFigureIndex  = topFigure.Index;
        int baseFigureIndex = baseFigure.Index;

        if (topFigureIndex < baseFigureIndex)
            CrashHandler.Report("Верхняя фигура должна быть выше фигуры-основания. Возможно перепутаныместами входные параметры");

        if(!topFigure.Cell.Equals(baseFigure.Cell))
            CrashHandler.Report("Фигуры должны быть частью одной башни, т.е. находиться в одной ячейке!");
            

        //Перебираем все фигуры в башне, начиная с верхней, до самой нижней включительно
        for (int i = topFigureIndex; i >= baseFigureIndex; i--)
        {
            Figure tmpFigure = board.FindFigure(topFigure.Cell, i);
            // Every index between top and base must hold a figure; a gap means a broken tower.
            AssertsManager.AssertByNull(tmpFigure, "В середине башни не найдено фигуры. Обнаружен разрыв башни!");
            
            //Добавили фигуру в список
            towerFigures.Add(tmpFigure);
        }

        return towerFigures;
    }

    //Взять список из одной фигуры - одна фигура считается башней без поддерживающего основания 
    private List<Figure> LonelyFigureToTowerList(Board board, Figure topFigure)
    {
        AssertsManager.AssertByNull(board, "Для создания списка фигур башни требуется доска!");
        AssertsManager.AssertByNull(topFigure, "Для создания списка фигур башни требуется верхняя фигура!");
        
        if (!board.IsTopTowerFigure(topFigure))
            CrashHandler.Report("Передаваемая фигура должна быть верхней!");
        
        // A single figure is its own top and base, used where only its attack pattern matters.
        return new List<Figure>(){ topFigure };
    }
}
