/*
 * Unity view for the create-game screen. It wraps a FastGame block and a GameModes block,
 * re-raises their clicks as its own OnFastGameClick and OnSelectModeClick for the presenter, and
 * passes notification counts to the chat widget. Initialize must run before the button and
 * notification methods, because it initializes and subscribes to the child blocks. When it is
 * given a CreateGameModel, it also hides the chat panel, chat widget and players panel.
 */
using System;
using Classes;
using UnityEngine;

namespace UI.Views
{
    public class CreateGameView : View
    {
        public event Action<int, int> OnFastGameClick;
        public event Action<GameMode> OnSelectModeClick;
        public event Action OnCreateGameClick;
        public event Action OnSearchGameClick;
        public event Action OnPlayWithFriendsClick;
        public event Action OnPlayWithBotsClick;
        public event Action OnRandomGameClick;
        public event Action OnSingleplayerGameClick;
        public event Action OnChatClick;

        [SerializeField, Space]
        private FastGame _fastGame;

        [SerializeField]
        private GameModes _gameModes;

        [SerializeField, Space]
        private GameObject _chatPanel;
        
        [SerializeField]
        private ChatWidget _chatWidget;

        [SerializeField]
        private PlayersPanel _playersPanel;

        /// <summary>
        /// Stored by Initialize only when the model is a CreateGameModel.
        /// </summary>
        private CreateGameModel _createGameModel;

        public override void Initialize(IModel model)
        {
            // Missing Inspector references are only logged, and Initialize goes on.
            CheckFields();
            
            if (_fastGame != null)
            {
                _fastGame.Initialize();
            }

            if (_gameModes != null)
            {
                _gameModes.Initialize();
            }

            // Subscribes before the model type check, so child clicks are forwarded even when the
            // model has the wrong type.
            Subscribe();

            if (model is CreateGameModel createGameModel == false)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'CreateGameView', Method: 'Initialize', Message: 'model is not CreateGameModel createGameModel'");
                return;
            }

            _createGameModel = createGameModel;

            // The chat and players panels start hidden on each successful Initialize.
            _chatPanel.gameObject.SetActive(false);
            _chatWidget.gameObject.SetActive(false);
            _playersPanel.gameObject.SetActive(false);
        }

        public void EnableButtons()
        {
            // Fast-game buttons follow the online state. Mode buttons are re-enabled either way,
            // but GameModes.EnableButtons then turns every mode except single-player back off.
            if (IsOnline)
            {
                _fastGame.EnableButtons();
            }
            else
            {
                _fastGame.DisableButtons();
            }
            
            _gameModes.EnableButtons();
        }

        /// <summary>
        /// Locks both blocks regardless of the online state.
        /// </summary>
        public void DisableButtons()
        {
            _fastGame.DisableButtons();
            _gameModes.DisableButtons();
        }

        /// <summary>
        /// Removes the three handlers that Subscribe adds.
        /// </summary>
        public override void Unsubscribe()
        {
            _fastGame.OnFastGameClick -= FastGame;
            _gameModes.OnSelectModeClick -= SelectMode;
            _chatWidget.OnChatClick -= OpenChat;
        }

        /// <summary>
        /// Receives the model's notification count through the presenter's subscription and shows
        /// it on the chat widget.
        /// </summary>
        public void SetupNotification(int value)
        {
            _chatWidget.UpdateValue(value);
        }

        protected override void Subscribe()
        {
            _fastGame.OnFastGameClick += FastGame;
            _gameModes.OnSelectModeClick += SelectMode;
            _chatWidget.OnChatClick += OpenChat;
        }

        /// <summary>
        /// Passes the child's values on unchanged. The presenter does the minutes-to-seconds
        /// conversion.
        /// </summary>
        private void FastGame(int mainTime, int additionalTime) =>
            OnFastGameClick?.Invoke(mainTime, additionalTime);

        private void SelectMode(GameMode gameMode) =>
            OnSelectModeClick?.Invoke(gameMode);

        private void OpenChat()
        {
        }

        /// <summary>
        /// Logs each missing serialized reference separately, so several gaps show up in one run.
        /// </summary>
        private void CheckFields()
        {
            if (_fastGame == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'ProfileWidget', Method: 'CheckFields', Message: 'profileModel == null'");
            }

            if (_gameModes == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'ProfileWidget', Method: 'Initialize', Message: '_gameModes == null'");
            }

            if (_chatPanel == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'ProfileWidget', Method: 'Initialize', Message: '_chatPanel == null'");
            }

            if (_chatWidget == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'ProfileWidget', Method: 'Initialize', Message: '_chatWidget == null'");
            }

            if (_playersPanel == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'ProfileWidget', Method: 'Initialize', Message: '_playersPanel == null'");
            }
        }
    }
}
