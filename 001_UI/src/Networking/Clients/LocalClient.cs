using System;
using Misc;
using Networking.Commands;
using Networking.Responses;

namespace Networking.Clients
{
    /// <summary>
    /// The game "server" of a local (hot-seat) game: both players sit at this client and share the
    /// scene's clock, so the picks, moves and clock readings the core reports have nobody to go to
    /// and end here, and no response ever comes.
    /// </summary>
    public class LocalClient : IGameServer
    {
        public LocalClient(GameClock clock)
        {
        }

        public void SendCommand(ICommand command)
        {
        }

        public void SubscribeToResponse<T>(Action<T> method) where T : IResponse
        {
        }

        public void UnsubscribeFromResponse<T>(Action<T> method) where T : IResponse
        {
        }
    }
}
