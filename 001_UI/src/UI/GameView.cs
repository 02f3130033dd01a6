/*
 * In-game View that wires the menu button to OnMenuClick in Initialize and ignores the model it is
 * given. The notification count goes through ChatWidget and its "9+" cap, while the viewer count
 * is written as a plain number with no clamping.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class GameView : View
    {
        [SerializeField]
        private Button _openMenu;

        [SerializeField]
        private Button _rules;

        [SerializeField]
        private Button _controls;

        [SerializeField]
        private ChatWidget _chatWidget;
        
        [SerializeField]
        private TMP_Text _viewersCounter;
        
        public Action OnRulesClick;
        public Action OnControlsClick;
        public Action OnMenuClick;
        
        public override void Initialize(IModel model)
        {
            _openMenu.onClick.AddListener(() => 
            { 
                OnMenuClick?.Invoke();
            });
        }

        private void OpenChat()
        {
        }

        public void UpdateNotificationCounter(int numberNotifications)
        {
            _chatWidget.UpdateValue(numberNotifications);
        }
        
        public void UpdateViewersCounter(int numberViewers)
        {
            _viewersCounter.text = numberViewers.ToString();
        }
        
        protected override void Subscribe()
        {
            
        }

        /// <summary>
        /// In C#, removing a handler that is not attached leaves the delegate unchanged, so
        /// repeated calls have no effect.
        /// </summary>
        public override void Unsubscribe()
        {
            _chatWidget.OnChatClick -= OpenChat;
        }
    }
}
