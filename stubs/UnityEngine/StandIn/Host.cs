// Part of the Unity engine stand-in: the host, in place of the Unity player. It loads the scene
// (a build action of the start), runs the frame loop, and carries the screen and the pointer as
// typed commands: show, click, call, drag, key, wait, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    /// <summary>Runs the scene and the typed commands.</summary>
    public static class Host
    {
        static bool quit;
        static bool shutDown;

        /// <summary>False after <c>quit</c> or Application.Quit.</summary>
        public static bool Running => !quit && !Application.quitRequested;

        /// <summary>
        /// Forgets every object and the engine's state (time, input, coroutines,
        /// the quit request) and points persistentDataPath and PlayerPrefs at the data folder (made if
        /// missing; null means ABV_DATA or ./abv-data).
        /// </summary>
        public static void Reset(string dataFolder)
        {
            World.Clear();
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Object.ResetIds();
            EventSystem.pointerOver = null;
            EventSystem.current = null;
            GUI.BeginPass();
            GUI.EndPass();
            quit = false;
            shutDown = false;
            SceneManagement.SceneManager.reloadPending = false;
            Application.SetDataFolder(dataFolder);
        }

        static readonly List<GameObject> hiddenAfterStart = new List<GameObject>();

        /// <summary>
        /// Objects of the scene being built that wake and run their first frame as the others do,
        /// and are then switched off until the game shows them.
        /// </summary>
        public static void HideAfterStart(params GameObject[] objects) => hiddenAfterStart.AddRange(objects);

        /// <summary>
        /// Loads a scene: the objects of the previous one go (except those kept by
        /// DontDestroyOnLoad); build makes the new scene's objects without waking them; then the
        /// scene references are filled (live instance or placeholder), every component wakes
        /// (Awake, OnEnable) in creation order, one frame runs (Start, Update), and what build
        /// named in HideAfterStart is switched off.
        /// </summary>
        public static void LoadScene(Action build)
        {
            lastBuild = build;
            hiddenAfterStart.Clear();
            SceneManagement.SceneManager.reloadPending = false;
            foreach (var root in World.Roots())
                if (!root.destroyed && !root.dontDestroyOnLoad) World.DestroyNow(root);
            World.BeginDefer();
            try
            {
                build?.Invoke();
                if (!World.components.OfType<Camera>().Any(c => !c.destroyed))
                {
                    var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
                    cam.transform.position = new Vector3(0f, 0f, -10f);
                }
                if (!World.components.OfType<EventSystem>().Any(c => !c.destroyed))
                    new GameObject("EventSystem", typeof(EventSystem));
            }
            finally
            {
                World.EndDefer();
            }
            var hidden = hiddenAfterStart.ToList();
            hiddenAfterStart.Clear();
            Frame();
            foreach (var go in hidden)
                if (go != null) go.SetActive(false);
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            LifeCycle.Frame();
            if (SceneManagement.SceneManager.reloadPending) LoadScene(lastBuild);
        }

        static Action lastBuild;

        /// <summary>Runs frames until that much game time has passed (unscaled time when the time scale is 0).</summary>
        public static void Wait(float seconds)
        {
            if (seconds <= 0f) return;
            if (Time.timeScale <= 0f)
            {
                float endUnscaled = Time.unscaledTime + seconds;
                while (Time.unscaledTime < endUnscaled - 1e-4f) Frame();
                return;
            }
            float end = Time.time + seconds;
            while (Time.time < end - 1e-4f) Frame();
        }

        /// <summary>Sets a field or property (public or private, anywhere in the class chain): an inspector value.</summary>
        public static void Set(object target, string fieldName, object value)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(fieldName, all);
                if (f != null)
                {
                    f.SetValue(target, Convert(value, f.FieldType));
                    return;
                }
                var p = t.GetProperty(fieldName, all);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Convert(value, p.PropertyType));
                    return;
                }
            }
            throw new ArgumentException("No field or property " + fieldName + " on " + target.GetType().Name);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, value);
            if (value is IConvertible) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            return value;
        }

        /// <summary>The active game object with the id (<c>#12</c> or <c>12</c>) or name (first match breadth first).</summary>
        public static GameObject Find(string obj)
        {
            if (string.IsNullOrEmpty(obj)) return null;
            var id = obj.StartsWith("#") ? obj.Substring(1) : obj;
            if (int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
            {
                var byId = World.objects.FirstOrDefault(g => !g.destroyed && g.instanceId == n);
                if (byId != null && byId.activeInHierarchy) return byId;
                if (obj.StartsWith("#")) return null;
            }
            return World.BreadthFirst(true).FirstOrDefault(g => g.name == obj);
        }

        /// <summary>Reads commands a line at a time until quit, Application.Quit or the end of input; then OnApplicationQuit.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            while (Running)
            {
                var line = input.ReadLine();
                if (line == null) break;
                if (line.Trim().Length == 0) continue;
                output.WriteLine(Execute(line));
                output.Flush();
            }
            Shutdown();
        }

        /// <summary>OnApplicationQuit for every live script (once).</summary>
        public static void Shutdown()
        {
            if (shutDown) return;
            shutDown = true;
            quit = true;
            LifeCycle.Quit();
        }

        /// <summary>Runs one typed command and returns its answer; bad input gets an error line.</summary>
        public static string Execute(string line)
        {
            var words = Split(line ?? "");
            if (words.Count == 0) return "";
            try
            {
                switch (words[0].ToLowerInvariant())
                {
                    case "show":
                        return Show();
                    case "click":
                        if (words.Count < 2) return "error: usage: click OBJ";
                        return ClickGui(RestAfter(line, 1)) ?? Click(Need(RestAfter(line, 1)));
                    case "call":
                        if (words.Count < 2) return "error: usage: call Component.Method [ARG]";
                        return Call(words[1], words.Count > 2 ? RestAfter(line, 2) : null);
                    case "drag":
                        if (words.Count != 3) return "error: usage: drag OBJ TARGET";
                        return Drag(words[1], words[2]);
                    case "key":
                        if (words.Count != 2) return "error: usage: key CODE";
                        return Key(words[1]);
                    case "wait":
                        if (words.Count != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) || s < 0f || s > 100000f)
                            return "error: usage: wait SECONDS";
                        Wait(s);
                        return "ok";
                    case "quit":
                        quit = true;
                        return "ok";
                    default:
                        return "error: unknown command '" + words[0] + "' (show, click, call, drag, key, wait, quit)";
                }
            }
            catch (ArgumentException e)
            {
                return "error: " + e.Message;
            }
            catch (Exception e)
            {
                return "error: " + e.GetType().Name + ": " + e.Message;
            }
        }

        /// <summary>Words of the line; double quotes keep spaces in one word.</summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in line)
            {
                if (ch == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (any) words.Add(sb.ToString());
                    sb.Clear();
                    any = false;
                    continue;
                }
                sb.Append(ch);
                any = true;
            }
            if (any) words.Add(sb.ToString());
            return words;
        }

        /// <summary>The text after the first n words (the literal argument of call), without surrounding quotes.</summary>
        static string RestAfter(string line, int n)
        {
            var rest = line.TrimStart();
            for (int i = 0; i < n; i++)
            {
                int k = 0;
                while (k < rest.Length && !char.IsWhiteSpace(rest[k])) k++;
                rest = rest.Substring(k).TrimStart();
            }
            rest = rest.TrimEnd();
            if (rest.Length >= 2 && rest[0] == '"' && rest[rest.Length - 1] == '"') rest = rest.Substring(1, rest.Length - 2);
            return rest;
        }

        // ---- show --------------------------------------------------------------------------

        static string Show()
        {
            var sb = new StringBuilder();
            foreach (var root in World.Roots())
                if (!root.destroyed && root.activeInHierarchy) ShowTree(root, 0, sb);
            // Drawn over the scene: what the last OnGUI pass drew.
            if (GUI.drawn.Count > 0) sb.Append("OnGUI\n");
            foreach (var (kind, text) in GUI.drawn)
                sb.Append("  \"").Append(text).Append('"').Append(kind == "button" ? " (button)\n" : "\n");
            return sb.Length == 0 ? "(nothing active)" : sb.ToString().TrimEnd('\n');
        }

        static void ShowTree(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append('#').Append(go.instanceId).Append(' ').Append(go.name);
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed) continue;
                string state;
                try
                {
                    state = c.ShowState();
                }
                catch (Exception e)
                {
                    state = "<" + e.GetType().Name + ">";
                }
                if (state != null) sb.Append(' ').Append(state);
            }
            sb.Append('\n');
            foreach (var child in go.transformField.children.ToList())
                if (!child.destroyed && child.gameObjectField.activeInHierarchy) ShowTree(child.gameObjectField, depth + 1, sb);
        }

        // ---- pointer -----------------------------------------------------------------------

        static GameObject Need(string obj)
        {
            var go = Find(obj);
            if (go == null) throw new ArgumentException("no active object '" + obj + "'");
            return go;
        }

        static EventSystem Events()
        {
            var es = EventSystem.current;
            if (es == null)
            {
                new GameObject("EventSystem", typeof(EventSystem));
                es = EventSystem.current;
            }
            return es;
        }

        /// <summary>Where the object is on the screen: its position under an overlay canvas, else through the camera.</summary>
        static Vector3 ScreenPosition(GameObject go)
        {
            var pos = go.transform.position;
            for (var t = go.transform; t != null; t = t.parent)
            {
                foreach (var c in t.gameObject.components)
                {
                    if (c.destroyed || c.GetType().Name != "Canvas") continue;
                    var mode = c.GetType().GetProperty("renderMode")?.GetValue(c)?.ToString()
                               ?? c.GetType().GetField("renderMode")?.GetValue(c)?.ToString();
                    if (mode == null || mode == "ScreenSpaceOverlay") return new Vector3(pos.x, pos.y, 0f);
                    break;
                }
            }
            var cam = Camera.main;
            if (cam != null)
            {
                var s = cam.WorldToScreenPoint(pos);
                return new Vector3(s.x, s.y, 0f);
            }
            return new Vector3(pos.x, pos.y, 0f);
        }

        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (var t = go == null ? null : go.transform; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        /// <summary>The pointer moves over another object: exit to the objects it left, enter to those it entered.</summary>
        static void MoveOver(GameObject over, Vector3 screen, PointerEventData data)
        {
            Input.mousePosition = screen;
            var old = EventSystem.pointerOver;
            if (data != null)
            {
                data.position = new Vector2(screen.x, screen.y);
            }
            EventSystem.pointerOver = over;
            if (old == over) return;
            var oldChain = Chain(old);
            var newChain = Chain(over);
            if (data != null)
            {
                foreach (var g in oldChain.Where(g => !newChain.Contains(g)))
                    ExecuteEvents.Execute(g, data, ExecuteEvents.pointerExitHandler);
                foreach (var g in newChain.Where(g => !oldChain.Contains(g)))
                    ExecuteEvents.Execute(g, data, ExecuteEvents.pointerEnterHandler);
            }
        }

        static PointerEventData Press(GameObject go, EventSystem es, Vector3 screen)
        {
            var data = new PointerEventData(es) { position = new Vector2(screen.x, screen.y) };
            MoveOver(go, screen, data);
            Input.Press(KeyCode.Mouse0);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler)
                          ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed;
            return data;
        }

        /// <summary>A button of that text the last OnGUI pass drew (over the scene) answers true in the next pass.</summary>
        static string ClickGui(string text)
        {
            if (!GUI.drawn.Contains(("button", text))) return null;
            GUI.clicked = text;
            Frame();
            return "ok";
        }

        static string Click(GameObject go)
        {
            var es = Events();
            var data = Press(go, es, ScreenPosition(go));
            Frame();
            Input.Release(KeyCode.Mouse0);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (data.pointerPress != null && data.pointerPress == clickHandler)
                ExecuteEvents.Execute(clickHandler, data, ExecuteEvents.pointerClickHandler);
            data.pointerPress = null;
            Frame();
            return "ok";
        }

        static string Drag(string obj, string target)
        {
            var go = Need(obj);
            var to = Need(target);
            var es = Events();
            var start = ScreenPosition(go);
            var end = ScreenPosition(to);
            var data = Press(go, es, start);
            Frame();
            var dragged = ExecuteEvents.GetEventHandler<IDragHandler>(go) ?? ExecuteEvents.GetEventHandler<IBeginDragHandler>(go);
            ExecuteEvents.Execute(dragged, data, ExecuteEvents.initializePotentialDrag);
            // The pointer moves past the drag threshold (and any trigger distance) first, even
            // when the two objects are on the same spot, then comes to rest over the target.
            var far = end - start;
            var mid = Math.Abs(far.x) < 200f && Math.Abs(far.y) < 200f
                ? start + new Vector3(200f, 200f, 0f)
                : start + far * 0.5f;
            var begin = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.beginDragHandler);
            data.pointerDrag = dragged ?? begin;
            var steps = new[] { mid, end, end };
            foreach (var p in steps)
            {
                MoveOver(to, p, data);
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
                Frame();
            }
            // Release as Unity's input module does: up to the pressed object, drop on the target, end drag.
            Input.Release(KeyCode.Mouse0);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler);
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.pointerDrag = null;
            data.pointerPress = null;
            Frame();
            return "ok";
        }

        static string Key(string code)
        {
            if (!Enum.TryParse(code, true, out KeyCode key) || int.TryParse(code, out _))
                return "error: unknown key '" + code + "'";
            Input.Press(key);
            Frame();
            Input.Release(key);
            Frame();
            return "ok";
        }

        // ---- call --------------------------------------------------------------------------

        /// <summary>
        /// Does what a control the screen shows does for Component.Method with the argument: clicks
        /// the first active, interactable button or toggle wired to that method (by the scene with
        /// that literal argument, or by the code without one), or types the argument into the first
        /// such input field wired to it. Nothing else is called.
        /// </summary>
        static string Call(string target, string arg)
        {
            int dot = target.LastIndexOf('.');
            if (dot <= 0 || dot == target.Length - 1) return "error: usage: call Component.Method [ARG]";
            var typeName = target.Substring(0, dot);
            var methodName = target.Substring(dot + 1);
            bool Named(object script, MethodInfo method) => method.Name == methodName && script is Component c && Object.IsAlive(c)
                                                            && (c.GetType().Name == typeName || c.GetType().FullName == typeName);
            foreach (var control in World.BreadthFirst(true).SelectMany(g => g.components.OfType<UI.Selectable>().ToList()))
            {
                if (control.destroyed || !control.IsActive() || !control.IsInteractable()) continue;
                if (control is UI.InputField field)
                {
                    if (arg == null || !field.onValueChanged.persistentCalls.Any(c => c.Argument == null && Named(c.Target, c.Method))) continue;
                    field.text = arg;
                    Frame();
                    return "ok";
                }
                var wired = control is UI.Button button ? button.onClick : control is UI.Toggle toggle ? toggle.onValueChanged : (Events.UnityEventBase)null;
                if (wired == null) continue;
                if (wired.persistentCalls.Any(c => Named(c.Target, c.Method) && (c.Argument == null ? arg == null
                        : arg != null && TryConvertLiteral(arg, c.Argument.GetType(), out var value) && Equals(value, c.Argument)))
                    || (arg == null && wired.Snapshot().Any(d => Named(d.Target, d.Method))))
                    return Click(control.gameObject);
            }
            return "error: no active control is wired to " + target + (arg == null ? "" : " with '" + arg + "'");
        }

        static bool TryConvertLiteral(string text, Type type, out object value)
        {
            value = null;
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) { value = text; return true; }
            if (type == typeof(int) && int.TryParse(text, NumberStyles.Integer, inv, out int i)) { value = i; return true; }
            if (type == typeof(long) && long.TryParse(text, NumberStyles.Integer, inv, out long l)) { value = l; return true; }
            if (type == typeof(float) && float.TryParse(text, NumberStyles.Float, inv, out float f)) { value = f; return true; }
            if (type == typeof(double) && double.TryParse(text, NumberStyles.Float, inv, out double d)) { value = d; return true; }
            if (type == typeof(bool) && bool.TryParse(text, out bool b)) { value = b; return true; }
            if (type.IsEnum && !int.TryParse(text, out _) && Enum.TryParse(type, text, true, out var e) && Enum.IsDefined(type, e)) { value = e; return true; }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Find(text);
                if (go == null) return false;
                value = type == typeof(GameObject) ? (object)go : go.GetComponent(type);
                return value != null;
            }
            return false;
        }
    }
}
