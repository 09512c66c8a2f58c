// Stand-in for UnityEngine.Animator (the animation state machine). Nothing is animated: the
// parameters the code sets are kept, so they can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keeps the parameters of an animation controller.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        public void SetTrigger(string name) => triggers.Add(name);

        public void ResetTrigger(string name) => triggers.Remove(name);

        public void SetInteger(string name, int value) => ints[name] = value;

        public void SetFloat(string name, float value) => floats[name] = value;

        /// <summary>The state last asked for by Play (no state machine runs).</summary>
        internal string PlayedState { get; private set; }

        public void Play(string stateName) => PlayedState = stateName;
    }
}
