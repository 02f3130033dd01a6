// Stand-in for Unity's Application: version, data folders (from the UNITY_STANDIN_DATA
// environment variable, or a folder beside the program), Quit (ends the host's frame loop),
// OpenURL (writes the URL to the log: there is no browser), runInBackground and the log events.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        public static string version
            => Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "0.0.0";

        public static string dataPath => Folder("Data");

        public static string persistentDataPath => Folder("PersistentData");

        public static bool runInBackground { get; set; }

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            Engine.ExitCode = exitCode;
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log($"Application.OpenURL: {url}");
        }

        internal static string DataRoot
        {
            get
            {
                string root = Host.DataRoot ?? Environment.GetEnvironmentVariable("UNITY_STANDIN_DATA");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(AppContext.BaseDirectory, "StandInData");
                }
                return root;
            }
        }

        private static string Folder(string name)
        {
            string path = Path.Combine(DataRoot, name);
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }
}
