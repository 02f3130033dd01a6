/*
 * Moves a figure's transform to a fixed point over a set duration, with an ILerpMethod shaping the
 * path. Tick advances by frame time and Complete snaps to the destination; whichever runs first
 * captures the start position.
 */
using UnityEngine;
using Misc.LerpMethods;
using Classes;

namespace Misc.ActivitiesSystem.Activities
{
    public class MoveToActivity : IActivity, ICompletable
    {
        private readonly Transform _figureTransform;
        private readonly Vector3 _destinationPoint;

        private readonly ILerpMethod _lerpMethod;
        private readonly float _duration;

        private bool _isInitialized;
        private float _elapsedTime;
        private Vector3 _startPoint;

        public bool IsFinished { get; private set; }

        public MoveToActivity(FigureView figureView, Vector3 destination, float duration, ILerpMethod lerpMethod)
        {
            AssertsManager.AssertByNull(figureView);
            AssertsManager.AssertByNull(lerpMethod);

            _figureTransform = figureView.GameObject.transform;
            _destinationPoint = destination;
            _lerpMethod = lerpMethod;

            _duration = duration;
            _elapsedTime = 0;
        }

        public void Tick()
        {
            if (_isInitialized == false)
            {
                InitializeActivity();
            }

            _elapsedTime += Time.deltaTime;
            // t is elapsed time over duration, clamped to 0..1: after 0.25 s of a 0.5 s move, t is
            // 0.5. The activity finishes on the tick where t reaches 1. A duration of 0 gives an
            // infinite ratio, which clamps to 1 and finishes on the first tick.
            float t = Mathf.Clamp01(_elapsedTime / _duration);
            _figureTransform.position = _lerpMethod.Lerp(_startPoint, _destinationPoint, t);

            if (t >= 1)
            {
                IsFinished = true;
            }
        }

        public void Complete()
        {
            if (_isInitialized == false)
            {
                InitializeActivity();
            }

            _figureTransform.position = _destinationPoint;
            IsFinished = true;
        }

        /// <summary>
        /// The start is read at first use, not in the constructor, so the start point is wherever
        /// the figure is when the activity first runs.
        /// </summary>
        private void InitializeActivity()
        {
            _isInitialized = true;
            _startPoint = _figureTransform.position;
        }
    }
}
