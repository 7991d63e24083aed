// Stand-in for Unity's immediate-mode GUI (not Unity's code): nothing is drawn; each OnGUI pass records
// the items it shows, and a driver "clicks" a button by its label or types into a text field, which
// the next pass answers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only Left exists in this stub; Unity's TextAlignment also has Center and Right.
    /// </summary>
    public enum TextAlignment { Left = 0 }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        internal GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            // Only the text colour and font size are copied here, whereas Unity's copy constructor
            // copies the whole style.
            normal = new GUIStyleState { textColor = other.normal.textColor };
            fontSize = other.fontSize;
        }
    }

    public class GUISkin : Object
    {
        public GUIStyle button = new GUIStyle(), label = new GUIStyle(), textArea = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    /// <summary>One thing an OnGUI pass showed.</summary>
    public struct GuiItem
    {
        public string Kind, Text;
        public bool Enabled;
        public Rect Rect;
        public override string ToString() { return Kind + (Enabled ? "" : "(disabled)") + ": " + Text + "  @" + Rect.x + "," + Rect.y; }
    }

    public static class GUI
    {
        static GUISkin skinValue = new GUISkin();
        static List<GuiItem> current = new List<GuiItem>();
        static readonly List<string> clicks = new List<string>();
        static readonly List<string> typing = new List<string>();
        static int fieldIndex;

        /// <summary>What the last finished OnGUI pass showed.</summary>
        public static List<GuiItem> LastPass { get; private set; } = new List<GuiItem>();

        public static GUISkin skin { get { return skinValue; } set { skinValue = value ?? new GUISkin(); } }
        public static bool enabled { get; set; } = true;
        public static Color color { get; set; } = Color.white;

        /// <summary>The next pass's button with this label answers true (once), unless it is disabled.</summary>
        public static void Click(string label) { clicks.Add(label); }
        /// <summary>The next pass's first text field (or the next one, for further calls in the same frame) gets this text appended.</summary>
        public static void Type(string text) { typing.Add(text); }

        internal static void BeginPass() { current = new List<GuiItem>(); enabled = true; fieldIndex = 0; Layout.Reset(); }
        internal static void EndPass()
        {
            LastPass = current;
            clicks.Clear();
            typing.Clear();
        }
        internal static void ResetAll() { current = new List<GuiItem>(); LastPass = new List<GuiItem>(); clicks.Clear(); typing.Clear(); }

        static void Record(string kind, string text, Rect r) { current.Add(new GuiItem { Kind = kind, Text = text ?? "", Enabled = enabled, Rect = r }); }

        internal static bool DoButton(Rect r, string text)
        {
            Record("Button", text, r);
            int i = clicks.IndexOf(text);
            if (i < 0 || !enabled) return false;
            clicks.RemoveAt(i);
            return true;
        }
        internal static string DoField(Rect r, string text, string kind)
        {
            text = text ?? "";
            if (enabled && fieldIndex < typing.Count) text += typing[fieldIndex];
            fieldIndex++;
            Record(kind, text, r);
            return text;
        }

        internal static void Label(Rect r, string text) { Record("Label", text, r); }
        /// <summary>
        /// The style argument is ignored by this label, button and text area; Unity uses it to draw
        /// them.
        /// </summary>
        public static void Label(Rect r, string text, GUIStyle style) { Record("Label", text, r); }
        public static void DrawTexture(Rect r, Texture image) { Record("Image", image ? image.name : "", r); }
        public static bool Button(Rect r, string text, GUIStyle style) { return DoButton(r, text); }
        internal static string TextField(Rect r, string text) { return DoField(r, text, "TextField"); }
        public static string TextArea(Rect r, string text, GUIStyle style) { return DoField(r, text, "TextArea"); }
    }

    static class Layout
    {
        internal static float y;
        internal static void Reset() { y = 0; }
        /// <summary>
        /// Each GUILayout item gets a fixed 100 by 20 rect stacked downward, and layout options,
        /// horizontal groups and areas are ignored; Unity sizes items by their content and places
        /// them within the current group or area.
        /// </summary>
        internal static Rect Next() { var r = new Rect(0, y, 100, 20); y += 20; return r; }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] o) { GUI.Label(Layout.Next(), text); }
        public static bool Button(string text, params GUILayoutOption[] o) { return GUI.DoButton(Layout.Next(), text); }
        public static string TextField(string text, params GUILayoutOption[] o) { return GUI.TextField(Layout.Next(), text); }
        public static void BeginHorizontal(params GUILayoutOption[] o) { }
        public static void EndHorizontal() { }
        public static void BeginArea(Rect r) { }
        public static void EndArea() { }
    }
}
