// Host part: the authorization scene (loaded by name, Consts.SCENES_AUTHORIZATION_NAME), which the
// menu opens when the stored tokens can't be used. It holds AuthorizationLevel.Main with the API
// asset and AuthorizationBootstrap with the sign-in, sign-up and pop-up prefabs.
using UI.Bootstrap;
using UnityEngine;
using static Example.UiPrefabs;

namespace Example
{
    public static class AuthorizationScene
    {
        public static void Register(Options options)
        {
            Host.RegisterScene(-1, Consts.SCENES_AUTHORIZATION_NAME, () => Build(options));
        }

        private static void Build(Options options)
        {
            MenuScene.AddPersistentObjects(options);

            var main = new GameObject("Main").AddComponent<AuthorizationLevel.Main>();
            Set(main, "_apiConnectionData", MenuScene.ApiConnection(options));
            Set(main, "_bootstrap",
                MenuScenePrefabs.Bootstrap<AuthorizationBootstrap>("Authorization", MenuScenePrefabs.AuthorizationViews));
        }
    }
}
