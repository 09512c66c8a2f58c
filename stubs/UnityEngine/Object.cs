// Stand-in for UnityEngine.Object: the base of every engine object (game objects, components,
// assets). A destroyed object compares equal to null, as in Unity.
using System;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>Base class of all objects the engine knows.</summary>
    public class Object
    {
        static int nextGameObjectId;
        static int nextOtherId;

        internal int instanceId;
        internal bool destroyed;
        string objectName;

        public Object()
        {
            instanceId = this is GameObject ? ++nextGameObjectId : -(++nextOtherId);
        }

        /// <summary>Restarts the id counters (the host's Reset).</summary>
        internal static void ResetIds()
        {
            nextGameObjectId = 0;
            nextOtherId = 0;
        }

        /// <summary>The name of the object (a component shares its game object's name).</summary>
        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => objectName;

        internal virtual void SetName(string value) => objectName = value;

        public int GetInstanceID() => instanceId;

        public override string ToString() => (IsAlive(this) ? name : "null") + " (" + GetType().Name + ")";

        /// <summary>True when the reference is not null and the object has not been destroyed.</summary>
        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = IsAlive(a), aliveB = IsAlive(b);
            if (!aliveA && !aliveB) return true;
            if (!aliveA || !aliveB) return false;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && !IsAlive(this);
        }

        public override int GetHashCode() => instanceId;

        // ---- Instantiate --------------------------------------------------------------------

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        // ---- Destroy ------------------------------------------------------------------------

        /// <summary>Destroys the object at the end of the current frame (after t seconds when given).</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            World.ScheduleDestroy(obj, t);
        }

        /// <summary>There is one scene in the stand-in, so objects outlive nothing; kept for callers.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (target is GameObject go) go.dontDestroyOnLoad = true;
            else if (target is Component c && IsAlive(c)) c.gameObject.dontDestroyOnLoad = true;
        }

        // ---- Find ---------------------------------------------------------------------------

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>The first live object of the type whose game object is active in the hierarchy.</summary>
        public static Object FindObjectOfType(Type type)
        {
            return World.FindObjects(type, false).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return World.FindObjects(type, false).ToArray();
        }
    }
}
