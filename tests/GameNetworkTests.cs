using System;
using System.Collections.Generic;
using System.Linq;
using Classes;
using Example;
using Handlers;
using Misc;
using Networking;
using Networking.Api.Models;
using Networking.Clients;
using Networking.Commands;
using Networking.Commands.Games;
using Networking.Responses;
using Networking.Responses.Games;
using UnityEngine;
using Xunit;
using static Tests.GameSceneDriver;
using static Types;

namespace Tests
{
    /// <summary>
    /// The network game: this scene (Ann, White) against an opponent (Bob, Black) played through
    /// the project's GameClient and GameNetworkService, with the server stand-in in-process.
    /// </summary>
    public class GameNetworkTests
    {
        /// <summary>
        /// A player outside the scene who keeps his own logical Board. Responses keeps each
        /// recorded response in arrival order, and Has&lt;T&gt; asks whether any response of that
        /// type has arrived.
        /// </summary>
        private sealed class Opponent
        {
            public NetworkManager Manager;
            public GameClient Client;
            /// <summary>
            /// Built in the same figure order the scene spawns, so figure ids in MoveInfo agree on
            /// both sides; the e2 pawn has id 0, as a test below checks.
            /// </summary>
            public readonly Board Board = ChessBoard.Create();
            public readonly List<IResponse> Responses = new List<IResponse>();
            public bool Has<T>() => Responses.OfType<T>().Any();

            /// <summary>A move of Bob's, as his rules give it, sent and made on his board.</summary>
            public void Move(string from, string to)
            {
                Cell end = ChessBoard.C(to);
                // Single throws unless exactly one active move of that figure ends on the target
                // cell, so a move that is illegal or ambiguous fails the test here.
                MoveInfo move = new RulesController(Board).ComputeAvailableMoves(Board.Top(from))
                    .Single(m => m.IsActive && m.EndCell.Value.Equals(end));
                Client.SendCommand(new MoveFigure(move));
                // The move is applied to his board after it is sent, so the next
                // ComputeAvailableMoves call sees the new position.
                Board.Move(from, to);
            }
        }

        private sealed class Game : IDisposable
        {
            public readonly NetHarness Net;
            public AuthTokens Ann, Bob;
            public string GameId;

            /// <summary>
            /// noShowSeconds becomes the server's NoShowTimeout; a small value lets a game end by
            /// abandon when the opponent never comes.
            /// </summary>
            public Game(double noShowSeconds = 60)
            {
                Net = new NetHarness(noShowSeconds: noShowSeconds);
                Scenes.RegisterAll(new Options { ApiUrl = Net.ApiUrl });
                // SignUp stores the new user's tokens each time, so signing Ann up last leaves her
                // tokens as the stored ones.
                var (bobId, bob) = Net.SignUp("bob");
                var (annId, ann) = Net.SignUp("ann");
                (Ann, Bob) = (ann, bob);
                lock (Net.Server.Store.Sync)
                    GameId = Net.Server.Store.CreateGame(annId, bobId, 300, 0, DateTime.UtcNow).Id;

                // As the menu leaves it when matchmaking has found the game.
                SessionContext.SceneMode = SceneMode.Network;
                SessionContext.RoomID = GameId;
                SessionContext.OwnerID = annId;
                SessionContext.MainTime = 300;
                SessionContext.AdditionalTime = 0;
                SessionContext.IsInfinityMode = false;
                Net.CreateNetworkManager();
            }

            /// <summary>Ann (re)opens the game scene and waits until her side is set up.</summary>
            public void StartScene()
            {
                // The scene's connection speaks for whoever's tokens are stored, so Ann's are set
                // again before loading.
                SecretsHandler.UpdateAuth(Ann.AccessToken, Ann.RefreshToken);
                Host.LoadScene(Consts.SCENES_IN_GAME_NAME);
                // Ann's figures appearing marks her side as set up; RunUntil gives up after its
                // default 10 wall seconds, and Settle then lets the landing animations finish.
                Assert.True(Net.RunUntil(() => TopFigure("e2") != null));
                Settle();
                // Nothing that came before the game was set up (Bob's clock) reported a crash.
                Assert.False(ClientStart.CrashDialog().CrashDialogWindow.activeSelf);
            }

