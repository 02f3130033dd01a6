// Stand-in for DOTween's shortcut tweens (namespace DG.Tweening) on transforms, canvas groups
// and the uGUI / TextMeshPro components: each tweens one value of its target to an end value.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform ----

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.position.x, x =>
            {
                Vector3 position = target.position;
                position.x = x;
                target.position = position;
            }, endValue, duration);
        }

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.position.y, y =>
            {
                Vector3 position = target.position;
                position.y = y;
                target.position = position;
            }, endValue, duration);
        }

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localPosition.x, x =>
            {
                Vector3 position = target.localPosition;
                position.x = x;
                target.localPosition = position;
            }, endValue, duration);
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localPosition.y, y =>
            {
                Vector3 position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration);
        }

        /// <summary>Scales all three axes to endValue.</summary>
        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localScale, scale => target.localScale = scale,
                new Vector3(endValue, endValue, endValue), duration, Vector3.LerpUnclamped);
        }

        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return To(target, () => target.anchoredPosition, position => target.anchoredPosition = position,
                endValue, duration, (a, b, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t));
        }

        // ---- CanvasGroup and graphics ----

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, () => target.alpha, alpha => target.alpha = alpha, endValue, duration);
        }

        /// <summary>Tweens the alpha of the graphic's colour; the other channels stay as they are.</summary>
        public static Tween DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, () => target.color.a, alpha =>
            {
                Color color = target.color;
                color.a = alpha;
                target.color = color;
            }, endValue, duration);
        }

        public static Tween DOColor(this Graphic target, Color endValue, float duration)
        {
            return To(target, () => target.color, color => target.color = color, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
        }

        public static Tween DOFillAmount(this Image target, float endValue, float duration)
        {
            return To(target, () => target.fillAmount, amount => target.fillAmount = amount, endValue, duration);
        }

        // ---- Slider and ScrollRect ----

        public static Tween DOValue(this Slider target, float endValue, float duration)
        {
            return To(target, () => target.value, value => target.value = value, endValue, duration);
        }

        public static Tween DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return To(target, () => target.normalizedPosition.x,
                x => target.normalizedPosition = new Vector2(x, target.normalizedPosition.y), endValue, duration);
        }

        public static Tween DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return To(target, () => target.normalizedPosition.y,
                y => target.normalizedPosition = new Vector2(target.normalizedPosition.x, y), endValue, duration);
        }

        // ---- helpers ----

        private static Tween To(Object target, System.Func<float> getter, System.Action<float> setter,
            float endValue, float duration)
        {
            return To(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        private static Tween To<T>(Object target, System.Func<T> getter, System.Action<T> setter, T endValue,
            float duration, System.Func<T, T, float, T> lerp)
        {
            var tween = new TweenerCore<T>(target, getter, setter, endValue, duration, lerp);
            DOTween.Add(tween);
            return tween;
        }
    }
}
