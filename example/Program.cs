using System;
using UnityEngine.StandIn;

namespace Example
{
    /// <summary>
    /// Starts the game: loads the scene and runs the frame loop on the commands typed on standard
    /// input until `quit`.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var dataFolder = Environment.GetEnvironmentVariable("ABV_DATA") ?? "abv-data";
            Scene.ServerUrl = Environment.GetEnvironmentVariable("ABV_SERVER");
            Scene.ShowDebugGui = Environment.GetEnvironmentVariable("ABV_DEBUG_GUI") == "1" || Array.IndexOf(args, "--debug-gui") >= 0;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data")
                {
                    dataFolder = args[i + 1];
                }
                if (args[i] == "--server")
                {
                    Scene.ServerUrl = args[i + 1];
                }
            }
            Host.Reset(dataFolder);
            Host.LoadScene(Scene.Build);
            Host.Run(Console.In, Console.Out);
        }
    }
}
