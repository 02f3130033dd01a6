using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Handlers;
using Networking;
using Networking.Api;
using Networking.Api.Services;
using Networking.Clients;
using Networking.Commands;
using Networking.Commands.Tournaments;
using Networking.Responses;
using Networking.Responses.Games;
using UI;
using UI.Views;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.UiScene;
using static Types;

namespace Tests
{
    /// <summary>
    /// The tournament jobs from the menu scene's start, with the stand-in servers in-process and a
    /// seed of their own (start times in seconds after the server starts).
    /// </summary>
    public class TournamentTests
    {
        // Two Swiss tournaments (one waiting, one started without players) and a round-robin one.
        private const string ListSeed = @"{ ""Tournaments"": [
            { ""Id"": ""rapid"", ""Name"": ""Rapid Swiss"", ""System"": 0, ""StartInSeconds"": 600,
              ""WaitForPlayersTime"": 60, ""ToursCount"": 3, ""MainTime"": 600, ""AdditionalTime"": 5, ""BreakDuration"": 60 },
            { ""Id"": ""blitz"", ""Name"": ""Blitz Swiss"", ""System"": 0, ""StartInSeconds"": 0,
              ""WaitForPlayersTime"": 600, ""ToursCount"": 5, ""MainTime"": 180, ""AdditionalTime"": 2, ""BreakDuration"": 30 },
            { ""Id"": ""round"", ""Name"": ""Round Robin"", ""System"": 1, ""StartInSeconds"": 600,
              ""WaitForPlayersTime"": 60, ""ToursCount"": 3, ""MainTime"": 600, ""AdditionalTime"": 0, ""BreakDuration"": 60 } ] }";

        /// <summary>A label's text without its rich-text tags.</summary>
        private static string Plain(Component owner, string path) => Regex.Replace(Text(owner, path), "<.*?>", "");

        private static TournamentItem Card(string title) =>
            FindAll<TournamentItem>().SingleOrDefault(item => Text(item, "title") == title);

        private static string[] Participants(MenuHarness menu, string tournamentId)
        {
            lock (menu.Net.Server.Store.Sync)
            {
                return menu.Net.Server.Store.FindTournament(tournamentId).Participants
                    .Select(id => menu.Net.Server.Store.Users[id].UserName).ToArray();
            }
        }

        private static void SignOn(NetHarness net, string tournamentId, string accessToken)
        {
            var tournaments = new TournamentsService(net.Runner, net.ApiUrl);
            Assert.Null(net.Await<TournamentsService.SignOnTournamentErrorReason?>(
                cb => tournaments.SignOnTournamentAsync(tournamentId, accessToken, cb), tournaments.UpdateTick));
        }

        /// <summary>The menu online as the user, on the tournament list of the Swiss system.</summary>
        private static void OpenSwissList(MenuHarness menu, string nickname, int swissCount)
        {
            menu.StartMenu();
            Assert.True(menu.RunUntil(() => ShowsNickname(nickname)));
            Press(Find<TopBarView>(), "tabs1/button");
            var systems = Find<SystemSelectionView>();
            Assert.True(Shown(systems));
            Assert.True(menu.RunUntil(() => Plain(systems, "swiss/availableTournaments") == $"Турниров доступно - {swissCount}"));
            // The count comes with the poll's list, the cards when their details are in: until
            // then the flag leads back to system selection.
            Assert.True(menu.RunUntil(() =>
            {
                Child(systems, "swiss/button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                return Find<TournamentSelectionView>() != null;
            }));
            Host.RunFrames(30);
            Assert.True(Shown(Find<TournamentSelectionView>()));
        }

        // The list polled from the API: system selection counts the open Swiss tournaments (no
        // other system is offered), the list shows each with its players, tours and time. A card's
        // sign-on and sign-off reach the server and swap its buttons; the next poll counts the
        // player.
        [Fact]
        public void TheListShowsTheOpenSwissTournamentsAndACardSignsOnAndOff()
        {
            using var menu = new MenuHarness(seedJson: ListSeed);
            var (_, bob) = menu.Net.SignUp("bob");
            SignOn(menu.Net, "rapid", bob.AccessToken);
            menu.Net.SignUp("ann");

            OpenSwissList(menu, "ann", 2);
            var systems = Find<SystemSelectionView>();
            foreach (string flag in new[] { "circular", "knockout" })
            {
                Assert.Equal("Турниров доступно - 0", Plain(systems, flag + "/availableTournaments"));
                Assert.False(Child(systems, flag + "/button").GetComponent<UnityEngine.UI.Button>().interactable);
            }

            Assert.Equal(new[] { "Blitz Swiss", "Rapid Swiss" }, FindAll<TournamentItem>().Select(i => Text(i, "title")).OrderBy(t => t));
            TournamentItem rapid = Card("Rapid Swiss");
            Assert.Equal(("Туров: 0/3", "Участников: 1", "Время: 10+5"), (Plain(rapid, "tours"), Plain(rapid, "participants"), Plain(rapid, "time")));
            TournamentItem blitz = Card("Blitz Swiss");
            Assert.Equal(("Туров: 0/5", "Участников: 0", "Время: 3+2"), (Plain(blitz, "tours"), Plain(blitz, "participants"), Plain(blitz, "time")));
            Assert.StartsWith("Ожидание: ", Plain(blitz, "start"));

            Assert.False(Child(rapid, "unsubscribe").gameObject.activeSelf);
            Press(rapid, "subscribe/button");
            Assert.True(menu.RunUntil(() => Child(rapid, "unsubscribe").gameObject.activeSelf));
            Assert.False(Child(rapid, "subscribe").gameObject.activeSelf);
            Assert.Equal(new[] { "bob", "ann" }, Participants(menu, "rapid"));
            Assert.True(menu.RunUntil(() => Plain(rapid, "participants") == "Участников: 2"));

            Press(rapid, "unsubscribe/button");
            Assert.True(menu.RunUntil(() => Child(rapid, "subscribe").gameObject.activeSelf));
            Assert.False(Child(rapid, "unsubscribe").gameObject.activeSelf);
            Assert.Equal(new[] { "bob" }, Participants(menu, "rapid"));
        }

        // Access tokens live 2 s: the one of the start-up refresh has expired when the player
        // signs on. The pair is refreshed first and kept, and the sign-on carries the new token.
        [Fact]
        public void ASignOnWithAnExpiredAccessTokenGoesWithTheRefreshedOne()
        {
            using var menu = new MenuHarness(seedJson: ListSeed, accessTokenLifetime: TimeSpan.FromSeconds(2));
            var (catId, _) = menu.Net.SignUp("cat");
            OpenSwissList(menu, "cat", 2);

            string expired = SecretsHandler.Auth.AccessToken;
            ulong exp = TokenUtils.GetPayload<JwtModelsVault.AccessToken>(expired).Exp;
            Assert.True(menu.RunUntil(() => (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds() > exp));
            TournamentItem rapid = Card("Rapid Swiss");
            Press(rapid, "subscribe/button");

            Assert.True(menu.RunUntil(() => Child(rapid, "unsubscribe").gameObject.activeSelf));
            Assert.Equal(new[] { "cat" }, Participants(menu, "rapid"));
            Assert.NotEqual(expired, SecretsHandler.Auth.AccessToken);
            lock (menu.Net.Server.Store.Sync)
            {
                Assert.Equal(menu.Net.Server.Store.Users[catId].RefreshToken, SecretsHandler.Auth.RefreshToken);
            }
        }

        // A card opens its lobby: title, tours, time and the participants with their rating and
        // points, refreshed by the lobby poll: a player who signs on shows on the next round. The
        // lobby's own buttons sign on and off as the card's do; signed on, the player's own row
        // is pinned below the table.
        [Fact]
        public void TheLobbyShowsItsParticipantsSignsOnAndOffAndTheNextPollRefreshesThem()
        {
            using var menu = new MenuHarness(seedJson: ListSeed);
            var (_, bob) = menu.Net.SignUp("bob");
            SignOn(menu.Net, "rapid", bob.AccessToken);
            var (_, dan) = menu.Net.SignUp("dan");
            menu.Net.SignUp("ann");
            OpenSwissList(menu, "ann", 2);

            Press(Card("Rapid Swiss"), "item");
            var lobby = Find<SwissTournamentView>();
            Assert.True(Shown(lobby));
            Assert.False(Shown(Find<TournamentSelectionView>()));
            SwissTable table = Field<SwissTable>(lobby, "_swissTable");
            Assert.True(menu.RunUntil(() => Text(table, "rangeParticipants") == "1-1/1"));
            TableWindow window = Field<TableWindow>(lobby, "_tableWindow");
            Assert.Equal(("Rapid Swiss", "Туров: 0/3", "Время: 10+5"), (Text(window, "title"), Plain(window, "tours"), Plain(window, "time")));
            Assert.Equal((true, false), (Child(table, "subscribe").gameObject.activeSelf, Child(table, "unsubscribe").gameObject.activeSelf));
            Assert.Equal("", Text(table, "mainPlayerItem/name"));

            Press(table, "subscribe/button");
            Assert.True(menu.RunUntil(() => Child(table, "unsubscribe").gameObject.activeSelf));
            Assert.False(Child(table, "subscribe").gameObject.activeSelf);
            Assert.Equal(new[] { "bob", "ann" }, Participants(menu, "rapid"));
            Assert.True(menu.RunUntil(() => Text(table, "rangeParticipants") == "1-2/2"));
            var rows = Field<System.Collections.Generic.List<SwissPlayerItem>>(table, "_swissPlayerItems");
            Assert.Equal(new[] { "bob", "ann" }.OrderBy(n => n), rows.Take(2).Select(r => Text(r, "name")).OrderBy(n => n));
            Assert.Equal(("1200", "0"), (Text(rows[0], "rating"), Text(rows[0], "points")));
            string annNumber = (rows.FindIndex(r => Text(r, "name") == "ann") + 1).ToString();
            Assert.Equal(("ann", annNumber), (Text(table, "mainPlayerItem/name"), Text(table, "mainPlayerItem/number")));

            // Just after a round: the next one comes a period later and must bring the new player.
            float signedOnAt = Time.time;
            SignOn(menu.Net, "rapid", dan.AccessToken);
            Assert.True(menu.RunUntil(() => Text(table, "rangeParticipants") == "1-3/3"));
            Assert.True(Time.time - signedOnAt < Consts.API_UPDATE_TOURNAMENT_LOBBY_PERIOD * 1.5f,
                $"shown {Time.time - signedOnAt} s after the sign-on");

            Press(table, "unsubscribe/button");
            Assert.True(menu.RunUntil(() => Child(table, "subscribe").gameObject.activeSelf));
            Assert.Equal(new[] { "bob", "dan" }, Participants(menu, "rapid"));
            Assert.True(menu.RunUntil(() => Text(table, "rangeParticipants") == "1-2/2"));
            Assert.Equal("", Text(table, "mainPlayerItem/name"));
        }

        // One tour, starting 2 s after the server, its first tour 2 s later, the end 8 s after the
        // tour's.
        private const string LiveSeed = @"{ ""Tournaments"": [
            { ""Id"": ""live"", ""Name"": ""Live Swiss"", ""System"": 0, ""StartInSeconds"": 2,
              ""WaitForPlayersTime"": 2, ""ToursCount"": 1, ""MainTime"": 300, ""AdditionalTime"": 0, ""BreakDuration"": 8 } ] }";

        // Ann in the menu and Bob (the project's TournamentClient and GameClient) are signed on;
        // Ann waits in the lobby. The start connects her menu to the tournament server; the tour's
        // start clears the break, her game shows the 3-2-1 pop-up and loads the game scene in
        // Tournament mode. Both report the result; the tour's end takes her back to the menu,
        // which reopens the lobby with the result and the rest of the break. The end shows the
        // podium and leaves her in no tournament.
        [Fact]
        public void ATournamentFromItsStartThroughATourAndItsGameToThePodium()
        {
            using var menu = new MenuHarness(seedJson: LiveSeed);
            var (_, bob) = menu.Net.SignUp("bob");
            SignOn(menu.Net, "live", bob.AccessToken);
            var bobListening = new NetworkService();
            var bobTournament = new TournamentClient(bobListening);
            string bobGameId = null;
            bobTournament.SubscribeToResponse<ServerWantToStartRoomResponse>(r => bobGameId = r.RoomGUID);
            bobTournament.Init();
            bobListening.Connect(IPAddress.Loopback, menu.Net.Server.Options.TournamentPort);
            GameNetworkService bobRoom = null;
            void Bob()
            {
                bobListening.Tick();
                bobRoom?.Tick();
            }
            Assert.True(menu.RunUntil(() => bobListening.IsConnected, tick: Bob));
            bobTournament.SendCommand(new SubscribeToListeningTournament("live"));

            var (_, ann) = menu.Net.SignUp("ann");
            OpenSwissList(menu, "ann", 1);
            TournamentItem card = Card("Live Swiss");
            Press(card, "subscribe/button");
            Assert.True(menu.RunUntil(() => Child(card, "unsubscribe").gameObject.activeSelf, tick: Bob));
            Press(card, "item");
            var lobby = Find<SwissTournamentView>();
            TableWindow window = Field<TableWindow>(lobby, "_tableWindow");
            Assert.True(menu.RunUntil(() => Text(Field<SwissTable>(lobby, "_swissTable"), "rangeParticipants") == "1-2/2", tick: Bob));
            Assert.Equal("Перерыв: 00:00", Plain(window, "break"));

            // The start: the lobby poll connects the menu; the tour's start clears the break.
            Assert.True(menu.RunUntil(() => SessionContext.IsInTournament, tick: Bob));
            PopUpView countdown = null;
            Assert.True(menu.RunUntil(() => (countdown = PopUp("Противник найден")) != null, tick: Bob));
            Assert.Equal("Игра начнется через 3", Text(countdown, "message"));
            Assert.True(menu.RunUntil(() => Plain(window, "break") == "Перерыв: -", tick: Bob));
            Assert.True(menu.RunUntil(() => SceneManager.GetActiveScene().name == Consts.SCENES_IN_GAME_NAME, tick: Bob));
            Assert.NotNull(bobGameId);
            Assert.Equal((SceneMode.Tournament, bobGameId, 300), (SessionContext.SceneMode, SessionContext.RoomID, SessionContext.MainTime));

            // Bob comes to the room (his token for the connection); Ann gives up; both report.
            bobRoom = new GameNetworkService();
            var bobGame = new GameClient(bobRoom);
            GameTeam? bobTeam = null;
            bobGame.SubscribeToResponse<OnRoomSuccessfulConnectedResponse>(r => bobTeam = r.PlayerTeam);
            bobGame.SubscribeToResponse<SurrenderResponse>(_ => bobGame.SendCommand(GameResultCommand.WinResult(bobTeam.Value)));
            bobGame.Init();
            SecretsHandler.UpdateAuth(bob.AccessToken, bob.RefreshToken);
            bobRoom.Connect(IPAddress.Loopback, menu.Net.Server.Options.GamePort);
            SecretsHandler.UpdateAuth(ann.AccessToken, ann.RefreshToken);
            Assert.True(menu.RunUntil(() => GameSceneDriver.TopFigure("e2") != null && GameSceneDriver.TopFigure("e7") != null, tick: Bob));
            GameSceneDriver.ClickControl("_giveUp");
            GameSceneDriver.ClickPopUp("Сдаться");
            Assert.True(menu.RunUntil(() =>
            {
                lock (menu.Net.Server.Store.Sync)
                {
                    return menu.Net.Server.Store.Games[bobGameId].Finished;
                }
            }, tick: Bob));

            // The tour's end: back in the menu, the lobby with the tour's result and the break.
            Assert.True(menu.RunUntil(() => SceneManager.GetActiveScene().name == Consts.SCENES_MAIN_MENU_NAME, tick: Bob));
            Assert.True(menu.RunUntil(() => Find<SwissTournamentView>() is SwissTournamentView view && Shown(view)
                && Text(Field<SwissTable>(view, "_swissTable"), "rangeParticipants") == "1-2/2", tick: Bob));
            lobby = Find<SwissTournamentView>();
            window = Field<TableWindow>(lobby, "_tableWindow");
            var rows = Field<System.Collections.Generic.List<SwissPlayerItem>>(Field<SwissTable>(lobby, "_swissTable"), "_swissPlayerItems");
            Assert.Equal(("bob", "1", "ann", "0"), (Text(rows[0], "name"), Text(rows[0], "points"), Text(rows[1], "name"), Text(rows[1], "points")));
            Assert.Equal("Туров: 1/1", Plain(window, "tours"));
            Assert.True(menu.RunUntil(() => Regex.IsMatch(Plain(window, "break"), "^Перерыв: 00:0[1-8]$"), tick: Bob));

            // The end: the podium, and Ann is in no tournament any more.
            GameObject finished = Field<GameObject>(lobby, "_contentFinishedTournament");
            Assert.True(menu.RunUntil(() => finished.activeSelf, tick: Bob));
            var podium = Field<FinishTableWindow>(lobby, "_finishTableWindow");
            Assert.Equal(("bob", "ann"), (Text(podium, "gold/nickname"), Text(podium, "silver/nickname")));
            Assert.False(SessionContext.IsInTournament);
            Assert.False(FindAll<NetworkManager>().Single().IsTournamentNetworkInited);
            bobListening.Disconnect();
            bobRoom.Disconnect();
        }

        // The tournament server does not answer the start's connection: after the wait the error
        // pop-up (OK closes it), and the player is in no tournament.
        [Fact]
        public void ATournamentStartWithoutTheTournamentServerEndsInTheErrorPopUp()
        {
            using var menu = new MenuHarness(seedJson: LiveSeed);
            menu.Net.SignUp("eve");
            menu.Options.TournamentPort = NetHarness.FreePort();
            OpenSwissList(menu, "eve", 1);
            TournamentItem card = Card("Live Swiss");
            Press(card, "subscribe/button");
            Assert.True(menu.RunUntil(() => Child(card, "unsubscribe").gameObject.activeSelf));
            Press(card, "item");

            Assert.True(menu.RunUntil(() => SessionContext.IsInTournament));
            Assert.True(menu.RunUntil(() => PopUp("Ошибка подключения") != null));
            Assert.False(SessionContext.IsInTournament);
            GameSceneDriver.ClickPopUp("Хорошо");
            Assert.Null(PopUp("Ошибка подключения"));
        }
    }
}
