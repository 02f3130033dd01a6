/*
 * Central state machine and shared context for a game. It holds every collaborator as a settable
 * property, runs Init on all states once, then moves between states with SetState. Frame ticks and
 * pointer events reach the current state only if it implements the matching handler interface, and
 * all of them stop while the UI locks gameplay. ChangeTeam, SyncTime and the clock sync handler
 * keep the turn owner, the game clock and the server's view of time in step.
 */
using Classes;
using Handlers;
using InGame;
using InGame.Modules.Core.States;
using InGame.Modules.Core.States.Interfaces;
using Misc;
using InGameLevel;
using InGameLevel.Animation;
using Interfaces;
using Networking;
using Networking.Commands;
using Networking.Responses;
using Packs.ModelsPack;
using static Types;
using UnityEngine;

namespace InGame.Modules.Core
{
    public class TrivialCoreModule : ICoreModule, IGameStateProvider
    {
        public IViewModule ViewModule { get; set; }
        public IFigureAnimationModule AnimationModule { get; set; }
        public FigureMover FigureMover { get; set; }
        public IGameServer Server { get; set; }
        public IGameClock GameClock { get; set; }
        public Board Board { get; set; }
        public RulesController RulesController { get; set; }
        public GameTeam CurrentGameTeam { get; set; }
        public ICoroutineRunner CoroutineRunner { get; set; }
        public GameTeam PlayerGameTeam { get; set; }
        public MoveHighlighter MoveHighlighter { get; set; }
        public MoveProcessor MoveProcessor { get; set; }
        public ICoreStates States { get; set; }
        public IState State { get; private set; }
        public RoomSettings RoomSettings { get; set; }
        public PackCore ModelsPack { get; set; }
        public bool NeedSync { get; set; }
        public History History { get; set; }

        /// <summary>
        /// Exit on the old state runs before the switch and Enter on the new one after it, so a
        /// state can call SetState from its own Enter. For example, InitializationForLocal.Enter
        /// sets PlayerTurn, and the outer call, having already assigned State, leaves PlayerTurn
        /// current. On the first call State is null and no Exit runs.
        /// </summary>
        public void SetState(IState state)
        {
            AssertsManager.AssertByNull(state);

            if (State is IExitHandler exitHandler)
            {
                exitHandler.Exit();
            }

            State = state;

            if (state is IEnterHandler enterHandler)
            {
                enterHandler.Enter();
            }
        }

        public void StartCore()
        {
            // All states are initialized before any Enter, so objects created in Init exist
            // whenever a state is entered.
            InitStates(States.All);
            SetState(States.Initialization);
        }

        public void Tick()
        {
            if (UICohesive.Instance.IsGameplayLocked)
            {
                return;
            }

            GameClock.Tick();

            if (State is ITickHandler tickHandler)
            {
                tickHandler.Tick();
            }
        }

        public void OnPointerDown(Vector2 screenPosition)
        {
            if (UICohesive.Instance.IsGameplayLocked)
            {
                return;
            }

            if (State is IPointerDownHandler pointerDownHandler)
            {
                pointerDownHandler.OnPointerDown(screenPosition);
            }
        }

        public void OnPointerUp(Vector2 screenPosition)
        {
            if (UICohesive.Instance.IsGameplayLocked)
            {
                return;
            }

            if (State is IPointerUpHandler pointerUpHandler)
            {
                pointerUpHandler.OnPointerUp(screenPosition);
            }
        }

        public void OnPointerHold(Vector2 screenPosition)
        {
            if (UICohesive.Instance.IsGameplayLocked)
            {
                return;
            }

            if (State is IPointerHoldHandler pointerHoldHandler)
            {
                pointerHoldHandler.OnPointerHold(screenPosition);
            }
        }

        public void EndGameStateSync()
        {
            // Unlike the tick and pointer paths, this dispatch ignores the gameplay lock.
            if (State is IEndGameStateSyncHandler endGameStateSyncHandler)
            {
                endGameStateSyncHandler.EndGameStateSync();
            }
        }

        public void ChangeTeam()
        {
            CurrentGameTeam = CurrentGameTeam.GetOpposite();

            // The clock starts on the first team change, which PlayerTurn and EnemyTurn trigger
            // after each completed move.
            if (GameClock.IsStarted == false)
            {
                GameClock.Start();
            }

            GameClock.ChangeTeam(CurrentGameTeam);
            UICohesive.Instance.ChangeTeam(CurrentGameTeam);
        }

        private void InitStates(IState[] states)
        {
            // Order follows CoreStates.All, so Initialization.Init runs first and sets up the
            // RulesController and FigureMover before later states initialize.
            foreach (var state in states)
            {
                if (state is IInitHandler handler)
                {
                    handler.Init();
                }
            }
        }

        public void OnReceivedServerGameClockSyncResponse(ServerGameClockSync response)
        {
            // Server times overwrite local ones for both teams.
            GameClock.SyncTeamTime(GameTeam.White, response.WhiteTeamTime);
            GameClock.SyncTeamTime(GameTeam.Black, response.BlackTeamTime);
        }

        public void SyncTime()
        {
            Server.SendCommand(new SyncClientTime(GameClock.GetTeamTime(GameTeam.White), GameClock.GetTeamTime(GameTeam.Black)));
        }

        public void SetCurrentPlayerState()
        {
            UICohesive.Instance.ChangeTeam(CurrentGameTeam);
            // Picks the turn state by comparing the side to move with the player's side. For
            // example, Black to move for a White player enters EnemyTurn.
            SetState(CurrentGameTeam == PlayerGameTeam ? States.PlayerTurn : States.EnemyTurn);
        }

        public void OnConnectedFromOtherPlace()
        {
            UICohesive.Instance.ShowDoubleAppStartMessage();
        }

        public class CoreStates : ICoreStates
        {
            public IState Initialization { get; set; }
            public IState WaitForEnemy { get; set; }
            public IState SyncGameState { get; set; }
            public IState PlayerTurn { get; set; }
            public IState EnemyTurn { get; set; }

            /// <summary>
            /// Builds a new array on each access; its order sets the Init order in InitStates.
            /// </summary>
            public IState[] All => new[] { Initialization, SyncGameState, WaitForEnemy, PlayerTurn, EnemyTurn };
        }

        /// <summary>
        /// Read-only view of the five states that states and the core use to switch.
        /// </summary>
        public interface ICoreStates
        {
            IState PlayerTurn { get; }
            IState EnemyTurn { get; }
            IState Initialization { get; }
            IState WaitForEnemy { get; }
            IState SyncGameState { get; }
            IState[] All { get; }
        }
    }
}
