/*
 * Base for settings pages that fade in each time they are enabled. It kills any running fade,
 * makes the CanvasGroup transparent but interactive, and tweens alpha to 1 over 0.3 s. Subclasses
 * supply Subscribe and Unsubscribe, and only Unsubscribe is called here, on destroy.
 */
using DG.Tweening;
using UI.Data;
using UnityEngine;

namespace UI
{
    public abstract class SettingsContent : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _canvasGroup;
        
        private Tween _tween;
        
        private void OnEnable()
        {
            PlayFadeInAnimation();
        }

        private void OnDestroy()
        {
            Unsubscribe();
        }

        private void PlayFadeInAnimation()
        {
            if (_tween != null)
            {
                _tween.Kill();
            }

            // Without a CanvasGroup the page simply appears with no fade.
            if (_canvasGroup == null)
            {
                return;
            }

            _canvasGroup.alpha = 0f;
            
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;

            _tween = _canvasGroup.DOFade(1f, 0.3f);
        }

        protected abstract void Subscribe();

        protected abstract void Unsubscribe();
    }
}
