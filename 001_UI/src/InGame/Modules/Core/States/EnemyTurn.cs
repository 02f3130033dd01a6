/*
 * Network-mode state for the opponent's turn. Enter subscribes to the server's hover and move
 * responses and Exit removes the same three handlers, so they act only while this state is
 * current. Hover responses just lift or return the named figure through the animation module. A
 * move response applies the move, passes the turn and syncs clock times. It then checks the side
 * now to move for mate or stalemate before handing control to PlayerTurn.
 */
using Classes;
using Handlers;
using InGame.Modules.Core.States.Interfaces;
using Networking.Responses;
using InGameLevel;
using Networking.Commands;
using static Types;
using UnityEngine;

namespace InGame.Modules.Core.States
{
    public class EnemyTurn : State, IEnterHandler, IExitHandler
    {
        public EnemyTurn(TrivialCoreModule core) : base(core)
        {
        }

        public void Enter()
        {
            Server.SubscribeToResponse<EnemyStartFigureHover>(OnStartFigureHover);
            Server.SubscribeToResponse<EnemyEndFigureHover>(OnEndFigureHover);
            Server.SubscribeToResponse<EnemyMoveFigure>(OnEnemyMove);
        }

        public void Exit()
        {
            Server.UnsubscribeFromResponse<EnemyStartFigureHover>(OnStartFigureHover);
            Server.UnsubscribeFromResponse<EnemyEndFigureHover>(OnEndFigureHover);
            Server.UnsubscribeFromResponse<EnemyMoveFigure>(OnEnemyMove);
        }

        private void OnStartFigureHover(EnemyStartFigureHover response)
        {
            Debug.Log("Клиент начал подъем фигуры по заданию сервера");
            AnimationModule.Take(response.Figure);
        }

        private void OnEndFigureHover(EnemyEndFigureHover response)
        {
            Debug.Log("Клиент начал возврат фигуры по заданию сервера");
            AnimationModule.Return(response.Figure);
        }

        private void OnEnemyMove(EnemyMoveFigure response)
        {
            var move = response.MoveInfo;
            MoveProcessor.Process(move);

            Core.ChangeTeam();
            Core.SyncTime();
            // After ChangeTeam the current team is the player's, and if its king is mated the
            // enemy wins. Example: White moves, Black becomes current, Black is mated, and White's
            // win screen shows.
            if (RulesController.IsKingUnderMate(CurrentGameTeam))
            {
                GameTeam team = CurrentGameTeam.GetOpposite();
                UICohesive.Instance.ShowMateWinScreen(team);
                GameClock.Stop();
            }
            else if (RulesController.IsStalemate(CurrentGameTeam))
            {
                UICohesive.Instance.ShowStalemateScreen();
                GameClock.Stop();
            }

            // Reached in every branch, including after a mate or stalemate screen.
            Core.SetState(States.PlayerTurn);
        }
    }
}
