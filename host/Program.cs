// The start: registers the scenes it offers, loads the one named on the command line (AdinCubeExample
// when none is named), runs the frame loop and takes typed commands from standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scenes.RegisterAll();
            string scene = args.Length > 0 ? args[0] : "AdinCubeExample";
            if (!Engine.HasScene(scene))
            {
                Console.Error.WriteLine("unknown scene " + scene + "; offered: " + string.Join(", ", Engine.SceneNames));
                return 2;
            }
            Engine.LoadScene(scene);
            Engine.Frames(3);
            Commands.Show(Console.Out);
            string line;
            while (!Application.HasQuit && (line = Console.ReadLine()) != null)
            {
                if (!Commands.Run(line, Console.Out)) break;
            }
            // The program ends: as in Unity, PlayerPrefs are written on quitting.
            PlayerPrefs.Save();
            return 0;
        }
    }
}
