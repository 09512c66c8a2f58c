// Stand-in for UnityEngine.UI.ScrollRect (a scrolled view). There is no layout, so the scroll
// position is kept as it is set rather than computed from the content's bounds.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A scrolled view with a normalized scroll position (0 = left/bottom, 1 = right/top).</summary>
    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition { get; set; }

        public float verticalNormalizedPosition { get; set; }
    }
}
