// Stand-in for Unity's Input (not Unity's code): keys, mouse, wheel, touches and typed text for the
// current frame. A driver (the host or a test) sets them through StandIn.Driver for the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    /// <summary>
    /// This Touch has only finger id, position, movement and phase, whereas Unity's also carries
    /// tap count, timing, pressure and more.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly List<Action> pending = new List<Action>();
        internal static Touch[] touches = new Touch[0];
        internal static float wheel;
        internal static string typed = "";

        public static Vector3 mousePosition { get; internal set; }
        public static string inputString { get { return typed; } }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// GetKeyUp is internal in this stub, while Unity's is public.
        /// </summary>
        internal static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyNames.Parse(name)); }
        public static bool GetMouseButton(int b) { return GetKey(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
        /// <summary>
        /// Axes here jump straight to -1, 0 or 1 from the arrow and WASD keys, and an unknown axis
        /// name gives 0. Unity smooths Horizontal and Vertical over time and throws for an axis
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string name)
        {
            switch (name)
            {
                case "Mouse ScrollWheel": return wheel;
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                default: return 0f;
            }
        }

        internal static void BeginFrame()
        {
            var now = pending.ToList();
            pending.Clear();
            foreach (var a in now) a();
        }
        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); wheel = 0f; typed = "";
            touches = touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        }
        internal static void ResetAll() { held.Clear(); down.Clear(); up.Clear(); pending.Clear(); touches = new Touch[0]; wheel = 0; typed = ""; mousePosition = Vector3.zero; }
    }

    static class KeyNames
    {
        static readonly Dictionary<string, KeyCode> named = new Dictionary<string, KeyCode>
        {
            { "space", KeyCode.Space }, { "escape", KeyCode.Escape }, { "return", KeyCode.Return }, { "enter", KeyCode.KeypadEnter },
            { "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }, { "delete", KeyCode.Delete }, { "insert", KeyCode.Insert },
            { "home", KeyCode.Home }, { "end", KeyCode.End }, { "page up", KeyCode.PageUp }, { "page down", KeyCode.PageDown },
            { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
            { "left shift", KeyCode.LeftShift }, { "right shift", KeyCode.RightShift }, { "left ctrl", KeyCode.LeftControl },
            { "right ctrl", KeyCode.RightControl }, { "left alt", KeyCode.LeftAlt }, { "right alt", KeyCode.RightAlt },
            { "pause", KeyCode.Pause }, { "[+]", KeyCode.KeypadPlus }, { "[-]", KeyCode.KeypadMinus },
        };
        internal static KeyCode Parse(string name)
        {
            string n = name.ToLowerInvariant();
            if (named.TryGetValue(n, out var k)) return k;
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return (KeyCode)n[0];
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            if (n.Length > 1 && n[0] == 'f' && int.TryParse(n.Substring(1), out int f) && f >= 1 && f <= 15) return KeyCode.F1 + (f - 1);
            if (Enum.TryParse(name, true, out KeyCode e)) return e;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
