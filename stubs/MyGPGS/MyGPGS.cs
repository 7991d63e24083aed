// Stand-in for the game's Google Play Games sign-in service wrapper (MyGPGS): no such service here, so
// signing in always succeeds after a short wait, and achievements, leaderboards and the cloud slots are
// kept by the stand-in in memory for the run. Only the members the game calls.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

public class MyGPGS
{
    static MyGPGS instance;
    public static MyGPGS Instance { get { return instance ?? (instance = new MyGPGS()); } }
    static MyGPGS() { Engine.Resetting += () => instance = null; }

    const float Delay = 0.5f; // seconds that signing in and downloading take

    bool signedIn, downloaded;
    readonly Dictionary<string, int> achievements = new Dictionary<string, int>();
    readonly Dictionary<string, long> scores = new Dictionary<string, long>();
    readonly Dictionary<int, string> cloudSlots = new Dictionary<int, string>();
    readonly Dictionary<int, string> data = new Dictionary<int, string>();

    public void SignIn()
    {
        if (signedIn) return;
        Engine.Schedule(Delay, () => { signedIn = true; Debug.Log("[MyGPGS] signed in"); });
    }
    public void SignOut() { signedIn = false; downloaded = false; Debug.Log("[MyGPGS] signed out"); }
    public bool IsSignedIn() { return signedIn; }

    bool Ready(string what)
    {
        if (!signedIn) Debug.Log("[MyGPGS] " + what + ": not signed in");
        return signedIn;
    }

    public void UnlockAchievement(string id)
    {
        if (!Ready("UnlockAchievement")) return;
        achievements[id] = System.Math.Max(1, achievements.TryGetValue(id, out int n) ? n : 0);
        Debug.Log("[MyGPGS] achievement " + id + " unlocked");
    }
    public void IncrementAchievement(string id, int steps)
    {
        if (!Ready("IncrementAchievement")) return;
        achievements[id] = (achievements.TryGetValue(id, out int n) ? n : 0) + steps;
        Debug.Log("[MyGPGS] achievement " + id + " at " + achievements[id] + " steps");
    }
    public void SubmitScore(string leaderboardId, long score)
    {
        if (!Ready("SubmitScore")) return;
        if (!scores.TryGetValue(leaderboardId, out long best) || score > best) scores[leaderboardId] = score;
        Debug.Log("[MyGPGS] score " + score + " submitted to " + leaderboardId);
    }

    /// <summary>No service screen here: showing prints what the stand-in holds.</summary>
    public void ShowLeaderboard(string leaderboardId)
    {
        if (!Ready("ShowLeaderboard")) return;
        Debug.Log("[MyGPGS] leaderboard " + leaderboardId + ": " + (scores.TryGetValue(leaderboardId, out long s) ? s.ToString() : "no score"));
    }
    public void ShowLeaderboards()
    {
        if (!Ready("ShowLeaderboards")) return;
        Debug.Log("[MyGPGS] leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
    }
    public void ShowAchievements()
    {
        if (!Ready("ShowAchievements")) return;
        Debug.Log("[MyGPGS] achievements: " + string.Join(", ", achievements.Select(a => a.Key + " " + a.Value)));
    }

    /// <summary>Stores the text in the slot; the local copy (GetData) holds it too.</summary>
    public void SaveToCloud(int slot, string text)
    {
        if (!Ready("SaveToCloud")) return;
        cloudSlots[slot] = text;
        data[slot] = text;
        Debug.Log("[MyGPGS] slot " + slot + " saved");
    }

    /// <summary>Downloads the slot into the local copy; IsDownloaded tells when it is there.</summary>
    public void LoadFromCloud(int slot, bool showUI)
    {
        if (!Ready("LoadFromCloud")) return;
        downloaded = false;
        Engine.Schedule(Delay, () =>
        {
            data[slot] = cloudSlots.TryGetValue(slot, out string t) ? t : "";
            downloaded = true;
            Debug.Log("[MyGPGS] slot " + slot + " downloaded");
        });
    }
    public string GetData(int slot) { return data.TryGetValue(slot, out string t) ? t : ""; }
    public bool IsDownloaded() { return downloaded; }
}
