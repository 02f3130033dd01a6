// Host part: the UI test scene (001_UI/src/UI/Tests). It holds TemporaryModelLoader with
// TestPopUp and TestSwissTournament, the authorization, menu and game bootstraps with their view
// instantiators, and the view prefabs those instantiators make screens from. The scene type
// (Authorization, Menu or Game) comes from the command line: --ui-scene <type>
// [--ui-style Classic|Modern]; the scene itself is loaded by name (--scene UITests).
using System;
using System.Collections.Generic;
using System.IO;
using Classes;
using UI;
using UI.Bootstrap;
using UI.Components;
using UI.Data;
using UI.Game;
using UI.Tests;
using UI.Views;
using UI.Views.CreateGame;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Example.UiPrefabs;

namespace Example
{
    public static class UiTestScene
    {
        public const string Name = "UITests";

        /// <summary>The scene the loader runs (TemporaryModelLoader._sceneType).</summary>
        public static SceneType SceneType { get; set; } = SceneType.Authorization;

        /// <summary>The game layout (TemporaryModelLoader._interfaceStyle).</summary>
        public static InterfaceStyle InterfaceStyle { get; set; } = InterfaceStyle.Classic;

        /// <summary>The menu's online flag (TemporaryModelLoader._isOnline).</summary>
        public static bool IsOnline { get; set; } = true;

        /// <summary>
        /// Registers the scene (loaded by name) and takes the scene type and layout from the
        /// command line, when given there.
        /// </summary>
        public static void Register()
        {
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--ui-scene")
                {
                    SceneType = Enum.Parse<SceneType>(args[i + 1], true);
                }
                else if (args[i] == "--ui-style")
                {
                    InterfaceStyle = Enum.Parse<InterfaceStyle>(args[i + 1], true);
                }
            }
            Host.RegisterScene(-1, Name, Build);
        }

        private static void Build()
        {
            // The scripts log through ValravioLogger, which needs Diagnostics; run on its own (not
            // after the splash), the scene brings one.
            if (Object.FindObjectOfType<Diagnostics>() == null)
            {
                AddDiagnostics();
            }

            ScriptableObject themeData = LoadAsset<ThemeDataSerializable>("ThemeData.json");
            ScriptableObject spriteData = LoadAsset<SpriteDataSerializable>("SpriteData.json");

            // Prefabs sit under an inactive root, so they never run; the instantiators copy them.
            GameObject prefabs = NewUiObject("Prefabs");
            prefabs.SetActive(false);

            var loaderObject = new GameObject("TemporaryModelLoader");
            var loader = loaderObject.AddComponent<TemporaryModelLoader>();
            var testPopUp = loaderObject.AddComponent<TestPopUp>();
            var testSwissTournament = loaderObject.AddComponent<TestSwissTournament>();

            ViewInstantiator authorization = CreateInstantiator("Authorization", new List<View>
            {
                SignInView(prefabs.transform),
                SignUpView(prefabs.transform),
                PopUpView(prefabs.transform),
            });
            ViewInstantiator menu = CreateInstantiator("Menu", new List<View>
            {
                TopBarView(prefabs.transform),
                CreateGameView(prefabs.transform),
                NewsView(prefabs.transform),
                InfoView(prefabs.transform),
                SettingsView(prefabs.transform),
                View<ProfileView>(prefabs.transform),
                SystemSelectionView(prefabs.transform),
                View<TournamentSelectionView>(prefabs.transform),
                SwissTournamentView(prefabs.transform),
                View<CircularTournamentView>(prefabs.transform),
                View<KnockoutTournamentView>(prefabs.transform),
                GameConfigurationView(prefabs.transform),
                QuickGameView(prefabs.transform),
                PopUpView(prefabs.transform),
            });
            ViewInstantiator game = CreateInstantiator("Game", new List<View>
            {
                View<ClassicGameView>(prefabs.transform),
                View<ModernGameView>(prefabs.transform),
                View<EndGameView>(prefabs.transform),
                SettingsView(prefabs.transform),
                PopUpView(prefabs.transform),
            });

            Set(loader, "_sceneType", SceneType);
            Set(loader, "_interfaceStyle", InterfaceStyle);
            Set(loader, "_isOnline", IsOnline);
            Set(loader, "_testPopUp", testPopUp);
            Set(loader, "_testSwissTournament", testSwissTournament);
            Set(loader, "_authorizationBootstrap", CreateBootstrap<AuthorizationBootstrap>(authorization, themeData, spriteData));
            Set(loader, "_viewInstantiatorAutrhorization", authorization);
            Set(loader, "_menuBootstrap", CreateBootstrap<MenuBootstrap>(menu, themeData, spriteData));
            Set(loader, "_viewInstantiatorMenu", menu);
            Set(loader, "_gameBootstrap", CreateBootstrap<GameBootstrap>(game, themeData, spriteData));
            Set(loader, "_viewInstantiatorGame", game);
            // The inspector's move for AddHistoryMoveInfo: a whole tower from e2 to e4.
            Set(loader, "_historyMoveInfo", new HistoryMoveInfo
            {
                FromCell = "e2", FromCount = 1, ToCell = "e4", Team = OwnerTeam.White, IsFullTowerMoving = true,
            });
            MoveTemplates(prefabs);
            EmptyLists(prefabs);
        }

