// Stand-in for UnityEngine.Resources: assets bundled with the game. None are bundled, so a load
// finds nothing.
namespace UnityEngine
{
    /// <summary>Assets loaded by path.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => null;

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    /// <summary>An engine operation; the stand-in's are done at once.</summary>
    public class AsyncOperation : YieldInstruction
    {
    }
}
