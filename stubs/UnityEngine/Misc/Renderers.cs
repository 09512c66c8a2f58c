// Stand-in for UnityEngine.Renderer, SpriteRenderer and MeshRenderer (parts that draw an
// object). Nothing is drawn; the settings are kept for the code.
namespace UnityEngine
{
    /// <summary>Base of the parts that draw an object.</summary>
    public class Renderer : Component
    {
        /// <summary>Whether the object is drawn (Renderer has its own flag; it is not a Behaviour).</summary>
        public bool enabled { get; set; } = true;

        public Material material { get; set; }

        public int sortingOrder { get; set; }
    }

    /// <summary>Draws a sprite.</summary>
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    /// <summary>Draws a mesh.</summary>
    public sealed class MeshRenderer : Renderer
    {
    }
}
