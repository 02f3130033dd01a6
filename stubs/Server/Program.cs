// Stand-in for the game's servers (stubs/Server): the command.
//   dotnet run --project stubs/Server -- --api-port N --matchmaking-port N --game-port N
//       --tournament-port N --logs <dir> --seed <file>
using System;
using System.Threading;

namespace Stubs.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new ServerOptions { ApiPort = 5000, MatchmakingPort = 7777, GamePort = 7778, TournamentPort = 7779 };
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--api-port": options.ApiPort = ushort.Parse(value); break;
                    case "--matchmaking-port": options.MatchmakingPort = ushort.Parse(value); break;
                    case "--game-port": options.GamePort = ushort.Parse(value); break;
                    case "--tournament-port": options.TournamentPort = ushort.Parse(value); break;
                    case "--logs": options.LogsFolder = value; break;
                    case "--seed": options.SeedFile = value; break;
                    default:
                        Console.Error.WriteLine($"Unknown option {args[i]}");
                        return 1;
                }
            }

            using var server = StandInServer.Start(options);
            Console.WriteLine($"API and logs: {server.ApiUrl} (logs in {options.LogsFolder}); matchmaking: " +
                              $"{options.MatchmakingPort}, games: {options.GamePort}, tournaments: {options.TournamentPort}. Ctrl+C stops.");

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            stop.Wait();
            return 0;
        }
    }
}
