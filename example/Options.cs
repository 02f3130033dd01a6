using System;
using System.Globalization;
using UI.Data;
using UI.Tests;

namespace Example
{
    /// <summary>
    /// The host's command line: --scene &lt;index|name&gt;, --seconds &lt;n&gt; (simulated-time limit),
    /// server addresses as options or environment variables (an option wins over its variable),
    /// all defaulting to 127.0.0.1, and the UI test scene's type and layout.
    /// Options the scripts read themselves (-LOG_LEVEL, -FORCE_STACK, ...) are left alone.
    /// </summary>
    public sealed class Options
    {
        public string Scene { get; set; } = "0";
        public float? Seconds { get; set; }
        /// <summary>Address of the game's servers (the log receiver among them). Env: SERVER_ADDRESS.</summary>
        public string ServerAddress { get; set; } = "127.0.0.1";
        /// <summary>Port of the log receiver (Diagnostics' LogSenderParams). Env: LOG_SERVER_PORT.</summary>
        public ushort LogServerPort { get; set; } = 5000;

        private string _apiUrl;

        /// <summary>The HTTP API's base address (ApiConnectionData). Env API_URL, option --api;
        /// default the stand-in server's, on the server address.</summary>
        public string ApiUrl
        {
            get => _apiUrl ?? $"http://{ServerAddress}:5000/";
            set => _apiUrl = value;
        }

        /// <summary>The TCP servers' ports (NetworkManager). Env MATCHMAKING_PORT, GAME_PORT,
        /// TOURNAMENT_PORT, options --matchmaking-port, --game-port, --tournament-port; defaults
        /// those of stubs/Server.</summary>
        public ushort MatchmakingPort { get; set; } = 7777;
        public ushort GamePort { get; set; } = 7778;
        public ushort TournamentPort { get; set; } = 7779;

        /// <summary>The scene the UI test scene's loader runs (TemporaryModelLoader._sceneType).
        /// Option --ui-scene.</summary>
        public SceneType UiScene { get; set; } = SceneType.Authorization;

        /// <summary>The UI test scene's game layout (TemporaryModelLoader._interfaceStyle).
        /// Option --ui-style.</summary>
        public InterfaceStyle UiStyle { get; set; } = InterfaceStyle.Classic;

        public static Options Parse(string[] args)
        {
            var options = new Options();
            string env = Environment.GetEnvironmentVariable("SERVER_ADDRESS");
            if (!string.IsNullOrEmpty(env))
            {
                options.ServerAddress = env;
            }
            env = Environment.GetEnvironmentVariable("LOG_SERVER_PORT");
            if (!string.IsNullOrEmpty(env))
            {
                options.LogServerPort = ushort.Parse(env, CultureInfo.InvariantCulture);
            }
            env = Environment.GetEnvironmentVariable("API_URL");
            if (!string.IsNullOrEmpty(env))
            {
                options.ApiUrl = env;
            }
            env = Environment.GetEnvironmentVariable("MATCHMAKING_PORT");
            if (!string.IsNullOrEmpty(env))
            {
                options.MatchmakingPort = ushort.Parse(env, CultureInfo.InvariantCulture);
            }
            env = Environment.GetEnvironmentVariable("GAME_PORT");
            if (!string.IsNullOrEmpty(env))
            {
                options.GamePort = ushort.Parse(env, CultureInfo.InvariantCulture);
            }
            env = Environment.GetEnvironmentVariable("TOURNAMENT_PORT");
            if (!string.IsNullOrEmpty(env))
            {
                options.TournamentPort = ushort.Parse(env, CultureInfo.InvariantCulture);
            }

            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--scene":
                        options.Scene = value ?? throw new ArgumentException("--scene needs a value");
                        i++;
                        break;
                    case "--seconds":
                        options.Seconds = float.Parse(value ?? throw new ArgumentException("--seconds needs a value"),
                            CultureInfo.InvariantCulture);
                        i++;
                        break;
                    case "--server":
                        options.ServerAddress = value ?? throw new ArgumentException("--server needs a value");
                        i++;
                        break;
                    case "--log-port":
                        options.LogServerPort = ushort.Parse(value ?? throw new ArgumentException("--log-port needs a value"),
                            CultureInfo.InvariantCulture);
                        i++;
                        break;
                    case "--api":
                        options.ApiUrl = value ?? throw new ArgumentException("--api needs a value");
                        i++;
                        break;
                    case "--matchmaking-port":
                        options.MatchmakingPort = ushort.Parse(value ?? throw new ArgumentException("--matchmaking-port needs a value"),
                            CultureInfo.InvariantCulture);
                        i++;
                        break;
                    case "--game-port":
                        options.GamePort = ushort.Parse(value ?? throw new ArgumentException("--game-port needs a value"),
                            CultureInfo.InvariantCulture);
                        i++;
                        break;
                    case "--tournament-port":
                        options.TournamentPort = ushort.Parse(value ?? throw new ArgumentException("--tournament-port needs a value"),
                            CultureInfo.InvariantCulture);
                        i++;
                        break;
                    case "--ui-scene":
                        options.UiScene = Enum.Parse<SceneType>(value ?? throw new ArgumentException("--ui-scene needs a value"), true);
                        i++;
                        break;
                    case "--ui-style":
                        options.UiStyle = Enum.Parse<InterfaceStyle>(value ?? throw new ArgumentException("--ui-style needs a value"), true);
                        i++;
                        break;
                }
            }
            return options;
        }
    }
}
