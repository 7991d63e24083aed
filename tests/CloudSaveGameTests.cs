/*
 * Tests cloud saving: the save string format and how saves compare, the ImportExport, Leaderboards
 * and MyGPGS test scenes, the connection test against the test server, the Back button's detour
 * through language choice, and the cloud pop-up on the main menu. The first test builds the save
 * from SaveWrapper keys and checks both directions: export, counting, preview and comparison, then
 * import back into the keys. The scene tests sign in, run a few seconds, and check the labels, the
 * logs and which of the Import and Export buttons is active.
 */
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CloudSaveGameTests : CloudTest
    {
        [Fact]
        public void SaveStringWithUpgradesAndMissionsCountsPreviewsComparesAndApplies()
        {
            Load("CloudSave");
            CloudSave_GameInterface game = CloudSave_GameInterface.instance;
            SaveWrapper.SetInt("Cash", 700);
            SaveWrapper.SetInt("Upgrade3", 1);
            SaveWrapper.SetInt("Upgrade7", 1);
            SaveWrapper.SetInt("Mission0", 120);
            SaveWrapper.SetInt("WaveMax0", 10);
            SaveWrapper.SetInt("Mission1001", 50);
            SaveWrapper.SetInt("WaveMax1001", 8);
            string save = game.ExportGameSave();
            // Layout: cash, then "Upg" with the upgrade numbers up to "End", then "Mis" with a
            // triple of mission id, mission value and wave max for each mission up to "End", then
            // the Shield, AnyUnit and OtherSaveChanges counters; every field ends with "&".
            Assert.Equal("Cash&700&Upg&3&7&End&Mis&0&120&10&1001&50&8&End&Shield&0&AnyUnit&0&OtherSaveChanges&0&", save);
            int[] data = new int[6];
            SaveLoad.CountSaveData(save, data);
            // Worked counts: cash 700, two upgrades, two missions, and 170 = 120 + 50, the sum of
            // the mission values.
            Assert.Equal(new[] { 700, 2, 2, 5, 170, 0 }, data);
            // The preview shows the first five counts, one per line, with the first and fifth
            // formatted as cash.
            Assert.Equal(Format.Cash(700) + "\n2\n2\n5\n" + Format.Cash(170), game.GetSavePreview(save));

            // moreUpgrades adds upgrade 1; moreMissions adds mission 2 with value 10 and wave max
            // 14.
            string moreUpgrades = save.Replace("Upg&3&", "Upg&1&3&");
            string moreMissions = save.Replace("Mis&", "Mis&2&10&14&");
            // A save with strictly fewer upgrades is Worse, and the reverse is Better. Less cash
            // with more missions against more upgrades is a Conflict. An empty save is Worse than
            // a real one. More cash alone is Better.
            Assert.Equal(CloudSave_GameInterface.CompareSaveResult.Worse, game.CompareSave(save, moreUpgrades));
            Assert.Equal(CloudSave_GameInterface.CompareSaveResult.Better, game.CompareSave(moreUpgrades, save));
            Assert.Equal(CloudSave_GameInterface.CompareSaveResult.Conflict, game.CompareSave(moreMissions.Replace("Cash&700", "Cash&9"), moreUpgrades));
            Assert.Equal(CloudSave_GameInterface.CompareSaveResult.Worse, game.CompareSave("", save));
            Assert.Equal(CloudSave_GameInterface.CompareSaveResult.Better, game.CompareSave(save.Replace("Cash&700", "Cash&800"), save));

            game.ImportGameSave(moreMissions);
            // The import sets the upgrades listed in the string (3 and 7), adds mission 2 and
            // leaves mission 1001 at 50.
            Assert.True(SaveWrapper.HasKey("Upgrade3") && SaveWrapper.HasKey("Upgrade7") && !SaveWrapper.HasKey("Upgrade1"));
            Assert.Equal(14, SaveWrapper.GetInt("WaveMax2"));
            Assert.Equal(50, SaveWrapper.GetInt("Mission1001"));
            Assert.Equal(2, SaveWrapper.GetInt("OtherSaveChanges"));
            game.ImportGameSave(save);
            // Importing the first save again removes Mission2, so missions that are not in the
            // string are cleared.
            Assert.False(SaveWrapper.HasKey("Mission2"));
        }

        [Fact]
        public void ImportExportSignsInPreviewsImportsAndExports()
        {
            MyGPGS.Instance.SignIn();
            Run(1f);
            // The cloud holds the larger save and the local save is smaller, so only Import is
            // offered; after the local save grows, only Export is.
            MyGPGS.Instance.SaveToCloud(0, SaveWith(900, 3, 1));
            Local(100, 1, 0);
            Load("ImportExport");
            Assert.Equal("tSigningIn", Text("Text"));
            Run(3f);
            Assert.Equal("tSignedIn", Text("Text"));
            Assert.Equal("$100\n1\n0\n0\n$0", Text("Local"));
            Assert.Equal("$900\n3\n1\n3\n$100", Text("Cloud"));
            Assert.True(Active("Import") && !Active("Export"));
            Tap("Import");
            Assert.Equal("tGameImported", Text("Text"));
            Assert.Equal(900, SaveWrapper.GetInt("Cash"));

            Local(1000, 5, 2);
            Load("ImportExport");
            Run(3f);
            Assert.True(Active("Export") && !Active("Import"));
            Tap("Export");
            Assert.Equal("tGameExported", Text("Text"));
            // Export uploads the current save string to slot 0.
            Assert.Equal(SaveLoad.CreateSaveString(), MyGPGS.Instance.GetData(0));
            Assert.Equal("$1000\n5\n2\n6\n$200", Text("Cloud"));
        }

        [Fact]
        public void LeaderboardsSignInAndShowThem()
        {
            Load("Leaderboards");
            Assert.Equal("tSigningIn", Text("Text"));
            Run(3f);
            Assert.True(MyGPGS.Instance.IsSignedIn());
            Assert.True(Logged("[MyGPGS] leaderboards:"));
            Assert.Equal("tSignedIn", Text("Text"));
        }

        [Fact]
        public void MyGpgsTestPanelButtonsAndLabels()
        {
            Load("MyGPGS_Test");
            Assert.True(Shows("Not signed in.") && Shows("Not downloaded"));
            Click("UnlockAchievement");
            Assert.True(Logged("UnlockAchievement: not signed in"));
            Click("Login");
            Run(1f);
            Assert.True(Shows("Signed in!"));
            Click("UnlockAchievement");
            Click("IncrementAchievement");
            Assert.True(Logged("achievement ACHIEVEMENT_ID unlocked") && Logged("INCREMENTABLE_ACHIEVEMENT_ID at 1 steps"));
            Click("SubmitScore");
            // Each GUI.Type call fills the next text field in order: the empty strings pass over
            // the first three, and ".5" in the fourth is rejected because a score must be an
            // integer.
            GUI.Type(""); GUI.Type(""); GUI.Type(""); GUI.Type(".5");
            Frames(1);
            Click("SubmitScore");
            Assert.True(Logged("Score must be an integer"));
            Click("Show");
            Assert.True(Logged("leaderboard LEADERBOARD_ID: 900"));
            // The " 2" typed into the fifth field ends up in the cloud data, which reads back as
            // "Some data 2".
            GUI.Type(""); GUI.Type(""); GUI.Type(""); GUI.Type(""); GUI.Type(" 2");
            Frames(1);
            Click("SaveToCloud");
            Click("LoadFromCloud");
            Run(1f);
            Assert.True(Shows("Some data 2") && Shows("Downloaded"));
            Click("Logout");
            Assert.True(Shows("Not signed in."));
        }

        [Fact]
        public void ConnectionTestShowsTheServersAnswer()
        {
            Engine.LoadScene("ConnectionTest");
            Frames(1);
            // The label first shows the server being contacted; after Settle it holds the server's
            // reply.
            Assert.StartsWith("Connecting to: " + server.Url, Text("ConnectionTest"));
            Settle();
            Assert.Equal("OK\n", Text("ConnectionTest"));
        }

        [Fact]
        public void BackGoesThroughTheLanguageChoiceUntilALanguageIsStored()
        {
            Load("CloudSave");
            // With no language stored, Back goes to languageSelect. Choosing English stores "EN"
            // and opens mainmenu, and after that Back goes straight to mainmenu.
            Tap("Select_Back");
            Assert.Equal("languageSelect", Engine.ActiveScene);
            Tap("English");
            Assert.Equal("EN", PlayerPrefs.GetString("Language"));
            Assert.Equal("mainmenu", Engine.ActiveScene);
            Load("CloudSave");
            Tap("Select_Back");
            Assert.Equal("mainmenu", Engine.ActiveScene);
        }

        [Fact]
        public void PopUpCloudStaysAwayOnceCloudStorageWasUsed()
        {
            Load("mainmenu");
            Assert.True(Active("PopUpCloud"));
            Load("CloudSave");
            // A sign-up in CloudSave counts as using cloud storage, and after it the main menu no
            // longer shows PopUpCloud.
            SignUp("fay@example.org", "secret1");
            Load("mainmenu");
            Assert.False(Active("PopUpCloud"));
        }
    }
}
