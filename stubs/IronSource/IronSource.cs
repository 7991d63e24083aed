// Stand-in for the ironSource ad SDK (outside code that cannot be had here). It behaves like a
// working network: interstitials and rewarded videos always fill, the offerwall holds one offer that
// the user completes, and every event is raised a moment later on the frame loop
// (StandIn.Engine.Schedule), never inside the call. Only the members the game calls are here.
using System;
using System.Collections.Generic;

public static class IronSourceAdUnits
{
    public static string REWARDED_VIDEO { get { return "rewardedvideo"; } }
    public static string INTERSTITIAL { get { return "interstitial"; } }
    public static string OFFERWALL { get { return "offerwall"; } }
}

public class IronSourceConfig
{
    public static IronSourceConfig Instance { get; } = new IronSourceConfig();
    internal bool clientSideCallbacks;
    public void setClientSideCallbacks(bool status) { clientSideCallbacks = status; }
}

public class IronSourceError
{
    readonly int code;
    readonly string description;
    public IronSourceError(int code, string description) { this.code = code; this.description = description; }
    public int getCode() { return code; }
    public string getDescription() { return description; }
}

public class IronSourcePlacement
{
    readonly string rewardName;
    readonly int rewardAmount;
    public IronSourcePlacement(string rewardName, int rewardAmount) { this.rewardName = rewardName; this.rewardAmount = rewardAmount; }
    public string getRewardName() { return rewardName; }
    public int getRewardAmount() { return rewardAmount; }
}

public class IronSource
{
    const float LoadDelay = 0.5f, DisplayDelay = 0.1f, ViewTime = 3f;

    /// <summary>Credits the user earns by completing the offerwall's offer (a setting of the stand-in).</summary>
    public static int OfferCredits = 100;

    public static IronSource Agent { get; } = new IronSource();

    bool initialized, interstitialLoading, interstitialReady, videoReady, offerwall, clientCredits;
    int totalCredits;
    readonly HashSet<string> units = new HashSet<string>();

    static IronSource()
    {
        StandIn.Engine.Resetting += () => { Agent.Clear(); IronSourceEvents.Clear(); };
    }

    void Clear()
    {
        initialized = interstitialLoading = interstitialReady = videoReady = offerwall = clientCredits = false;
        totalCredits = 0;
        units.Clear();
    }

    static void Later(float s, Action a) { StandIn.Engine.Schedule(s, a); }

    public void reportAppStarted() { }
    public void setUserId(string id) { UnityEngine.Debug.Log("[ironSource] user " + id); }
    /// <summary>
    /// Integration is always reported valid in this stub, with none of the SDK's checks of its
    /// adapters and settings.
    /// </summary>
    public void validateIntegration() { UnityEngine.Debug.Log("[ironSource] integration valid"); }
    /// <summary>
    /// This does nothing in this stub, unlike the SDK, which is told through it when the app goes
    /// to the background and comes back.
    /// </summary>
    public void onApplicationPause(bool paused) { }

    public void init(string appKey, params string[] adUnits)
    {
        initialized = true;
        units.UnionWith(adUnits);
        clientCredits = IronSourceConfig.Instance.clientSideCallbacks;
        if (units.Contains(IronSourceAdUnits.REWARDED_VIDEO)) LoadVideo();
        if (units.Contains(IronSourceAdUnits.OFFERWALL))
            Later(LoadDelay, () => { offerwall = true; IronSourceEvents.onOfferwallAvailableEvent?.Invoke(true); });
    }

    void LoadVideo()
    {
        Later(LoadDelay, () => { if (!initialized) return; videoReady = true; IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(true); });
    }

    public void loadInterstitial()
    {
        if (!initialized || interstitialLoading || interstitialReady) return;
        interstitialLoading = true;
        Later(LoadDelay, () => { interstitialLoading = false; interstitialReady = true; IronSourceEvents.onInterstitialAdReadyEvent?.Invoke(); });
    }

    public bool isInterstitialReady() { return interstitialReady; }

