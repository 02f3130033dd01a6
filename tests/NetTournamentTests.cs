using System.Collections.Generic;
using System.Linq;
using Handlers;
using Networking;
using Networking.Api.Services;
using Networking.Clients;
using Networking.Commands.Tournaments;
using Networking.Responses;
using Networking.Responses.Tournaments;
using Xunit;

namespace Tests
{
    public class NetTournamentTests
    {
        // Starts 3 s after the server, first tour 1 s later, one tour; a game nobody comes to ends
        // after 1 s.
        private const string Seed = @"{ ""Tournaments"": [ { ""Id"": ""soon"", ""Name"": ""Soon"", ""System"": 0,
            ""StartInSeconds"": 3, ""WaitForPlayersTime"": 1, ""ToursCount"": 1, ""MainTime"": 60,
            ""AdditionalTime"": 0, ""BreakDuration"": 0 } ] }";

        [Fact]
        public void AListenerIsToldOfTheTournamentsStartToursOwnGameAndEnd()
        {
            using var net = new NetHarness(Seed, noShowSeconds: 1);
            var tournaments = new TournamentsService(net.Runner, net.ApiUrl);
            var listeners = new List<List<string>>();
            foreach (var name in new[] { "ann", "bob" })
            {
                var (_, tokens) = net.SignUp(name);
                Assert.Null(net.Await<TournamentsService.SignOnTournamentErrorReason?>(
                    cb => tournaments.SignOnTournamentAsync("soon", tokens.AccessToken, cb), tournaments.UpdateTick));

                var manager = net.CreateNetworkManager();
                manager.InitTournamentNetworkService(net.Auth);
                var client = new TournamentClient(manager.TournamentNetworkService);
                var heard = new List<string>();
                client.SubscribeToResponse<TournamentStartedResponse>(r => heard.Add("started " + r.TournamentId));
                client.SubscribeToResponse<TourStartedResponse>(_ => heard.Add("tour started"));
                client.SubscribeToResponse<ServerWantToStartRoomResponse>(r => heard.Add("game " + r.RoomGUID));
                client.SubscribeToResponse<TourFinishedResponse>(_ => heard.Add("tour finished"));
                client.SubscribeToResponse<TournamentFinishedResponse>(r => heard.Add("finished " + r.TournamentId));
                client.Init();
                manager.TournamentNetworkService.Connect(manager.IPAddress, manager.TournamentPort);
                Assert.True(net.RunUntil(() => manager.TournamentNetworkService.State == NetworkService.ConnectionState.Online));
                client.SendCommand(new SubscribeToListeningTournament("soon"));
                listeners.Add(heard);
            }

            Assert.True(net.RunUntil(() => listeners.All(h => h.Contains("finished soon")), 15));
            foreach (var heard in listeners)
            {
                Assert.Equal(new[] { "started soon", "tour started" }, heard.Take(2));
                Assert.StartsWith("game ", heard[2]);
                Assert.Equal(new[] { "tour finished", "finished soon" }, heard.Skip(3));
            }
            Assert.Equal(listeners[0][2], listeners[1][2]);
        }
    }
}
