// Stand-in for UnityEngine.Camera: an orthographic camera looking down the z axis; screen and
// world points map linearly through its position and orthographic size.
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>A camera of the scene.</summary>
    public class Camera : Behaviour
    {
        /// <summary>The first live, active and enabled camera.</summary>
        public static Camera main =>
            World.components.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.isActiveAndEnabled);

        public float orthographicSize { get; set; } = 5f;

        public bool orthographic { get; set; } = true;

        public int pixelWidth => Screen.width;

        public int pixelHeight => Screen.height;

        float UnitsPerPixel => orthographicSize * 2f / pixelHeight;

        /// <summary>Screen pixels to world units; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(p.x + (position.x - pixelWidth / 2f) * UnitsPerPixel,
                               p.y + (position.y - pixelHeight / 2f) * UnitsPerPixel,
                               p.z + position.z);
        }

        /// <summary>World units to screen pixels; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3((position.x - p.x) / UnitsPerPixel + pixelWidth / 2f,
                               (position.y - p.y) / UnitsPerPixel + pixelHeight / 2f,
                               position.z - p.z);
        }
    }
}
