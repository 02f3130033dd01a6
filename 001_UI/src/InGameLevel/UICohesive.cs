/*
 * Links the level to the UI models. It builds a fresh model set, fills in players and clocks for a
 * local or networked match, and hands the models to the bootstrap. It also turns model button
 * events and game-client responses into popups, server commands and the end-of-match screen. The
 * constructor builds the models; InitializeLocal or InitializeNetwork then subscribes and loads
 * them, and InitGameClient must run before any online action that sends a command. The flag
 * _isResultWindowShown makes the first ending stick, so the response handlers and public Show
 * methods ignore later endings.
 */
using Interfaces;
using Misc.Extensions;
using Misc.UiUtils;
using Networking.Api.Models;
using Networking.Api.Services;
using Networking.Clients;
using Networking.Commands;
using Networking.Commands.Games;
using Networking.Responses;
using Networking.Responses.Games;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UI.Bootstrap;
using UI.Data;
using UI.Game;
using UI.Views;
using UnityEngine.SceneManagement;
using Utils;

namespace InGameLevel
{
	public class UICohesive
	{
		/// <summary>
		/// Overwritten by each constructor call, so Instance is the most recently created object.
		/// </summary>
		private static UICohesive _instance;
		private GameBootstrap _bootstrap;
		private GamesService _gamesService;
		private GameClient _gameClient;
		private TournamentClient _tournamentClient;
		private UiModels _models;
		private PopUpModel _drawPopUpModel;
		private ICoroutineRunner _coroutineRunner;
		private bool _isResultWindowShown;
		
		public static UICohesive Instance => _instance;
		public bool IsOnline => _models.Utils.IsOnline;

		/// <summary>
		/// True while a game overlay is open, driven by the OnOverlayOpened and OnOverlayClosed
		/// events.
		/// </summary>
		public bool IsGameplayLocked { get; private set; }
		/// <summary>
		/// Cleared just before loading the main menu from the end screen or the double-start popup.
		/// It stays true when a local game is left with its exit button.
		/// </summary>
		public bool IsLeaveMessageSendNeeded { get; private set; } = true;
		public UICohesive(GameBootstrap bootstrap, ICoroutineRunner coroutineRunner)
		{
			_bootstrap = bootstrap;
			_coroutineRunner = coroutineRunner;
			_instance = this;

			InitializeModels();
		}

		public void InitializeLocal(int startTimersTimeMs)
		{
			// Rebuilds the models, so anything set earlier is discarded. Each player gets the same
			// starting time as current and maximum, the main player is White, and White moves
			// first.
			InitializeModels();
			
			_models.Game.Room.WhoTurn.Value = OwnerTeam.White;
			_models.Game.MainPlayer.PlayerTeam = OwnerTeam.White;
			_models.Game.MainPlayer.Name = "Игрок 1";
			_models.Game.MainPlayer.TimeMs = startTimersTimeMs;
			_models.Game.MainPlayer.MaximumTimeMs = startTimersTimeMs;

			_models.Game.OpponentPlayer.PlayerTeam = OwnerTeam.Black;
			_models.Game.OpponentPlayer.Name = "Игрок 2";
			_models.Game.OpponentPlayer.TimeMs = startTimersTimeMs;
			_models.Game.OpponentPlayer.MaximumTimeMs = startTimersTimeMs;
            SubscribeToModels();
            _bootstrap.Load(_models.ToList());
        }

        public void InitializeNetwork(GamesService gamesService)
        {
            _gamesService = gamesService;

            // Set before SubscribeToModels, because that method picks the online or local button
            // handlers from IsOnline.
            _models.Utils.IsOnline = true;
            // Reads the main player's team, so AddOwnerUser must run first. Otherwise the team is
            // still the Random default from InitializeModels.
            _models.Game.Room.WhoTurn = _models.Game.MainPlayer.PlayerTeam;
			
			SubscribeToModels();
			_bootstrap.Load(_models.ToList());
        }

		public void AddOwnerUser(int mainTimeMs, Types.GameTeam team, string userName)
		{
			_models.Game.MainPlayer.Name = userName;
			_models.Game.MainPlayer.TimeMs = mainTimeMs;
			_models.Game.MainPlayer.MaximumTimeMs = mainTimeMs;
			_models.Game.MainPlayer.PlayerTeam = team.ConvertLegacy();
		}

