// Stand-in for the game's servers (stubs/Server): tournaments. Connections that listen to a
// tournament are told of its start, each tour's start and end, their own games and its end. The
// server clock runs each tournament: it starts at its time with its signed-on players, pairs them
// each tour (Swiss: by score, then rating, avoiding rematches; an odd player out gets a bye), starts
// their games, ends the tour when its games are over and takes its break; the break after its last
// tour ends it (players come back from their last game to the lobby before the end is told).
using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Messaging;
using Shared.Messaging.Messages;
using Shared.Messaging.Messages.Tournaments;

namespace Stubs.Server
{
    public sealed class TournamentServer : MessageServer
    {
        private readonly Dictionary<int, string> _listening = new Dictionary<int, string>();

        public TournamentServer(Store store, Tokens tokens) : base(store, tokens)
        {
        }

        protected override void OnMessage(int connId, string userId, IMessage message)
        {
            if (message is ListenToTournamentMessage listen && Store.FindTournament(listen.TournamentId) != null)
                _listening[connId] = listen.TournamentId;
        }

        protected override void OnDisconnected(int connId)
        {
            _listening.Remove(connId);
        }

        /// <summary>
        /// Called by the server clock.
        /// </summary>
        public void Advance(DateTime now)
        {
            foreach (var tournament in Store.Tournaments)
            {
                if (tournament.Status == TournamentStatus.WaitingForPlayers && now >= tournament.StartDate)
                {
                    tournament.Status = TournamentStatus.Started;
                    tournament.NextTourAt = tournament.StartDate.AddSeconds(tournament.WaitForPlayersTime);
                    ToListeners(tournament, null, new TournamentStartedMessage { TournamentId = tournament.Id });
                }

                if (tournament.Status != TournamentStatus.Started)
                    continue;

                var tour = tournament.Tours.LastOrDefault();
                if ((tour == null || tour.Finished) && now >= tournament.NextTourAt)
                {
                    if (tournament.Tours.Count < tournament.ToursCount)
                    {
                        StartTour(tournament, now);
                    }
                    else
                    {
                        tournament.Status = TournamentStatus.Finished;
                        ToListeners(tournament, null, new TournamentFinishedMessage { TournamentId = tournament.Id });
                    }
                }
                else if (tour != null && !tour.Finished && tour.Games.All(g => g.Finished))
                {
                    tour.Finished = true;
                    ToListeners(tournament, null, new TourFinishedMessage());
                    tournament.NextTourAt = now.AddSeconds(tournament.BreakDuration);
                }
            }
        }

        private void StartTour(Tournament tournament, DateTime now)
        {
            var tour = new Tour();
            var unpaired = tournament.Participants
                .OrderByDescending(id => Store.Score(tournament, id))
                .ThenByDescending(id => Store.Users[id].Rating)
                .ThenBy(id => id)
                .ToList();

            if (unpaired.Count % 2 == 1)
            {
                tour.ByeUserId = unpaired.LastOrDefault(id => tournament.Tours.All(t => t.ByeUserId != id)) ?? unpaired.Last();
                unpaired.Remove(tour.ByeUserId);
            }

            while (unpaired.Count > 0)
            {
                string first = unpaired[0];
                unpaired.RemoveAt(0);
                string second = unpaired.FirstOrDefault(id => !HavePlayed(tournament, first, id)) ?? unpaired[0];
                unpaired.Remove(second);
                // Colours alternate by tour number.
                bool firstIsWhite = tournament.Tours.Count % 2 == 0;
                tour.Games.Add(Store.CreateGame(firstIsWhite ? first : second, firstIsWhite ? second : first,
                    tournament.MainTime, tournament.AdditionalTime, now));
            }

            tournament.Tours.Add(tour);
            ToListeners(tournament, null, new TourStartedMessage());
            foreach (var game in tour.Games)
            {
                foreach (var playerId in game.PlayerIds)
                    ToListeners(tournament, playerId, new YourGameStartedMessage { GameId = game.Id });
            }
        }

        private static bool HavePlayed(Tournament tournament, string a, string b) =>
            tournament.Tours.Any(t => t.Games.Any(g => g.TeamOf(a) >= 0 && g.TeamOf(b) >= 0));

        /// <summary>
        /// To every connection listening to the tournament, or only to those of one user.
        /// </summary>
        private void ToListeners(Tournament tournament, string userId, IMessage message)
        {
            foreach (var (connId, tournamentId) in _listening.ToList())
            {
                if (tournamentId == tournament.Id && (userId == null || UserByConnection[connId] == userId))
                    Send(connId, message);
            }
        }
    }
}
