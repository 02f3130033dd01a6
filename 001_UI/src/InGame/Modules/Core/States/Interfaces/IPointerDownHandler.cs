using UnityEngine;

namespace InGame.Modules.Core.States.Interfaces
{
    /// <summary>
    /// The pointer's button went down this frame (screen position).
    /// </summary>
    public interface IPointerDownHandler
    {
        void OnPointerDown(Vector2 screenPosition);
    }
}
