// Host part: the main menu scene (build index 1, named Consts.SCENES_MAIN_MENU_NAME). It holds Main
// with its SoundController, MenuBootstrap with the menu's view instantiator and prefabs, the API
// asset, and what the splash leaves running when the menu is started on its own: Diagnostics and
// the NetworkManager (both kept across scene loads).
using System;
using System.Globalization;
using Classes;
using MainMenuLevel;
using Networking;
using Networking.Api.Enquiries;
using UI.Bootstrap;
using UnityEngine;
using Object = UnityEngine.Object;
using static Example.UiPrefabs;

namespace Example
{
    public static class MenuScene
    {
        /// <summary>The HTTP API's base address (ApiConnectionData). Env API_URL, option --api;
        /// default the stand-in server's, on the server address.</summary>
        public static string ApiUrl { get; set; }

        /// <summary>The TCP servers' ports (NetworkManager). Env MATCHMAKING_PORT, GAME_PORT,
        /// TOURNAMENT_PORT, options --matchmaking-port, --game-port, --tournament-port; defaults
        /// those of stubs/Server.</summary>
        public static ushort MatchmakingPort { get; set; } = 7777;
        public static ushort GamePort { get; set; } = 7778;
        public static ushort TournamentPort { get; set; } = 7779;

        /// <summary>
        /// Registers the scene and takes the servers' settings from the environment and the command
        /// line, when given there.
        /// </summary>
        public static void Register(Options options)
        {
            ApiUrl = Environment.GetEnvironmentVariable("API_URL") ?? ApiUrl ?? $"http://{options.ServerAddress}:5000/";
            MatchmakingPort = Port("MATCHMAKING_PORT", MatchmakingPort);
            GamePort = Port("GAME_PORT", GamePort);
            TournamentPort = Port("TOURNAMENT_PORT", TournamentPort);
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 0; i + 1 < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--api": ApiUrl = args[i + 1]; break;
                    case "--matchmaking-port": MatchmakingPort = ushort.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--game-port": GamePort = ushort.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--tournament-port": TournamentPort = ushort.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                }
            }
            Host.RegisterScene(1, Consts.SCENES_MAIN_MENU_NAME, () => Build(options));
        }

        private static ushort Port(string variable, ushort current)
        {
            string value = Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(value) ? current : ushort.Parse(value, CultureInfo.InvariantCulture);
        }

        private static void Build(Options options)
        {
            AddPersistentObjects(options);

            var mainObject = new GameObject("Main");
            var main = mainObject.AddComponent<Main>();
            SerializedFieldFiller.Fill(mainObject.AddComponent<SoundController>());
            Set(main, "_apiConnectionData", ApiConnection());
            Set(main, "_bootstrap", MenuScenePrefabs.Bootstrap<MenuBootstrap>("Menu", MenuScenePrefabs.MenuViews));
        }

        /// <summary>The API asset every scene reads, pointing at ApiUrl.</summary>
        public static ApiConnectionData ApiConnection()
        {
            var data = ScriptableObject.CreateInstance<ApiConnectionData>();
            data.ConnectionString = ApiUrl;
            return data;
        }

        /// <summary>
        /// The objects the splash leaves (Diagnostics, which the logger needs) and the menu adds once
        /// (the NetworkManager), made where they don't exist yet. The internet check asks the API's
        /// host: every address stays on this machine.
        /// </summary>
        public static void AddPersistentObjects(Options options)
        {
            TestEthernetEnquiry.CheckAddress = ApiUrl;
            if (Object.FindObjectOfType<Diagnostics>() == null)
            {
                var diagnostics = SerializedFieldFiller.Fill(new GameObject("Diagnostics").AddComponent<Diagnostics>());
                var data = Get<DiagnosticsComponentsData>(diagnostics, "_componentsData");
                data.CrashHandler.CrashDialogWindow.SetActive(false);
                data.CrashHandler.LogTransmittingProcessWindow.SetActive(false);
                var logSenderParams = Get<LogSenderParamsClass>(diagnostics, "_logSenderParams");
                Set(logSenderParams, "_logServerAddress", options.ServerAddress);
                Set(logSenderParams, "_logServerPort", options.LogServerPort);
            }
            if (Object.FindObjectOfType<NetworkManager>() == null)
            {
                var manager = new GameObject("NetworkManager").AddComponent<NetworkManager>();
                Set(manager, "_ipAddress", options.ServerAddress);
                Set(manager, "_matchmakingPort", MatchmakingPort);
                Set(manager, "_gamePort", GamePort);
                Set(manager, "_tournamentPort", TournamentPort);
            }
        }
    }
}
