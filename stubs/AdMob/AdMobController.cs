// Stand-in for the AdMob plug-in's AdMobController (outside code that cannot be had here): banners
// and interstitials always fill; loading and showing take a moment on the frame loop
// (StandIn.Engine.Schedule). Only the members the game calls are here.
using System.Collections.Generic;

public class AdMobController
{
    const float LoadDelay = 0.5f, ViewTime = 3f;

    public static AdMobController Instance { get; private set; } = new AdMobController();

    static AdMobController()
    {
        StandIn.Engine.Resetting += () => Instance = new AdMobController();
    }

    enum State { None, Loading, Ready, Shown }
    State interstitial;
    readonly HashSet<string> banners = new HashSet<string>();

    /// <summary>The banners on screen, by ad unit id.</summary>
    public IEnumerable<string> ShownBanners { get { return banners; } }

    public void DisplayBanner(string adUnitId)
    {
        StandIn.Engine.Schedule(LoadDelay, () => { if (banners.Add(adUnitId)) UnityEngine.Debug.Log("[AdMob] banner " + adUnitId + " displayed"); });
    }

    public void HideBanner(string adUnitId)
    {
        if (banners.Remove(adUnitId)) UnityEngine.Debug.Log("[AdMob] banner " + adUnitId + " hidden");
    }

    public void LoadInterstitial()
    {
        if (interstitial != State.None) return;
        interstitial = State.Loading;
        StandIn.Engine.Schedule(LoadDelay, () => { interstitial = State.Ready; UnityEngine.Debug.Log("[AdMob] interstitial loaded"); });
    }

    public bool IsInterstitialReady() { return interstitial == State.Ready; }

    public void DisplayInterstitial()
    {
        if (interstitial != State.Ready) return;
        interstitial = State.Shown;
        UnityEngine.Debug.Log("[AdMob] interstitial displayed");
        StandIn.Engine.Schedule(ViewTime, () => { interstitial = State.None; UnityEngine.Debug.Log("[AdMob] interstitial closed"); });
    }
}
