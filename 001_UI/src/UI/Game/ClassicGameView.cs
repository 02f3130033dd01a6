/*
 * In-match screen for classic play. Initialize accepts only a GameModel; for any other model it
 * returns with nothing set up. It prepares the side bar, the info overlay and the control panel,
 * and seeds the panel with room ID, players, whose turn, history panel state and draw cooldown.
 * Clicks from those child widgets are raised again as this view's own events, which
 * ClassicGamePresenter routes to the model, while the presenter calls the public methods to push
 * model changes in. A single info overlay GameObject serves rules, controls and F1, and
 * DrawCooldown is the only model value the view listens to itself.
 */
using System;
using UI.Data;
using UnityEngine;

namespace UI.Game
{
    public class ClassicGameView : View
    {
        [SerializeField] private GameSideBar _gameSideBar;
        [SerializeField] private InfoOverview _infoOverview;
        [SerializeField] private GameControlPanelClassic _gameControlPanelClassic;

        /// <summary>
        /// Set only in Initialize; Subscribe, Unsubscribe and StartDrawCooldown dereference it, so
        /// they need Initialize to have run with a GameModel first.
        /// </summary>
        private GameModel _gameModel;

        public event Action OnHistoryToggle;
        public event Action OnRulesClick;
        public event Action OnRulesCloseClick;
        public event Action OnGiveUpClick;
        public event Action OnExitClick;
        public event Action OnDrawClick;
        public event Action OnCancelClick;
        public event Action OnSettingsClick;
        
        public override void Initialize(IModel model)
        {
            // A non-GameModel argument returns here, leaving every child widget uninitialized and
            // no handler attached.
            if (!(model is GameModel gameModel))
                return;

            _gameModel = gameModel;
            _gameSideBar.Initialize();
            _infoOverview.Initialize();
            _gameControlPanelClassic.Initialize();
            _gameControlPanelClassic.SetID(gameModel.Room.ID);
            _gameControlPanelClassic.SetPlayers(gameModel.MainPlayer, gameModel.OpponentPlayer);
            _gameControlPanelClassic.ChangeActivePlayer(gameModel.Room.WhoTurn.Value);
            _gameControlPanelClassic.SetStatusPanelShow(gameModel.IsOpenedHistory.Value);
            _gameControlPanelClassic.SetDrawCooldown(gameModel.DrawCooldown.Value);
            // Closing at start also raises OnRulesCloseClick, before the presenter has subscribed,
            // so no one hears it.
            CloseInfo();
            // Subscribe comes last, after the panel has received all its starting values.
            Subscribe();
        }

        /// <summary>
        /// Passes the DrawCooldown value object itself, where Initialize passed only its current
        /// Value.
        /// </summary>
        public void StartDrawCooldown()
        {
            _gameControlPanelClassic.StartDrawCooldown(_gameModel.DrawCooldown);
        }

        public void ChangeActivePlayer(OwnerTeam team)
        {
            _gameControlPanelClassic.ChangeActivePlayer(team);
        }

        public void ChangeTimeMainPlayer(int current)
        {
            _gameControlPanelClassic.ChangeTimeMainPlayer(current);
        }

        public void ChangeTimeOpponentPlayer(int current)
        {
            _gameControlPanelClassic.ChangeTimeOpponentPlayer(current);
        }

        public void ChangeMoveHistory(HistoryMoveInfo current)
        {
            _gameControlPanelClassic.ChangeMoveHistory(current);
        }


        /// <summary>
        /// The previous count from the change event is dropped; the side bar receives only the new
        /// count.
        /// </summary>
        public void UpdateNumberSpectators(int value, int previous)
        {
            _gameSideBar.UpdateNumberSpectators(value);
        }

        public void UpdateNumberNotification(int value, int previous)
        {
            _gameSideBar.UpdateNumberNotification(value);
        }
        
        public void ChangePanelsShowStatus(bool value)
        {
            _gameControlPanelClassic.SetStatusPanelShow(value);
        }

