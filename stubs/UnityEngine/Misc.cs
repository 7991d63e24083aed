// Stand-in for smaller Unity types (not Unity's code): ContextMenu, AnimationCurve/Keyframe and the
// on-screen TouchScreenKeyboard (no phone here: isSupported is false).
using System;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public struct Keyframe
    {
        internal float time { get; set; }
        internal float value { get; set; }
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>A curve through its keys, straight between them, flat outside them.</summary>
    public class AnimationCurve
    {
        internal Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = (keys ?? new Keyframe[0]).OrderBy(k => k.time).ToArray(); }
        /// <summary>
        /// Evaluate draws a straight line between neighbouring keys in this stub, whereas Unity
        /// blends along the keys' tangents, so values between keys come out different.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
            return keys[keys.Length - 1].value;
        }
    }

    public enum TouchScreenKeyboardType { Default = 0, EmailAddress = 7 }

    public class TouchScreenKeyboard
    {
        public static bool isSupported { get { return false; } }
        public static bool hideInput { set { } }
        public string text { get; set; } = "";
        public bool active { get; set; }
        public bool done { get; }
        public bool wasCanceled { get; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string placeholder = "")
        {
            throw new PlatformNotSupportedException("no on-screen keyboard here");
        }
    }
}
