using UnityEngine.EventSystems;

namespace Assets._DDNetSharedScripts.UI.EmptyEventHandlers
{
    /// <summary>
    /// A target that is told when an object carried by the project's own drag handlers comes over
    /// it. The drag handlers look these up themselves under the pointer (EventSystem.RaycastAll),
    /// so the event system does not send to them on its own.
    /// </summary>
    public interface IEmptyPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}
