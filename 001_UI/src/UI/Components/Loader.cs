/*
 * Looping loading animation that scales each image in _items up to 1.6 and back down in 0.1 s
 * steps with DOTween, starting in Start.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Components
{
    public class Loader : MonoBehaviour
    {
        [SerializeField] private List<Image> _items;

        private float _maximumScale = 1.6f;
        private float _duration = 0.1f;
        
        private Tween _tween;
        private Sequence _sequence;

        public void Start()
        {
            StartAnimation();
        }

        public void StartAnimation()
        {
            _sequence = DOTween.Sequence();

            foreach (var itemTransform in _items)
            {
                // Join starts this item's growth together with the previous item's shrink, and
                // Append queues its shrink after that. With three images a loop lasts 0.4 s: grow
                // 1, shrink 1 with grow 2, shrink 2 with grow 3, then shrink 3.
                _sequence.Join(itemTransform.transform.DOScale(_maximumScale, _duration))
                    .Append(itemTransform.transform.DOScale(1, _duration));
            }

            // A loop count of -1 repeats forever; the sequence runs until StopAnimation or
            // OnDestroy kills it.
            _sequence.SetLoops(-1);
            _tween = _sequence;
        }

        public void StopAnimation()
        {
            _sequence.Kill();
        }

        private void OnDestroy()
        {
            if (_tween != null)
            {
                _tween.Kill();
            }

        }
    }

}
