// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0> (Unity's events): the listeners
// added in code, and the persistent listeners a scene wires up (a target object's method with its
// one optional literal argument, or with the event's own argument), which run first and go with the
// object when it is copied.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    /// <summary>The listener list the UnityEvent classes share.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        /// <summary>A persistent listener: what the scene wired up.</summary>
        internal class PersistentCall
        {
            public Object Target;
            public MethodInfo Method;
            public object Argument;
            public bool Dynamic;
        }

        internal readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>
        /// Wires the event to a public method of a scene object, as the scene's inspector does,
        /// with the method's one optional literal argument; without one, a method that takes the
        /// event's own argument (a dynamic listener) when it has no parameterless one.
        /// </summary>
        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            var info = target.GetType().GetMethod(method, argument == null ? Type.EmptyTypes : new[] { argument.GetType() });
            var dynamic = info == null && argument == null && EventArgument != null;
            if (dynamic)
            {
                info = target.GetType().GetMethod(method, new[] { EventArgument });
            }
            if (info == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no public method " + method);
            }
            persistentCalls.Add(new PersistentCall { Target = target, Method = info, Argument = argument, Dynamic = dynamic });
        }

        /// <summary>The type of the event's own argument; null for an event without one.</summary>
        internal virtual Type EventArgument => null;

        /// <summary>Runs the persistent listeners whose targets still live (dynamic ones get the event's argument).</summary>
        internal void InvokePersistent(object eventArgument = null)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.Target == null)
                {
                    continue;
                }
                try
                {
                    call.Method.Invoke(call.Target, call.Dynamic ? new[] { eventArgument }
                                                    : call.Argument == null ? null : new[] { call.Argument });
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        internal void Add(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        /// <summary>Removes all listeners added in code (the persistent ones stay, as in Unity).</summary>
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
            InvokePersistent();
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    /// <summary>An event with 1 argument; it runs the persistent listeners the scene wired up.</summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        internal override Type EventArgument => typeof(T0);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
        }
    }
}
