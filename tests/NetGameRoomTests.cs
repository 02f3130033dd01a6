using System;
using System.Collections.Generic;
using System.Linq;
using Classes;
using Handlers;
using Misc;
using Networking;
using Networking.Api;
using Networking.Api.Models;
using Networking.Api.Services;
using Networking.Clients;
using Networking.Commands;
using Networking.Commands.Games;
using Networking.Responses;
using Networking.Responses.Games;
using UnityEngine;
using Xunit;
using static Types;

namespace Tests
{
    /// <summary>
    /// Game rooms through GameClient over NetworkManager's GameNetworkService, set up as the game
    /// scene does it (client, connect, room settings from the game data, then the board).
    /// </summary>
    public class NetGameRoomTests
    {
        private sealed class Player
        {
            public NetworkManager Manager;
            public GameClient Client;
            public GameNetworkService Service => Manager.GameNetworkService;
            public readonly List<IResponse> Responses = new List<IResponse>();
            public bool Has<T>() => Responses.OfType<T>().Any();
        }

        private static Board NewBoard()
        {
            var views = new List<FigureView>
            {
                new FigureView(new GameObject("White king"), FigureTypes.King, GameTeam.White, null),
                new FigureView(new GameObject("Black king"), FigureTypes.King, GameTeam.Black, null)
            };
            return Board.CreateFromFiguresList(views);
        }

        private static Player Join(NetHarness net, AuthTokens tokens, string gameId)
        {
            SecretsHandler.UpdateAuth(tokens.AccessToken, tokens.RefreshToken);
            SessionContext.RoomID = gameId;
            var player = new Player { Manager = net.CreateNetworkManager() };
            player.Manager.InitGameNetworkService(net.Auth);
            player.Client = new GameClient(player.Service);
            void Record<T>() where T : IResponse => player.Client.SubscribeToResponse<T>(r => player.Responses.Add(r));
            Record<OnRoomSuccessfulConnectedResponse>();
            Record<AnotherPlayerConnected>();
            Record<EnemyStartFigureHover>();
            Record<EnemyEndFigureHover>();
            Record<EnemyMoveFigure>();
            Record<ServerGameClockSync>();
            Record<OfferedDrawResponse>();
            Record<DrawAcceptedResponse>();
            Record<DrawDeclinedResponse>();
            Record<SurrenderResponse>();
            Record<YourOpponentDisconnectedResponse>();
            Record<YourOpponentDidNotConnectResponse>();
            Record<ConnectedFromOtherPlaceResponse>();
            player.Client.Init();
            player.Service.Connect(player.Manager.IPAddress, player.Manager.GamePort);
            Assert.True(net.RunUntil(player.Has<OnRoomSuccessfulConnectedResponse>));

            player.Service.RoomData.Settings = new RoomSettings { MainTime = 300, AdditionalTime = 5, UserTeam = GameTeam.White };
            player.Client.Board = NewBoard();
            return player;
        }

        private static (AuthTokens Ann, AuthTokens Bob, string GameId) NewGame(NetHarness net)
        {
            var (annId, ann) = net.SignUp("ann");
            var (bobId, bob) = net.SignUp("bob");
            lock (net.Server.Store.Sync)
                return (ann, bob, net.Server.Store.CreateGame(annId, bobId, 300, 5, DateTime.UtcNow).Id);
        }

        [Fact]
        public void PlayersMeetAndTheirGameReachesTheOtherAndTheResultMovesRatings()
        {
            using var net = new NetHarness();
            var (annTokens, bobTokens, gameId) = NewGame(net);
            var ann = Join(net, annTokens, gameId);
            Assert.True(ann.Service.RoomData.Settings.IsFirstConnectedPlayer);
            var bob = Join(net, bobTokens, gameId);
            Assert.False(bob.Service.RoomData.Settings.IsFirstConnectedPlayer);
            Assert.True(net.RunUntil(ann.Has<AnotherPlayerConnected>));

            var king = ann.Client.Board.FindFigure(0);
            ann.Client.SendCommand(new StartFigureHover(king));
            ann.Client.SendCommand(new EndFigureHover(king));
            ann.Client.SendCommand(new MoveFigure(new MoveInfo(new List<Figure> { king })
            {
                IsActive = true, StartCell = king.Cell, EndCell = new Cell(king.Cell.X, king.Cell.Y + 1),
                MoveType = RuleMoveType.Moving, FlipTargets = RuleMovingFlipTargets.Active
            }));
            ann.Client.SendCommand(new SyncClientTime(290f, 300f));
            ann.Client.SendCommand(new OfferDrawCommand());
            Assert.True(net.RunUntil(() => bob.Has<OfferedDrawResponse>()));
            bob.Client.SendCommand(new DeclineDrawCommand());
            bob.Client.SendCommand(new OfferDrawCommand());
            Assert.True(net.RunUntil(() => ann.Has<OfferedDrawResponse>()));
            ann.Client.SendCommand(new AcceptDrawCommand());
            ann.Client.SendCommand(new SurrenderCommand());
            Assert.True(net.RunUntil(() => bob.Has<SurrenderResponse>() && bob.Has<DrawAcceptedResponse>() && ann.Has<DrawDeclinedResponse>()));

            Assert.Equal(0, bob.Responses.OfType<EnemyStartFigureHover>().Single().Figure.Id);
            Assert.Equal(0, bob.Responses.OfType<EnemyEndFigureHover>().Single().Figure.Id);
            var move = bob.Responses.OfType<EnemyMoveFigure>().Single().MoveInfo;
            Assert.Equal((king.Cell.X, king.Cell.Y + 1), (move.EndCell.Value.X, move.EndCell.Value.Y));
            Assert.Same(bob.Client.Board.FindFigure(0), move.MovingTowerFigures.Single());
            var clocks = bob.Responses.OfType<ServerGameClockSync>().Single();
            Assert.Equal((290f, 300f), (clocks.WhiteTeamTime, clocks.BlackTeamTime));

            ann.Client.SendCommand(GameResultCommand.WinResult(GameTeam.Black));
            bob.Client.SendCommand(GameResultCommand.WinResult(GameTeam.Black));
            var games = new GamesService(net.Runner, net.ApiUrl);
            GameData data = null;
            Assert.True(net.RunUntil(() =>
            {
                data = net.Await<Result<GameData, GamesService.GetGameDataErrorReason>>(
                    cb => games.GetGameDataAsync(gameId, cb), games.UpdateTick).Unwrap();
                return data.BlackPlayer.EndRating != data.BlackPlayer.StartRating;
            }));
            Assert.Equal((1200, 1184), (data.WhitePlayer.StartRating, data.WhitePlayer.EndRating));
            Assert.Equal((1200, 1216), (data.BlackPlayer.StartRating, data.BlackPlayer.EndRating));
        }

        [Fact]
        public void AnOpponentWhoNeverComesIsToldAndTheGameIsWon()
        {
            using var net = new NetHarness(noShowSeconds: 1);
            var (annTokens, _, gameId) = NewGame(net);
            var ann = Join(net, annTokens, gameId);

            Assert.True(net.RunUntil(ann.Has<YourOpponentDidNotConnectResponse>));
            var games = new GamesService(net.Runner, net.ApiUrl);
            var data = net.Await<Result<GameData, GamesService.GetGameDataErrorReason>>(
                cb => games.GetGameDataAsync(gameId, cb), games.UpdateTick).Unwrap();
            Assert.True(data.WhitePlayer.EndRating > data.WhitePlayer.StartRating);
        }
    }
}
