/*
 * Connects a GameModel to a ClassicGameView for one classic match. The constructor initializes the
 * view from the model first and subscribes second, so the view already holds its starting state
 * when the first model change arrives. Model value changes (whose turn, each player's clock, new
 * history entries, history panel state) are forwarded to matching view methods. Model input events
 * go straight to view handlers, and view button events go back to model actions or to the
 * UIGamePresenter. Unsubscribe removes the same handlers Subscribe adds and must be called before
 * the presenter is dropped, or the model keeps calling into the view.
 */
using System.Collections.Generic;
using UI.Data;
using UI.Views;

namespace UI.Game
{
    public class ClassicGamePresenter : IUnsubscribe
    {
        private UIGamePresenter _gamePresenter;
        private GameModel _gameModel;
        private ClassicGameView _classicGameView;
        /// <summary>
        /// Each history entry that arrives through ChangeMoveHistory is appended here in arrival
        /// order; the constructor replaces this list with a new empty one.
        /// </summary>
        private List<HistoryMoveInfo> _historyMoveInfos = new(); 

        public ClassicGamePresenter(UIGamePresenter gamePresenter, GameModel gameModel, ClassicGameView classicGameView)
        {
            _gamePresenter = gamePresenter;
            _gameModel = gameModel;
            _classicGameView = classicGameView;
            _historyMoveInfos = new List<HistoryMoveInfo>();
            // The view reads its starting values (turn, history panel state, draw cooldown) from
            // the model here; later changes reach it only through the handlers attached in
            // Subscribe.
            _classicGameView.Initialize(gameModel);
            Subscribe();
        }

        /// <summary>
        /// Mirrors Subscribe handler for handler, including the null checks on Spectators and
        /// Notification, which are evaluated again at this point.
        /// </summary>
        public void Unsubscribe()
        {
            _gameModel.Room.WhoTurn.ValueChanged -= ChangeActivePlayer;
            _gameModel.MainPlayer.TimeMs.ValueChanged -= ChangeTimeMsMainPlayer;
            _gameModel.OpponentPlayer.TimeMs.ValueChanged -= ChangeTimeMsOpponent;
            _gameModel.HistoryMoveInfo.ValueChanged -= ChangeMoveHistory;
            _gameModel.IsOpenedHistory.ValueChanged -= ChangePanelsShowStatus;
            
            _gameModel.OnEscPressed -= _classicGameView.EscActions;
            _gameModel.OnF1Pressed -= _classicGameView.ShowControls;
            _gameModel.OnCloseWindow -= _classicGameView.CloseWindow;
            _gameModel.OnToggleInfo -= _classicGameView.ToggleInfo;
            _gameModel.OnToggleRules -= _classicGameView.ToggleRules;
            _gameModel.OnToggleHistory -= _classicGameView.ToggleHistory;
            // The end-of-game event goes to the outer UIGamePresenter, not to the view.
            _gameModel.OnGameEnd -= _gamePresenter.ShowEndGame;
            _gameModel.OnDrawCooldownStart -= _classicGameView.StartDrawCooldown;
            
            if (_gameModel.Spectators != null)
                _gameModel.Spectators.ValueChanged -= _classicGameView.UpdateNumberSpectators;
            
            if (_gameModel.Notification != null)
                _gameModel.Notification.ValueChanged -= _classicGameView.UpdateNumberNotification;
            
            _classicGameView.OnRulesCloseClick -= RulesCloseClick;
            _classicGameView.OnRulesClick -= RulesClick;
            _classicGameView.OnGiveUpClick -= _gameModel.GiveUp;
            _classicGameView.OnExitClick -= _gameModel.Exit;
            _classicGameView.OnDrawClick -= _gameModel.Draw;
            _classicGameView.OnCancelClick -= CancelMove;
            _classicGameView.OnSettingsClick -= ShowSettings;
        }

