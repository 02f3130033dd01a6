/*
 * Drives the main menu start-up as a state machine, then connects the menu UI to the matchmaking
 * and tournament clients. Start builds the API services and UICohesive, and one coroutine keeps
 * running whatever state _currentState holds. Each network state starts an async request and parks
 * on IdleState, and the request's callback picks the next state. The path goes from the internet
 * and API checks, through token check or refresh, to user data and MainState. A failure ends in
 * offline MainState, and unusable tokens load the authorization scene. Online, UICohesive events
 * start and stop the clients, and room-start requests fill SessionContext and load the in-game
 * scene.
 */
using System.Collections;
using System;
using Classes;
using Networking;
using Networking.Api;
using Networking.Api.Services;
using UI.Bootstrap;
using UnityEngine;
using Interfaces;
using Networking.Api.Models;
using UI.Views;
using System.Collections.Generic;
using UI.Data;
using static Networking.Api.JwtModelsVault;
using Networking.Clients;
using Networking.Commands.Tournaments;
using Networking.Responses;
using Handlers;
using Misc;
using UnityEngine.SceneManagement;


namespace MainMenuLevel
{
    /// <summary>
    /// Passes itself as the ICoroutineRunner to the services, NetworkChecker and UICohesive, so
    /// their coroutines run on this component.
    /// </summary>
    public class Main : MonoBehaviour, ICoroutineRunner
    {
        [SerializeField] private ApiConnectionData _apiConnectionData;
        [SerializeField] private MenuBootstrap _bootstrap;

        private AuthService _authService;
        private UserService _userService;
        private TournamentsService _tournamentsService;

        private UICohesive _cohesive;
        private SoundController _soundController;

        private NetworkManager _networkManager;
        private MatchmakingClient _matchmakingClient;
        private TournamentClient _tournamentClient;

        /// <summary>
        /// StateMachineCoroutine calls this delegate again on each pass, so a state chooses its
        /// successor by calling SetState, and the new function runs once the current enumerator
        /// ends.
        /// </summary>
        private Func<IEnumerator> _currentState;
        /// <summary>
        /// Carries data from GetUserDataState to MainState. Online it holds a single UserData; on
        /// the offline path it stays null, and MainState never reads it there.
        /// </summary>
        private object[] _stateArgs;
        /// <summary>
        /// Set only just before loading the authorization scene, so OnDestroy skips unloading the
        /// bootstrap.
        /// </summary>
        private bool _isGoingToAuthorization;

        private void Awake()
        {
            // Keeps Unity updating while the window is unfocused, so the service ticks and
            // connection polling keep running.
            Application.runInBackground = true;

            _soundController = GetComponent<SoundController>();
            _networkManager = FindObjectOfType<NetworkManager>();

            AssertsManager.AssertByNull(_apiConnectionData, "Не удалось найти настройки API");
            AssertsManager.AssertByNull(_bootstrap, "Не удалось найти компонент Menu Bootstrap");
            AssertsManager.AssertByNull(_networkManager);
            AssertsManager.AssertByNull(_soundController, "Не удалось найти компонент звукового контроллера");
        }

        private void Start()
        {
            // Each service gets this component as its coroutine runner and the same connection
            // string.
            _authService = new AuthService(this, _apiConnectionData.ConnectionString);
            _userService = new UserService(this, _apiConnectionData.ConnectionString);
            _tournamentsService = new TournamentsService(this, _apiConnectionData.ConnectionString);

            _soundController.Initialize();
            _cohesive = new UICohesive(_bootstrap, this, _authService, _userService, _tournamentsService, _networkManager);

            // The first state must be set before the loop starts, because the loop calls
            // _currentState at once and a null delegate would throw.
            SetState(InitialState);
            StartCoroutine(StateMachineCoroutine());
        }

        private void OnDestroy()
        {
            // Loading another scene destroys this object, so these run on every scene switch. The
            // handlers come off _cohesive, and the matchmaking client is closed only if its
            // network service was initialized.
            UnsubscribeFromCohesiveTournamentEvents();
            CloseMatchmakingClient();

            // The authorization path leaves the scene before any state has loaded the UI.
            if (!_isGoingToAuthorization)
            {
                _bootstrap.Unload();
            }
        }

        private IEnumerator StateMachineCoroutine()
        {
            while (true)
            {
                // Each pass nests the state's enumerator and reads _currentState again only after
                // that enumerator ends. MainState never ends, so the machine stays in it for good.
                yield return _currentState();
            }
        }

