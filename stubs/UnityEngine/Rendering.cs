// Stand-in for Unity's rendering, sound and animation components (not Unity's code): nothing is drawn
// or played; they hold the state the game sets and reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static readonly Dictionary<string, object> Globals = new Dictionary<string, object>();
        public static void SetGlobalFloat(string name, float value) { Globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { Globals[name] = value; }
        public static void SetGlobalTexture(string name, Texture value) { Globals[name] = value; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        /// <summary>
        /// SetPixel and Apply do nothing here and the constructor keeps no size, unlike Unity,
        /// where pixels are stored and uploaded.
        /// </summary>
        public void SetPixel(int x, int y, Color c) { }
        public void Apply() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        internal Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); name = source.name; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        /// <summary>
        /// Setting mainTexture is ignored in this stub, while in Unity it assigns the material's
        /// main texture.
        /// </summary>
        public Texture mainTexture { set { } }
        public void SetColor(string name, Color c) { props[name] = c; }
        public Color GetColor(string name) { return props.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
    }

    public class Renderer : Component
    {
        internal bool enabledFlag = true;
        public Material sharedMaterial;
        [NonSerialized] Material instanced;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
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
        /// <summary>A text's box comes from its text: each character is half its character size wide, a line as high as the size.</summary>
        public Bounds bounds
        {
            get
            {
                var tm = GetComponent<TextMesh>();
                // With no TextMesh, the box is centred on the position and sized by the world
                // scale, while Unity measures the mesh.
                if (tm == null) return new Bounds(transform.position, transform.lossyScale);
                string[] lines = (tm.text ?? "").Split('\n');
                float size = tm.characterSize;
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(lines.Max(l => l.Length) * size * 0.5f * s.x, lines.Length * size * s.y, 0f));
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;
        public TextAlignment alignment;
    }
    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here, so isPlaying turns false after 1/pitch seconds; Unity
        /// gives the clip's real length.
        /// </summary>
        public float length { get; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip any AudioSource was asked to play, with the volume (nothing is heard here).</summary>
        public static readonly List<(string clip, float volume)> Played = new List<(string, float)>();
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool playOnAwake = true;
        [NonSerialized] float endsAt = -1f;
        public bool isPlaying { get { return endsAt >= 0f && Time.unscaledTime < endsAt; } }
        internal override void EngineAwake() { if (playOnAwake && clip != null) Play(); }
        public void Play() { if (clip == null) return; Played.Add((clip.name, volume)); endsAt = Time.unscaledTime + clip.length / Math.Max(pitch, 0.01f); }
        public void Stop() { endsAt = -1f; }
    }

    public class AnimationClip : Object
    {
    }

    [Serializable]
    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        /// <summary>
        /// Setting speed or time has no effect in this stub, unlike Unity, where they change the
        /// state's playback.
        /// </summary>
        public float speed { set { } }
        public float time { set { } }
    }

    /// <summary>Legacy Animation: holds its clips; playing one does not move the bones.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        internal List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get { return states.FirstOrDefault(s => s.name == name); }
        }
        public int GetClipCount() { return states.Count; }
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
        public void AddClip(AnimationClip c, string name)
        {
            states.RemoveAll(s => s.name == name);
            states.Add(new AnimationState { clip = c, name = name });
        }
        public bool Play(string name) { return this[name] != null; }
        public void CrossFade(string name, float fade) { Play(name); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