        // ---- scene objects ----

        private static void AddDiagnostics()
        {
            var diagnostics = SerializedFieldFiller.Fill(new GameObject("Diagnostics").AddComponent<Diagnostics>());
            var data = (DiagnosticsComponentsData)SerializedFieldFiller.Get(diagnostics, "_componentsData");
            data.CrashHandler.CrashDialogWindow.SetActive(false);
            data.CrashHandler.LogTransmittingProcessWindow.SetActive(false);
        }

        private static T LoadAsset<T>(string fileName) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            string path = Path.Combine(AppContext.BaseDirectory, "Data", fileName);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(path), asset);
            return asset;
        }

        private static ViewInstantiator CreateInstantiator(string name, List<View> prefabs)
        {
            GameObject canvas = NewUiObject(name + "Canvas");
            var instantiator = new GameObject(name + "ViewInstantiator").AddComponent<ViewInstantiator>();
            Set(instantiator, "_viewPrefabs", prefabs);
            Set(instantiator, "_rootCanvas", canvas.transform);
            Set(instantiator, "_rootCanvasHeight", NewUiObject("Height", canvas.transform).transform);
            Set(instantiator, "_rootCanvasOvelay", NewUiObject("Overlay", canvas.transform).transform);
            return instantiator;
        }

        private static T CreateBootstrap<T>(ViewInstantiator instantiator, ScriptableObject themeData,
            ScriptableObject spriteData) where T : BootstrapBase
        {
            var bootstrap = new GameObject(typeof(T).Name).AddComponent<T>();
            Set(bootstrap, "_viewInstantiator", instantiator);
            Set(bootstrap, "_themeData", themeData);
            Set(bootstrap, "_spriteData", spriteData);
            return bootstrap;
        }

        // ---- view prefabs ----

        private static T View<T>(Transform prefabs, bool isOverlay = false) where T : View
        {
            var view = Create<T>(typeof(T).Name, prefabs);
            Set(view, "_isOverlay", isOverlay);
            return view;
        }


        // The fields holding templates that views and their parts copy at run time.
        private static readonly (Type owner, string field)[] Templates =
        {
            (typeof(PopUpView), "_accentButton"), (typeof(PopUpView), "_alternativeButton"), (typeof(PopUpView), "_loader"),
            (typeof(NewsView), "_newsItem"), (typeof(TournamentSelectionView), "_tournamentItem"),
            (typeof(PlayersPanel), "_playerItem"), (typeof(MatchResultsItem), "_resultItem"),
            (typeof(MatchResultsTable), "_matchResultsItem"), (typeof(SwissTable), "_swissPlayerItem"),
            (typeof(PlayerDataTable), "_matchInfoItem"), (typeof(KnockoutTable), "_tourItem"),
            (typeof(TourItem), "_pairItem"), (typeof(HistoryMoves), "_moveItem"),
        };

        /// <summary>
        /// Moves the templates out of the views to the (inactive) prefab root, where a prefab asset
        /// would be: they never run themselves, and their copies start active.
        /// </summary>
        private static void MoveTemplates(GameObject root)
        {
            foreach (Component component in root.GetComponentsInChildren<Component>(true))
            {
                foreach ((Type owner, string field) in Templates)
                {
                    if (owner.IsInstanceOfType(component) && Get<Component>(component, field) is Component template
                        && template != null)
                    {
                        template.transform.SetParent(root.transform, false);
                    }
                }
            }
        }

        private static View SignInView(Transform prefabs)
        {
            var view = View<SignInView>(prefabs);
            AddTogglePassword(view, "_password");
            return view;
        }

        private static View SignUpView(Transform prefabs)
        {
            var view = View<SignUpView>(prefabs);
            AddTogglePassword(view, "_password");
            return view;
        }

        // The eye button beside a password field.
        private static void AddTogglePassword(View view, string passwordField)
        {
            var password = Get<BasicInputField>(view, passwordField);
            Create<TogglePassword>("TogglePassword", password.transform,
                toggle => Set(toggle, "_inputField", Get<TMPro.TMP_InputField>(password, "_inputField")));
        }

        private static View TopBarView(Transform prefabs)
        {
            // An overlay: the top bar stays while the screens under it change.
            var view = View<TopBarView>(prefabs, isOverlay: true);
            var tabs = new[] { TabType.Game, TabType.Tournament, TabType.News, TabType.Info, TabType.Settings };
            AddItems<Tab>(view, "_tabs", tabs.Length, (tab, i) => Set(tab, "_tabType", tabs[i]));
            return view;
        }

        private static View CreateGameView(Transform prefabs)
        {
            var view = View<CreateGameView>(prefabs);
            // The quick-game presets (minutes + seconds).
            var presets = new[] { (1, 0), (3, 2), (5, 0), (10, 0) };
            AddItems<TimeButton>(Get<FastGame>(view, "_fastGame"), "_timeButtons", presets.Length, (button, i) =>
            {
                Set(button, "_mainTime", presets[i].Item1);
                Set(button, "_additionalTime", presets[i].Item2);
            });
            var modes = (GameMode[])Enum.GetValues(typeof(GameMode));
            AddItems<ModeButton>(Get<GameModes>(view, "_gameModes"), "_modes", modes.Length,
                (button, i) => Set(button, "_gameMode", modes[i]));
            return view;
        }

        private static View PopUpView(Transform prefabs)
        {
            var view = View<PopUpView>(prefabs);
            AddItems<Image>(Get<Loader>(view, "_loader"), "_items", 3);
            return view;
        }

        private static View NewsView(Transform prefabs)
        {
            var view = View<NewsView>(prefabs);
            var types = new[] { NewsType.All, NewsType.Updates, NewsType.Events };
            AddItems<NewsMenuTab>(Get<NewsMenu>(view, "_newsMenu"), "_newsMenuTabs", types.Length,
                (tab, i) => Set(tab, "_newsType", types[i]));
            return view;
        }

        private static View InfoView(Transform prefabs)
        {
            var view = View<InfoView>(prefabs);
            // One page per info element.
            const int pages = 3;
            AddItems<InfoElement>(view, "_infoElements", pages);
            var content = new List<GameObject>();
            for (int i = 0; i < pages; i++)
            {
                content.Add(NewUiObject("infoContent" + i, view.transform));
            }
            Set(view, "_infoContent", content);
            return view;
        }

        private static View SettingsView(Transform prefabs)
        {
            var view = View<SettingsView>(prefabs);
            // One tab per SettingsType, in its order.
            AddItems<TabItem>(Get<TabBar>(view, "_tabBar"), "_tabItems", Enum.GetValues(typeof(SettingsType)).Length);

            var interfaceTab = Get<Interface>(view, "_interface");
            // One item per colour theme, in ColorThemesName's order.
            var themes = new List<GameObject>();
            foreach (string theme in Enum.GetNames(typeof(ColorThemesName)))
            {
                themes.Add(NewUiObject(theme, Get<Selector>(interfaceTab, "_colorTheme").transform));
            }
            Set(Get<Selector>(interfaceTab, "_colorTheme"), "_content", themes);

            // Classic and Modern are one toggle group.
            var style = Get<SettingToggleGroup>(interfaceTab, "_interfaceStyle");
            var group = Get<ToggleGroup>(style, "_toggleGroup");
            Get<Toggle>(style, "_classic").group = group;
            Get<Toggle>(style, "_modern").group = group;
            return view;
        }

        private static View SystemSelectionView(Transform prefabs)
        {
            var view = View<SystemSelectionView>(prefabs);
            Set(Get<SystemFlag>(view, "_swiss"), "_tournamentSystem", TournamentSystem.Swiss);
            Set(Get<SystemFlag>(view, "_circular"), "_tournamentSystem", TournamentSystem.Circular);
            Set(Get<SystemFlag>(view, "_knockout"), "_tournamentSystem", TournamentSystem.Knockout);
            return view;
        }

        private static View SwissTournamentView(Transform prefabs)
        {
            var view = View<SwissTournamentView>(prefabs);
            var table = Get<SwissTable>(view, "_swissTable");
            // A page of ten rows; the results table has one row per shown participant and the
            // pinned row of the viewer last.
            AddItems<SwissPlayerItem>(table, "_swissPlayerItems", 10);
            AddItems<MatchResultsItem>(Get<MatchResultsTable>(table, "_matchResultsTable"), "_matchResults", 11);
            return view;
        }

        private static View GameConfigurationView(Transform prefabs)
        {
            var view = View<GameConfigurationView>(prefabs);
            // The local-game presets (minutes + seconds).
            var presets = new[] { (1, 0), (3, 2), (5, 0), (10, 0), (0, 0) };
            AddItems<TimeButton>(view, "_timeButtons", presets.Length, (button, i) =>
            {
                Set(button, "_mainTime", presets[i].Item1);
                Set(button, "_additionalTime", presets[i].Item2);
            });
            // The selectors go from 0 to 30; 0 minutes is the game without a clock.
            var mainTime = Get<TimeSelector>(view, "_mainTime");
            Set(mainTime, "_isInfinity", true);
            Get<Slider>(mainTime, "_slider").maxValue = 30;
            Get<Slider>(Get<TimeSelector>(view, "_additionalTime"), "_slider").maxValue = 30;
            return view;
        }

        private static View QuickGameView(Transform prefabs)
        {
            var view = View<QuickGameView>(prefabs);
            AddItems<Image>(Get<Sonar>(view, "_sonar"), "_objects", 3);
            return view;
        }
    }
}
