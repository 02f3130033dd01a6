/*
 * Drives the game scene from start to teardown. Awake picks the model pack, caches components,
 * creates the board and the figure animation module, and Start creates the API services, the UI
 * glue, the clock and either a network or a local client. A single coroutine then runs a state
 * machine in which each state is a method returning IEnumerator and picks its successor through
 * SetState. Online, the order is network init, idle until the room is joined, game data load, idle
 * until the API replies, UI network init, core start, move replay and the main loop. Locally it
 * goes from UI init straight to the core start. OnDestroy tears down the network clients.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Classes;
using Handlers;
using InGame;
using Misc;
using Packs.ModelsPack;
using static Types;
using UnityEngine;
using UnityEngine.SceneManagement;
using Networking.Commands;
using Networking.Responses;
using Networking.Responses.Tournaments;
using Shared.Messaging.Messages;
using UI.Bootstrap;
using Interfaces;
using Networking;
using Networking.Api.Models;
using Networking.Api.Services;
using Networking.Clients;
using InGameLevel.Animation;
using Client = Networking.Clients.GameClient;
using InGame.Modules.Core;

namespace InGameLevel
{
    public class Main : MonoBehaviour, ICoroutineRunner
    {
        /// <summary>
        /// Its connection string is shared by all three API services made in Start.
        /// </summary>
        [SerializeField] private ApiConnectionData _apiConnectionData;
        [SerializeField] private GameBootstrap _bootstrap;

        [Space(20)] [Header("Паки моделей")] 
        [SerializeField] private List<PackCore> _modelsPacks;

        /// <summary>
        /// Indexes _modelsPacks in Awake; a value outside the list throws there.
        /// </summary>
        [SerializeField] private int _selectedPackIndex;
        private PackCore _selectedPack;
        
        private TrivialCoreModule _core;
        private IInputModule _input;
        private IViewModule _view;
        private Board _board;
        private IFigureAnimationModule _figureAnimationModule;
        private SoundController _soundController;
        private NetworkManager _networkManager;
        private IGameServer _client;
        private TournamentClient _tournamentClient;
        private UICohesive _cohesive;
        
        // API
        private AuthService _authService;
        private UserService _userService;
        private GamesService _gamesService;
        
        /// <summary>
        /// The state method the loop in StateMachineCoroutine calls on each pass; SetState replaces
        /// it.
        /// </summary>
        private Func<IEnumerator> _currentState;
        private object[] _stateArgs;
        
        // Специально передается через всю цепочку, для защиты от создания в другом месте и видоизменения в моменте
        private GameClock _clock;
        /// <summary>
        /// Filled when game data loads and handed to the room's data in StartCoreState.
        /// </summary>
        private RoomSettings _networkRoomSettings;
        
        #region Работа с MonoBehaviour

        // Таток проинициализировали
        private void Awake()
        {
            // The pack is stored in both static holders before the initialisation that follows in
            // this method.
            _selectedPack = _modelsPacks[_selectedPackIndex];
            CommonData.PackCore = _selectedPack;
            Types.PackCore = _selectedPack;

            CommonData.Initialize();
            // Must come before _view.Initialize, because _view stays null until it is cached.
            CacheDependencies();

            // Asserts SceneMode was set (is not None) before the game scene loaded.
            AssertsManager.AssertByCond(SessionContext.SceneMode == SceneMode.None);
            
            _view.Initialize(_selectedPack);
            // The view is set up before the board is made from the figures it places, and the
            // animation module comes last because it takes both.
            _board = CreateBoard();
            _figureAnimationModule = new FigureAnimationModule(_view, _board, _selectedPack.Animation);
        }

        private void CacheDependencies()
        {
            _view = GetComponent<IViewModule>();
            _input = GetComponent<IInputModule>();
            // In local mode no NetworkManager is looked up and the field stays null.
            if (SessionContext.SceneMode != SceneMode.Local)
            {
                _networkManager = FindObjectOfType<NetworkManager>();
                AssertsManager.AssertByNull(_networkManager);
            }

            _soundController = GetComponent<SoundController>();
            AssertsManager.AssertByNull(_input, "Не удалось загрузить модуль ввода");
            AssertsManager.AssertByNull(_view, "Не удалось загрузить модуль отрисовки");
            AssertsManager.AssertByNull(_soundController, "Не удалось найти компонент звукового контроллера");
        }

        // Таток стартанул
        private void Start()
        {
            // Update ticks each of these services every frame.
            _authService = new AuthService(this, _apiConnectionData.ConnectionString);
            _userService = new UserService(this, _apiConnectionData.ConnectionString);
            _gamesService = new GamesService(this, _apiConnectionData.ConnectionString);
            
            _cohesive = new UICohesive(_bootstrap, this);

            bool isOnline = SessionContext.SceneMode != SceneMode.Local;
            if (isOnline)
            {
                _networkManager.InitGameNetworkService(_authService);
            }
            
            _soundController.Initialize();
            // The setting is cast to float, and SetMasterVolume asserts that it lies between 0 and
            // 1.
            _soundController.SetMasterVolume((float)SettingsProvider.Fields.Sound.MasterVolume);
            _clock = new GameClock(new UnityTimeProvider());
            // Online play uses the network game service; local play uses a LocalClient built on
            // the same clock.
            _client = isOnline
                ? (IGameServer)new Client(_networkManager.GameNetworkService)
                : new LocalClient(_clock);

            // A tournament client exists only in Tournament mode, and its finish message leads
            // back to the main menu.
            if (SessionContext.SceneMode == SceneMode.Tournament)
            {
                InitTournamentClient();
            }
            
            // The client type picks the path: network setup for a networked client, local UI setup
            // otherwise.
            SetState(_client is Client ? InitNetworkLayerState : InitLocalUiState);
            
            // Запускаем игровой цикл
            StartCoroutine(StateMachineCoroutine());
        }

        private void Update()
        {
            // Only logs a warning; the null-conditional calls below skip any missing service.
            if (_authService == null || _userService == null || _gamesService == null)
            {
                ValravioLogger.LogWarning(LogLevel.Warning, "Some client service was null in Update!");
            }
            _authService?.UpdateTick();
            _userService?.UpdateTick();
            _gamesService?.UpdateTick();
        }

        private void LateUpdate()
        {
            _input.LateUpdateTick();
        }

        private void OnDestroy()
        {
            // Only a networked client is torn down: an optional leave command, then the UI glue,
            // the client and the network service, in that order.
            if (_client is Client gameClient)
            {
                if (_cohesive.IsLeaveMessageSendNeeded)
                {
                    _client.SendCommand(new LeaveRoom(isFullRemoveNeeded: true));
                }
                _cohesive.DeinitGameClient();
                gameClient.Deinit();
                _networkManager.DeinitGameNetworkService();
                
                // After a finished tour the delayed teardown has already deinitialised the client.
                if (_tournamentClient != null)
                {
                    DeinitTournamentClient();
                }
            }
            
            // The bootstrap is unloaded in every mode.
            _bootstrap.Unload();
        }

        #endregion
        
        #region Управление стейт-машиной

        private void InitTournamentClient()
        {
            ValravioLogger.Log(LogLevel.Info, "Tournament client init called");
            _tournamentClient = new TournamentClient(_networkManager.TournamentNetworkService);
            _tournamentClient.Init();
            // The subscription is removed again in either DeinitTournamentClient or
            // DeleteTournamentClientDelayed.
            _tournamentClient.SubscribeToResponse<TourFinishedResponse>(OnTourFinished);
        }

        private void DeinitTournamentClient()
        {
            ValravioLogger.Log(LogLevel.Info, "Tournament client deinit called");
            _tournamentClient.Deinit();
            _tournamentClient.UnsubscribeFromResponse<TourFinishedResponse>(OnTourFinished);
        }
        
        /// <summary>
        /// Each pass yields the IEnumerator returned by the current state, and Unity runs it as a
        /// nested coroutine; when it finishes, the loop calls whatever state is current by then.
        /// IdleState lasts one frame, so while idle it is called again every frame until a callback
        /// changes the state.
        /// </summary>
        private IEnumerator StateMachineCoroutine()
        {
            while (true)
                yield return _currentState();
        }

        /// <summary>
        /// This does not stop the running state and takes effect on the next pass of the loop;
        /// MainState never ends, so once it runs the state no longer changes.
        /// </summary>
        private void SetState(Func<IEnumerator> newState) => _currentState = newState;

        //Состояние, которое нихрена не делает
        private IEnumerator IdleState()
        {
            yield return null;
        }

        // Прогружает слой связи с сетью
        private IEnumerator InitNetworkLayerState()
        {
            // This state is chosen only when _client is a Client, so the cast holds.
            var client = (Client)_client;
            _cohesive.InitGameClient(client);
            client.Init();
            // The opponent's hovers and clock come as soon as this player is in the room, before
            // the core is built: the board they are read against is the one made in Awake.
            client.Board = _board;
            // The game data is asked for once the room has taken the player: by then RoomData
            // holds the join order and the moves played so far, which the core is built from.
            client.SubscribeToResponse<OnRoomSuccessfulConnectedResponse>(OnRoomJoined);
            
            // Осуществляем подключение к серверу
            _networkManager.GameNetworkService.Connect(
                _networkManager.IPAddress,
                _networkManager.GamePort);

            // The loop idles until OnRoomJoined moves it on.
            SetState(IdleState);
            yield return null;
        }

        /// <summary>
        /// Removes its own subscription so the join is handled only once.
        /// </summary>
        private void OnRoomJoined(OnRoomSuccessfulConnectedResponse response)
        {
            ((Client)_client).UnsubscribeFromResponse<OnRoomSuccessfulConnectedResponse>(OnRoomJoined);
            SetState(LoadNetworkDataState);
        }
        
        // Выполняет запрос к API на получение данных об игре
        // Стоит знать, что к этому моменту локальные роли уже определены
        private IEnumerator LoadNetworkDataState()
        {
            // The request is asynchronous: this state switches to Idle at once and the callback
            // later moves on to InitializeCohesiveState. On error the game can't be set up, and
            // the main menu loads.
            _gamesService.GetGameDataAsync(SessionContext.RoomID, result =>
            {
                result.Match(
                    gameData =>
                    {
                        // Далее грузим все по классике
                        bool isOwnerWhite = SessionContext.OwnerID == gameData.WhitePlayer.Id;
                        RatedUserData ownerPlayer = isOwnerWhite ? gameData.WhitePlayer : gameData.BlackPlayer;
                        RatedUserData opponentPlayer = !isOwnerWhite ? gameData.WhitePlayer : gameData.BlackPlayer;
                        
                        SessionContext.OwnerTeam = isOwnerWhite ? GameTeam.White : GameTeam.Black;
                        
                        // The main time is scaled by 1000 for the UI, so a MainTime of 300 becomes
                        // 300000.
                        _cohesive.AddOwnerUser(SessionContext.MainTime * 1000, SessionContext.OwnerTeam, ownerPlayer.UserName);
                        _cohesive.AddOpponentUser(SessionContext.MainTime * 1000, SessionContext.OwnerTeam.GetOpposite(), opponentPlayer.UserName);
                        
                        // Matches LoadLocalRoomSettings except that the user's team comes from the
                        // game data rather than being fixed to white.
                        _networkRoomSettings = new RoomSettings
                        {
                            MainTime = SessionContext.MainTime,
                            AdditionalTime = SessionContext.AdditionalTime,
                            IsUseNoLimits = SessionContext.IsInfinityMode,
                            UserTeam = SessionContext.OwnerTeam
                        };
                        
                        SetState(InitializeCohesiveState);
                    },
                    error =>
                    {
                        ValravioLogger.LogWarning(LogLevel.Warning, "Не удалось получить данные партии");
                        SceneManager.LoadScene(Consts.SCENES_MAIN_MENU_NAME);
                    }
                );
            });

            SetState(IdleState);
            yield return null;
        }
        
        // Инициализирует сетевую часть обвязки
        private IEnumerator InitializeCohesiveState()
        {
            _cohesive.InitializeNetwork(_gamesService);
            
            SetState(StartCoreState);
            yield return null;
        }
        
        /// <summary>
        /// Records when the tour ended and starts a teardown that waits before leaving for the main
        /// menu.
        /// </summary>
        private void OnTourFinished(TourFinishedResponse response)
        {
            Debug.Log("Турнирный сервер прислал сообщение о необходимости выхода из комнаты");
            SessionContext.EndTourTime = DateTime.Now;
            StartCoroutine(DeleteTournamentClientDelayed());
        }

        // Инициализирует UI-часть обвязки для локальной игры
        private IEnumerator InitLocalUiState()
        {
            // The main time is scaled by 1000, as in the network path.
            _cohesive.InitializeLocal(SessionContext.MainTime * 1000);
            
            SetState(StartCoreState);
            yield return null;
        }
        
        // Запускает ядро игры после того, как прогрузились сетевые состояния
        private IEnumerator StartCoreState()
        {
            if (_client is Client)
            {
                // Given to the room only now, in the frame the client gets the board: moves that
                // come before wait in RoomData for SyncMovesState.
                _networkManager.GameNetworkService.RoomData.Settings = _networkRoomSettings;
            }
            // In online mode BuildCore reads RoomData.Settings, so the assignment above has to
            // come first.
            _core = BuildCore(_clock);
            AssertsManager.AssertByNull(_core, "Не удалось создать модуль ядра");
            
            // The input module needs the view before the core starts taking pointer events from
            // it.
            _input.Initialize(_view);
            _core.StartCore();
            
            // The history is replayed one pass after the core starts.
            SetState(SyncMovesState);
            yield return null;
        }
        
        // Синхронизирует ходы из истории
        private IEnumerator SyncMovesState()
        {
            SyncMovesFromServer();
            
            SetState(MainState);
            yield return null;
        }
        
        /// <summary>
        /// Each frame runs in a fixed order: input is read and routed to the core, then the core
        /// updates, then animations and the view, so the view draws that frame's animation state.
        /// </summary>
        private IEnumerator MainState()
        {
            while (true)
            {
                _input.Tick();
                HandleCoreInput(_core, _input);
                
                _core.Tick();
                _figureAnimationModule.Tick();
                _view.Tick();

                yield return null;
            }
        }

        /// <summary>
        /// The mode and room settings follow _cohesive.IsOnline, and sync is requested only online
        /// when the room already holds moves; joining a game with four recorded moves, for example,
        /// sets it to true.
        /// </summary>
        private TrivialCoreModule BuildCore(GameClock clock)
        {
            History history = new History();
            MoveHighlighter highlighter = new MoveHighlighter(_selectedPack);
            TrivialCoreModuleBuilder.GameMode gameMode = _cohesive.IsOnline
                ? TrivialCoreModuleBuilder.GameMode.Network
                : TrivialCoreModuleBuilder.GameMode.Local;
            RoomSettings roomSettings = _cohesive.IsOnline
                ? _networkManager.GameNetworkService.RoomData.Settings
                : LoadLocalRoomSettings();

            bool isNeedSync = _cohesive.IsOnline && _networkManager.GameNetworkService.RoomData.MoveHistory.Count > 0;
            
            return new TrivialCoreModuleBuilder()
                .SetViewModule(_view)
                .SetClock(clock)
                .SetServer(_client)
                .SetAnimationModule(_figureAnimationModule)
                .SetFigureMover(new FigureMover())
                .SetCoroutineRunner(this)
                .SetBoard(_board)
                .SetHistory(history)
                .SetMoveHighlighter(highlighter)
                .SetMoveProcessor(new MoveProcessor(_figureAnimationModule, _board, history))
                .SetGameMode(gameMode)
                .SetRoomSettings(roomSettings)
                .SetModelsPack(_selectedPack)
                .SetNeedSync(isNeedSync)
                .Build();
        }
        
        /// <summary>
        /// Feeds each stored move message back through the client's OnDataReceived as if it had
        /// just arrived, so handlers subscribed to the client replay them in order, and then ends
        /// the sync. In local mode it returns without calling EndGameStateSync.
        /// </summary>
        private void SyncMovesFromServer()
        {
            if (_client is not Client gameClient)
            {
                return;
            }

            foreach (var message in _networkManager.GameNetworkService.RoomData.MoveHistory)
            {
                gameClient.OnDataReceived(message);
            }
            
            _core.EndGameStateSync();
        }
        
        private RoomSettings LoadLocalRoomSettings()
        {
            // In local games the user's team is always white.
            return new RoomSettings
            {
                MainTime = SessionContext.MainTime,
                AdditionalTime = SessionContext.AdditionalTime,
                IsUseNoLimits = SessionContext.IsInfinityMode,
                UserTeam = GameTeam.White
            };
        }
        
        private void HandleCoreInput(TrivialCoreModule core, IInputModule input)
        {
            var pointer = input.Pointer;

            // Pointer states other than Down, Hold and Up reach the core as no event.
            switch (pointer.State)
            {
                case InGame.Input.PointerState.Down:
                    core.OnPointerDown(pointer.ScreenPosition);
                    break;
                case InGame.Input.PointerState.Hold:
                    core.OnPointerHold(pointer.ScreenPosition);
                    break;
                case InGame.Input.PointerState.Up:
                    core.OnPointerUp(pointer.ScreenPosition);
                    break;
            }
        }

        private Board CreateBoard()
        {
            // The board is put on the scene first, then the board model is built from the list of
            // figures the view creates.
            _view.CreateBoardOnScene();
            return Board.CreateFromFiguresList(_view.CreateFiguresOnScene());
        }

        #endregion
        
        // Прослойка для обработки корутин
        Coroutine ICoroutineRunner.StartCoroutine(IEnumerator routineMethod) => StartCoroutine(routineMethod);
        void ICoroutineRunner.StopCoroutine(Coroutine routineObject) => StopCoroutine(routineObject);

        /// <summary>
        /// Gives a five-second delay before the tournament client is torn down and the main menu
        /// loads.
        /// </summary>
        private IEnumerator DeleteTournamentClientDelayed()
        {
            yield return new WaitForSeconds(5f);
            _tournamentClient.Deinit();
            _tournamentClient.UnsubscribeFromResponse<TourFinishedResponse>(OnTourFinished);
            // Clearing the field tells OnDestroy that the client is already deinitialised.
            _tournamentClient = null;
            SceneManager.LoadScene(Consts.SCENES_MAIN_MENU_NAME);
        }
        
    }
}
