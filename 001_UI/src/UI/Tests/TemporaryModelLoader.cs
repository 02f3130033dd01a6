/*
 * Drives the UI on its own by building hand-filled test models and handing them to one of three
 * scene bootstraps, picked by the inspector field _sceneType. Start switches off every bootstrap
 * and ViewInstantiator, switches on the pair for the picked scene, builds that scene's model list
 * and passes it to the bootstrap's Load. The same list also goes to the TestPopUp helper and, for
 * the menu, to TestSwissTournament. The built models are kept in fields, so the NaughtyAttributes
 * inspector buttons can change them at runtime. In the game scene, Update runs a local countdown
 * that writes the active side's remaining time into the game model every frame.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UI.Bootstrap;
using UI.Data;
using UI.Game;
using UI.Views;
using UnityEngine;
using Utils;

namespace UI.Tests
{
    /// <summary>
    /// MonoBehaviour whose public methods marked [Button] show up as inspector buttons through
    /// NaughtyAttributes; most of them need Start to have run for the matching scene type, because
    /// the model fields they use are filled there.
    /// </summary>
    public class TemporaryModelLoader : MonoBehaviour
    {
        /// <summary>
        /// OnValueChanged names OnSceneTypeChange by string, so renaming that method silently stops
        /// the editor from toggling the scene objects when this value changes.
        /// </summary>
        [SerializeField][OnValueChanged("OnSceneTypeChange")] private SceneType _sceneType;
        /// <summary>
        /// Shown in the inspector only while _sceneType is Game, because only GetGameModels reads
        /// it, copying it into the game settings model's InterfaceSettings.
        /// </summary>
        [SerializeField][ShowIf("_sceneType", SceneType.Game)] private InterfaceStyle _interfaceStyle;
        [Foldout("Tests")][SerializeField] private TestSwissTournament _testSwissTournament;
        [Foldout("Tests")][SerializeField] private TestPopUp _testPopUp;
        [Foldout("Authorization Scene")][SerializeField] private AuthorizationBootstrap _authorizationBootstrap;
        [Foldout("Authorization Scene")][SerializeField] private ViewInstantiator _viewInstantiatorAutrhorization;
        [Foldout("Menu Scene")][SerializeField] private MenuBootstrap _menuBootstrap;
        [Foldout("Menu Scene")][SerializeField] private ViewInstantiator _viewInstantiatorMenu;
        [Foldout("Game Scene")][SerializeField] private GameBootstrap _gameBootstrap;
        [Foldout("Game Scene")][SerializeField] private ViewInstantiator _viewInstantiatorGame;
        [Foldout("GameHistory")][SerializeField] private HistoryMoveInfo _historyMoveInfo;
        /// <summary>
        /// Copied into the system selection model by ChangeNumberSwissTournaments.
        /// </summary>
        [Foldout("SystemSelection")][SerializeField] private int NumberSwissTournaments;
        /// <summary>
        /// CurrentTour and NumberCurrentBatches are copied into the Swiss lobby by
        /// ChangeSwissModel.
        /// </summary>
        [Foldout("Tournament")][SerializeField] private int CurrentTour;
        [Foldout("Tournament")][SerializeField] private int BreakBetweenTours;
        [Foldout("Tournament")][SerializeField] private int Duration;
        [Foldout("Tournament")][SerializeField] private int NumberCurrentBatches;
        [Foldout("To test the Swiss system(s)")][SerializeField] private int ParticipantIndex;
        [Foldout("To test the Swiss system(s)")][SerializeField] private int ChangesPoints;
        [Foldout("To test the Swiss system(s)")][SerializeField] private int ChangesTieBreak;
        [Foldout("To test the Swiss system(s)")][SerializeField] private ParticipantTourResult ParticipantTourResult;
        /// <summary>
        /// Inspector field that shares its name with the enum type; where the code writes
        /// ParticipantStatus.Guest or SignedOn it means the enum, and where it writes the bare
        /// ParticipantStatus as a value it means this field.
        /// </summary>
        [SerializeField][ShowIf("_sceneType", SceneType.Menu)] private ParticipantStatus ParticipantStatus;
        /// <summary>
        /// Used only for the menu's UtilitiesModel; the authorization and game scenes hard-code
        /// IsOnline to true.
        /// </summary>
        [SerializeField] private bool _isOnline;

        /// <summary>
        /// The model fields below are filled in Start by the builder of the chosen scene, so a
        /// button for another scene finds its fields null and throws a NullReferenceException.
        /// </summary>
        private SignInModel _signInModel;
        private SignUpModel _signUpModel;
        private NewsModel _newsModel;
        private UtilitiesModel _utilityModel;
        private PopUpModel _smallPopUpModel;
        private PopUpModel _bigPopUpModel;
        private SettingsModel _settingsModel;
        private SettingsModel _defaultSettingsModel;
        private GameModel _gameModel;
        private SwissTournamentLobby _swissTournamentLobby;
        private QuickGameModel _quickGameModel;
        private TournamentSelectionModel _tournamentSelectionModel;
        private SwissTournamentModelWrapper _swissTournamentModelWrapper;
        private EndGameModel _endGameModel;
        private SystemSelectionModel _systemSelection;

        private void Start()
        {
            // Every scene object is switched off first, so that only the pair for the chosen scene
            // stays active, even if several were left on in the scene file.
            DisableAllObjects();

            // Each branch activates the bootstrap and its ViewInstantiator before the models are
            // built and passed to Load; a SceneType with no case leaves everything switched off
            // and loads nothing.
            switch (_sceneType)
            {
                case SceneType.Authorization:
                    _authorizationBootstrap.gameObject.SetActive(true);
                    _viewInstantiatorAutrhorization.gameObject.SetActive(true);
                    List<IModel> loadedAuthorizationModels = GetAuthorizationModels();
                    _authorizationBootstrap.Load(loadedAuthorizationModels);
                    break;
                case SceneType.Menu:
                    _menuBootstrap.gameObject.SetActive(true);
                    _viewInstantiatorMenu.gameObject.SetActive(true);
                    List<IModel> loadedMenuModels = GetMenuModels();
                    _menuBootstrap.Load(loadedMenuModels);
                    break;
                case SceneType.Game:
                    _gameBootstrap.gameObject.SetActive(true);
                    _viewInstantiatorGame.gameObject.SetActive(true);
                    List<IModel> loadedGameModels = GetGameModels();
                    _gameBootstrap.Load(loadedGameModels);
                    break;
            }
        }

        private void Update()
        {
            // _gameModel exists only after GetGameModels has run, so the timer runs only in the
            // game scene.
            if (_sceneType == SceneType.Game)
            {
                UpdateTimer();
            }
        }

        #region ForSceneChange
        /// <summary>
        /// Editor-time counterpart of Start: it only changes which scene objects are active and
        /// never builds or loads models.
        /// </summary>
        private void OnSceneTypeChange()
        {
            DisableAllObjects();

            switch (_sceneType)
            {
                case SceneType.Authorization:
                    _authorizationBootstrap.gameObject.SetActive(true);
                    _viewInstantiatorAutrhorization.gameObject.SetActive(true);
                    break;
                case SceneType.Menu:
                    _menuBootstrap.gameObject.SetActive(true);
                    _viewInstantiatorMenu.gameObject.SetActive(true);
                    break;
                case SceneType.Game:
                    _gameBootstrap.gameObject.SetActive(true);
                    _viewInstantiatorGame.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Relies on all six serialized references being assigned; a missing one throws here,
        /// before any scene is activated.
        /// </summary>
        private void DisableAllObjects()
        {
            _authorizationBootstrap.gameObject.SetActive(false);
            _viewInstantiatorAutrhorization.gameObject.SetActive(false);
            _menuBootstrap.gameObject.SetActive(false);
            _viewInstantiatorMenu.gameObject.SetActive(false);
            _gameBootstrap.gameObject.SetActive(false);
            _viewInstantiatorGame.gameObject.SetActive(false);
        }
        #endregion

        #region For Menu

        [Button("InvertIsOnline")]
        public void InvertIsOnline()
        {
            // IsOnline is given a bool in the initializers and negated directly, so its type
            // converts to and from bool; the write goes through Value, which changes the existing
            // instance instead of replacing it. _utilityModel is set only for the authorization
            // and menu scenes.
            _utilityModel.IsOnline.Value = !_utilityModel.IsOnline;
        }

        [Button("ChangeNumberSwissTournaments")]
        public void ChangeNumberSwissTournaments()
        {
            // _systemSelection is created only by GetMenuModels, where the count starts at 1.
            _systemSelection.NumberSwissTournaments.Value = NumberSwissTournaments;
        }

        [Button("OpenCreateGame")]
        public void OpenCreateGame()
        {
            _utilityModel.OpenCreateGame();
        }

        [Button("OpenTournament")]
        public void OpenTournament()
        {
            _utilityModel.OpenTournament();
        }

        [Button("ClearTournaments")]
        public void ClearTournaments()
        {
            // Empties the tournament list in three places: the Swiss count, the header list and
            // the lobby held by the wrapper.
            _systemSelection.NumberSwissTournaments.Value = 0;
            _tournamentSelectionModel.TournamentHeaderModels.Clear();
            // The replacement lobby comes from SwissTournamentLobby's parameterless constructor,
            // so the next line needs that constructor to supply a TournamentHeaderModel with a
            // non-null ParticipantStatus. _swissTournamentLobby still points at the previous lobby
            // afterwards.
            _swissTournamentModelWrapper.SwissTournamentLobby.Value = new SwissTournamentLobby();
            _swissTournamentModelWrapper.SwissTournamentLobby.Value.TournamentHeaderModel.ParticipantStatus.Value = ParticipantStatus.Guest;
        }
        #endregion

        #region For all Scene

        [Button("Unload")]
        public void Unload()
        {
            // Dispatches on the current _sceneType; if the field was changed in the inspector
            // after Start, this unloads the bootstrap of the new type, not the one that was
            // loaded.
            switch (_sceneType)
            {
                case SceneType.Authorization:
                    _authorizationBootstrap.Unload();
                    break;
                case SceneType.Menu:
                    _menuBootstrap.Unload();
                    break;
                case SceneType.Game:
                    _gameBootstrap.Unload();
                    break;
            }
        }
        #endregion

        #region For Authorization

        [Button("PressEnter")]
        public void PressEnter()
        {
            // Both requests are fired on one press, so the sign-in and sign-up forms can be tested
            // together.
            _signInModel.RequestSignIn();
            _signUpModel.RequestSignUp();
        }

        private List<IModel> GetAuthorizationModels()
        {
            _signInModel = new SignInModel();
            _signUpModel = new SignUpModel();
            // The authorization scene always starts online, whatever _isOnline is set to.
            _utilityModel = new UtilitiesModel() { IsOnline = true }; ;
            List<IModel> models = new List<IModel>() { _signInModel, _signUpModel, _utilityModel }; ;
            // The TestPopUp helper gets the same list instance that Load receives, so both work on
            // the same model objects.
            _testPopUp.SetAuthModels(models);
            return models;
        }
        #endregion

        #region For Menu

        [Button("AddEventNews")]
        public void AddEventNews()
        {
            PreviewNewsModel model = new PreviewNewsModel { NewsType = NewsType.Events, Id = "", Title = $"Event", ExplanationTitle = $"Mega event", PreviewCover = null };
            // PreviewNewsModels holds Observable<PreviewNewsModel>, so this bare model is
            // converted implicitly into a new observable wrapper on Add.
            _newsModel.PreviewNewsModels.Add(model);
        }

        [Button("AddAllNews")]
        public void AddAllNews()
        {
            // Same as AddEventNews but with NewsType.Updates; the Id is left empty, so repeated
            // presses add items with identical Ids.
            PreviewNewsModel model = new PreviewNewsModel { NewsType = NewsType.Updates, Id = "", Title = $"Update", ExplanationTitle = $"Mega update", PreviewCover = null };
            _newsModel.PreviewNewsModels.Add(model);
        }

        [Button("ChangeSwissModel")]
        public void ChangeSwissModel()
        {
            // Writes into _swissTournamentLobby; after ChangeSwissTournamentLobby this is no
            // longer the lobby the wrapper exposes, so the change is not seen through the wrapper.
            _swissTournamentLobby.CurrentTour.Value = CurrentTour;
            _swissTournamentLobby.CurrentRoundsCount.Value = NumberCurrentBatches;
        }

        [Button("(s)ChangeSwissTournamentLobby")]
        public void ChangeSwissTournamentLobby()
        {
            // Builds a standalone lobby from literals; it shares nothing with the models from
            // GetMenuModels, and its header is a new object rather than entry 0 of the tournament
            // selection list.
            System.DateTime startDate = new System.DateTime(2023, 8, 15, 8, 0, 0);
            var newLobby = new SwissTournamentLobby
            {
                Id = "1111",
                Title = "Новый турнир",
                TotalTours = 10,
                CurrentTour = new Observable<int>(0),
                MainTime = 300,
                AdditionalTime = 5,
                CurrentRoundsCount = new Observable<int>(0),
                Participants = new ObservableList<ParticipantModel>()
                {
                    new ParticipantModel
                    {
                        // Each ParticipantTourResults list holds
                        // Observable<ParticipantTourResult>, so every enum literal in it is
                        // converted implicitly into its own observable.
                        Nickname = "Игрок",
                        UID = "0000",
                        Rating = 1500,
                        Points = new Observable<float>(80),
                        TieBreak = new Observable<float>(10),
                        ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>
                        {
                            ParticipantTourResult.Draw
                        }
                    },
                    new ParticipantModel
                    {
                        Nickname = "Игрок1",
                        UID = "0001",
                        Rating = 1500,
                        Points = new Observable<float>(100),
                        TieBreak = new Observable<float>(10),
                        ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>
                        {
                            ParticipantTourResult.Draw
                        }
                    },
                    new ParticipantModel
                    {
                        Nickname = "Игрок2",
                        UID = "0002",
                        Rating = 1500,
                        Points = new Observable<float>(0),
                        TieBreak = new Observable<float>(10),
                        ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>
                        {
                            ParticipantTourResult.Absent
                        }
                    },
                },
                OwnerUserID = "0001",
                TournamentHeaderModel = new TournamentHeaderModel
                {
                    Id = "1111",
                    Title = "Новый турнир",
                    TotalTours = 10,
                    PassedTours = new Observable<int>(0),
                    Participants = 4,
                    MainTime = 300,
                    AdditionalTime = 5,
                    StartDate = startDate,
                    ParticipantStatus = new Observable<ParticipantStatus>() { Value = ParticipantStatus.SignedOn },
                    TimeBeforeGamesStart = 0,
                },
                TimeBeforeGamesStart = 60,
            };

            // Only the wrapper is updated; _swissTournamentLobby keeps pointing at the lobby from
            // GetMenuModels, so the tour, break and ChangeSwissModel buttons still act on that
            // older object.
            _swissTournamentModelWrapper.SwissTournamentLobby.Value = newLobby;
        }

        [Button("ChangeSwissTournamentModel")]
        public void ChangeSwissTournamentModel()
        {
            // The new lobby reuses the old lobby's CurrentTour, CurrentRoundsCount and
            // Participants instances, so the two lobbies share them. TournamentHeaderModel and
            // TimeBeforeGamesStart are not copied and take whatever SwissTournamentLobby's
            // initializers give them.
            var newLobby = new SwissTournamentLobby
            {
                Id = _swissTournamentLobby.Id,
                Title = "Новый турнир",
                TotalTours = _swissTournamentLobby.TotalTours,
                CurrentTour = _swissTournamentLobby.CurrentTour,
                MainTime = _swissTournamentLobby.MainTime,
                AdditionalTime = _swissTournamentLobby.AdditionalTime,
                CurrentRoundsCount = _swissTournamentLobby.CurrentRoundsCount,
                Participants = _swissTournamentLobby.Participants,
                OwnerUserID = _swissTournamentLobby.OwnerUserID,
            };
            // Unlike ChangeSwissTournamentLobby, this updates both the field and the wrapper, so
            // both keep referring to the same lobby.
            _swissTournamentLobby = newLobby;
            _swissTournamentModelWrapper.SwissTournamentLobby.Value = newLobby;
        }

        [Button("(s)ChangeCurrentTourSwissTournamentLobby")]
        public void ChangeCurrentTourSwissTournamentLobby()
        {
            // Changes the existing observable in place; because ChangeSwissTournamentModel shares
            // this instance, any lobby built from it sees the same tour number.
            _swissTournamentLobby.CurrentTour.Value += 1;
        }

        [Button("(s)ChangeParticipantStatus")]
        public void ChangeParticipantStatus()
        {
            // Needs at least one header in the list, so it throws after ClearTournaments. Right
            // after GetMenuModels, header 0 and the wrapper lobby's header are one object, so both
            // lines write to the same observable.
            _tournamentSelectionModel.TournamentHeaderModels[0].ParticipantStatus.Value = ParticipantStatus;
            _swissTournamentModelWrapper.SwissTournamentLobby.Value.TournamentHeaderModel.ParticipantStatus.Value = ParticipantStatus;
        }

        [Button("(s)AddPassedTours")]
        public void AddPassedTours()
        {
            // Acts on the lobby the wrapper currently holds; with the menu models the header
            // starts at 998 passed tours, so the first press gives 999.
            _swissTournamentModelWrapper.SwissTournamentLobby.Value.TournamentHeaderModel.PassedTours.Value += 1;
        }

        [Button("(s)StartBreak")]
        public void StartBreak()
        {
            // StartBreak, SetBreak and ClearBreak all act on the _swissTournamentLobby field, not
            // on the wrapper's current value.
            _swissTournamentLobby.StartBreak(90);
        }

        [Button("(s)SetBreak")]
        public void SetBreak()
        {
            _swissTournamentLobby.SetBreak(90);
        }

        [Button("(s)ClearBreak")]
        public void ClearBreak()
        {
            _swissTournamentLobby.ClearBreak();
        }

        [Button("AddTournament")]
        public void AddTournament()
        {
            // Reuses Id "0000", the same Id as the header created in GetMenuModels, so the list
            // then holds two headers with equal Ids.
            TournamentHeaderModel tournamentHeaderModel = new TournamentHeaderModel()
            {
                Id = "0000",
                Title = "турнир 2",
                TotalTours = 1000,
                PassedTours = new Observable<int>(998),
                Participants = new Observable<int>(1000),
                MainTime = 1,
                AdditionalTime = 1,
                StartDate = new System.DateTime(2023, 8, 14, 19, 8, 0),
                TimeBeforeGamesStart = 60,
                ParticipantStatus = new Observable<ParticipantStatus>() { Value = ParticipantStatus.Guest },
            };

            // Appends to the end of the list, so after GetMenuModels the first added header sits
            // at index 1.
            _tournamentSelectionModel.TournamentHeaderModels.Add(tournamentHeaderModel);
        }

        [Button("RemoveAddedTournament")]
        public void RemoveAddedTournament()
        {
            // Removes index 1, the first header appended after the initial one; throws
            // ArgumentOutOfRangeException while the list has fewer than two entries.
            _tournamentSelectionModel.TournamentHeaderModels.RemoveAt(1);
        }

        [Button("AddShortNews")]
        public void AddShortNews()
        {
            PreviewNewsModel model = new PreviewNewsModel { NewsType = NewsType.All, Id = "", Title = $"Событие", ExplanationTitle = $"Новый год", PreviewCover = null };
            _newsModel.PreviewNewsModels.Add(model);
        }

        [Button("ShowQuickGameWindow")]
        public void ShowQuickGameWindow()
        {
            // The quick game times are set on the model before the window is asked to open, so the
            // window receives these values.
            _quickGameModel.MainTime = 120;
            _quickGameModel.AdditionalTime = 1;
            _utilityModel.ShowQuickGameWindow();
        }

        [Button("RemoveShortNews")]
        public void RemoveShortNews()
        {
            // Removes the oldest item first, which is the Updates entry from GetMenuModels; throws
            // if the list is empty.
            _newsModel.PreviewNewsModels.RemoveAt(0);
        }

        private List<IModel> GetMenuModels()
        {
            // The top bar builds its own ProfileModel; the profileModel further down is a separate
            // instance with the same literal values.
            var topBarModel = new TopBarModel()
            {
                ProfileModel = new ProfileModel()
                {
                    Avatar = new Observable<Sprite>(),
                    Nickname = new Observable<string>("Player"),
                    Rating = new Observable<int?>(1400),
                    NumberNotificationMessages = new Observable<int?>(),
                }
            };

            var createRoomModel = new CreateGameModel()
            {
                RoomSettings = new Observable<RoomSettings>(),
                PlayerItemModels = new ObservableList<PlayerItemModel>
                {
                    new PlayerItemModel
                    {
                        OwnerUserID = "0001",
                        Avatar = default,
                        Nickname = "Friend1",
                        Messages = new ObservableList<string>(),
                        IsUnreadMessages = new Observable<bool>(false),
                        PlayerStatus = new Observable<PlayerStatus>(PlayerStatus.Offline)
                    }
                }
            };

            var newsModel = new NewsModel()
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
                            PreviewCover = default,
                        },
                    }
                },
                NewsContentModel = new Observable<NewsContentModel>()
                {
                    Value = new NewsContentModel()
                    {
                        Cover = default,
                        Title = "Обновление",
                        ExplanationTitle = "Не заполнено",
                        Message = string.Empty,
                    }
                }
            };
            // Stored so the news buttons can add and remove entries in the same list the menu
            // views were given.
            _newsModel = newsModel;

            var infoModel = new InfoModel();

            var profileModel = new ProfileModel()
            {
                Avatar = default,
                Nickname = new Observable<string>("Player"),
                Rating = new Observable<int?>(1400),
                NumberNotificationMessages = new Observable<int?>(0),

            };

            var factory = new ModelSettingsAssistant();
            // Two separate settings models come from the same test factory; the second is flagged
            // IsDefault, presumably as the values to reset to.
            var settingsModel = factory.GetTestSettingsModel();
            _settingsModel = settingsModel;
            var defaultSettingsModel = factory.GetTestSettingsModel();
            defaultSettingsModel.IsDefault = true;
            _defaultSettingsModel = defaultSettingsModel;
            // Only the live settings model gets the handlers; the default copy has no subscribers.
            settingsModel.OnChangeSettings += ChangeSettings;
            settingsModel.OnResetSettings += ResetSettings;
            settingsModel.OnResetSettingsToDefault += ResetSettingsToDefault;

            var systemSelectionModel = new SystemSelectionModel()
            {
                NumberSwissTournaments = new Observable<int>(1),
                NumberCircularTournaments = new Observable<int>(0),
                NumberKnockoutTournaments = new Observable<int>(0),
            };
            _systemSelection = systemSelectionModel;

            var tournamentSelectionModel = new TournamentSelectionModel()
            {
                TournamentSystem = TournamentSystem.Swiss,
                TournamentHeaderModels = new ObservableList<TournamentHeaderModel>()
                {
                    new TournamentHeaderModel()
                    {
                        Id = "0000",
                        Title = "ЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖ",
                        TotalTours = 1000,
                        PassedTours = new Observable<int>(998),
                        Participants = new Observable<int>(1000),
                        MainTime = 300,
                        AdditionalTime = 5,
                        StartDate = new System.DateTime(2023, 8, 18, 22, 0, 0),
                        TimeBeforeGamesStart = 60,
                        ParticipantStatus = new Observable<ParticipantStatus>() { Value = ParticipantStatus },
                    },
                }
            };
            _tournamentSelectionModel = tournamentSelectionModel;

            var model = new SwissTournamentLobby
            {
                Id = "0000",
                Title = "ЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖЖ",
                TotalTours = 1000,
                CurrentTour = new Observable<int>(998),
                MainTime = 300,
                AdditionalTime = 5,
                CurrentRoundsCount = new Observable<int>(2),
                Participants = new ObservableList<ParticipantModel>()
                {
                    new ParticipantModel
                    {
                        Nickname = "Index0",
                        UID = "0000",
                        Rating = 1500,
                        Points = new Observable<float>(80),
                        TieBreak = new Observable<float>(10),
                        ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>
                        {
                            ParticipantTourResult.Win,
                            ParticipantTourResult.Draw,
                            ParticipantTourResult.LackOfOpponent,
                        }
                    },
                    new ParticipantModel
                    {
                        Nickname = "Index1",
                        UID = "1111",
                        Rating = 1400,
                        Points = new Observable<float>(100),
                        TieBreak = new Observable<float>(10),
                        ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>
                        {
                            ParticipantTourResult.Loose,
                            ParticipantTourResult.LackOfOpponent,
                            ParticipantTourResult.Win,
                        }
                    },
                    new ParticipantModel
                    {
                        Nickname = "Index2",
                        UID = "2222",
                        Rating = 1500,
                        Points = new Observable<float>(0),
                        TieBreak = new Observable<float>(10),
                        ParticipantTourResults = new ObservableList<Observable<ParticipantTourResult>>
                        {
                            ParticipantTourResult.LackOfOpponent,
                            ParticipantTourResult.Draw,
                            ParticipantTourResult.Loose,
                        }
                    },
                },
                OwnerUserID = "1111",
                TournamentHeaderModel = _tournamentSelectionModel.TournamentHeaderModels[0],
                TimeBeforeGamesStart = 60
            };
            // The lobby's header is header 0 of the selection list, so status and passed-tour
            // changes through either path reach the same object.
            var swissTournamentModelWrapper = new SwissTournamentModelWrapper()
            {
                SwissTournamentLobby = new Observable<SwissTournamentLobby>(model)
            };
            _swissTournamentModelWrapper = swissTournamentModelWrapper;
            // The wrapper and this field start out referring to the same lobby; the ChangeSwiss
            // buttons rely on that until one of them replaces it.
            _swissTournamentLobby = model;

            var circularTournamentModel = new CircularTournamentModel();
            var knockoutTournamentModel = new KnockoutTournamentModel();

            var quickGameModel = new QuickGameModel();
            _quickGameModel = quickGameModel;
            var gameConfigurationModel = new GameConfigurationModel();

            var utilitiesModel = new UtilitiesModel() { IsOnline = _isOnline };
            _utilityModel = utilitiesModel;

            // Order of the fifteen models is the order the bootstrap's Load receives; the default
            // settings model sits directly after the live one.
            List<IModel> models = new()
            {
                topBarModel,
                createRoomModel,
                newsModel,
                infoModel,
                profileModel,
                settingsModel,
                defaultSettingsModel,
                systemSelectionModel,
                tournamentSelectionModel,
                swissTournamentModelWrapper,
                circularTournamentModel,
                knockoutTournamentModel,
                quickGameModel,
                gameConfigurationModel,
                utilitiesModel,
            };

            // Both test helpers get this same list, so they work on the instances that Load
            // received.
            _testSwissTournament.SetModels(models);
            _testPopUp.SetModels(models);
            return models;
        }
        #endregion

        #region For Game

        private void UpdateTimer()
        {
            // WhoTurn is compared straight with an enum value through an implicit conversion; the
            // white clock feeds MainPlayer and the black clock feeds OpponentPlayer, because
            // GetGameModels puts the main player on White.
            if (_gameModel.Room.WhoTurn == OwnerTeam.White)
            {
                // Converts milliseconds to seconds, subtracts the frame time and converts back;
                // for example 120000 ms with a deltaTime of 0.016 becomes 119.984 s and then
                // 119984 ms.
                float time = _whiteTime / 1000.0f;
                time -= Time.deltaTime;
                _whiteTime = time * 1000.0f;
                // The float fields keep the fractional milliseconds between frames; only the value
                // written to the model is truncated to int.
                _gameModel.MainPlayer.TimeMs.Value = (int)_whiteTime;
            }
            else
            {
                float time = _blackTime / 1000.0f;
                time -= Time.deltaTime;
                _blackTime = time * 1000.0f;
                _gameModel.OpponentPlayer.TimeMs.Value = (int)_blackTime;
            }
        }

        [Button("ShowWin")]
        public void ShowWin()
        {
            // Each Show button sets the result on the end game model before calling EndGame, so
            // the end screen reads these values.
            _endGameModel.Winner = OwnerTeam.White;
            _endGameModel.MatchEndStatus = MatchEndStatus.Mate;
            _gameModel.EndGame();
        }

        [Button("ShowLose")]
        public void ShowLose()
        {
            _endGameModel.Winner = OwnerTeam.Black;
            _endGameModel.MatchEndStatus = MatchEndStatus.Surrender;
            _gameModel.EndGame();
        }

        [Button("ShowNeutral")]
        public void ShowNeutral()
        {
            // Winner is nullable; null together with Stalemate describes a game with no winner.
            _endGameModel.Winner = null;
            _endGameModel.MatchEndStatus = MatchEndStatus.Stalemate;
            _gameModel.EndGame();
        }

        [Button("ToggleInfo")]
        public void ToggleInfo()
        {
            _gameModel.ToggleInfo();
        }

        [Button("ToggleRules")]
        public void ToggleRules()
        {
            _gameModel.ToggleRules();
        }

        [Button("ToggleHistory")]
        public void ToggleHistory()
        {
            _gameModel.ToggleHistory();
        }

        [Button("AddTime")]
        public void AddTime()
        {
            // Adds 100000 ms, that is 100 s, to both local clocks; the model shows it on the next
            // Update.
            _whiteTime += 100_000;
            _blackTime += 100_000;
        }

        [Button("ChangeActivePlayer")]
        public void ChangeActivePlayer()
        {
            // Flips the turn through WhoTurn.Value; the next Update then counts down the other
            // player's clock.
            if (_gameModel.Room.WhoTurn == OwnerTeam.White)
            {
                _gameModel.Room.WhoTurn.Value = OwnerTeam.Black;
            }
            else
            {
                _gameModel.Room.WhoTurn.Value = OwnerTeam.White;
            }
        }
        [Button("AddHistoryMoveInfo")]
        public void AddHistoryMoveInfo()
        {
            // Copies the inspector template field by field into a new instance, so moves already
            // added are not changed by later inspector edits.
            HistoryMoveInfo historyMoveInfo = new HistoryMoveInfo()
            {
                FromCell = _historyMoveInfo.FromCell,
                FromCount = _historyMoveInfo.FromCount,
                ToCell = _historyMoveInfo.ToCell,
                Team = _historyMoveInfo.Team,
                IsCheck = _historyMoveInfo.IsCheck,
                IsMate = _historyMoveInfo.IsMate,
                IsShortCastling = _historyMoveInfo.IsShortCastling,
                IsLongCastling = _historyMoveInfo.IsLongCastling,
                IsDraw = _historyMoveInfo.IsDraw,
                IsFullTowerMoving = _historyMoveInfo.IsFullTowerMoving,
            };
            _gameModel.AddMoveToHistory(historyMoveInfo);
        }

        [Button("StartDrawCooldown")]
        public void StartDrawCooldown()
        {
            // The DrawCooldown value is raised before StartDrawCooldown is called, so that call
            // sees the new value.
            _gameModel.DrawCooldown.Value += 1;
            _gameModel.StartDrawCooldown();
        }

        private List<IModel> GetGameModels()
        {
            var gameModel = new GameModel
            {
                Room = new RoomModel() { ID = null, WhoTurn = new Observable<OwnerTeam>(OwnerTeam.White) },
                MainPlayer = new PlayerModel()
                {
                    Name = "Player1",
                    Avatar = default,
                    Background = default,
                    TimeMs = new Observable<int>(120_000),
                    MaximumTimeMs = 120_000,
                    PlayerTeam = OwnerTeam.White,
                },
                OpponentPlayer = new PlayerModel()
                {
                    Name = "Player2",
                    Avatar = default,
                    Background = default,
                    TimeMs = new Observable<int>(120_000),
                    MaximumTimeMs = 120_000,
                    PlayerTeam = OwnerTeam.Black,
                },
                HistoryMoveInfo = new Observable<HistoryMoveInfo>(),
                Spectators = default,
                Notification = default,
                IsOpenedHistory = new Observable<bool>(false),
            };
            // Kept so Update and the game buttons can reach the same model the game bootstrap
            // loads.
            _gameModel = gameModel;

            var factory = new ModelSettingsAssistant();
            var settingsModel = factory.GetTestSettingsModel();
            // Only the live settings model gets the inspector's interface style; the default copy
            // keeps the factory's value.
            settingsModel.InterfaceSettings.InterfaceStyle = _interfaceStyle;
            var defaultSettingsModel = factory.GetTestSettingsModel();
            defaultSettingsModel.IsDefault = true;

            var endGameModel = new EndGameModel()
            {
                Winner = OwnerTeam.White,
                MatchEndStatus = MatchEndStatus.Mate,
                MainPlayer = new PlayerResultModel()
                {
                    Avatar = default,
                    Name = "MainPlayer",
                    StartRating = 1200,
                    OwnerTeam = OwnerTeam.White,
                },
                OpponentPlayer = new PlayerResultModel()
                {
                    Avatar = default,
                    Name = "OpponentPlayerAndPlayer",
                    StartRating = 1200,
                    OwnerTeam = OwnerTeam.Black,
                },
            };
            _endGameModel = endGameModel;

            // This UtilitiesModel is not stored in _utilityModel, so InvertIsOnline has no model
            // to act on in the game scene.
            var utilitiesModel = new UtilitiesModel() { IsOnline = true };

            List<IModel> models = new() { gameModel, settingsModel, defaultSettingsModel, endGameModel, utilitiesModel };
            // The TestPopUp helper gets the game list through SetGameModels, not through SetModels
            // as in the menu.
            _testPopUp.SetGameModels(models);
            return models;
        }
        #endregion

        /// <summary>
        /// Local clocks in milliseconds that count down in UpdateTimer and overwrite the players'
        /// TimeMs every frame; AddTime also changes these fields, not the model.
        /// </summary>
        private float _whiteTime = 120_000;
        private float _blackTime = 120_000;
        #region Settings

        /// <summary>
        /// The three settings handlers are attached to the live settings model's events in
        /// GetMenuModels; each one only reads _settingsModel into a local.
        /// </summary>
        private void ResetSettingsToDefault()
        {
            SettingsModel settingsModel = _settingsModel;
        }

        private void ResetSettings()
        {
            SettingsModel settingsModel = _settingsModel;
        }

        private void ChangeSettings()
        {
            SettingsModel settingsModel = _settingsModel;
        }
        #endregion
    }
}
