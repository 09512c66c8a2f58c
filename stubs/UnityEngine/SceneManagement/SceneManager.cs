// Part of the Unity engine stand-in: loading a scene again. The game has one scene, the one the
// start builds; LoadScene builds it anew at the end of the current frame, as Unity does.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static bool reloadPending;

        public static void LoadScene(int sceneBuildIndex)
        {
            reloadPending = true;
        }
    }
}
