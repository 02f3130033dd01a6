// Host part (no Unity counterpart): the view prefabs of the game scene (the Classic and Modern
// HUDs, the end screen, the in-game settings and the pop-up), for MenuScenePrefabs.Bootstrap to
// put under the game's view instantiator. Built as the menu's (example/MenuScenePrefabs.cs): the
// values the jobs read are set here (tabs, themes, the style toggles, the pop-up's loader), every
// other reference is a filled child.
using System.Collections.Generic;
using UI;
using UI.Game;
using UI.Views;
using UnityEngine;

namespace Example
{
    internal static class GameScenePrefabs
    {
        public static List<View> GameViews(Transform prefabs) => new List<View>
        {
            MenuScenePrefabs.View<ClassicGameView>(prefabs),
            MenuScenePrefabs.View<ModernGameView>(prefabs),
            MenuScenePrefabs.View<EndGameView>(prefabs),
            MenuScenePrefabs.SettingsView(prefabs),
            MenuScenePrefabs.PopUpView(prefabs),
        };
    }
}