		public void AddOpponentUser(int mainTimeMs, Types.GameTeam team, string userName)
		{
			_models.Game.OpponentPlayer.Name = userName;
			_models.Game.OpponentPlayer.TimeMs = mainTimeMs;
			_models.Game.OpponentPlayer.MaximumTimeMs = mainTimeMs;
			_models.Game.OpponentPlayer.PlayerTeam = team.ConvertLegacy();
		}

		public void InitGameClient(GameClient client)
		{
			_gameClient = client;

			// DeinitGameClient removes these same six handlers from the stored _gameClient, so it
			// must be called while that client is still the one subscribed.
			_gameClient.SubscribeToResponse<OfferedDrawResponse>(OnDrawOfferReceived);
			_gameClient.SubscribeToResponse<DrawAcceptedResponse>(OnAcceptedDrawReceived);
			_gameClient.SubscribeToResponse<DrawDeclinedResponse>(OnDeclinedDrawReceived);
			_gameClient.SubscribeToResponse<SurrenderResponse>(OnSurrenderReceived); 
			_gameClient.SubscribeToResponse<YourOpponentDisconnectedResponse>(OnOpponentLeaveFromGameReceived); 
			_gameClient.SubscribeToResponse<YourOpponentDidNotConnectResponse>(OnOpponentDidNotConnectToGameReceived);
		}

		public void DeinitGameClient()
		{
			_gameClient.UnsubscribeFromResponse<OfferedDrawResponse>(OnDrawOfferReceived);
			_gameClient.UnsubscribeFromResponse<DrawAcceptedResponse>(OnAcceptedDrawReceived);
			_gameClient.UnsubscribeFromResponse<DrawDeclinedResponse>(OnDeclinedDrawReceived);
			_gameClient.UnsubscribeFromResponse<SurrenderResponse>(OnSurrenderReceived); 
			_gameClient.UnsubscribeFromResponse<YourOpponentDisconnectedResponse>(OnOpponentLeaveFromGameReceived); 
			_gameClient.UnsubscribeFromResponse<YourOpponentDidNotConnectResponse>(OnOpponentDidNotConnectToGameReceived);
		}

		public void AddTournamentClient(TournamentClient client)
		{
			_tournamentClient = client;
		}
		
		void OnDrawOfferReceived(OfferedDrawResponse response)
		{
			// The incoming-offer popup is a local variable, not _drawPopUpModel, which holds only
			// the waiting popup for our own offer. Accepting sends the command and ends the match
			// as a draw at once. Declining only informs the server and closes the popup.
			var drawPopUpModel = new PopUpModel();
			drawPopUpModel.Title = "Предложение ничьей";
			drawPopUpModel.Message = "Ваш оппонент предлагает вам ничью";

			drawPopUpModel.ButtonsModels = new List<ButtonsModel>()
			{
				new ButtonsModel(
					new ButtonOperation(() =>
						{
							_gameClient.SendCommand(new AcceptDrawCommand());
							_models.Utils.ClosePopUp(drawPopUpModel);
							ShowResultScreen(MatchEndStatus.Draw);
						}
					), ButtonType.Accent, "Принять"),
				new ButtonsModel(
					new ButtonOperation(() =>
						{
							_gameClient.SendCommand(new DeclineDrawCommand());
							_models.Utils.ClosePopUp(drawPopUpModel);
						}
					), ButtonType.Alternative, "Отказаться")
			};
			_models.Utils.ShowPopUp(drawPopUpModel);
		}

		private void OnAcceptedDrawReceived(DrawAcceptedResponse response)
		{
			// Closes the waiting popup opened by OnDrawClick, then ends as a draw unless an ending
			// is already showing.
			_models.Utils.ClosePopUp(_drawPopUpModel);

			if (!_isResultWindowShown)
			{
				ShowResultScreen(MatchEndStatus.Draw);
			}
		}

