// Stand-in for the game's servers (stubs/Server): the HTTP API (accounts, users, games,
// tournaments) and the log receiver, plain REST with JSON bodies whose field names are those of the
// client's Networking.Api.Models. Enums travel as numbers, times as Unix seconds, as Unity's
// JsonUtility would write them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs.Server
{
    public sealed class ApiServer
    {
        #region Bodies (field names shared with the client)

        private class Credentials { public string UserName; public string Password; }
        private class RefreshRequest { public string RefreshToken; }
        private class AuthTokens { public string AccessToken; public string RefreshToken; }
        private class UserData { public string Id; public string UserName; public int Rating; }
        private class RatedUserData { public string Id; public string UserName; public int StartRating; public int EndRating; }
        private class GameData { public RatedUserData WhitePlayer; public RatedUserData BlackPlayer; }
        private class TournamentHeader { public string Id; public int Status; public int System; }
        private class TournamentHeadersChunk { public List<TournamentHeader> Chunk; }

        private class TournamentData
        {
            public string Id; public string Name; public int ToursCount; public List<UserData> Participants;
            public int MainTime; public int AdditionalTime; public long StartTime; public int WaitForPlayersTime;
            public int BreakDuration; public int Status;
        }

        private class TournamentUserResult { public string UserId; public int Result; }
        private class TournamentTourResult { public List<TournamentUserResult> Results; }
        private class TournamentTours { public List<TournamentTourResult> Tours; }
        private class TournamentUserScore { public string UserId; public float Score; }
        private class TournamentScores { public List<TournamentUserScore> Scores; }
        private class Health { public long Time; }
        private class LogStored { public string File; }

        #endregion

        /// <summary>The JSON settings of every body, token and seed file (fields, as JsonUtility's).</summary>
        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

        private readonly Store _store;
        private readonly Tokens _tokens;
        private readonly string _logsFolder;
        private HttpListener _listener;
        private int _logsCount;

        public ApiServer(Store store, Tokens tokens, string logsFolder)
        {
            _store = store;
            _tokens = tokens;
            _logsFolder = logsFolder;
        }

        public void Start(ushort port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            Task.Run(ListenLoop);
        }

        public void Stop()
        {
            try
            {
                _listener?.Close();
            }
            catch (Exception)
            {
            }
        }

        private async Task ListenLoop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status;
            object body;
            try
            {
                (status, body) = Route(context.Request);
            }
            catch (Exception e)
            {
                (status, body) = (500, e.Message);
            }

            try
            {
                byte[] bytes = body == null ? Array.Empty<byte>()
                    : body is string text ? Encoding.UTF8.GetBytes(text)
                    : JsonSerializer.SerializeToUtf8Bytes(body, body.GetType(), Json);
                context.Response.StatusCode = status;
                context.Response.ContentType = body is string ? "text/plain; charset=utf-8" : "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private (int, object) Route(HttpListenerRequest request)
        {
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            string method = request.HttpMethod;
            string At(int i) => i < path.Length ? path[i] : null;

            if (path.Length == 1 && At(0) == "logs" && method == "POST")
                return StoreLog(request);

            string body = null;
            if (request.HasEntityBody)
            {
                using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
                body = reader.ReadToEnd();
            }

            lock (_store.Sync)
            {
                switch (At(0))
                {
                    case "health" when path.Length == 1 && method == "GET":
                        return (200, new Health { Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
                    case "accounts" when path.Length == 2:
                        return Accounts(At(1), method, body, request);
                    case "users" when path.Length == 2 && method == "GET":
                        return UserById(At(1));
                    case "games" when path.Length == 2 && method == "GET":
                        return GameById(At(1));
                    case "tournaments":
                        return Tournaments(path, method, request);
                }
            }
            return (404, "Not found");
        }

        #region Accounts and users

        private (int, object) Accounts(string action, string method, string body, HttpListenerRequest request)
        {
            switch (action)
            {
                case "register" when method == "POST":
                {
                    var credentials = Parse<Credentials>(body);
                    if (string.IsNullOrEmpty(credentials?.UserName) || string.IsNullOrEmpty(credentials.Password))
                        return (400, "UserName and Password are required");
                    if (_store.FindUserByName(credentials.UserName) != null)
                        return (409, "User name is taken");
                    return (200, IssuePair(_store.AddUser(credentials.UserName, credentials.Password)));
                }
                case "login" when method == "POST":
                {
                    var credentials = Parse<Credentials>(body);
                    var user = credentials == null ? null : _store.FindUserByName(credentials.UserName);
                    if (user == null || !Store.CheckPassword(user, credentials.Password))
                        return (401, "Wrong user name or password");
                    return (200, IssuePair(user));
                }
                case "refresh" when method == "POST":
                {
                    var refresh = Parse<RefreshRequest>(body);
                    string userId = _tokens.Verify(refresh?.RefreshToken, Tokens.Refresh);
                    if (userId == null || !_store.Users.TryGetValue(userId, out var user) || user.RefreshToken != refresh.RefreshToken)
                        return (401, "Wrong refresh token");
                    return (200, IssuePair(user));
                }
                case "me" when method == "GET":
                {
                    var user = Bearer(request);
                    if (user == null)
                        return (401, "Wrong access token");
                    return (200, ToData(user));
                }
            }
            return (404, "Not found");
        }

        private AuthTokens IssuePair(User user)
        {
            user.RefreshToken = _tokens.Issue(user.Id, Tokens.Refresh);
            return new AuthTokens { AccessToken = _tokens.Issue(user.Id, Tokens.Access), RefreshToken = user.RefreshToken };
        }

        private User Bearer(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Bearer "))
                return null;
            string userId = _tokens.Verify(header.Substring("Bearer ".Length), Tokens.Access);
            return userId != null && _store.Users.TryGetValue(userId, out var user) ? user : null;
        }

        private (int, object) UserById(string id)
        {
            if (!_store.Users.TryGetValue(id, out var user))
                return (404, "No such user");
            return (200, ToData(user));
        }

        private (int, object) GameById(string id)
        {
            if (!_store.Games.TryGetValue(id, out var game))
                return (404, "No such game");

            RatedUserData Player(int team) => new RatedUserData
            {
                Id = game.PlayerIds[team], UserName = _store.Users[game.PlayerIds[team]].UserName,
                StartRating = game.StartRatings[team], EndRating = game.EndRatings[team]
            };
            return (200, new GameData { WhitePlayer = Player(Game.White), BlackPlayer = Player(Game.Black) });
        }

        #endregion

        #region Tournaments

        private (int, object) Tournaments(string[] path, string method, HttpListenerRequest request)
        {
            if (path.Length == 1 && method == "GET")
            {
                int offset = int.TryParse(request.QueryString["offset"], out var o) ? o : 0;
                int count = int.TryParse(request.QueryString["count"], out var c) ? c : int.MaxValue;
                return (200, Headers(_store.Tournaments.Skip(offset).Take(count)));
            }
            if (path.Length == 2 && path[1] == "starting" && method == "GET")
                return (200, Headers(_store.Tournaments.Where(t => t.Status == TournamentStatus.WaitingForPlayers)));

            var tournament = _store.FindTournament(path[1]);
            if (tournament == null)
                return (404, "No such tournament");

            switch (path.Length == 3 ? path[2] : null)
            {
                case null when path.Length == 2 && method == "GET":
                    return (200, Data(tournament));
                case "tours" when method == "GET":
                    return (200, new TournamentTours
                    {
                        Tours = tournament.Tours.Select(tour => new TournamentTourResult
                        {
                            Results = tournament.Participants
                                .Select(id => (id, result: Store.TourResult(tour, id)))
                                .Where(r => r.result != null)
                                .Select(r => new TournamentUserResult { UserId = r.id, Result = (int)r.result })
                                .ToList()
                        }).ToList()
                    });
                case "scores" when method == "GET":
                    return (200, new TournamentScores
                    {
                        Scores = tournament.Participants
                            .Select(id => new TournamentUserScore { UserId = id, Score = Store.Score(tournament, id) })
                            .ToList()
                    });
                case "participants" when method == "POST" || method == "DELETE":
                {
                    var user = Bearer(request);
                    if (user == null)
                        return (401, "Wrong access token");
                    if (tournament.Status != TournamentStatus.WaitingForPlayers)
                        return (409, "The tournament has started");
                    bool signedOn = tournament.Participants.Contains(user.Id);
                    if (method == "POST" ? signedOn : !signedOn)
                        return (409, method == "POST" ? "Already signed on" : "Not signed on");
                    if (method == "POST")
                        tournament.Participants.Add(user.Id);
                    else
                        tournament.Participants.Remove(user.Id);
                    return (200, Data(tournament));
                }
            }
            return (404, "Not found");
        }

        private static TournamentHeadersChunk Headers(IEnumerable<Tournament> tournaments) => new TournamentHeadersChunk
        {
            Chunk = tournaments.Select(t => new TournamentHeader { Id = t.Id, Status = (int)t.Status, System = t.System }).ToList()
        };

        private TournamentData Data(Tournament t) => new TournamentData
        {
            Id = t.Id, Name = t.Name, ToursCount = t.ToursCount, MainTime = t.MainTime, AdditionalTime = t.AdditionalTime,
            StartTime = new DateTimeOffset(t.StartDate).ToUnixTimeSeconds(), WaitForPlayersTime = t.WaitForPlayersTime,
            BreakDuration = t.BreakDuration, Status = (int)t.Status,
            Participants = t.Participants.Select(id => ToData(_store.Users[id])).ToList()
        };

        private static UserData ToData(User user) => new UserData { Id = user.Id, UserName = user.UserName, Rating = user.Rating };

        #endregion

        /// <summary>
        /// The log receiver: one file per upload, named by the time it came.
        /// </summary>
        private (int, object) StoreLog(HttpListenerRequest request)
        {
            Directory.CreateDirectory(_logsFolder);
            string name = $"{DateTime.UtcNow:yyyyMMdd-HHmmss-fff}-{Interlocked.Increment(ref _logsCount)}.log";
            using (var file = File.Create(Path.Combine(_logsFolder, name)))
            {
                request.InputStream.CopyTo(file);
            }
            return (200, new LogStored { File = name });
        }

        private static T Parse<T>(string body) where T : class
        {
            try
            {
                return string.IsNullOrEmpty(body) ? null : JsonSerializer.Deserialize<T>(body, Json);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
