// Host part (no Unity counterpart): the view prefabs of the game scene (the Classic and Modern
// HUDs, the end screen, the in-game settings and the pop-up), for MenuScenePrefabs.Bootstrap to
// put under the game's view instantiator. Built as the menu's (example/MenuScenePrefabs.cs): the
// values the jobs read are set here (tabs, themes, the style toggles, the pop-up's loader), every
// other reference is a filled child; the history's row template goes to the prefab root.
using System.Collections.Generic;
using UI;
using UI.Game;
using UI.Views;
using UnityEngine;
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
                MenuScenePrefabs.SettingsView(prefabs),
                MenuScenePrefabs.PopUpView(prefabs),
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
    }
}