		private void OnDeclinedDrawReceived(DrawDeclinedResponse response)
		{
			// After the waiting popup closes, a one-button notice appears and play continues.
			_models.Utils.ClosePopUp(_drawPopUpModel);
			
			var drawDeclinedPopUpModel = new PopUpModel();
			drawDeclinedPopUpModel.Title = "Отказ от ничьей";
			drawDeclinedPopUpModel.Message = "Оппонент отказался принять ваше предложение. Игра продолжается";

			drawDeclinedPopUpModel.ButtonsModels = new List<ButtonsModel>()
			{
				new ButtonsModel(
					new ButtonOperation(() => {_models.Utils.ClosePopUp(drawDeclinedPopUpModel);}
					), ButtonType.Accent, "Ок")
			};
			_models.Utils.ShowPopUp(drawDeclinedPopUpModel);
		}

		private void OnSurrenderReceived(SurrenderResponse response)
		{
			if (!_isResultWindowShown)
			{
				// The opponent surrendered, so our own team is the winner.
				ShowResultScreen(MatchEndStatus.Surrender, Handlers.SessionContext.OwnerTeam);
			}
		}

		private void OnOpponentLeaveFromGameReceived(YourOpponentDisconnectedResponse response)
		{
			if (!_isResultWindowShown)
			{
				// An opponent who disconnects and one who never connects are both treated as
				// abandonment, with our team winning.
				ShowResultScreen(MatchEndStatus.Abandon, Handlers.SessionContext.OwnerTeam);
			}
		}

		private void OnOpponentDidNotConnectToGameReceived(YourOpponentDidNotConnectResponse response)
		{
			if (!_isResultWindowShown)
			{
				ShowResultScreen(MatchEndStatus.Abandon, Handlers.SessionContext.OwnerTeam);
			}
		}

		public void ChangeTeam(Types.GameTeam newTeam)
		{
			_models.Game.Room.WhoTurn.Value = newTeam.ConvertLegacy();
		}

		public void AddMoveStepToHistory(HistoryMoveInfo moveInfo)
		{
			// Assigning the observable publishes each move to the UI history one at a time; only
			// the latest move is held here.
			_models.Game.HistoryMoveInfo.Value = moveInfo;
		}

		/// <summary>
		/// The game clock reports times in seconds and the models hold milliseconds. For example,
		/// 12.3456 s gives 12345 ms; the cast truncates toward zero. The team is mapped to main or
		/// opponent by the main player's colour.
		/// </summary>
		public void UpdateTimeValue(float newTimeS, Types.GameTeam team)
		{
			// If the main player is Black, a White update goes to the opponent's clock and a Black
			// update to the main clock.
			if (_models.Game.MainPlayer.PlayerTeam == OwnerTeam.White)
			{
				if (team is Types.GameTeam.White)
				{
					_models.Game.MainPlayer.TimeMs.Value = (int)(newTimeS * 1000f);
				}
				else
				{
					_models.Game.OpponentPlayer.TimeMs.Value = (int)(newTimeS * 1000f);
				}
			}
			else
			{
				if (team is Types.GameTeam.White)
				{
					_models.Game.OpponentPlayer.TimeMs.Value = (int)(newTimeS * 1000f);
				}
				else
				{
					_models.Game.MainPlayer.TimeMs.Value = (int)(newTimeS * 1000f);
				}
			}
		}