        private void Update()
        {
            if (_authService == null || _userService == null || _tournamentsService == null)
            {
                ValravioLogger.LogWarning(0, "Some client service was null in Update!");
            }

            // The services advance on this per-frame tick; the null-conditional calls keep Update
            // from throwing if any of them is missing.
            _authService?.UpdateTick();
            _userService?.UpdateTick();
            _tournamentsService?.UpdateTick();

            // R clears both tokens, so the next launch cannot refresh and goes to the
            // authorization scene.
            if (Input.GetKeyDown(KeyCode.R) && !Input.GetKey(KeyCode.LeftShift))
            {
                SecretsHandler.UpdateAuth(string.Empty, string.Empty);
                ValravioLogger.Log(2, "Auth secrets was cleared");
            }

            // Shift+R empties only the access token and writes the stored refresh token back
            // unchanged.
            if (Input.GetKeyDown(KeyCode.R) && Input.GetKey(KeyCode.LeftShift))
            {
                SecretsHandler.UpdateAuth(string.Empty, SecretsHandler.Auth.RefreshToken);
                ValravioLogger.Log(2, "Access token was cleared");
            }

            if (Input.GetKeyDown(KeyCode.I) && Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
            {
                PlayerPrefs.DeleteAll();
                Application.Quit();
            }
        }

        private void SetState(Func<IEnumerator> newState)
        {
            _currentState = newState;
        }

        /// <summary>
        /// Parking state while a callback is pending: it waits one frame per pass until the
        /// callback replaces it.
        /// </summary>
        private IEnumerator IdleState()
        {
            yield return null;
        }

        private IEnumerator InitialState()
        {
            SetState(CheckEthernetState);
            yield return null;
        }

        private IEnumerator CheckEthernetState()
        {
            NetworkChecker checker = new NetworkChecker(this);

            // The callback closes the checker's link, then moves on to the API check if the
            // internet is reachable and to offline mode if not.
            checker.CheckWwwReachabilityAsync((result) =>
            {
                checker.CloseLink();

                if (result == true)
                {
                    SetState(CheckApiConnectionState);
                    return;
                }
                else
                {
                    SetState(ToOfflineState);
                    return;
                }
            });

            // Parks the machine until the callback's SetState replaces IdleState.
            SetState(IdleState);
            yield return null;
        }

        private IEnumerator CheckApiConnectionState()
        {
            NetworkChecker checker = new NetworkChecker(this);

            // Same pattern as the internet check, but aimed at the configured API connection
            // string.
            checker.CheckApiReachabilityAsync((result) =>
            {
                checker.CloseLink();

                if (result == true)
                {
                    SetState(CheckAccessTokenState);
                    return;
                }
                else
                {
                    SetState(ToOfflineState);
                    return;
                }
            }, _apiConnectionData.ConnectionString);

            SetState(IdleState);
            yield return null;
        }

        private IEnumerator CheckAccessTokenState()
        {
            AssertsManager.AssertByNull(_authService);
            AssertsManager.AssertByNull(_cohesive);

            // A valid access token yields the user id, which becomes the session owner; any error
            // falls through to the refresh path.
            _authService.CheckAccessTokenAsync((result) =>
            {
                result.Match(
                    (userId) =>
                    {
                        SessionContext.OwnerID = userId;
                        SetState(GetUserDataState);
                        return;
                    },
                    (error) =>
                    {
                        SetState(TryUpdateTokensState);
                        return;
                    }
                );
            });

            SetState(IdleState);
            yield return null;
        }

        private IEnumerator TryUpdateTokensState()
        {
            AssertsManager.AssertByNull(_authService);
            AssertsManager.AssertByNull(_cohesive);

            _authService.UpdateAccessTokenAsync((result) =>
            {
                result.Match(
                (tokens) =>
                {
                    // Both new tokens are saved, and the owner id is read from the new access
                    // token's payload, because this path got no user id from the check.
                    SecretsHandler.UpdateAuth(tokens.AccessToken, tokens.RefreshToken);
                    
                    AccessToken parsedToken = TokenUtils.GetPayload<AccessToken>(tokens.AccessToken);
                    SessionContext.OwnerID = parsedToken.ID;
                    SetState(GetUserDataState);
                    return;
                },
                (error) =>
                {
                    // The API answers but the stored tokens can't be used: the player signs in
                    // again in the authorization scene.
                    ValravioLogger.LogWarning(1, "During the tokens receiving an error occurred!");
                    _isGoingToAuthorization = true;
                    SceneManager.LoadScene(Consts.SCENES_AUTHORIZATION_NAME);
                    return;
                });
            });


            SetState(IdleState);
            yield return null;
        }

        private IEnumerator ToOfflineState()
        {
            // The offline path initializes the UI with false and subscribes no UICohesive
            // handlers, so the client start and stop events go unhandled.
            _cohesive.Initialize(false);
            SetState(MainState);
            yield return null;
        }

        private IEnumerator GetUserDataState()
        {
            AssertsManager.AssertByNull(_userService);
            AssertsManager.AssertByNull(_cohesive);

            // Both the check path and the refresh path can leave OwnerID empty; without this guard
            // the user request would go out with no id.
            if (string.IsNullOrEmpty(SessionContext.OwnerID))
            {
                ValravioLogger.LogError(0, "OwnerId on UserData request stage was null!");
                SetState(ToOfflineState);
                yield break;
            }

            _userService.GetUserDataAsync(SessionContext.OwnerID, (result) =>
            {
                result.Match(
                (userData) =>
                {
                    // The data reaches MainState through _stateArgs as a one-element array.
                    _stateArgs = new UserData[] { userData };
                    SetState(InitNetworkCohesiveState);
                },
                (errReason) =>
                {
                    ValravioLogger.LogWarning(1, "During the UserData receiving an error occurred!");
                    SetState(ToOfflineState);
                    return;
                });
            });

            SetState(IdleState);
            yield return null;
        }

        private IEnumerator InitNetworkCohesiveState()
        {
            // Only the online path subscribes to the UICohesive events, right after initializing
            // it with true.
            _cohesive.Initialize(true);
            SubscribeToCohesiveTournamentEvents();

            SetState(MainState);
            yield return null;
        }

        private IEnumerator MainState()
        {
            // Online, the first _stateArgs entry must be a UserData. An empty array, or an entry
            // that the as-cast turns into null, throws ArgumentException. Offline, userData stays
            // null and setup is skipped.
            if (_cohesive.IsOnline && (_stateArgs.Length == 0))
            {
                throw new ArgumentException();
            }

            UserData userData = _cohesive.IsOnline ? (_stateArgs[0] as UserData) : null;

            if (_cohesive.IsOnline && (userData == null))
            {
                throw new ArgumentException();
            }

            if (_cohesive.IsOnline)
            {
                _cohesive.SetupUserData(userData);
            }

            // This loop never ends, so the machine stays here; from now on the menu is driven by
            // the subscribed events.
            while (true)
            {
                yield return null;
            }
        }

        /// <summary>
        /// The network service must exist before the client, which is built on it. The room-start
        /// handler is attached, and the client is registered with _cohesive and initialized, before
        /// Connect, so every listener is in place when the connection starts.
        /// </summary>
        private void InitMatchmakingClient()
        {
            _networkManager.InitMatchmakingNetworkService(_authService);

            _matchmakingClient = new MatchmakingClient(_networkManager.MatchmakingNetworkService);
            _matchmakingClient.SubscribeToResponse<ServerWantToStartRoomResponse>(OnMatchmakingServerWantsToStartRoom);
            _cohesive.InitMatchmakingClient(_matchmakingClient);
            _matchmakingClient.Init();

            _networkManager.MatchmakingNetworkService.Connect(_networkManager.IPAddress, _networkManager.MatchmakingPort);
        }

        /// <summary>
        /// Undoes InitMatchmakingClient in reverse order. The guard makes it a no-op when the
        /// matchmaking network service isn't initialized, so OnDestroy and the stop event can call
        /// it whether or not matchmaking ever started.
        /// </summary>
        private void CloseMatchmakingClient()
        {
            if (_networkManager.IsMatchmakingNetworkInited == false)
            {
                return;
            }

            _matchmakingClient.Deinit();
            _cohesive.DeinitMatchmakingClient(_matchmakingClient);
            _matchmakingClient.UnsubscribeFromResponse<ServerWantToStartRoomResponse>(OnMatchmakingServerWantsToStartRoom);
            _networkManager.DeinitMatchmakingNetworkService();
        }

        /// <summary>
        /// Only the client is created here, on TournamentNetworkService as it stands, so that
        /// service must be set up first. The cold start sets it up; the hot start does not.
        /// </summary>
        private void InitTournamentClient()
        {
            _tournamentClient = new TournamentClient(_networkManager.TournamentNetworkService);
            _cohesive.InitTournamentClient(_tournamentClient);
            _tournamentClient.Init();
        }

        private void DeinitTournamentClient()
        {
            _tournamentClient.Deinit();
            _cohesive.DeinitTournamentClient(_tournamentClient);
            // A null field marks the client as stopped, and OnTournamentClientStopNeeded checks it
            // to ignore a repeated stop.
            _tournamentClient = null;
        }

        /// <summary>
        /// Subscribed once, on the online path; OnDestroy removes the same six handlers, and
        /// removing a handler that was never added has no effect.
        /// </summary>
        private void SubscribeToCohesiveTournamentEvents()
        {
            _cohesive.TournamentClientColdStartNeeded += OnTournamentClientColdStartNeeded;
            _cohesive.TournamentClientHotStartNeeded += OnTournamentClientHotStartNeeded;
            _cohesive.TournamentClientStopNeeded += OnTournamentClientStopNeeded;
            _cohesive.TournamentServerWantsToStartRoom += OnTournamentServerWantsToStartRoom;
            _cohesive.MatchmakingClientStartNeeded += OnMatchmakingClientStartNeeded;
            _cohesive.MatchmakingClientStopNeeded += CloseMatchmakingClient;
        }

        private void UnsubscribeFromCohesiveTournamentEvents()
        {
            _cohesive.TournamentClientColdStartNeeded -= OnTournamentClientColdStartNeeded;
            _cohesive.TournamentClientHotStartNeeded -= OnTournamentClientHotStartNeeded;
            _cohesive.TournamentClientStopNeeded -= OnTournamentClientStopNeeded;
            _cohesive.TournamentServerWantsToStartRoom -= OnTournamentServerWantsToStartRoom;
            _cohesive.MatchmakingClientStartNeeded -= OnMatchmakingClientStartNeeded;
            _cohesive.MatchmakingClientStopNeeded -= CloseMatchmakingClient;
        }

        private void OnMatchmakingServerWantsToStartRoom(ServerWantToStartRoomResponse response)
        {
            ValravioLogger.Log(2, "Matchmaking server sent a request to start the room. GUID: {" + response.RoomGUID + "}");

            // The in-game scene reads the room and mode from SessionContext. Loading it destroys
            // this object, and OnDestroy then closes the matchmaking client.
            SessionContext.RoomID = response.RoomGUID;
            SessionContext.SceneMode = SceneMode.Network;

            SceneManager.LoadScene(Consts.SCENES_IN_GAME_NAME);
        }

        private void OnTournamentServerWantsToStartRoom(string roomId)
        {
            ValravioLogger.Log(2, "Tournament server sent a request to start the room. GUID: {" + roomId + "}");

            SessionContext.RoomID = roomId;
            SessionContext.SceneMode = SceneMode.Tournament;

            // Only the tournament client is torn down before the scene switch; IsInTournament and
            // the tournament network service are left as they are.
            DeinitTournamentClient();
            SceneManager.LoadScene(Consts.SCENES_IN_GAME_NAME);
        }

        private void OnMatchmakingClientStartNeeded(int mainTime, int additionalTime)
        {
            // This pop-up stays up until the loop below closes it, whether the connection succeeds
            // or fails.
            PopUpModel awaitingPopUp = new PopUpModel() { Title = "Подключение к серверу", Message = "Идет подключение к серверу подбора игроков. Пожалуйста, подождите" };
            _cohesive.ShowPopUp(awaitingPopUp);

            InitMatchmakingClient();
            StartCoroutine(ConnectAwaitingCoroutine());

            IEnumerator ConnectAwaitingCoroutine()
            {
                // Polls the connection state once a second, at most
                // NETWORK_CONNECTION_AWAIT_TIME_S times. With a value of 3 it checks at about 0, 1
                // and 2 seconds and gives up about 3 seconds in; with 0 or less it fails without
                // checking.
                int secondsLeft = Consts.NETWORK_CONNECTION_AWAIT_TIME_S;
                while (secondsLeft > 0)
                {
                    if (_networkManager.MatchmakingNetworkService.State == NetworkService.ConnectionState.Online)
                    {
                        ValravioLogger.Log(2, "Connected to the matchmaking server");
                        _cohesive.ClosePopUp(awaitingPopUp);
                        // The search starts only once the service is online, with the time values
                        // carried by the event.
                        _cohesive.ManualStartFastGameSearch(mainTime, additionalTime);
                        yield break;
                    }

                    secondsLeft--;
                    yield return new WaitForSeconds(1);
                }

                ValravioLogger.LogWarning(1, "Failed to connect to the matchmaking server");
                _cohesive.ClosePopUp(awaitingPopUp);
                PopUpModel errorConnectionModel = new PopUpModel()
                {
                    Title = "Ошибка подключения",
                    Message = "Не удалось подключиться к серверу подбора игроков. Пожалуйста, попробуйте еще раз или выберите другой режим игры"
                };
                errorConnectionModel.ButtonsModels = new List<ButtonsModel> { new ButtonsModel(() => { _cohesive.ClosePopUp(errorConnectionModel); }, ButtonType.Accent, "Хорошо") };
                _cohesive.ShowPopUp(errorConnectionModel);
                // On timeout the client and its network service are torn down, so a later request
                // builds them anew.
                CloseMatchmakingClient();
            }
        }

        private void OnTournamentClientHotStartNeeded()
        {
            ValravioLogger.Log(2, "Request to hot start the tournament client");

            // A hot start resumes an existing tournament session: it creates a client but neither
            // connects nor changes TournamentID. Without a session, it only tears down the network
            // service.
            if (SessionContext.IsInTournament == false)
            {
                ValravioLogger.LogWarning(1, "The user was not in the tournament!");
                _networkManager.DeinitTournamentNetworkService();
                return;
            }

            InitTournamentClient();
        }

        private void OnTournamentClientColdStartNeeded(string tournamentId)
        {
            ValravioLogger.Log(2, "Request to cold start the tournament client");

            // A second cold start while a session is active is ignored, and the tournament already
            // being listened to stays.
            if (SessionContext.IsInTournament)
            {
                ValravioLogger.LogWarning(0, "Tournament client already in work. Active listened ID: {" + SessionContext.TournamentID + "}");
                return;
            }

            // A network service that is already running is reused with a warning instead of being
            // initialized again.
            if (_networkManager.IsTournamentNetworkInited)
            {
                ValravioLogger.LogWarning(0, "Tournament network service already in work!");
            }
            else
            {
                _networkManager.InitTournamentNetworkService(_authService);
            }

            InitTournamentClient();

            // The session is marked active before the connection is confirmed; on timeout the
            // branch below resets it through OnTournamentClientStopNeeded.
            SessionContext.TournamentID = tournamentId;
            SessionContext.IsInTournament = true;

            _networkManager.TournamentNetworkService.Connect(_networkManager.IPAddress, _networkManager.TournamentPort);
            ValravioLogger.Log(2, "Connecting to the tournament server");

            StartCoroutine(ConnectAwaitingCoroutine());

            IEnumerator ConnectAwaitingCoroutine()
            {
                int secondsLeft = Consts.NETWORK_CONNECTION_AWAIT_TIME_S;
                while (secondsLeft > 0)
                {
                    if (_networkManager.TournamentNetworkService.State == NetworkService.ConnectionState.Online)
                    {
                        ValravioLogger.Log(2, "Connected to the tournament server");
                        // The subscribe command is sent only after the service reports Online.
                        _tournamentClient.SendCommand(new SubscribeToListeningTournament(tournamentId));
                        yield break;
                    }

                    secondsLeft--;
                    yield return new WaitForSeconds(1);
                }

                ValravioLogger.LogWarning(1, "Failed to connect to the tournament server");
                // On timeout the player is told, the UI switches offline, and the client, the
                // network service and the session flag are reset.
                _cohesive.ShowTournamentConnectingFailPopUp();
                _cohesive.SwitchToOffline();
                OnTournamentClientStopNeeded();
            }
        }

        private void OnTournamentClientStopNeeded()
        {
            ValravioLogger.Log(2, "Request to stop the tournament client");

            // DeinitTournamentClient nulls the field, so a second stop request only logs.
            if (_tournamentClient == null)
            {
                ValravioLogger.LogWarning(0, "The tournament client was already null!");
                return;
            }

            DeinitTournamentClient();
            _networkManager.DeinitTournamentNetworkService();
            SessionContext.IsInTournament = false;
        }

        /// <summary>
        /// These explicit implementations forward to MonoBehaviour's own methods, so helpers
        /// holding this component run their coroutines on it.
        /// </summary>
        Coroutine ICoroutineRunner.StartCoroutine(IEnumerator routineMethod)
        {
            return StartCoroutine(routineMethod);
        }

        void ICoroutineRunner.StopCoroutine(Coroutine routineObject)
        {
            StopCoroutine(routineObject);
        }
    }
}
