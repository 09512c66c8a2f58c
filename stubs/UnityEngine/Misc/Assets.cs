// Stand-in for UnityEngine.Sprite, Font, Material and AudioClip (asset objects). They hold only
// what the code reads; nothing is rendered or played.
namespace UnityEngine
{
    /// <summary>A 2D image cut from a texture.</summary>
    public sealed class Sprite : Object
    {
    }

    /// <summary>A font asset.</summary>
    public sealed class Font : Object
    {
    }

    /// <summary>A material asset.</summary>
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>A sound asset.</summary>
    public sealed class AudioClip : Object
    {
        /// <summary>Length in seconds (0: the stand-in holds no samples).</summary>
        public float length => 0f;
    }
}
