/*
 * Replays the opponent's moves received from the server onto the board and the scene while the
 * game catches up. Enter subscribes SyncMove to EnemyMoveFigure responses and Exit unsubscribes
 * it, so only moves that arrive while this state is active are applied. Each move is saved to
 * History, placed according to its move type, given its flips, and then toggles the side to move.
 * Once replay is done, EndGameStateSync hands that side to the core and the clock and switches the
 * core to the player state.
 */
using System;
using Classes;
using InGame.Modules.Core.States;
using InGame.Modules.Core.States.Interfaces;
using Networking.Responses;
using static Types;

namespace InGame.Modules.Core.States
{
    public class SyncGameState : State, IEnterHandler, IExitHandler, IEndGameStateSyncHandler
    {
        /// <summary>
        /// Starts at the enum's default value and is toggled once per synced move, so after three
        /// moves it holds the opposite of that starting value.
        /// </summary>
        private GameTeam _currentTeamTurn;

        public SyncGameState(TrivialCoreModule core) : base(core)
        {
        }

        public void Enter()
        {
            Server.SubscribeToResponse<EnemyMoveFigure>(SyncMove);
        }

        public void Exit()
        {
            Server.UnsubscribeFromResponse<EnemyMoveFigure>(SyncMove);
        }

        public void EndGameStateSync()
        {
            // Called after replay, so the team here is the one to move after the last synced move;
            // the clock switches to it before it starts.
            Core.CurrentGameTeam = _currentTeamTurn;

            GameClock.ChangeTeam(CurrentGameTeam);
            GameClock.Start();
            Core.SetCurrentPlayerState();
        }

        private void SyncMove(EnemyMoveFigure move)
        {
            // The move is recorded in History first, then applied to the board and views, and only
            // then is the turn flipped.
            var moveInfo = move.MoveInfo;
            History.SaveMoveToHistory(moveInfo);
            ApplyMove(moveInfo);
            _currentTeamTurn = _currentTeamTurn.GetOpposite();
        }

        private void ApplyMove(MoveInfo moveInfo)
        {
            // Any move type other than these three throws, and then no flips are applied and the
            // turn is not toggled.
            switch (moveInfo.MoveType)
            {
                case RuleMoveType.Moving:
                    PlaceFigure(moveInfo);
                    break;
                case RuleMoveType.Castling:
                    PlaceFigureWithCastling(moveInfo);
                    break;
                case RuleMoveType.CaptureEnPassant:
                    PlaceEnPassant(moveInfo);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Flips run after placement, so the cells and indexes they read are the ones the
            // figures have after the move.
            ApplyFlipTargets(moveInfo);
        }

        private void ApplyFlipTargets(MoveInfo moveInfo)
        {
            // Each flag is tested on its own, so one move can flip up to three figures.
            if ((moveInfo.FlipTargets & RuleMovingFlipTargets.Active) > 0)
            {
                // The first entry of the moving tower is the figure flipped for the Active flag.
                var targetFigure = moveInfo.MovingTowerFigures[0];
                targetFigure.Flip();
                ViewModule.InstantlyFlipFigure(targetFigure.ViewFigureView);
            }
            
            if ((moveInfo.FlipTargets & RuleMovingFlipTargets.Target) > 0)
            {
                var lastFigure = moveInfo.MovingTowerFigures[^1];
                // After placement the figure at Index - 1 on the same cell is the one directly
                // beneath the moved tower; for example, a tower top at index 3 flips the figure at
                // index 2.
                var targetFigure = Board.FindFigure(lastFigure.Cell, lastFigure.Index - 1);
                targetFigure.Flip();
                ViewModule.InstantlyFlipFigure(targetFigure.ViewFigureView);
            }
            
            if ((moveInfo.FlipTargets & RuleMovingFlipTargets.UnderActive) > 0)
            {
                // The moving tower has already left StartCell, so the top figure there is the one
                // it was standing on.
                var targetFigure = Board.GetTopFigure(moveInfo.StartCell);
                targetFigure.Flip();
                ViewModule.InstantlyFlipFigure(targetFigure.ViewFigureView);
            }
        }

        private void PlaceFigure(MoveInfo move)
        {
            // The board is updated first so that every tower figure's Cell and Index are current
            // when its view is moved.
            Board.MoveTowerToTop(move.MovingTowerFigures[^1], move.EndCell);
            foreach (var towerFigure in move.MovingTowerFigures)
                ViewModule.RelocateFigureTo(towerFigure.ViewFigureView, GetCellPosition(towerFigure.Cell, towerFigure.Index));
        }

        private void PlaceEnPassant(MoveInfo move)
        {
            // MoveTypeParams[0] must hold the captured Figure.
            var eatenFigure = move.MoveTypeParams[0] as Figure;
            var thisMoveFigure = move.MovingTowerFigures[^1];
            
            // The captured figure goes onto the end cell first and the moving tower is then
            // stacked on it, so the captured figure ends up underneath.
            Board.MoveFigureToTop(eatenFigure, move.EndCell);
            Board.MoveTowerToTop(thisMoveFigure, move.EndCell);
            ViewModule.RelocateFigureTo(eatenFigure.ViewFigureView, GetCellPosition(eatenFigure.Cell, eatenFigure.Index));

            foreach (var towerFigure in move.MovingTowerFigures)
                ViewModule.RelocateFigureTo(towerFigure.ViewFigureView, GetCellPosition(towerFigure.Cell, towerFigure.Index));
        }

        private void PlaceFigureWithCastling(MoveInfo move)
        {
            // Castling params are the rook in slot 0 and its destination cell in slot 1.
            var rookFigure = move.MoveTypeParams[0] as Figure;
            var rookFigureCell = move.MoveTypeParams[1] as Cell?;
            
            // Only the last tower figure is moved here, with MoveFigureToTop rather than
            // MoveTowerToTop.
            Board.MoveFigureToTop(move.MovingTowerFigures[^1], move.EndCell);
            Board.MoveFigureToTop(rookFigure, rookFigureCell);
            foreach (var towerFigure in move.MovingTowerFigures)
                ViewModule.RelocateFigureTo(towerFigure.ViewFigureView, GetCellPosition(towerFigure.Cell, towerFigure.Index));
            
            ViewModule.RelocateFigureTo(rookFigure.ViewFigureView, GetCellPosition(rookFigure.Cell, rookFigure.Index));
        }

        /// <summary>
        /// Index is the stack height on the cell and defaults to the bottom slot.
        /// </summary>
        private static UnityEngine.Vector3 GetCellPosition(Cell cell, int index = 0) => cell.ToPosition(index);
    }
}
