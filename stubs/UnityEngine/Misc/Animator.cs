// Stand-in for UnityEngine.Animator (the animation state machine). Nothing is animated, so the
// parameters the code sets change nothing.
namespace UnityEngine
{
    /// <summary>An animation controller's parameters.</summary>
    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value)
        {
        }
    }
}
