// Stand-in for UnityEngine.EventSystems.EventSystem: the scene's event system. The object under
// the pointer is set by the host's typed commands (click, drag); RaycastAll reports it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>Dispatches input to the scene's objects.</summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem currentField;

        /// <summary>The object the pointer is over (set by the host).</summary>
        internal static GameObject pointerOver;

        /// <summary>The live event system of the scene.</summary>
        public static EventSystem current
        {
            get
            {
                if (currentField != null && currentField.isActiveAndEnabled) return currentField;
                currentField = StandIn.World.components.OfType<EventSystem>().FirstOrDefault(e => !e.destroyed && e.isActiveAndEnabled);
                return currentField;
            }
            set => currentField = value;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (currentField == null) currentField = this;
        }

        /// <summary>
        /// The object under the pointer first (if it is active), then those of its parents that
        /// draw something (carry a Graphic), as the UI raycaster would hit them.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var over = pointerOver;
            if (over == null || !over.activeInHierarchy) return;
            raycastResults.Add(new RaycastResult { gameObject = over });
            for (var t = over.transform.parent; t != null; t = t.parent)
                if (DrawsSomething(t.gameObject)) raycastResults.Add(new RaycastResult { gameObject = t.gameObject });
        }

        static bool DrawsSomething(GameObject go)
        {
            foreach (var c in go.components)
                for (var t = c.GetType(); t != null; t = t.BaseType)
                    if (t.FullName == "UnityEngine.UI.Graphic") return !c.destroyed && ((Behaviour)c).isActiveAndEnabled;
            return false;
        }
    }
}
