// Stand-in for UnityEngine.Application: paths, platform, quitting, opening URLs and the log
// event. Log lines go to standard error.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>The running application.</summary>
    public static class Application
    {
        static string dataFolder;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised for every Debug.Log* line.</summary>
        public static event LogCallback logMessageReceived;

        /// <summary>The data folder set by the host (default: ABV_DATA, else ./abv-data).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null) SetDataFolder(null);
                return dataFolder;
            }
        }

        /// <summary>Points persistentDataPath and PlayerPrefs at the folder (created if missing).</summary>
        internal static void SetDataFolder(string folder)
        {
            if (string.IsNullOrEmpty(folder)) folder = Environment.GetEnvironmentVariable("ABV_DATA");
            if (string.IsNullOrEmpty(folder)) folder = Path.Combine(Directory.GetCurrentDirectory(), "abv-data");
            dataFolder = Path.GetFullPath(folder);
            Directory.CreateDirectory(dataFolder);
        }

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>The loopback network counts as a local network.</summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Set by Quit; the host ends its loop after the current command.</summary>
        internal static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }

        /// <summary>No browser here: the URL is written to standard error.</summary>
        public static void OpenURL(string url)
        {
            Console.Error.WriteLine("[OpenURL] " + url);
        }

        /// <summary>Writes a log line to standard error and raises the log events (used by Debug).</summary>
        internal static void RaiseLog(string message, string stackTrace, LogType type)
        {
            string label;
            switch (type)
            {
                case LogType.Log: label = "[Log] "; break;
                case LogType.Warning: label = "[Warning] "; break;
                case LogType.Exception: label = "[Exception] "; break;
                default: label = "[Error] "; break;
            }
            var err = Console.Error;
            lock (err)
            {
                err.WriteLine(label + message);
                if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) err.WriteLine(stackTrace);
            }
            try
            {
                logMessageReceived?.Invoke(message, stackTrace ?? "", type);
            }
            catch (Exception e)
            {
                err.WriteLine("[Exception] in a log handler: " + e.Message);
            }
        }

        /// <summary>
        /// Forgets the quit request (the host's Reset). Log handlers stay: they are registered by
        /// static constructors, which run once a process.
        /// </summary>
        internal static void Reset()
        {
            quitRequested = false;
        }
    }

    /// <summary>The platform the application runs on.</summary>
    public enum RuntimePlatform
    {
        LinuxPlayer = 13
    }

    /// <summary>How the network can be reached.</summary>
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }
}
