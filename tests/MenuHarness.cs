using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Example;
using Handlers;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// The main menu as the program starts it (example/'s builders, scene 1) against the stand-in
    /// servers in-process: the menu's assets point at the stand-in's loopback ports, the log
    /// receiver is the stand-in's API. Each start is a new process for the project's static state
    /// (its singletons read PlayerPrefs afresh); frames are paced a little so the sockets keep up.
    /// </summary>
    internal sealed class MenuHarness : IDisposable
    {
        public readonly NetHarness Net;
        private readonly string _apiUrl;

        public MenuHarness(string apiUrl = null, string seedJson = null, TimeSpan? accessTokenLifetime = null)
        {
            Net = new NetHarness(seedJson, accessTokenLifetime: accessTokenLifetime);
            // The run's one data folder (the logger keeps the first log path it sees), with
            // PlayerPrefs emptied: a first start.
            Host.DataRoot = ClientStart.DataRoot;
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            _apiUrl = apiUrl ?? Net.ApiUrl;
            NewProcess();
        }

        /// <summary>Loads the main menu scene, as the splash does.</summary>
        public void StartMenu() => Host.LoadScene(1);

        /// <summary>Ends the run (as quitting does) and starts the menu again on the same data.</summary>
        public void Restart()
        {
            Host.Reset();
            NewProcess();
            StartMenu();
        }

        private void NewProcess()
        {
            foreach (Type type in new[] { typeof(SettingsProvider), typeof(SecretsHandler) })
            {
                type.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
            SessionContext.SceneMode = SceneMode.None;
            SessionContext.OwnerID = null;
            SessionContext.RoomID = null;
            SessionContext.IsInTournament = false;
            SessionContext.TournamentID = null;
            SessionContext.EndTourTime = null;

            MenuScene.ApiUrl = _apiUrl;
            MenuScene.MatchmakingPort = Net.Server.Options.MatchmakingPort;
            MenuScene.GamePort = Net.Server.Options.GamePort;
            MenuScene.TournamentPort = Net.Server.Options.TournamentPort;
            Scenes.RegisterAll(new Options { LogServerPort = Net.Server.Options.ApiPort });
        }

        /// <summary>Runs frames (and tick after each) until the condition holds; false after
        /// wallSeconds.</summary>
        public bool RunUntil(Func<bool> condition, double wallSeconds = 10, Action tick = null)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > wallSeconds)
                {
                    return false;
                }
                Host.RunFrame();
                tick?.Invoke();
                Thread.Sleep(1);
            }
            return true;
        }

        public void Dispose() => Net.Dispose();
    }
}
