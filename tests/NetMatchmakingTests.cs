using Networking;
using Networking.Api;
using Networking.Api.Models;
using Networking.Api.Services;
using Networking.Clients;
using Networking.Commands;
using Networking.Responses;
using Xunit;

namespace Tests
{
    public class NetMatchmakingTests
    {
        private sealed class Player
        {
            public MatchmakingClient Client;
            public NetworkService Service;
            public bool Queued;
            public string RoomId;
        }

        private static Player Connect(NetHarness net)
        {
            var manager = net.CreateNetworkManager();
            manager.InitMatchmakingNetworkService(net.Auth);
            var player = new Player { Service = manager.MatchmakingNetworkService };
            player.Client = new MatchmakingClient(player.Service);
            player.Client.SubscribeToResponse<EnteredQuickGameQueueResponse>(_ => player.Queued = true);
            player.Client.SubscribeToResponse<ServerWantToStartRoomResponse>(r => player.RoomId = r.RoomGUID);
            player.Client.Init();
            player.Service.Connect(manager.IPAddress, manager.MatchmakingPort);
            Assert.True(net.RunUntil(() => player.Service.State == NetworkService.ConnectionState.Online));
            return player;
        }

        [Fact]
        public void TwoQuickGamesOfOneTimeControlMeetInOneGame()
        {
            using var net = new NetHarness();
            var (annId, _) = net.SignUp("ann");
            var ann = Connect(net);
            var (bobId, _) = net.SignUp("bob");
            var bob = Connect(net);

            ann.Client.SendCommand(new QuickGameCommand(300, 5));
            Assert.True(net.RunUntil(() => ann.Queued));
            Assert.Null(ann.RoomId);
            bob.Client.SendCommand(new QuickGameCommand(300, 5));
            Assert.True(net.RunUntil(() => ann.RoomId != null && bob.RoomId != null));
            Assert.True(bob.Queued);
            Assert.Equal(ann.RoomId, bob.RoomId);

            var games = new GamesService(net.Runner, net.ApiUrl);
            var game = net.Await<Result<GameData, GamesService.GetGameDataErrorReason>>(
                cb => games.GetGameDataAsync(ann.RoomId, cb), games.UpdateTick).Unwrap();
            Assert.Equal((annId, bobId), (game.WhitePlayer.Id, game.BlackPlayer.Id));
        }
    }
}
