using UnityEngine;

namespace Misc
{
    /// <summary>
    /// Axes for a world where Z points up and Y points forward, unlike Unity's Y-up convention.
    /// </summary>
    public static class World
    {
        /// <summary>
        /// Vector pointing to the up. Analogous to <see cref="Vector3.up">Vector3.Up</see>.
        /// </summary>
        public static readonly Vector3 Up = new Vector3(0, 0, 1);

        /// <summary>
        /// Vector pointing to the right. Analogous to 
        /// <see cref="Vector3.right">Vector3.Right</see>.
        /// </summary>
        public static readonly Vector3 Right = new Vector3(1, 0, 0);
        
        /// <summary>
        /// Vector pointing forward. Analogous to
        /// <see cref="Vector3.forward">Vector3.Forward</see>.
        /// </summary>
        public static readonly Vector3 Forward = new Vector3(0, 1, 0);
    }
}
