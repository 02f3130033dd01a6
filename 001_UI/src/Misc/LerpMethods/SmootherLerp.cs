using UnityEngine;

namespace Misc.LerpMethods
{
    public class SmootherLerp : ILerpMethod
    {
        // Smootherstep: 6t^5 - 15t^4 + 10t^3, zero speed and acceleration at both ends.
        private static float Curve(float t)
        {
            t = Mathf.Clamp01(t);
            return t * t * t * (t * (6f * t - 15f) + 10f);
        }

        public Vector3 Lerp(Vector3 a, Vector3 b, float t) => Vector3.Lerp(a, b, Curve(t));

        public Quaternion Lerp(Quaternion a, Quaternion b, float t) => Quaternion.Slerp(a, b, Curve(t));
    }
}
