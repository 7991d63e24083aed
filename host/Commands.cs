// The host's typed commands: frames N, wait SECONDS, click LABEL, tap OBJECTNAME, key KEYCODE, type TEXT,
// msg OBJECT METHOD [ARG], show, scene NAME, quit.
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
        /// <summary>Runs one command line; false on quit.</summary>
        public static bool Run(string line, TextWriter output)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string verb = line.Split(' ')[0].ToLowerInvariant();
            string rest = line.Length > verb.Length ? line.Substring(verb.Length + 1).Trim() : "";
            switch (verb)
            {
                case "frames": Frames(int.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "click": GUI.Click(rest); Frames(3); break;
                case "tap":
                    GameObject go = GameObject.Find(rest);
                    if (go == null) output.WriteLine("no active object named " + rest);
                    else if (!Driver.Tap(go)) output.WriteLine(rest + " is not under any camera");
                    else Frames(4);
                    break;
                case "key": Driver.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); Frames(3); break;
                case "type": Driver.Type(rest); Frames(2); break;
                case "msg":
                    string[] p = rest.Split(new[] { ' ' }, 3);
                    GameObject target = GameObject.Find(p[0]);
                    if (target == null) output.WriteLine("no active object named " + p[0]);
                    else if (p.Length > 2) target.SendMessage(p[1], Arg(p[2]));
                    else target.SendMessage(p[1]);
                    Frames(1);
                    break;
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
