using System;
using System.Globalization;

namespace Example
{
    /// <summary>
    /// The host's command line: --scene &lt;index|name&gt;, --seconds &lt;n&gt; (simulated-time limit),
    /// server addresses as options or environment variables, all defaulting to 127.0.0.1.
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
                }
            }
            return options;
        }
    }
}
