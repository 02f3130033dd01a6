// Stand-in for DOTween's DOTween class (namespace DG.Tweening) and its hidden updater: every
// tween that runs on its own is advanced by Time.deltaTime in the Update of one hidden
// component that survives scene loads, as the real library does.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenComponent _component;

        /// <summary>A new, empty sequence; it starts on the next update.</summary>
        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        internal static void Add(Tween tween)
        {
            EnsureComponent();
            _tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween.IsKilled)
                {
                    tween.Advance(deltaTime);
                }
            }
            _tweens.RemoveAll(tween => tween.IsKilled);
        }

        internal static void OnComponentDestroyed(DOTweenComponent component)
        {
            if (_component != component)
            {
                return;
            }
            // The engine was reset: nothing is left to tween.
            _component = null;
            _tweens.Clear();
        }

        private static void EnsureComponent()
        {
            if (_component != null)
            {
                return;
            }
            var gameObject = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(gameObject);
            _component = gameObject.AddComponent<DOTweenComponent>();
        }
    }

    /// <summary>
    /// The hidden updater of DOTween.
    /// </summary>
    public sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }

        private void OnDestroy()
        {
            DOTween.OnComponentDestroyed(this);
        }
    }
}
