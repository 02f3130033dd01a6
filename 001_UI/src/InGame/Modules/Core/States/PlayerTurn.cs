/*
 * State for the local player's turn. Pointer events go straight to FigureMover, each Tick
 * refreshes figure highlighting for the current team, and FigureMover's events are subscribed only
 * between Enter and Exit. Taking or returning a figure is reported to the server. A finished move
 * is sent, the turn passed, the clocks synced and the position checked before switching to
 * EnemyTurn. In local games the builder puts a second PlayerTurn in the EnemyTurn slot, so both
 * sides alternate between two instances of this class, each with its own highlighter.
 */
using Classes;
using Handlers;
using InGame.Modules.Core.States.Interfaces;
using InGameLevel;
using Networking.Commands;
using static Types;
using UnityEngine;

namespace InGame.Modules.Core.States
{
    public class PlayerTurn : State, IInitHandler, IEnterHandler, IExitHandler, ITickHandler, IPointerDownHandler, IPointerUpHandler, IPointerHoldHandler
    {
        private FiguresHighlighter _figuresHighlighter;

        public PlayerTurn(TrivialCoreModule core) : base(core)
        {
        }

        public void Init()
        {
            _figuresHighlighter = new FiguresHighlighter(ViewModule, AnimationModule, Board);
        }

        public void Tick()
        {
            _figuresHighlighter.Tick(CurrentGameTeam);
        }

        public void OnPointerDown(Vector2 screenPosition)
        {
            FigureMover.OnPointerDown(screenPosition);
        }

        public void OnPointerUp(Vector2 screenPosition)
        {
            FigureMover.OnPointerUp(screenPosition);
        }

        public void OnPointerHold(Vector2 screenPosition)
        {
            FigureMover.OnPointerHold(screenPosition);
        }

        public void Enter()
        {
            FigureMover.MadeMove += OnFigureMoverMadeMove;
            FigureMover.TookFigure += OnFigureMoverTookFigure;
            FigureMover.ReturnedFigure += OnFigureMoverReturnedFigure;
        }

        public void Exit()
        {
            FigureMover.MadeMove -= OnFigureMoverMadeMove;
            FigureMover.TookFigure -= OnFigureMoverTookFigure;
            FigureMover.ReturnedFigure -= OnFigureMoverReturnedFigure;
        }

        private void OnFigureMoverMadeMove(MoveInfo move)
        {
            Server.SendCommand(new MoveFigure(move));

            Core.ChangeTeam();
            Core.SyncTime();

            // After ChangeTeam the current team is the opponent, and if it is mated the mover
            // wins. Example: Black moves, White becomes current and is mated, and Black's win
            // screen shows. Returning leaves the state unchanged.
            if (RulesController.IsKingUnderMate(CurrentGameTeam))
            {
                GameTeam team = CurrentGameTeam.GetOpposite();
                UICohesive.Instance.ShowMateWinScreen(team);
                GameClock.Stop();
                return;
            }

            if (RulesController.IsStalemate(CurrentGameTeam))
            {
                UICohesive.Instance.ShowStalemateScreen();
                GameClock.Stop();
                return;
            }

            Core.SetState(States.EnemyTurn);
        }

        private void OnFigureMoverTookFigure(Figure figure)
        {
            Server.SendCommand(new StartFigureHover(figure));
        }

        private void OnFigureMoverReturnedFigure(Figure figure)
        {
            Server.SendCommand(new EndFigureHover(figure));
        }
    }
}
