// Stand-in for UnityEngine.GUI (the immediate-mode debug GUI drawn in OnGUI). Nothing is drawn:
// each frame's OnGUI pass records the labels and buttons it draws, which the typed `show` lists;
// a typed `click` on a button's text makes that button answer true once, in the next pass.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Immediate-mode GUI.</summary>
    public static class GUI
    {
        /// <summary>What the last OnGUI pass drew, in order: ("label" or "button", text).</summary>
        internal static List<(string Kind, string Text)> drawn = new List<(string, string)>();

        private static List<(string Kind, string Text)> drawing = new List<(string, string)>();

        /// <summary>The text of the button clicked for the next pass; null when none.</summary>
        internal static string clicked;

        public static void Label(Rect position, string text)
        {
            drawing.Add(("label", text));
        }

        /// <summary>True once when this is the clicked button.</summary>
        public static bool Button(Rect position, string text)
        {
            drawing.Add(("button", text));
            if (clicked != text)
            {
                return false;
            }
            clicked = null;
            return true;
        }

        /// <summary>A pass begins: what it draws replaces the last pass's.</summary>
        internal static void BeginPass()
        {
            drawing = new List<(string, string)>();
        }

        /// <summary>The pass ended: a click that no button drawn in it took is gone.</summary>
        internal static void EndPass()
        {
            drawn = drawing;
            clicked = null;
        }
    }
}
