/*
 * Loads the UI test scene for each scene type, drives TemporaryModelLoader's and the test
 * components' inspector methods, and checks what the user would see through screen opacity, active
 * objects and label texts. Model events (ShowError, InvertIsOnline, ChangeParticipantStatus) show
 * up without any frames being run. List changes (news, tournaments, table rows) need a frame
 * before they appear. The game test runs once for each interface style, and its clock checks
 * depend on every frame lasting 1/60 s.
 */
using System.Linq;
using TMPro;
using UI;
using UI.Data;
using UI.Game;
using UI.Components;
using UI.Tests;
using UI.Views;
using UnityEngine;
using Xunit;
using static Tests.UiScene;

namespace Tests
{
    // The UI test scene (UI/Tests): TemporaryModelLoader loads sample models into the bootstrap of
    // the chosen scene type; its [Button] methods are pressed as the inspector would.
    public class UiTestSceneTests
    {
        [Fact]
        public void AuthorizationShowsSignInSignUpAndTheirErrorStates()
        {
            TemporaryModelLoader loader = Load(SceneType.Authorization);
            var signIn = Find<SignInView>();
            Assert.True(Shown(signIn));
            // The sign-up screen is created only when it is first asked for.
            Assert.Empty(FindAll<SignUpView>());

            Press(signIn, "signUp");
            var signUp = Find<SignUpView>();
            Assert.True(Shown(signUp));
            Assert.False(Shown(signIn));
            // A sign-up error marks the login with the narrow outline and the password with the
            // bold one.
            Field<SignUpModel>(loader, "_signUpModel").ShowError();
            Assert.True(Child(signUp, "login/narrowOutline").gameObject.activeSelf);
            Assert.True(Child(signUp, "password/boldOutline").gameObject.activeSelf);

            Press(signUp, "back");
            Assert.True(Shown(signIn));
            Assert.False(Shown(signUp));
            // The sign-up error must not spill into the sign-in form, which still shows no outline
            // here.
            Assert.False(Child(signIn, "login/narrowOutline").gameObject.activeSelf);
            Field<SignInModel>(loader, "_signInModel").ShowError();
            Assert.True(Child(signIn, "login/narrowOutline").gameObject.activeSelf);
            Assert.True(Child(signIn, "password/narrowOutline").gameObject.activeSelf);

            // Enter sends what was typed in the visible form only.
            string signedIn = null;
            bool signedUp = false;
            Field<SignInModel>(loader, "_signInModel").OnSignInClick += (login, password) => signedIn = login + ":" + password;
            Field<SignUpModel>(loader, "_signUpModel").OnSignUpClick += (login, password) => signedUp = true;
            Type(signIn, "login/inputField", "player");
            Type(signIn, "password/inputField", "secret");
            // Sign-in is the visible form after Back, so Enter must call only its handler; the
            // handler joins login and password with ':'.
            loader.PressEnter();
            Assert.Equal("player:secret", signedIn);
            Assert.False(signedUp);

            // The eye shows the password.
            var password = Child(signIn, "password/inputField").GetComponent<TMP_InputField>();
            Assert.Equal(TMP_InputField.ContentType.Password, password.contentType);
            Press(Child(signIn, "password/TogglePassword"), "button");
            Assert.Equal(TMP_InputField.ContentType.Standard, password.contentType);
            // Checked first so that Assert.Same below can't pass by comparing two nulls.
            Assert.NotNull(SpriteData.HideContent);
            Assert.Same(SpriteData.HideContent, Child(signIn, "password/TogglePassword/icon").GetComponent<UnityEngine.UI.Image>().sprite);
        }

