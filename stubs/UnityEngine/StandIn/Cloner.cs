// Part of the Unity engine stand-in: Object.Instantiate. A copy of the game object, its
// components and children; fields are copied as Unity's serialization copies them, and
// references into the copied hierarchy are pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    /// <summary>Makes the copies of Instantiate.</summary>
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObjectField;
            if (source == null)
            {
                // Objects outside any game object are copied here with MemberwiseClone, so arrays,
                // lists and class-typed fields stay shared with the original. Unity's Instantiate
                // gives the copy its own serialized data.
                var copy = (Object)memberwiseClone.Invoke(original, null);
                copy.instanceId = new Object().instanceId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            World.BeginDefer();
            GameObject result;
            try
            {
                result = CopyTree(source, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                result.name = source.name + "(Clone)";
                var t = result.transformField;
                var st = source.transformField;
                if (parent != null)
                {
                    World.RootRemoved(result);
                    t.parentField = parent;
                    parent.children.Add(t);
                    if (position.HasValue)
                    {
                        t.position = position.Value;
                        t.rotation = rotation.Value;
                    }
                    else if (worldSpace)
                    {
                        t.position = st.position;
                        t.rotation = st.rotation;
                    }
                }
                else if (position.HasValue)
                {
                    t.localPositionField = position.Value;
                    t.localRotationField = rotation.Value;
                }
                else
                {
                    t.localPositionField = st.position;
                    t.localRotationField = st.rotation;
                }
            }
            finally
            {
                World.EndDefer();
            }
            if (original is Component oc) return map.TryGetValue(oc, out var cc) ? cc : null;
            return result;
        }

        /// <summary>Copies the object and its children (structure only; fields come after).</summary>
        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.activeSelfField = source.activeSelfField;
            go.tag = source.tag;
            go.layer = source.layer;
            go.isPlaceholder = source.isPlaceholder;
            map[source] = go;
            var st = source.transformField;
            var t = st is RectTransform ? go.UpgradeToRectTransform() : go.transformField;
            if (st is RectTransform srt)
            {
                var rt = (RectTransform)t;
                rt.sizeDelta = srt.sizeDelta;
                rt.pivot = srt.pivot;
                rt.anchorMin = srt.anchorMin;
                rt.anchorMax = srt.anchorMax;
            }
            t.localPositionField = st.localPositionField;
            t.localRotationField = st.localRotationField;
            t.localScaleField = st.localScaleField;
            map[st] = t;
            if (parent != null)
            {
                World.RootRemoved(go);
                t.parentField = parent;
                parent.children.Add(t);
            }
            foreach (var c in source.components.ToList())
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabledField;
                go.AttachComponent(copy);
                map[c] = copy;
                World.ComponentCopied(copy);
            }
            foreach (var child in st.children.ToList())
                if (!child.destroyed) CopyTree(child.gameObjectField, t, map);
            return go;
        }

        /// <summary>
        /// Copies the fields of a component: those Unity serializes in the project's classes, and
        /// all of the engine's own (of event listeners only the persistent ones, pointed at the
        /// copies; listeners added in code and delegates start empty, as in Unity).
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == Placeholders.EngineAssembly;
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsLiteral) continue;
                    if (IsListenerType(f.FieldType))
                    {
                        if (f.GetValue(from) is UnityEngine.Events.UnityEventBase source && f.GetValue(to) is UnityEngine.Events.UnityEventBase target)
                            foreach (var call in source.persistentCalls)
                                target.persistentCalls.Add(new UnityEngine.Events.UnityEventBase.PersistentCall
                                {
                                    Target = map.TryGetValue(call.Target, out var mapped) ? mapped : call.Target,
                                    Method = call.Method,
                                    Argument = call.Argument
                                });
                        continue;
                    }
                    if (!engine && (f.IsInitOnly || Placeholders.IsNonSerialized(f) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
                    if (!engine && !IsSerializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, engine, 0));
                }
            }
        }

        static bool IsListenerType(Type type)
        {
            if (typeof(Delegate).IsAssignableFrom(type)) return true;
            for (var t = type; t != null; t = t.BaseType)
                if (t.Namespace == "UnityEngine.Events" && t.Name.StartsWith("UnityEvent")) return true;
            return false;
        }

        /// <summary>What Unity can serialize: values, strings, engine objects, [Serializable] classes and arrays/lists of those.</summary>
        static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
            if (type.IsValueType) return true;
            if (type.IsInterface || type.IsAbstract) return false;
            return Placeholders.IsSerializableClass(type) && !typeof(IDictionary).IsAssignableFrom(type);
        }

        /// <summary>Unity's serializer goes no deeper than this into nested classes.</summary>
        const int MaxDepth = 10;

        static object CopyValue(object value, Dictionary<Object, Object> map, bool shallowOther, int depth)
        {
            // Past the depth limit, this stub hands back the original reference, so the copy
            // shares it. Unity's serializer stops at that depth instead, and the deeper fields of
            // its copy are left empty.
            if (depth > MaxDepth) return value;
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                {
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, shallowOther, depth + 1), i);
                    return copy;
                }
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == Placeholders.EngineAssembly)) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map, shallowOther, depth + 1));
                return list;
            }
            if (shallowOther && !type.IsValueType) return value;
            if (!type.IsValueType && !Placeholders.IsSerializableClass(type)) return value;
            // A [Serializable] class or a struct: copied field by field.
            var clone = memberwiseClone.Invoke(value, null);
            // MemberwiseClone has already kept every field of the nested class or struct,
            // including private ones without SerializeField. Unity's copy leaves fields it does
            // not serialize at their defaults. This loop only deep-copies the reference-typed
            // fields.
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsLiteral || f.FieldType.IsPrimitive || f.FieldType.IsEnum) continue;
                    f.SetValue(clone, CopyValue(f.GetValue(value), map, shallowOther, depth + 1));
                }
            return clone;
        }
    }
}
