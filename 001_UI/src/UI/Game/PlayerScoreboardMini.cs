/*
 * Mini scoreboard that fades in or out through its CanvasGroup with DOTween, always killing the
 * running fade first so two fades never overlap.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.Game
{
    public class PlayerScoreboardMini : PlayerScoreboard
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        private Tween _tween;

        public void Show()
        {
            PlayFadeInAnimation();
        }

        public void Hide()
        {
            PlayFadeOutAnimation();
        }

        private void PlayFadeInAnimation()
        {
            _tween?.Kill();

            // Fade-in starts from alpha 0 and lasts 0.3 seconds, while input is enabled at once.
            _canvasGroup.alpha = 0;
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
            _tween = _canvasGroup.DOFade(1f, 0.3f);
        }

        private void PlayFadeOutAnimation()
        {
            _tween?.Kill();

            _canvasGroup.alpha = 1;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
            // Fade-out has zero duration, so the board vanishes at once and stops receiving
            // clicks.
            _tween = _canvasGroup.DOFade(0f, 0);
        }
    }
}
