// Host part (no Unity counterpart): the view prefabs of the main menu and the authorization scene,
// the assets their bootstraps keep loaded, and the view instantiators that make screens of them.
// Built as the UI test scene builds its own (example/UiTestScene.cs), over UiPrefabs: the values
// the jobs read are set here (tabs, presets, slider ranges, overlay flags, systems), every other
// reference is a filled child.
using System;
using System.Collections.Generic;
using System.IO;
using UI;
using UI.Bootstrap;
using UI.Components;
using UI.Data;
using UI.Game;
using UI.Views;
using UI.Views.CreateGame;
using UnityEngine;
using UnityEngine.UI;
using static Example.UiPrefabs;

namespace Example
{
    internal static class MenuScenePrefabs
    {
        /// <summary>The quick-game presets of the Game screen (minutes, seconds added per move).</summary>
        public static readonly (int Main, int Additional)[] QuickGamePresets = { (1, 0), (3, 2), (5, 0), (10, 0) };

        /// <summary>The local-game presets of the game configuration (0 minutes: no clock).</summary>
        public static readonly (int Main, int Additional)[] LocalGamePresets = { (1, 0), (3, 2), (5, 0), (10, 0), (0, 0) };

        /// <summary>The menu's screens, each a prefab under the (inactive) prefab root.</summary>
        public static List<View> MenuViews(Transform prefabs) => new List<View>
        {
            TopBarView(prefabs),
            CreateGameView(prefabs),
            NewsView(prefabs),
            InfoView(prefabs),
            SettingsView(prefabs),
            View<ProfileView>(prefabs),
            SystemSelectionView(prefabs),
            View<TournamentSelectionView>(prefabs),
            SwissTournamentView(prefabs),
            View<CircularTournamentView>(prefabs),
            View<KnockoutTournamentView>(prefabs),
            GameConfigurationView(prefabs),
            QuickGameView(prefabs),
            PopUpView(prefabs),
        };

        /// <summary>The authorization scene's screens.</summary>
        public static List<View> AuthorizationViews(Transform prefabs) => new List<View>
        {
            SignInView(prefabs),
            SignUpView(prefabs),
            PopUpView(prefabs),
        };

        /// <summary>
        /// A scene's UI: the prefab root (inactive, so prefabs never run), the canvases, the view
        /// instantiator and the bootstrap with the theme and sprite assets.
        /// </summary>
        public static T Bootstrap<T>(string name, Func<Transform, List<View>> views) where T : BootstrapBase
        {
            GameObject prefabs = NewUiObject(name + "Prefabs");
            prefabs.SetActive(false);

            GameObject canvas = NewUiObject(name + "Canvas");
            var instantiator = new GameObject(name + "ViewInstantiator").AddComponent<ViewInstantiator>();
            Set(instantiator, "_viewPrefabs", views(prefabs.transform));
            Set(instantiator, "_rootCanvas", canvas.transform);
            Set(instantiator, "_rootCanvasHeight", NewUiObject("Height", canvas.transform).transform);
            Set(instantiator, "_rootCanvasOvelay", NewUiObject("Overlay", canvas.transform).transform);
            MoveTemplates(prefabs);
            EmptyLists(prefabs);

            var bootstrap = new GameObject(typeof(T).Name).AddComponent<T>();
            Set(bootstrap, "_viewInstantiator", instantiator);
            Set(bootstrap, "_themeData", LoadAsset<ThemeDataSerializable>("ThemeData.json"));
            Set(bootstrap, "_spriteData", LoadAsset<SpriteDataSerializable>("SpriteData.json"));
            return bootstrap;
        }

        internal static T LoadAsset<T>(string fileName) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", fileName)), asset);
            return asset;
        }

        // The fields holding templates that the menu's and the game's views copy at run time.
        private static readonly (Type owner, string field)[] Templates =
        {
            (typeof(PopUpView), "_accentButton"), (typeof(PopUpView), "_alternativeButton"), (typeof(PopUpView), "_loader"),
            (typeof(NewsView), "_newsItem"), (typeof(TournamentSelectionView), "_tournamentItem"),
            (typeof(PlayersPanel), "_playerItem"), (typeof(MatchResultsItem), "_resultItem"),
            (typeof(MatchResultsTable), "_matchResultsItem"), (typeof(SwissTable), "_swissPlayerItem"),
            (typeof(PlayerDataTable), "_matchInfoItem"), (typeof(KnockoutTable), "_tourItem"),
            (typeof(TourItem), "_pairItem"), (typeof(HistoryMoves), "_moveItem"),
        };

        /// <summary>Templates go to the prefab root, where a prefab asset would keep them.</summary>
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

        internal static T View<T>(Transform prefabs, bool isOverlay = false) where T : View
        {
            var view = Create<T>(typeof(T).Name, prefabs);
            Set(view, "_isOverlay", isOverlay);
            return view;
        }

        private static View SignInView(Transform prefabs)
        {
            var view = View<SignInView>(prefabs);
            AddTogglePassword(view);
            return view;
        }

        private static View SignUpView(Transform prefabs)
        {
            var view = View<SignUpView>(prefabs);
            AddTogglePassword(view);
            return view;
        }

        // The eye button beside the password field.
        private static void AddTogglePassword(View view)
        {
            var password = Get<BasicInputField>(view, "_password");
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
            AddItems<TimeButton>(Get<FastGame>(view, "_fastGame"), "_timeButtons", QuickGamePresets.Length, (button, i) =>
            {
                Set(button, "_mainTime", QuickGamePresets[i].Main);
                Set(button, "_additionalTime", QuickGamePresets[i].Additional);
            });
            var modes = (GameMode[])Enum.GetValues(typeof(GameMode));
            AddItems<ModeButton>(Get<GameModes>(view, "_gameModes"), "_modes", modes.Length,
                (button, i) => Set(button, "_gameMode", modes[i]));
            return view;
        }

        public static View PopUpView(Transform prefabs)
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

        public static View SettingsView(Transform prefabs)
        {
            var view = View<SettingsView>(prefabs);
            // One tab per SettingsType, in its order.
            AddItems<TabItem>(Get<TabBar>(view, "_tabBar"), "_tabItems", Enum.GetValues(typeof(SettingsType)).Length);

            var interfaceTab = Get<Interface>(view, "_interface");
            // One item per colour theme, in ColorThemesName's order.
            var selector = Get<Selector>(interfaceTab, "_colorTheme");
            var themes = new List<GameObject>();
            foreach (string theme in Enum.GetNames(typeof(ColorThemesName)))
            {
                themes.Add(NewUiObject(theme, selector.transform));
            }
            Set(selector, "_content", themes);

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
            var view = View<GameConfigurationView>(prefabs, isOverlay: true);
            AddItems<TimeButton>(view, "_timeButtons", LocalGamePresets.Length, (button, i) =>
            {
                Set(button, "_mainTime", LocalGamePresets[i].Main);
                Set(button, "_additionalTime", LocalGamePresets[i].Additional);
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
            var view = View<QuickGameView>(prefabs, isOverlay: true);
            AddItems<Image>(Get<Sonar>(view, "_sonar"), "_objects", 3);
            return view;
        }
    }
}
