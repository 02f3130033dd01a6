/*
 * Plain interpolation: positions are lerped linearly and rotations are slerped, with t passed
 * straight through to the Unity functions.
 */
using UnityEngine;

namespace Misc.LerpMethods
{
    public class LinearLerp : ILerpMethod
    {
        public Vector3 Lerp(Vector3 a, Vector3 b, float t) => Vector3.Lerp(a, b, t);

        public Quaternion Lerp(Quaternion a, Quaternion b, float t) => Quaternion.Slerp(a, b, t);
    }
}
