/*
 * Turns pointer input into drag-and-drop moves on the main board. OnPointerDown picks the figure
 * under the pointer, checks that the top of its tower belongs to the team to move, computes and
 * highlights its moves, selects it and starts the take animation. OnPointerHold animates it over
 * the hovered cell. OnPointerUp either returns the figure or passes the chosen MoveInfo to
 * MakeMove. Selection lives in _activeFigure, and while a figure is held, it and the figures above
 * it are taken off the figures layer. Initialize must run before any pointer call.
 */
using System;
using Classes;
using InGameLevel.Animation;
using Misc;
using static Types;
using UnityEngine;

public class FigureMover
{
    private IViewModule _viewModule;
    /// <summary>
    /// Holds the figure being dragged. It is null before a pick and after a return or a move.
    /// </summary>
    private Figure _activeFigure;
    private Board _board;
    private IFigureAnimationModule _animationModule;
    private MoveHighlighter _moveHighlighter;
    private RulesController _rulesController;
    private IGameStateProvider _gameStateProvider;
    private MoveProcessor _moveProcessor;

    public event Action<Figure> TookFigure;
    public event Action<Figure> ReturnedFigure;
    public event Action<MoveInfo> MadeMove;

    public Figure ActiveFigure => _activeFigure;

    public void Initialize(IViewModule viewModule, Board mainBoard, IFigureAnimationModule animationModule,
        RulesController rulesController, IGameStateProvider gameStateProvider,
        MoveHighlighter moveHighlighter, MoveProcessor moveProcessor)
    {
        AssertsManager.AssertByNull(viewModule);
        AssertsManager.AssertByNull(mainBoard);
        AssertsManager.AssertByNull(animationModule);
        AssertsManager.AssertByNull(rulesController);
        AssertsManager.AssertByNull(gameStateProvider);
        AssertsManager.AssertByNull(moveProcessor);

        _board = mainBoard;
        _viewModule = viewModule;
        _animationModule = animationModule;
        _rulesController = rulesController;
        _gameStateProvider = gameStateProvider;
        _moveHighlighter = moveHighlighter;
        _moveProcessor = moveProcessor;
    }

    public void OnPointerDown(Vector2 screenPosition)
    {
        // A new pick is refused while any animation is still running.
        if (_animationModule.IsPlayingAnimation)
        {
            ValravioLogger.LogWarning(LogLevel.Warning, $"Некоторые фигуры еще анимируются!");
            return;
        }

        var viewFigure = _viewModule.GetFigureFromScreenPosition(screenPosition);
        if (viewFigure == null)
        {
            ValravioLogger.LogWarning(LogLevel.Warning, $"При нажатии под курсором не обнаружено фигур!");
            return;
        }
    
        // The picked view may be any level of a tower. The team check uses the tower's top figure,
        // but the picked figure becomes the active one.
        var modelFigure = _board.FindFigure(viewFigure);
        var topTowerFigure = _board.GetTopFigure(modelFigure);
        if (topTowerFigure.Team != _gameStateProvider.CurrentGameTeam)
        {
            ValravioLogger.LogWarning(LogLevel.Warning, $"Попытка походить фигурой неправильной команды!");
            return;
        }

        // Moves are computed before selection, and OnPointerUp later checks the release cell
        // against the same RulesController.
        _rulesController.ComputeAvailableMoves(modelFigure);
        _moveHighlighter.Highlight(_rulesController.Moves);
        
        SelectFigure(modelFigure);
        
        _animationModule.Take(_activeFigure);
        
        TookFigure?.Invoke(modelFigure);
        
        Debug.Log("Игрок взял фигуру");
    }

    public void OnPointerUp(Vector2 screenPosition)
    {
        // Markers are removed on every release, even when no figure is held.
        _moveHighlighter.Clear();
        
        // Вызванное событие так же может быть вызвано на пустом поле. В таком случае обнуляем предыдущие перемещения.
        if (ActiveFigure == null) return;

        var endCellNullable = GetCellFromScreenPosition(screenPosition);
        
        if (endCellNullable == null)
        {
            // Не попало в доску
            Debug.Log("Мышь была отпущена вне доски!");
            ReturnFigure();
            return;
        }

        var endCell = endCellNullable.Value;

        if (!_rulesController.IsAvailableMove(endCell))
        {
            // Мышь отпущена в доске, но нет подходящих правил
            ReturnFigure();
            _moveHighlighter.Clear();
            return;
        }

        var moveInfo = _rulesController.GetMoveInfo(endCell);
        
        MakeMove(moveInfo);
    }

    public void OnPointerHold(Vector2 screenPosition)
    {
        if (ActiveFigure != null)
        {
            MoveFigureToScreenPosition(ActiveFigure, screenPosition);
        }
    }
    