		/// <summary>
		/// A null winnerTeam means a draw: agreed draw or stalemate. Offline, the end-game model is
		/// filled from the in-game names and teams with no ratings, and the match ends at once.
		/// </summary>
		private void ShowResultScreen(MatchEndStatus endStatus, Types.GameTeam? winnerTeam = null)
		{
			_isResultWindowShown = true;
			
			if (!IsOnline)
			{
				_models.EndGame.MainPlayer.Name = _models.Game.MainPlayer.Name;
				_models.EndGame.MainPlayer.NewRating = null;
				_models.EndGame.MainPlayer.StartRating = null;
				_models.EndGame.MainPlayer.OwnerTeam = _models.Game.MainPlayer.PlayerTeam;

				_models.EndGame.OpponentPlayer.Name = _models.Game.OpponentPlayer.Name;
				_models.EndGame.OpponentPlayer.NewRating = null;
				_models.EndGame.OpponentPlayer.StartRating = null;
				_models.EndGame.OpponentPlayer.OwnerTeam = _models.Game.OpponentPlayer.PlayerTeam;

				if (winnerTeam.HasValue)
				{
					_models.EndGame.Winner = winnerTeam.Value.ConvertLegacy();
				}

				_models.EndGame.MatchEndStatus = endStatus;
				_models.Game.EndGame();
				return;
			}

			if (winnerTeam.HasValue)
			{
				// Online, the result goes to the server first: a winner sends a win result and no
				// winner sends a draw result. The victory sound plays only when the winner is our
				// own team.
				_gameClient.SendCommand(GameResultCommand.WinResult(winnerTeam.Value));
				if (winnerTeam == Handlers.SessionContext.OwnerTeam)
				{
					SoundController.Instance.PlayVictorySound();
				}
			}
			else
			{
				_gameClient.SendCommand(GameResultCommand.DrawResult());
			}

			// The end screen comes half a second later, after game data for the room is fetched.
			_coroutineRunner.StartCoroutine(ShowResultScreenAfterDelay());

			IEnumerator ShowResultScreenAfterDelay()
			{
				yield return new UnityEngine.WaitForSeconds(0.5f);
				_gamesService.GetGameDataAsync(Handlers.SessionContext.RoomID,
				result =>
				{
					result.Match(
						data =>
						{
							// On success, names and start and end ratings come from the server,
							// and each side is picked by our team's colour.
							var ourUserData = Handlers.SessionContext.OwnerTeam == Types.GameTeam.White
								? data.WhitePlayer
								: data.BlackPlayer;
							var opponentUserData = Handlers.SessionContext.OwnerTeam == Types.GameTeam.White
								? data.BlackPlayer
								: data.WhitePlayer;

							_models.EndGame.MainPlayer.Name = ourUserData.UserName;
							_models.EndGame.MainPlayer.StartRating = ourUserData.StartRating;
							_models.EndGame.MainPlayer.NewRating = ourUserData.EndRating;
							_models.EndGame.MainPlayer.OwnerTeam =
								Handlers.SessionContext.OwnerTeam.ConvertLegacy();

							_models.EndGame.OpponentPlayer.Name = opponentUserData.UserName;
							_models.EndGame.OpponentPlayer.StartRating = opponentUserData.StartRating;
							_models.EndGame.OpponentPlayer.NewRating = opponentUserData.EndRating;
							_models.EndGame.OpponentPlayer.OwnerTeam =
								Handlers.SessionContext.OwnerTeam.GetOpposite().ConvertLegacy();

							if (winnerTeam.HasValue)
							{
								_models.EndGame.Winner = winnerTeam.Value.ConvertLegacy();
							}
						},
						error => 
						{
							// On failure, the screen falls back to local names and teams with no
							// ratings, the same as offline.
							_models.EndGame.MainPlayer.Name = _models.Game.MainPlayer.Name;
							_models.EndGame.MainPlayer.NewRating = null;
							_models.EndGame.MainPlayer.StartRating = null;
							_models.EndGame.MainPlayer.OwnerTeam = _models.Game.MainPlayer.PlayerTeam;

							_models.EndGame.OpponentPlayer.Name = _models.Game.OpponentPlayer.Name;
							_models.EndGame.OpponentPlayer.NewRating = null;
							_models.EndGame.OpponentPlayer.StartRating = null;
							_models.EndGame.OpponentPlayer.OwnerTeam = _models.Game.OpponentPlayer.PlayerTeam;

							if (winnerTeam.HasValue)
							{
								_models.EndGame.Winner = winnerTeam.Value.ConvertLegacy();
							}
						});
					// These run after either Match branch, so the end status is set and EndGame is
					// called whether the fetch succeeded or failed.
					_models.EndGame.MatchEndStatus = endStatus;
	                _models.Game.EndGame();
	            });   
			}
		}

		/// <summary>
		/// The caller supplies the winner for mate and time losses; stalemate passes none and so
		/// reports a draw online.
		/// </summary>
		public void ShowMateWinScreen(Types.GameTeam winnerTeam)
		{
			if (!_isResultWindowShown)
			{
				ShowResultScreen(MatchEndStatus.Mate, winnerTeam);
			}
		}

