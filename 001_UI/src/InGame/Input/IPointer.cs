using UnityEngine;

namespace InGame.Input
{
    /// <summary>
    /// The pointer as it was read this frame: the button phase and the screen position.
    /// </summary>
    public interface IPointer
    {
        PointerState State { get; }
        Vector2 ScreenPosition { get; }
    }
}
