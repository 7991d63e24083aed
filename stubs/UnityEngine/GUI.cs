// Stand-in for Unity's immediate-mode GUI (not Unity's code): nothing is drawn; each OnGUI pass records
// the items it shows, and a driver "clicks" a button by its label or types into a text field, which
// the next pass answers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public class Font : Object { }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap, richText = true, stretchWidth, stretchHeight;
        public float fixedWidth, fixedHeight;
        public Font font;
        public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset();
        public string name = "";
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; font = other.font; name = other.name;
        }
        public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
        public Vector2 CalcSize(GUIContent content) { return new Vector2((content.text ?? "").Length * Math.Max(fontSize, 12) * 0.6f, Math.Max(fontSize, 12) * 1.2f); }
        public float CalcHeight(GUIContent content, float width) { return Math.Max(fontSize, 12) * 1.2f; }
    }

    public class GUIContent
    {
        public string text;
        public Texture image;
        public string tooltip = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(Texture image) { this.image = image; }
    }

    public class GUISkin : Object
    {
        public GUIStyle button = new GUIStyle { name = "button" }, label = new GUIStyle { name = "label" }, box = new GUIStyle { name = "box" },
            textField = new GUIStyle { name = "textfield" }, textArea = new GUIStyle { name = "textarea" }, toggle = new GUIStyle { name = "toggle" },
            window = new GUIStyle { name = "window" }, horizontalSlider = new GUIStyle(), verticalSlider = new GUIStyle(), scrollView = new GUIStyle();
        public Font font;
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
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static bool changed { get; set; }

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
            changed = true;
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

        public static void Label(Rect r, string text) { Record("Label", text, r); }
        public static void Label(Rect r, string text, GUIStyle style) { Record("Label", text, r); }
        public static void Label(Rect r, GUIContent content) { Record("Label", content?.text, r); }
        public static void Label(Rect r, GUIContent content, GUIStyle style) { Record("Label", content?.text, r); }
        public static void Label(Rect r, Texture image) { Record("Image", image ? image.name : "", r); }
        public static void Box(Rect r, string text) { Record("Box", text, r); }
        public static void Box(Rect r, string text, GUIStyle style) { Record("Box", text, r); }
        public static void Box(Rect r, GUIContent content) { Record("Box", content?.text, r); }
        public static void DrawTexture(Rect r, Texture image) { Record("Image", image ? image.name : "", r); }
        public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { DrawTexture(r, image); }
        public static bool Button(Rect r, string text) { return DoButton(r, text); }
        public static bool Button(Rect r, string text, GUIStyle style) { return DoButton(r, text); }
        public static bool Button(Rect r, GUIContent content) { return DoButton(r, content?.text); }
        public static bool Button(Rect r, GUIContent content, GUIStyle style) { return DoButton(r, content?.text); }
        public static bool Button(Rect r, Texture image) { return DoButton(r, image ? image.name : ""); }
        public static bool Button(Rect r, Texture image, GUIStyle style) { return DoButton(r, image ? image.name : ""); }
        public static string TextField(Rect r, string text) { return DoField(r, text, "TextField"); }
        public static string TextField(Rect r, string text, int maxLength) { return Cut(DoField(r, text, "TextField"), maxLength); }
        public static string TextField(Rect r, string text, GUIStyle style) { return DoField(r, text, "TextField"); }
        public static string TextField(Rect r, string text, int maxLength, GUIStyle style) { return Cut(DoField(r, text, "TextField"), maxLength); }
        public static string PasswordField(Rect r, string text, char mask) { return DoField(r, text, "PasswordField"); }
        public static string TextArea(Rect r, string text) { return DoField(r, text, "TextArea"); }
        public static string TextArea(Rect r, string text, GUIStyle style) { return DoField(r, text, "TextArea"); }
        public static string TextArea(Rect r, string text, int maxLength) { return Cut(DoField(r, text, "TextArea"), maxLength); }
        public static bool Toggle(Rect r, bool value, string text) { return DoButton(r, text) ? !value : value; }
        public static bool Toggle(Rect r, bool value, string text, GUIStyle style) { return Toggle(r, value, text); }
        public static float HorizontalSlider(Rect r, float value, float min, float max) { Record("Slider", value.ToString(), r); return value; }
        public static void BeginGroup(Rect r) { }
        public static void EndGroup() { }
        public static void FocusControl(string name) { }
        public static void SetNextControlName(string name) { }
        public static string GetNameOfFocusedControl() { return ""; }
        static string Cut(string s, int max) { return max > 0 && s.Length > max ? s.Substring(0, max) : s; }
    }

    static class Layout
    {
        internal static float y;
        internal static void Reset() { y = 0; }
        internal static Rect Next() { var r = new Rect(0, y, 100, 20); y += 20; return r; }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
        public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
        public static GUILayoutOption MaxHeight(float h) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool e) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandHeight(bool e) { return new GUILayoutOption(); }

        public static void Label(string text, params GUILayoutOption[] o) { GUI.Label(Layout.Next(), text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.Label(Layout.Next(), text); }
        public static void Label(GUIContent content, params GUILayoutOption[] o) { GUI.Label(Layout.Next(), content); }
        public static void Label(Texture image, params GUILayoutOption[] o) { GUI.Label(Layout.Next(), image); }
        public static void Box(string text, params GUILayoutOption[] o) { GUI.Box(Layout.Next(), text); }
        public static bool Button(string text, params GUILayoutOption[] o) { return GUI.DoButton(Layout.Next(), text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] o) { return GUI.DoButton(Layout.Next(), text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] o) { return GUI.DoButton(Layout.Next(), content?.text); }
        public static bool Button(Texture image, params GUILayoutOption[] o) { return GUI.Button(Layout.Next(), image); }
        public static string TextField(string text, params GUILayoutOption[] o) { return GUI.TextField(Layout.Next(), text); }
        public static string TextField(string text, int maxLength, params GUILayoutOption[] o) { return GUI.TextField(Layout.Next(), text, maxLength); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] o) { return GUI.TextField(Layout.Next(), text); }
        public static string TextArea(string text, params GUILayoutOption[] o) { return GUI.TextArea(Layout.Next(), text); }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] o) { return GUI.TextArea(Layout.Next(), text); }
        public static string PasswordField(string text, char mask, params GUILayoutOption[] o) { return GUI.PasswordField(Layout.Next(), text, mask); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] o) { return GUI.Toggle(Layout.Next(), value, text); }
        public static float HorizontalSlider(float value, float min, float max, params GUILayoutOption[] o) { return GUI.HorizontalSlider(Layout.Next(), value, min, max); }
        public static void BeginHorizontal(params GUILayoutOption[] o) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] o) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] o) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] o) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect r) { }
        public static void BeginArea(Rect r, GUIStyle style) { }
        public static void BeginArea(Rect r, string text) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] o) { return pos; }
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
    }
}
