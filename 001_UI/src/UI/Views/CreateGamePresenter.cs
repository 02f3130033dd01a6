/*
 * Connects the create-game screen to its model. Fast-game and mode clicks from the view go to
 * CreateGameModel, and notification counts from the model go to the view. It also listens to an
 * online flag and, once a Swiss tournament lobby is set, to the player's participant status. After
 * each change it recomputes whether the game buttons should be enabled. Unsubscribe removes the
 * handlers this class attaches.
 */
using System;
using Classes;

namespace UI.Views
{
    public class CreateGamePresenter : IUnsubscribe
    {
        private readonly CreateGameModel _createGameModel;
        private readonly CreateGameView _createGameView;
        private readonly UIMenuPresenter _uiMenuPresenter;

        /// <summary>
        /// Set by SetOnlineStatus and null until then, which is why Unsubscribe checks it for null.
        /// </summary>
        private Observable<bool> _isOnline;
        /// <summary>
        /// Current tournament lobby. SetSwissTournamentLobby replaces it and moves the
        /// participant-status handler to the new lobby.
        /// </summary>
        private SwissTournamentLobby _swissTournamentLobby;

        public CreateGamePresenter(UIMenuPresenterBase presenter, CreateGameModel createGameModel, CreateGameView createGameView)
        {
            // Only a UIMenuPresenter is accepted. Any other type logs an error, and the
            // constructor returns before any field is set or any event is subscribed.
            if (presenter is UIMenuPresenter uiMenuPresenter == false)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'CreateGamePresenter', Method: 'ctor', Message: 'presenter is not UIMenuPresenter'");
                return;
            }

            _uiMenuPresenter = uiMenuPresenter;
            _createGameModel = createGameModel;
            _createGameView = createGameView;

            createGameView.Initialize(createGameModel);
            Subscribe();
        }

        public void SetOnlineStatus(Observable<bool> isOnline)
        {
            _isOnline = isOnline;
            _isOnline.ValueChanged += ChangeOnlineStatus;
            // Applies the current value at once, so the view matches it without waiting for a
            // change event. ChangeOnlineStatus ignores the second argument.
            ChangeOnlineStatus(isOnline, false);
        }

        public void SetSwissTournamentLobby(in SwissTournamentLobby swissTournamentLobby)
        {
            // Detaches from the previous lobby first, so a replaced lobby no longer drives the
            // buttons and the handler is not attached twice.
            if (_swissTournamentLobby != null)
            {
                _swissTournamentLobby.TournamentHeaderModel.ParticipantStatus.ValueChanged -= SetParticipantStatus;
            }

            _swissTournamentLobby = swissTournamentLobby;
            _swissTournamentLobby.TournamentHeaderModel.ParticipantStatus.ValueChanged += SetParticipantStatus;
            // Recomputes straight away from the new lobby's current status.
            SetInteractableStatusButtons();
        }

        public void Unsubscribe()
        {
            _createGameView.OnFastGameClick -= FastGame;
            _createGameView.OnSelectModeClick -= SelectMode;

            if (_isOnline != null)
            {
                _isOnline.ValueChanged -= ChangeOnlineStatus;
            }

            if (_swissTournamentLobby != null)
            {
                _swissTournamentLobby.TournamentHeaderModel.ParticipantStatus.ValueChanged -= SetParticipantStatus;
            }

            // The view and optional handlers are removed before this check, so a null model only
            // skips removing the notification handler.
            if (_createGameModel == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'CreateGamePresenter', Method: 'Unsubscribe', Message: '_createGameModel == null'");
                return;
            }

            _createGameModel.OnChangeNotificationCount -= _createGameView.SetupNotification;
        }

        private void Subscribe()
        {
            _createGameView.OnFastGameClick += FastGame;
            _createGameView.OnSelectModeClick += SelectMode;

            if (_createGameModel == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'CreateGamePresenter', Method: 'Subscribe', Message: '_createGameModel == null'");
                return;
            }

            _createGameModel.OnChangeNotificationCount += _createGameView.SetupNotification;
        }

        private void FastGame(int mainTime, int additionalTime)
        {
            // The view reports main time in minutes and the model receives seconds, so 3 becomes
            // 180. Additional time is passed on unchanged.
            var secondMainTime = mainTime * 60;
            _createGameModel.FastGame(secondMainTime, additionalTime);
        }

        private void SelectMode(GameMode gameMode)
        {
            // Each mode maps to one model call. A GameMode value not listed here is ignored.
            switch (gameMode)
            {
                case GameMode.CreateGame:
                    _createGameModel.CreateGame();
                    break;

                case GameMode.FindGame:
                    _createGameModel.SearchGame();
                    break;

                case GameMode.PlayWithFriends:
                    _createGameModel.PlayWithFriends();
                    break;

                case GameMode.PlayWithBots:
                    _createGameModel.PlayWithBots();
                    break;

                case GameMode.RandomGame:
                    _createGameModel.RandomGame();
                    break;

                case GameMode.SinglePlayerGame:
                    // Single-player opens the game configuration window through the menu presenter
                    // before notifying the model.
                    _uiMenuPresenter.ShowGameConfigurationWindow();
                    _createGameModel.SinglePlayerGame();
                    break;
            }
        }

        /// <summary>
        /// Both the new and the previous status are ignored, and the whole button state is
        /// recomputed from the lobby.
        /// </summary>
        private void SetParticipantStatus(Data.ParticipantStatus current, Data.ParticipantStatus previous) =>
            SetInteractableStatusButtons();

        private void SetInteractableStatusButtons()
        {
            // With no lobby, no header, or an online flag equal to false, no tournament lock
            // applies, and the view's EnableButtons decides what is active.
            if (_swissTournamentLobby == null ||
                _swissTournamentLobby.TournamentHeaderModel == null ||
                _isOnline == false)
            {
                _createGameView.EnableButtons();
                return;
            }

            // Buttons lock only while the player is signed on to a tournament that has started and
            // still has tours left. For example, 2 of 5 passed tours after the start date disables
            // them, and 5 of 5 enables them again.
            if (_swissTournamentLobby.TournamentHeaderModel.ParticipantStatus == Data.ParticipantStatus.SignedOn &&
                _swissTournamentLobby.TournamentHeaderModel.StartDate < DateTime.Now &&
                _swissTournamentLobby.TournamentHeaderModel.PassedTours < _swissTournamentLobby.TournamentHeaderModel.TotalTours)
            {
                _createGameView.DisableButtons();
                return;
            }

            _createGameView.EnableButtons();
        }

        /// <summary>
        /// Switches the view's online look, then recomputes the button state, which depends on the
        /// online flag.
        /// </summary>
        private void ChangeOnlineStatus(bool isOnline, bool previous)
        {
            if (isOnline == false)
            {
                _createGameView.SetOffline();
            }
            else
            {
                _createGameView.SetOnline();
            }

            SetInteractableStatusButtons();
        }
    }
}
