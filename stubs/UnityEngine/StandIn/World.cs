// Part of the Unity engine stand-in: the scene's registry of game objects and components, the
// deferred waking of a scene build, activation and destruction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    /// <summary>The objects of the scene and what happens when they come and go.</summary>
    internal static class World
    {
        /// <summary>Every live game object, in creation order.</summary>
        internal static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>The root game objects, in sibling order.</summary>
        static readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>Every live component, in creation order (the Update order).</summary>
        internal static readonly List<Component> components = new List<Component>();
        /// <summary>Components made while waking is deferred; woken when the outermost deferral ends.</summary>
        static readonly List<Component> pending = new List<Component>();
        static int deferDepth;
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();

        /// <summary>Forgets every object (the host's Reset).</summary>
        internal static void Clear()
        {
            foreach (var go in objects) go.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear();
            roots.Clear();
            components.Clear();
            pending.Clear();
            deferDepth = 0;
            destroyQueue.Clear();
        }

        internal static void RegisterGameObject(GameObject go)
        {
            objects.Add(go);
            roots.Add(go);
        }

        internal static void RootRemoved(GameObject go) => roots.Remove(go);

        internal static void RootAdded(GameObject go)
        {
            if (!go.destroyed && !roots.Contains(go)) roots.Add(go);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (!roots.Remove(go)) return;
            if (index < 0) index = 0;
            if (index > roots.Count) index = roots.Count;
            roots.Insert(index, go);
        }

        internal static List<GameObject> Roots() => roots.ToList();

        /// <summary>Game objects breadth first from the roots (only those active in the hierarchy when asked).</summary>
        internal static IEnumerable<GameObject> BreadthFirst(bool activeOnly)
        {
            var queue = new Queue<GameObject>(roots.Where(r => !activeOnly || r.activeInHierarchy));
            while (queue.Count > 0)
            {
                var go = queue.Dequeue();
                if (go.destroyed) continue;
                yield return go;
                foreach (var child in go.transformField.children.ToList())
                    if (!activeOnly || child.gameObject.activeInHierarchy) queue.Enqueue(child.gameObject);
            }
        }

        /// <summary>Live objects of the type (components in creation order, or game objects).</summary>
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                return objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy)).Cast<Object>().ToList();
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)
                                         && (includeInactive || c.gameObjectField.activeInHierarchy)).Cast<Object>().ToList();
        }

        // ---- waking ------------------------------------------------------------------------

        internal static void BeginDefer() => deferDepth++;

        /// <summary>
        /// Ends a deferral. When it was the outermost one, the scene references of every component
        /// made meanwhile are filled (placeholders made then are filled too), then the components
        /// whose objects are active wake (Awake, OnEnable) in creation order.
        /// </summary>
        internal static void EndDefer()
        {
            if (deferDepth > 1) { deferDepth--; return; }
            try
            {
                for (int i = 0; i < pending.Count; i++)
                {
                    var c = pending[i];
                    if (c.destroyed || !c.gameObjectField.activeInHierarchy) continue;
                    try
                    {
                        Placeholders.Fill(c);
                    }
                    catch (Exception e)
                    {
                        LifeCycle.LogException(e);
                    }
                }
            }
            finally
            {
                deferDepth = 0;
            }
            var batch = pending.ToList();
            pending.Clear();
            foreach (var c in batch)
                if (!c.destroyed && !c.awoken && c.gameObjectField.activeInHierarchy) LifeCycle.Wake(c);
        }

        /// <summary>A component was added: it wakes now if its object is active, or later.</summary>
        internal static void ComponentAdded(Component c)
        {
            components.Add(c);
            if (deferDepth > 0) pending.Add(c);
            else if (c.gameObjectField.activeInHierarchy) LifeCycle.Wake(c);
        }

        /// <summary>Registers a copied component (Instantiate) to wake when the copying ends.</summary>
        internal static void ComponentCopied(Component c)
        {
            components.Add(c);
            pending.Add(c);
        }

        static IEnumerable<GameObject> Subtree(GameObject go, bool activeOnly)
        {
            yield return go;
            foreach (var child in go.transformField.children.ToList())
            {
                if (activeOnly && !child.gameObject.activeSelfField) continue;
                foreach (var g in Subtree(child.gameObject, activeOnly)) yield return g;
            }
        }

        /// <summary>The object became active in the hierarchy: wake or enable what it and its children carry.</summary>
        internal static void Activated(GameObject go)
        {
            foreach (var g in Subtree(go, true).ToList())
            {
                foreach (var c in g.components.ToList())
                {
                    if (c.destroyed || !g.activeInHierarchy) continue;
                    if (!c.awoken)
                    {
                        if (deferDepth > 0) { if (!pending.Contains(c)) pending.Add(c); }
                        else LifeCycle.Wake(c);
                    }
                    else if (c is Behaviour b && b.enabledField && !b.enabledCalled) LifeCycle.Enable(b);
                }
            }
        }

        /// <summary>The object stopped being active in the hierarchy: disable its parts and stop their coroutines.</summary>
        internal static void Deactivated(GameObject go)
        {
            foreach (var g in Subtree(go, true).ToList())
            {
                foreach (var c in g.components.ToList())
                {
                    if (c.destroyed) continue;
                    if (c is Behaviour b && b.enabledCalled) LifeCycle.Disable(b);
                    if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                }
            }
        }

        // ---- destroying --------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (destroyQueue.Any(e => ReferenceEquals(e.Key, obj))) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        /// <summary>Destroys what is due (called at the end of each frame).</summary>
        internal static void ApplyDestroys()
        {
            var due = destroyQueue.Where(e => e.Value <= Time.time + 1e-4f).ToList();
            foreach (var e in due)
            {
                destroyQueue.Remove(e);
                if (Object.IsAlive(e.Key)) DestroyNow(e.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t) DestroyGameObject(t.gameObjectField);
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go == null || go.destroyed) return;
            if (go.activeInHierarchy) Deactivated(go);
            var all = Subtree(go, false).ToList();
            foreach (var g in all)
                foreach (var c in g.components.ToList())
                    if (!c.destroyed && c.awoken && c is MonoBehaviour mb) LifeCycle.Call(mb, "OnDestroy");
            var parent = go.transformField.parentField;
            if (parent != null) parent.children.Remove(go.transformField);
            roots.Remove(go);
            foreach (var g in all)
            {
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                    components.Remove(c);
                    if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                }
                g.destroyed = true;
                objects.Remove(g);
                roots.Remove(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            var go = c.gameObjectField;
            if (c is Behaviour b && b.enabledCalled) LifeCycle.Disable(b);
            if (c.awoken && c is MonoBehaviour mb) LifeCycle.Call(mb, "OnDestroy");
            c.destroyed = true;
            components.Remove(c);
            go?.components.Remove(c);
            if (c is MonoBehaviour m) Coroutines.StopAll(m);
        }
    }
}