		public void ShowTimeLoseScreen(Types.GameTeam winnerTeam)
		{
			if (!_isResultWindowShown)
			{
				ShowResultScreen(MatchEndStatus.Time, winnerTeam);
			}
		}

		public void ShowStalemateScreen()
		{
			if (!_isResultWindowShown)
			{
				ShowResultScreen(MatchEndStatus.Stalemate);
			}
		}

		/// <summary>
		/// The account joined this game from another place, and the server has ended this
		/// connection: the game here is over, and the only way on is back to the menu.
		/// </summary>
		public void ShowDoubleAppStartMessage()
		{
			// Set before the popup so that no later response or clock ending replaces it with a
			// result screen.
			_isResultWindowShown = true;

			var doubleAppStartPopUpModel = new PopUpModel();
			doubleAppStartPopUpModel.Title = "Партия открыта в другом месте";
			doubleAppStartPopUpModel.Message = "Ваш аккаунт подключился к этой партии из другого места. Здесь партия завершена";

			doubleAppStartPopUpModel.ButtonsModels = new List<ButtonsModel>()
			{
				new ButtonsModel(new ButtonOperation(() =>
					{
						IsLeaveMessageSendNeeded = false;
						SceneManager.LoadScene(Consts.SCENES_MAIN_MENU_NAME);
					}
				), ButtonType.Accent, "Выйти")
			};
			_models.Utils.ShowPopUp(doubleAppStartPopUpModel);
		}

		private void SubscribeToModels()
		{
			// Settings handlers are attached in both modes; surrender and draw handlers only
			// online.
			_models.Settings.OnChangeSettings += OnSaveSettingsButtonPressed;
			_models.Settings.OnResetSettingsToDefault += OnDefaultSettingsButtonPressed;
			
			if (IsOnline)
			{
				_models.Game.OnSurrenderClick += OnSurrenderClick;
				_models.Game.OnDrawClick += OnDrawClick;
				_models.Game.OnExitClick += OnNetworkGameExitClick;
			}
			else
			{
				_models.Game.OnExitClick += OnLocalGameExitClick;
			}
			
			_models.Game.OnOverlayOpened += OnUiLocked;
			_models.Game.OnOverlayClosed += OnUiUnlocked;
			
			_models.EndGame.OnCloseClick += OnCloseWinScreenButtonClick;
		}

		private void UnsubscribeFromModels()
		{
		}

		private void OnUiLocked()
		{
			IsGameplayLocked = true;
		}

		private void OnUiUnlocked()
		{
			IsGameplayLocked = false;
		}

		private void OnCloseWinScreenButtonClick()
		{
			IsLeaveMessageSendNeeded = false;
      SceneManager.LoadScene(Consts.SCENES_MAIN_MENU_NAME);
		}

		private void OnSurrenderClick()
		{
			var surrenderPopUpModel = new PopUpModel();
			surrenderPopUpModel.Title = "Предупреждение";
			surrenderPopUpModel.Message = "Вы уверены, что хотите сдаться?";

			surrenderPopUpModel.ButtonsModels = new List<ButtonsModel>()
			{
				new ButtonsModel
				(new ButtonOperation(() =>
					{
						_models.Utils.ClosePopUp(surrenderPopUpModel);
						_gameClient.SendCommand(new SurrenderCommand());
						// The popup closes first, then the surrender is sent, and the opposite
						// team is recorded as winner.
						ShowResultScreen(MatchEndStatus.Surrender, Handlers.SessionContext.OwnerTeam.GetOpposite());
					}), ButtonType.Accent, "Сдаться"),
				new ButtonsModel(new ButtonOperation(() =>{_models.Utils.ClosePopUp(surrenderPopUpModel);}), ButtonType.Alternative, "Остаться")
			};
			_models.Utils.ShowPopUp(surrenderPopUpModel);
		}

		private void OnLocalGameExitClick()
		{
      SceneManager.LoadScene(Consts.SCENES_MAIN_MENU_NAME);
		}

