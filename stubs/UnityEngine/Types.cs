// Stand-in for the Unity engine (not Unity's code): value types, input, time, logging, physics
// triggers, rendering and animation placeholders, GUI recording.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
        }

        public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ", " + z.ToString("0.0") + ")"; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.magnitude < 1e-5f) return identity;
            Vector3 f = forward.normalized;
            float yaw = (float)Math.Atan2(f.x, f.z), pitch = (float)-Math.Asin(Math.Max(-1, Math.Min(1, f.y)));
            float cy = (float)Math.Cos(yaw / 2), sy = (float)Math.Sin(yaw / 2), cp = (float)Math.Cos(pitch / 2), sp = (float)Math.Sin(pitch / 2);
            return new Quaternion(cy * sp, sy * cp, -sy * sp, cy * cp);
        }

        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w), 1f);
            return dot > 0.999999f ? 0 : (float)(Math.Acos(dot) * 2 * 180 / Math.PI);
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            if (angle == 0) return to;
            float t = Math.Min(1f, maxDegreesDelta / angle);
            float dot = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w;
            if (dot < 0) { to = new Quaternion(-to.x, -to.y, -to.z, -to.w); dot = -dot; }
            // Steps by normalized linear interpolation of the components, not by slerp as Unity
            // does, so a partial step turns by about maxDegreesDelta degrees rather than exactly
            // that; when t reaches 1 the result is to, or its negation, which is the same
            // rotation.
            var q = new Quaternion(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t, from.w + (to.w - from.w) * t);
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public override string ToString() { return string.Format("RGBA({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})", r, g, b, a); }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysThisFrame.Contains(key); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// NextDouble stays below 1, so this stub never returns max itself, while Unity's float
        /// Range can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Debug
    {
        private static void Write(string level, object message)
        {
            // Each line is stored in Engine.Log with its level in brackets, as "[Log] text", and
            // passed to Engine.LogHandler; Unity's console shows the message without such a
            // prefix.
            string line = "[" + level + "] " + message;
            lock (Engine.Log) Engine.Log.Add(line);
            Engine.LogHandler(line);
        }

        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception e) { Write("Error", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable fields in this stub; in Unity they are read-only properties
        /// that give the real window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
                return g == null ? null : g.GetComponent<Camera>();
            }
        }

        /// <summary>A plain projection: the camera looks down +z with a fixed scale of one unit to 20 pixels.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(Screen.width / 2f + d.x * 20f, Screen.height / 2f + d.y * 20f, d.z);
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// The size is the transform's lossyScale, whatever the mesh is; Unity takes the
        /// world-space box around the rendered mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual float Reach { get { return 0.5f * transform.lossyScale.x; } }
        internal Vector3 Center { get { return transform.position; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Reach { get { return radius * transform.lossyScale.x; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override float Reach { get { return Math.Max(size.x, size.z) / 2 * transform.lossyScale.x; } }
    }

    /// <summary>Animation with blank clips: every clip named is a placeholder one second long.</summary>
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string playing;
        public AnimationState this[string clip]
        {
            get
            {
                if (!states.ContainsKey(clip)) states[clip] = new AnimationState { name = clip };
                return states[clip];
            }
        }
        public bool Play(string clip) { playing = this[clip].name; return true; }
        /// <summary>
        /// Switches at once with no blend, where Unity's CrossFade fades over 0.3 seconds by
        /// default.
        /// </summary>
        public void CrossFade(string clip) { Play(clip); }
    }

    public class AnimationState
    {
        public string name;
        public float length = 1f;
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUISkin : Object { }

    /// <summary>Immediate-mode GUI: records what each pass draws so the player can show it.</summary>
    public static class GUI
    {
        internal static List<string> record;
        private static readonly Stack<Rect> groups = new Stack<Rect>();
        private static string nextControl;
        public static GUISkin skin { get; set; }
        public static bool enabled { get; set; } = true;
        internal static string focused;

        internal static void ResetState() { groups.Clear(); enabled = true; skin = null; }

        private static void Draw(string kind, Rect r, string text)
        {
            float ox = 0, oy = 0;
            foreach (var g in groups) { ox += g.x; oy += g.y; }
            string name = nextControl;
            nextControl = null;
            if (record != null)
                record.Add(kind + " (" + (ox + r.x) + "," + (oy + r.y) + ") " + (enabled ? "" : "[disabled] ")
                    + (name != null && name == focused ? "[focused] " : "") + text);
        }

        public static void Box(Rect position, string text) { Draw("Box", position, text); }
        public static void Label(Rect position, string text) { Draw("Label", position, text); }
        /// <summary>
        /// Only records the button and always returns false; Unity returns true in the pass where
        /// the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text) { Draw("Button", position, text); return false; }
        public static void BeginGroup(Rect position) { groups.Push(position); }
        public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }
        public static void SetNextControlName(string name) { nextControl = name; }
        public static void FocusControl(string name) { focused = name; }
    }
}
