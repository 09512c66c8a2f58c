// Stand-in for UnityEngine.UI.Image and RawImage (UI pictures). Nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>Shows a sprite.</summary>
    public class Image : MaskableGraphic
    {
    }

    /// <summary>Shows a texture.</summary>
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
