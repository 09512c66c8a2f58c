// Stand-in for the event data of UnityEngine.EventSystems: BaseEventData, PointerEventData and
// RaycastResult.
namespace UnityEngine.EventSystems
{
    /// <summary>Event data of an event system.</summary>
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>What a pointer event carries.</summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>The object that got the press.</summary>
        public GameObject pointerPress { get; set; }

        /// <summary>The object being dragged.</summary>
        public GameObject pointerDrag { get; set; }

        /// <summary>Pointer position in screen pixels.</summary>
        public Vector2 position { get; set; }
    }

    /// <summary>One hit of a raycast into the scene.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
