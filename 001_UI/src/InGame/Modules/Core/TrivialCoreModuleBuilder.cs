/*
 * Assembles one TrivialCoreModule through chained setters that each assign a property and return
 * the builder. Build then checks that the required collaborators are present and hands back that
 * same instance. SetGameMode decides which state objects fill the module's state table and
 * constructs them with the module itself. Because states read collaborators through the module
 * only when they run, the setters can be called in any order. Calling Build again returns the same
 * module rather than a new one.
 */
using System;
using Classes;
using InGame.Modules.Core.States;
using Misc;
using InGameLevel.Animation;
using Networking;
using Packs.ModelsPack;
using Interfaces;

namespace InGame.Modules.Core
{
    public class TrivialCoreModuleBuilder
    {
        /// <summary>
        /// Created with the builder; every setter and every state built in SetGameMode refer to
        /// this one object.
        /// </summary>
        private readonly TrivialCoreModule _module = new TrivialCoreModule();

        public TrivialCoreModule Build()
        {
            // AnimationModule, CoroutineRunner and RoomSettings are not asserted, and
            // RulesController is never set here because Initialization.Init creates it.
            AssertsManager.AssertByNull(_module.ViewModule);
            AssertsManager.AssertByNull(_module.FigureMover);
            AssertsManager.AssertByNull(_module.GameClock);
            AssertsManager.AssertByNull(_module.Server);
            AssertsManager.AssertByNull(_module.States);
            AssertsManager.AssertByNull(_module.Board);
            AssertsManager.AssertByNull(_module.History);
            AssertsManager.AssertByNull(_module.MoveHighlighter);
            AssertsManager.AssertByNull(_module.ModelsPack);
            AssertsManager.AssertByNull(_module.MoveProcessor);

            return _module;
        }

        public TrivialCoreModuleBuilder SetViewModule(IViewModule viewModule)
        {
            _module.ViewModule = viewModule;
            return this;
        }

        public TrivialCoreModuleBuilder SetAnimationModule(IFigureAnimationModule figureAnimationModule)
        {
            _module.AnimationModule = figureAnimationModule;
            return this;
        }

        public TrivialCoreModuleBuilder SetFigureMover(FigureMover figureMover)
        {
            _module.FigureMover = figureMover;
            return this;
        }

        public TrivialCoreModuleBuilder SetCoroutineRunner(ICoroutineRunner coroutineRunner)
        {
            _module.CoroutineRunner = coroutineRunner;
            return this;
        }

        public TrivialCoreModuleBuilder SetServer(IGameServer server)
        {
            _module.Server = server;
            UnityEngine.Debug.Log($"Установлен сервер игры: {server}");
            return this;
        }

        public TrivialCoreModuleBuilder SetClock(IGameClock clock)
        {
            _module.GameClock = clock;
            return this;
        }

        public TrivialCoreModuleBuilder SetRoomSettings(RoomSettings settings)
        {
            _module.RoomSettings = settings;
            return this;
        }

        public TrivialCoreModuleBuilder SetModelsPack(PackCore currentModelsPack)
        {
            _module.ModelsPack = currentModelsPack;
            return this;
        }

        public TrivialCoreModuleBuilder SetBoard(Board board)
        {
            _module.Board = board;

            return this;
        }

        public TrivialCoreModuleBuilder SetHistory(History history)
        {
            _module.History = history;

            return this;
        }

        public TrivialCoreModuleBuilder SetMoveHighlighter(MoveHighlighter moveHighlighter)
        {
            _module.MoveHighlighter = moveHighlighter;

            return this;
        }

        public TrivialCoreModuleBuilder SetMoveProcessor(MoveProcessor moveProcessor)
        {
            _module.MoveProcessor = moveProcessor;

            return this;
        }

        public TrivialCoreModuleBuilder SetGameMode(GameMode mode)
        {
            // Local mode fills WaitForEnemy and SyncGameState with WrongState, which local
            // Initialization never enters because it goes straight to PlayerTurn. It also puts a
            // second PlayerTurn in the EnemyTurn slot, so both colours are played through the same
            // state class. Network mode uses a dedicated class for each slot. Any other enum value
            // throws ArgumentOutOfRangeException before States is assigned.
            _module.States = mode switch
            {
                GameMode.Local => new TrivialCoreModule.CoreStates
                {
                    Initialization = new InitializationForLocal(_module),
                    WaitForEnemy = new WrongState(),
                    SyncGameState = new WrongState(),
                    PlayerTurn = new PlayerTurn(_module),
                    EnemyTurn = new PlayerTurn(_module),
                },
                GameMode.Network => new TrivialCoreModule.CoreStates
                {
                    Initialization = new InitializationForNetwork(_module),
                    WaitForEnemy = new WaitForEnemy(_module),
                    SyncGameState = new global::InGame.Modules.Core.States.SyncGameState(_module),
                    PlayerTurn = new PlayerTurn(_module),
                    EnemyTurn = new EnemyTurn(_module),
                },
                _ => throw new ArgumentOutOfRangeException(nameof(mode), mode, "Был выбран неизвестный режим игры")
            };
            UnityEngine.Debug.Log($"Установлен режим игры: {mode}");

            return this;
        }

        public TrivialCoreModuleBuilder SetNeedSync(bool value)
        {
            // Read by InitializationForNetwork.Enter to choose SyncGameState and to decide how the
            // player's own figures are placed.
            _module.NeedSync = value;

            return this;
        }

        /// <summary>
        /// Chooses which state set SetGameMode builds.
        /// </summary>
        public enum GameMode
        {
            Local,
            Network
        }
    }
}
