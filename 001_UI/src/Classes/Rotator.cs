/*
 * Rotates a GameObject by angle about an axis built from Axes flags, after asserting a non-null
 * target and an angle between -360 and 360.
 */
using UnityEngine;

namespace Classes
{
    public static class Rotator
    {
        public static void RotateAlongAxes(GameObject targetObject, Types.Axes axes, float angle,
            Space relativeTo = Space.World)
        {
            AssertsManager.AssertByNull(targetObject);
            AssertsManager.AssertByRange(angle, -360, 360, "angle был вне диапазона");
            Vector3 rotationAxis = GetRotationAxis(axes, Mathf.Abs(angle));
            targetObject.transform.Rotate(rotationAxis, angle, relativeTo);
        }

        public static Vector3 GetRotationAxis(Types.Axes axes, float angle)
        {
            // Only the X, Y and Z bits contribute, each set to Abs(angle), so X | Z with 90 gives
            // (90, 0, 90); the turn's sign comes from the angle passed to Rotate.
            return new()
            {
                x = axes.HasFlag(Types.Axes.X) ? angle : 0,
                y = axes.HasFlag(Types.Axes.Y) ? angle : 0,
                z = axes.HasFlag(Types.Axes.Z) ? angle : 0
            };
        }
    }
}
