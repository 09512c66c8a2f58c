// Stand-in for UnityEngine.Resources: assets bundled with the game. None are bundled; the start
// (or a test) may register some by path.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Assets loaded by path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        /// <summary>Makes an asset loadable under the path.</summary>
        public static void Register(string path, Object asset) => registry[path] = asset;

        public static T Load<T>(string path) where T : Object =>
            path != null && registry.TryGetValue(path, out var o) ? o as T : null;

        public static Object Load(string path) => Load<Object>(path);

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        internal static void Clear() => registry.Clear();
    }

    /// <summary>An engine operation; the stand-in's are done at once.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
    }
}
