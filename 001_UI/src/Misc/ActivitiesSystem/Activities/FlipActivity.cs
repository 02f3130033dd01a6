/*
 * Turns a figure's transform half a turn about a given axis over a fixed duration, with the easing
 * set by the supplied ILerpMethod. The start and target rotations are captured lazily on the first
 * Tick or Complete, so the flip starts from whatever rotation the figure has at that moment and
 * not at construction. Complete snaps straight to the target.
 */
using Misc.LerpMethods;
using UnityEngine;

namespace Misc.ActivitiesSystem.Activities
{
    /// <summary>
    /// Активности, выполняющая переворачивание игровой фигуры
    /// </summary>
    [System.Obsolete("Используйте RotateActivity вместо более узконаправленного FlipActivity")]
    public class FlipActivity : IActivity, ICompletable
    {
        private readonly Transform _figureTransform;
        private readonly Vector3 _axis;
        private readonly ILerpMethod _lerpMethod;
        private readonly float _duration;
        private Quaternion _initialRotation;
        private Quaternion _destinationRotation;
        private float _elapsedTime;
        private bool _isInitialized;
        
        public bool IsFinished { get; private set; }
        
        public FlipActivity(FigureView figureView, Vector3 axis, ILerpMethod lerpMethod, float duration)
        {
            _figureTransform = figureView.GameObject.transform;
            _axis = axis;
            _lerpMethod = lerpMethod;
            _duration = duration;
            _elapsedTime = 0;
        }
        public void Tick()
        {
            if (!_isInitialized)
                InitializeActivity();
            
            _elapsedTime += UnityEngine.Time.deltaTime;
            // Progress is elapsed time divided by duration, clamped to 0..1. With a duration of
            // 0.5 and 0.2 s elapsed, t is 0.4.
            var t = Mathf.Clamp01(_elapsedTime / _duration);
            _figureTransform.rotation = _lerpMethod.Lerp(_initialRotation, _destinationRotation, t);
            if (t >= 1f)
                IsFinished = true;
        }

        public void Complete()
        {
            if (!_isInitialized)
                InitializeActivity();
            _figureTransform.rotation = _destinationRotation;
            IsFinished = true;
        }

        private void InitializeActivity()
        {
            _isInitialized = true;
            _initialRotation = _figureTransform.rotation;
            // Multiplying on the right applies the half turn in the figure's local space, so the
            // axis is taken relative to its current orientation.
            _destinationRotation = _initialRotation * Quaternion.AngleAxis(180f, _axis);
        }
    }
}
