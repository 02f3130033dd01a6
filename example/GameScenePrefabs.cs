// Host part (no Unity counterpart): the view prefabs of the game scene (the Classic and Modern
// HUDs, the end screen, the in-game settings and the pop-up), for MenuScenePrefabs.Bootstrap to
// put under the game's view instantiator. Built as the menu's (example/MenuScenePrefabs.cs): the
// values the jobs read are set here (tabs, themes, the style toggles, the pop-up's loader), every
// other reference is a filled child; the history's row template goes to the prefab root.
using System;
using System.Collections.Generic;
using UI;
using UI.Components;
using UI.Data;
using UI.Game;
using UI.Views;
using UnityEngine;
using UnityEngine.UI;
using static Example.UiPrefabs;

namespace Example
{
    internal static class GameScenePrefabs
    {
        public static List<View> GameViews(Transform prefabs)
        {
            var views = new List<View>
            {
                View<ClassicGameView>(prefabs),
                View<ModernGameView>(prefabs),
                View<EndGameView>(prefabs),
                SettingsView(prefabs),
                PopUpView(prefabs),
            };
            // Each history list copies its row template: the template is a prefab of its own.
            foreach (HistoryMoves history in prefabs.GetComponentsInChildren<HistoryMoves>(true))
            {
                Get<MoveItem>(history, "_moveItem").transform.SetParent(prefabs, false);
            }
            return views;
        }

        private static T View<T>(Transform prefabs) where T : View
        {
            var view = Create<T>(typeof(T).Name, prefabs);
            Set(view, "_isOverlay", false);
            return view;
        }

        private static View PopUpView(Transform prefabs)
        {
            var view = View<PopUpView>(prefabs);
            AddItems<Image>(Get<Loader>(view, "_loader"), "_items", 3);
            return view;
        }

        private static View SettingsView(Transform prefabs)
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
    }
}
