using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Starts the client as the player would: registers the scene builders, loads the first scene
    /// and runs the frame loop (paced to the wall clock) until Application.Quit or --seconds.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Options options = Options.Parse(args);
            Scenes.RegisterAll(options);
            if (!Host.IsSceneRegistered(options.Scene))
            {
                Console.Error.WriteLine($"Scene '{options.Scene}' is not in this build.");
                return 2;
            }
            Host.PaceToWallClock = true;
            Host.LoadScene(options.Scene);
            Host.RunUntilQuit(options.Seconds);
            return Host.ExitCode;
        }
    }
}
