using System;
using Classes;
using SplashscreenLevel;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part of the build: one builder per scene (scenes are built in code, not read from
    /// files). Build indexes: 0 splash, 1 main menu; the other scenes are loaded by name.
    /// </summary>
    public static class Scenes
    {
        public const string SplashName = "Splash";

        /// <summary>
        /// Registers every scene this build has.
        /// </summary>
        public static void RegisterAll(Options options)
        {
            Host.RegisterScene(0, SplashName, () => BuildSplash(options));
            UiTestScene.Register(options);
            MenuScene.Register(options);
            AuthorizationScene.Register(options);
            GameScene.Register(options);
        }

        /// <summary>
        /// Scene 0: a canvas with the splash loader (its filter image covers the screen) and the
        /// version text, and the Diagnostics object with its crash dialog (hidden until a crash
        /// is reported) and the debug crash key.
        /// </summary>
        public static void BuildSplash(Options options)
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            SerializedFieldFiller.Fill(canvas.AddComponent<MainSceneLoader>());
            SerializedFieldFiller.Fill(canvas.AddComponent<VersionWriter>());

            AddDiagnostics(options).gameObject.AddComponent<DebugCrashOnRequest>();
        }

        /// <summary>
        /// The Diagnostics object (the logger needs it), filled: the crash dialog and the sending
        /// window are overlays shown on demand, the buttons sit in the dialog; the logs go to the
        /// log receiver of the options.
        /// </summary>
        public static Diagnostics AddDiagnostics(Options options)
        {
            Diagnostics diagnostics = SerializedFieldFiller.Fill(new GameObject("Diagnostics").AddComponent<Diagnostics>());

            var crash = ((DiagnosticsComponentsData)SerializedFieldFiller.Get(diagnostics, "_componentsData")).CrashHandler;
            crash.SendLogsButton.transform.SetParent(crash.CrashDialogWindow.transform, false);
            crash.CloseGameButton.transform.SetParent(crash.CrashDialogWindow.transform, false);
            crash.CrashDialogWindow.SetActive(false);
            crash.LogTransmittingProcessWindow.SetActive(false);

            var logSenderParams = (LogSenderParamsClass)SerializedFieldFiller.Get(diagnostics, "_logSenderParams");
            SerializedFieldFiller.Set(logSenderParams, "_logServerAddress", options.ServerAddress);
            SerializedFieldFiller.Set(logSenderParams, "_logServerPort", options.LogServerPort);
            return diagnostics;
        }
    }
}
