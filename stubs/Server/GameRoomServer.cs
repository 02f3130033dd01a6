// Stand-in for the game's servers (stubs/Server): game rooms. A JoinRoomMessage with the game id
// and an access token of one of its two players puts the connection in the room; the room relays
// the game messages to the opponent, keeps the moves for players who join again, and records the
// result.
using System;
using System.Collections.Generic;
using System.Linq;
using Shared;
using Shared.Messaging;
using Shared.Messaging.Messages;
using Shared.Messaging.Messages.Common;

namespace Stubs.Server
{
    public sealed class GameRoomServer : MessageServer
    {
        private readonly Dictionary<int, (Game game, int team)> _seats = new Dictionary<int, (Game, int)>();
        private readonly TimeSpan _noShowTimeout;

        public GameRoomServer(Store store, Tokens tokens, TimeSpan noShowTimeout) : base(store, tokens)
        {
            _noShowTimeout = noShowTimeout;
        }

        protected override void OnUnauthenticatedMessage(int connId, IMessage message)
        {
            if (message is not JoinRoomMessage join)
                return;

            string userId = Tokens.Verify(join.AccessToken, Tokens.Access);
            int team = -1;
            if (userId == null || join.RoomId == null || !Store.Games.TryGetValue(join.RoomId, out var game)
                || (team = game.TeamOf(userId)) < 0)
            {
                Kick(connId);
                return;
            }

            // Another connection of the same account leaves the room; its opponent is not told.
            if (game.Connections[team] is int older)
            {
                _seats.Remove(older);
                UserByConnection.Remove(older);
                Send(older, new ConnectedFromOtherPlaceMessage());
            }

            UserByConnection[connId] = userId;
            _seats[connId] = (game, team);
            game.Connections[team] = connId;
            game.Joined[team] = true;

            // The moves so far come before the confirmation, so the client keeps them as history.
            foreach (var move in game.History)
                Send(connId, move);
            int? opponent = game.Connections[1 - team];
            Send(connId, new RoomConnectionSuccessfulMessage
            {
                MainTime = game.MainTime, AdditionalTime = game.AdditionalTime, IsUseNoLimits = false, GameTeam = team,
                IsFirstConnectedPlayer = opponent == null
            });
            if (opponent is int opponentConnId)
                Send(opponentConnId, new ClientConnectedMessage());
        }

        protected override void OnMessage(int connId, string userId, IMessage message)
        {
            if (!_seats.TryGetValue(connId, out var seat))
                return;
            var (game, team) = seat;

            switch (message)
            {
                case MoveFigureMessage move:
                    game.History.Add(move);
                    ToOpponent(game, team, move);
                    break;
                case StartFigureHoverMessage:
                case EndFigureHoverMessage:
                case SyncTimersTimeMessage:
                case OfferDrawMessage:
                case DrawAcceptedMessage:
                case DrawDeclinedMessage:
                case SurrenderMessage:
                    ToOpponent(game, team, message);
                    break;
                case RequestGameTeamMessage:
                    Send(connId, new ResponseGameTeamMessage { gameTeam = team });
                    break;
                case GameResultMessage result:
                    Store.RecordResult(game, (GameResult)result.Result);
                    break;
                case LeaveRoomMessage:
                    Leave(connId);
                    break;
            }
        }

        protected override void OnDisconnected(int connId)
        {
            Leave(connId);
        }

        /// <summary>
        /// A player who leaves an unfinished game is reported to the opponent; the room stays open
        /// for the player to come back.
        /// </summary>
        private void Leave(int connId)
        {
            if (!_seats.Remove(connId, out var seat))
                return;
            var (game, team) = seat;
            game.Connections[team] = null;
            if (!game.Finished && game.Connections[1 - team] is int opponent)
                Send(opponent, new YourOpponentDisconnectedMessage());
        }

        private void ToOpponent(Game game, int team, IMessage message)
        {
            if (game.Connections[1 - team] is int opponent)
                Send(opponent, message);
        }

        /// <summary>
        /// Called by the server clock. A game whose opponent has not come in time: the one who came
        /// is told and wins; a game nobody came to ends without a result.
        /// </summary>
        public void CheckNoShows(DateTime now)
        {
            foreach (var game in Store.Games.Values.Where(g => !g.Finished && now - g.CreatedAt >= _noShowTimeout))
            {
                if (game.Joined[Game.White] && game.Joined[Game.Black])
                    continue;

                if (!game.Joined[Game.White] && !game.Joined[Game.Black])
                {
                    game.Finished = true;
                    continue;
                }

                int present = game.Joined[Game.White] ? Game.White : Game.Black;
                if (game.Connections[present] is int connId)
                    Send(connId, new YourOpponentDidNotConnectMessage());
                Store.RecordResult(game, present == Game.White ? GameResult.WhiteWin : GameResult.BlackWin);
            }
        }
    }
}