        private void Subscribe()
        {
            _gameModel.Room.WhoTurn.ValueChanged += ChangeActivePlayer;
            _gameModel.MainPlayer.TimeMs.ValueChanged += ChangeTimeMsMainPlayer;
            _gameModel.OpponentPlayer.TimeMs.ValueChanged += ChangeTimeMsOpponent;
            _gameModel.HistoryMoveInfo.ValueChanged += ChangeMoveHistory;
            _gameModel.IsOpenedHistory.ValueChanged += ChangePanelsShowStatus;
            
            _gameModel.OnEscPressed += _classicGameView.EscActions;
            _gameModel.OnF1Pressed += _classicGameView.ShowControls;
            _gameModel.OnCloseWindow += _classicGameView.CloseWindow;
            _gameModel.OnToggleInfo += _classicGameView.ToggleInfo;
            _gameModel.OnToggleRules += _classicGameView.ToggleRules;
            _gameModel.OnToggleHistory += _classicGameView.ToggleHistory;
            _gameModel.OnGameEnd += _gamePresenter.ShowEndGame;
            _gameModel.OnDrawCooldownStart += _classicGameView.StartDrawCooldown;
            
            if (_gameModel.Spectators != null)
                _gameModel.Spectators.ValueChanged += _classicGameView.UpdateNumberSpectators;
            
            if (_gameModel.Notification != null)
                _gameModel.Notification.ValueChanged += _classicGameView.UpdateNumberNotification;

            _classicGameView.OnRulesCloseClick += RulesCloseClick;
            _classicGameView.OnRulesClick += RulesClick;
            _classicGameView.OnGiveUpClick += _gameModel.GiveUp;
            _classicGameView.OnExitClick += _gameModel.Exit;
            _classicGameView.OnDrawClick += _gameModel.Draw;
            _classicGameView.OnCancelClick += CancelMove;
            _classicGameView.OnSettingsClick += ShowSettings;
        }

        /// <summary>
        /// Closing the rules panel in the view closes the model's overlay, and RulesClick below
        /// opens it, so the model's overlay state follows the rules panel.
        /// </summary>
        private void RulesCloseClick() => _gameModel.CloseOverlay();

        private void RulesClick() => _gameModel.OpenOverlay();

        private void CancelMove()
        {
            _gameModel.Cancel();
        }

        /// <summary>
        /// These value-change handlers pass on only the current value; the previous value is
        /// ignored.
        /// </summary>
        private void ChangeActivePlayer(OwnerTeam current, OwnerTeam previous)
        {
            _classicGameView.ChangeActivePlayer(current);
        }

        /// <summary>
        /// Clock values are in milliseconds, as the TimeMs source shows, and the view passes them
        /// to both scoreboards of that player.
        /// </summary>
        private void ChangeTimeMsMainPlayer(int current, int previous)
        {
            _classicGameView.ChangeTimeMainPlayer(current);
        }

        private void ChangeTimeMsOpponent(int current, int previous)
        {
            _classicGameView.ChangeTimeOpponentPlayer(current);
        }

        /// <summary>
        /// Each change of HistoryMoveInfo counts as one new move: the current entry is kept locally
        /// and also appended in the view.
        /// </summary>
        private void ChangeMoveHistory(HistoryMoveInfo current, HistoryMoveInfo previous)
        {
            _historyMoveInfos.Add(current);
            _classicGameView.ChangeMoveHistory(current);
        }

        private void ChangePanelsShowStatus(bool current, bool previous)
        {
            _classicGameView.ChangePanelsShowStatus(current);
        }

        /// <summary>
        /// Order of steps: the model's Settings action runs first, then the outer presenter shows
        /// the settings screen, then the model's overlay is marked open.
        /// </summary>
        private void ShowSettings()
        {
            _gameModel.Settings();
            _gamePresenter.ShowSettings();
            _gameModel.OpenOverlay();
        }
    }
}
