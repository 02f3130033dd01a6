/*
 * Checks that log lines reach the log file at the right levels, and that the crash dialog uploads
 * the log and ends the program with the expected exit code. Most tests start the client in this
 * process through ClientStart.Splash and read the file ValravioLogger.Instance points at. The
 * level-option test instead runs Example.dll as a child process with its own data folder and API
 * URL. Uploads use real sockets, so those runs pace frames to the wall clock and turn the pacing
 * off again afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Classes;
using Example;
using Stubs.Server;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

namespace Tests
{
    public class LoggingTests
    {
        /// <summary>
        /// The path comes from ValravioLogger.Instance, so each test calls ClientStart.Splash
        /// before reading.
        /// </summary>
        private static string LogText() => File.ReadAllText(ValravioLogger.Instance.LogFilePath);

        /// <summary>Frames paced to the wall clock (the upload is real) until the program quits,
        /// at most 5 s.</summary>
        private static bool RunUntilQuitOnWallClock()
        {
            Host.PaceToWallClock = true;
            try
            {
                // True only when the program quits within 5 seconds. The finally resets pacing
                // either way, so later simulated runs are not slowed.
                return Host.RunUntilQuit(5f);
            }
            finally
            {
                Host.PaceToWallClock = false;
            }
        }

        [Fact]
        public void UnityLogsReachTheLogFileAtTheDefaultLevel()
        {
            ClientStart.Splash();
            // Each run gets a fresh marker, so lines from earlier runs in the same file cannot
            // satisfy the assertions.
            string marker = Guid.NewGuid().ToString("N");
            Debug.LogWarning("warning " + marker);
            Debug.LogError("error " + marker);
            ValravioLogger.Log(2, "info " + marker);
            // Level 3 is above the default level and must not appear; levels 0 to 2 do.
            ValravioLogger.Log(3, "detail " + marker);

            Assert.StartsWith(Application.dataPath, ValravioLogger.Instance.LogFilePath);
            string log = LogText();
            Assert.Contains($"L1 UNITY_WARN \"Текст: warning {marker}\"", log);
            Assert.Contains($"L0 UNITY_ERR \"Тип: Error. Текст: error {marker}\"", log);
            Assert.Contains($"L2 LOG \"info {marker}\"", log);
            Assert.DoesNotContain("detail " + marker, log);
        }

        [Fact]
        public void LogLevelOptionOfTheProgramDropsHigherLevels()
        {
            // With no stored tokens the program warns (L1) and goes on to the authorization scene.
            // The log starts with the answer to the token request, so the run leaves time for it
            // on a loaded machine.
            string root = Path.Combine(Path.GetTempPath(), "client-level-" + Guid.NewGuid().ToString("N"));
            using StandInServer server = StandInServer.Start(new ServerOptions { LogsFolder = root, SeedFile = null });
            // The child gets level 0 on the command line, a 10-second run and the server's API
            // URL.
            var start = new ProcessStartInfo("dotnet",
                $"\"{Path.Combine(AppContext.BaseDirectory, "Example.dll")}\" -LOG_LEVEL 0 --seconds 10 --api {server.ApiUrl}")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // Points the child's data folder at root, which is why the log is read from
            // root/Data/log.txt afterwards.
            start.Environment["UNITY_STANDIN_DATA"] = root;
            using (Process process = Process.Start(start))
            {
                // Both redirected streams are drained in the background, so a full pipe cannot
                // stall the child.
                _ = process.StandardOutput.ReadToEndAsync();
                _ = process.StandardError.ReadToEndAsync();
                // The child gets 30 seconds. Kill(true) ends its whole process tree, so the
                // HasExited assertion holds either way.
                if (!process.WaitForExit(30000))
                {
                    process.Kill(true);
                }
                Assert.True(process.HasExited);
            }
            string log = File.ReadAllText(Path.Combine(root, "Data", "log.txt"));
            Assert.Contains("Уровень ведения логов: L0", log);
            // Each line's level follows a closing bracket, so these checks show that L0 lines were
            // written and no L1 line was.
            Assert.Contains("] L0 ", log);
            Assert.DoesNotContain("] L1 ", log);
        }

        [Fact]
        public void AFailedCheckShowsTheCrashDialogWhoseSendLogsButtonUploadsTheLogAndQuits()
        {
            string logs = Path.Combine(Path.GetTempPath(), "client-logs-" + Guid.NewGuid().ToString("N"));
            using StandInServer server = StandInServer.Start(new ServerOptions { LogsFolder = logs, SeedFile = null });
            // The log receiver is the server's API port. Two frames then let the crash dialog be
            // built before it is fetched.
            ClientStart.Splash(new Options { ServerAddress = "127.0.0.1", LogServerPort = server.Options.ApiPort });
            Host.RunFrames(2);
            var crash = ClientStart.CrashDialog();
            Assert.False(crash.CrashDialogWindow.activeSelf);

            // A null argument fails the check and opens the dialog within this call, with no frame
            // run in between.
            AssertsManager.AssertByNull<object>(null, "test");
            Assert.True(crash.CrashDialogWindow.activeSelf);

            crash.SendLogsButton.onClick.Invoke();
            Assert.True(crash.LogTransmittingProcessWindow.activeSelf);
            Assert.True(RunUntilQuitOnWallClock());
            Assert.Equal(0, Host.ExitCode);
            // Single: exactly one uploaded file landed in the logs folder.
            string stored = File.ReadAllText(Directory.GetFiles(logs).Single());
            Assert.Contains("Объект типа Object был null! Комментарий: test", stored);
        }

        [Fact]
        public void SendingToNoReceiverQuitsWithMinusOneAndCloseJustQuits()
        {
            // A port nobody listens on.
            ClientStart.Splash(new Options { LogServerPort = NetHarness.FreePort() });
            CrashHandler.Report("test");
            ClientStart.CrashDialog().SendLogsButton.onClick.Invoke();
            Assert.True(RunUntilQuitOnWallClock());
            // A failed upload still quits, but with -1.
            Assert.Equal(-1, Host.ExitCode);

            // The debug key combination crashes on request.
            ClientStart.Splash();
            // The keys stay held, and two frames let the program read the combination.
            foreach (KeyCode key in new[] { KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.LeftAlt, KeyCode.C })
            {
                InputDevice.PressKey(key);
            }
            Host.RunFrames(2);
            Assert.True(ClientStart.CrashDialog().CrashDialogWindow.activeSelf);
            ClientStart.CrashDialog().CloseGameButton.onClick.Invoke();
            // Close needs no upload, so simulated time without wall-clock pacing is enough.
            Assert.True(Host.RunUntilQuit(1f));
            Assert.Equal(0, Host.ExitCode);
        }
    }
}