        /// <summary>
        /// F1 shows the same overlay used for rules and controls. EscActions and CloseWindow hide
        /// it without raising OnRulesCloseClick, unlike CloseInfo, so on those paths the model's
        /// CloseOverlay is not called.
        /// </summary>
        public void ShowControls()
        {
            _infoOverview.gameObject.SetActive(true);
        }

        public void EscActions()
        {
            _infoOverview.gameObject.SetActive(false);
        }
        
        public void CloseWindow()
        {
            _infoOverview.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// ToggleInfo and ToggleRules both flip the overlay based on its own activeSelf, so
        /// repeated presses alternate between shown and hidden, and neither raises an event.
        /// </summary>
        public void ToggleInfo()
        {
            _infoOverview.gameObject.SetActive(!_infoOverview.gameObject.activeSelf);
        }
        
        public void ToggleRules()
        {
            _infoOverview.gameObject.SetActive(!_infoOverview.gameObject.activeSelf);
        }

        /// <summary>
        /// Listens to DrawCooldown and to the child widgets' clicks; Unsubscribe removes the same
        /// set.
        /// </summary>
        protected override void Subscribe()
        {
            _gameModel.DrawCooldown.ValueChanged += SetDrawCooldown;
            _gameSideBar.OnRulesClick += OpenRules;
            _gameSideBar.OnControlsClick += OpenControls;
            _gameSideBar.OnChatClick += OpenChat;
            _infoOverview.OnCloseClick += CloseInfo;
            _gameControlPanelClassic.OnGiveUpClick += GiveUpClick;
            _gameControlPanelClassic.OnExitClick += ExitClick; 
            _gameControlPanelClassic.OnDrawClick += DrawClick; 
            _gameControlPanelClassic.OnCancelClick += CancelClick;
            _gameControlPanelClassic.OnSettingsClick += ShowSettings;
        }

        public override void Unsubscribe()
        {
            _gameModel.DrawCooldown.ValueChanged -= SetDrawCooldown;
            _gameSideBar.OnRulesClick -= OpenRules;
            _gameSideBar.OnControlsClick -= OpenControls;
            _gameSideBar.OnChatClick -= OpenChat;
            _infoOverview.OnCloseClick -= CloseInfo;
            _gameControlPanelClassic.OnGiveUpClick -= GiveUpClick;
            _gameControlPanelClassic.OnExitClick -= ExitClick; 
            _gameControlPanelClassic.OnDrawClick -= DrawClick; 
            _gameControlPanelClassic.OnCancelClick -= CancelClick;
            _gameControlPanelClassic.OnSettingsClick -= ShowSettings;
        }
        
        public void ToggleHistory()
        {
            _gameControlPanelClassic.ToggleHistory();
        }

        /// <summary>
        /// OnRulesClick fires before the overlay is shown, so the model's OpenOverlay runs first.
        /// </summary>
        private void OpenRules()
        {
            OnRulesClick?.Invoke();
            _infoOverview.gameObject.SetActive(true);
        }

        private void OpenControls()
        {
            _infoOverview.gameObject.SetActive(true);
        }

        private void OpenChat()
        {
            return;
        }
        
        /// <summary>
        /// Raises OnRulesCloseClick on every close made this way, both from the overlay's own close
        /// button and from the call in Initialize.
        /// </summary>
        private void CloseInfo()
        {
            OnRulesCloseClick?.Invoke();
            _infoOverview.gameObject.SetActive(false);
        }
        
        private void GiveUpClick()
        {
            OnGiveUpClick?.Invoke();
        }

        private void ExitClick()
        {
            OnExitClick?.Invoke();
        }
        
        private void DrawClick()
        {
            OnDrawClick?.Invoke();
        }

        private void CancelClick()
        {
            OnCancelClick?.Invoke();
        }
        
        private void ShowSettings()
        {
            OnSettingsClick?.Invoke();
        }

        /// <summary>
        /// Each later change of DrawCooldown is handed to the panel as a plain number.
        /// </summary>
        private void SetDrawCooldown(float current, float previous)
        {
            _gameControlPanelClassic.SetDrawCooldown(current);
        }
    }
}
