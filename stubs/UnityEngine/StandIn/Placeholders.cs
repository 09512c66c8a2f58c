// Part of the Unity engine stand-in: the scene and prefabs are not written, so when a script
// wakes, each null scene reference it would have had set in the inspector is given what the
// scene would have held: the live instance of that type, or a blank placeholder object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    /// <summary>Fills the scene references of scripts.</summary>
    internal static class Placeholders
    {
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The fields Unity would serialize (public or [SerializeField], not static, readonly or
        /// [NonSerialized]) declared in the class chain; with outsideEngineOnly, those the project
        /// (or a plug-in) declares.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type, bool outsideEngineOnly)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                if (outsideEngineOnly && t.Assembly == EngineAssembly) continue;
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsLiteral || Placeholders.IsNonSerialized(f)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

#pragma warning disable SYSLIB0050
        /// <summary>[NonSerialized] on the field.</summary>
        internal static bool IsNonSerialized(FieldInfo f) => f.IsNotSerialized;

        /// <summary>[Serializable] on the class.</summary>
        internal static bool IsSerializableClass(Type t) => t.IsSerializable;
#pragma warning restore SYSLIB0050

        /// <summary>Gives each null engine-object field of the script what the scene would have held.</summary>
        internal static void Fill(Component c)
        {
            if (c.filled || c.destroyed || !(c is MonoBehaviour)) return;
            c.filled = true;
            foreach (var f in SerializedFields(c.GetType(), true).ToList())
            {
                if (f.IsDefined(typeof(HideInInspector), true)) continue;
                var type = f.FieldType;
                if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) continue;
                if (f.GetValue(c) != null) continue;
                var value = ValueFor(c, f.Name, type);
                if (value != null) f.SetValue(c, value);
            }
        }

        static bool IsSceneSingleton(Type type) => type == typeof(Camera) || type == typeof(EventSystems.EventSystem);

        static Object ValueFor(Component owner, string fieldName, Type type)
        {
            if (type == typeof(GameObject)) return MakePlaceholder(owner, fieldName);
            if (type == typeof(Transform)) return MakePlaceholder(owner, fieldName).transform;
            if (type == typeof(RectTransform)) return MakePlaceholder(owner, fieldName).UpgradeToRectTransform();
            // The engine's own parts (texts, buttons, images ...) are one per use, so each field gets
            // its own; a script's class, the camera and the event system are taken from the scene.
            bool engineType = type.Assembly == EngineAssembly;
            if (!engineType || IsSceneSingleton(type))
            {
                var live = World.components.FirstOrDefault(x => !x.destroyed && x != (object)owner && type.IsInstanceOfType(x));
                if (live != null) return live;
            }
            if (!GameObject.CanAdd(type)) return null;
            var go = MakePlaceholder(owner, fieldName);
            return go.AddComponent(type);
        }

        /// <summary>A blank active object named after the field, under the script's object.</summary>
        internal static GameObject MakePlaceholder(Component owner, string fieldName)
        {
            var go = new GameObject(fieldName);
            go.isPlaceholder = true;
            go.transform.SetParent(owner.transform, false);
            return go;
        }
    }
}
