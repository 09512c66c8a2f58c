// Stand-in for UnityEngine.Input: the pointer position and keys, set by the
// host's typed commands (click, drag, key).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Pointer and keyboard state of the current frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        /// <summary>Pointer position in screen pixels.</summary>
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>The key goes down (down during the next frame).</summary>
        internal static void Press(KeyCode key)
        {
            down.Add(key);
        }

        /// <summary>The key comes up (up during the next frame).</summary>
        internal static void Release(KeyCode key)
        {
            up.Add(key);
        }

        /// <summary>Down and up last one frame.</summary>
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Reset()
        {
            down.Clear();
            up.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
