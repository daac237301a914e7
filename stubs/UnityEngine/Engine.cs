// Stand-in for the Unity engine (not Unity's code): the player loop. Besides Unity's own API, this
// file alone holds what a player needs to drive the engine: register and load scenes, run frames,
// inject a key or a click, type into an input field, and read the log and the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Action> endOfFrame = new List<Action>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>(), keysPending = new HashSet<KeyCode>();
        internal static readonly HashSet<Tuple<Collider, Collider>> overlaps = new HashSet<Tuple<Collider, Collider>>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        internal static string pendingScene;
        internal static AsyncOperation pendingOperation;
        internal static bool Live;
        internal static int frameCount;
        internal static float time;
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrame;

        /// <summary>Every line the game logged, with its level.</summary>
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested;
        /// <summary>Where log lines go as they come (the player prints them).</summary>
        public static Action<string> LogHandler = line => { };
        /// <summary>What the last OnGUI pass drew.</summary>
        public static List<string> LastGui = new List<string>();

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Unloads the current scene, builds the named one and wakes it, as Unity does.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            foreach (var g in objects.ToList()) if (!g.destroyed && g.activeInHierarchy) Deactivated(g);
            foreach (var g in objects.ToList()) Kill(g);
            objects.Clear();
            coroutines.Clear();
            overlaps.Clear();
            pendingDestroy.Clear();
            Application.loadedLevelName = name;
            Live = false;
            try { scenes[name](); }
            finally { Live = true; }
            foreach (var g in Roots().ToList()) Activate(g);
        }

        /// <summary>Runs frames in real time for the given seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>One frame: Start, Update, coroutines, triggers, OnGUI, then deferred destroys and loads.</summary>
        public static void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            double wait = lastFrame + FrameTime - now;
            if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
            now = clock.Elapsed.TotalSeconds;
            Time.deltaTime = lastFrame == 0 ? FrameTime : (float)Math.Min(now - lastFrame, 0.25);
            lastFrame = now;
            time += Time.deltaTime;
            frameCount++;
            keysThisFrame.Clear();
            keysThisFrame.UnionWith(keysPending);
            keysPending.Clear();

            foreach (var b in ActiveBehaviours().Where(b => !b.started).ToList())
                if (b.isActiveAndEnabled && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in ActiveBehaviours().Where(b => b.started).ToList())
                if (b.isActiveAndEnabled) Call(b, "Update");
            foreach (var c in coroutines.ToList())
                if (coroutines.Contains(c) && c.Ready()) Step(c);
            // Overlaps come from a distance test on Center and Reach, made once per frame after
            // coroutines rather than in a physics step, and neither object needs a Rigidbody,
            // whereas Unity sends trigger messages only when one of the pair has a Rigidbody.
            Triggers();
            var gui = new List<string>();
            GUI.record = gui;
            foreach (var b in ActiveBehaviours().ToList())
                if (b.isActiveAndEnabled && FindMethod(b.GetType(), "OnGUI") != null) { GUI.ResetState(); Call(b, "OnGUI"); }
            GUI.record = null;
            LastGui = gui;

            foreach (var action in endOfFrame.ToList()) Guard(action);
            endOfFrame.Clear();
            foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                var op = pendingOperation;
                pendingScene = null;
                pendingOperation = null;
                // An operation that does not allow activation keeps the load pending frame after
                // frame, and this code does not touch its progress until the load, when it becomes
                // 1, whereas Unity reports 0.9 while the scene waits.
                if (op != null && !op.allowSceneActivation) { pendingScene = name; pendingOperation = op; return; }
                LoadScene(name);
                if (op != null) { op.progress = 1f; op.isDone = true; }
            }
        }

        /// <summary>Takes an object out of the scene and keeps it as a prefab for Instantiate, as an asset is kept.</summary>
        public static GameObject Prefab(GameObject g)
        {
            foreach (var d in Subtree(g).ToList()) objects.Remove(d);
            return g;
        }

        public static void PressKey(KeyCode key) { keysPending.Add(key); }

        /// <summary>A pointer click as the EventSystem gives it: down, up and click to every handler, then the control.</summary>
        public static bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return false;
            var data = new PointerEventData();
            foreach (var h in target.components.OfType<IPointerDownHandler>().ToList()) Guard(() => h.OnPointerDown(data));
            foreach (var h in target.components.OfType<IPointerUpHandler>().ToList()) Guard(() => h.OnPointerUp(data));
            foreach (var h in target.components.OfType<IPointerClickHandler>().ToList()) Guard(() => h.OnPointerClick(data));
            var button = target.GetComponent<Button>();
            if (button != null && button.isActiveAndEnabled && button.IsInteractable()) Guard(() => button.onClick.Invoke());
            var toggle = target.GetComponent<Toggle>();
            if (toggle != null && toggle.isActiveAndEnabled && toggle.IsInteractable()) toggle.isOn = !toggle.isOn;
            return true;
        }

        /// <summary>Types text into an input field and ends the edit.</summary>
        public static bool Type(GameObject target, string text)
        {
            var field = target == null || !target.activeInHierarchy ? null : target.GetComponent<InputField>();
            if (field == null || !field.IsInteractable()) return false;
            field.text = text;
            Guard(() => field.onEndEdit.Invoke(text));
            return true;
        }

        /// <summary>The path of an object from its root, as the player names it.</summary>
        public static string PathOf(GameObject g)
        {
            return g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;
        }

        /// <summary>Every active Text with its path, then what the last OnGUI pass drew.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var t in ActiveComponents().OfType<Text>())
                if (t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text))
                {
                    var control = t.transform.parent == null ? null : t.transform.parent.GetComponent<Selectable>();
                    sb.AppendLine(PathOf(t.gameObject) + ": " + t.text.Replace("\n", " | ") + (control != null && !control.IsInteractable() ? " [off]" : ""));
                }
            foreach (var line in LastGui) sb.AppendLine("GUI " + line);
            return sb.ToString();
        }

        /// <summary>An object by its path; a step may also name a child by the text it shows.</summary>
        public static GameObject FindPath(string path)
        {
            string[] parts = path.Split('/');
            foreach (var root in Roots().Where(g => g.name == parts[0]))
            {
                Transform t = root.transform;
                foreach (string part in parts.Skip(1))
                {
                    if (t == null) break;
                    t = t.Find(part) ?? t.children.FirstOrDefault(c => !c.destroyed && c.GetComponentsInChildren<Text>().Any(x => x.text == part || x.text.StartsWith(part + "\n")));
                }
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // ---- internals ----

        internal static IEnumerable<GameObject> Live_Objects() { return objects.Where(g => !g.destroyed); }
        internal static IEnumerable<GameObject> Roots() { return Live_Objects().Where(g => g.transform.parent == null); }

        internal static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (var child in g.transform.children.ToList())
                foreach (var d in Subtree(child.gameObject)) yield return d;
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return Roots().SelectMany(Subtree).Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList());
        }

        private static IEnumerable<Behaviour> ActiveBehaviours() { return ActiveComponents().OfType<Behaviour>(); }

        internal static void Activate(GameObject root)
        {
            if (!Live) return;
            foreach (var g in Subtree(root).ToList())
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToList()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.isEnabled && !c.destroyed && c.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Deactivated(GameObject g)
        {
            foreach (var b in g.components.OfType<Behaviour>().ToList())
            {
                if (b.awoken && b.isEnabled) Call(b, "OnDisable");
                coroutines.RemoveAll(c => c.owner == b);
            }
        }

        private static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var d in Subtree(g).ToList()) if (d.activeInHierarchy) Deactivated(d);
                foreach (var d in Subtree(g).ToList()) foreach (var b in d.components.OfType<Behaviour>()) if (b.awoken) Call(b, "OnDestroy");
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                foreach (var d in Subtree(g).ToList()) Kill(d);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken && b.isEnabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                coroutines.RemoveAll(r => r.owner == c);
            }
        }

        private static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            coroutines.RemoveAll(r => r.owner != null && r.owner.gameObject == g);
        }

        internal static void Quit()
        {
            foreach (var b in ActiveBehaviours().ToList()) Call(b, "OnApplicationQuit");
            QuitRequested = true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            if (methods.TryGetValue(key, out var found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            return methods[key] = found;
        }

        internal static void Call(Behaviour b, string name, object arg = null)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return;
            object result = null;
            Guard(() => result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null));
            if (result is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator e = c.stack.Peek();
                bool more = false;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.stack.Clear(); break; }
                if (!more) { c.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.Wait(y);
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        private static void Triggers()
        {
            var colliders = ActiveComponents().OfType<Collider>().Where(x => x.enabled).ToList();
            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (Vector3.Distance(a.Center, b.Center) <= a.Reach + b.Reach) now.Add(Tuple.Create(a, b));
                }
            foreach (var pair in overlaps.Where(p => !now.Contains(p)).ToList())
                if (!pair.Item1.destroyed && !pair.Item2.destroyed) Touch(pair, "OnTriggerExit");
            foreach (var pair in now.Where(p => !overlaps.Contains(p)).ToList()) Touch(pair, "OnTriggerEnter");
            overlaps.Clear();
            overlaps.UnionWith(now);
        }

        private static void Touch(Tuple<Collider, Collider> pair, string message)
        {
            foreach (var b in pair.Item1.gameObject.components.OfType<Behaviour>().ToList()) Call(b, message, pair.Item2);
            foreach (var b in pair.Item2.gameObject.components.OfType<Behaviour>().ToList()) Call(b, message, pair.Item1);
        }

        // ---- Instantiate: copy a tree, then re-point references inside it at the copy ----

        internal static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            bool live = Live;
            Live = false;
            var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            Live = live;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null) { parent.children.Add(copy.transform); SetParentField(copy.transform, parent); }
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)FormatterServices.GetUninitializedObject(c.GetType());
                // Every instance field is copied as it stands, private and unserialized ones
                // included, so a list of plain values or any other reference object is shared by
                // the original and the copy, while Unity copies only serialized fields and gives
                // the clone its own collections; here only events are duplicated, and Repoint
                // rebuilds lists of engine objects.
                foreach (var f in Fields(c.GetType())) f.SetValue(clone, CopyValue(f.GetValue(c)));
                clone.gameObject = copy;
                clone.destroyed = false;
                if (clone is Behaviour b) { b.awoken = false; b.started = false; }
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in source.transform.children.Where(t => !t.destroyed))
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void SetParentField(Transform child, Transform parent)
        {
            typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(child, parent);
        }

        private static object CopyValue(object value)
        {
            if (value is UnityEventBase ev) return ev.Copy();
            return value;
        }

        internal static void Repoint(Component c, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(c.GetType()))
            {
                if (f.Name == "go") continue;
                object v = f.GetValue(c);
                if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                else if (v is IList list && !(v is Array) && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                {
                    var copy = (IList)Activator.CreateInstance(f.FieldType);
                    foreach (var item in list) copy.Add(item is Object io && map.TryGetValue(io, out var m) ? m : item);
                    f.SetValue(c, copy);
                }
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly || f.DeclaringType != typeof(GameObject)) yield return f;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private object waitingFor;
        private int yieldFrame;
        private float resumeAt;

        internal void Wait(object y)
        {
            waitingFor = y;
            yieldFrame = Engine.frameCount;
            if (y is WaitForSeconds w) resumeAt = Engine.time + w.seconds;
        }

        internal bool Ready()
        {
            if (owner == null || !owner.gameObject.activeInHierarchy) { Engine.coroutines.Remove(this); return false; }
            switch (waitingFor)
            {
                case WaitForSeconds _: return Engine.time >= resumeAt;
                case WWW w: return w.isDone;
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.done;
                // A null or any instruction not matched above resumes in the coroutine pass of the
                // next frame, so a WaitForEndOfFrame would not resume at the end of the same frame
                // as it does in Unity.
                default: return Engine.frameCount > yieldFrame;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        /// <summary>
        /// This property starts false unless whoever creates the operation sets it, whereas in
        /// Unity allowSceneActivation starts true.
        /// </summary>
        public bool allowSceneActivation { get; set; }
    }
}
