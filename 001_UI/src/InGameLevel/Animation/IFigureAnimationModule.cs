using static Types;

namespace InGameLevel.Animation
{
    /// <summary>
    /// Plays every figure animation of the match and tells whether any of them still runs.
    /// </summary>
    public interface IFigureAnimationModule
    {
        bool IsPlayingAnimation { get; }

        void Tick();
        void Take(Figure figure);
        void Return(Figure figure);
        void PlaceDefault(Figure figure, Cell targetCell, RuleMovingFlipTargets flipTargets);
        void PlaceCastling(Figure figure, Cell targetCell, Figure castleFigure, Cell castleDestCell);
        void PlaceEnPassant(Figure figure, Cell targetCell, Figure otherPawnFigure);
        void MoveToCellPosition(Figure figure, Cell cell, int index = 0);
        void StartLocalLevelPlacement();
        void StartNetworkLevelPlacement(GameTeam playerTeam, bool isInstantly = false);
    }
}
