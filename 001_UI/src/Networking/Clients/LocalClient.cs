using System;
using Classes;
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
        private readonly GameClock _clock;
        private readonly SubscriptionsHandler _subscriptions = new();

        public LocalClient(GameClock clock)
        {
            AssertsManager.AssertByNull(clock);
            _clock = clock;
        }

        public void SendCommand(ICommand command)
        {
        }

        public void SubscribeToResponse<T>(Action<T> method) where T : IResponse
        {
            _subscriptions.Add(method);
        }

        public void UnsubscribeFromResponse<T>(Action<T> method) where T : IResponse
        {
            _subscriptions.Remove(method);
        }
    }
}
