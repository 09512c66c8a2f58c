using System;
using System.IO;
using UnityEngine.StandIn;

namespace ABV.Tests
{
    /// <summary>
    /// Starts the start's scene in a fresh data folder, as `dotnet run --project example` does.
    /// </summary>
    public static class SceneFixture
    {
        public static string Start(string dataFolder = null)
        {
            dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "abv-tests-" + Guid.NewGuid().ToString("N"));
            Host.Reset(dataFolder);
            Host.LoadScene(Example.Scene.Build);
            return dataFolder;
        }
    }
}
