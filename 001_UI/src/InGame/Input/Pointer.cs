/*
 * Mutable pointer snapshot, holding phase and screen position, that PCInput rewrites every Tick.
 */
using UnityEngine;

namespace InGame.Input
{
    public class Pointer : IPointer
    {
        public PointerState State { get; set; }
        public Vector2 ScreenPosition { get; set; }
    }
}
