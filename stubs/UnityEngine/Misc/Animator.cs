// Stand-in for UnityEngine.Animator (the animation state machine). Nothing is animated: the
// parameters the code sets are kept, so they can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keeps the parameters of an animation controller.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        /// <summary>The value last set, false for a parameter never set.</summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }
}
