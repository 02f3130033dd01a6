/*
 * Drives the main menu through a fresh MenuHarness per test, the way a player would, and checks
 * what each action leads to. Every test starts the menu with StartMenu. Because answers from the
 * servers arrive over sockets, tests wait with RunUntil rather than for a fixed number of frames.
 * Buttons and fields are reached by hierarchy path or by private field name through the UiScene
 * helpers. Tests built on NetHarness.DeadUrl() run offline. Shared static state is restored in
 * finally blocks so it cannot leak into later tests: scene-request handlers, the log handler, the
 * colour theme and the extra network client.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Example;
using Handlers;
using Networking;
using Networking.Clients;
using Networking.Commands;
using Networking.Responses;
using TMPro;
using UI;
using UI.Components;
using UI.Data;
using UI.Views;
using UI.Views.CreateGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.UiScene;

namespace Tests
{
    /// <summary>
    /// The main menu's jobs from the scene's start, with the stand-in servers in-process.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// False both when no view of type T exists (Find yields null, which fails the pattern) and
        /// when one exists but is hidden.
        /// </summary>
        private static bool IsShown<T>() where T : View => Find<T>() is T view && Shown(view);

        // The pop-up's buttons in the model's order; a new button takes a frame to start.
        private static void PressPopUpButton(PopUpView popUp, int index)
        {
            // One frame lets a newly created button run its start before the press. The index
            // follows the order of the private _buttons list.
            Host.RunFrames(1);
            Press(Field<List<GameObject>>(popUp, "_buttons")[index].transform, "button");
        }

        /// <summary>
        /// Reads a private list field through reflection, typed to its element.
        /// </summary>
        private static List<T> Items<T>(object owner, string field) => Field<List<T>>(owner, field);

        [Fact]
        public void OnlineStartUpShowsTheNicknameAndRating()
        {
            using var menu = new MenuHarness();
            menu.Net.SignUp("alice");
            // The account signed up before the start gives the menu an online user.
            menu.StartMenu();

            // The profile arrives asynchronously, so the test waits for the nickname instead of
            // checking after one frame.
            Assert.True(menu.RunUntil(() => ShowsNickname("alice")));
            Assert.StartsWith("Рейтинг: ", Text(Find<ProfileWidget>(), "rating"));
            Assert.Equal(Consts.SCENES_MAIN_MENU_NAME, SceneManager.GetActiveScene().name);
        }

        // No usable token: the authorization scene; a taken name or a wrong password shows the
        // error state, the right password keeps the new pair and brings back the online menu.
        [Fact]
        public void WithoutAValidTokenTheSignInSceneLeadsBackToTheOnlineMenu()
        {
            using var menu = new MenuHarness();
            menu.Net.SignUp("bob");
            // Emptying both tokens after SignUp is what makes start-up fall through to the
            // authorization scene.
            SecretsHandler.UpdateAuth(string.Empty, string.Empty);
            menu.StartMenu();

            SignInView signIn = null;
            Assert.True(menu.RunUntil(() => (signIn = Find<SignInView>()) != null));
            Assert.Equal(Consts.SCENES_AUTHORIZATION_NAME, SceneManager.GetActiveScene().name);

            // The expected error colour is the Interactive group's entry at the ButtonState.Error
            // index of the current theme.
            Color error = ThemeData.GetElementColor(ColorsGroup.Interactive, (int)ButtonState.Error);
            Press(signIn, "signUp");
            var signUp = Find<SignUpView>();
            Assert.True(Shown(signUp));
            // The outline is taken before the press so the wait below can poll its state and
            // colour.
            Image taken = Child(signUp, "login/narrowOutline").GetComponent<Image>();
            Type(signUp, "login/inputField", "bob");
            Type(signUp, "password/inputField", "another");
            // The name bob already exists, so this sign-up is refused and the login outline turns
            // to the error colour.
            Press(signUp, "signUp");
            Assert.True(menu.RunUntil(() => taken.gameObject.activeSelf && taken.color == error));
            // An edit hides the error message; the next refusal shows it again.
            GameObject signUpError = Child(signUp, "errorMessage").gameObject;
            // Editing hides the message at once, which is why no frames run before the check.
            Type(signUp, "password/inputField", "again");
            Assert.False(signUpError.activeSelf);
            Press(signUp, "signUp");
            Assert.True(menu.RunUntil(() => signUpError.activeSelf));
            Press(signUp, "back");

            Image outline = Child(signIn, "password/narrowOutline").GetComponent<Image>();
            // The outline stays hidden until the first refused attempt.
            Assert.False(outline.gameObject.activeSelf);
            Type(signIn, "login/inputField", "bob");
            Type(signIn, "password/inputField", "wrong");
            Press(signIn, "signIn");
            Assert.True(menu.RunUntil(() => outline.gameObject.activeSelf && outline.color == error));
            GameObject signInError = Child(signIn, "errorMessage").gameObject;
            Type(signIn, "password/inputField", "wrong again");
            Assert.False(signInError.activeSelf);
            Press(signIn, "signIn");
            Assert.True(menu.RunUntil(() => signInError.activeSelf));

            // With the right password, sign-in succeeds and the online menu returns with bob's
            // nickname.
            Type(signIn, "password/inputField", "secret-bob");
            Press(signIn, "signIn");
            Assert.True(menu.RunUntil(() => ShowsNickname("bob")));
            // A non-empty refresh token shows the new pair was stored.
            Assert.NotEqual(string.Empty, SecretsHandler.Auth.RefreshToken);
        }

        // Online-only actions refuse: the quick-game presets are off and a press starts nothing.
        [Fact]
        public void WithTheApiDownTheMenuIsOffline()
        {
            // The API URL points nowhere, so start-up ends in the offline menu.
            using var menu = new MenuHarness(NetHarness.DeadUrl());
            menu.StartMenu();

            Assert.True(menu.RunUntil(IsShown<CreateGameView>));
            Assert.True(ShowsNickname("Offline"));
            var presets = QuickGamePresets();
            // onClick.Invoke ignores interactable, so the press below tests the handler itself,
            // not just the disabled state.
            Button preset = Child(presets[0], "button").GetComponent<Button>();
            Assert.False(preset.interactable);
            preset.onClick.Invoke();
            // 120 frames give any pop-up or quick-game view time to appear; none must.
            Host.RunFrames(120);
            Assert.Empty(FindAll<PopUpView>());
            Assert.Null(Find<QuickGameView>());
        }

        // A preset connects to matchmaking and shows the search; Cancel leaves the queue (the
        // other player's search meets nobody) and the Game screen; a new search meets the other player's and the game
        // scene is loaded in Network mode with the game the server made.
        [Fact]
        public void AQuickGameOfTwoPlayersLoadsTheGameSceneWithTheirGame()
        {
            using var menu = new MenuHarness();
            menu.Net.SignUp("erin");
            // A second player, erin, talks to matchmaking directly over loopback with her own
            // NetworkService. Its Tick is passed to every wait so her messages are processed
            // between frames.
            var service = new NetworkService();
            var erin = new MatchmakingClient(service);
            string room = null;
            // room is set only when the server decides to start a room for erin.
            erin.SubscribeToResponse<ServerWantToStartRoomResponse>(r => room = r.RoomGUID);
            erin.Init();
            service.Connect(IPAddress.Loopback, menu.Net.Server.Options.MatchmakingPort);
            Assert.True(menu.RunUntil(() => service.IsConnected, tick: service.Tick));

            menu.Net.SignUp("dan");
            var requested = new List<string>();
            // Records every scene name the program asks to load, so the test can check that
            // exactly one load happened.
            Host.SceneRequested += requested.Add;
            try
            {
                menu.StartMenu();
                Assert.True(menu.RunUntil(() => ShowsNickname("dan"), tick: service.Tick));
                var presets = QuickGamePresets();
                // Preset 2 is the 5+0 mode, that is 300 seconds of main time and 0 added per move,
                // matching erin's QuickGameCommand(300, 0).
                Press(presets[2], "button");
                Assert.True(menu.RunUntil(IsShown<QuickGameView>, tick: service.Tick));
                Assert.Equal("5+0", Text(Find<QuickGameView>(), "gameMode"));
                // Waiting until the timer reads 00:02 ensures that the cancel below happens during
                // a running search.
                Assert.True(menu.RunUntil(() => Text(Find<QuickGameView>(), "waitingTimer/timer") == "00:02", tick: service.Tick));

                Press(Find<QuickGameView>(), "cancel/button");
                // Cancel swaps the views within the press, with no frames in between.
                Assert.False(Shown(Find<QuickGameView>()));
                Assert.True(Shown(Find<CreateGameView>()));
                erin.SendCommand(new QuickGameCommand(300, 0));
                // Only a 1-second wait, and it must fail: dan has left the queue, so erin's search
                // meets nobody.
                Assert.False(menu.RunUntil(() => room != null, 1, service.Tick));

                Press(presets[2], "button");
                // The second search meets erin's waiting one, and the menu asks for the game
                // scene.
                Assert.True(menu.RunUntil(() => requested.Count > 0, tick: service.Tick));
                Assert.Equal(Consts.SCENES_IN_GAME_NAME, Assert.Single(requested));
                Assert.True(menu.RunUntil(() => room != null, tick: service.Tick));
                Assert.Equal(Consts.SCENES_IN_GAME_NAME, SceneManager.GetActiveScene().name);
                // The game scene carries the room GUID the server also sent to erin, Network mode
                // and the preset's 300/0 times.
                Assert.Equal(room, SessionContext.RoomID);
                Assert.Equal(SceneMode.Network, SessionContext.SceneMode);
                Assert.Equal((300, 0), (SessionContext.MainTime, SessionContext.AdditionalTime));
            }
            finally
            {
                // Unsubscribing and disconnecting run even after a failed assertion; otherwise the
                // handler and erin's connection would outlive this test.
                Host.SceneRequested -= requested.Add;
                service.Disconnect();
            }
        }

        // No matchmaking server: the connecting pop-up, after the wait the error pop-up, which OK
        // closes; no search starts.
        [Fact]
        public void AQuickGameWithoutTheMatchmakingServerEndsInTheErrorPopUp()
        {
            using var menu = new MenuHarness();
            menu.Net.SignUp("fay");
            // Changed before StartMenu, so the menu is built with a matchmaking port nobody
            // listens on.
            menu.Options.MatchmakingPort = NetHarness.FreePort();
            menu.StartMenu();
            Assert.True(menu.RunUntil(() => ShowsNickname("fay")));

            var presets = QuickGamePresets();
            Child(presets[0], "button").GetComponent<Button>().onClick.Invoke();
            // The connecting pop-up appears within the click, before any frame.
            Assert.NotNull(PopUp("Подключение к серверу"));
            Assert.True(menu.RunUntil(() => PopUp("Ошибка подключения") != null));
            // When the wait runs out, the error pop-up replaces the connecting one rather than
            // stacking on it.
            Assert.Null(PopUp("Подключение к серверу"));
            // Button 0 is OK.
            PressPopUpButton(PopUp("Ошибка подключения"), 0);
            Assert.Null(PopUp("Ошибка подключения"));
            Assert.Null(Find<QuickGameView>());
        }

        // Single player opens the configuration over the Game screen, which Cancel shows again; a
        // preset sets both times, typed minutes are clamped to 30 (0 is no clock); Create loads
        // the game scene in Local mode with them.
        [Fact]
        public void TheLocalGameConfigurationLoadsTheGameSceneWithItsTimes()
        {
            // A local game needs no server, so the menu runs offline.
            using var menu = new MenuHarness(NetHarness.DeadUrl());
            var requested = new List<string>();
            Host.SceneRequested += requested.Add;
            try
            {
                menu.StartMenu();
                Assert.True(menu.RunUntil(IsShown<CreateGameView>));
                // The mode buttons come from the private _modes list of the view's _gameModes
                // field.
                var modes = Items<ModeButton>(Field<GameModes>(Find<CreateGameView>(), "_gameModes"), "_modes");
                var singlePlayer = modes.Single(m => m.GameMode == GameMode.SinglePlayerGame);
                Press(singlePlayer, "button");
                var configuration = Find<GameConfigurationView>();
                Assert.True(Shown(configuration));
                Press(configuration, "cancel/button");
                Assert.False(Shown(configuration));
                Assert.True(Shown(Find<CreateGameView>()));
                Press(singlePlayer, "button");

                // Time preset 1 sets both times; the typed main time then overrides its minutes
                // while the added time of 2 stays.
                Press(Items<TimeButton>(configuration, "_timeButtons")[1], "button");
                Type(configuration, "mainTime/time/inputField", "0");
                // Zero shows as the infinity sign instead of a number.
                Assert.Equal("∞", Child(configuration, "mainTime/time/inputField").GetComponent<TMP_InputField>().text);
                Type(configuration, "mainTime/time/inputField", "45");
                // 45 is clamped to 30 minutes, which reaches SessionContext as 30 × 60 = 1800
                // seconds.
                Assert.Equal("30", Child(configuration, "mainTime/time/inputField").GetComponent<TMP_InputField>().text);
                Press(configuration, "createGame/button");

                Assert.Equal(Consts.SCENES_IN_GAME_NAME, Assert.Single(requested));
                Assert.Equal(Consts.SCENES_IN_GAME_NAME, SceneManager.GetActiveScene().name);
                Assert.Equal(SceneMode.Local, SessionContext.SceneMode);
                // IsInfinityMode is false because the final main time is 30, not 0.
                Assert.Equal((1800, 2, false), (SessionContext.MainTime, SessionContext.AdditionalTime, SessionContext.IsInfinityMode));
            }
            finally
            {
                Host.SceneRequested -= requested.Add;
            }
        }

        // Accept saves and applies (the theme here); the next start reads it back; Default
        // restores the defaults.
        [Fact]
        public void AcceptedSettingsHoldAfterARestart()
        {
            using var menu = new MenuHarness(NetHarness.DeadUrl());
            try
            {
                menu.StartMenu();
                Assert.True(menu.RunUntil(IsShown<TopBarView>));
                // Tab 4 opens the settings.
                Press(Find<TopBarView>(), "tabs4/button");
                Assert.True(IsShown<SettingsView>());
                // Next moves the theme from Dark to Light, as the checks after the restart show.
                Press(Find<SettingsView>(), "interface/colorTheme/next/button");
                Press(Find<SettingsView>(), "apply/button");

                // The restart drops the cached settings and secrets singletons, so the values
                // below can only come from stored PlayerPrefs.
                menu.Restart();
                Assert.True(menu.RunUntil(IsShown<TopBarView>));
                Assert.Equal(ColorThemesName.Light, ThemeData.SelectedColorTheme);
                Assert.Equal((int)ColorThemesName.Light, SettingsProvider.Fields.Interface.ColorThemeIndex.Value);

                Press(Find<TopBarView>(), "tabs4/button");
                // Default applies the defaults at once, with no Apply press needed.
                Press(Find<SettingsView>(), "default/button");
                Assert.Equal(ColorThemesName.Dark, ThemeData.SelectedColorTheme);
                Assert.Equal((int)ColorThemesName.Dark, SettingsProvider.Fields.Interface.ColorThemeIndex.Value);
            }
            finally
            {
                // ThemeData is static, so Dark is set back even if an assertion failed.
                ThemeData.ChangeColorTheme(ColorThemesName.Dark);
            }
        }

        // Send log: a pop-up until the log file has reached the receiver. A message to the
        // developers goes the same way, inside the log.
        [Fact]
        public void SendLogAndAMessageToTheDevelopersReachTheLogReceiver()
        {
            using var menu = new MenuHarness(NetHarness.DeadUrl());
            string received = Path.Combine(menu.Net.Folder, "logs");
            // Counts uploaded files in the receiver's logs folder, and reports 0 before the folder
            // exists.
            int Received() => Directory.Exists(received) ? Directory.GetFiles(received).Length : 0;
            menu.StartMenu();
            Assert.True(menu.RunUntil(IsShown<TopBarView>));
            Press(Find<TopBarView>(), "tabs3/button");
            var info = Find<InfoView>();
            Assert.True(Shown(info));

            Child(info, "contactWithDevelopers/copyLog").GetComponent<Button>().onClick.Invoke();
            Assert.NotNull(PopUp("Отправка логов"));
            // The wait needs both the arrived file and the closed pop-up; the pop-up stays up
            // until the upload is done.
            Assert.True(menu.RunUntil(() => Received() == 1 && PopUp("Отправка логов") == null));

            Type(info, "contactWithDevelopers/message", "Доска не поворачивается");
            Press(info, "contactWithDevelopers/send");
            // The message triggers a second upload, so the count reaches 2.
            Assert.True(menu.RunUntil(() => Received() == 2 && PopUp("Отправка логов") == null));
            // The typed message appears inside one of the uploaded logs, after a fixed prefix.
            Assert.Contains(Directory.GetFiles(received),
                f => File.ReadAllText(f).Contains("Сообщение разработчикам: Доска не поворачивается"));
        }

        // The tabs show their screens; in News a category filters the list and an item opens its
        // content.
        [Fact]
        public void TheTabsShowTheirScreensAndANewsItemOpensItsContent()
        {
            using var menu = new MenuHarness(NetHarness.DeadUrl());
            menu.StartMenu();
            Assert.True(menu.RunUntil(IsShown<CreateGameView>));
            var topBar = Find<TopBarView>();
            Press(topBar, "tabs1/button");
            // Tab 1 shows the system selection and hides the Game screen.
            Assert.True(IsShown<SystemSelectionView>());
            Assert.False(Shown(Find<CreateGameView>()));

            Press(topBar, "tabs2/button");
            var news = Find<NewsView>();
            Assert.True(Shown(news));
            // The news content opens on the only item.
            Assert.Equal("Обновление", Text(news, "newsContent/title"));
            // The one news item is an update: Events lists nothing and clears the content.
            Press(news, "newsMenu/newsMenuTabs2/button");
            Assert.Empty(FindAll<NewsItem>());
            Assert.Equal(string.Empty, Text(news, "newsContent/title"));
            Press(news, "newsMenu/newsMenuTabs1/button");
            // Back in the first category, the single item's press fills the content again.
            Press(Assert.Single(FindAll<NewsItem>()), "button");
            Assert.Equal("Обновление", Text(news, "newsContent/title"));

            Press(topBar, "tabs3/button");
            Assert.True(IsShown<InfoView>());
            Assert.False(Shown(news));
            // Tab 0 returns to the Game screen.
            Press(topBar, "tabs0/button");
            Assert.True(IsShown<CreateGameView>());
        }

        // R clears both tokens, Shift+R the access token only, Ctrl+Shift+Alt+I clears PlayerPrefs
        // and quits.
        [Fact]
        public void TheDebugKeysClearTheTokensAndThePrefs()
        {
            using var menu = new MenuHarness(NetHarness.DeadUrl());
            // A token pair is stored before the start so both clearing keys have something to
            // clear.
            SecretsHandler.UpdateAuth("access", "refresh");
            menu.StartMenu();
            Assert.True(menu.RunUntil(IsShown<CreateGameView>));

            // Shift is held while R is tapped and through the two frames, then released so the
            // next R is plain.
            InputDevice.PressKey(KeyCode.LeftShift);
            InputDevice.TapKey(KeyCode.R);
            Host.RunFrames(2);
            InputDevice.ReleaseKey(KeyCode.LeftShift);
            // Shift+R clears only the access token.
            Assert.Equal((string.Empty, "refresh"), (SecretsHandler.Auth.AccessToken, SecretsHandler.Auth.RefreshToken));
            InputDevice.TapKey(KeyCode.R);
            Host.RunFrames(2);
            Assert.Equal(string.Empty, SecretsHandler.Auth.RefreshToken);

            // The key exists before the combination, so its absence afterwards shows the prefs
            // were cleared.
            Assert.True(PlayerPrefs.HasKey("ROOT:Sound:MasterVolume"));
            foreach (KeyCode key in new[] { KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.LeftAlt })
            {
                InputDevice.PressKey(key);
            }
            InputDevice.TapKey(KeyCode.I);
            Host.RunFrames(2);
            // The combination both requests a quit and wipes PlayerPrefs within those two frames.
            Assert.True(Host.IsQuitRequested);
            Assert.False(PlayerPrefs.HasKey("ROOT:Sound:MasterVolume"));
        }

        // Close asks first: No closes the pop-up, Yes quits. The channel buttons open their URL.
        [Fact]
        public void QuitAsksFirstAndTheChannelButtonsOpenTheirUrl()
        {
            using var menu = new MenuHarness(NetHarness.DeadUrl());
            var log = new List<string>();
            // Collects logged texts; each channel button's URL call shows up there as a log line,
            // as the checks below rely on.
            void OnLog(string text, string stack, UnityEngine.LogType type) => log.Add(text);
            Application.logMessageReceived += OnLog;
            try
            {
                menu.StartMenu();
                Assert.True(menu.RunUntil(IsShown<TopBarView>));
                var topBar = Find<TopBarView>();
                Press(topBar, "telegram/button");
                Press(topBar, "vk/button");
                Assert.Contains("Application.OpenURL: https://t.me/example_news", log);
                Assert.Contains("Application.OpenURL: https://vk.com/example_group", log);

                Press(topBar, "closeApp/button");
                // Button 0 is No and button 1 is Yes, in the pop-up model's order.
                PressPopUpButton(PopUp("Подтверждение"), 0);
                Assert.Null(PopUp("Подтверждение"));
                Assert.False(Host.IsQuitRequested);

                Press(topBar, "closeApp/button");
                PressPopUpButton(PopUp("Подтверждение"), 1);
                Assert.True(Host.IsQuitRequested);
            }
            finally
            {
                // The handler is removed even after a failure, since Application's log event is
                // static.
                Application.logMessageReceived -= OnLog;
            }
        }
    }
}
