// Stand-in for the game's servers (stubs/Server): the in-memory data that the HTTP API and the
// three TCP servers share. Everything is guarded by one lock, Sync.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Shared;
using Shared.Messaging.Messages;

namespace Stubs.Server
{
    public sealed class User
    {
        public string Id;
        public string UserName;
        public byte[] PasswordSalt;
        public byte[] PasswordHash;
        public int Rating;
        public string RefreshToken;
    }

    /// <summary>
    /// One game: its two players with their ratings and, while it is played, its room on the game
    /// server (connections by team, the moves so far).
    /// </summary>
    public sealed class Game
    {
        public const int White = 0;
        public const int Black = 1;

        public string Id;
        public string[] PlayerIds = new string[2];
        public int[] StartRatings = new int[2];
        public int[] EndRatings = new int[2];
        public int MainTime;
        public int AdditionalTime;
        public DateTime CreatedAt;
        public GameResult? Result;
        public bool Finished;

        public int?[] Connections = new int?[2];
        public bool[] Joined = new bool[2];
        public readonly List<MoveFigureMessage> History = new List<MoveFigureMessage>();

        public int TeamOf(string userId) => PlayerIds[White] == userId ? White : PlayerIds[Black] == userId ? Black : -1;
    }

    public enum TournamentStatus
    {
        WaitingForPlayers,
        Started,
        Finished
    }

    public enum ParticipantTourResult
    {
        Absent,
        Late,
        Win,
        Lose,
        Draw,
        LackOfOpponent,
        InGame
    }

    public sealed class Tour
    {
        public readonly List<Game> Games = new List<Game>();
        public string ByeUserId;
        public bool Finished;
    }

    public sealed class Tournament
    {
        public string Id;
        public string Name;
        public int System;
        public int ToursCount;
        public int MainTime;
        public int AdditionalTime;
        public DateTime StartDate;
        public int WaitForPlayersTime;
        public int BreakDuration;
        public TournamentStatus Status;
        public readonly List<string> Participants = new List<string>();
        public readonly List<Tour> Tours = new List<Tour>();
        public DateTime NextTourAt;
    }

    public sealed class Store
    {
        public const int InitialRating = 1200;
        private const int EloFactor = 32;

        public readonly object Sync = new object();
        public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        public readonly Dictionary<string, Game> Games = new Dictionary<string, Game>();
        public readonly List<Tournament> Tournaments = new List<Tournament>();

        public User FindUserByName(string userName) => Users.Values.FirstOrDefault(u => u.UserName == userName);

        public User AddUser(string userName, string password)
        {
            var user = new User
            {
                Id = Guid.NewGuid().ToString("N"), UserName = userName, Rating = InitialRating,
                PasswordSalt = RandomNumberGenerator.GetBytes(16)
            };
            user.PasswordHash = Hash(user.PasswordSalt, password);
            Users[user.Id] = user;
            return user;
        }

        public static bool CheckPassword(User user, string password) =>
            CryptographicOperations.FixedTimeEquals(user.PasswordHash, Hash(user.PasswordSalt, password));

        private static byte[] Hash(byte[] salt, string password) =>
            SHA256.HashData(salt.Concat(Encoding.UTF8.GetBytes(password ?? "")).ToArray());

        /// <summary>
        /// A new game between two users; the ratings they have now are its start ratings.
        /// </summary>
        public Game CreateGame(string whiteId, string blackId, int mainTime, int additionalTime, DateTime now)
        {
            var game = new Game
            {
                Id = Guid.NewGuid().ToString("N"), MainTime = mainTime, AdditionalTime = additionalTime, CreatedAt = now
            };
            game.PlayerIds[Game.White] = whiteId;
            game.PlayerIds[Game.Black] = blackId;
            for (int team = 0; team < 2; team++)
            {
                game.StartRatings[team] = Users[game.PlayerIds[team]].Rating;
                game.EndRatings[team] = game.StartRatings[team];
            }
            Games[game.Id] = game;
            return game;
        }

        /// <summary>
        /// The first reported result ends the game and moves both ratings (Elo); later reports of
        /// the same game are ignored.
        /// </summary>
        public void RecordResult(Game game, GameResult result)
        {
            if (game.Finished)
                return;

            double whiteScore = result == GameResult.WhiteWin ? 1 : result == GameResult.Draw ? 0.5 : 0;
            double whiteExpected = 1 / (1 + Math.Pow(10, (game.StartRatings[Game.Black] - game.StartRatings[Game.White]) / 400.0));
            int change = (int)Math.Round(EloFactor * (whiteScore - whiteExpected));

            game.EndRatings[Game.White] = game.StartRatings[Game.White] + change;
            game.EndRatings[Game.Black] = game.StartRatings[Game.Black] - change;
            Users[game.PlayerIds[Game.White]].Rating += change;
            Users[game.PlayerIds[Game.Black]].Rating -= change;
            game.Result = result;
            game.Finished = true;
        }

        public Tournament FindTournament(string id) => Tournaments.FirstOrDefault(t => t.Id == id);

        /// <summary>
        /// A participant's result in one tour: from its game once the game is over, LackOfOpponent
        /// for the bye, Absent for a player who never came to the game; null while it is played.
        /// </summary>
        public static ParticipantTourResult? TourResult(Tour tour, string userId)
        {
            if (tour.ByeUserId == userId)
                return ParticipantTourResult.LackOfOpponent;

            var game = tour.Games.FirstOrDefault(g => g.TeamOf(userId) >= 0);
            if (game == null || !game.Finished)
                return null;

            int team = game.TeamOf(userId);
            if (!game.Joined[team] || game.Result == null)
                return ParticipantTourResult.Absent;
            if (game.Result == GameResult.Draw)
                return ParticipantTourResult.Draw;
            bool whiteWon = game.Result == GameResult.WhiteWin;
            return whiteWon == (team == Game.White) ? ParticipantTourResult.Win : ParticipantTourResult.Lose;
        }

        public static float Score(Tournament tournament, string userId)
        {
            float score = 0;
            foreach (var tour in tournament.Tours)
            {
                var result = TourResult(tour, userId);
                if (result == ParticipantTourResult.Win || result == ParticipantTourResult.LackOfOpponent)
                    score += 1;
                else if (result == ParticipantTourResult.Draw)
                    score += 0.5f;
            }
            return score;
        }
    }
}
