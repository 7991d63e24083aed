// The game's start: its persistent objects (TranslateUpdater, AdManager, TestingHelper, each kept
// across scenes by its own Start) and the loading screen, which loads PlayerPrefs "sceneToLoad".
// "Loading" is the loading screen alone, the one the menus go through; "LoadingExit" the one on quitting.
using System;
using StandIn;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static GameServer gameServer;

        /// <summary>
        /// The game server's address: GAME_SERVER_URL when set, else the server stand-in started here
        /// on this machine, serving the folder GAME_SERVER_DIR (default host/ServerFiles).
        /// </summary>
        public static string GameServerUrl()
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (!string.IsNullOrEmpty(url)) return url;
            if (gameServer == null) gameServer = new GameServer(Environment.GetEnvironmentVariable("GAME_SERVER_DIR") ?? "host/ServerFiles");
            return gameServer.Url;
        }

        static partial void RegisterStartScenes()
        {
            Engine.RegisterScene("start", () =>
            {
                Make("TranslateUpdater", typeof(TranslateUpdater)).GetComponent<TranslateUpdater>().serverUrl = GameServerUrl();
                Make("AdManager", typeof(AdManager));
                Make("TestingHelper", typeof(TestingHelper));
                LoadingScreen();
            });
            Engine.RegisterScene("Loading", LoadingScreen);
            Engine.RegisterScene("LoadingExit", () => Make("Loading", typeof(TextMesh), typeof(Loading)).GetComponent<Loading>().exitApp = true);
        }

        static void LoadingScreen()
        {
            Make("Loading", typeof(TextMesh), typeof(Loading), typeof(ShowAdsAtLoading));
        }
    }
}
