// Stand-in for Unity's static services (not Unity's code): Time, Random, Debug, Screen, Application,
// SystemInfo, PlayerPrefs, Resources, LayerMask and scene management.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        static float timeScaleValue = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get { return timeScaleValue; } set { timeScaleValue = Math.Max(0f, value); } }
        internal static void Advance(float dt)
        {
            unscaledTime += dt;
            deltaTime = dt * timeScaleValue;
            time += deltaTime;
        }
        internal static void ResetClock() { time = 0; deltaTime = 0; unscaledTime = 0; timeScaleValue = 1f; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static float value { get { return (float)rng.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// Here max is never returned, as NextDouble stays below 1, while Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public enum LogType { Error = 0, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Every line logged since the last Clear, with its type (read by the host and the tests).</summary>
        public static readonly List<(LogType type, string text)> Lines = new List<(LogType, string)>();
        public static bool Echo = true;
        public static bool isDebugBuild { get; } = true;

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Lines.Add((type, text));
            if (Echo) Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        internal static void LogException(Exception e) { Write(LogType.Exception, e.ToString()); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>
        /// The dpi is always 96 and setting fullScreen does nothing, unlike Unity, which reports
        /// the display and switches mode.
        /// </summary>
        public static float dpi { get; } = 96f;
        public static bool fullScreen { set { } }
        /// <summary>
        /// The full flag is ignored; only the stored width and height change, and screenshots take
        /// their size from these.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41
    }

    public static class Application
    {
        /// <summary>Every URL that OpenURL was asked to open (nothing is opened here).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool HasQuit { get; set; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string identifier { get; } = "com.standin.game";
        internal static string persistentDataPath
        {
            // Unlike Unity's per-platform folder, the path comes from STANDIN_DATA or a folder in
            // the system temp directory, created on every read.
            get { string p = Environment.GetEnvironmentVariable("STANDIN_DATA") ?? Path.Combine(Path.GetTempPath(), "standin-data"); Directory.CreateDirectory(p); return p; }
        }
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("[OpenURL] " + url); }
        /// <summary>Ends the run; as in Unity, PlayerPrefs are written on quitting.</summary>
        public static void Quit() { HasQuit = true; Debug.Log("[Application.Quit]"); PlayerPrefs.Save(); }
        internal static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        /// <summary>By build index: the scenes in the order the host registered them.</summary>
        public static void LoadLevel(int index) { var names = Engine.SceneNames.ToList(); if (index >= 0 && index < names.Count) LoadLevel(names[index]); else Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings."); }
        public static void CaptureScreenshot(string filename) { ScreenCapture.CaptureScreenshot(filename); }
    }

    internal static class ScreenCapture
    {
        /// <summary>Writes a blank placeholder PNG of the screen's size: nothing is rendered here.</summary>
        internal static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, BlankPng.Make(Screen.width, Screen.height));
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The same fixed identifier on every machine, unlike Unity, which gives one per device.
        /// </summary>
        public static string deviceUniqueIdentifier { get; } = "standin-device-0001";
    }

    /// <summary>PlayerPrefs kept in memory; Save writes them to the file that STANDIN_PREFS (or the data folder) names, read again at the next start.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        internal static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("STANDIN_PREFS") ?? Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }
        static Dictionary<string, object> Prefs
        {
            get { if (prefs == null) Load(); return prefs; }
        }
        /// <summary>Reads the saved file again (what a new start of the program sees).</summary>
        public static void Load()
        {
            prefs = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Uri.UnescapeDataString(p[1]), val = Uri.UnescapeDataString(p[2]);
                prefs[key] = p[0] == "i" ? int.Parse(val, CultureInfo.InvariantCulture)
                    : p[0] == "f" ? float.Parse(val, CultureInfo.InvariantCulture) : (object)val;
            }
        }
        /// <summary>Forgets everything in memory, without touching the file.</summary>
        public static void Forget() { prefs = new Dictionary<string, object>(); }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int def) { return Prefs.TryGetValue(key, out var v) && v is int i ? i : def; }
        public static float GetFloat(string key, float def) { return Prefs.TryGetValue(key, out var v) && v is float f ? f : def; }
        public static string GetString(string key) { return GetString(key, ""); }
        internal static string GetString(string key, string def) { return Prefs.TryGetValue(key, out var v) && v is string s ? s : def; }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Prefs.Select(kv =>
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
                + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
    }

    /// <summary>Resources.Load answers with what the host registered under that name.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) { registry[path] = asset; }
        public static Object Load(string path) { return registry.TryGetValue(path, out var o) && o ? o : null; }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        int mask;
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
        /// <summary>Layers beyond Unity's built-in ones are given the next free index on first use, as a project's layer list would.</summary>
        public static int NameToLayer(string name)
        {
            int i = names.IndexOf(name);
            if (i >= 0 && name != "") return i;
            if (names.Count >= 32) return -1;
            names.Add(name);
            return names.Count - 1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { sceneName = Engine.ActiveScene }; }
        /// <summary>Loads at the end of the frame, as Unity does: names match without regard to case.</summary>
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}
