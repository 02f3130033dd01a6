// Stand-in for DOTween's Sequence (namespace DG.Tweening): a timeline of tweens. Append puts a
// tween after everything already in it; Join starts a tween together with the last one put in.
// The sequence drives its tweens; each one reads its start value when the sequence reaches it.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<(Tween tween, float start)> _items = new List<(Tween tween, float start)>();
        private float _lastStart;

        internal Sequence()
        {
            Ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            Add(tween, Duration);
            return this;
        }

        public Sequence Join(Tween tween)
        {
            Add(tween, _lastStart);
            return this;
        }

        private void Add(Tween tween, float start)
        {
            DOTween.Remove(tween);
            _items.Add((tween, start));
            _lastStart = start;
            float end = start + tween.Duration * (tween.Loops < 0 ? 1 : tween.Loops);
            if (end > Duration)
            {
                Duration = end;
            }
        }

        internal override void ApplyAt(float position)
        {
            // In the order they were put in, so a tween that starts at the same time as an earlier
            // one reads the value that one left.
            foreach ((Tween tween, float start) in _items)
            {
                if (tween.IsKilled || position < start)
                {
                    continue;
                }
                float local = position - start;
                float length = tween.Duration * (tween.Loops < 0 ? 1 : tween.Loops);
                if (local >= length)
                {
                    if (tween.IsComplete)
                    {
                        continue;
                    }
                    tween.Complete();
                    continue;
                }
                tween.ApplyAt(tween.Duration <= 0f ? 0f : local % tween.Duration);
            }
        }

        internal override void Rewind()
        {
            // Backwards, so where several tweens move one value the earliest start value is the
            // one left.
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                Tween tween = _items[i].tween;
                if (tween.IsKilled)
                {
                    continue;
                }
                tween.Rewind();
                tween.IsComplete = false;
            }
        }

        internal override void OnKilled()
        {
            foreach ((Tween tween, float _) in _items)
            {
                tween.Kill();
            }
        }
    }
}
