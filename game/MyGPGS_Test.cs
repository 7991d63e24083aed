/*
 * Draws a test panel for the MyGPGS singleton: sign in and out, unlock or increment achievements,
 * submit scores and open leaderboards, and save or load a string in cloud slot 0. Each OnGUI pass
 * forwards button presses to MyGPGS. It also copies text-field edits back into the public fields
 * that later presses read. Sign-in state, slot data and download state are read back from MyGPGS
 * on every pass and shown as labels.
 */
using UnityEngine;
using System;

public class MyGPGS_Test : MonoBehaviour {

    // The button skin
    public GUISkin skin;

    /// <summary>
    /// These are defaults editable in the Inspector; each one is overwritten by its text field
    /// below as the user types.
    /// </summary>
    public string achievementid = "ACHIEVEMENT_ID";
    public string achievementidIncr = "INCREMENTABLE_ACHIEVEMENT_ID";
    public string leaderboardid = "LEADERBOARD_ID";
    public string score = "900";
    public string data = "Some data";

    void OnGUI()
    {
        // Set the button skin
        if (skin != null)
            GUI.skin = skin;

        // BeginPage and EndPage must stay paired, because every GUILayout.BeginArea needs a
        // matching EndArea in the same pass.
        BeginPage(Screen.width / 1.1f, Screen.height / 1.01f);

        // Sign-in and Sign-out
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Login"))
        {
            MyGPGS.Instance.SignIn();
        }
        if (GUILayout.Button("Logout"))
        {
            MyGPGS.Instance.SignOut();
        }
        GUILayout.EndHorizontal();

        // Indicates if the user is signed in
        GUILayout.Label(MyGPGS.Instance.IsSignedIn() ? "Signed in!" : "Not signed in.");

        // Unlock an achievement
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("UnlockAchievement"))
        {
            MyGPGS.Instance.UnlockAchievement(achievementid);
        }
        achievementid = GUILayout.TextField(achievementid);
        GUILayout.EndHorizontal();

        // Increment an achievement
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("IncrementAchievement"))
        {
            // Each press adds exactly one step to the incremental achievement.
            MyGPGS.Instance.IncrementAchievement(achievementidIncr, 1);
        }
        achievementidIncr = GUILayout.TextField(achievementidIncr);
        GUILayout.EndHorizontal();

        // Leaderboard submit and show
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("SubmitScore"))
        {
            // Convert score to integer first
            try
            {
                // Convert.ToInt64 turns "900" into 900 but throws on text like "9.5" or "abc", or
                // on values beyond the long range. The catch turns such input into a log message.
                long submitScore = Convert.ToInt64(score);
                MyGPGS.Instance.SubmitScore(leaderboardid, submitScore);
            }
            catch
            {
                Debug.Log("Score must be an integer");
            }
        }
        if (GUILayout.Button("Show"))
        {
            MyGPGS.Instance.ShowLeaderboard(leaderboardid);
        }
        GUILayout.Label("ID: ");
        leaderboardid = GUILayout.TextField(leaderboardid);
        GUILayout.Label("Score: ");
        score = GUILayout.TextField(score);
        GUILayout.EndHorizontal();

        // Show achievements and leaderboards
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("ShowAchievements"))
        {
            MyGPGS.Instance.ShowAchievements();
        }
        if (GUILayout.Button("ShowLeaderboards"))
        {
            MyGPGS.Instance.ShowLeaderboards();
        }
        GUILayout.EndHorizontal();

        // Save load data to cloud
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("SaveToCloud"))
        {
            // Saving, loading and GetData all use slot 0, so the label below reflects whatever
            // MyGPGS holds for that slot.
            MyGPGS.Instance.SaveToCloud(0, data);
        }
        if (GUILayout.Button("LoadFromCloud"))
        {
            MyGPGS.Instance.LoadFromCloud(0, true);
        }
        GUILayout.EndHorizontal();
        data = GUILayout.TextField(data);
        GUILayout.Label(MyGPGS.Instance.GetData(0));

        // Show if cloud data downloaded
        GUILayout.Label(MyGPGS.Instance.IsDownloaded() ? "Downloaded" : "Not downloaded");

        EndPage();
    }

    private void BeginPage(float width, float height)
    {
        GUILayout.BeginArea(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height));
    }

    private void EndPage()
    {
        GUILayout.EndArea();
    }

}
