using System;
using System.Reflection;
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
        /// <summary>The options the scenes are registered with (read when a scene is built).</summary>
        public Options Options { get; private set; }
        private readonly string _apiUrl;

        public MenuHarness(string apiUrl = null, string seedJson = null, TimeSpan? accessTokenLifetime = null)
        {
            Net = new NetHarness(seedJson, accessTokenLifetime: accessTokenLifetime);
            // PlayerPrefs emptied: a first start.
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

            Options = new Options
            {
                ApiUrl = _apiUrl, MatchmakingPort = Net.Server.Options.MatchmakingPort, GamePort = Net.Server.Options.GamePort,
                TournamentPort = Net.Server.Options.TournamentPort, LogServerPort = Net.Server.Options.ApiPort,
            };
            Scenes.RegisterAll(Options);
        }

        /// <summary>Runs frames (and tick after each) until the condition holds; false after
        /// wallSeconds.</summary>
        public bool RunUntil(Func<bool> condition, double wallSeconds = 10, Action tick = null)
            => Net.RunUntil(condition, wallSeconds, tick, sleepMs: 1);

        public void Dispose() => Net.Dispose();
    }
}
