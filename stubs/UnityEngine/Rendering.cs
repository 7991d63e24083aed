// Stand-in for Unity's rendering, sound and animation components (not Unity's code): nothing is drawn
// or played; they hold the state the game sets and reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public static Matrix4x4 identity { get { return new Matrix4x4(); } }
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return new Matrix4x4(); }
    }

    public class Shader : Object
    {
        public static readonly Dictionary<string, object> Globals = new Dictionary<string, object>();
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void SetGlobalFloat(string name, float value) { Globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { Globals[name] = value; }
        public static void SetGlobalTexture(string name, Texture value) { Globals[name] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { Globals[name] = value; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void SetPixel(int x, int y, Color c) { }
        public Color GetPixel(int x, int y) { return Color.clear; }
        public void Apply() { }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public byte[] EncodeToPNG() { return StandIn.BlankPng.Make(width, height); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); name = source.name; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        public void SetColor(string name, Color c) { props[name] = c; }
        public Color GetColor(string name) { return props.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
        public void SetFloat(string name, float f) { props[name] = f; }
        public float GetFloat(string name) { return props.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetTexture(string name, Texture t) { props[name] = t; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out var v) ? v as Texture : null; }
        public void SetVector(string name, Vector4 v) { props[name] = v; }
        public bool HasProperty(string name) { return props.ContainsKey(name); }
    }

    public class Renderer : Component
    {
        internal bool enabledFlag = true;
        public Material sharedMaterial;
        [NonSerialized] Material instanced;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool isVisible { get { return enabledFlag && gameObject.activeInHierarchy; } }
        /// <summary>As in Unity, reading material gives this renderer its own copy of the shared one.</summary>
        public Material material
        {
            get
            {
                if (instanced == null || instanced.destroyed) instanced = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                return instanced;
            }
            set { sharedMaterial = value; instanced = value; }
        }
        public Material[] materials { get { return new[] { material }; } set { if (value != null && value.Length > 0) material = value[0]; } }
        public Material[] sharedMaterials { get { return new[] { sharedMaterial }; } set { if (value != null && value.Length > 0) sharedMaterial = value[0]; } }
        /// <summary>A text's box comes from its text: each character is half its character size wide, a line as high as the size.</summary>
        public Bounds bounds
        {
            get
            {
                var tm = GetComponent<TextMesh>();
                if (tm == null) return new Bounds(transform.position, transform.lossyScale);
                string[] lines = (tm.text ?? "").Split('\n');
                float size = tm.characterSize * (tm.fontSize > 0 ? tm.fontSize / 13f : 1f);
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(lines.Max(l => l.Length) * size * 0.5f * s.x, lines.Length * size * s.y, 0f));
            }
        }
        public int sortingOrder { get; set; }
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        public void SetPosition(int i, Vector3 p) { }
        public void SetPositions(Vector3[] ps) { positionCount = ps.Length; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public void SetWidth(float a, float b) { startWidth = a; endWidth = b; }
        public void SetVertexCount(int n) { positionCount = n; }
    }
    public class TrailRenderer : Renderer { public float time; }
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds;
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }
    public class MeshFilter : Component { public Mesh mesh, sharedMesh; }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAlignment alignment;
        public TextAnchor anchor;
        public float lineSpacing = 1f, offsetZ, tabSize = 4f;
        public bool richText = true;
        public Font font;
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public class Light : Behaviour
    {
        public float intensity = 1f, range = 10f, spotAngle = 30f;
        public Color color = Color.white;
        public LightType type = LightType.Point;
        public LightShadows shadows;
    }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color ambientLight { get; set; } = Color.gray;
        public static Material skybox { get; set; }
    }
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        public static int GetQualityLevel() { return 0; }
        public static void SetQualityLevel(int level) { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples { get; set; }
        public int frequency { get; set; } = 44100;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip any AudioSource was asked to play, with the volume (nothing is heard here).</summary>
        public static readonly List<(string clip, float volume)> Played = new List<(string, float)>();
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
        public bool loop, mute, playOnAwake = true;
        [NonSerialized] float endsAt = -1f;
        public float time { get; set; }
        public bool isPlaying { get { return endsAt >= 0f && (loop || Time.unscaledTime < endsAt); } }
        internal override void EngineAwake() { if (playOnAwake && clip != null) Play(); }
        public void Play() { if (clip == null) return; Played.Add((clip.name, volume)); endsAt = Time.unscaledTime + clip.length / Math.Max(pitch, 0.01f); }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) Played.Add((c.name, volume * volumeScale)); }
        public void Stop() { endsAt = -1f; }
        public void Pause() { endsAt = -1f; }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { PlayClipAtPoint(c, position, 1f); }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume) { if (c != null) Played.Add((c.name, volume)); }
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public float frameRate { get; set; } = 30f;
    }

    [Serializable]
    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public void AddMixingTransform(Transform t) { }
        public void AddMixingTransform(Transform t, bool recursive) { }
    }

    /// <summary>Legacy Animation: holds its clips and which one plays; time does not move the bones.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public List<AnimationState> states = new List<AnimationState>();
        public string Playing { get; private set; }

        public AnimationState this[string name]
        {
            get { return states.FirstOrDefault(s => s.name == name); }
        }
        public bool isPlaying { get { return Playing != null; } }
        public int GetClipCount() { return states.Count; }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }
        public void AddClip(AnimationClip c, string name)
        {
            states.RemoveAll(s => s.name == name);
            states.Add(new AnimationState { clip = c, name = name, wrapMode = c != null ? c.wrapMode : WrapMode.Default });
        }
        public void AddClip(AnimationClip c, string name, int first, int last) { AddClip(c, name); }
        public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
        public bool Play() { return Play(clip != null ? clip.name : states.FirstOrDefault()?.name); }
        public bool Play(string name)
        {
            var s = this[name];
            if (s == null) return false;
            foreach (var o in states) { o.enabled = false; o.weight = 0f; }
            s.enabled = true; s.weight = 1f; s.time = 0f;
            Playing = name;
            return true;
        }
        public bool Play(string name, PlayMode mode) { return Play(name); }
        public bool Play(PlayMode mode) { return Play(); }
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fade) { Play(name); }
        public void CrossFade(string name, float fade, PlayMode mode) { Play(name); }
        public AnimationState PlayQueued(string name) { Play(name); return this[name]; }
        public AnimationState PlayQueued(string name, QueueMode q) { Play(name); return this[name]; }
        public AnimationState CrossFadeQueued(string name) { Play(name); return this[name]; }
        public AnimationState CrossFadeQueued(string name, float fade, QueueMode q) { Play(name); return this[name]; }
        public void Blend(string name) { }
        public void Blend(string name, float weight) { }
        public void Blend(string name, float weight, float fade) { }
        public void Stop() { Playing = null; foreach (var s in states) s.enabled = false; }
        public void Stop(string name) { if (Playing == name) Stop(); }
        public bool IsPlaying(string name) { return Playing == name; }
        public void Sample() { }
        public void Rewind() { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Emit(int count) { }
        public void Clear() { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }
    public class Image : Graphic { public float fillAmount = 1f; }
}

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }
}
