using System;

namespace Networking
{
    /// <summary>
    /// What the game core talks to: the game room's client in network play, a local one otherwise.
    /// </summary>
    public interface IGameServer
    {
        void SendCommand(Commands.ICommand command);
        void SubscribeToResponse<T>(Action<T> method) where T : Responses.IResponse;
        void UnsubscribeFromResponse<T>(Action<T> method) where T : Responses.IResponse;
    }
}
