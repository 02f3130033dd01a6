using System.Collections.Generic;
using Packs.ModelsPack;
using UnityEngine;

/// <summary>
/// The scene view of the game: spawns the board and the figures, picks figures and board points
/// under the pointer, relocates and flips figure objects at once.
/// </summary>
public interface IViewModule
{
    void Initialize(PackCore packCore);
    void Tick();
    void CreateBoardOnScene();
    List<FigureView> CreateFiguresOnScene();
    FigureView GetFigureFromScreenPosition(Vector2? screenPoint);
    Vector2? GetOnBoardPoint(Vector2? screenPoint);
    void RelocateFigureTo(FigureView targetFigureView, Vector3? newPosition);
    void InstantlyFlipFigure(FigureView targetFigureView);
}