    public void showInterstitial()
    {
        if (!interstitialReady)
        {
            Later(DisplayDelay, () => IronSourceEvents.onInterstitialAdShowFailedEvent?.Invoke(new IronSourceError(509, "No ads to show")));
            return;
        }
        interstitialReady = false;
        UnityEngine.Debug.Log("[ironSource] interstitial ad displayed");
        Later(DisplayDelay, () => { IronSourceEvents.onInterstitialAdOpenedEvent?.Invoke(); IronSourceEvents.onInterstitialAdShowSucceededEvent?.Invoke(); });
        Later(DisplayDelay + ViewTime, () => IronSourceEvents.onInterstitialAdClosedEvent?.Invoke());
    }

    public bool isRewardedVideoAvailable() { return videoReady; }

    public void showRewardedVideo()
    {
        if (!videoReady)
        {
            Later(DisplayDelay, () => IronSourceEvents.onRewardedVideoAdShowFailedEvent?.Invoke(new IronSourceError(509, "No ads to show")));
            return;
        }
        videoReady = false;
        UnityEngine.Debug.Log("[ironSource] rewarded video displayed");
        Later(DisplayDelay, () =>
        {
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent?.Invoke(false);
            IronSourceEvents.onRewardedVideoAdOpenedEvent?.Invoke();
            IronSourceEvents.onRewardedVideoAdStartedEvent?.Invoke();
        });
        Later(DisplayDelay + ViewTime, () =>
        {
            IronSourceEvents.onRewardedVideoAdEndedEvent?.Invoke();
            // The reward is a fixed placement of one Virtual Item, unlike the SDK, which gives the
            // reward set up for the placement.
            IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement("Virtual Item", 1));
            IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke();
            LoadVideo();
        });
    }

    public bool isOfferwallAvailable() { return offerwall; }

    public void showOfferwall()
    {
        if (!offerwall)
        {
            Later(DisplayDelay, () => IronSourceEvents.onOfferwallShowFailedEvent?.Invoke(new IronSourceError(509, "Offerwall not available")));
            return;
        }
        UnityEngine.Debug.Log("[ironSource] offerwall displayed");
        Later(DisplayDelay, () => IronSourceEvents.onOfferwallOpenedEvent?.Invoke());
        Later(DisplayDelay + ViewTime, () =>
        {
            // The user completed the offer; with client-side callbacks the credit reaches the app.
            totalCredits += OfferCredits;
            if (clientCredits)
                IronSourceEvents.onOfferwallAdCreditedEvent?.Invoke(new Dictionary<string, object> { { "credits", OfferCredits }, { "totalCredits", totalCredits }, { "totalCreditsFlag", false } });
            IronSourceEvents.onOfferwallClosedEvent?.Invoke();
        });
    }
}

public static class IronSourceEvents
{
    /// <summary>
    /// onInterstitialAdLoadFailedEvent, the click events and onGetOfferwallCreditsFailedEvent are
    /// never raised in this stub, because loads here always succeed and nothing is clicked.
    /// </summary>
    public static Action onInterstitialAdReadyEvent;
    public static Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static Action onInterstitialAdShowSucceededEvent;
    public static Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static Action onInterstitialAdClickedEvent;
    public static Action onInterstitialAdOpenedEvent;
    public static Action onInterstitialAdClosedEvent;
    public static Action onInterstitialAdRewardedEvent;
    public static Action onRewardedVideoAdOpenedEvent;
    public static Action onRewardedVideoAdClosedEvent;
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static Action onRewardedVideoAdStartedEvent;
    public static Action onRewardedVideoAdEndedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static Action onOfferwallClosedEvent;
    public static Action onOfferwallOpenedEvent;
    public static Action<IronSourceError> onOfferwallShowFailedEvent;
    public static Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
    public static Action<IronSourceError> onGetOfferwallCreditsFailedEvent;
    public static Action<bool> onOfferwallAvailableEvent;

    internal static void Clear()
    {
        foreach (var f in typeof(IronSourceEvents).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)) f.SetValue(null, null);
    }
}
