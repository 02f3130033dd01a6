/*
 * Plays the end-of-game reveal with DOTween. Each call builds a new Sequence that first puts the
 * backdrop, window, separator, title, reason and both player panels into a hidden start state,
 * then slides them back to the positions they had in the scene while fading them in. The target
 * positions are read from the transforms on every run, so they come from the scene layout and not
 * from stored constants. The minimize and exit groups are hidden directly and fade in with the
 * last group of tweens, and the sequence is killed when the object is destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

namespace UI.Game
{
    public class EndGameAnimator : MonoBehaviour
    {
        /// <summary>
        /// Dim backdrop behind the window; it fades only to 0.6 alpha, not to fully opaque.
        /// </summary>
        [SerializeField] private Image _substrate;
        
        [Space]
        [SerializeField] private Image _window;
        /// <summary>
        /// Marker transforms: only their world X or Y is read, as the offscreen point each element
        /// slides in from.
        /// </summary>
        [SerializeField] private Transform _windowStartPosition;
        
        [Space]
        [SerializeField] private Image _separator;
        
        [Space]
        [SerializeField] private TMP_Text _title;
        [SerializeField] private Transform _titleStartPosition;
        
        [Space]
        [SerializeField] private TMP_Text _reason;
        [SerializeField] private Transform _reasonStartPosition;
        
        [Space]
        [SerializeField] private CanvasGroup _mainPlayer;
        [SerializeField] private Transform _startPositionMainPlayer;
        
        [Space]
        [SerializeField] private CanvasGroup _opponentPlayer;
        [SerializeField] private Transform _startPositionOpponentPlayer;
        
        [Space]
        [SerializeField] private CanvasGroup _minimize;
        [SerializeField] private CanvasGroup _exit;
        
        /// <summary>
        /// Kept so that a repeated StartAnimation call or OnDestroy can kill the running sequence.
        /// </summary>
        private Sequence _sequence;

        /// <summary>
        /// Slide targets, overwritten by StartConfiguration on every run with the transforms'
        /// current world positions.
        /// </summary>
        private float _defaultWindowPositionX;

        private float _defaultTitlePositionY;
        private float _defaultReasonPositionY;
        
        private float _defaultMainPlayerPositionY;
        private float _defaultOpponentPlayerPositionY;

        public void StartAnimation()
        {
            if (_sequence != null && _sequence.IsActive())
            {
                // Kill(true) completes the old sequence before killing it, so every element snaps
                // to its end value and the positions read next are the scene ones.
                _sequence.Kill(true);
            }
            _sequence = DOTween.Sequence();
            
            // Saves the scene positions as targets before moving anything; a running sequence is
            // completed first, so the saved positions are its final ones.
            StartConfiguration();

            // Joined at time zero alongside the zero-duration resets, so the window slides in
            // during 0–0.5 s.
            _sequence.Join(_window.transform.DOMoveX(_defaultWindowPositionX, 0.5f));
            // Append starts after the 0.5 s window tween: the backdrop and separator fade during
            // 0.5–1.0 s, and the append at the next step puts the title, reason, players and
            // buttons together at 1.0–1.5 s, for 1.5 s in total.
            _sequence.Append(_substrate.DOFade(0.6f, 0.5f));
            
            _sequence.Join(_separator.DOFade(1f, 0.5f));
            
            _sequence.Append(_title.transform.DOMoveY(_defaultTitlePositionY, 0.5f));
            _sequence.Join(_title.DOFade(1f, 0.5f));
            _sequence.Join(_reason.transform.DOMoveY(_defaultReasonPositionY, 0.5f));
            _sequence.Join(_reason.DOFade(1f, 0.5f));

            _sequence.Join(_mainPlayer.transform.DOMoveY(_defaultMainPlayerPositionY, 0.5f));
            _sequence.Join(_mainPlayer.DOFade(1f, 0.5f));
            _sequence.Join(_opponentPlayer.transform.DOMoveY(_defaultOpponentPlayerPositionY, 0.5f));
            _sequence.Join(_opponentPlayer.DOFade(1f, 0.5f));
            
            _sequence.Join(_minimize.DOFade(1f, 0.5f));
            _sequence.Join(_exit.DOFade(1f, 0.5f));
        }

        private void StartConfiguration()
        {
            // Zero-duration tweens joined at the sequence's start put each element into its hidden
            // start state as the first step of the sequence.
            _sequence.Join(_substrate.DOFade(0f, 0f));
            
            // Read before the move tween below is added; that tween has not run yet, so this is
            // still the element's scene position.
            _defaultWindowPositionX = _window.transform.position.x;
            _sequence.Join(_window.transform.DOMoveX(_windowStartPosition.position.x, 0f));
            
            _sequence.Join(_separator.DOFade(0f, 0f));
            
            _defaultTitlePositionY = _title.transform.position.y;
            _sequence.Join(_title.transform.DOMoveY(_titleStartPosition.position.y, 0f));
            _sequence.Join(_title.DOFade(0f, 0f));
            _defaultReasonPositionY = _reason.transform.position.y;
            _sequence.Join(_reason.transform.DOMoveY(_reasonStartPosition.position.y, 0f));
            _sequence.Join(_reason.DOFade(0f, 0f));

            _defaultMainPlayerPositionY = _mainPlayer.transform.position.y;
            _sequence.Join(_mainPlayer.transform.DOMoveY(_startPositionMainPlayer.transform.position.y, 0f));
            _sequence.Join(_mainPlayer.DOFade(0f,0f));
            _defaultOpponentPlayerPositionY = _opponentPlayer.transform.position.y;
            _sequence.Join(_opponentPlayer.transform.DOMoveY(_startPositionOpponentPlayer.transform.position.y, 0f));
            _sequence.Join(_opponentPlayer.DOFade(0f,0f));

            // Set directly, not through the sequence, so the buttons are hidden from the moment
            // StartAnimation is called.
            _minimize.alpha = 0;
            _exit.alpha = 0;
        }

        private void OnDestroy()
        {
            if (_sequence != null)
            {
                // Plain Kill does not complete the tweens, so nothing is snapped to its end values
                // while the object is being destroyed.
                _sequence.Kill();
            }
        }
    }
}
