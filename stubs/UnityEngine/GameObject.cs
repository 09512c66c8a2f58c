// Stand-in for UnityEngine.GameObject: an object of the scene with a transform and components.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>An object of the scene: a transform, a list of components, an active flag.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformField;
        internal bool activeSelfField = true;
        internal bool dontDestroyOnLoad;
        /// <summary>
        /// Set on blank objects made for scene references (and their copies): GetComponent adds a
        /// missing concrete component, as the prefab would have carried it.
        /// </summary>
        internal bool isPlaceholder;
        string tagField = "Untagged";

        public GameObject(string name)
        {
            SetName(name);
            transformField = new Transform();
            transformField.gameObjectField = this;
            components.Add(transformField);
            World.RegisterGameObject(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => transformField;

        public GameObject gameObject => this;

        public string tag
        {
            get => tagField;
            set => tagField = value ?? "Untagged";
        }

        /// <summary>
        /// Any int is stored; Unity accepts only layers 0 to 31 and reports an error for others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => activeSelfField;

        /// <summary>Active itself and all its parents.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfField) return false;
                var p = transformField.parentField;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfField == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            bool isActive = activeInHierarchy;
            if (wasActive && !isActive) World.Deactivated(this);
            else if (!wasActive && isActive) World.Activated(this);
        }

        // ---- components --------------------------------------------------------------------

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (destroyed) return null;
            if (componentType == typeof(Transform)) return transformField;
            if (componentType == typeof(RectTransform)) return UpgradeToRectTransform();
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType.IsInterface)
            {
                Application.RaiseLog("AddComponent: cannot add " + componentType.Name + " to " + name, "", LogType.Error);
                return null;
            }
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
            {
                LifeCycle.LogException(e.InnerException);
                return null;
            }
            c.gameObjectField = this;
            components.Add(c);
            World.ComponentAdded(c);
            return c;
        }

        /// <summary>Adds an already made component (Instantiate); it is woken by the caller.</summary>
        internal void AttachComponent(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
        }

        /// <summary>Replaces the plain transform by a RectTransform with the same place, parent and children.</summary>
        internal RectTransform UpgradeToRectTransform()
        {
            if (transformField is RectTransform rt) return rt;
            var old = transformField;
            rt = new RectTransform();
            rt.gameObjectField = this;
            rt.TakeOver(old);
            components[components.IndexOf(old)] = rt;
            transformField = rt;
            old.destroyed = true;
            return rt;
        }

        static bool Matches(Component c, Type type) => Object.IsAlive(c) && type.IsInstanceOfType(c);

        internal Component FindComponent(Type type)
        {
            foreach (var c in components)
                if (Matches(c, type)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            if (destroyed) return null;
            // Asking for a RectTransform swaps the plain transform for one and returns it; Unity's
            // GetComponent instead gives null on an object whose transform is not a RectTransform.
            if (type == typeof(RectTransform)) return UpgradeToRectTransform();
            var found = FindComponent(type);
            // On a placeholder object, a missing concrete component is added and returned, so for
            // an addable type this lookup does not give null there; Unity's GetComponent never
            // adds a component.
            if (found == null && isPlaceholder && CanAdd(type)) found = AddComponent(type);
            return found;
        }

        internal static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
                && !type.ContainsGenericParameters
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            if (destroyed) return new Component[0];
            return components.Where(c => Matches(c, type)).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        /// <summary>Depth first, this object first; inactive objects only when asked.</summary>
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (destroyed) return null;
            var found = FindInChildren(this, type, includeInactive);
            // As in GetComponent, when the depth-first search finds nothing, a placeholder gets
            // the missing component added to itself, not to a child; Unity never adds one here.
            if (found == null && isPlaceholder && CanAdd(type)) found = AddComponent(type);
            return found;
        }

        static Component FindInChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return null;
            var c = go.FindComponent(type);
            if (c != null) return c;
            foreach (var child in go.transformField.children.ToList())
            {
                var r = FindInChildren(child.gameObject, type, includeInactive);
                if (r != null) return r;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren(typeof(T), false).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            if (!destroyed) CollectInChildren(this, type, includeInactive, list);
            return list.ToArray();
        }

        static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.Where(c => Matches(c, type)));
            foreach (var child in go.transformField.children.ToList())
                CollectInChildren(child.gameObject, type, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        /// <summary>This object first, then up the parent chain.</summary>
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            if (destroyed) return null;
            for (var t = transformField; t != null; t = t.parentField)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.FindComponent(type);
                if (c != null) return c;
            }
            return null;
        }
    }
}