            /// <summary>A player's connection of his own (Bob's, or Ann's first start).</summary>
            public Opponent Join(AuthTokens tokens, GameTeam team = GameTeam.Black)
            {
                // The joiner's tokens are stored only while his service is initialised and
                // connects; Ann's are restored afterwards so that later scene requests go out as
                // hers.
                SecretsHandler.UpdateAuth(tokens.AccessToken, tokens.RefreshToken);
                var player = new Opponent { Manager = Net.CreateNetworkManager() };
                player.Manager.InitGameNetworkService(Net.Auth);
                player.Client = new GameClient(player.Manager.GameNetworkService);
                // Recording is subscribed before Init and Connect, so responses from the very
                // first one are captured.
                void Record<T>() where T : IResponse => player.Client.SubscribeToResponse<T>(r => player.Responses.Add(r));
                Record<OnRoomSuccessfulConnectedResponse>();
                Record<EnemyMoveFigure>();
                Record<DrawAcceptedResponse>();
                Record<SurrenderResponse>();
                Record<YourOpponentDisconnectedResponse>();
                Record<ConnectedFromOtherPlaceResponse>();
                // As the scene does when the other player comes (InitializationForNetwork).
                player.Client.SubscribeToResponse<AnotherPlayerConnected>(_ => player.Client.SendCommand(new SyncClientTime(300f, 300f)));
                player.Client.Init();
                // The client gets the same board that Move keeps up to date.
                player.Client.Board = player.Board;
                player.Manager.GameNetworkService.Connect(player.Manager.IPAddress, player.Manager.GamePort);
                // UserTeam defaults to Black; the rejoin test passes White for Ann's first
                // connection.
                player.Manager.GameNetworkService.RoomData.Settings = new RoomSettings
                    { MainTime = 300, AdditionalTime = 0, UserTeam = team };
                SecretsHandler.UpdateAuth(Ann.AccessToken, Ann.RefreshToken);
                // Join returns only after the room has confirmed the connection.
                Assert.True(Net.RunUntil(player.Has<OnRoomSuccessfulConnectedResponse>));
                return player;
            }

            public void Dispose() => Net.Dispose();
        }

        [Fact]
        public void TheFirstToComeWaitsThenAMoveGoesEachWayAndADrawIsAccepted()
        {
            using var game = new Game();
            game.StartScene();
            // Alone in the room, Ann's figures stand and Black's are not there yet; nothing moves.
            Assert.Null(TopFigure("e7"));
            Drag("e2", "e4");
            // While Ann is alone in the room her drag is refused and the pawn stays on e2.
            Assert.NotNull(TopFigure("e2"));

            Opponent bob = game.Join(game.Bob);
            // Bob's arrival makes the black figures appear in the scene.
            Assert.True(game.Net.RunUntil(() => TopFigure("e7") != null));
            Settle();
            GameObject pawn = TopFigure("e2");
            Drag("e2", "e4");
            Assert.True(IsOn(pawn, "e4"));
            Assert.True(game.Net.RunUntil(bob.Has<EnemyMoveFigure>));
            MoveInfo annMove = bob.Responses.OfType<EnemyMoveFigure>().Single().MoveInfo;
            Assert.Equal(0, annMove.MovingTowerFigures.Single().Id);
            Assert.True(annMove.EndCell.Value.Equals(ChessBoard.C("e4")));

            GameObject blackPawn = TopFigure("e7");
            // His move reaches the scene over the network; the wait below ends once the animated
            // pawn stands on e5.
            bob.Move("e7", "e5");
            Assert.True(game.Net.RunUntil(() => IsOn(blackPawn, "e5")));
            Assert.Equal(new List<string> { "E2-E4|E7-E5" }, History());

            bob.Client.SendCommand(new OfferDrawCommand());
            // The draw offer shows up as a pop-up, and pressing its accept button answers Bob.
            Assert.True(game.Net.RunUntil(() => UnityEngine.Object.FindObjectOfType<UI.PopUpView>() != null));
            ClickPopUp("Принять");
            Assert.True(game.Net.RunUntil(bob.Has<DrawAcceptedResponse>));
            Assert.True(game.Net.RunUntil(() => EndTitle() != null));
            Assert.Equal("НИЧЬЯ", EndTitle());
            Assert.Equal("Стороны выбрали ничью", EndReason());
        }

        [Fact]
        public void ASurrenderEndsTheGameWithTheRatingsFromTheApi()
        {
            using var game = new Game();
            // Here Bob is already in the room when Ann's scene starts.
            Opponent bob = game.Join(game.Bob);
            game.StartScene();

            ClickControl("_giveUp");
            ClickPopUp("Сдаться");

            Assert.True(game.Net.RunUntil(bob.Has<SurrenderResponse>));
            Assert.True(game.Net.RunUntil(() => EndTitle() != null));
            Assert.Equal(("ПОРАЖЕНИЕ", "Вы сдались"), (EndTitle(), EndReason()));
            // After Ann's surrender the API's ratings show 1184 for her and 1216 for Bob, the
            // reverse of the abandon case below.
            Assert.True(game.Net.RunUntil(() => Ratings() == ("1184", "1216")));
        }

        [Fact]
        public void TheOpponentLeavingEndsTheGameByAbandon()
        {
            using var game = new Game();
            Opponent bob = game.Join(game.Bob);
            game.StartScene();

            bob.Client.SendCommand(new LeaveRoom(false));

            Assert.True(game.Net.RunUntil(() => EndTitle() != null));
            Assert.Equal(("ПОБЕДА", "Соперник покинул матч"), (EndTitle(), EndReason()));
        }

