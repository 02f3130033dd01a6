// Host part: the UI test scene (001_UI/src/UI/Tests). It holds TemporaryModelLoader with
// TestPopUp and TestSwissTournament, and the authorization, menu and game bootstraps with their
// view instantiators and view prefabs (the scenes' own, from MenuScenePrefabs and
// GameScenePrefabs). The scene type (Authorization, Menu or Game) and the game layout come from the
// command line: --scene UITests --ui-scene <type> [--ui-style Classic|Modern].
using Classes;
using UI;
using UI.Bootstrap;
using UI.Data;
using UI.Tests;
using UnityEngine;
using Object = UnityEngine.Object;
using static Example.UiPrefabs;

namespace Example
{
    public static class UiTestScene
    {
        public const string Name = "UITests";

        /// <summary>
        /// Registers the scene (loaded by name); the scene type and layout are the options'.
        /// </summary>
        public static void Register(Options options)
        {
            Host.RegisterScene(-1, Name, () => Build(options));
        }

        private static void Build(Options options)
        {
            // The scripts log through ValravioLogger, which needs Diagnostics; run on its own (not
            // after the splash), the scene brings one.
            if (Object.FindObjectOfType<Diagnostics>() == null)
            {
                Scenes.AddDiagnostics(options);
            }

            var loaderObject = new GameObject("TemporaryModelLoader");
            var loader = loaderObject.AddComponent<TemporaryModelLoader>();
            Set(loader, "_sceneType", options.UiScene);
            Set(loader, "_interfaceStyle", options.UiStyle);
            Set(loader, "_isOnline", true);
            Set(loader, "_testPopUp", loaderObject.AddComponent<TestPopUp>());
            Set(loader, "_testSwissTournament", loaderObject.AddComponent<TestSwissTournament>());
            // The inspector's move for AddHistoryMoveInfo: a whole tower from e2 to e4.
            Set(loader, "_historyMoveInfo", new HistoryMoveInfo
            {
                FromCell = "e2", FromCount = 1, ToCell = "e4", Team = OwnerTeam.White, IsFullTowerMoving = true,
            });

            var authorization = MenuScenePrefabs.Bootstrap<AuthorizationBootstrap>("Authorization",
                MenuScenePrefabs.AuthorizationViews);
            Set(loader, "_authorizationBootstrap", authorization);
            Set(loader, "_viewInstantiatorAutrhorization", Get<ViewInstantiator>(authorization, "_viewInstantiator"));
            var menu = MenuScenePrefabs.Bootstrap<MenuBootstrap>("Menu", MenuScenePrefabs.MenuViews);
            Set(loader, "_menuBootstrap", menu);
            Set(loader, "_viewInstantiatorMenu", Get<ViewInstantiator>(menu, "_viewInstantiator"));
            var game = MenuScenePrefabs.Bootstrap<GameBootstrap>("Game", GameScenePrefabs.GameViews);
            Set(loader, "_gameBootstrap", game);
            Set(loader, "_viewInstantiatorGame", Get<ViewInstantiator>(game, "_viewInstantiator"));
        }
    }
}
