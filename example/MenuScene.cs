// Host part: the main menu scene (build index 1, named Consts.SCENES_MAIN_MENU_NAME). It holds Main
// with its SoundController, MenuBootstrap with the menu's view instantiator and prefabs, the API
// asset, and what the splash leaves running when the menu is started on its own: Diagnostics and
// the NetworkManager (both kept across scene loads).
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
        /// <summary>
        /// Registers the scene.
        /// </summary>
        public static void Register(Options options)
        {
            Host.RegisterScene(1, Consts.SCENES_MAIN_MENU_NAME, () => Build(options));
        }

        private static void Build(Options options)
        {
            AddPersistentObjects(options);

            var mainObject = new GameObject("Main");
            var main = mainObject.AddComponent<Main>();
            SerializedFieldFiller.Fill(mainObject.AddComponent<SoundController>());
            Set(main, "_apiConnectionData", ApiConnection(options));
            Set(main, "_bootstrap", MenuScenePrefabs.Bootstrap<MenuBootstrap>("Menu", MenuScenePrefabs.MenuViews));
        }

        /// <summary>The API asset every scene reads, pointing at the options' ApiUrl.</summary>
        public static ApiConnectionData ApiConnection(Options options)
        {
            var data = ScriptableObject.CreateInstance<ApiConnectionData>();
            data.ConnectionString = options.ApiUrl;
            return data;
        }

        /// <summary>
        /// The objects the splash leaves (Diagnostics, which the logger needs) and the menu adds once
        /// (the NetworkManager), made where they don't exist yet. The internet check asks the API's
        /// host: every address stays on this machine.
        /// </summary>
        public static void AddPersistentObjects(Options options)
        {
            TestEthernetEnquiry.CheckAddress = options.ApiUrl;
            if (Object.FindObjectOfType<Diagnostics>() == null)
            {
                Scenes.AddDiagnostics(options);
            }
            if (Object.FindObjectOfType<NetworkManager>() == null)
            {
                var manager = new GameObject("NetworkManager").AddComponent<NetworkManager>();
                Set(manager, "_ipAddress", options.ServerAddress);
                Set(manager, "_matchmakingPort", options.MatchmakingPort);
                Set(manager, "_gamePort", options.GamePort);
                Set(manager, "_tournamentPort", options.TournamentPort);
            }
        }
    }
}
