// Stand-in for DOTween's tween settings (namespace DG.Tweening): ease, loops and the completion
// callback, each returning the tween so calls chain.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        /// <summary>Loops -1 repeats without end.</summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.Loops = loops == 0 ? 1 : loops;
            return tween;
        }

        /// <summary>Restart, the only loop type here, is what every loop does.</summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType) where T : Tween
        {
            return tween.SetLoops(loops);
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.OnCompleteCallback = action;
            return tween;
        }
    }
}
