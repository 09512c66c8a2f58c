// Stand-in for UnityEngine.Rect (Unity's 2D rectangle value type).
namespace UnityEngine
{
    /// <summary>A rectangle given by its position (x, y) and its size.</summary>
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
