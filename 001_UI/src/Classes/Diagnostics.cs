/*
 * Awake makes the first instance the singleton and destroys any later copy. It then validates and
 * wires its serialized components, hooks Unity's threaded log callback and parses the command line
 * into StartupParams. For the rest of the session, each Unity log message is translated by LogType
 * into a ValravioLogger call. On quit, OnApplicationQuit raises AppClosing; the instance's own
 * handler for that event unhooks the log callback, and other listeners can subscribe to the same
 * event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Classes
{
    /// <summary>
    /// Persistent singleton that forwards Unity logs to ValravioLogger, stores the launch options and
    /// owns the crash screen.
    /// </summary>
    public class Diagnostics : MonoBehaviour
    {
        [SerializeField] private DiagnosticsComponentsData _componentsData;
        [SerializeField] private LogSenderParamsClass _logSenderParams;

        public LogSenderParamsClass LogSenderParams => _logSenderParams;

        public void ShowCrashScreen()
        {
            _componentsData.CrashHandler.CrashDialogWindow.SetActive(true);
        }

        public Dictionary<string, object> StartupParams { get; private set; }
        /// <summary>
        /// Logs and throws if read before any Diagnostics has run Awake, so CrashHandler.Report and
        /// every assert depend on one having been created.
        /// </summary>
        public static Diagnostics Instance
        {
            get
            {
                if (_instance == null)
                {
                    ValravioLogger.LogError(0, "Diagnostics был null!");
                    throw new ArgumentNullException();
                }
                return _instance;
            }
        }

        public event Action AppClosing;

        private void Awake()
        {
            // A later copy destroys its own GameObject and returns before subscribing to anything,
            // so only the first instance forwards logs.
            if (_instance != null)
            {
                Destroy(gameObject);
                return;
            }
            _instance = this;
            AppClosing += OnAppClosing;
            _componentsData.CheckComponents();
            DontDestroyOnLoad(gameObject);
            // This callback can fire on worker threads, so the handler only formats strings and
            // passes them to the logger.
            Application.logMessageReceivedThreaded += OnLogMessageReceived;
            _componentsData.SubscribeToEvents();
            ReadStartupParams();
        }

        private void OnLogMessageReceived(string logString, string stackTrace, LogType type)
        {
            // Error and Assert map to level 0, Warning to 1 and Log to 2, while Exception passes
            // the stack trace instead of a level.
            switch (type)
            {
                case LogType.Error:
                case LogType.Assert:
                    ValravioLogger.LogErrorUnity(0, $"Тип: {type}. Текст: {logString}");
                    break;
                case LogType.Warning:
                    ValravioLogger.LogWarningUnity(1, $"Текст: {logString}");
                    break;
                case LogType.Log:
                    ValravioLogger.LogUnity(2, $"Текст: {logString}");
                    break;
                case LogType.Exception:
                    ValravioLogger.LogExceptionUnity($"Текст: {logString}", stackTrace);
                    break;
            }
        }

        private void OnApplicationQuit()
        {
            AppClosing?.Invoke();
        }

        private void ReadStartupParams()
        {
            // StartupParams stays null until Awake reaches this call.
            StartupParams = new();
            string[] cmdLineArg = Environment.GetCommandLineArgs();
            for (int i = 0; i < cmdLineArg.Length; i++)
            {
                switch (cmdLineArg[i])
                {
                    case "-LOG_LEVEL":
                        {
                            // Accepts only an integer from 0 to 2 right after the flag and then
                            // skips it; with -LOG_LEVEL 5, nothing is stored and 5 is examined as
                            // an ordinary argument.
                            if (i + 1 < cmdLineArg.Length && 
                                int.TryParse(cmdLineArg[i + 1], out int res) && res >= 0 && res <= 2)
                            {
                                StartupParams[cmdLineArg[i]] = res;
                                i++;
                            }
                        }
                        break;
                    case "-VIRTUAL_SETTINGS":
                    case "-FORCE_STACK":
                        {
                            // Presence-only flags are stored with a null value, so callers should
                            // test them with ContainsKey; a repeated flag just overwrites its
                            // entry.
                            StartupParams[cmdLineArg[i]] = null;
                        }
                        break;
                }
            }
        }

        private void OnAppClosing()
        {
            Application.logMessageReceivedThreaded -= OnLogMessageReceived;
        }

        private static Diagnostics _instance;
    }
}