		private void OnNetworkGameExitClick()
		{
			var exitPopUpModel = new PopUpModel();
			exitPopUpModel.Title = "Предупреждение";
			exitPopUpModel.Message = "Вы уверены, что хотите выйти из партии? При выходе победа будет автоматически присуждена оппоненту!";

			exitPopUpModel.ButtonsModels = new List<ButtonsModel>()
			{
				new ButtonsModel(new ButtonOperation(() =>
					{
						// Leaving an online game counts as a surrender: the surrender command is
						// sent and the opposite team wins.
						_gameClient.SendCommand(new SurrenderCommand());
						ShowResultScreen(MatchEndStatus.Surrender, Handlers.SessionContext.OwnerTeam.GetOpposite());
					}
				), ButtonType.Accent, "Выйти"),
				new ButtonsModel(new ButtonOperation(() =>{_models.Utils.ClosePopUp(exitPopUpModel);}), ButtonType.Alternative, "Остаться")
			};
			_models.Utils.ShowPopUp(exitPopUpModel);
		}

		private void OnDrawClick()
		{
			// Kept in a field so the accept and decline responses can close this waiting popup. It
			// is given no buttons.
			_drawPopUpModel = new PopUpModel();
			_drawPopUpModel.Title = "Ожидание ответа оппонента";
			_drawPopUpModel.Message = "Вашему оппоненту отправлено предложение о ничьей. Ожидайте его решения.";
			_models.Utils.ShowPopUp(_drawPopUpModel);
			_gameClient.SendCommand(new OfferDrawCommand());
		}

		private void InitializeModels()
		{
			// Replaces every model and observable. Both players start with empty names and the
			// Random team, and IsOnline stays false until InitializeNetwork. The settings model is
			// built from the stored fields, and the default settings are built separately.
			_models = new UiModels();
			_models.Game = new GameModel();
			_models.Game.Room = new RoomModel() {ID = null, WhoTurn = new Observable<OwnerTeam>()};

			_models.Game.MainPlayer = new PlayerModel()
				{ Name = "", Avatar = null, Background = null, TimeMs = new Observable<int>(), MaximumTimeMs = new Observable<int>(), PlayerTeam = OwnerTeam.Random};
			_models.Game.OpponentPlayer = new PlayerModel()
				{ Name = "", Avatar = null, Background = null, TimeMs = new Observable<int>(), MaximumTimeMs = new Observable<int>(), PlayerTeam = OwnerTeam.Random};

			_models.Game.HistoryMoveInfo = new Observable<HistoryMoveInfo>();
			_models.Game.IsOpenedHistory = new Observable<bool>();

			_models.EndGame = new EndGameModel();
			_models.EndGame.MainPlayer = new PlayerResultModel();
			_models.EndGame.OpponentPlayer = new PlayerResultModel();

			var fields = SettingsProvider.Fields;
			_models.Settings = fields.CreateSettingsModel(null);
			_models.Settings.IsDefault = false;

			_models.DefaultSettings = SettingsModelHelper.CreateDefaultSettingsModel();

			_models.Utils = new UtilitiesModel();
			_models.Utils.IsOnline = false;
		}

		private struct UiModels
		{
			public GameModel Game;
			public SettingsModel Settings;
			public SettingsModel DefaultSettings;
			public EndGameModel EndGame;
			public UtilitiesModel Utils;

			/// <summary>
			/// Returns the five models in the fixed order Game, Settings, DefaultSettings, EndGame,
			/// Utils for the bootstrap.
			/// </summary>
			public List<IModel> ToList()
			{
				return new List<IModel>()
				{
					Game, Settings, DefaultSettings, EndGame, Utils
				};
			}
		}

		private void OnSaveSettingsButtonPressed()
		{
    		// Saves the model, then applies the graphics. Master volume is read from
    		// SettingsProvider.Fields after saving, not from the model.
    		SettingsModelHelper.SaveSettings(_models.Settings);
			_models.Settings.GraphicSettings.Apply();

			SoundController.Instance.SetMasterVolume(SettingsProvider.Fields.Sound.MasterVolume);
		}

		private void OnDefaultSettingsButtonPressed()
		{
			// Resets through the provider; the UI settings model is not rebuilt here.
			SettingsProvider.Instance.ResetToDefaults();
		}
	}
}
