// Stand-in for DOTween's Tween (namespace DG.Tweening): a tween moves one
// value from the value it finds when it starts to an end value over a duration, with an ease,
// loops and a completion callback. Tweens advance on the stand-in engine's frames (see
// DOTween.cs); a tween put in a Sequence is driven by that sequence instead.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad
    }

    public enum LoopType
    {
        Restart
    }

    public abstract class Tween
    {
        internal float Duration;
        internal int Loops = 1;
        internal Ease Ease;
        internal TweenCallback OnCompleteCallback;

        internal bool IsKilled;
        internal bool IsComplete;

        // Time inside the current loop, and the loops already finished.
        internal float Position;
        internal int CompletedLoops;

        /// <summary>
        /// Stops the tween for good: where it is, or with complete at its end, running its
        /// complete callback.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (IsKilled)
            {
                return;
            }
            if (complete && !IsComplete)
            {
                Complete();
            }
            IsKilled = true;
            OnKilled();
        }

        /// <summary>Puts the target at the tween's end and runs its complete callback.</summary>
        internal void Complete()
        {
            ApplyAt(Duration);
            IsComplete = true;
            OnCompleteCallback?.Invoke();
        }

        /// <summary>True until the tween is killed (a finished tween kills itself).</summary>
        public bool IsActive() => !IsKilled;

        internal virtual void OnKilled()
        {
        }

        /// <summary>
        /// Advances a tween that runs on its own (not in a sequence) by deltaTime.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (IsKilled || IsComplete)
            {
                return;
            }

            float position = Position + deltaTime;
            while (true)
            {
                if (position < Duration)
                {
                    Position = position;
                    ApplyAt(position);
                    return;
                }

                // One loop ends here.
                ApplyAt(Duration);
                CompletedLoops++;
                if (Loops >= 0 && CompletedLoops >= Loops)
                {
                    Position = Duration;
                    IsComplete = true;
                    OnCompleteCallback?.Invoke();
                    if (!IsKilled)
                    {
                        Kill();
                    }
                    return;
                }

                // Restart: back to the start values, then go on with the time that is left.
                position -= Duration;
                Position = 0f;
                Rewind();
                if (Duration <= 0f)
                {
                    // An endless loop of nothing: stop here for this frame.
                    return;
                }
            }
        }

        /// <summary>Puts the tween's target at the given time of one loop.</summary>
        internal abstract void ApplyAt(float position);

        /// <summary>Puts the tween's target back at its start.</summary>
        internal abstract void Rewind();

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                default:
                    // OutQuad, the default ease of a single tween.
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    /// <summary>
    /// A tween of a value of type T reached through a getter and a setter. The start value is read
    /// when the tween first runs.
    /// </summary>
    internal sealed class TweenerCore<T> : Tween
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly T _endValue;
        private readonly Func<T, T, float, T> _lerp;
        private readonly UnityEngine.Object _target;

        private bool _started;
        private T _startValue;

        internal TweenerCore(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue,
            float duration, Func<T, T, float, T> lerp)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _lerp = lerp;
            Duration = duration;
            Ease = Ease.OutQuad;
        }

        internal override void ApplyAt(float position)
        {
            // A destroyed target is left alone, as DOTween's safe mode does.
            if (_target == null)
            {
                return;
            }
            if (!_started)
            {
                _startValue = _getter();
                _started = true;
            }

            float t = Duration <= 0f ? 1f : Math.Clamp(position / Duration, 0f, 1f);
            // The end is the end value itself, not a lerp that may miss it by a rounding error.
            _setter(t >= 1f ? _endValue : _lerp(_startValue, _endValue, Evaluate(Ease, t)));
        }

        internal override void Rewind()
        {
            if (!_started || _target == null)
            {
                return;
            }
            _setter(_startValue);
        }
    }
}
