// Stand-in for Unity's SceneManagement: scenes are built in code by builders the host registers
// (Host.RegisterScene). LoadScene switches at the end of the frame: the old scene's objects are
// destroyed (not the DontDestroyOnLoad ones) and the new scene's builder runs.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public partial struct Scene : IEquatable<Scene>
    {
        internal readonly int Handle;

        internal Scene(int handle, string name)
        {
            Handle = handle;
            this.name = name;
        }

        public string name { get; }

        public bool IsValid() => Handle != 0;

        public bool Equals(Scene other) => Handle == other.Handle;

        public override bool Equals(object obj) => obj is Scene s && Equals(s);

        public override int GetHashCode() => Handle;

        public static bool operator ==(Scene a, Scene b) => a.Handle == b.Handle;

        public static bool operator !=(Scene a, Scene b) => a.Handle != b.Handle;
    }

    public static partial class SceneManager
    {
        private sealed class Entry
        {
            public int BuildIndex;
            public string Name;
            public Action Build;
        }

        private static readonly List<Entry> Registered = new();
        private static Scene _active;
        private static Entry _pending;
        private static int _nextHandle = 2;

        internal static readonly Scene DontDestroyOnLoadScene = new Scene(1, "DontDestroyOnLoad");

        /// <summary>
        /// Until a scene is first switched in, this gives a default Scene that is not valid and has
        /// a null name; in Unity a scene is always active.
        /// </summary>
        public static Scene GetActiveScene() => _active;

        public static void LoadScene(int sceneBuildIndex) => Request(Registered.Find(e => e.BuildIndex == sceneBuildIndex),
            $"Scene with build index: {sceneBuildIndex}", sceneBuildIndex.ToString());

        public static void LoadScene(string sceneName) => Request(
            Registered.Find(e => string.Equals(e.Name, sceneName, StringComparison.OrdinalIgnoreCase)),
            $"Scene '{sceneName}'", sceneName);

        private static void Request(Entry entry, string what, string asked)
        {
            Host.OnSceneRequested(asked);
            if (entry == null)
            {
                // Unity's answer to a scene that is not in the build.
                Debug.LogError($"{what} couldn't be loaded because it has not been added to the build settings " +
                               "or the AssetBundle has not been loaded.");
                return;
            }
            _pending = entry;
        }

        internal static void Register(int buildIndex, string name, Action build)
        {
            Registered.RemoveAll(e => e.BuildIndex == buildIndex && buildIndex >= 0
                                      || string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
            Registered.Add(new Entry { BuildIndex = buildIndex, Name = name, Build = build });
        }

        internal static bool IsRegistered(string indexOrName) => Find(indexOrName) != null;

        private static Entry Find(string indexOrName) => int.TryParse(indexOrName, out int i)
            ? Registered.Find(e => e.BuildIndex == i)
            : Registered.Find(e => string.Equals(e.Name, indexOrName, StringComparison.OrdinalIgnoreCase));

        internal static void ProcessPendingLoad()
        {
            if (_pending == null)
            {
                return;
            }
            Entry entry = _pending;
            _pending = null;
            Switch(entry);
        }

        internal static void LoadNow(string indexOrName)
        {
            Entry entry = Find(indexOrName);
            if (entry == null)
            {
                throw new ArgumentException($"No scene builder registered for '{indexOrName}'.");
            }
            _pending = null;
            Switch(entry);
        }

        private static void Switch(Entry entry)
        {
            Scene old = _active;
            if (old.IsValid())
            {
                Engine.DestroyScene(old);
            }
            _active = new Scene(_nextHandle++, entry.Name);
            Engine.RunInLoadingMode(entry.Build);
        }

        internal static void Reset()
        {
            _active = default;
            _pending = null;
        }
    }
}
