/*
 * Rotates a figure from its rotation at construction to that rotation turned by an Euler offset.
 * Each tick advances an ILerpMethod parameter, and Complete snaps to the end rotation.
 */
using UnityEngine;
using Misc.LerpMethods;
using Classes;

namespace Misc.ActivitiesSystem.Activities
{
    public class RotateActivity : IActivity, ICompletable
    {
        private FigureView _figureView;
        private ILerpMethod _lerpMethod;

        private Quaternion _initialRotation;
        private Quaternion _destinationRotation;
        private float _speedMultiplier;
        private float _t;

        public bool IsFinished { get; private set; }

        public RotateActivity(FigureView figureView, Vector3 rotationAxis, float angle, ILerpMethod lerpMethod, float rotateSpeedMultiplier)
        {
            _figureView = figureView;
            _lerpMethod = lerpMethod;
            _speedMultiplier = rotateSpeedMultiplier;
            _initialRotation = _figureView.GameObject.transform.rotation;

            // The offset multiplies on the right, so it turns about the figure's local axes: axis
            // (0,1,0) with angle 90 gives a 90 degree turn about local Y.
            _destinationRotation = _initialRotation * Quaternion.Euler(rotationAxis * angle);

            _t = 0f;
        }

        public void Tick()
        {
            // _t is not clamped and grows by frame time times the multiplier, so with a multiplier
            // of 2 it reaches 1 after 0.5 s. Finishing depends on Unity's approximate Quaternion
            // equality with the destination.
            _t += Time.deltaTime * _speedMultiplier;
            Transform objectTransform = _figureView.GameObject.transform;
            objectTransform.rotation = _lerpMethod.Lerp(_initialRotation, _destinationRotation, _t);

            if (objectTransform.rotation == _destinationRotation)
            {
                IsFinished = true;
            }
        }

        public void Complete()
        {
            _figureView.GameObject.transform.rotation = _destinationRotation;
            IsFinished = true;
        }
    }
}
