// Part of the Unity engine stand-in: Unity's magic methods (Awake, OnEnable, Start, Update,
// LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit, ...) found by reflection on the class
// chain and called as Unity calls them; exceptions they throw are logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    /// <summary>Calls the life-cycle methods of scripts.</summary>
    internal static class LifeCycle
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The parameterless method of that name, public or private, declared anywhere in the chain.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                cache[(type, name)] = m;
                return m;
            }
        }

        /// <summary>Calls the magic method if the script has one; an exception is logged. Returns its result.</summary>
        internal static object Call(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return null;
            return Invoke(mb, m, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                LogException(e.InnerException);
                return null;
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            Application.RaiseLog(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        /// <summary>Fills the scene references, then Awake and (when enabled) OnEnable.</summary>
        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            if (!(c is MonoBehaviour mb)) return;
            Placeholders.Fill(mb);
            if (c.destroyed) return;
            Call(mb, "Awake");
            if (!c.destroyed && mb.enabledField && !mb.enabledCalled && mb.gameObjectField.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(Behaviour b)
        {
            b.enabledCalled = true;
            if (b is MonoBehaviour mb) Call(mb, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            b.enabledCalled = false;
            if (b is MonoBehaviour mb) Call(mb, "OnDisable");
        }

        /// <summary>enabled was set on a behaviour.</summary>
        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.gameObjectField == null || !b.gameObjectField.activeInHierarchy) return;
            if (b.enabledField && !b.enabledCalled) Enable(b);
            else if (!b.enabledField && b.enabledCalled) Disable(b);
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabledField && mb.gameObjectField.activeInHierarchy;

        /// <summary>One frame of the loop: Start, Update, coroutines, LateUpdate, OnGUI, destroys.</summary>
        internal static void Frame()
        {
            Time.Advance();
            var scripts = World.components.OfType<MonoBehaviour>().ToList();
            foreach (var mb in scripts)
            {
                if (!Runs(mb) || mb.started) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine && Runs(mb)) mb.StartCoroutine(routine);
            }
            foreach (var mb in scripts)
                if (mb.started && Runs(mb)) Call(mb, "Update");
            Coroutines.Step();
            foreach (var mb in scripts)
                if (mb.started && Runs(mb)) Call(mb, "LateUpdate");
            GUI.BeginPass();
            foreach (var mb in scripts)
                if (mb.started && Runs(mb)) Call(mb, "OnGUI");
            GUI.EndPass();
            World.ApplyDestroys();
            Input.EndFrame();
        }

        /// <summary>OnApplicationQuit on every live script.</summary>
        internal static void Quit()
        {
            foreach (var mb in World.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Call(mb, "OnApplicationQuit");
        }
    }
}
