using UnityEngine;

namespace InGame.Modules.Core.States.Interfaces
{
    /// <summary>
    /// The pointer's button went up this frame (screen position).
    /// </summary>
    public interface IPointerUpHandler
    {
        void OnPointerUp(Vector2 screenPosition);
    }
}
