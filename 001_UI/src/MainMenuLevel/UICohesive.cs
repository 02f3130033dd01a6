/*
 * Connects the main-menu UI models to the tournament, user and matchmaking services. Initialize
 * builds every model, wires their UI events to handlers here and hands the models to the
 * bootstrap; when online, it also starts a coroutine that polls tournament headers each period.
 * Pressing a tournament card builds a Swiss lobby model and starts a lobby poller, which hands
 * over to ValravioLobbyUpdaterCoroutine once the player is in the tournament or the tournament
 * starts with them signed on. Each poll round fires several async requests into a shared
 * accumulator, and a nested Awaiter coroutine waits for the replies before applying them. The
 * header and lobby pollers share one error counter, which switches the UI to offline after
 * Consts.API_ERRORS_COUNT_BEFORE_CLOSE failed rounds in a row; starting and stopping network
 * clients is requested through events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Classes;
using DG.Tweening;
using Handlers;
using Misc;
using Misc.Extensions;
using Misc.UiUtils;
using Networking;
using Networking.Api;
using Networking.Api.Common;
using Networking.Api.Models;
using Networking.Api.Services;
using Networking.Clients;
using Networking.Commands;
using Networking.Responses;
using Networking.Responses.Tournaments;
using UI;
using UI.Bootstrap;
using UI.Data;
using UI.Views;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;
using TournamentStatus = Networking.Api.Common.TournamentStatus;
using UserData = Networking.Api.Models.UserData;
using TournamentUserScore = Networking.Api.Models.TournamentUserScore;
using TournamentTourResult = Networking.Api.Models.TournamentTourResult;
using ParticipantTourResult = UI.Data.ParticipantTourResult;

namespace MainMenuLevel
{
    /// <summary>
    /// Owns the whole UI model set and the menu-side network polling. It is constructed with its
    /// services and then needs Initialize before any member that reads _models, since the models do
    /// not exist until then.
    /// </summary>
    public class UICohesive
    {
        /// <summary>
        /// Holds one reference to each UI model. Because it is a struct, copies share the same
        /// model objects, so passing it by value to SubscribeToModels still wires the live models.
        /// </summary>
        private struct UiModels
        {
            public TopBarModel TopBar;
            public CreateGameModel CreateGame;
            public NewsModel News;
            public InfoModel Info;
            public ProfileModel Profile;
            public SettingsModel Settings;
            public SettingsModel DefaultSettings;
            
            public SystemSelectionModel TourSystemSelection;
            public TournamentSelectionModel TourSelection;
            public SwissTournamentModelWrapper TourSwiss;
            public CircularTournamentModel TourCircular;
            public KnockoutTournamentModel TourKnockout;

            public QuickGameModel QuickGame;
            public GameConfigurationModel GameConfiguration;

            public UtilitiesModel Utilities;

            /// <summary>
            /// Returns all 15 models in a fixed order for MenuBootstrap.Load. A model added to the
            /// struct reaches the bootstrap only if it is also listed here.
            /// </summary>
            public List<IModel> ToList()
            {
                return new List<IModel>()
                {
                    TopBar,
                    CreateGame,
                    News,
                    Info,
                    Profile,
                    Settings,
                    DefaultSettings,
                    TourSystemSelection,
                    TourSelection,
                    TourSwiss,
                    TourCircular,
                    TourKnockout,
                    QuickGame,
                    GameConfiguration,
                    Utilities
                };
            }
        }
        
        /// <summary>
        /// These events ask an outside owner to start or stop network clients. This class never
        /// creates clients itself and only learns of them through InitTournamentClient and
        /// InitMatchmakingClient. A cold start passes the tournament id.
        /// </summary>
        public event Action<string> TournamentClientColdStartNeeded;
        public event Action TournamentClientStopNeeded;
        /// <summary>
        /// Raised with the room GUID once the three-second countdown in OnServerWantsToLoadRoom
        /// ends.
        /// </summary>
        public event Action<string> TournamentServerWantsToStartRoom;
        public event Action TournamentClientHotStartNeeded;
        /// <summary>
        /// Raised with the main and additional time when a quick game is requested but no
        /// matchmaking client is attached yet.
        /// </summary>
        public event Action<int, int> MatchmakingClientStartNeeded;
        public event Action MatchmakingClientStopNeeded;
        
        /// <summary>
        /// Reads the Utilities model, so it is valid only after Initialize has created the models.
        /// The header poller stops itself once this turns false.
        /// </summary>
        public bool IsOnline => (bool)_models.Utilities.IsOnline;
        /// <summary>
        /// True only when the tournament network is initialised and its service also reports a
        /// connection.
        /// </summary>
        public bool IsClientStarted => _networkManager.IsTournamentNetworkInited && _networkManager.TournamentNetworkService.IsConnected;
        
        /// <summary>
        /// Lets the first successful header round reopen the lobby of a tournament the session is
        /// already in. The flag stays true through failed rounds, so the reopen waits for a round
        /// without errors.
        /// </summary>
        private bool _isFirstHeaderUpdaterIteration = true;
        
        private MenuBootstrap _bootstrap;
        
        private AuthService _authService;
        private UserService _userService;
        private TournamentsService _tournamentsService;
        private Interfaces.ICoroutineRunner _coroutineRunner;
        
        private NetworkManager _networkManager;
        
        private MatchmakingClient _matchmakingClient;
        private TournamentClient _tournamentClient;
        
        private UiModels _models;
    
        private Coroutine _tournamentUpdaterCoroutine;
        /// <summary>
        /// Handles of the running pollers. StopLobbyUpdaterCoroutine and StopHeaderUpdaterCoroutine
        /// stop and null them, and a non-null _tournamentUpdaterCoroutine blocks opening another
        /// lobby.
        /// </summary>
        private Coroutine _tournamentValravioLobbyUpdaterCoroutine;
        private Coroutine _tournamentHeadersUpdaterCoroutine;

        /// <summary>
        /// Shared by the header poller and both lobby pollers. Each failed round adds one and each
        /// successful round resets it to 0. Reaching Consts.API_ERRORS_COUNT_BEFORE_CLOSE stops the
        /// failing poller and switches to offline.
        /// </summary>
        private int _apiHeadersParseErrorCounter;
        
        /// <summary>
        /// Only stores the dependencies; no model exists until Initialize runs.
        /// </summary>
        public UICohesive(MenuBootstrap bootstrap, Interfaces.ICoroutineRunner coroutineRunner,
            AuthService authService, UserService userService,
            TournamentsService tournamentsService, NetworkManager networkManager)
        {
            _bootstrap = bootstrap;
            
            _coroutineRunner = coroutineRunner;
            
            _authService = authService;
            _userService = userService;
            _tournamentsService = tournamentsService;
            
            _networkManager = networkManager;
        }

        public void Initialize(bool isOnline)
        {
            // The models must exist before IsOnline is set and before their events are wired,
            // because both steps dereference _models fields.
            CreateAllModels();
            _models.Utilities.IsOnline.Value = isOnline;
            SubscribeToModels(_models);
            
            // The bootstrap gets the models only after their handlers are attached and the online
            // flag is set.
            _bootstrap.Load(_models.ToList());
            
            // Offline mode starts no polling at all, so tournament cards, counts and lobbies stay
            // empty.
            if (!isOnline)
            {
                return;
            }
            _tournamentHeadersUpdaterCoroutine = _coroutineRunner.StartCoroutine(UpdateTournamentsHeadersCoroutine());
        }

        public void ShowTournamentConnectingFailPopUp()
        {
            // A one-button error popup. The button's callback captures this model, so it closes
            // exactly this popup.
            PopUpModel errorConnectionModel = new PopUpModel()
            {
                Title = "Ошибка подключения",
                Message = "Не удалось подключиться к турнирному серверу. Пожалуйста, попробуйте еще раз позже"
            };
            errorConnectionModel.ButtonsModels = new List<ButtonsModel> { new ButtonsModel(() => { ClosePopUp(errorConnectionModel); }, ButtonType.Accent, "Хорошо") };
            ShowPopUp(errorConnectionModel);
        }
        
        public void ShowMatchmakingConnectingFailPopUp()
        {
            
        }
        
        /// <summary>
        /// Both popup calls go through the Utilities model, so Initialize must have run first.
        /// </summary>
        public void ShowPopUp(PopUpModel popUp)
        {
            _models.Utilities.ShowPopUp(popUp);
        }
        
        public void ClosePopUp(PopUpModel popUp)
        {
            _models.Utilities.ClosePopUp(popUp);
        }

        /// <summary>
        /// Public entry to the same path as the fast-game button. It includes the online check and
        /// the start request that is raised when no matchmaking client is attached.
        /// </summary>
        public void ManualStartFastGameSearch(int mainTime, int additionalTime)
        {
            OnFastGameClick(mainTime, additionalTime);
        }
        
        /// <summary>
        /// Card events are wired per header model. The same subscribe and unsubscribe handlers also
        /// serve the lobby's buttons.
        /// </summary>
        private void SubscribeToTournamentCardEvents(TournamentHeaderModel header)
        {
            header.OnTournamentEntry += OnTournamentCardPressed;
            header.OnSubscribeClick += OnTournamentSubscribeButtonPressed;
            header.OnUnsubscribeClick += OnTournamentUnsubscribeButtonPressed;
        }

        /// <summary>
        /// Called when a header leaves the list, so the removed model no longer calls into this
        /// class.
        /// </summary>
        private void UnsubscribeFromTournamentCardEvents(TournamentHeaderModel header)
        {
            header.OnTournamentEntry -= OnTournamentCardPressed;
            header.OnSubscribeClick -= OnTournamentSubscribeButtonPressed;
            header.OnUnsubscribeClick -= OnTournamentUnsubscribeButtonPressed;
        }

        /// <summary>
        /// Both the back button and a view change close the lobby through CloseTournamentLobby.
        /// </summary>
        private void SubscribeToTournamentLobbyEvents(SwissTournamentLobby lobby)
        {
            lobby.OnBackButtonClick += OnTournamentLobbyExitButtonPressed;
            lobby.OnChangeView += OnTournamentLobbyExitByChangeView;
            lobby.OnSubscribeClick += OnTournamentSubscribeButtonPressed;
            lobby.OnUnsubscribeClick += OnTournamentUnsubscribeButtonPressed;
        }

        private void UnsubscribeFromTournamentLobbyEvents(SwissTournamentLobby lobby)
        {
            lobby.OnBackButtonClick -= OnTournamentLobbyExitButtonPressed;
            lobby.OnChangeView -= OnTournamentLobbyExitByChangeView;
            lobby.OnSubscribeClick -= OnTournamentSubscribeButtonPressed;
            lobby.OnUnsubscribeClick -= OnTournamentUnsubscribeButtonPressed;
        }
        
        /// <summary>
        /// Fires one all-tournaments request per period without waiting for its reply;
        /// ParseActiveTournamentsEnquiry handles the reply. The loop ends on its own once the UI
        /// goes offline, or when StopHeaderUpdaterCoroutine stops it from outside.
        /// </summary>
        private IEnumerator UpdateTournamentsHeadersCoroutine()
        {
            while (true)
            {
                if (!IsOnline)
                {
                    yield break;
                }

                _tournamentsService.GetAllTournamentsDataAsync(ParseActiveTournamentsEnquiry);
                
                yield return new WaitForSeconds(Consts.API_UPDATE_TOURNAMENTS_HEADERS_PERIOD);
            }
        }

        /// <summary>
        /// Turns one all-tournaments reply into the Swiss header cards. It filters the list to open
        /// Swiss tournaments and removes cards that are no longer listed. It then requests each
        /// tournament's data and tours, and applies them only when every reply of the round has
        /// arrived without error.
        /// </summary>
        private void ParseActiveTournamentsEnquiry(Result<TournamentHeadersChunk, TournamentsService.GetAllTournamentsErrorReason> result)
        {
            // Match runs exactly one branch, and only the success branch sets headersChunk. The
            // IsError check below keeps a failed reply from reaching the null chunk.
            TournamentHeadersChunk headersChunk = null;
            
            result.Match(
                (headers) =>
                {
                    headersChunk = headers;
                },
                (error) =>
                {
                    _apiHeadersParseErrorCounter++;
                    
                    ValravioLogger.LogWarning(1, "During the AllTournamentsHeaders receiving an error occurred!");

                    // Example: if the threshold were 3, the third failing round in a row would
                    // stop this poller and switch to offline. Failed lobby rounds count toward the
                    // same total.
                    if (_apiHeadersParseErrorCounter >= Consts.API_ERRORS_COUNT_BEFORE_CLOSE)
                    {
                        StopHeaderUpdaterCoroutine();
                        
                        ValravioLogger.LogWarning(1, "There are too many API errors! Switch to offline mode");
                        SwitchToOffline();
                    }
                }
                );

            if (result.IsError)
            {
                return;
            }
            // A good list reply resets the shared counter, even before this round's per-tournament
            // requests have succeeded.
            _apiHeadersParseErrorCounter = 0;
            
            var aHeaders = headersChunk.Chunk;
            
            var mHeaders = _models.TourSelection.TournamentHeaderModels;

            //Установить количество Швейцарских турниров
            aHeaders = aHeaders.Where(
                th => 
                    th.Status == TournamentStatus.WaitingForPlayers || 
                    th.Status == TournamentStatus.Started)
                .Where(
                    th => th.System == Networking.Api.Common.TournamentSystem.Swiss
                ).ToList();
            
            // The count shown on the system selection screen is the number of tournaments left
            // after the filter above. Only Swiss tournaments that are waiting for players or
            // already started remain.
            _models.TourSystemSelection.NumberSwissTournaments.Value = aHeaders.Count;
            
            //Remove deleted tournaments for user from ui
            foreach (var mH in mHeaders.Where(mH => !aHeaders.Any(aH => aH.Id == mH.Id)).ToList())
            {
                // The ToList on the query makes a separate snapshot, so this loop can remove
                // entries from mHeaders while it iterates.
                mHeaders.Remove(mH);
                UnsubscribeFromTournamentCardEvents(mH);
            }
            
            // Computed after the removals, so these ids are exactly the open Swiss tournaments
            // that have no card yet. They get a new card in IterationEnd; every other tournament
            // updates its existing card.
            var newTournamentsIds = aHeaders
                .Where(aH => !mHeaders.Any(mH => mH.Id == aH.Id))
                .Select(aH => aH.Id)
                .ToList();
            
            // A struct local that every callback below and Awaiter capture. The closures share the
            // one variable rather than separate copies, so all replies land in the same
            // accumulator.
            TournamentsHeaderEnquiryData accumulator = new TournamentsHeaderEnquiryData(tournamentsCount: aHeaders.Count);
            
            foreach (var tournament in aHeaders)
            {
                // The tours reply is stored under this copied id, so PassedTours can later be
                // looked up per tournament.
                var cachedId = tournament.Id;
                // Two requests per tournament, one for data and one for tours. Each reply adds
                // either one result or one error to the accumulator.
                _tournamentsService.GetTournamentDataAsync(tournament.Id, 
                    result =>
                {
                    result.Match(
                        (t) =>
                        {
                            accumulator.TournamentsData.Add(t);
                        },
                        (a) =>
                        {
                            accumulator.ErrorsCount++;
                        }
                    );
                });
                
                _tournamentsService.GetTournamentToursAsync(tournament.Id, 
                    result =>
                    {
                        result.Match(
                            (t) =>
                            {
                                accumulator.Tours[cachedId] = t;
                            },
                            (_) =>
                            {
                                accumulator.ErrorsCount++;
                            }
                        );
                    });
            }
            
            // Awaiter checks once per frame until all of the round's replies are in, then applies
            // them once.
            _coroutineRunner.StartCoroutine(Awaiter());

            IEnumerator Awaiter()
            {
                while (true)
                {
                    // Each tournament yields exactly two replies, so the round is complete when
                    // results plus errors reach twice the count. Example: 3 tournaments where one
                    // tours request fails give 3 data + 2 tours + 1 error = 6, which equals 3 * 2.
                    // With no open tournaments, 0 equals 0 and the round ends on the first frame.
                    if (accumulator.TournamentsData.Count + accumulator.Tours.Count + accumulator.ErrorsCount ==
                        accumulator.TournamentsCount * 2)
                    {
                        IterationEnd();
                        yield break;
                    }
                    
                    yield return null;
                }
            }
            
            void IterationEnd()
            {
                // A single failed request discards the whole round: no card is created or updated,
                // and the shared counter grows toward the offline switch.
                if (accumulator.ErrorsCount > 0)
                {
                    ValravioLogger.LogWarning(
                        1,
                        $"The parsed headers data contains errors ({accumulator.ErrorsCount})!");
                    
                    _apiHeadersParseErrorCounter++;

                    if (_apiHeadersParseErrorCounter >= Consts.API_ERRORS_COUNT_BEFORE_CLOSE)
                    {
                        StopHeaderUpdaterCoroutine();
                        
                        ValravioLogger.LogWarning(1, "There are too many API errors! Switch to offline mode");
                        SwitchToOffline();
                    }

                    return;
                }
                
                _apiHeadersParseErrorCounter = 0;

                // Replies can arrive in any order, so each tournament's card is found by id rather
                // than by position.
                foreach (var tData in accumulator.TournamentsData)
                {
                    if (newTournamentsIds.Contains(tData.Id))
                    {
                        // A new card always starts as Guest. The next round takes the update
                        // branch below and marks the card SignedOn if SessionContext.OwnerID is
                        // among the participants.
                        var header = new TournamentHeaderModel()
                        {
                            Id = tData.Id,
                            Title = tData.Name,
                            TotalTours = tData.ToursCount,
                            PassedTours = new Observable<int>(),
                            Participants = tData.Participants.Count,
                            MainTime = tData.MainTime,
                            AdditionalTime = tData.AdditionalTime,
                            StartDate = tData.StartDate.ToLocalTime(),
                            ParticipantStatus = new() { Value = ParticipantStatus.Guest },
                            TimeBeforeGamesStart = tData.WaitForPlayersTime,
                        };

                        SubscribeToTournamentCardEvents(header);
                        
                        mHeaders.Add(header);
                    }
                    else
                    {
                        // An existing card gets its participant count and the owner's sign-on
                        // status refreshed from the participant list each round.
                        var header = mHeaders.First(mH => mH.Id == tData.Id);
                        header.Participants.Value = tData.Participants.Count;

                        var ownerId = SessionContext.OwnerID;

                        if (tData.Participants.Any(ud => ud.Id == ownerId))
                        {
                            header.ParticipantStatus.Value = ParticipantStatus.SignedOn;
                        }
                        else
                        {
                            header.ParticipantStatus.Value = ParticipantStatus.Guest;
                        }
                    }

                    // An error-free round has a tours entry for every tournament, so this lookup
                    // succeeds. The passed-tours value is the number of tours returned.
                    mHeaders.First(mH => mH.Id == tData.Id).PassedTours.Value = accumulator.Tours[tData.Id].Count;
                }

                // Runs once, on the first error-free round, so the cards exist before a tournament
                // the session is already in is reopened.
                if (_isFirstHeaderUpdaterIteration)
                {
                    _isFirstHeaderUpdaterIteration = false;
                    
                    // OnTournamentCardPressed looks the card up with First, so
                    // SessionContext.TournamentID must belong to one of the open Swiss cards, or
                    // the call throws.
                    if (SessionContext.IsInTournament)
                    {
                        OnTournamentCardPressed(SessionContext.TournamentID);
                    }
                }
            }
        }

        /// <summary>
        /// Polls one tournament's data, tours and scores each period for the lobby of a player who
        /// is not yet playing. It hands over to ValravioLobbyUpdaterCoroutine once the player is in the
        /// tournament or the tournament starts with the player signed on.
        /// </summary>
        private  IEnumerator TournamentLobbyInfoUpdaterCoroutine(string tournamentId)
        {
            // The lobby model is read once when the coroutine starts. A lobby assigned later is
            // not picked up by this run.
            var mLobby = _models.TourSwiss.SwissTournamentLobby.Value;
            
            // True between rounds; Awaiter clears it while it waits and sets it again when it
            // finishes.
            var isAwaiterCoroutineFinished = true;
            
            // The three callbacks fill it through the captured variable; each round starts it
            // afresh, so a round is complete only with its own replies.
            TournamentsLobbyEnquiryData accumulator = new TournamentsLobbyEnquiryData();
            
            while (true)
            {
                accumulator = new TournamentsLobbyEnquiryData();
                
                while (true)
                {
                    // Three requests per round, for data, tours and scores. Each reply fills its
                    // own accumulator field or adds an error.
                    _tournamentsService.GetTournamentDataAsync(tournamentId,
                        result =>
                        {
                            result.Match(
                                (t) =>
                                {
                                    accumulator.Data = t;
                                },
                                (a) =>
                                {
                                    accumulator.ErrorsCount++;
                                }
                            );
                        });
                    
                    _tournamentsService.GetTournamentToursAsync(tournamentId, 
                        result =>
                        {
                            result.Match(
                                (t) =>
                                {
                                    accumulator.Tours = t;
                                },
                                (a) =>
                                {
                                    accumulator.ErrorsCount++;
                                }
                            );
                        });
                    
                    _tournamentsService.GetTournamentScoresAsync(tournamentId, 
                        result =>
                        {
                            result.Match(
                                (t) =>
                                {
                                    accumulator.Scores = t;
                                },
                                (a) =>
                                {
                                    accumulator.ErrorsCount++;
                                }
                            );
                        });

                    if (isAwaiterCoroutineFinished)
                    {
                        break;
                    }
                    
                    ValravioLogger.LogWarning(
                        1,
                        $"The lobby data waiting coroutine was not completed until the next one was started. The start of a new one has been canceled");
                }

                // Yielding the started Awaiter suspends this loop until the round is applied, and
                // the period wait comes after that. The period is therefore measured from the end
                // of each round.
                yield return _coroutineRunner.StartCoroutine(Awaiter());

                yield return new WaitForSeconds(Consts.API_UPDATE_TOURNAMENT_LOBBY_PERIOD);
            }

            IEnumerator Awaiter()
            {
                isAwaiterCoroutineFinished = false;
                
                while (true)
                {
                    // The round ends on the first error without waiting for the other replies, or
                    // once all three fields are set. An empty list counts as received; only null
                    // counts as missing.
                    if (accumulator.ErrorsCount > 0 || (accumulator.Data != null && accumulator.Tours != null && accumulator.Scores != null))
                    {
                        IterationEnd();
                        break;
                    }
                    
                    yield return null;
                }
                
                isAwaiterCoroutineFinished = true;
            }
            
            void IterationEnd()
            {
                if (accumulator.ErrorsCount > 0)
                {
                    ValravioLogger.LogWarning(
                        1,
                        $"The parsed lobby data contains errors ({accumulator.ErrorsCount})!");

                    _apiHeadersParseErrorCounter++;

                    // Only the lobby pollers stop here; the header poller keeps running until its
                    // own rounds fail or it sees the offline flag.
                    if (_apiHeadersParseErrorCounter >= Consts.API_ERRORS_COUNT_BEFORE_CLOSE)
                    {
                        StopLobbyUpdaterCoroutine();
                        
                        ValravioLogger.LogWarning(1, "There are too many API errors! Switch to offline mode");
                        SwitchToOffline();
                    }

                    return;
                }
                
                // The break length is refreshed from the tournament data each round, so
                // OnTourFinished can start the break timer with it.
                SessionContext.BreakTime = accumulator.Data.BreakDuration;
                
                _apiHeadersParseErrorCounter = 0;
                
                // Rows are rebuilt from scratch each round, in participant list order, with
                // tie-break 0.
                var participants = new List<ParticipantModel>();

                foreach (var ud in accumulator.Data.Participants)
                {
                    participants.Add(new ParticipantModel()
                    {
                        UID = ud.Id,
                        Nickname = ud.UserName,
                        Rating = ud.Rating,
                        TieBreak = 0,
                    });
                }

                // Each tour appends exactly one entry to every participant: the converted result
                // for those listed in the tour, and InGame for everyone else. Example: in two
                // tours where A played both and B only the first, A gets [r1, r2] and B gets [r1,
                // InGame].
                foreach (var tourData in accumulator.Tours)
                {
                    var listWhoPlayed = new List<ParticipantModel>();
                    
                    for (int i = 0; i < tourData.Results.Count; i++)
                    {
                        var userTourResult = tourData.Results[i];

                        // First throws if a tour result names a user who is missing from the
                        // participant list.
                        var p = participants.First(p => p.UID == userTourResult.UserId);
                            
                        listWhoPlayed.Add(p);
                        
                        p.ParticipantTourResults.Add(
                            Converter.ConvertLegacy(userTourResult.Result));
                    }

                    foreach (var participant in participants.Except(listWhoPlayed))
                    {
                        participant.ParticipantTourResults.Add(ParticipantTourResult.InGame);
                    }
                }

                // Scores set Points by user id. A participant without a score entry keeps the
                // default points of a new row.
                foreach (var userScores in accumulator.Scores)
                {
                    participants.First(p => p.UID == userScores.UserId).Points = userScores.Score;
                }
                
                // The current tour equals the number of tours returned.
                mLobby.CurrentTour.Value = accumulator.Tours.Count;

                // Clearing and re-adding replaces the contents in place, so anything bound to
                // mLobby.Participants keeps the same list instance.
                mLobby.Participants.Clear();

                foreach (var participant in participants)
                {
                    mLobby.Participants.Add(participant);
                }

                _models.Utilities.UpdateDataSwissTable();
                
                // If the session is already inside the tournament, a hot start is requested and
                // polling hands over to ValravioLobbyUpdaterCoroutine. The tournament view then
                // opens.
                if (SessionContext.IsInTournament)
                {
                    TournamentClientHotStartNeeded?.Invoke();
                    
                    // Stopping first nulls _tournamentUpdaterCoroutine, so from here on the
                    // handles track only the Valravio poller.
                    StopLobbyUpdaterCoroutine();
                    _tournamentValravioLobbyUpdaterCoroutine = _coroutineRunner.StartCoroutine(ValravioLobbyUpdaterCoroutine(tournamentId));
                    
                    _models.Utilities.OpenTournament();
                    
                    // A recorded tour end means a break is in progress. OnTourFinished with null
                    // then starts the break using only the time still left.
                    if (SessionContext.EndTourTime.HasValue)
                    {
                        OnTourFinished(null);
                    }
                }
                else
                {
                    // A cold start happens only when the tournament has started and this card is
                    // SignedOn. The session times are copied from the lobby before the client
                    // start is requested.
                    if (accumulator.Data.Status == TournamentStatus.Started && 
                        mLobby.TournamentHeaderModel.ParticipantStatus.Value == ParticipantStatus.SignedOn)
                    {
                        StopLobbyUpdaterCoroutine();
                        
                        SessionContext.MainTime = mLobby.MainTime;
                        SessionContext.AdditionalTime = mLobby.AdditionalTime;
                        SessionContext.IsInfinityMode = false;
                        _tournamentValravioLobbyUpdaterCoroutine = _coroutineRunner.StartCoroutine(ValravioLobbyUpdaterCoroutine(tournamentId));

                        TournamentClientColdStartNeeded?.Invoke(tournamentId);
                    }
                    else if (accumulator.Data.Status == TournamentStatus.Finished)
                    {
                        StopLobbyUpdaterCoroutine();
                        
                        ShowTournamentFinishScreen(tournamentId);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the lobby table of a tournament the player is in up to date. It uses the same
        /// three-request rounds and table rebuild as TournamentLobbyInfoUpdaterCoroutine, but has
        /// no handover, no break-time update and no status checks. It runs until
        /// StopLobbyUpdaterCoroutine stops it.
        /// </summary>
        private IEnumerator ValravioLobbyUpdaterCoroutine(string tournamentId)
        {
            var mLobby = _models.TourSwiss.SwissTournamentLobby.Value;
            
            var isAwaiterCoroutineFinished = true;
            
            TournamentsLobbyEnquiryData accumulator = new TournamentsLobbyEnquiryData();
            
            while (true)
            {
                accumulator = new TournamentsLobbyEnquiryData();
                
                while (true)
                {
                    _tournamentsService.GetTournamentDataAsync(tournamentId,
                        result =>
                        {
                            result.Match(
                                (t) =>
                                {
                                    accumulator.Data = t;
                                },
                                (a) =>
                                {
                                    accumulator.ErrorsCount++;
                                }
                            );
                        });
                    
                    _tournamentsService.GetTournamentToursAsync(tournamentId, 
                        result =>
                        {
                            result.Match(
                                (t) =>
                                {
                                    accumulator.Tours = t;
                                },
                                (a) =>
                                {
                                    accumulator.ErrorsCount++;
                                }
                            );
                        });
                    
                    _tournamentsService.GetTournamentScoresAsync(tournamentId, 
                        result =>
                        {
                            result.Match(
                                (t) =>
                                {
                                    accumulator.Scores = t;
                                },
                                (a) =>
                                {
                                    accumulator.ErrorsCount++;
                                }
                            );
                        });

                    if (isAwaiterCoroutineFinished)
                    {
                        break;
                    }
                    
                    ValravioLogger.LogWarning(
                        1,
                        $"The lobby data waiting coroutine was not completed until the next one was started. The start of a new one has been canceled");
                }

                // As in the lobby info poller, the wait on Awaiter keeps rounds from overlapping,
                // and the period counts from the end of each round.
                yield return _coroutineRunner.StartCoroutine(Awaiter());

                yield return new WaitForSeconds(Consts.API_UPDATE_TOURNAMENT_LOBBY_PERIOD);
            }

            IEnumerator Awaiter()
            {
                isAwaiterCoroutineFinished = false;
                
                while (true)
                {
                    if (accumulator.ErrorsCount > 0 || (accumulator.Data != null && accumulator.Tours != null && accumulator.Scores != null))
                    {
                        IterationEnd();
                        break;
                    }
                    
                    yield return null;
                }
                
                isAwaiterCoroutineFinished = true;
            }

            void IterationEnd()
            {
                if (accumulator.ErrorsCount > 0)
                {
                    ValravioLogger.LogWarning(
                        1,
                        $"The parsed lobby data contains errors ({accumulator.ErrorsCount})!");

                    // Failures here feed the same counter as the header poller and the lobby info
                    // poller.
                    _apiHeadersParseErrorCounter++;

                    if (_apiHeadersParseErrorCounter >= Consts.API_ERRORS_COUNT_BEFORE_CLOSE)
                    {
                        StopLobbyUpdaterCoroutine();
                        
                        ValravioLogger.LogWarning(1, "There are too many API errors! Switch to offline mode");
                        SwitchToOffline();
                    }

                    return;
                }
                
                _apiHeadersParseErrorCounter = 0;
                
                var participants = new List<ParticipantModel>();

                foreach (var ud in accumulator.Data.Participants)
                {
                    participants.Add(new ParticipantModel()
                    {
                        UID = ud.Id,
                        Nickname = ud.UserName,
                        Rating = ud.Rating,
                        TieBreak = 0,
                    });
                }

                // Same tour-result rule as the lobby info poller: one entry per tour for each
                // participant, and InGame for anyone missing from that tour.
                foreach (var tourData in accumulator.Tours)
                {
                    var listWhoPlayed = new List<ParticipantModel>();
                    
                    foreach (var userTourResult in tourData.Results)
                    {
                        var p = participants.First(p => p.UID == userTourResult.UserId);
                            
                        listWhoPlayed.Add(p);
                        
                        p.ParticipantTourResults.Add(
                            Converter.ConvertLegacy(userTourResult.Result));
                    }

                    foreach (var participant in participants.Except(listWhoPlayed))
                    {
                        participant.ParticipantTourResults.Add(ParticipantTourResult.InGame);
                    }
                }

                foreach (var userScores in accumulator.Scores)
                {
                    participants.First(p => p.UID == userScores.UserId).Points = userScores.Score;
                }
                
                mLobby.CurrentTour.Value = accumulator.Tours.Count;

                mLobby.Participants.Clear();

                foreach (var participant in participants)
                {
                    mLobby.Participants.Add(participant);
                }

                _models.Utilities.UpdateDataSwissTable();
            }
        }

        /// <summary>
        /// Stops both lobby pollers and nulls their handles. Nulling _tournamentUpdaterCoroutine is
        /// what allows OnTournamentCardPressed to start a new poller.
        /// </summary>
        private void StopLobbyUpdaterCoroutine()
        {
            if (_tournamentUpdaterCoroutine != null)
            {
                _coroutineRunner.StopCoroutine(_tournamentUpdaterCoroutine);
                _tournamentUpdaterCoroutine = null;
            }

            if (_tournamentValravioLobbyUpdaterCoroutine != null)
            {
                _coroutineRunner.StopCoroutine(_tournamentValravioLobbyUpdaterCoroutine);
                _tournamentValravioLobbyUpdaterCoroutine = null;
            }
        }

        /// <summary>
        /// Stopping the header poller leaves the existing cards as they were.
        /// </summary>
        private void StopHeaderUpdaterCoroutine()
        {
            if (_tournamentHeadersUpdaterCoroutine != null)
            {
                _coroutineRunner.StopCoroutine(_tournamentHeadersUpdaterCoroutine);
                _tournamentHeadersUpdaterCoroutine = null;
            }
        }

        /// <summary>
        /// Leaving is refused while the session is in a tournament, so the Valravio poller keeps
        /// running. Otherwise the lobby's event handlers are removed and its poller is stopped.
        /// </summary>
        private void CloseTournamentLobby()
        {
            if (SessionContext.IsInTournament)
            {
                ValravioLogger.LogWarning(1, "Attempt to exit the lobby of an active tournament");
                return;
            }
            
            var mLobby = _models.TourSwiss.SwissTournamentLobby.Value;
            
            UnsubscribeFromTournamentLobbyEvents(mLobby);
            
            StopLobbyUpdaterCoroutine();
        }
        
        /// <summary>
        /// Only flips the flag. The header poller sees it on its next loop and ends, and
        /// OnFastGameClick ignores clicks from then on.
        /// </summary>
        public void SwitchToOffline()
        {
            _models.Utilities.IsOnline.Value = false;
        }
        
        /// <summary>
        /// Fills the top bar's profile with the user's name and rating.
        /// </summary>
        public void SetupUserData(UserData data)
        {
            _models.TopBar.ProfileModel.Nickname.Value = data.UserName;
            _models.TopBar.ProfileModel.Rating.Value = data.Rating;
        }
        
        /// <summary>
        /// Attaching the client lets OnFastGameClick send commands directly instead of requesting a
        /// client start.
        /// </summary>
        public void InitMatchmakingClient(MatchmakingClient client)
        {
            _matchmakingClient = client;
            _matchmakingClient.SubscribeToResponse<EnteredQuickGameQueueResponse>(OnQuickGameQueueEntered);
        }

        /// <summary>
        /// A mismatched client is only logged. The stored client is the one that gets unsubscribed
        /// and cleared.
        /// </summary>
        public void DeinitMatchmakingClient(MatchmakingClient client)
        {
            if (_matchmakingClient != client)
            {
                ValravioLogger.LogWarning(0, "В DeInit ссылки на matchmaking клиент были разными");
            }
            _matchmakingClient?.UnsubscribeFromResponse<EnteredQuickGameQueueResponse>(OnQuickGameQueueEntered);
            _matchmakingClient = null;
        }

        /// <summary>
        /// Four tournament responses drive the lobby: tournament end, room start, tour end and tour
        /// start.
        /// </summary>
        public void InitTournamentClient(TournamentClient client)
        {
            _tournamentClient = client;
            _tournamentClient.SubscribeToResponse<TournamentFinishedResponse>(OnTournamentFinished);
            _tournamentClient.SubscribeToResponse<ServerWantToStartRoomResponse>(OnServerWantsToLoadRoom);
            _tournamentClient.SubscribeToResponse<TourFinishedResponse>(OnTourFinished);
            _tournamentClient.SubscribeToResponse<TourStartedResponse>(OnTourStarted);
        }

        /// <summary>
        /// As with matchmaking, a mismatch is only logged, and the stored client's four handlers
        /// are the ones removed.
        /// </summary>
        public void DeinitTournamentClient(TournamentClient client)
        {
            if (_tournamentClient != client)
            {
                ValravioLogger.LogWarning(0, "В DeInit ссылки на турнирный клиент были разными");
            }
            _tournamentClient?.UnsubscribeFromResponse<TournamentFinishedResponse>(OnTournamentFinished);
            _tournamentClient?.UnsubscribeFromResponse<ServerWantToStartRoomResponse>(OnServerWantsToLoadRoom);
            _tournamentClient?.UnsubscribeFromResponse<TourFinishedResponse>(OnTourFinished);
            _tournamentClient?.UnsubscribeFromResponse<TourStartedResponse>(OnTourStarted);
            _tournamentClient = null;
        }
        
        

        /// <summary>
        /// Wires each model event to its handler in this class.
        /// </summary>
        private void SubscribeToModels(UiModels models)
        {
            models.TopBar.OnTelegramClick += OnTelegramClick;
            models.TopBar.OnVkClick += OnVkClick;
            models.TopBar.OnMinimizeClick += OnMinimizeClick;
            models.TopBar.OnCloseClick += OnCloseClick;

            models.CreateGame.OnFastGameClick += OnFastGameClick;
            // Cancel only raises MatchmakingClientStopNeeded; the event's listener does the actual
            // stopping.
            models.QuickGame.OnCancelClick += () => MatchmakingClientStopNeeded?.Invoke();

            _models.GameConfiguration.OnSinglePlayerClick += OnCreateLocalGameButtonPressed;

            _models.Settings.OnChangeSettings += OnSaveSettingsButtonPressed;
            _models.Settings.OnResetSettingsToDefault += OnDefaultSettingsButtonPressed;

            _models.Info.OnSendLogClick += OnSendLogButtonPressed;
            // Reacts to changes of the Info.Message value rather than to a button press.
            _models.Info.Message.ValueChanged += OnMessageToDevelopersSent;
        }

        private void UnsubscribeFromModels()
        {
        }

        /// <summary>
        /// Общий метод для попытки отправки логов
        /// </summary>
        private void OnSendLogButtonPressed()
        {
            // The waiting popup closes on both success and failure of the send, and no result
            // popup follows.
            var popup = new PopUpModel()
            {
                Title = "Отправка логов",
                Message = "Идет процесс отправки логов. Пожалуйста, подождите"
            };
            _models.Utilities.ShowPopUp(popup);
    
            // The sender is created with a timeout of 3 seconds.
            var logSender = new LogsSender(timeoutSeconds: 3f);
            logSender.LogSent += () => 
            {
                _models.Utilities.ClosePopUp(popup);
            };
            logSender.LogSendingError += () => 
            {
                _models.Utilities.ClosePopUp(popup);
            }; 
            logSender.SendLog();
        }

        /// <summary>
        /// The message goes into the log file, which is then sent to the log receiver as Send log
        /// does.
        /// </summary>
        private void OnMessageToDevelopersSent(string message, string previous)
        {
            ValravioLogger.Log(0, "Сообщение разработчикам: " + message);
            OnSendLogButtonPressed();
        }

        /// <summary>
        /// Creates every model with its starting values. Some observables are created here because
        /// handlers and views set their Value later.
        /// </summary>
        private void CreateAllModels()
        {
            _models.TopBar = new TopBarModel();
            // The profile observables start empty until SetupUserData fills in the name and
            // rating.
            _models.TopBar.ProfileModel = new ProfileModel()
            {
                Avatar = new Observable<Sprite>(),
                Nickname = new Observable<string>(),
                Rating = new Observable<int?>(),
                NumberNotificationMessages = new Observable<int?>()
            };

            _models.CreateGame = new CreateGameModel();

            // News starts with a single placeholder preview entry and a single placeholder content
            // entry.
            _models.News = new NewsModel()
            {
                PreviewNewsModels = new ObservableList<Observable<PreviewNewsModel>>()
                {
                    new Observable<PreviewNewsModel>()
                    {
                        Value = new PreviewNewsModel()
                        {
                            NewsType = NewsType.Updates,
                            Title = "Обновление",
                            ExplanationTitle = "Не заполнено",
                            PreviewCover = null
                        }
                    }
                },
                NewsContentModel = new Observable<NewsContentModel>()
                {
                    Value = new NewsContentModel()
                    {
                        Cover = null,
                        Title = "Обновление",
                        ExplanationTitle = "Не заполнено",
                        Message = string.Empty
                    }
                }
            };

            _models.Info = new InfoModel() { Message = new Observable<string>() };
            
            _models.Profile = new ProfileModel();

            // Settings are built from the current SettingsProvider fields and marked as not
            // default. DefaultSettings is a separate model built from the defaults.
            _models.Settings = SettingsModelHelper.CreateSettingsModel(
                SettingsProvider.Fields,
                null);

            _models.Settings.IsDefault = false;
            
            _models.DefaultSettings = SettingsModelHelper.CreateDefaultSettingsModel();

            // All three counts start at 0. The header poller updates only the Swiss count.
            _models.TourSystemSelection = new SystemSelectionModel()
            {
                NumberSwissTournaments = 0,
                NumberCircularTournaments = 0,
                NumberKnockoutTournaments = 0
            };

            _models.TourSelection = new TournamentSelectionModel()
            {
                TournamentSystem = global::UI.Data.TournamentSystem.Swiss,
                TournamentHeaderModels = new ObservableList<global::UI.Views.TournamentHeaderModel>()
            };

            _models.TourSwiss = new global::UI.SwissTournamentModelWrapper();
            
            _models.TourCircular = new CircularTournamentModel();

            _models.TourKnockout = new KnockoutTournamentModel();
            
            _models.QuickGame = new QuickGameModel();

            _models.GameConfiguration = new GameConfigurationModel();

            // Starts online; Initialize then overwrites the flag with the value it is given.
            _models.Utilities = new UtilitiesModel()
            {
                IsOnline = true
            };
        }

        #region Relief
        
        /// <summary>
        /// Only logs the queue entry; OnFastGameClick has already opened the quick-game window
        /// before sending the command.
        /// </summary>
        private void OnQuickGameQueueEntered(EnteredQuickGameQueueResponse response)
        {
            Debug.Log("Вы встали в очередь");
        }

        /// <summary>
        /// Loads the final standings with two chained requests, data then scores, and hands the top
        /// three by points to the lobby.
        /// </summary>
        private void ShowTournamentFinishScreen(string tournamentId)
        {
            var mLobby = _models.TourSwiss.SwissTournamentLobby.Value;
            // The lobby model must already be set; the callbacks below write the podium into this
            // captured instance.
            if (mLobby == null) { throw new NullReferenceException(); }
            
            _tournamentsService.GetTournamentDataAsync(tournamentId, result =>
            {
                result.Match(
                    (tournamentData) =>
                {
                    _tournamentsService.GetTournamentScoresAsync(tournamentId, a => 
                        a.Match(
                            tournamentResults =>
                        {
                            var participants = new List<ParticipantModel>();

                            foreach (var ud in tournamentData.Participants)
                            {
                                participants.Add(new ParticipantModel()
                                {
                                    UID = ud.Id,
                                    Nickname = ud.UserName,
                                    Rating = ud.Rating,
                                });
                            }
                            
                            foreach (var mParticipant in participants)
                            {
                                // First throws if a participant has no score entry.
                                mParticipant.Points = tournamentResults.First(tR => tR.UserId == mParticipant.UID).Score;  
                                mParticipant.TieBreak = 0;
                                // The podium rows carry no tour results.
                                mParticipant.ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>();
                            }
                            
                            // Comparing rhs to lhs sorts by points in descending order. Example:
                            // points 3, 5, 1 become 5, 3, 1, and Take(3) keeps all three; with
                            // only two participants the podium has two rows.
                            participants.Sort((lhs, rhs) => rhs.Points.Value.CompareTo(lhs.Points.Value));

                            var top3 = participants.Take(3).ToList();
                            mLobby.FinishTournament(top3);
                            
                            // Closes the lobby once the podium is shown.
                            CloseTournamentLobby();
                        },
                            error =>
                        {
                            // A failed request only logs, and the lobby stays open.
                            ValravioLogger.LogWarning(0, $"Не удалось получить данные очков турнира {{{tournamentId}}}");
                        }));
                },
                    error =>
                {
                    ValravioLogger.LogWarning(0, $"Не удалось получить данные турнира {{{tournamentId}}}");
                });
            });
        }
        
        /// <summary>
        /// The player is no longer in a tournament: the client stops first, so the lobby closes
        /// once the podium is shown. The finish screen loads asynchronously, so the card is set to
        /// Guest before the podium appears.
        /// </summary>
        private void OnTournamentFinished(TournamentFinishedResponse response)
        {
            TournamentClientStopNeeded?.Invoke();
            ShowTournamentFinishScreen(response.TournamentId);
            _models.TourSwiss.SwissTournamentLobby.Value.TournamentHeaderModel.ParticipantStatus.Value = ParticipantStatus.Guest;
        }

        /// <summary>
        /// Starts the break countdown. Without a recorded tour end the full BreakTime is used; with
        /// one, the seconds since that end are subtracted and the record is cleared.
        /// </summary>
        private void OnTourFinished(TourFinishedResponse response)
        {
            if (!SessionContext.EndTourTime.HasValue)
            {
                _models.TourSwiss.SwissTournamentLobby.Value.StartBreak(SessionContext.BreakTime);
            }
            else
            {
                // Example: a BreakTime of 60 with a tour that ended 15.4 s ago gives 44.6, which
                // the int cast truncates to 44.
                float timerValue = SessionContext.BreakTime - (float)(DateTime.Now - SessionContext.EndTourTime.Value).TotalSeconds;
                _models.TourSwiss.SwissTournamentLobby.Value.StartBreak((int)timerValue);
                // Clearing it makes the next tour end use the full break again.
                SessionContext.EndTourTime = null;
            }
        }

        private void OnTourStarted(TourStartedResponse response)
        {
            // A new tour removes any break timer still shown.
            _models.TourSwiss.SwissTournamentLobby.Value.ClearBreak();
        }
        
        /// <summary>
        /// Shows a countdown popup and, when the countdown ends, raises
        /// TournamentServerWantsToStartRoom with the room GUID.
        /// </summary>
        private void OnServerWantsToLoadRoom(ServerWantToStartRoomResponse response)
        {
            var awaitingPopup = new PopUpModel();
            awaitingPopup.Title = "Противник найден";

            int secondsTimer = 3;
            
            awaitingPopup.Message = new Observable<string>() { Value = "" };

            _models.Utilities.ShowPopUp(awaitingPopup);

            _coroutineRunner.StartCoroutine(OnDisplayStatRoomLoaderCoroutine());

            IEnumerator OnDisplayStatRoomLoaderCoroutine()
            {
                // With secondsTimer at 3, the message reads 3, 2, 1 for one second each. The room
                // start is therefore raised about three seconds after the popup opens.
                while (secondsTimer > 0)
                {
                    awaitingPopup.Message.Value = $"Игра начнется через {secondsTimer}";
                    secondsTimer--;
                    yield return new WaitForSeconds(1);
                }
                
                _models.Utilities.ClosePopUp(awaitingPopup);
                
                TournamentServerWantsToStartRoom?.Invoke(response.RoomGUID);
            }
        }
        
        /// <summary>
        /// Clicks while offline do nothing. With no matchmaking client, only a start request is
        /// raised. With a client, the time control goes into the session and the quick-game model,
        /// the window opens and the command is sent.
        /// </summary>
        private void OnFastGameClick(int mainTime, int subTime)
        {
            if (!IsOnline)
                return;
            
            if (_matchmakingClient == null)
            {
                MatchmakingClientStartNeeded?.Invoke(mainTime, subTime);
                return;
            }
            
            SessionContext.MainTime = mainTime;
            SessionContext.AdditionalTime = subTime;
            SessionContext.IsInfinityMode = false;
            _models.QuickGame.MainTime = mainTime;
            _models.QuickGame.AdditionalTime = subTime;
            _models.Utilities.ShowQuickGameWindow();
            _matchmakingClient.SendCommand(new QuickGameCommand(mainTime, subTime));
        }

        /// <summary>
        /// Opens a fixed external link.
        /// </summary>
        private void OnTelegramClick()
        {
            Application.OpenURL("https://t.me/example_news");
        }

        /// <summary>
        /// Opens a fixed external link.
        /// </summary>
        private void OnVkClick()
        {
            Application.OpenURL("https://vk.com/example_group");
        }
        
        private void OnMinimizeClick()
        {
            ApplicationExtensions.Minimize();
        }

        /// <summary>
        /// Asks before quitting. Only the accent button calls Application.Quit; the other button
        /// just closes the popup.
        /// </summary>
        private void OnCloseClick()
        {
            var model = new PopUpModel();
            model.Title = "Подтверждение";
            model.Message = "Вы действительно хотите выйти из игры?";
            model.ButtonsModels = new List<ButtonsModel>()
            {
                new ButtonsModel(() => {_models.Utilities.ClosePopUp(model);}, ButtonType.Alternative, "Нет"),
                new ButtonsModel(__OnOkClick, ButtonType.Accent, "Да"),
            };
            _models.Utilities.ShowPopUp(model);
        
            void __OnOkClick()
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// Saves the settings model first, then applies its graphic settings.
        /// </summary>
        private void OnSaveSettingsButtonPressed()
        {
            SettingsModelHelper.SaveSettings(_models.Settings);
            _models.Settings.GraphicSettings.Apply();
        }

        /// <summary>
        /// Resets the provider to its defaults; the Settings model itself is not rebuilt here.
        /// </summary>
        private void OnDefaultSettingsButtonPressed()
        {
            SettingsProvider.Instance.ResetToDefaults();
        }

        /// <summary>
        /// A local game needs no server: the session values and the Local scene mode are set, then
        /// the in-game scene loads.
        /// </summary>
        private void OnCreateLocalGameButtonPressed(SinglePlayerRoomModel roomStartupParams)
        {
            SessionContext.MainTime = roomStartupParams.MainTime;
            SessionContext.AdditionalTime = roomStartupParams.AdditionalTime;
            SessionContext.IsInfinityMode = roomStartupParams.IsInfinityTimeMode;
            SessionContext.SceneMode = SceneMode.Local;
            
            SceneManager.LoadScene(Consts.SCENES_IN_GAME_NAME);
        }

        /// <summary>
        /// Builds a fresh Swiss lobby model from the card's values, shows it and starts the lobby
        /// info poller for that tournament.
        /// </summary>
        private void OnTournamentCardPressed(string tournamentId)
        {
            // First throws if no card has this id.
            var mHeader = _models.TourSelection.TournamentHeaderModels.First(mH => mH.Id == tournamentId);
            
            var mLobby = new SwissTournamentLobby()
            {
                Id = tournamentId,
                Title = mHeader.Title,
                TotalTours = mHeader.TotalTours,
                MainTime = mHeader.MainTime,
                AdditionalTime = mHeader.AdditionalTime,
                TournamentHeaderModel = mHeader,
                TimeBeforeGamesStart = mHeader.TimeBeforeGamesStart
            };
            mLobby.OwnerUserID = SessionContext.OwnerID;
            mLobby.CurrentTour = 0;
            mLobby.CurrentRoundsCount = 0;
            // The tour and round counters start at 0 and the participant list starts empty until
            // the first poll round fills them.
            mLobby.Participants = new ObservableList<ParticipantModel>();
                        
            SubscribeToTournamentLobbyEvents(mLobby);
            
            _models.TourSwiss.SwissTournamentLobby.Value = mLobby;

            // A poller still held in _tournamentUpdaterCoroutine makes this throw;
            // StopLobbyUpdaterCoroutine clears that handle.
            if (_tournamentUpdaterCoroutine != null)
            {
                throw new InvalidOperationException("Корутина обновления данных лобби уже была запущена!");
            }
            _tournamentUpdaterCoroutine = _coroutineRunner.StartCoroutine(TournamentLobbyInfoUpdaterCoroutine(tournamentId));
        }
        
        /// <summary>
        /// Refreshes an expired access token before signing on. A failed refresh calls
        /// SwitchToOffline and sends no request.
        /// </summary>
        private void OnTournamentSubscribeButtonPressed(string tournamentId)
        {
            Debug.Log($"Вы нажали на подписку на турнир {{{tournamentId}}}");
            
            // The token's expiry is checked locally before each sign-on.
            if (TokenUtils.IsExpired<JwtModelsVault.AccessToken>(SecretsHandler.Auth.AccessToken))
            {
                _authService.UpdateAccessTokenAsync(result =>
                {
                    result.Match(
                        (tokens) =>
                        {
                            // Kept as TryUpdateTokensState keeps it, so the request below carries
                            // the new access token.
                            SecretsHandler.UpdateAuth(tokens.AccessToken, tokens.RefreshToken);
                            SignOn();
                        },
                        error =>
                        {
                            SwitchToOffline();
                        }
                    );
                });
            }
            else
            {
                SignOn();
            }

            void SignOn()
            {
                _tournamentsService.SignOnTournamentAsync(tournamentId, 
                    SecretsHandler.Auth.AccessToken, 
                    result =>
                    {
                        // The callback's result holds a value only on failure. An empty result
                        // marks the card SignedOn; a filled one is only logged.
                        if (!result.HasValue)
                        {
                            _models.TourSelection.TournamentHeaderModels
                                .First(tH => tH.Id == tournamentId)
                                .ParticipantStatus.Value = ParticipantStatus.SignedOn;
                            Debug.Log($"Вы успешно подписались на турнир {{{tournamentId}}}");
                        }
                        else
                        {
                            Debug.Log($"Возникла ошибка при попытке подписаться на турнир {{{tournamentId}}}");
                        }
                    });
            }
        }
        
        /// <summary>
        /// Mirrors sign-on: an expired access token is refreshed first, a failed refresh switches
        /// to offline, and then the sign-off request is sent.
        /// </summary>
        private void OnTournamentUnsubscribeButtonPressed(string tournamentId)
        {
            Debug.Log($"Вы нажали на отписку от турнира {{{tournamentId}}}");
            
            if (TokenUtils.IsExpired<JwtModelsVault.AccessToken>(SecretsHandler.Auth.AccessToken))
            {
                _authService.UpdateAccessTokenAsync(result =>
                {
                    result.Match(
                        (tokens) =>
                        {
                            SecretsHandler.UpdateAuth(tokens.AccessToken, tokens.RefreshToken);
                            SignOff();
                        }, 
                        (error) =>
                        {
                            SwitchToOffline();
                        }
                    );
                });
            }
            else
            {
                SignOff();
            }

            void SignOff()
            {
                _tournamentsService.SignOffTournamentAsync(tournamentId, 
                    SecretsHandler.Auth.AccessToken, 
                    result =>
                    {
                        // An empty result means success and sets the card back to Guest.
                        if (!result.HasValue)
                        {
                            _models.TourSelection.TournamentHeaderModels
                                .First(tH => tH.Id == tournamentId)
                                .ParticipantStatus.Value = ParticipantStatus.Guest;
                            Debug.Log($"Вы успешно отписались от турнира {{{tournamentId}}}");
                        }
                        else
                        {
                            Debug.Log($"Возникла ошибка при попытке отписаться от турнира {{{tournamentId}}}");
                        }
                    });
            }
        }
        
        /// <summary>
        /// Both ways out of the lobby log at level 2 and share CloseTournamentLobby.
        /// </summary>
        private void OnTournamentLobbyExitButtonPressed()
        {
            ValravioLogger.Log(level: 2, "Нажата кнопка выхода из лобби турнира");
            CloseTournamentLobby();
        }
        
        private void OnTournamentLobbyExitByChangeView()
        {
            ValravioLogger.Log(level: 2, "Пользователь переключил View с турнира на что-то другое");
            CloseTournamentLobby();
        }
        
        #endregion

        /// <summary>
        /// Collects one header round. Use the constructor, because a default instance would leave
        /// both collections null. TournamentsCount is the number of tournaments requested, which is
        /// half the number of replies to wait for.
        /// </summary>
        private struct TournamentsHeaderEnquiryData
        {
            public List<TournamentData> TournamentsData;
            public Dictionary<string, List<TournamentTourResult>> Tours;
            public int TournamentsCount;
            public int ErrorsCount;
            
            public TournamentsHeaderEnquiryData(int tournamentsCount)
            {
                TournamentsData= new List<TournamentData>();
                Tours = new Dictionary<string, List<TournamentTourResult>>();
                TournamentsCount = tournamentsCount;
                ErrorsCount = 0;
            }
        }
        
        /// <summary>
        /// Collects one lobby round. A null field means that reply has not arrived yet, and
        /// ErrorsCount starts at zero.
        /// </summary>
        private struct TournamentsLobbyEnquiryData
        {
            public TournamentData Data;
            public List<TournamentTourResult> Tours;
            public List<TournamentUserScore> Scores;
            public int ErrorsCount;
        }
    }
}
