// Stand-in for Unity's Vector3 (part used by the game camera): spherical interpolation, projection
// on a plane and the signed angle about an axis.
using System;

namespace UnityEngine
{
    public partial struct Vector3
    {
        /// <summary>
        /// Turns a toward b as directions (by the angle between them) while the length goes
        /// linearly from a's to b's; t is clamped to 0..1.
        /// </summary>
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            float lengthA = a.magnitude;
            float lengthB = b.magnitude;
            if (lengthA < 1e-6f || lengthB < 1e-6f)
            {
                return LerpUnclamped(a, b, t);
            }
            Vector3 from = a / lengthA;
            Vector3 to = b / lengthB;
            float angle = Angle(from, to);
            if (angle < 1e-4f)
            {
                return LerpUnclamped(a, b, t);
            }
            Vector3 axis = Cross(from, to);
            if (axis.sqrMagnitude < 1e-12f)
            {
                // Opposite directions: any axis perpendicular to them will do.
                axis = Cross(from, Math.Abs(from.x) < 0.9f ? right : up);
            }
            Vector3 direction = Quaternion.AngleAxis(angle * t, axis) * from;
            return direction.normalized * (lengthA + (lengthB - lengthA) * t);
        }

        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
        {
            float sqr = Dot(planeNormal, planeNormal);
            return sqr < Mathf.Epsilon ? vector : vector - planeNormal * (Dot(vector, planeNormal) / sqr);
        }

        /// <summary>
        /// The angle between the two vectors (0..180), negative when turning from 'from' to 'to'
        /// goes clockwise about the axis.
        /// </summary>
        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis)
            => Angle(from, to) * Mathf.Sign(Dot(axis, Cross(from, to)));
    }
}
