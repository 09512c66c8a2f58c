// Stand-in for UnityEngine.UI.Selectable and ColorBlock (the base of the UI controls and their
// state colours). Colour transitions are not drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>The tints of a control in its states.</summary>
    public struct ColorBlock
    {
        public Color normalColor { get; set; }

        public Color highlightedColor { get; set; }

        public Color pressedColor { get; set; }

        public Color disabledColor { get; set; }

        public float colorMultiplier { get; set; }

        public float fadeDuration { get; set; }

        /// <summary>Unity's default tints.</summary>
        internal static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
            pressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f),
            disabledColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 0.5019608f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f,
        };
    }

    /// <summary>Base of the UI controls that can be pressed.</summary>
    public class Selectable : UIBehaviour
    {
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        /// <summary>The control's own interactable flag (see IsInteractable for the group rule).</summary>
        public bool interactable { get; set; } = true;

        /// <summary>
        /// Interactable when its own flag is set and no enabled CanvasGroup on it or above it has
        /// interactable off, as Unity does.
        /// </summary>
        public virtual bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
