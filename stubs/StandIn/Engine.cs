// The stand-in engine's own machinery (not Unity's code): the registry of live objects, the frame loop
// (Start, Update, coroutines, LateUpdate, OnGUI, end of frame, deferred Destroy, scene loading),
// and the scheduler that the SDK stand-ins use. A host program drives it with Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<(float at, Action action)> scheduled = new List<(float, Action)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static string pendingScene;
        static List<Component> deferredAwake;

        public static string ActiveScene { get; internal set; } = "";
        public static int FrameCount { get; private set; }
        public static float FrameSeconds = 1f / 30f;

        /// <summary>Registers the code that builds the scene of that name (engine scenes are not written).</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static bool HasScene(string name) { return scenes.ContainsKey(name); }
        public static IEnumerable<string> SceneNames { get { return scenes.Keys; } }

        /// <summary>Runs the action on the main loop once that many real seconds have passed.</summary>
        public static void Schedule(float seconds, Action action) { scheduled.Add((Time.unscaledTime + seconds, action)); }

        /// <summary>Raised at Reset, so that stand-ins holding static state start afresh too.</summary>
        public static event Action Resetting;

        /// <summary>Destroys every object, forgets scheduled work and resets time and input: a fresh start.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); components.Clear(); destroyQueue.Clear(); scheduled.Clear();
            pendingScene = null; ActiveScene = ""; FrameCount = 0;
            Time.ResetClock();
            Input.ResetAll();
            GUI.ResetAll();
            Physics.ResetTriggers();
        }

        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToList(); }
        internal static IEnumerable<Component> AllComponents() { return components.Where(c => !c.destroyed).ToList(); }
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Register(Component c) { components.Add(c); }

        // ---- lifecycle -------------------------------------------------------------------------

        internal static void Awaken(Component c)
        {
            if (deferredAwake != null) { deferredAwake.Add(c); return; }
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            c.EngineAwake();
            Messages.Call(c, "Awake");
            if (c is Behaviour b && b.enabledFlag && !c.destroyed && c.gameObject.activeInHierarchy) Messages.Call(c, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                var g = t.gameObject;
                if (g != go && !g.activeSelf) continue;
                if (g != go && !ParentsActiveUpTo(t, go)) continue;
                foreach (var c in g.components.ToList())
                {
                    if (c.destroyed) continue;
                    if (active)
                    {
                        if (!c.awoken) Awaken(c);
                        else if (c is Behaviour b && b.enabledFlag) Messages.Call(c, "OnEnable");
                    }
                    else
                    {
                        if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                        if (c.awoken && c is Behaviour b && b.enabledFlag) Messages.Call(c, "OnDisable");
                    }
                }
            }
        }
        static bool ParentsActiveUpTo(Transform t, GameObject top)
        {
            for (Transform p = t.parent; p != null && p.gameObject != top; p = p.parent) if (!p.gameObject.activeSelf) return false;
            return true;
        }

        internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add((obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var ch in go.transform.children.ToList()) DestroyNow(ch.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToList()) DestroyComponent(c, active);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (active && c.awoken && c is Behaviour b && b.enabledFlag) Messages.Call(c, "OnDisable");
            if (c.awoken) Messages.Call(c, "OnDestroy");
            c.destroyed = true;
            components.Remove(c);
        }

        // ---- coroutines ------------------------------------------------------------------------

        /// <summary>Runs the coroutine until its next wait.</summary>
        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                co.yieldFrame = FrameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }
        static void Finish(Coroutine co) { co.done = true; co.owner?.coroutines.Remove(co); }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.yieldFrame == FrameCount) return false;
            switch (w)
            {
                case WaitForSeconds _: return Time.time >= co.resumeAt;
                case Coroutine other: return other.done;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
            {
                foreach (var co in mb.coroutines.ToList())
                {
                    if (co.done || mb.destroyed) continue;
                    if (Ready(co, endOfFrame)) Advance(co);
                }
            }
        }

        // ---- the frame -------------------------------------------------------------------------

        /// <summary>Runs one frame of the given real length.</summary>
        public static void Step(float dt)
        {
            FrameCount++;
            Time.Advance(dt);
            Input.BeginFrame();

            foreach (var s in scheduled.Where(s => s.at <= Time.unscaledTime).ToList())
            {
                scheduled.Remove(s);
                Safe(s.action);
            }
            RunStarts();
            Physics.MouseEvents();
            Physics.TriggerEvents();
            ForEachLive("Update");
            RunCoroutines(false);
            ForEachLive("LateUpdate");
            GUI.BeginPass();
            // OnGUI is sent once per frame here; Unity sends it at least twice per frame, once for
            // the layout event and once for the repaint event, and again for input events.
            ForEachLive("OnGUI");
            GUI.EndPass();
            RunCoroutines(true);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
            if (pendingScene != null) LoadNow();
        }

        /// <summary>Runs frames for that many seconds of real time.</summary>
        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameSeconds - 1e-4));
            for (int i = 0; i < n; i++) Step(FrameSeconds);
        }
        public static void Frames(int n) { for (int i = 0; i < n; i++) Step(FrameSeconds); }

        static void RunStarts()
        {
            foreach (var c in components.ToList())
            {
                if (c.started || c.destroyed || !c.awoken || !(c is MonoBehaviour mb) || !mb.enabledFlag || !c.gameObject.activeInHierarchy) continue;
                c.started = true;
                object r = Messages.Invoke(c, "Start", null, false);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
        }

        static void ForEachLive(string message)
        {
            foreach (var c in components.ToList())
            {
                if (c.destroyed || !c.started || !(c is MonoBehaviour mb) || !mb.enabledFlag || !c.gameObject.activeInHierarchy) continue;
                Messages.Call(c, message);
            }
        }

        internal static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // ---- scenes ----------------------------------------------------------------------------

        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = name;
        }

        /// <summary>Loads a scene at once (the host's start): destroys what is not kept and builds the scene.</summary>
        public static void LoadScene(string name)
        {
            RequestScene(name);
            if (pendingScene != null) LoadNow();
        }

        static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (var go in objects.Where(o => !o.destroyed && o.transform.parent == null && !o.keepOnLoad).ToList()) DestroyNow(go);
            destroyQueue.RemoveAll(d => !Object.Alive(d.obj));
            ActiveScene = scenes.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            // As in a loaded scene, every object and field is in place before the first Awake.
            deferredAwake = new List<Component>();
            Safe(scenes[ActiveScene]);
            var wake = deferredAwake;
            deferredAwake = null;
            foreach (var c in wake)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Awaken(c);
        }
    }
}
