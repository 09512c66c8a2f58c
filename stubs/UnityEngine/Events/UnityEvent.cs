// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0> (Unity's events): the listeners
// added in code, and the persistent listeners a scene wires up (a target object's method with its
// one optional literal argument, or, on UnityEvent<T0>, a method taking the event's value), which
// run first and go with the object when it is copied.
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
        }

        /// <summary>The type of the value the event passes to a dynamic listener; null for none.</summary>
        internal virtual Type DynamicType => null;

        internal readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>
        /// Wires the event to a public method of a scene object, as the scene's inspector does,
        /// with the method's one optional literal argument; without one, a method taking the
        /// event's value is wired as a dynamic listener when there is no method without parameters.
        /// </summary>
        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            var info = target.GetType().GetMethod(method, argument == null ? Type.EmptyTypes : new[] { argument.GetType() });
            if (info == null && argument == null && DynamicType != null)
            {
                info = target.GetType().GetMethod(method, new[] { DynamicType });
            }
            if (info == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no public method " + method);
            }
            persistentCalls.Add(new PersistentCall { Target = target, Method = info, Argument = argument });
        }

        /// <summary>
        /// Runs the persistent listeners whose targets still live; one taking a parameter but wired
        /// without a literal (dynamic) gets value.
        /// </summary>
        internal void InvokePersistent(object value = null)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.Target == null)
                {
                    continue;
                }
                try
                {
                    call.Method.Invoke(call.Target, call.Argument != null ? new[] { call.Argument }
                        : call.Method.GetParameters().Length == 0 ? null : new[] { value });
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
        internal override Type DynamicType => typeof(T0);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
        }
    }
}
