/*
 * Turns one Axes value into a unit direction vector; for example, NegY gives (0, -1, 0).
 */
using UnityEngine;

namespace Classes
{
    public static class AxesEnumExtension
    {
        public static Vector3 ToVector3(this Types.Axes axes)
        {
            // Each switch matches the whole value, so combined flags such as X | Y match no arm
            // and give (0, 0, 0).
            int x = axes switch
            {
                Types.Axes.X => 1,
                Types.Axes.NegX => -1,
                _ => 0
            };
            int y = axes switch
            {
                Types.Axes.Y => 1,
                Types.Axes.NegY => -1,
                _ => 0
            };
            int z = axes switch
            {
                Types.Axes.Z => 1,
                Types.Axes.NegZ => -1,
                _ => 0
            };
            return new(x, y, z);
        }
    }
}
