/*
 * Binds the game model to the modern game view in both directions. Model value changes (whose turn
 * it is, both clocks, move history, spectators, notifications) and key or toggle events are routed
 * to view methods. View button clicks are routed to model actions, to local handlers that open or
 * close the overlay, or to the UI game presenter for settings. Game end is routed to the UI game
 * presenter's ShowEndGame. Subscribe runs once from the constructor, and Unsubscribe mirrors it
 * line for line, so any binding added to one must be added to the other.
 */
using System.Collections.Generic;
using UI.Data;
using UI.Views;


namespace UI.Game
{
    public class ModernGamePresenter : IUnsubscribe
    {
        private UIGamePresenter _gamePresenter;
        private GameModel _gameModel;
        private ModernGameView _modernGameView;
        /// <summary>
        /// Every move-history value received through ChangeMoveHistory is appended here, in the
        /// order the changes arrive.
        /// </summary>
        private List<HistoryMoveInfo> _historyMoveInfos = new List<HistoryMoveInfo>();
        
        public ModernGamePresenter(UIGamePresenter gamePresenter,GameModel gameModel,
            ModernGameView modernGameView)
        {
            _gamePresenter = gamePresenter;
            _gameModel = gameModel;
            _modernGameView = modernGameView;
            // Initialize runs before Subscribe, so handlers start firing only after the view has
            // its model.
            _modernGameView.Initialize(gameModel);
            Subscribe();
        }
        
        public void Unsubscribe()
        {
            _gameModel.Room.WhoTurn.ValueChanged -= ChangeActivePlayer;
            _gameModel.MainPlayer.TimeMs.ValueChanged -= ChangeTimeMsMainPlayer;
            _gameModel.OpponentPlayer.TimeMs.ValueChanged -= ChangeTimeMsOpponent;
            _gameModel.HistoryMoveInfo.ValueChanged -= ChangeMoveHistory;
            _gameModel.OnEscPressed -= _modernGameView.EscActions;
            _gameModel.OnF1Pressed -= _modernGameView.ShowControls;
            _gameModel.OnCloseWindow -= _modernGameView.CloseWindow;
            _gameModel.OnToggleInfo -= _modernGameView.ToggleInfo;
            _gameModel.OnToggleRules -= _modernGameView.ToggleRules;
            _gameModel.OnToggleHistory -= _modernGameView.ToggleHistory;
            // Spectators and Notification can be null. The same null checks guard both subscribe
            // and unsubscribe, so these two bindings exist only when the observable was present.
            if (_gameModel.Spectators != null)
            {
                _gameModel.Spectators.ValueChanged -= _modernGameView.UpdateNumberSpectators;
            }
         
            if (_gameModel.Notification != null)
            {
                _gameModel.Notification.ValueChanged -= _modernGameView.UpdateNumberNotification;
            }
            // Detaches the end-game hook, so a game that ends after Unsubscribe no longer opens
            // the end-game screen through this presenter.
            _gameModel.OnGameEnd -= _gamePresenter.ShowEndGame;
            
            _modernGameView.OnRulesCloseClick -= RulesCloseClick;
            _modernGameView.OnRulesClick -= RulesClick;
            _modernGameView.OnGiveUpClick -= _gameModel.GiveUp;
            _modernGameView.OnExitClick -= _gameModel.Exit;
            _modernGameView.OnDrawClick -= _gameModel.Draw;
            _modernGameView.OnCancelClick -= _gameModel.Cancel;
            _modernGameView.OnSettingsClick -= ShowSettings;
        }
        
        private void Subscribe()
        {
            // The ValueChanged handlers take (current, previous); the private handlers below
            // forward only the current value to the view.
            _gameModel.Room.WhoTurn.ValueChanged += ChangeActivePlayer;
            _gameModel.MainPlayer.TimeMs.ValueChanged += ChangeTimeMsMainPlayer;
            _gameModel.OpponentPlayer.TimeMs.ValueChanged += ChangeTimeMsOpponent;
            _gameModel.HistoryMoveInfo.ValueChanged += ChangeMoveHistory;
            _gameModel.OnEscPressed += _modernGameView.EscActions;
            _gameModel.OnF1Pressed += _modernGameView.ShowControls;
            _gameModel.OnCloseWindow += _modernGameView.CloseWindow;
            _gameModel.OnToggleInfo += _modernGameView.ToggleInfo;
            _gameModel.OnToggleRules += _modernGameView.ToggleRules;
            _gameModel.OnToggleHistory += _modernGameView.ToggleHistory;
            if (_gameModel.Spectators != null)
            {
                _gameModel.Spectators.ValueChanged += _modernGameView.UpdateNumberSpectators;
            }
         
            if (_gameModel.Notification != null)
            {
                _gameModel.Notification.ValueChanged += _modernGameView.UpdateNumberNotification;
            }

            // Game end skips this presenter's own handlers and goes straight to the UI game
            // presenter.
            _gameModel.OnGameEnd += _gamePresenter.ShowEndGame;
            
            _modernGameView.OnRulesCloseClick += RulesCloseClick;
            _modernGameView.OnRulesClick += RulesClick;
            _modernGameView.OnGiveUpClick += _gameModel.GiveUp;
            _modernGameView.OnExitClick += _gameModel.Exit;
            _modernGameView.OnDrawClick += _gameModel.Draw;
            _modernGameView.OnCancelClick += _gameModel.Cancel;
            _modernGameView.OnSettingsClick += ShowSettings;
        }

        /// <summary>
        /// In this class, this is the only place where CloseOverlay is called.
        /// </summary>
        private void RulesCloseClick()
        {
            _gameModel.CloseOverlay();
        }

        /// <summary>
        /// Opens the overlay; the view shows the rules itself, and RulesCloseClick closes it.
        /// </summary>
        private void RulesClick()
        {
            _gameModel.OpenOverlay();
        }

        private void ChangeActivePlayer(OwnerTeam current, OwnerTeam previous)
        {
            _modernGameView.ChangeActivePlayer(current);
        }
        
        /// <summary>
        /// The clock values are int milliseconds, passed unchanged to the view, which does the
        /// formatting.
        /// </summary>
        private void ChangeTimeMsMainPlayer(int current, int previous)
        {
           _modernGameView.ChangeTimeMainPlayer(current);
        }
        
        private void ChangeTimeMsOpponent(int current, int previous)
        {
            _modernGameView.ChangeTimeOpponent(current);
        }
        
        /// <summary>
        /// The entry is stored locally first and then passed to the view, so the list and the view
        /// receive entries in the same order.
        /// </summary>
        private void ChangeMoveHistory(HistoryMoveInfo current, HistoryMoveInfo previous)
        {
            _historyMoveInfos.Add(current);
            _modernGameView.ChangeMoveHistory(current);
        }
        
        /// <summary>
        /// The model is notified first, then the UI game presenter shows the settings, and only
        /// then is the overlay opened. RulesClick opens the overlay through the same model call.
        /// </summary>
        private void ShowSettings()
        {
            _gameModel.Settings();
            _gamePresenter.ShowSettings();
            _gameModel.OpenOverlay();
        }
    }

}
