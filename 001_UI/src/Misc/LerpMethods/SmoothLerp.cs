/*
 * Eases interpolation by running t through a smoothstep curve before Unity's Lerp or Slerp, so
 * motion starts and stops gently.
 */
using UnityEngine;

namespace Misc.LerpMethods
{
    public class SmoothLerp : ILerpMethod
    {
        // Smoothstep: 3t^2 - 2t^3, zero speed at both ends.
        private static float Curve(float t)
        {
            // Clamping first keeps the curve inside 0..1. For example, t of 0.25 maps to 0.15625.
            t = Mathf.Clamp01(t);
            return t * t * (3f - 2f * t);
        }

        public Vector3 Lerp(Vector3 a, Vector3 b, float t) => Vector3.Lerp(a, b, Curve(t));

        public Quaternion Lerp(Quaternion a, Quaternion b, float t) => Quaternion.Slerp(a, b, Curve(t));
    }
}
