/*
 * Modern game screen: it initializes its child widgets from a GameModel and forwards time, turn,
 * history and counter updates to them. Clicks from the top bar, control panel and info window
 * become the view's own events. The rules and controls buttons both open the same InfoOverview
 * object. Initialize must run with a GameModel before Subscribe or Unsubscribe, since both use the
 * stored model's DrawCooldown.
 */
using System;
using UI.Data;
using UnityEngine;

namespace UI.Game
{
    public class ModernGameView : View
    {
        [SerializeField] private GameTopBar _gameTopBar;
        [SerializeField] private InfoOverview _infoOverview;
        [SerializeField] private GameControlPanelModern _gameControlPanelModern;
        [Space]
        [SerializeField] private SpectatorsCounter _spectatorsCounter;
        [SerializeField] private ChatWidget _chatWidget;
        
        private GameModel _gameModel;
        
        public event Action OnRulesCloseClick;
        public event Action OnRulesClick;
        public event Action OnGiveUpClick;
        public event Action OnExitClick;
        public event Action OnDrawClick;
        public event Action OnCancelClick;
        public event Action OnSettingsClick;
        
        public override void Initialize(IModel model)
        {
            // Any other model type returns here, leaving the widgets uninitialized and nothing
            // subscribed.
            if (model is not(GameModel gameModel))
            {
                return;
            }

            _gameModel = gameModel;
            
            _gameTopBar.Initialize();
            _gameTopBar.SetData(gameModel);
            
            _infoOverview.Initialize();
            
            _gameControlPanelModern.Initialize();
            
            _spectatorsCounter.Initialize();
            _chatWidget.Initialize();
            
            // Seeds the panel with the current cooldown; later changes arrive through the
            // ValueChanged subscription.
            _gameControlPanelModern.SetDrawCooldown(gameModel.DrawCooldown.Value);
            
            // The info window starts hidden; because CloseInfo runs before Subscribe,
            // OnRulesCloseClick already fires here for anyone listening.
            CloseInfo();
            Subscribe();
        }

        public void ChangeActivePlayer(OwnerTeam team)
        {
            _gameTopBar.SetActivePlayer(team);
        }
        
        public void ChangeTimeMainPlayer(int current)
        {
            _gameTopBar.ChangeTimeMainPlayer(current);
        }

        public void ChangeTimeOpponent(int current)
        {
            _gameTopBar.ChangeTimeOpponent(current);
        }
        
        public void ChangeMoveHistory(HistoryMoveInfo current)
        {
            _gameControlPanelModern.ChangeMoveHistory(current);
        }
        
        public void ShowControls()
        {
            _infoOverview.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// Escape only hides the info window; it does not touch the control panel.
        /// </summary>
        public void EscActions()
        {
            _infoOverview.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Only the new value is shown; previous is ignored.
        /// </summary>
        public void UpdateNumberSpectators(int current, int previous)
        {
            _spectatorsCounter.UpdateValue(current);
        }
        
        public void UpdateNumberNotification(int current, int previous)
        {
            _chatWidget.UpdateValue(current);
        }

        public void CloseWindow()
        {
            _infoOverview.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// ToggleInfo and ToggleRules do the same thing: they flip the info window's activeSelf.
        /// </summary>
        public void ToggleInfo()
        {
            _infoOverview.gameObject.SetActive(!_infoOverview.gameObject.activeSelf);
        }
        
        public void ToggleRules()
        {
            _infoOverview.gameObject.SetActive(!_infoOverview.gameObject.activeSelf);
        }
        
        public void ToggleHistory()
        {
            _gameControlPanelModern.ToggleHistory();
        }
        
        /// <summary>
        /// Every handler added here must be removed with the same method group in Unsubscribe, or
        /// the model and child widgets keep references to this view.
        /// </summary>
        protected override void Subscribe()
        {
            _gameModel.DrawCooldown.ValueChanged += SetDrawCooldown;
            
            _gameTopBar.OnRulesClick += OpenRules;
            _gameTopBar.OnControlsClick += OpenControls;
            
            _infoOverview.OnCloseClick += CloseInfo;
            
            _gameControlPanelModern.OnGiveUpClick += GiveUpClick;
            _gameControlPanelModern.OnExitClick += ExitClick;
            _gameControlPanelModern.OnDrawClick += DrawClick;
            _gameControlPanelModern.OnCancelClick += CancelClick;
            _gameControlPanelModern.OnSettingsClick += SettingsClick;

            _chatWidget.OnChatClick += ShowChat;
        }

        public override void Unsubscribe()
        {
            _gameModel.DrawCooldown.ValueChanged -= SetDrawCooldown;
            
            _gameTopBar.OnRulesClick -= OpenRules;
            _gameTopBar.OnControlsClick -= OpenControls;
            
            _infoOverview.OnCloseClick -= CloseInfo;
            
            _gameControlPanelModern.OnGiveUpClick -= GiveUpClick;
            _gameControlPanelModern.OnExitClick -= ExitClick;
            _gameControlPanelModern.OnDrawClick -= DrawClick;
            _gameControlPanelModern.OnCancelClick -= CancelClick;
            _gameControlPanelModern.OnSettingsClick -= SettingsClick;
            
            _chatWidget.OnChatClick -= ShowChat;
        }
        
        /// <summary>
        /// Raises OnRulesClick before showing the window, while OpenControls only shows it.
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
        
        private void ShowChat()
        {
            
        }
        
        /// <summary>
        /// Also the handler for the window's close button, so every close raises OnRulesCloseClick.
        /// </summary>
        private void CloseInfo()
        {
            OnRulesCloseClick?.Invoke();
            _infoOverview.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// These handlers re-raise the panel's events unchanged, so outside code subscribes to the
        /// view rather than to the panel.
        /// </summary>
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

        private void SettingsClick()
        {
            OnSettingsClick?.Invoke();
        }

        /// <summary>
        /// Matches the (current, previous) shape of DrawCooldown.ValueChanged; only current is
        /// passed on, and it applies from the next draw click.
        /// </summary>
        private void SetDrawCooldown(float current, float previous)
        {
            _gameControlPanelModern.SetDrawCooldown(current);
        }
    }
}
