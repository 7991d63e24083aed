// Stand-in for the AdinCube ad SDK (the real SDK is outside code that cannot be had here).
// It behaves like a working ad network: ads always fill, and every event it raises comes a moment
// later on the game's frame loop (through StandIn.Engine.Schedule), never inside the call.
// Only the members the game calls are here.
using System;

public static class AdinCube
{
    // Delays, in real seconds.
    private const float ConsentDelay = 0.3f;
    private const float LoadDelay = 0.5f;
    private const float DisplayDelay = 0.1f;
    private const float InterstitialViewTime = 3f;
    private const float RewardedViewTime = 3f;
    private const float ErrorDelay = 0.1f;

    /// <summary>
    /// Both app keys are dropped in this stub, unlike the SDK, which uses the key to identify the
    /// app to its ad network.
    /// </summary>
    public static void SetAndroidAppKey(string appKey) { }
    public static void SetIOSAppKey(string appKey) { }

    public static void NativeLog(string message) { UnityEngine.Debug.Log("[AdinCube] " + message); }
    /// <summary>
    /// No toast appears on screen here, unlike the SDK, which shows one; the text only goes to the
    /// Unity log.
    /// </summary>
    public static void NativeToast(string message) { UnityEngine.Debug.Log("[toast] " + message); }

    static AdinCube()
    {
        StandIn.Engine.Resetting += () =>
        {
            Interstitial.state = Interstitial.State.None;
            Banner.state = Banner.State.None;
            Rewarded.fetching = Rewarded.ready = false;
        };
    }

    private static void Later(float seconds, Action action) { StandIn.Engine.Schedule(seconds, action); }

    public static class UserConsent
    {
        // The user of this stand-in accepts, or declines when the setting STANDIN_CONSENT is "declined".
        public static void Ask()
        {
            // No consent dialog is shown in this stub, unlike the SDK, which asks the user on
            // screen; the answer comes from the setting alone, and OnError is never raised.
            bool declined = string.Equals(Environment.GetEnvironmentVariable("STANDIN_CONSENT"), "declined", StringComparison.OrdinalIgnoreCase);
            Later(ConsentDelay, declined ? AdinCubeUserConsentEventManager.RaiseDeclined : AdinCubeUserConsentEventManager.RaiseAccepted);
        }
    }

    public static class Interstitial
    {
        internal enum State { None, Loading, Cached, Displayed }

        internal static State state = State.None;

        public static void Init()
        {
            if (state == State.None) StartLoad();
        }

        public static bool IsReady() { return state == State.Cached; }

        public static void Show()
        {
            if (state != State.Cached)
            {
                if (state == State.None) StartLoad();
                Later(ErrorDelay, () => AdinCubeInterstitialEventManager.RaiseError("NO_AD_AVAILABLE"));
                return;
            }

            state = State.Displayed;
            UnityEngine.Debug.Log("[AdinCube] interstitial ad displayed");
            Later(DisplayDelay, AdinCubeInterstitialEventManager.RaiseAdShown);
            Later(DisplayDelay + InterstitialViewTime, () =>
            {
                state = State.None;
                AdinCubeInterstitialEventManager.RaiseAdHidden();
                StartLoad();
            });
        }

        private static void StartLoad()
        {
            state = State.Loading;
            Later(LoadDelay, () =>
            {
                if (state != State.Loading) return;
                state = State.Cached;
                AdinCubeInterstitialEventManager.RaiseAdCached();
            });
        }
    }

    public static class Banner
    {
        public enum Size { SMART, SIZE_320x50 }
        public enum Position { Bottom, BOTTOM_CENTER }

        internal enum State { None, Loading, Loaded, Shown }

        internal static State state = State.None;
        private static bool showWhenLoaded;
        private static Size size = Size.SMART;
        // Bumped by Hide so that callbacks of a hidden banner do nothing.
        private static int generation;

        public static void Load(Size bannerSize, Position bannerPosition)
        {
            if (state != State.None) return;
            size = bannerSize;
            StartLoad();
        }

        public static void Show(Size bannerSize, Position bannerPosition)
        {
            switch (state)
            {
                case State.None:
                    size = bannerSize;
                    showWhenLoaded = true;
                    StartLoad();
                    break;
                case State.Loading:
                    size = bannerSize;
                    showWhenLoaded = true;
                    break;
                case State.Loaded:
                    size = bannerSize;
                    ScheduleDisplay();
                    break;
                case State.Shown:
                    break;
            }
        }

        public static void Hide()
        {
            state = State.None;
            showWhenLoaded = false;
            generation++;
        }

        // Height in pixels of the banner on screen, 0 while none is shown.
        public static int GetHeight()
        {
            if (state != State.Shown) return 0;
            if (size == Size.SMART) return UnityEngine.Screen.height > 720 ? 90 : 50;
            return 50;
        }

        private static void StartLoad()
        {
            state = State.Loading;
            int gen = generation;
            Later(LoadDelay, () =>
            {
                if (gen != generation || state != State.Loading) return;
                state = State.Loaded;
                AdinCubeBannerEventManager.RaiseAdLoaded();
                if (showWhenLoaded) ScheduleDisplay();
            });
        }

        private static void ScheduleDisplay()
        {
            showWhenLoaded = false;
            int gen = generation;
            Later(DisplayDelay, () =>
            {
                if (gen != generation || state != State.Loaded) return;
                state = State.Shown;
                AdinCubeBannerEventManager.RaiseAdShown();
            });
        }
    }

