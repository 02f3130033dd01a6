/*
 * Side bar shown during a game, with rules, controls and chat buttons plus a spectator counter.
 * Initialize attaches the button listeners, initializes both child widgets and relays the chat
 * widget's click as OnChatClick. The update methods pass counts straight to the widgets, which
 * clamp and format them.
 */
using System;
using TMPro;
using UI.Data;
using UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class GameSideBar : MonoBehaviour
    {
        [SerializeField]
        private Button _rules;
        
        [SerializeField]
        private Button _controls;
        
        [SerializeField]
        private SpectatorsCounter spectatorsCounter;
        
        [SerializeField]
        private ChatWidget _chatWidget;
        
        public event Action OnRulesClick;
        public event Action OnControlsClick;
        public event Action OnChatClick;

        public void Initialize()
        {
            _rules.onClick.AddListener(() => 
            { 
                OnRulesClick?.Invoke(); 
            });
            
            _controls.onClick.AddListener(() => 
            { 
                OnControlsClick?.Invoke();
            });
            
            spectatorsCounter.Initialize();
            _chatWidget.Initialize();
            _chatWidget.OnChatClick += OpenChat;
        }

        public void UpdateNumberSpectators(int value)
        {
	        spectatorsCounter.UpdateValue(value);
        }

        public void UpdateNumberNotification(int value)
        {
	        _chatWidget.UpdateValue(value);
        }

        private void OpenChat()
        {
	        OnChatClick?.Invoke();
        }

        /// <summary>
        /// Removes the relay added in Initialize, so the chat widget no longer calls into a
        /// destroyed side bar.
        /// </summary>
        private void OnDestroy()
        {
            _chatWidget.OnChatClick -= OpenChat;
        }
    }
}
