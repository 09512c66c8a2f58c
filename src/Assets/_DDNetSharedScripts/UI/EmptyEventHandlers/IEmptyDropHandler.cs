using UnityEngine.EventSystems;

namespace Assets._DDNetSharedScripts.UI.EmptyEventHandlers
{
    /// <summary>
    /// A target that receives the drop of the object the project's own drag handlers carry. The
    /// drag handlers look these up themselves under the pointer (EventSystem.RaycastAll), so the
    /// event system does not send to them on its own.
    /// </summary>
    public interface IEmptyDropHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}
