/*
 * Slide-out side panel for an in-game match. A show button moves the panel between the opened and
 * closed anchor X positions with a DOTween move. The give up, exit, draw, cancel and settings
 * ControlButton widgets are relayed as plain C# events for a view to handle. The panel also owns a
 * HistoryMoves list and forwards move entries to it. Initialize must run once before use because
 * it wires every listener, and OnDestroy removes the ControlButton handlers again.
 */
using System;
using DG.Tweening;
using NaughtyAttributes;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Game
{
    public class GameControlPanel : MonoBehaviour
    {
        [SerializeField] private Button _showPanel;
        [SerializeField] private Image _showPanelIcon;
        [SerializeField] private Button _game;
        [SerializeField] private Button _friends;
        [SerializeField] private HistoryMoves _historyMoves;
        [Space]
        [SerializeField] private ControlButton _giveUp;
        [SerializeField] private ControlButton _exit;
        [SerializeField] private ControlButton _draw;
        [SerializeField] private ControlButton _cancel;
        [SerializeField] private ControlButton _settinigs;
        [Space]
        [SerializeField] private Transform _oppenedPosition;
        [SerializeField] private Transform _clossedPosition;
        
        private Vector3 _defaultPosition;
        private bool _isShowed;
        /// <summary>
        /// Cooldown length applied each time the draw button is pressed; set by SetDrawCooldown and
        /// zero until then.
        /// </summary>
        private float _drawCooldown;
        /// <summary>
        /// Current slide tween, kept so a new toggle can kill a move still in progress.
        /// </summary>
        private Tween _tween;
        
        public event Action OnHistoryToggle;
        public event Action OnGiveUpClick;
        public event Action OnExitClick;
        public event Action OnDrawClick;
        public event Action OnCancelClick;
        public event Action OnSettingsClick;
        
        protected bool IsShowed => _isShowed;
        
        public void Initialize()
        {
            _historyMoves.Initialize();
            
            _showPanel.onClick.AddListener(ToggleControlPanel);

            _game.onClick.AddListener(() => {  });
            _friends.onClick.AddListener(() => {  });
            
            _giveUp.Initialize();
            _exit.Initialize();
            _draw.Initialize();
                
            _cancel.Initialize();
            // Cancel starts out non-interactable.
            _cancel.SetInteractableStatus(false);
            
            _settinigs.Initialize();
            
            _giveUp.OnButtonClick += GiveUp;
            _exit.OnButtonClick += Exit;
            _draw.OnButtonClick += Draw;
            _cancel.OnButtonClick += Cancel;
            _settinigs.OnButtonClick += Settings;

            _defaultPosition = transform.position;
        }

        /// <summary>
        /// Starts the draw cooldown with an explicit length, independent of the stored
        /// _drawCooldown used on a click.
        /// </summary>
        public void StartDrawCooldown(float duration)
        {
            _draw.StartCooldown(duration);
        }

        /// <summary>
        /// Only stores the value: it takes effect on the next draw click and does not change a
        /// cooldown already running.
        /// </summary>
        public void SetDrawCooldown(float drawCooldown)
        {
            _drawCooldown = drawCooldown;
        }

        public void ToggleHistory()
        {
            ToggleControlPanel();
        }

        public void ChangeMoveHistory(HistoryMoveInfo historyMoveInfo)
        {
            _historyMoves.ChangeMoveHistory(historyMoveInfo);
        }

        /// <summary>
        /// Toggles only when the requested state differs, so passing the current state neither
        /// moves the panel nor raises OnHistoryToggle.
        /// </summary>
        public void SetStatusPanelShow(bool isShowed)
        {
            if (_isShowed != isShowed)
            {
                ToggleControlPanel();
            }
        }
        
        protected virtual void ToggleControlPanel()
        {
            // Raised on every toggle, before _isShowed flips.
            OnHistoryToggle?.Invoke();
            
            _isShowed = !_isShowed;
            RotateShowPanelIcon();

            // Killing the running tween first stops two DOMoveX tweens from driving the X position
            // at once when the button is tapped quickly.
            KillTween();
            if (_isShowed)
            {
                // Only X moves, over 0.2 s, toward the anchor's world X; Y and Z stay where they
                // are.
                _tween = transform.DOMoveX(_oppenedPosition.transform.position.x, .2f);
            }
            else
            {
                _tween = transform.DOMoveX( _clossedPosition.transform.position.x, .2f);
            }
        }

        private void GiveUp()
        {
            OnGiveUpClick?.Invoke();
        }
        
        private void Exit()
        {
            OnExitClick?.Invoke();
        }
        
        private void Draw()
        {
            OnDrawClick?.Invoke();
            // The cooldown starts after listeners have handled the click, using whatever value
            // SetDrawCooldown last stored.
            _draw.StartCooldown(_drawCooldown);
        }
        
        private void Cancel()
        {
            OnCancelClick?.Invoke();
        }
        
        private void Settings()
        {
            OnSettingsClick?.Invoke();
        }
        
        /// <summary>
        /// Reads IsShowed after ToggleControlPanel has already flipped it, so the icon follows the
        /// new panel state.
        /// </summary>
        private void RotateShowPanelIcon()
        {
            Quaternion rotation = _showPanelIcon.transform.rotation;
            rotation.z = 180;
            if (!IsShowed)
            {
                rotation.z = 0;
            }

            _showPanelIcon.transform.rotation = rotation;
        }
        
        private void OnDestroy()
        {
            _giveUp.OnButtonClick -= GiveUp;
            _exit.OnButtonClick -= Exit;
            _draw.OnButtonClick -= Draw;
            _cancel.OnButtonClick -= Cancel;
            _settinigs.OnButtonClick -= Settings;
        }

        private void KillTween()
        {
            if (_tween != null)
            {
                _tween.Kill();
            }
        }
    }
}
