// Stand-in for the game's servers (stubs/Server): the whole stand-in in one object. The program
// starts it on the ports it is given; tests start it in-process on free loopback ports and stop it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;

namespace Stubs.Server
{
    public sealed class ServerOptions
    {
        public ushort ApiPort;
        public ushort MatchmakingPort;
        public ushort GamePort;
        public ushort TournamentPort;
        public string LogsFolder = "logs";
        /// <summary>
        /// The tournament seed file; null starts without tournaments.
        /// </summary>
        public string SeedFile = Path.Combine(AppContext.BaseDirectory, "tournaments.json");
        public TimeSpan AccessTokenLifetime = TimeSpan.FromMinutes(30);
        public TimeSpan RefreshTokenLifetime = TimeSpan.FromDays(30);
        /// <summary>
        /// How long a game room waits for its second player.
        /// </summary>
        public TimeSpan NoShowTimeout = TimeSpan.FromSeconds(60);
    }

    public sealed class StandInServer : IDisposable
    {
        /// <summary>
        /// One tournament of the seed file; its start is given in seconds after the server starts.
        /// </summary>
        private class SeedTournament
        {
            public string Id;
            public string Name;
            public int System;
            public int StartInSeconds;
            public int WaitForPlayersTime;
            public int ToursCount;
            public int MainTime;
            public int AdditionalTime;
            public int BreakDuration;
        }

        private class Seed
        {
            public List<SeedTournament> Tournaments;
        }

        public ServerOptions Options { get; }
        public Store Store { get; } = new Store();
        public string ApiUrl => $"http://127.0.0.1:{Options.ApiPort}/";

        private readonly ApiServer _api;
        private readonly MatchmakingServer _matchmaking;
        private readonly GameRoomServer _games;
        private readonly TournamentServer _tournaments;
        private Timer _clock;

        private StandInServer(ServerOptions options)
        {
            Options = options;
            var tokens = new Tokens(options.AccessTokenLifetime, options.RefreshTokenLifetime);
            _api = new ApiServer(Store, tokens, options.LogsFolder);
            _matchmaking = new MatchmakingServer(Store, tokens);
            _games = new GameRoomServer(Store, tokens, options.NoShowTimeout);
            _tournaments = new TournamentServer(Store, tokens);
        }

        /// <summary>
        /// Starts everything on the options' ports; a port of 0 is replaced by a free one.
        /// </summary>
        public static StandInServer Start(ServerOptions options)
        {
            var server = new StandInServer(options);
            server.LoadSeed(DateTime.UtcNow);
            options.ApiPort = Listen(options.ApiPort, server._api.Start);
            options.MatchmakingPort = Listen(options.MatchmakingPort, server._matchmaking.Start);
            options.GamePort = Listen(options.GamePort, server._games.Start);
            options.TournamentPort = Listen(options.TournamentPort, server._tournaments.Start);
            server._clock = new Timer(_ => server.Tick(), null, 0, 100);
            return server;
        }

        private void LoadSeed(DateTime start)
        {
            if (Options.SeedFile == null)
                return;
            var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Options.SeedFile), ApiServer.Json);
            foreach (var t in seed.Tournaments)
            {
                Store.Tournaments.Add(new Tournament
                {
                    Id = t.Id, Name = t.Name, System = t.System, ToursCount = t.ToursCount, MainTime = t.MainTime,
                    AdditionalTime = t.AdditionalTime, WaitForPlayersTime = t.WaitForPlayersTime,
                    BreakDuration = t.BreakDuration, StartDate = start.AddSeconds(t.StartInSeconds),
                    Status = TournamentStatus.WaitingForPlayers
                });
            }
        }

        private void Tick()
        {
            lock (Store.Sync)
            {
                var now = DateTime.UtcNow;
                _games.CheckNoShows(now);
                _tournaments.Advance(now);
            }
        }

        public void Dispose()
        {
            _clock?.Dispose();
            _api.Stop();
            _matchmaking.Stop();
            _games.Stop();
            _tournaments.Stop();
        }

        /// <summary>
        /// Starts on the port, or on a free one for 0: another socket may take a free port before it
        /// is listened on, so then another is tried.
        /// </summary>
        private static ushort Listen(ushort port, Action<ushort> start)
        {
            for (int attempt = 1; ; attempt++)
            {
                ushort chosen = port != 0 ? port : FreePort();
                try
                {
                    start(chosen);
                    return chosen;
                }
                catch (Exception) when (port == 0 && attempt < 10)
                {
                }
            }
        }

        private static ushort FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