        [Fact]
        public void AnOpponentWhoNeverComesLosesTheGameByAbandon()
        {
            // With a 1-second timeout and Bob never joining, the server ends the game in Ann's
            // favour.
            using var game = new Game(noShowSeconds: 1);
            game.StartScene();

            Assert.True(game.Net.RunUntil(() => EndTitle() != null));
            Assert.Equal(("ПОБЕДА", "Соперник покинул матч"), (EndTitle(), EndReason()));
            Assert.True(game.Net.RunUntil(() => Ratings() == ("1216", "1184")));
        }

        [Fact]
        public void APlayerWhoStartsAgainGetsBackIntoTheGameByAQuickGameWithTheMovesReplayed()
        {
            using var game = new Game();
            // Ann's first start is simulated as a plain connection playing White, and three moves
            // are made between the two players.
            Opponent firstAnn = game.Join(game.Ann, GameTeam.White);
            Opponent bob = game.Join(game.Bob);
            firstAnn.Move("e2", "e4");
            Assert.True(game.Net.RunUntil(bob.Has<EnemyMoveFigure>));
            bob.Move("e7", "e5");
            Assert.True(game.Net.RunUntil(firstAnn.Has<EnemyMoveFigure>));
            firstAnn.Move("g1", "f3");
            // Once Bob has received both of Ann's moves, the server holds all three.
            Assert.True(game.Net.RunUntil(() => bob.Responses.OfType<EnemyMoveFigure>().Count() == 2));

            // Ann starts again and asks for a quick game of the game's time control.
            SessionContext.RoomID = null;
            // Restarting from the menu; Ann's stored tokens make the menu log in as her, which the
            // nickname check waits for.
            Host.LoadScene(Consts.SCENES_MAIN_MENU_NAME);
            Assert.True(game.Net.RunUntil(() => UiScene.ShowsNickname("ann")));
            // Presses the quick-game preset at index 2, which should put Ann back into her running
            // game rather than a new one.
            UiScene.Press(UiScene.QuickGamePresets()[2], "button");
            // The replay is done once f3 has a figure and e7 is empty.
            Assert.True(game.Net.RunUntil(() => GameObject.Find("Figures") != null && TopFigure("f3") != null && TopFigure("e7") == null));
            Settle();

            Assert.Equal(game.GameId, SessionContext.RoomID);
            // No figure was taken, so all 32 are still active.
            Assert.Equal(32, GameObject.Find("Figures").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            Assert.All(new[] { "e4", "e5", "f3" }, cell => Assert.NotNull(TopFigure(cell)));
            Assert.All(new[] { "e2", "e7", "g1" }, cell => Assert.Null(TopFigure(cell)));
            // The first row holds both first moves; in the second, Black's side is still empty.
            Assert.Equal(new List<string> { "E2-E4|E7-E5", "G1-F3|" }, History());
            // Ann's earlier connection is told that she connected from another place.
            Assert.True(game.Net.RunUntil(firstAnn.Has<ConnectedFromOtherPlaceResponse>));
            bob.Move("b8", "c6");
            Assert.True(game.Net.RunUntil(() => TopFigure("c6") != null));
            // Bob never sees his opponent disconnect.
            Assert.False(bob.Has<YourOpponentDisconnectedResponse>());
        }

        [Fact]
        public void ASecondConnectionOfTheAccountEndsThisGameWithItsMessage()
        {
            using var game = new Game();
            game.StartScene();

            // Ann opens the game elsewhere.
            var elsewhere = new GameNetworkService();
            // This service connects with Ann's stored tokens, so the server sees a second
            // connection of her account.
            elsewhere.Connect(System.Net.IPAddress.Loopback, game.Net.Server.Options.GamePort);
            Assert.True(game.Net.RunUntil(() =>
            {
                // Frames don't tick this service, so it is ticked inside the wait.
                elsewhere.Tick();
                return UnityEngine.Object.FindObjectOfType<UI.PopUpView>() != null;
            }));
            // Choosing exit on the pop-up leads back to the main menu after a frame.
            ClickPopUp("Выйти");
            Host.RunFrame();

            Assert.Equal(Consts.SCENES_MAIN_MENU_NAME, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            elsewhere.Disconnect();
        }

        [Fact]
        public void AGameDataRequestThatFailsLeadsBackToTheMenu()
        {
            using var game = new Game();
            // The room takes Ann, but the API that holds the game's data can't be reached.
            Scenes.RegisterAll(new Options { ApiUrl = NetHarness.DeadUrl() });
            SecretsHandler.UpdateAuth(game.Ann.AccessToken, game.Ann.RefreshToken);
            Host.LoadScene(Consts.SCENES_IN_GAME_NAME);

            // The scene gives up on the game and returns to the main menu.
            Assert.True(game.Net.RunUntil(() =>
                UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Consts.SCENES_MAIN_MENU_NAME));
        }

        private static (string Main, string Opponent) Ratings()
        {
            var view = UnityEngine.Object.FindObjectOfType<UI.Game.EndGameView>();
            // Reflection reads the _newRating text inside each player's result block of the end
            // screen.
            string Rating(string player) => UiScene.Field<TMPro.TMP_Text>(UiScene.Field<object>(view, player), "_newRating").text;
            return (Rating("_mainPlayerResult"), Rating("_opponentPlayerResult"));
        }
    }
}
