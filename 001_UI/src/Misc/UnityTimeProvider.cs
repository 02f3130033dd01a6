/*
 * Supplies ITimeProvider values by reading Unity's Time.deltaTime and Time.time on each access.
 */
using UnityEngine;
using Interfaces;

namespace Misc
{
    public class UnityTimeProvider : ITimeProvider
    {
        public float DeltaTime => UnityEngine.Time.deltaTime;
        
        public float Time => UnityEngine.Time.time;
    }
}
