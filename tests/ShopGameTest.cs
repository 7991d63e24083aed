using System;
using System.IO;
using System.Reflection;
using System.Threading;
using StandIn;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Base of the ads, shop and translation tests: the game's static state of those areas starts
    /// afresh (as at a new start of the program), screenshots go to a folder of the test's own, and
    /// a server stand-in serves the folder serverDir once Serve() is called.
    /// </summary>
    public abstract class ShopGameTest : GameTest
    {
        protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "standin-shop-" + Guid.NewGuid().ToString("N"));
        protected readonly string serverDir;
        GameServer server;

        protected ShopGameTest()
        {
            serverDir = Path.Combine(dataDir, "server");
            Directory.CreateDirectory(serverDir);
            Environment.SetEnvironmentVariable("STANDIN_DATA", dataDir);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9");
            NewStart();
        }

        static System.Collections.Generic.Dictionary<FieldInfo, object> firstValues;

        /// <summary>
        /// What a new start of the program sees: the static state of these areas as it was before
        /// any test ran (a type's initializer runs only once in a process, so its values are kept).
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void CaptureFirstValues()
        {
            firstValues = new System.Collections.Generic.Dictionary<FieldInfo, object>();
            foreach (var t in new[] { typeof(AdManager), typeof(KeyboardShortcuts), typeof(TestingHelper), typeof(MUI_setup_Scaler),
                typeof(GameConfig), typeof(TranslateUpdater), typeof(Trl), typeof(MUI_Input), typeof(ShopManagerBase) })
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral) firstValues[f] = f.GetValue(null);
        }

        protected static void NewStart()
        {
            foreach (var kv in firstValues)
            {
                object v = kv.Value;
                if (v is System.Collections.IList && !(v is Array)) v = Activator.CreateInstance(v.GetType());
                kv.Key.SetValue(null, v);
            }
        }

        /// <summary>Starts the server stand-in on serverDir and points the start scene at it.</summary>
        protected void Serve(string languages, string locEN)
        {
            File.WriteAllText(Path.Combine(serverDir, "languagesV2.txt"), languages);
            if (locEN != null) File.WriteAllText(Path.Combine(serverDir, "locEN.txt"), locEN);
            server = new GameServer(serverDir);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        }

        /// <summary>Runs frames until no web request is out (they take real time).</summary>
        protected static void AwaitDownloads()
        {
            for (int i = 0; i < 400 && (i < 3 || WWW.InFlight > 0); i++) { Thread.Sleep(5); Engine.Frames(1); }
            Engine.Frames(2);
        }

        protected static int Cash { get { return SaveWrapper.GetInt("Cash"); } }

        protected static string Text(string objectName) { return GameObject.Find(objectName).GetComponent<TextMesh>().text; }

        public override void Dispose()
        {
            base.Dispose();
            server?.Dispose();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            Screen.SetResolution(1280, 720, true);
            Time.timeScale = 1f;
            Application.systemLanguage = SystemLanguage.English;
            if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
        }
    }
}
