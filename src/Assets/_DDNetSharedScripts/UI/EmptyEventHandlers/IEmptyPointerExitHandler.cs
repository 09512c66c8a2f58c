using UnityEngine.EventSystems;

namespace Assets._DDNetSharedScripts.UI.EmptyEventHandlers
{
    /// <summary>
    /// A target that is told when an object carried by the project's own drag handlers leaves it.
    /// The drag handlers look these up themselves under the pointer (EventSystem.RaycastAll), so
    /// the event system does not send to them on its own.
    /// </summary>
    public interface IEmptyPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
