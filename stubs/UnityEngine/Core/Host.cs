// Stand-in only (no Unity counterpart): the host's entry points into the stand-in engine.
// The host registers one builder per scene, loads the first scene, sets the input device and
// runs frames; tests reset the engine between runs and point the data folders at a temp folder.
using System;
using System.Diagnostics;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Simulated seconds per frame (Time.deltaTime). Default 1/60 s.</summary>
        public static float FrameStep { get; set; } = 1f / 60f;

        /// <summary>When true, RunUntilQuit waits so that frames follow the wall clock.</summary>
        public static bool PaceToWallClock { get; set; }

        /// <summary>Folder holding Application.dataPath and persistentDataPath (overrides the
        /// UNITY_STANDIN_DATA environment variable when set).</summary>
        public static string DataRoot { get; set; }

        public static bool IsQuitRequested => Engine.QuitRequested;

        public static int ExitCode => Engine.ExitCode;

        /// <summary>Raised on every SceneManager.LoadScene call with the index or name asked for.</summary>
        public static event Action<string> SceneRequested;

        /// <summary>Registers the code that builds a scene: it creates the scene's objects and
        /// sets their serialized values. Awake/OnEnable run after it returns.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
            => SceneManager.Register(buildIndex, name, build);

        public static bool IsSceneRegistered(string indexOrName) => SceneManager.IsRegistered(indexOrName);

        /// <summary>Loads a scene at once (by build index or name), as the player does at start.</summary>
        public static void LoadScene(string indexOrName)
        {
            SynchronizationContextBridge.Install();
            SceneManager.LoadNow(indexOrName);
        }

        public static void LoadScene(int buildIndex) => LoadScene(buildIndex.ToString());

        /// <summary>Runs one frame: fixed steps, Start, Update, coroutines, LateUpdate, end of frame
        /// (destroys, scene switch, quit).</summary>
        public static void RunFrame()
        {
            if (Engine.QuitProcessed)
            {
                return;
            }
            Engine.RunFrame(FrameStep);
            if (Engine.QuitProcessed)
            {
                // The player is gone: every object is destroyed.
                Engine.DestroyScene(null);
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !Engine.QuitProcessed; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Runs frames until Application.Quit (carried out at the end of that frame, also
        /// when Quit was called between frames) or until the simulated time passes maxSeconds (null:
        /// no limit). Returns true when the application quit.</summary>
        public static bool RunUntilQuit(float? maxSeconds = null)
        {
            var clock = Stopwatch.StartNew();
            float start = Time.time;
            while (!Engine.QuitProcessed)
            {
                if (maxSeconds.HasValue && Time.time - start >= maxSeconds.Value)
                {
                    return false;
                }
                RunFrame();
                if (PaceToWallClock)
                {
                    double ahead = (Time.time - start) - clock.Elapsed.TotalSeconds;
                    if (ahead > 0)
                    {
                        System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
                    }
                }
            }
            return true;
        }

        /// <summary>Runs frames until the condition holds, the application quits or the simulated
        /// time limit passes. Returns whether the condition held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float start = Time.time;
            while (!condition())
            {
                if (Engine.QuitProcessed || Time.time - start >= maxSeconds)
                {
                    return condition();
                }
                RunFrame();
            }
            return true;
        }

        /// <summary>Ends the current run: every object is destroyed (OnDisable/OnDestroy), time,
        /// input, quit state and the active scene start afresh. Registered builders stay.</summary>
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            PlayerPrefs.Reload();
        }

        internal static void OnSceneRequested(string asked) => SceneRequested?.Invoke(asked);
    }
}
