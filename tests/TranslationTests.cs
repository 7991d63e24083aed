/*
 * Covers the language and config download, the Loading scene, keyboard shortcuts and the testing
 * helper. Serve, serverDir and AwaitDownloads set up and await the server's files, while the
 * PlayerPrefs keys LanVersionXX and locXX hold the cached version and text for each language. When
 * no text is known, Trl.Get returns the key itself, as the check for "tLoading" shows. NewStart
 * and Engine.Reset are used to check what a later start reads back from PlayerPrefs.
 */
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TranslationTests : ShopGameTest
    {
        /// <summary>
        /// The helper is looked up on every access, so it throws a NullReferenceException if the
        /// scene has no "TranslateUpdater" object.
        /// </summary>
        static TranslateUpdater Updater { get { return GameObject.Find("TranslateUpdater").GetComponent<TranslateUpdater>(); } }

        /// <summary>
        /// Reruns the version check coroutine and waits for the downloads it starts.
        /// </summary>
        static void CheckServerAgain()
        {
            Updater.StartCoroutine(Updater.LoadLanguageVersions());
            AwaitDownloads();
        }

        [Fact]
        public void NewerServerTextIsStoredAndShownWhileEqualOrFailedDownloadsKeepIt()
        {
            // every entry ends with ';', as the list's format allows
            Serve("EN,English,1200;GE,Deutsch,1300;@@@@V2\n", "tLoading=Loading new\ntCash=Money\n");
            PlayerPrefs.SetString("sceneToLoad", "shop");
            Load("start");
            AwaitDownloads();
            // After the first download, the listed version 1200 is stored for EN.
            Assert.Equal(1200, PlayerPrefs.GetInt("LanVersionEN"));
            Assert.Equal("Loading new", Trl.Get("tLoading"));
            Load("Loading");
            Assert.Equal("Loading new", Text("Loading"));

            // The list still says 1200, so the changed file is not fetched; the count of "Download
            // new version" lines stays at 1 and the text stays the same.
            File.WriteAllText(Path.Combine(serverDir, "locEN.txt"), "tLoading=Other\n");
            CheckServerAgain();
            Assert.Equal(1, Debug.Lines.Count(l => l.text.StartsWith("Download new version")));
            Assert.Equal("Loading new", Trl.Get("tLoading"));

            // The version is raised to 1300 but the file is deleted; the second download is
            // attempted and fails, so the stored version stays 1200 and the old text stays in use.
            File.WriteAllText(Path.Combine(serverDir, "languagesV2.txt"), "EN,English,1300");
            File.Delete(Path.Combine(serverDir, "locEN.txt"));
            CheckServerAgain();
            Assert.Equal(2, Debug.Lines.Count(l => l.text.StartsWith("Download new version")));
            Assert.Equal(1200, PlayerPrefs.GetInt("LanVersionEN"));
            Assert.Equal("Loading new", Trl.Get("tLoading"));
            NoErrors();
        }

        [Fact]
        public void OlderCachedTextIsDroppedAndTheForcedLanguageIsUsed()
        {
            Load("languageSelect");
            // The ForceLanguage component on the "English" object is pointed at "GE" before Force
            // is called.
            var force = GameObject.Find("English").GetComponent<ForceLanguage>();
            force.language = "GE";
            force.Force();
            // With version 1000 cached, the start is expected to remove both keys and fall back to
            // the bare key text.
            PlayerPrefs.SetInt("LanVersionGE", 1000);
            PlayerPrefs.SetString("locGE", "tLoading=Alt");
            PlayerPrefs.SetString("sceneToLoad", "shop");
            Load("start");
            Assert.Equal("GE", Trl.ID());
            Assert.False(PlayerPrefs.HasKey("LanVersionGE") || PlayerPrefs.HasKey("locGE"));
            Assert.Equal("tLoading", Trl.Get("tLoading"));

            // With version 1103, ClearOldVersion keeps the cached text, and Refresh is needed
            // before Get returns it.
            PlayerPrefs.SetInt("LanVersionGE", 1103);
            PlayerPrefs.SetString("locGE", "tLoading=Laden");
            Updater.ClearOldVersion();
            Trl.Refresh();
            Assert.Equal("Laden", Trl.Get("tLoading"));
        }

        [Fact]
        public void ConfigBlockReachesAdManagerAndGameConfig()
        {
            // The config lines follow the language list, and the translation argument is null.
            Serve("EN,English,1000@@@@V2\nRewardPriorityConfig=* 0 100000 0 1000\nRewardPriorityConfig=GE 0 100000 1000 0\nIronSourceConfig=0 0\nFreeBonusItemSku=*\nMissionBonus=250\nrate=1.5\n", null);
            PlayerPrefs.SetString("sceneToLoad", "shop");
            Load("start");
            AwaitDownloads();
            Assert.True(GameConfig.IsLoaded());
            // The lookup ignores case: "missionbonus" finds MissionBonus and "Rate" finds rate.
            Assert.Equal(250, GameConfig.GetConfigValueAsInt("missionbonus"));
            Assert.Equal(1.5f, GameConfig.GetConfigValueAsFloat("Rate"));
            // Repeated keys are kept in their order, and a missing key gives an empty string.
            Assert.Equal(new[] { "* 0 100000 0 1000", "GE 0 100000 1000 0" }, GameConfig.GetConfigValues("RewardPriorityConfig"));
            Assert.Equal("", GameConfig.GetConfigValue("Missing"));
            Assert.True(ShopManagerBase.HaveFreeBonusItem());
            // The RewardPriorityConfig values are stored in PlayerPrefs joined by newlines.
            Assert.Equal("* 0 100000 0 1000\nGE 0 100000 1000 0", PlayerPrefs.GetString("RewardPriorityConfig"));
            Assert.False(Logged("Download new version"));

            // The next start takes the networks and their order from it.
            Engine.Reset();
            NewStart();
            // The log is cleared so that only the second start's lines are checked.
            Debug.Lines.Clear();
            Load("start");
            Assert.True(Logged("Ads: Reward config from PlayerPrefs"));
            Assert.False(Logged("IronSource.Agent.init"));
            NoErrors();
        }

        [Fact]
        public void LoadingShowsItsTextThenLoadsTheStoredSceneOrQuits()
        {
            PlayerPrefs.SetString("sceneToLoad", "shop");
            Load("Loading");
            // With no translation loaded, the label shows the key itself.
            Assert.Equal("tLoading", Text("Loading"));
            Run(0.3f);
            // At about 0.3 s the scene has not changed yet; by 0.6 s it has switched to the stored
            // "shop".
            Assert.Equal("Loading", Engine.ActiveScene);
            Run(0.3f);
            Assert.Equal("shop", Engine.ActiveScene);

            Load("LoadingExit");
            Assert.Equal("Exiting...", Text("Loading"));
            // The quit is expected to come within 0.6 s, not at load.
            Assert.False(Application.HasQuit);
            Run(0.6f);
            Assert.True(Application.HasQuit);
            NoErrors();
        }

        [Fact]
        public void ShortcutsLookUpNameCustomiseSaveLoadAndReset()
        {
            Assert.Equal(KeyCode.F1, KeyboardShortcuts.GetKeyCode(KbdShortcut.KeyboardHelp));
            Assert.Equal(KeyCode.C, KeyboardShortcuts.GetKeyCode(KbdShortcut.Testing_Cash));
            Assert.Equal("0", KeyboardShortcuts.GetKeyName(KbdShortcut.Testing_AllUpdatesOff));
            Assert.Equal("F1", KeyboardShortcuts.GetKeyName(KbdShortcut.KeyboardHelp));
            // A tKeyName_F1 entry in the cached text overrides the shown key name once Refresh
            // reloads it.
            PlayerPrefs.SetString("locEN", "tKeyName_F1=Help key");
            Trl.Refresh();
            Assert.Equal("Help key", KeyboardShortcuts.GetKeyName(KbdShortcut.KeyboardHelp));

            // Tab belonged to ShowHidePanel: it is freed.
            KeyboardShortcuts.SetCustomShortcutKey(KbdShortcut.Pause, KeyCode.Tab);
            KeyboardShortcuts.SetCustomShortcutKey(KbdShortcut.Back, KeyCode.Backspace);
            KeyboardShortcuts.SaveCustomChanges();
            Assert.Contains("Pause", PlayerPrefs.GetString("shortcuts"));

            NewStart();
            Assert.Equal(KeyCode.Tab, KeyboardShortcuts.GetKeyCode(KbdShortcut.Pause));
            Assert.Equal(KeyCode.None, KeyboardShortcuts.GetKeyCode(KbdShortcut.ShowHidePanel));
            Assert.Equal(KeyCode.Backspace, MUI_Input.backKeyCode);
            // Blocking clears the back key, and UpdateBackShortcut restores the custom Backspace.
            KeyboardShortcuts.BlockBackShortcut();
            Assert.Equal(KeyCode.None, MUI_Input.backKeyCode);
            KeyboardShortcuts.UpdateBackShortcut();
            Assert.Equal(KeyCode.Backspace, MUI_Input.backKeyCode);

            KeyboardShortcuts.ResetCustomShortcuts();
            // Resetting brings back the default Pause key and Escape as the back key.
            Assert.Equal(KeyCode.Pause, KeyboardShortcuts.GetKeyCode(KbdShortcut.Pause));
            Assert.Equal(KeyCode.Escape, MUI_Input.backKeyCode);
        }

        [Fact]
        public void TestingHelperCyclesResolutionsHidesTheUiAndTakesScreenshots()
        {
            PlayerPrefs.SetString("sceneToLoad", "shop");
            Load("start");
            Run(0.6f);
            Assert.Equal("shop", Engine.ActiveScene);
            TestingHelper helper = TestingHelper.instance;
            Assert.True(helper && helper.name == "TestingHelper");
            // A second TestingHelper is expected to be removed within two frames, leaving the
            // first as the only instance.
            new GameObject("SecondHelper").AddComponent<TestingHelper>();
            Frames(2);
            // The GameObject is converted to bool, so a missing object counts as false.
            Assert.False(GameObject.Find("SecondHelper"));

            var res = MUI_setup_Scaler.testResolutions;
            // After Length + 1 calls to NextResolution, the index is expected to be back at 0.
            for (int i = 0; i <= res.Length; i++) GameObject.Find("TestingHelper").SendMessage("NextResolution");
            Assert.Equal(0, MUI_setup_Scaler.currTestResolutionsIndex);
            Assert.Equal(res[0].width, Screen.width);

            helper.HideUI(true);
            Assert.True(helper.IsUIHidden());
            Assert.False(GameObject.Find("MUI_Camera"));
            helper.HideUI(false);
            Assert.True(GameObject.Find("MUI_Camera"));

            // With numbering prepared, the first shot is named Screenshot_0001_ plus the current
            // resolution's name.
            helper.PrepareScreenShotNum(false);
            helper.TakeScreenshot("");
            Assert.True(File.Exists(Path.Combine(dataDir, "Screenshot_0001_" + res[0].screenshotName + ".png")));
            helper.StartCoroutine(helper.TakeScreenshotAllRes());
            // Ten frames are allowed for each resolution; afterwards the last resolution stays
            // selected and the time scale is expected back at 1.
            Frames(10 * res.Length);
            Assert.Equal(res.Length - 1, MUI_setup_Scaler.currTestResolutionsIndex);
            Assert.Equal(1f, Time.timeScale);
            Assert.All(res, r => Assert.True(File.Exists(Path.Combine(dataDir, "Screenshot_0001_" + r.screenshotName + ".png"))));
            // a shot after them is named by the last resolution, which stays set
            helper.TakeScreenshot("_after");
            Assert.True(File.Exists(Path.Combine(dataDir, "Screenshot_0001_" + res[res.Length - 1].screenshotName + "_after.png")));
            NoErrors();
        }
    }
}
