/*
 * Keeps three scroll views aligned. Scrolling the player list moves the matches grid vertically,
 * and scrolling the numbers strip moves the grid horizontally. Scrolling the matches grid moves
 * the player list vertically and the numbers strip horizontally. Listeners are added in Start and
 * removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    public class CircularTableScroller : MonoBehaviour
    {
        [SerializeField] private ScrollRect _playerScrollView;
        [SerializeField] private ScrollRect _matchesScrollView;
        [SerializeField] private ScrollRect _numbersScrollView;

        /// <summary>
        /// Set while one handler writes another view's position. Assigning normalizedPosition fires
        /// that view's onValueChanged, and without this flag the handlers would keep bouncing
        /// updates back and forth.
        /// </summary>
        private bool _isSyncing = false;

        private void Start()
        {
            _playerScrollView.onValueChanged.AddListener(OnPlayerScrollViewValueChange);
            _matchesScrollView.onValueChanged.AddListener(OnMatchesScrollViewValueChanged);
            _numbersScrollView.onValueChanged.AddListener(OnNumbersScrollViewValueChanged);
        }

        private void OnDestroy()
        {
            _playerScrollView.onValueChanged.RemoveListener(OnPlayerScrollViewValueChange);
            _matchesScrollView.onValueChanged.RemoveListener(OnMatchesScrollViewValueChanged);
            _numbersScrollView.onValueChanged.RemoveListener(OnNumbersScrollViewValueChanged);
        }

        private void OnPlayerScrollViewValueChange(Vector2 value)
        {
            if (_isSyncing)
                return;

            _isSyncing = true;
            _matchesScrollView.normalizedPosition = new Vector2(_matchesScrollView.normalizedPosition.x,  value.y);
            _isSyncing = false;
        }

        private void OnMatchesScrollViewValueChanged(Vector2 value)
        {
            if (_isSyncing)
                return;

            _isSyncing = true;
            // The player view's x is read from the matches view, the one that just moved; only y
            // follows the incoming value.
            _playerScrollView.normalizedPosition = new Vector2(_matchesScrollView.normalizedPosition.x,  value.y);
            _numbersScrollView.normalizedPosition = new Vector2(value.x, _numbersScrollView.normalizedPosition.y);
            _isSyncing = false;
        }

        private void OnNumbersScrollViewValueChanged(Vector2 value)
        {
            if (_isSyncing)
                return;

            _isSyncing = true;
            _matchesScrollView.normalizedPosition = new Vector2(value.x, _matchesScrollView.normalizedPosition.y);
            _isSyncing = false;
        }
    }
}
