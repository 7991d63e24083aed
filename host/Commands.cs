// The host's typed commands: frames N, wait SECONDS, click LABEL, tap OBJECTNAME, key KEYCODE, type TEXT,
// msg OBJECT METHOD [ARG], wheel AMOUNT, drag OBJECTNAME DX DY, pinch PIXELS, show, scene NAME, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Commands
    {
        /// <summary>A typed command's bad or missing argument; the message says what was wrong.</summary>
        class BadArgument : Exception { public BadArgument(string message) : base(message) { } }

        /// <summary>Runs one command line; false on quit. A bad or missing argument is reported in one line.</summary>
        public static bool Run(string line, TextWriter output)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string verb = line.Split(' ')[0].ToLowerInvariant();
            string rest = line.Length > verb.Length ? line.Substring(verb.Length + 1).Trim() : "";
            try { return Run(verb, rest, output); }
            catch (BadArgument e) { output.WriteLine(e.Message); return true; }
        }

        static bool Run(string verb, string rest, TextWriter output)
        {
            switch (verb)
            {
                case "frames": Frames(Number<int>(rest, "frames N")); break;
                case "wait": Wait(Number<float>(rest, "wait SECONDS")); break;
                case "click": GUI.Click(rest); Frames(3); break;
                case "tap":
                    GameObject go = GameObject.Find(rest);
                    if (go == null) output.WriteLine("no active object named " + rest);
                    else if (!Driver.Tap(go)) output.WriteLine(rest + " is not under any camera");
                    else Frames(4);
                    break;
                case "key":
                    if (!Enum.TryParse(rest, true, out KeyCode k)) throw new BadArgument("key KEYCODE: no key named '" + rest + "' (KeyCode names, e.g. Escape)");
                    Driver.Key(k); Frames(3);
                    break;
                case "type": Driver.Type(rest); Frames(2); break;
                case "msg":
                    string[] p = rest.Split(new[] { ' ' }, 3);
                    if (p.Length < 2) throw new BadArgument("msg OBJECT METHOD [ARG]: missing METHOD");
                    GameObject target = GameObject.Find(p[0]);
                    if (target == null) output.WriteLine("no active object named " + p[0]);
                    else if (p.Length > 2) target.SendMessage(p[1], Arg(p[2]));
                    else target.SendMessage(p[1]);
                    Frames(1);
                    break;
                case "wheel": Driver.Wheel(Number<float>(rest, "wheel AMOUNT")); Frames(3); break;
                case "drag":
                    string[] d = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (d.Length < 3) throw new BadArgument("drag OBJECTNAME DX DY: missing argument");
                    string name = string.Join(" ", d.Take(d.Length - 2));
                    var by = new Vector2(Number<float>(d[d.Length - 2], "drag OBJECTNAME DX DY"), Number<float>(d[d.Length - 1], "drag OBJECTNAME DX DY"));
                    GameObject dragged = GameObject.Find(name);
                    Vector2? from = dragged ? Driver.ScreenPointOf(dragged) : null;
                    if (dragged == null) output.WriteLine("no active object named " + name);
                    else if (from == null) output.WriteLine(name + " is not under any camera");
                    else Drag(from.Value, by);
                    break;
                case "pinch": Pinch(Number<float>(rest, "pinch PIXELS")); break;
                case "show": Show(output); break;
                case "scene": Engine.LoadScene(rest); Frames(3); break;
                case "quit": return false;
                default: output.WriteLine("unknown command: " + verb); break;
            }
            return !Application.HasQuit;
        }

        static object Arg(string s)
        {
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
            if (bool.TryParse(s, out bool b)) return b;
            return s;
        }

        static T Number<T>(string s, string usage) where T : IParsable<T>
        {
            if (T.TryParse(s, CultureInfo.InvariantCulture, out T value)) return value;
            throw new BadArgument(usage + ": " + (s.Length == 0 ? "missing number" : "bad number '" + s + "'"));
        }

        /// <summary>Mouse down at a point, moved by that many pixels over five frames, then up.</summary>
        static void Drag(Vector2 from, Vector2 by)
        {
            Driver.MouseDown(from); Frames(1);
            for (int i = 1; i <= 5; i++) { Driver.MouseMove(from + by * (i / 5f)); Frames(1); }
            Driver.MouseUp(from + by); Frames(3);
        }

        /// <summary>Two fingers on the screen's middle moving apart by that many pixels over five frames
        /// (together when negative; they start far enough apart to end 100 pixels apart), then lifted.</summary>
        static void Pinch(float pixels)
        {
            var mid = new Vector2(Screen.width / 2f, Screen.height / 2f);
            var half = new Vector2((100 + Math.Max(0f, -pixels)) / 2, 0);
            var step = new Vector2(pixels / 10, 0);
            Driver.Touches(new Touch { fingerId = 0, position = mid - half, phase = TouchPhase.Began }, new Touch { fingerId = 1, position = mid + half, phase = TouchPhase.Began });
            Frames(1);
            for (int i = 0; i < 5; i++)
            {
                half += step;
                Driver.Touches(new Touch { fingerId = 0, position = mid - half, deltaPosition = step * -1f, phase = TouchPhase.Moved }, new Touch { fingerId = 1, position = mid + half, deltaPosition = step, phase = TouchPhase.Moved });
                Frames(1);
            }
            Driver.Touches();
            Frames(3);
        }

        static void Frames(int n) { for (int i = 0; i < n && !Application.HasQuit; i++) Engine.Step(Engine.FrameSeconds); }

        /// <summary>Runs that many seconds of frames; while a web request is out, frames also take real time.</summary>
        static void Wait(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / Engine.FrameSeconds));
            for (int i = 0; i < n && !Application.HasQuit; i++)
            {
                if (WWW.InFlight > 0) Thread.Sleep((int)(Engine.FrameSeconds * 1000));
                Engine.Step(Engine.FrameSeconds);
            }
        }

        /// <summary>Prints what the screen holds: the IMGUI items of the last pass and the active texts.</summary>
        public static void Show(TextWriter output)
        {
            output.WriteLine("== scene " + Engine.ActiveScene + " ==");
            foreach (var item in GUI.LastPass) output.WriteLine("  " + item);
            foreach (var tm in Object.FindObjectsOfType<TextMesh>().Where(t => t.GetComponent<Renderer>() == null || t.GetComponent<Renderer>().enabled))
                output.WriteLine("  Text " + tm.name + ": " + tm.text);
            foreach (var t in Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.enabled))
                output.WriteLine("  Text " + t.name + ": " + t.text);
        }
    }
}