        [Fact]
        public void MenuShowsEachTabsScreenAndASwissLobby()
        {
            TemporaryModelLoader loader = Load(SceneType.Menu);
            var topBar = Find<TopBarView>();
            Assert.True(Shown(topBar));
            Assert.True(Shown(Find<CreateGameView>()));
            // The nickname comes from the sample models that Load put into the bootstrap.
            Assert.Equal("Player", Text(topBar, "profileWidget/name"));

            Press(topBar, "tabs2/button");
            Assert.True(Shown(Find<NewsView>()));
            Assert.False(Shown(Find<CreateGameView>()));
            Press(topBar, "tabs3/button");
            Assert.True(Shown(Find<InfoView>()));
            Press(topBar, "tabs4/button");
            Assert.True(Shown(Find<SettingsView>()));
            Assert.False(Shown(Find<InfoView>()));

            // Tournaments: the Swiss tile, its list, the lobby of the one tournament.
            Press(topBar, "tabs1/button");
            var systems = Find<SystemSelectionView>();
            Assert.True(Shown(systems));
            // The count of available tournaments comes last, inside a colour tag; one sample
            // tournament gives 1.
            Assert.EndsWith(">1</color>", Text(systems, "swiss/availableTournaments"));
            Press(systems, "swiss/button");
            var item = Assert.Single(FindAll<TournamentItem>());
            Assert.StartsWith("ЖЖЖ", Text(item, "title"));
            // It started in 2023: the duration counts whole hours.
            Assert.Matches(@"^Длительность: <color=#\w+>\d{3,}:\d\d:\d\d</color>$", Text(item, "start"));
            // A guest is offered to sign on; once signed on, to sign off.
            Assert.True(Child(item, "subscribe").gameObject.activeSelf);
            Assert.False(Child(item, "unsubscribe").gameObject.activeSelf);
            // The status change shows on the item at once, with no frame run.
            SetField(loader, "ParticipantStatus", ParticipantStatus.SignedOn);
            loader.ChangeParticipantStatus();
            Assert.False(Child(item, "subscribe").gameObject.activeSelf);
            Assert.True(Child(item, "unsubscribe").gameObject.activeSelf);
            Press(item, "item");
            var lobby = Find<SwissTournamentView>();
            Assert.True(Shown(lobby));
            Assert.False(Shown(systems));
            // Standings by points: Index1 (100), Index0 (80), Index2 (0).
            var rows = Field<System.Collections.Generic.List<SwissPlayerItem>>(Find<SwissTable>(), "_swissPlayerItems");
            // The table has more rows than players; the fourth row is unused and shows an empty
            // name.
            Assert.Equal(new[] { "Index1", "Index0", "Index2", "" }, rows.Take(4).Select(r => Text(r, "name")));
            Assert.Equal(new[] { "100", "80", "0" }, rows.Take(3).Select(r => Text(r, "points")));

            // A participant added and refreshed gets a row that opens their details.
            var test = loader.GetComponent<TestSwissTournament>();
            test.AddNewParticipantsToTable();
            test.RefreshTableData();
            // The refreshed data reaches the rows only after frames have run.
            Host.RunFrames(2);
            // Row 3 must now show Index3; the prefix is cut off so that only the number is
            // compared.
            Assert.Equal("3", Text(rows[3], "name").Substring("Index".Length));
            Press(rows[3], "item");
            Assert.Contains("Index3", Text(Field<PlayerDataTable>(lobby, "_playerDataTable"), "title"));

            Press(topBar, "tabs0/button");
            Assert.True(Shown(Find<CreateGameView>()));
            // Going back to the first tab hides the lobby as well, not only the tournament
            // selection screen.
            Assert.False(Shown(lobby));
        }

        // The menu's lists follow their ObservableLists, and the quick-game buttons follow the
        // live online state (the presenter watches UtilitiesModel.IsOnline itself).
        [Fact]
        public void MenuListsAndQuickGameButtonsFollowTheirModels()
        {
            TemporaryModelLoader loader = Load(SceneType.Menu);
            var topBar = Find<TopBarView>();
            var quickGame = Child(Find<CreateGameView>(), "fastGame/timeButtons0/button").GetComponent<UnityEngine.UI.Button>();
            // The button follows IsOnline the moment it flips, so no frames are run between the
            // checks.
            Assert.True(quickGame.interactable);
            loader.InvertIsOnline();
            Assert.False(quickGame.interactable);
            loader.InvertIsOnline();
            Assert.True(quickGame.interactable);

            Press(topBar, "tabs2/button");
            Assert.Single(FindAll<NewsItem>());
            loader.AddEventNews();
            Host.RunFrame();
            // The added news item appears after one frame.
            Assert.Equal(2, FindAll<NewsItem>().Length);
            // Under Events only the event; an update added then stays out of the list.
            Press(Find<NewsView>(), "newsMenu/newsMenuTabs2/button");
            Assert.Single(FindAll<NewsItem>());
            loader.AddAllNews();
            Host.RunFrame();
            // The Events filter stays on, so news added to the full list gets no item here.
            Assert.Single(FindAll<NewsItem>());

            Press(topBar, "tabs1/button");
            Press(Find<SystemSelectionView>(), "swiss/button");
            Assert.Single(FindAll<TournamentItem>());
            loader.AddTournament();
            Host.RunFrame();
            Assert.Equal(2, FindAll<TournamentItem>().Length);
            // Removes only the tournament added above; ClearTournaments then removes the sample
            // one as well.
            loader.RemoveAddedTournament();
            Host.RunFrame();
            Assert.Single(FindAll<TournamentItem>());
            loader.ClearTournaments();
            Host.RunFrame();
            Assert.Empty(FindAll<TournamentItem>());
        }

