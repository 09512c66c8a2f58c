// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0> (Unity's events). The
// persistent listeners a scene wires up are not modelled; only listeners added in code are.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>The listener list the UnityEvent classes share.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        internal void Add(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        /// <summary>Removes all listeners added in code.</summary>
        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>
        /// The listeners at the start of an Invoke: listeners added or removed during the call
        /// take effect from the next Invoke, as in Unity.
        /// </summary>
        internal Delegate[] Snapshot() => listeners.ToArray();
    }

    /// <summary>An event with no arguments; listeners run in the order they were added.</summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void Invoke()
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    /// <summary>An event with 1 argument; listeners run in the order they were added.</summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