    /// <summary>
    /// Chooses the stacking priority for the drag animation. Over its own cell the figure keeps its
    /// level (Index+1). Over another tower it sits above that tower's top (top Index+2), for
    /// example 3 when the top is at Index 1. Over an empty cell the priority is 1.
    /// </summary>
    private void MoveFigureTo(Figure figure, Cell targetCell)
    {
        var topTargetCellFigure = _board.GetTopFigure(targetCell);

        var stackingPriority = 1;

        if (figure.Cell.Equals(targetCell)) // Двигаем фигуру внутри башни
        {
            stackingPriority = figure.Index + 1;
        }
        else if (topTargetCellFigure != null) // Двигаем фигуру из башни в башню
        {
            stackingPriority = topTargetCellFigure.Index + 2;
        }

        _animationModule.MoveToCellPosition(figure, targetCell, stackingPriority);
    }

    /// <summary>
    /// Метод постановки фигуры
    /// </summary>
    public void MakeMove(MoveInfo moveInfo)
    {
        Debug.Log(
            $"Начато опускание фигуры на новое место. Время: {System.DateTime.Now.Ticks} тиков");

        AssertsManager.AssertByNull(moveInfo);
        AssertsManager.AssertByNull(_activeFigure, "При вызове метода постановки фигуры активная фигура не может быть null!");
        
        // Deselection happens after Process, so selection is turned back on for figures at or
        // above the active figure's new cell and level.
        _moveProcessor.Process(moveInfo);

        DeselectFigure();

        MadeMove?.Invoke(moveInfo);
    }

    private void ReturnFigure()
    {
        AssertsManager.AssertByNull(_activeFigure, "При вызове метода возврата активная фигура не может быть null!");
        
        // Captured so that the event receives the figure after DeselectFigure has cleared the
        // field.
        var previousFigure = _activeFigure;
        _animationModule.Return(_activeFigure);
        DeselectFigure();
        ReturnedFigure?.Invoke(previousFigure);
    }
    
    private void MoveFigureToScreenPosition(Figure figure, Vector2 screenPosition)
    {
        var cell = GetCellFromScreenPosition(screenPosition);
        
        if (cell == null) return;

        MoveFigureTo(figure, cell.Value);
    }

    private void SelectFigure(Figure figure)
    {
        _activeFigure = figure;

        TurnOffSelectableFeatureForTower(_activeFigure);
    }

    private void DeselectFigure()
    {
        TurnOnSelectableFeatureForTower(_activeFigure);

        _activeFigure = null;
    }

    /// <summary>
    /// Applies to the figure and every figure stacked above it on its cell, which is the part of
    /// the tower being lifted.
    /// </summary>
    private void TurnOffSelectableFeatureForTower(Figure towerBaseFigure)
    {
        AssertsManager.AssertByNull(towerBaseFigure);

        var srcTowerCell = towerBaseFigure.Cell;
        foreach (var boardFigure in _board.Figures)
        {
            if (boardFigure.Cell.Equals(srcTowerCell) && boardFigure.Index >= towerBaseFigure.Index)
            {
                boardFigure.ViewFigureView.TurnOffSelectionFeature();
            }
        }
    }

    private void TurnOnSelectableFeatureForTower(Figure towerBaseFigure)
    {
        AssertsManager.AssertByNull(towerBaseFigure);

        var srcTowerCell = towerBaseFigure.Cell;
        foreach (var boardFigure in _board.Figures)
        {
            if (boardFigure.Cell.Equals(srcTowerCell) && boardFigure.Index >= towerBaseFigure.Index)
            {
                boardFigure.ViewFigureView.TurnOnSelectionFeature();
            }
        }
    }

    /// <summary>
    /// A pointer over a figure resolves to that figure's cell, so a release over a tower targets
    /// its cell. Otherwise the board point is converted, and null means the pointer is off the
    /// board.
    /// </summary>
    private Cell? GetCellFromScreenPosition(Vector2? screenPoint)
    {
        var viewFigure = _viewModule.GetFigureFromScreenPosition(screenPoint);
        Cell? endCell = null;
        if (viewFigure == null) // Если мышь была отпущена не над фигурой
        {
            var onBoardPoint = _viewModule.GetOnBoardPoint(screenPoint);
            if (onBoardPoint != null)
            {
                endCell = Cell.FromBoardPoint(onBoardPoint.Value);
            }
        }
        else // Если мышь была отпущена над фигурой
        {
            // Положение курсора под фигурой, значит будем ставить фигуру на место парящей
            endCell = _board.FindFigure(viewFigure).Cell;
        }

        return endCell;
    }
}
