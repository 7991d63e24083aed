// The start: registers the scenes it offers, sets the mission and difficulty named after the scene
// (0 when none; the game's map screen that picks them is not among the files), loads the scene named
// on the command line (AdinCubeExample when none is named), runs the frame loop and takes typed
// commands from standard input, one a line.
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
            // Difficulties 0 to 4: the length of MissionManager's difficulty tables.
            if (!ReadIndex(args, 1, "mission", MissionManager.GetMissionsNum(), out MissionManager.mission)
                || !ReadIndex(args, 2, "difficulty", 5, out MissionManager.difficulty)) return 2;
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

        static bool ReadIndex(string[] args, int at, string name, int count, out int value)
        {
            value = 0;
            if (args.Length <= at) return true;
            if (int.TryParse(args[at], NumberStyles.None, CultureInfo.InvariantCulture, out value) && value < count) return true;
            Console.Error.WriteLine(name + " must be a whole number from 0 to " + (count - 1) + ", not " + args[at]);
            return false;
        }
    }
}
