// Stand-in for UnityEngine.Canvas, RenderMode and CanvasGroup (the UI root and its group
// settings). Nothing is drawn; the settings are kept for the code and the pointer stand-in.
namespace UnityEngine
{
    /// <summary>How a canvas is placed on the screen.</summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
    }

    /// <summary>The root of a UI tree.</summary>
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        /// <summary>The distance of a ScreenSpaceCamera canvas from its camera (Unity's default 100).</summary>
        public float planeDistance { get; set; } = 100f;
    }

    /// <summary>Alpha, interaction and raycast settings for a UI object and its children.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;

        /// <summary>Opacity, clamped to [0, 1] as Unity does.</summary>
        public float alpha
        {
            get => alphaValue;
            set => alphaValue = Mathf.Clamp01(value);
        }

        /// <summary>False makes the Selectables below (Button, Toggle, ...) not interactable.</summary>
        public bool interactable { get; set; } = true;

        /// <summary>False lets the pointer pass through this object and its children.</summary>
        public bool blocksRaycasts { get; set; } = true;
    }
}