    public static class Rewarded
    {
        internal static bool fetching;
        internal static bool ready;

        public static void Fetch()
        {
            if (fetching) return;
            fetching = true;
            Later(LoadDelay, () =>
            {
                fetching = false;
                ready = true;
                AdinCubeRewardedEventManager.RaiseAdFetched();
            });
        }

        public static bool IsReady() { return ready; }

        public static void Show()
        {
            if (!ready)
            {
                Later(ErrorDelay, () => AdinCubeRewardedEventManager.RaiseError("NO_AD_AVAILABLE"));
                return;
            }

            ready = false;
            UnityEngine.Debug.Log("[AdinCube] rewarded ad displayed");
            Later(DisplayDelay, AdinCubeRewardedEventManager.RaiseAdShown);
            Later(DisplayDelay + RewardedViewTime, AdinCubeRewardedEventManager.RaiseAdCompleted);
            Later(DisplayDelay + RewardedViewTime + 0.2f, AdinCubeRewardedEventManager.RaiseAdHidden);
        }
    }
}

public static class AdinCubeUserConsentEventManager
{
    public delegate void OnAcceptedDelegate();
    public delegate void OnDeclinedDelegate();
    public delegate void OnErrorDelegate(string errorCode);

    public static event OnAcceptedDelegate OnAccepted;
    public static event OnDeclinedDelegate OnDeclined;
    public static event OnErrorDelegate OnError;

    internal static void RaiseAccepted() { OnAcceptedDelegate h = OnAccepted; if (h != null) h(); }
    internal static void RaiseDeclined() { OnDeclinedDelegate h = OnDeclined; if (h != null) h(); }
}

public static class AdinCubeBannerEventManager
{
    public delegate void OnAdLoadedDelegate();
    public delegate void OnAdShownDelegate();
    public delegate void OnErrorDelegate(string errorCode);
    public delegate void OnAdClickedDelegate();

    public static event OnAdLoadedDelegate OnAdLoaded;
    public static event OnAdShownDelegate OnAdShown;
    public static event OnErrorDelegate OnError;
    public static event OnAdClickedDelegate OnAdClicked;

    /// <summary>
    /// OnError and OnAdClicked are never raised in this stub, because a banner here always loads
    /// and is never clicked; the SDK raises them on a failed load and on a click.
    /// </summary>
    internal static void RaiseAdLoaded() { OnAdLoadedDelegate h = OnAdLoaded; if (h != null) h(); }
    internal static void RaiseAdShown() { OnAdShownDelegate h = OnAdShown; if (h != null) h(); }
}

public static class AdinCubeInterstitialEventManager
{
    public delegate void OnAdCachedDelegate();
    public delegate void OnAdShownDelegate();
    public delegate void OnErrorDelegate(string errorCode);
    public delegate void OnAdClickedDelegate();
    public delegate void OnAdHiddenDelegate();

    public static event OnAdCachedDelegate OnAdCached;
    public static event OnAdShownDelegate OnAdShown;
    public static event OnErrorDelegate OnError;
    public static event OnAdClickedDelegate OnAdClicked;
    public static event OnAdHiddenDelegate OnAdHidden;

    /// <summary>
    /// OnAdClicked is never raised in this stub, and errors come only from Show when nothing is
    /// cached.
    /// </summary>
    internal static void RaiseAdCached() { OnAdCachedDelegate h = OnAdCached; if (h != null) h(); }
    internal static void RaiseAdShown() { OnAdShownDelegate h = OnAdShown; if (h != null) h(); }
    internal static void RaiseError(string errorCode) { OnErrorDelegate h = OnError; if (h != null) h(errorCode); }
    internal static void RaiseAdHidden() { OnAdHiddenDelegate h = OnAdHidden; if (h != null) h(); }
}

public static class AdinCubeRewardedEventManager
{
    public delegate void OnAdFetchedDelegate();
    public delegate void OnFetchErrorDelegate(string errorCode);
    public delegate void OnAdShownDelegate();
    public delegate void OnErrorDelegate(string errorCode);
    public delegate void OnAdCompletedDelegate();
    public delegate void OnAdClickedDelegate();
    public delegate void OnAdHiddenDelegate();

    public static event OnAdFetchedDelegate OnAdFetched;
    public static event OnFetchErrorDelegate OnFetchError;
    public static event OnAdShownDelegate OnAdShown;
    public static event OnErrorDelegate OnError;
    public static event OnAdCompletedDelegate OnAdCompleted;
    public static event OnAdClickedDelegate OnAdClicked;
    public static event OnAdHiddenDelegate OnAdHidden;

    /// <summary>
    /// OnFetchError and OnAdClicked are never raised in this stub, because a fetch here always
    /// succeeds and no ad is clicked.
    /// </summary>
    internal static void RaiseAdFetched() { OnAdFetchedDelegate h = OnAdFetched; if (h != null) h(); }
    internal static void RaiseAdShown() { OnAdShownDelegate h = OnAdShown; if (h != null) h(); }
    internal static void RaiseError(string errorCode) { OnErrorDelegate h = OnError; if (h != null) h(errorCode); }
    internal static void RaiseAdCompleted() { OnAdCompletedDelegate h = OnAdCompleted; if (h != null) h(); }
    internal static void RaiseAdHidden() { OnAdHiddenDelegate h = OnAdHidden; if (h != null) h(); }
}
