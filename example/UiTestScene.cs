// Host part: the UI test scene (001_UI/src/UI/Tests). It holds TemporaryModelLoader with
// TestPopUp and TestSwissTournament, and the authorization, menu and game bootstraps with their
// view instantiators and view prefabs (the scenes' own, from MenuScenePrefabs and
// GameScenePrefabs). The scene type (Authorization, Menu or Game) and the game layout come from the
// command line: --scene UITests --ui-scene <type> [--ui-style Classic|Modern].
using System;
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

        /// <summary>The scene the loader runs (TemporaryModelLoader._sceneType).</summary>
        public static SceneType SceneType { get; set; } = SceneType.Authorization;

        /// <summary>The game layout (TemporaryModelLoader._interfaceStyle).</summary>
        public static InterfaceStyle InterfaceStyle { get; set; } = InterfaceStyle.Classic;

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
                var diagnostics = SerializedFieldFiller.Fill(new GameObject("Diagnostics").AddComponent<Diagnostics>());
                var data = Get<DiagnosticsComponentsData>(diagnostics, "_componentsData");
                data.CrashHandler.CrashDialogWindow.SetActive(false);
                data.CrashHandler.LogTransmittingProcessWindow.SetActive(false);
            }

            var loaderObject = new GameObject("TemporaryModelLoader");
            var loader = loaderObject.AddComponent<TemporaryModelLoader>();
            Set(loader, "_sceneType", SceneType);
            Set(loader, "_interfaceStyle", InterfaceStyle);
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
