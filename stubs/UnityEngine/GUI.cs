// Stand-in for UnityEngine.GUI (the immediate-mode debug GUI drawn in OnGUI). Nothing draws
// here: OnGUI is not called, labels show nothing and buttons are never pressed.
namespace UnityEngine
{
    /// <summary>Immediate-mode GUI.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text)
        {
        }

        public static bool Button(Rect position, string text) => false;
    }
}
