using System;
using System.IO;
using Classes;
using Example;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Starts the client the way the program does: a fresh stand-in engine whose data folders
    /// are in a temp folder, example/'s scene builders, scene 0 (the splash with Diagnostics).
    /// </summary>
    internal static class ClientStart
    {
        // One folder for the whole run: the logger keeps the log path it saw first.
        public static readonly string DataRoot = Path.Combine(Path.GetTempPath(), "client-tests-" + Environment.ProcessId);

        /// <summary>A fresh stand-in engine on the run's data folder with example/'s scenes
        /// registered; no scene loaded yet.</summary>
        public static void Boot(Options options)
        {
            Host.Reset();
            Host.DataRoot = DataRoot;
            Scenes.RegisterAll(options);
        }

        public static void Splash(Options options = null)
        {
            Boot(options ?? new Options());
            Host.LoadScene(0);
        }

        public static DiagnosticsComponentsData.CrashHandlerComponents CrashDialog()
        {
            object data = SerializedFieldFiller.Get(Diagnostics.Instance, "_componentsData");
            return ((DiagnosticsComponentsData)data).CrashHandler;
        }
    }
}
