// Stand-in for UnityEngine.Events.UnityAction (the callback delegates of UnityEvent).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
