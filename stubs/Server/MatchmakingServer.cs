// Stand-in for the game's servers (stubs/Server): matchmaking. A QuickGameMessage enters the
// queue; two players of the same time control get one new game, the one who waited longer as White.
// A player with an unfinished game whose opponent is still connected is sent back to that game.
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Messaging;
using Shared.Messaging.Messages;
using Shared.Messaging.Messages.Matchmaking;

namespace Stubs.Server
{
    public sealed class MatchmakingServer : MessageServer
    {
        private sealed class Entry
        {
            public int ConnId;
            public string UserId;
            public int MainTime;
            public int AdditionalTime;
        }

        private readonly List<Entry> _queue = new List<Entry>();

        public MatchmakingServer(Store store, Tokens tokens) : base(store, tokens)
        {
        }

        protected override void OnMessage(int connId, string userId, IMessage message)
        {
            if (message is not QuickGameMessage quickGame)
                return;

            // A player whose game is not finished and whose opponent is still in its room goes back to it.
            var unfinished = Store.Games.Values.FirstOrDefault(g =>
                !g.Finished && g.TeamOf(userId) is int team && team >= 0 && g.Connections[1 - team] != null);
            if (unfinished != null)
            {
                Send(connId, new YourGameStartedMessage { GameId = unfinished.Id });
                return;
            }

            _queue.RemoveAll(e => e.UserId == userId);
            Send(connId, new QuickGameQueueEnteredMessage());

            var waiting = _queue.FirstOrDefault(e =>
                e.MainTime == quickGame.MainTime && e.AdditionalTime == quickGame.AdditionalTime);
            if (waiting == null)
            {
                _queue.Add(new Entry
                {
                    ConnId = connId, UserId = userId, MainTime = quickGame.MainTime, AdditionalTime = quickGame.AdditionalTime
                });
                return;
            }

            _queue.Remove(waiting);
            var game = Store.CreateGame(waiting.UserId, userId, quickGame.MainTime, quickGame.AdditionalTime, DateTime.UtcNow);
            Send(waiting.ConnId, new YourGameStartedMessage { GameId = game.Id });
            Send(connId, new YourGameStartedMessage { GameId = game.Id });
        }

        protected override void OnDisconnected(int connId)
        {
            _queue.RemoveAll(e => e.ConnId == connId);
        }
    }
}
