/*
 * Resets the shared static engine state before each test and checks the log after it; an assembly
 * attribute runs tests one at a time because that state is shared. Each instance gets its own
 * prefs file, which the STANDIN_PREFS variable points at and Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts on a fresh stand-in engine with empty PlayerPrefs and the host's scenes, and
    /// ends with no error or exception logged.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// The GUID makes the file name unique for each test instance.
        /// </summary>
        protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "standin-test-" + Guid.NewGuid().ToString("N") + ".txt");

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("STANDIN_PREFS", prefsFile);
            Debug.Echo = false;
            Engine.Reset();
            PlayerPrefs.Forget();
            Debug.Lines.Clear();
            AudioSource.Played.Clear();
            // Seed 7 makes random values repeat from run to run.
            UnityEngine.Random.InitState(7);
            MUI_data.Init();
            Application.OpenedUrls.Clear();
            Application.HasQuit = false;
            Host.Scenes.RegisterAll();
        }

        public virtual void Dispose()
        {
            // Every test fails here if an error or exception was logged, even when the test never
            // calls NoErrors itself.
            NoErrors();
            Engine.Reset();
            if (File.Exists(prefsFile)) File.Delete(prefsFile);
        }

        /// <summary>
        /// Two frames are stepped after the load before the scene is checked.
        /// </summary>
        protected static void Load(string scene) { Engine.LoadScene(scene); Engine.Frames(2); }
        protected static void Frames(int n) { Engine.Frames(n); }
        protected static void Run(float seconds) { Engine.Run(seconds); }
        protected static void Click(string label) { GUI.Click(label); Engine.Frames(3); }
        protected static GuiItem Item(string text) { return GUI.LastPass.FirstOrDefault(i => i.Text == text); }
        protected static bool Shows(string text) { return GUI.LastPass.Any(i => i.Text == text); }
        protected static bool Logged(string text) { return Debug.Lines.Any(l => l.text.Contains(text)); }
        protected static void NoErrors()
        {
            // Only Exception and Error entries count, and their texts become the failure message.
            var bad = Debug.Lines.Where(l => l.type == LogType.Exception || l.type == LogType.Error).Select(l => l.text).ToList();
            Assert.True(bad.Count == 0, string.Join("\n", bad));
        }
    }
}
