// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0..T3> (Unity's events). The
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

        /// <summary>Removes every registration of the callback, as Unity does.</summary>
        internal void Remove(Delegate call)
        {
            listeners.RemoveAll(l => l.Equals(call));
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

        public void RemoveListener(UnityAction call) => Remove(call);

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

        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    /// <summary>An event with 2 arguments; listeners run in the order they were added.</summary>
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);

        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }

    /// <summary>An event with 3 arguments; listeners run in the order they were added.</summary>
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);

        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
            }
        }
    }

    /// <summary>An event with 4 arguments; listeners run in the order they were added.</summary>
    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => Add(call);

        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0, T1, T2, T3>)call)(arg0, arg1, arg2, arg3);
            }
        }
    }
}
