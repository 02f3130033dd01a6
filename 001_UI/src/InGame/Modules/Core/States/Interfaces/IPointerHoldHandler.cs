using UnityEngine;

namespace InGame.Modules.Core.States.Interfaces
{
    /// <summary>
    /// The pointer's button is held this frame (screen position).
    /// </summary>
    public interface IPointerHoldHandler
    {
        void OnPointerHold(Vector2 screenPosition);
    }
}
