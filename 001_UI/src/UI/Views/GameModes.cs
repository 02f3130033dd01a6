/*
 * Holds the game mode buttons and reports the clicked GameMode through OnSelectModeClick. Enabling
 * re-activates every button, then turns off all but SinglePlayerGame, so single-player is the only
 * mode that can become clickable. Disabling turns them all off. Handlers are attached in
 * Initialize and removed when the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Views
{
    public class GameModes : MonoBehaviour
    {
        [SerializeField]
        private List<ModeButton> _modes;

        public event System.Action<GameMode> OnSelectModeClick;

        public void Initialize()
        {
            foreach (var modeButton in _modes)
            {
                modeButton.Initialize();
            }
            // Buttons are initialized first, so their theme colors are loaded before EnableButtons
            // applies them.
            EnableButtons();
            Subscribe();
        }

        public void EnableButtons()
        {
            foreach (var modeButton in _modes)
            {
                modeButton.SetInteractableTrue();
            }
            // Runs after the loop, so the later SetInteractableFalse wins for each
            // non-single-player button.
            TempDisableButtons();
        }

        public void DisableButtons()
        {
            foreach (var modeButton in _modes)
            {
                modeButton.SetInteractableFalse();
            }
        }

        private void TempDisableButtons()
        {
            foreach (var modeButton in _modes)
            {
                if (modeButton.GameMode != GameMode.SinglePlayerGame)
                {
                    modeButton.SetInteractableFalse();
                }
            }
        }
        private void Subscribe()
        {
            foreach (var modeButton in _modes)
            {
                modeButton.OnButtonClick += SelectMode;
            }
        }

        private void Unsubscribe()
        {
            foreach (var modeButton in _modes)
            {
                modeButton.OnButtonClick -= SelectMode;
            }
        }

        /// <summary>
        /// Removes the button handlers when this component is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            Unsubscribe();
        }

        private void SelectMode(GameMode gameMode) =>
            OnSelectModeClick?.Invoke(gameMode);
    }
}
