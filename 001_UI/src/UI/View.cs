/*
 * Base class for menu screens: it fades a CanvasGroup in on Show and hides it on Hide, and it
 * tracks active, overlay and online flags for presenters to read. Subclasses supply Initialize,
 * Subscribe and Unsubscribe, and Unsubscribe also runs when the object is destroyed.
 */
using Classes;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public abstract class View : MonoBehaviour
    {
        [SerializeField] protected CanvasGroup _canvasGroup;
        /// <summary>
        /// Serialized; SetOverlayStatusIsActive can switch it on at runtime, but nothing here
        /// switches it back off.
        /// </summary>
        [SerializeField] private bool _isOverlay;
        [SerializeField] private bool _isHeight;

        private bool _isActive;
        private bool _isOnline;

        private Tween _tween;

        public abstract void Initialize(IModel model);
        public abstract void Unsubscribe();
        
        public bool IsOverlay => _isOverlay;
        public bool IsHeight => _isHeight;
        public bool IsActive => _isActive;
        public bool IsOnline => _isOnline;

        protected abstract void Subscribe();

        public virtual void Show()
        {
            PlayFadeInAnimation();
        }
        
        public virtual void Hide()
        {
            PlayFadeOutAnimation();
        }
        
        public virtual void SetOverlayStatusIsActive()
        {
            _isOverlay = true;
        }
        
        public virtual void SetOnline()
        {
            _isOnline = true;
        }
        
        public virtual void SetOffline()
        {
            _isOnline = false;
        }
        
        protected virtual void OnDestroy()
        {
            Unsubscribe();
            // Killing the tween on destroy stops it from writing to a CanvasGroup that is being
            // destroyed.
            KillTween();
        }

        private void PlayFadeInAnimation()
        {
            // IsActive is updated even without a CanvasGroup, so the flag stays correct when no
            // fade can run.
            _isActive = true;
            
            if(_canvasGroup == null) 
                return;
            
            // Killing the previous tween first stops an unfinished fade from overriding this one.
            KillTween();
            
            _canvasGroup.alpha = 0.0f;
            
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;

            // The fade goes from alpha 0 to 1 over 0.3 seconds, and input is enabled at the start
            // rather than after the fade.
            _tween = _canvasGroup.DOFade(1f, 0.3f);
        }

        private void PlayFadeOutAnimation()
        {
            _isActive = false;
            
            if(_canvasGroup == null) 
                return;
            
            KillTween();
            
            _canvasGroup.alpha = 1.0f;
            
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;

            // With a zero duration the fade-out is effectively instant, and input is already
            // blocked before it runs.
            _tween = _canvasGroup.DOFade(0f, 0.0f);
        }

        private void KillTween()
        {
            _tween?.Kill();
        }
    }
}