        [Theory]
        [InlineData(InterfaceStyle.Classic)]
        [InlineData(InterfaceStyle.Modern)]
        public void GameShowsTheHudClocksHistoryAndEndScreens(InterfaceStyle style)
        {
            // Each style has its own HUD type, and both share the scoreboards, history and end
            // screen checked below.
            TemporaryModelLoader loader = Load(SceneType.Game, style);
            View hud = style == InterfaceStyle.Classic ? Find<ClassicGameView>() : Find<ModernGameView>();
            Assert.True(Shown(hud));
            PlayerScoreboard[] boards = FindAll<PlayerScoreboard>();
            // FindAll's order doesn't tell the sides apart, so the boards are matched by player
            // name.
            PlayerScoreboard white = boards.First(b => Text(b, "name") == "Player1");
            PlayerScoreboard black = boards.First(b => Text(b, "name") == "Player2");

            // White's clock runs (2.5 s by now); after the turn passes, Black's (1.5 s).
            Host.RunFrames(120);
            // Load's 30 frames plus these 120 make 150 frames at 1/60 s, which is 2.5 s; 120 s
            // minus 2.5 s is 117.5 s, shown as 01:57, so part seconds are dropped. Black's clock
            // hasn't started and still shows 02:00.
            Assert.Equal("01:57", Text(white, "time"));
            Assert.Equal("02:00", Text(black, "time"));
            loader.ChangeActivePlayer();
            Host.RunFrames(90);
            Assert.Equal("01:57", Text(white, "time"));
            // After 90 frames (1.5 s) Black has 118.5 s, shown as 01:58, and White's clock has
            // stopped at 01:57.
            Assert.Equal("01:58", Text(black, "time"));

            // The inspector's move (a whole tower e2-e4 for White) fills row 1.
            loader.AddHistoryMoveInfo();
            Host.RunFrame();
            // The first move creates exactly one history row, numbered 1.
            MoveItem move = Assert.Single(FindAll<MoveItem>());
            Assert.Equal("1", Text(move, "number"));
            Assert.Equal("e2-e4", Text(move, "whiteMove"));

            loader.ShowWin();
            Host.RunFrames(30);
            var end = Find<EndGameView>();
            // Shown again while the title still slides in, the screen leaves it in its place.
            var animator = Field<EndGameAnimator>(end, "_endGameAnimator");
            Transform title = Field<TMP_Text>(animator, "_title").transform;
            float y = title.position.y;
            // The slide's start is moved 100 units below the current title, so a slide started
            // again from it would leave the title away from y unless it ends in its place.
            Field<Transform>(animator, "_titleStartPosition").position = new Vector3(0, y - 100, 0);
            Assert.True(Shown(end));
            Assert.False(Shown(hud));
            Assert.Equal("ПОБЕДА", Text(end, "title"));
            Assert.Equal("Вы поставили мат", Text(end, "reason"));
            loader.ShowLose();
            Host.RunFrames(30);
            // Lose and Neutral change the text on the same EndGameView instance; no new end screen
            // is made.
            Assert.Equal("ПОРАЖЕНИЕ", Text(end, "title"));
            loader.ShowNeutral();
            Host.RunFrames(30);
            Assert.Equal("НИЧЬЯ", Text(end, "title"));
            // Another 1.5 s lets any slide that was started finish before the title's height is
            // compared with y.
            Host.RunFrames(90);
            Assert.Equal(y, title.position.y);
        }
    }
}
