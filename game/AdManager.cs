/*
 * Runs the game's ad layer as a persistent MonoBehaviour over two ad SDKs, AdinCube and
 * IronSource, with all state kept in static fields so static callers and SDK callbacks share it.
 * Start sets up AdinCube, and IronSource when the stored ironSourceConfig enables it, then builds
 * a provider priority list for each ad format from weighted config lines held in PlayerPrefs or in
 * the defaults. Every frame, Update drives the banner, interstitial-preload and rewarded-preload
 * steps, and each step walks those lists in order. Game code calls ShowFullScreen or
 * ShowRewardVideoAd to display the first ready provider. A rewarded completion event runs the
 * stored callback once to pay the player.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable] public class AdManager : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// While false, the saved purchase keys checked in AreAdActive, ShowBanner and CheckBannerOff
	/// switch ads off; when true, those checks are skipped.
	/// </summary>
	[System.NonSerialized]
	private static bool testAds;
	[System.NonSerialized]
	public static bool startMission;
	[System.NonSerialized]
	public static bool exitGame;
	[System.NonSerialized]
	private static bool showAdsOnStarMission;
	[System.NonSerialized]
	private static bool showAdsOnExitGame;
	[System.NonSerialized]
	private static int androidVersion;
	[System.NonSerialized]
	private static bool initializedPriority;
	[System.NonSerialized]
	private static bool adinCubeInitialized;
	[System.NonSerialized]
	private static float nextStepLoadInterstitialsTime;
	[System.NonSerialized]
	private static bool adinCubeInterstitialRequested;
	/// <summary>
	/// 0 means no banner is on screen; 1 means the AdinCube banner is shown. StepShowBanner and
	/// OnAdinCubeBannerError keep it in step with the real banner.
	/// </summary>
	[System.NonSerialized]
	private static int visibleBannerType;
	/// <summary>
	/// Set by the AdinCube banner error callback; while it is true, StepShowBanner won't show an
	/// AdinCube banner.
	/// </summary>
	[System.NonSerialized]
	private static bool adinCubeBannerError;
	/// <summary>
	/// What callers want (ShowBanner/HideBanner). StepShowBanner applies it each frame, after scene
	/// and OS overrides.
	/// </summary>
	[System.NonSerialized]
	private static bool requestShowBanner;
	[System.NonSerialized]
	private static bool adinCubeRewardRequested;
	[System.NonSerialized]
	private static bool adinCubeRewardReady;
	[System.NonSerialized]
	private static float nextStepLoadRewardsTime;
	/// <summary>
	/// Time before which no new rewarded fetch may start; 0 means a fetch may start now. Error
	/// callbacks reset it to 0.
	/// </summary>
	[System.NonSerialized]
	private static float loadRewardsWaitTime;
	/// <summary>
	/// Reward action kept from ShowRewardVideoAd until a completion event runs it in
	/// AddCashFromVideoReward.
	/// </summary>
	[System.NonSerialized]
	private static ICallable rewardedCallback;
	[System.NonSerialized]
	private static bool ironSourceInitialized;
	[System.NonSerialized]
	private static bool ironSourceInterstitialRequested;
	[System.NonSerialized]
	private static bool ironSourceRewardRequested;
	[System.NonSerialized]
	private static bool ironSourceRewardReady;
	[System.NonSerialized]
	private static bool ironSourceOfferWallEnabled;

	[System.NonSerialized]
	public static string adinCubeAppKey_Android = "YOUR_ADINCUBE_ANDROID_APP_KEY";
	[System.NonSerialized]
	public static string adinCubeAppKey_iOS = "YOUR_ADINCUBE_IOS_APP_KEY";
	[System.NonSerialized]
	public static string ironSourceKey_Android = "YOUR_IRONSOURCE_ANDROID_APP_KEY";
	[System.NonSerialized]
	public static string ironSourceKey_iOS = "YOUR_IRONSOURCE_IOS_APP_KEY";
	/// <summary>
	/// Minimum seconds between interstitials; LoadDataFromNet can replace it with a server value
	/// given in minutes.
	/// </summary>
	[System.NonSerialized]
	private static int minInterstitialTime = 120;
	[System.NonSerialized]
	private static int rewardsMinDelayMinutes = 60;
	/// <summary>
	/// Computed once at static init from the starting 120, giving -3600, so the first interstitial
	/// isn't blocked by the time gap.
	/// </summary>
	[System.NonSerialized]
	private static int lastInterstitialTime = -30 * minInterstitialTime;
	/// <summary>
	/// Each line reads "language x x adincubeWeight ironsourceWeight": ReadPriorityConfig matches
	/// the first field ("*" or a code from GetSystemLanguageID) and uses the fourth and fifth
	/// fields as weights.
	/// </summary>
	[System.NonSerialized]
	public static string interstitialPriorityConfig = "* 0 100000 100 0";
	[System.NonSerialized]
	public static string bannerPriorityConfig = "* 1 0 10000 0";
	[System.NonSerialized]
	public static string rewardPriorityConfig = "* 0 100000 10 1000";
	[System.NonSerialized]
	private static System.Collections.Generic.List<AdsType> interstitialPriority = new System.Collections.Generic.List<AdsType>();
	[System.NonSerialized]
	private static System.Collections.Generic.List<AdsType> bannerPriority = new System.Collections.Generic.List<AdsType>();
	[System.NonSerialized]
	private static System.Collections.Generic.List<AdsType> rewardsPriority = new System.Collections.Generic.List<AdsType>();
	/// <summary>
	/// Two space-separated flags: the first enables IronSource itself, the second its offerwall. A
	/// stored "IronSourceConfig" PlayerPrefs value takes its place in Start.
	/// </summary>
	[System.NonSerialized]
	private static string ironSourceConfig = "1 1";

	public virtual IEnumerator LoadDataFromNet()
	{
		Debug.Log("Start WWW request");
		// The WWW request completes across frames because the coroutine yields on it below.
		var www = new WWW(CloudSave_Utils.GetUrlWithSecureProtocol("http://ads.example/ZombieDefense/ADS.txt"));
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error);
		}
		else
		{
			Debug.Log(www.text);
			// The reply is comma-separated and needs at least seven fields. Field 4 is minutes, so
			// "5" sets minInterstitialTime to 300 seconds, and fields 5 and 6 are "1"/other flags.
			// A non-numeric field 4 makes int.Parse throw and ends the coroutine.
			string[] data = www.text.Split(","[0]);
			if (data.Length >= 7)
			{
				minInterstitialTime = int.Parse(data[4]) * 60;
				showAdsOnStarMission = data[5] == "1";
				showAdsOnExitGame = data[6] == "1";
			}
		}
	}

	public virtual IEnumerator Start()
	{
		Debug.Log("Ads: Start");
		// The object survives scene loads, so the static state and SDK event handlers stay bound
		// to one live instance.
		Object.DontDestroyOnLoad(gameObject);

		// When both the no-ads and no-reward-ads flags are set, nothing is initialised; both init
		// flags stay false, the priority lists stay empty and every step finds nothing to do.
		if (!(Platform.noAds && Platform.noRewardAds))
		{
			androidVersion = Platform.GetAndroidVersion();
			AdinCube.UserConsent.Ask();
			Debug.Log("Ads: AdinCube.Key");
			AdinCube.SetIOSAppKey(adinCubeAppKey_iOS);
			AdinCube.SetAndroidAppKey(adinCubeAppKey_Android);

			// Handlers are attached before adinCubeInitialized is set and before the first banner
			// load, so the earliest events reach them.
			AdinCubeUserConsentEventManager.OnAccepted += new AdinCubeUserConsentEventManager.OnAcceptedDelegate(OnAdincubeConsentAccepted);
			AdinCubeUserConsentEventManager.OnDeclined += new AdinCubeUserConsentEventManager.OnDeclinedDelegate(OnAdincubeConsentDeclined);
			AdinCubeUserConsentEventManager.OnError += new AdinCubeUserConsentEventManager.OnErrorDelegate(OnAdincubeConsentError);
			AdinCubeBannerEventManager.OnError += new AdinCubeBannerEventManager.OnErrorDelegate(OnAdinCubeBannerError);

			AdinCubeRewardedEventManager.OnAdCompleted += new AdinCubeRewardedEventManager.OnAdCompletedDelegate(OnAdinCubeRewardCompleted);
			AdinCubeRewardedEventManager.OnError += new AdinCubeRewardedEventManager.OnErrorDelegate(OnAdinCubeRewardError);
			AdinCubeRewardedEventManager.OnFetchError += new AdinCubeRewardedEventManager.OnFetchErrorDelegate(OnAdinCubeRewardFetchError);

			adinCubeInitialized = true;

			AdinCube.Banner.Load(AdinCube.Banner.Size.SIZE_320x50, AdinCube.Banner.Position.BOTTOM_CENTER);
			bool useIronSourceWatch = false;
			
			// The value saved by LoadedConfigFromNet on an earlier run wins over the "1 1"
			// default.
			if (PlayerPrefs.HasKey("IronSourceConfig"))
			{
				ironSourceConfig = PlayerPrefs.GetString("IronSourceConfig");
			}
			
			if (ironSourceConfig.Length > 0)
			{
				// Split on spaces: with "1 0", IronSource starts with interstitials and rewarded
				// video only; with "0 1", IronSource isn't started at all, because the offerwall
				// flag only matters inside the useIronSourceWatch branch.
				string[] source = ironSourceConfig.Split(" "[0]);
				if (source.Length >= 1)
				{
					useIronSourceWatch = source[0] == "1";
				}

				if (source.Length >= 2)
				{
					ironSourceOfferWallEnabled = source[1] == "1";
				}
			}

			if (useIronSourceWatch)
			{
				Debug.Log("Ads: IronSource.Agent.init ironSourceOfferWallEnabled=" + ironSourceOfferWallEnabled + " userId=" + SystemInfo.deviceUniqueIdentifier);

				IronSource.Agent.reportAppStarted();
				if (ironSourceOfferWallEnabled)
				{
					// Client-side callbacks are switched on only when the offerwall is enabled,
					// matching the offerwall credit handler subscribed below.
					IronSourceConfig.Instance.setClientSideCallbacks(true);
				}
				
				IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
				string ironSourceAppKey = ironSourceKey_Android;
				
				if (ironSourceOfferWallEnabled)
				{   
					IronSource.Agent.init(ironSourceAppKey, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.OFFERWALL);
				}
				else
				{
					IronSource.Agent.init(ironSourceAppKey, IronSourceAdUnits.INTERSTITIAL, IronSourceAdUnits.REWARDED_VIDEO);
				}
				
				IronSource.Agent.validateIntegration();

				// Add IronSource events
				IronSourceEvents.onInterstitialAdReadyEvent += new System.Action(IronSource_InterstitialAdReadyEvent);
				IronSourceEvents.onInterstitialAdLoadFailedEvent += new System.Action<IronSourceError>(IronSource_InterstitialAdLoadFailedEvent);
				IronSourceEvents.onInterstitialAdShowSucceededEvent += new System.Action(IronSource_InterstitialAdShowSucceededEvent);
				IronSourceEvents.onInterstitialAdShowFailedEvent += new System.Action<IronSourceError>(IronSource_InterstitialAdShowFailEvent);
				IronSourceEvents.onInterstitialAdClickedEvent += new System.Action(IronSource_InterstitialAdClickedEvent);
				IronSourceEvents.onInterstitialAdOpenedEvent += new System.Action(IronSource_InterstitialAdOpenedEvent);
				IronSourceEvents.onInterstitialAdClosedEvent += new System.Action(IronSource_InterstitialAdClosedEvent);
				IronSourceEvents.onInterstitialAdRewardedEvent += new System.Action(IronSource_InterstitialAdRewardedEvent);
				IronSourceEvents.onRewardedVideoAdOpenedEvent += new System.Action(IronSource_RewardedVideoAdOpenedEvent);
				IronSourceEvents.onRewardedVideoAdClosedEvent += new System.Action(IronSource_RewardedVideoAdClosedEvent);
				IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += new System.Action<bool>(IronSource_RewardedVideoAvailabilityChangedEvent);
				IronSourceEvents.onRewardedVideoAdStartedEvent += new System.Action(IronSource_RewardedVideoAdStartedEvent);
				IronSourceEvents.onRewardedVideoAdEndedEvent += new System.Action(IronSource_RewardedVideoAdEndedEvent);
				IronSourceEvents.onRewardedVideoAdRewardedEvent += new System.Action<IronSourcePlacement>(IronSource_RewardedVideoAdRewardedEvent);
				IronSourceEvents.onRewardedVideoAdShowFailedEvent += new System.Action<IronSourceError>(IronSource_RewardedVideoAdShowFailedEvent);
				if (ironSourceOfferWallEnabled)
				{
					IronSourceEvents.onOfferwallClosedEvent += new System.Action(IronSource_OfferwallClosedEvent);
					IronSourceEvents.onOfferwallOpenedEvent += new System.Action(IronSource_OfferwallOpenedEvent);
					IronSourceEvents.onOfferwallShowFailedEvent += new System.Action<IronSourceError>(IronSource_OfferwallShowFailedEvent);
					IronSourceEvents.onOfferwallAdCreditedEvent += new System.Action<System.Collections.Generic.Dictionary<string, object>>(IronSource_OfferwallAdCreditedEvent);
					IronSourceEvents.onGetOfferwallCreditsFailedEvent += new System.Action<IronSourceError>(IronSource_GetOfferwallCreditsFailedEvent);
					IronSourceEvents.onOfferwallAvailableEvent += new System.Action<bool>(IronSource_OfferwallAvailableEvent);
				}

				// Set only after init and every event subscription, so ReadPriorityConfig and the
				// step methods treat IronSource as available only when it is fully wired.
				ironSourceInitialized = true;
			}
			
			yield return null;

			// Has to run after both init flags are set, because ReadPriorityConfig adds only
			// initialised providers to each list.
			ReadPriorityConfig(PriorityConfigType.Interstitials, interstitialPriority);
			ReadPriorityConfig(PriorityConfigType.Banners, bannerPriority);
			ReadPriorityConfig(PriorityConfigType.Rewards, rewardsPriority);
			initializedPriority = true;
			// Banner display waits until the banner priority list exists, since StepShowBanner
			// reads bannerPriority[0].
			ShowBanner();
		}
	}
	
	public virtual void OnApplicationPause(bool isPaused)
	{
		if (ironSourceInitialized)
		{
			// Forwarded only after IronSource has been initialised in Start.
			IronSource.Agent.onApplicationPause(isPaused);
		}
	}

	////////////////////// AD INCUBE CALLBACKS

	public virtual void OnAdincubeConsentAccepted()
	{
		Debug.Log("Ads: OnAdincubeConsentAccepted");
	}

	public virtual void OnAdincubeConsentDeclined()
	{
		Debug.Log("Ads: OnAdincubeConsentDeclined");
	}

	public virtual void OnAdincubeConsentError(string errorCode)
	{
		Debug.Log("Ads: OnAdincubeConsentError " + errorCode);
	}

	/// <summary>
	/// Static so the AdinCube banner error event can call it without an instance. Setting the error
	/// flag first makes the ShowBanner below only restore the request; StepShowBanner then won't
	/// show an AdinCube banner again.
	/// </summary>
	protected static void OnAdinCubeBannerError(string errorCode)
	{
		Debug.Log("Ads: OnAdinCubeBannerError");
		
		adinCubeBannerError = true;
		
		if (visibleBannerType == 1)
		{
			Debug.Log("Ads: -> reset & ShowBanner");
			AdinCube.Banner.Hide();
			visibleBannerType = 0;
			ShowBanner();
		}
	}

	///////////////////////////////////// UTILS
	
	protected static int IndexOf(string _str, char c)
	{
		// Returns the index of the first match or -1; LoadedConfigFromNet uses it to split each
		// line at its first '='.
		for(int i = 0; i < _str.Length; i++)
		{
			if(_str[i] == c)
			{	
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Takes the ad settings from the server's config block (one "key=value" a line; a repeated key
	/// adds a line) and stores them under the PlayerPrefs keys that Start and ReadPriorityConfig read.
	/// </summary>
	public static void LoadedConfigFromNet(string vals)
	{
		string[] keys = new string[] { "InterstitialPriorityConfig", "BannerPriorityConfig", "RewardPriorityConfig", "IronSourceConfig" };
		string[] found = new string[keys.Length];
		string[] lines = vals.Split("\n"[0]);

		for (int i = 0; i < lines.Length; i++)
		{
			// A trailing '\r' is dropped so lines ending in "\r\n" still match; the text after '='
			// is kept without trimming.
			string line = lines[i].TrimEnd('\r');
			int pos = IndexOf(line, '=');
			// pos > 0 skips lines that have no '=' or start with one, because those have an empty
			// key. Keys are trimmed and compared ignoring case.
			for (int k = 0; pos > 0 && k < keys.Length; k++)
			{
				if (string.Equals(line.Substring(0, pos).Trim(), keys[k], System.StringComparison.OrdinalIgnoreCase))
				{
					found[k] = found[k] == null ? line.Substring(pos + 1) : found[k] + "\n" + line.Substring(pos + 1);
				}
			}
		}

		// Keys absent from the block keep whatever PlayerPrefs already holds. The new values take
		// effect only when Start or ReadPriorityConfig next reads them.
		for (int k = 0; k < keys.Length; k++)
		{
			if (found[k] != null)
			{
				Debug.Log("Ads: " + keys[k] + " from net: " + found[k]);
				PlayerPrefs.SetString(keys[k], found[k]);
			}
		}
		PlayerPrefs.Save();
	}

	public static string GetSystemLanguageID()
	{
		SystemLanguage systemLanguage = Application.systemLanguage;
		// Each listed system language maps to the code that ReadPriorityConfig compares with a
		// config line's first field; unlisted languages use "EN".
		string str = "EN";
		switch (systemLanguage)
		{
			case SystemLanguage.Afrikaans: str = "AF"; break;
			case SystemLanguage.Arabic: str = "AR"; break;
			case SystemLanguage.Basque: str = "BS"; break;
			case SystemLanguage.Belarusian: str = "BL"; break;
			case SystemLanguage.Bulgarian: str = "BG"; break;
			case SystemLanguage.Catalan: str = "CL"; break;
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional: str = "CH"; break;
			case SystemLanguage.Czech: str = "CZ"; break;
			case SystemLanguage.Danish: str = "DN"; break;
			case SystemLanguage.Dutch: str = "NL"; break;
			case SystemLanguage.English: str = "EN"; break;
			case SystemLanguage.Estonian: str = "ES"; break;
			case SystemLanguage.Faroese: str = "FA"; break;
			case SystemLanguage.Finnish: str = "FI"; break;
			case SystemLanguage.French: str = "FR"; break;
			case SystemLanguage.German: str = "GE"; break;
			case SystemLanguage.Greek: str = "GR"; break;
			case SystemLanguage.Hebrew: str = "IL"; break;
			case SystemLanguage.Icelandic: str = "IC"; break;
			case SystemLanguage.Indonesian: str = "IN"; break;
			case SystemLanguage.Italian: str = "IT"; break;
			case SystemLanguage.Japanese: str = "JP"; break;
			case SystemLanguage.Korean: str = "KO"; break;
			case SystemLanguage.Latvian: str = "LV"; break;
			case SystemLanguage.Lithuanian: str = "LT"; break;
			case SystemLanguage.Norwegian: str = "NO"; break;
			case SystemLanguage.Polish: str = "PL"; break;
			case SystemLanguage.Portuguese: str = "PT"; break;
			case SystemLanguage.Romanian: str = "RO"; break;
			case SystemLanguage.Russian: str = "RU"; break;
			case SystemLanguage.SerboCroatian: str = "SC"; break;
			case SystemLanguage.Slovak: str = "SK"; break;
			case SystemLanguage.Slovenian: str = "SL"; break;
			case SystemLanguage.Spanish: str = "ES"; break;
			case SystemLanguage.Swedish: str = "SE"; break;
			case SystemLanguage.Thai: str = "TH"; break;
			case SystemLanguage.Turkish: str = "TR"; break;
			case SystemLanguage.Ukrainian: str = "UA"; break;
			case SystemLanguage.Vietnamese: str = "VT"; break;
			case SystemLanguage.Hungarian: str = "HU"; break;
			default: str = "EN"; break;
		}
		return str;
	}

	/// <summary>
	/// Rebuilds priority as an ordering of the initialised providers, drawn by weight without
	/// replacement. The config comes from PlayerPrefs when that key exists, otherwise from the
	/// static default.
	/// </summary>
	public static void ReadPriorityConfig(PriorityConfigType type, System.Collections.Generic.List<AdsType> priority)
	{
		priority.Clear();
		string configStr = null;

		if (type == PriorityConfigType.Interstitials)
		{
			if (PlayerPrefs.HasKey("InterstitialPriorityConfig"))
			{
				configStr = PlayerPrefs.GetString("InterstitialPriorityConfig");
				Debug.Log("Ads: Interstitial config from PlayerPrefs: " + configStr);
			}
			else
			{
				configStr = interstitialPriorityConfig;
				Debug.Log("Ads: Interstitial config default: " + configStr);
			}
		}
		else if (type == PriorityConfigType.Banners)
		{
			if (PlayerPrefs.HasKey("BannerPriorityConfig"))
			{
				configStr = PlayerPrefs.GetString("BannerPriorityConfig");
				Debug.Log("Ads: Banner config from PlayerPrefs: " + configStr);
			}
			else
			{
				configStr = bannerPriorityConfig;
				Debug.Log("Ads: Banner config default: " + configStr);
			}
		}
		else if (type == PriorityConfigType.Rewards)
		{
			if (PlayerPrefs.HasKey("RewardPriorityConfig"))
			{
				configStr = PlayerPrefs.GetString("RewardPriorityConfig");
				Debug.Log("Ads: Reward config from PlayerPrefs: " + configStr);
			}
			else
			{
				configStr = rewardPriorityConfig;
				Debug.Log("Ads: Reward config default: " + configStr);
			}
		}
		
		// Each line is one language rule. Lines with fewer than four space-separated fields are
		// skipped, and a non-numeric weight makes int.Parse throw.
		string[] configList = configStr.Split("\n"[0]);

		string systemLanguageID = GetSystemLanguageID();
		Debug.Log("Ads: SystemLan is " + systemLanguageID);
		
		System.Collections.Generic.List<AdsTypeVal> availableAdsList = new System.Collections.Generic.List<AdsTypeVal>();

		for (int j = 0; j < configList.Length; j++)
		{
			string[] config = configList[j].Split(" "[0]);
			
			if (config.Length < 4)
				continue;
			
			// Each matching line clears the list first, so the last matching line wins. With "* 0
			// 1 50 50" followed by "RU 0 1 0 100", a Russian device keeps only the RU weights.
			if (config[0] == "*" || string.Equals(config[0], systemLanguageID, System.StringComparison.OrdinalIgnoreCase))
			{
				availableAdsList.Clear();
				int adincubeVal = int.Parse(config[3]);
				int ironsourceVal = 0;

				// A four-field line gives IronSource weight 0, so that provider is still listed
				// but comes after any provider with a positive weight.
				if (config.Length >= 5)
				{
					ironsourceVal = int.Parse(config[4]);
				}
				
				if (adinCubeInitialized)
				{
					availableAdsList.Add(new AdsTypeVal(AdsType.AdinCube, adincubeVal));
				}
				
				if (ironSourceInitialized)
				{
					availableAdsList.Add(new AdsTypeVal(AdsType.IronSource, ironsourceVal));
				}
			}
		}
		
		// Picks one provider per round and removes it. Interstitial default: weights 100 and 0
		// give a draw of 0..99, which always picks AdinCube; then IronSource alone sums to 0, is
		// forced to 1, and is taken by the clamp below.
		while (availableAdsList.Count > 0)
		{
			int weightSum = 0;
			for (int i = 0; i < availableAdsList.Count; i++)
			{
				weightSum += availableAdsList[i].val;
			}

			if (weightSum == 0)
			{
				weightSum = 1;
			}
			
			// Random.Range with ints excludes the upper bound. For the rewards default, weights 10
			// and 1000 give a draw of 0..1009: values 0..9 pick AdinCube first and 10..1009 pick
			// ironSource. When every weight is zero, the total is forced to 1, so the draw is 0
			// and no entry satisfies result < weightSum.
			int result = UnityEngine.Random.Range(0, weightSum);
			weightSum = 0;
			int n;
			for (n = 0; n < availableAdsList.Count; n++)
			{
				weightSum += availableAdsList[n].val;
				
				if (result < weightSum)
				{
					break;
				}
			}
			
			// Reached when no running sum exceeds the draw (all remaining weights zero); the last
			// remaining entry is taken.
			if (n >= availableAdsList.Count)
				n = availableAdsList.Count - 1;
			
			priority.Add(availableAdsList[n].type);
			availableAdsList.RemoveAt(n);
		}
		
		// Only builds a log line listing the final order.
		string str = type != PriorityConfigType.Interstitials ? (type != PriorityConfigType.Banners ? "Ads: Reward" : "Ads: Banner") : "Ads: Interstitial";
		str += " priority: ";
		
		for (int i = 0; i < priority.Count; i++)
		{
			str += " " + priority[i];
		}

		Debug.Log(str);
	}

	/// <summary>
	/// Called every frame. The first call only arms a 10 s delay; after that, a step runs every
	/// minInterstitialTime/4 seconds (30 s at 120).
	/// </summary>
	public virtual void StepLoadInterstitials()
	{
		if (nextStepLoadInterstitialsTime == 0)
		{
			nextStepLoadInterstitialsTime = Time.time + 10f;
		}
		else if (nextStepLoadInterstitialsTime <= Time.time)
		{
			nextStepLoadInterstitialsTime = Time.time + minInterstitialTime / 4f;

			Debug.Log("Ads: StepLoadInterstitials");

			if (!AreAdActive())
			{
				Debug.Log("Ads: -> !AreAdActive()");
			}
			else
			{
				// Walks providers in priority order and stops at the first that is ready or that
				// it has just asked to load. A provider already requested but not yet ready is
				// passed over, so the next one can load too.
				for (int i = 0; i < interstitialPriority.Count; i++)
				{
					AdsType adsType = interstitialPriority[i];

					if (adsType == AdsType.AdinCube)
					{
						if (adinCubeInitialized && AdinCube.Interstitial.IsReady())
						{
							Debug.Log("Ads: -> AdinCube.Interstitial.IsReady");
							break;
						}
						else if (adinCubeInitialized && !adinCubeInterstitialRequested)
						{
							// The requested flag blocks a second load until ShowFullScreen clears
							// it after a show.
							adinCubeInterstitialRequested = true;
							Debug.Log("Ads: - AdinCube.Interstitial.Init");
							AdinCube.Interstitial.Init();
							break;
						}
					}
					else if (adsType == AdsType.IronSource)
					{
						if (ironSourceInitialized && IronSource.Agent.isInterstitialReady())
						{
							Debug.Log("Ads: -> IronSource.Agent.isInterstitialReady");
							break;
						}
						else if (ironSourceInitialized && !ironSourceInterstitialRequested)
						{
							ironSourceInterstitialRequested = true;
							Debug.Log("Ads: - IronSource.Agent.loadInterstitial");
							IronSource.Agent.loadInterstitial();
							break;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Asks the SDKs live, in priority order, and returns the first ready provider; AdsType.num
	/// means none is ready.
	/// </summary>
	public static AdsType GetInterstitialReadyType()
	{
		Debug.Log("Ads: GetInterstitialReadyType");

		for (int i = 0; i < interstitialPriority.Count; i++)
		{
			AdsType adsType = interstitialPriority[i];

			if (adsType == AdsType.AdinCube)
			{
				if (adinCubeInitialized && AdinCube.Interstitial.IsReady())
				{
					Debug.Log("Ads: -> AdsType.AdinCube");
					return AdsType.AdinCube;
				}
			}
			else if (adsType == AdsType.IronSource)
			{
				if (ironSourceInitialized && IronSource.Agent.isInterstitialReady())
				{
					Debug.Log("Ads: -> AdsType.IronSource");
					return AdsType.IronSource;
				}
			}
		}

		Debug.Log("Ads: -> AdsType.num");
		return AdsType.num;
	}
	
	/// <summary>
	/// Order here is per frame: banner state first, then interstitial preloading, then rewarded
	/// preloading.
	/// </summary>
	public virtual void Update()
	{
		StepShowBanner();
		StepLoadInterstitials();
		StepLoadRewardVideo();
	}

	////////////////////////////////// INTERSTITIAL ADS 
	
	public static bool CheckBannerOff()
	{
		// A saved "Upgrade170" key switches banners off unless testAds is set; returns true when
		// it did so.
		if (!testAds && SaveWrapper.HasKey("Upgrade170"))
		{
			HideBanner();
			return true;
		}

		return false;
	}
	
	public static string GetVendorName()
	{
		return string.Empty;
	}

	/// <summary>
	/// Has side effects: when either purchase key exists, it writes three keys ("Upgrade170" among
	/// them, which ShowBanner and CheckBannerOff read) and reports ads inactive. Returns false at
	/// once when both no-ads flags are set.
	/// </summary>
	public static bool AreAdActive()
	{
		if (Platform.noAds && Platform.noRewardAds)
		{
			return false;
		}
		
		if (!testAds && (SaveWrapper.HasKey("shopMapPack1") || SaveWrapper.HasKey("Upgrade110")))
		{
			SaveWrapper.SetInt("shopMapPack1", 173);
			SaveWrapper.SetInt("Upgrade110", 1);
			SaveWrapper.SetInt("Upgrade170", 1);
			return false;
		}

		return true;
	}

	public static bool IsVendorReady()
	{
		return GetInterstitialReadyType() != AdsType.num;
	}

	/// <summary>
	/// All three must hold: ads active, the time gap passed and a provider ready. With the gap at
	/// 120 and the last show at t=500, the next can show from t=620.
	/// </summary>
	public static bool CanShowNextFullScreenAd()
	{
		return AreAdActive() && Time.time >= lastInterstitialTime + minInterstitialTime && IsVendorReady();
	}

	public static bool ShowFullScreen()
	{
		Debug.Log("Ads: - ShowFullScreen");
		
		if (!CanShowNextFullScreenAd())
		{
			Debug.Log("Ads: -> !CanShowNextFullScreenAd");
			return false;
		}
		
		// Stamped before showing, truncated to whole seconds, and then compared with Time.time in
		// CanShowNextFullScreenAd.
		lastInterstitialTime = (int)Time.time;
		
		AdsType readyType = GetInterstitialReadyType();

		if (readyType == AdsType.AdinCube)
		{
			if (adinCubeInitialized && AdinCube.Interstitial.IsReady())
			{
				Debug.Log("Ads: - AdinCube.Interstitial.Show");
				AdinCube.Interstitial.Show();
				// Clearing the requested flag lets StepLoadInterstitials ask for the next
				// interstitial.
				adinCubeInterstitialRequested = false;
			}
		}
		else if (readyType == AdsType.IronSource)
		{
			if (ironSourceInitialized && IronSource.Agent.isInterstitialReady())
			{
				Debug.Log("Ads: - AdinCube.Interstitial.Show");
				IronSource.Agent.showInterstitial();
				ironSourceInterstitialRequested = false;
			}
		}
		
		// Pushes the next preload step one quarter gap away, so no load is requested right after
		// the show.
		nextStepLoadInterstitialsTime = Time.time + minInterstitialTime / 4f;
		return true;
	}


	////////////////////////////////// BANNERS


	public static void HideBanner()
	{
		// Only records the request; StepShowBanner hides the banner on its next frame.
		requestShowBanner = false;
		
		Debug.Log("Ads: -> HideBanner");
	}
	
	public static void ShowBanner()
	{
		// Same purchase checks as CheckBannerOff and AreAdActive; when they pass, the banner is
		// requested and StepShowBanner decides whether it appears.
		if (!testAds && SaveWrapper.HasKey("Upgrade170"))
			return;
		
		if (!AreAdActive())
			return;
		
		Debug.Log("Ads: -> ShowBanner");
		requestShowBanner = true;
	}
	
	public virtual void StepShowBanner()
	{
		// A local copy, so the scene and OS overrides below never change the stored request.
		bool requestShowBanner = AdManager.requestShowBanner;

		if (Platform.noAds)
			return;

		string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		
		// Scene names are compared ignoring case; in any of these menu-like scenes the banner is
		// kept hidden.
		if (string.Equals(sceneName, "start", System.StringComparison.OrdinalIgnoreCase) ||
			string.Equals(sceneName, "CloudSave", System.StringComparison.OrdinalIgnoreCase) ||
			string.Equals(sceneName, "languageSelect", System.StringComparison.OrdinalIgnoreCase) ||
			string.Equals(sceneName, "menu", System.StringComparison.OrdinalIgnoreCase) ||
			string.Equals(sceneName, "menuGold", System.StringComparison.OrdinalIgnoreCase) ||
			string.Equals(sceneName, "missions", System.StringComparison.OrdinalIgnoreCase) ||
			string.Equals(sceneName, "OfferWall", System.StringComparison.OrdinalIgnoreCase) ||
			string.Equals(sceneName, "shop", System.StringComparison.OrdinalIgnoreCase) ||
			string.Equals(sceneName, "mainmenu", System.StringComparison.OrdinalIgnoreCase)) 
		{
			requestShowBanner = false;
		}
		
		// androidVersion comes from Platform.GetAndroidVersion in Start; a value of 26 or more
		// keeps the banner hidden.
		if (androidVersion >= 26)
		{
			requestShowBanner = false;
		}
		
		if (requestShowBanner)
		{
			// Only AdinCube banners are shown, and only when AdinCube heads the banner list and no
			// banner error has been seen.
			if (visibleBannerType == 0 && bannerPriority.Count > 0 && bannerPriority[0] == AdsType.AdinCube)
			{
				if (!adinCubeBannerError)
				{
					Debug.Log("Ads: -> AdinCube.Banner.Show");
					AdinCube.Banner.Show(AdinCube.Banner.Size.SIZE_320x50, AdinCube.Banner.Position.BOTTOM_CENTER);
					visibleBannerType = 1;
				}
			}
		}
		else
		{
			if (visibleBannerType != 0)
			{
				if (visibleBannerType == 1)
				{
					Debug.Log("Ads: -> AdinCube.Banner.Hide");
					AdinCube.Banner.Hide();
					// After hiding, the next banner is loaded one second later, so a later show
					// has one ready.
					StartCoroutine(CacheNextAdinCubeBanner());
				}

				visibleBannerType = 0;
			}
		}
	}

	public virtual IEnumerator CacheNextAdinCubeBanner()
	{
		yield return new WaitForSeconds(1f);
		Debug.Log("Ads: -> CacheNextAdinCubeBanner");
		AdinCube.Banner.Load(AdinCube.Banner.Size.SIZE_320x50, AdinCube.Banner.Position.BOTTOM_CENTER);
	}


	////////////////////////////////// REWARD ADS

	
	public static int GetWatchRewardVideoAdDelayInMinutes()
	{
		return rewardsMinDelayMinutes;
	}
	
	/// <summary>
	/// True when no watch time is stored or at least 60 minutes have passed. A time stored at 10:00
	/// gives false at 10:59 and true at 11:00; an unparsable stored string makes DateTime.Parse
	/// throw.
	/// </summary>
	public static bool IsWatchAdvertisementRewardPossible()
	{
		string advertisementRewardLastWatchTime = GetAdvertisementRewardLastWatchTime();

		if (advertisementRewardLastWatchTime.Length == 0)
		{
			return true;
		}

		System.DateTime time = System.DateTime.Parse(advertisementRewardLastWatchTime);
		if ((System.DateTime.Now - time).TotalMinutes >= (double)GetWatchRewardVideoAdDelayInMinutes())
		{
			return true;
		}
		
		return false;
	}

	public static string GetAdvertisementRewardLastWatchTime()
	{
		if (PlayerPrefs.HasKey("DailyReward_LastAdvTime"))
			return PlayerPrefs.GetString("DailyReward_LastAdvTime");
	
		return string.Empty;
	}

	public static void SetAdvertisementRewardLastWatchTime(string val)
	{
		PlayerPrefs.SetString("DailyReward_LastAdvTime", val);
	}

	/// <summary>
	/// Polled every 0.5 s and paused during the reward cool-down. loadRewardsWaitTime spaces fetch
	/// requests at least 15 s apart unless an error callback reopens it early.
	/// </summary>
	public virtual void StepLoadRewardVideo()
	{
		if (Platform.noRewardAds)
			return;
		
		if (nextStepLoadRewardsTime > Time.time)
			return;

		nextStepLoadRewardsTime = Time.time + 0.5f;
		
		if (!IsWatchAdvertisementRewardPossible())
		{
			return;
		}
		
		if (loadRewardsWaitTime > 0 && Time.time > loadRewardsWaitTime)
		{
			loadRewardsWaitTime = 0;
		}
		
		for (int i = 0; i < rewardsPriority.Count; i++)
		{
			AdsType adsType = rewardsPriority[i];

			// If this provider is already ready the step ends. If it hasn't been requested, a
			// fetch starts only when the wait is open, and the loop stops either way, so lower
			// providers wait. A provider requested but not ready lets the loop move on to the next
			// one.
			if (adsType == AdsType.AdinCube)
			{
				if (adinCubeRewardReady)
					return;

				if (adinCubeInitialized)
				{
					if (!adinCubeRewardRequested)
					{
						if (loadRewardsWaitTime == 0)
						{
							adinCubeRewardRequested = true;
							Debug.Log("Ads: - AdinCube.Rewarded.Fetch()");
							AdinCube.Rewarded.Fetch();
							loadRewardsWaitTime = Time.time + 15f;
						}

						break;
					}
					else if (AdinCube.Rewarded.IsReady())
					{
						adinCubeRewardReady = true;
						break;
					}
				}
			}
			else if (adsType == AdsType.IronSource)
			{
				if (ironSourceRewardReady)
					return;
				
				if (ironSourceInitialized)
				{
					if (!ironSourceRewardRequested)
					{
						if (loadRewardsWaitTime == 0)
						{
							// For IronSource the request is only recorded and the wait started;
							// readiness is then polled through isRewardedVideoAvailable.
							ironSourceRewardRequested = true;
							loadRewardsWaitTime = Time.time + 15f;
						}

						break;
					}
					else if (IronSource.Agent.isRewardedVideoAvailable())
					{
						ironSourceRewardReady = true;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads only the cached ready flags set by StepLoadRewardVideo, not the SDKs, so it can lag up
	/// to one 0.5 s poll behind.
	/// </summary>
	public static AdsType GetRewardVideoReadyType()
	{
		for (int i = 0; i < rewardsPriority.Count; i++)
		{
			AdsType adsType = rewardsPriority[i];

			if (adsType == AdsType.AdinCube)
			{
				if (adinCubeRewardReady)
				{
					return AdsType.AdinCube;
				}
			}
			else if (adsType == AdsType.IronSource)
			{
				if (ironSourceRewardReady)
				{
					return AdsType.IronSource;
				}
			}
		}

		return AdsType.num;
	}
	
	public static bool IsAvailableRewardVideoAd()
	{
		return GetRewardVideoReadyType() != AdsType.num;
	}
	
	/// <summary>
	/// Shows a rewarded video whose completion pays the player the $2000 that GetMoneyInfo offers.
	/// </summary>
	public static bool StartVideo()
	{
		return ShowRewardVideoAd(new VideoCashReward());
	}

	/// <summary>
	/// Reward used by StartVideo: adds 2000 to the saved "Cash" value and saves.
	/// </summary>
	private class VideoCashReward : ICallable
	{
		public object Call(object[] args)
		{
			SaveWrapper.SetInt("Cash", SaveWrapper.GetInt("Cash") + 2000);
			SaveWrapper.Save();
			return null;
		}
	}

	/// <summary>
	/// Returns false when nothing is ready. Clearing both flags before showing lets
	/// StepLoadRewardVideo fetch again. The "s" format stamp is what
	/// IsWatchAdvertisementRewardPossible parses, so the cool-down starts when the video is shown,
	/// not when it completes.
	/// </summary>
	public static bool ShowRewardVideoAd(ICallable rewardCallback)
	{
		AdsType readyType = GetRewardVideoReadyType();
		
		if (readyType == AdsType.num)
			return false;
		
		if (readyType == AdsType.AdinCube)
		{
			Debug.Log("Ads: AdinCube.Rewarded.Show");
			adinCubeRewardRequested = false;
			adinCubeRewardReady = false;
			AdinCube.Rewarded.Show();
		}
		else if (readyType == AdsType.IronSource)
		{
			Debug.Log("Ads: IronSource.Agent.showRewardedVideo");
			ironSourceRewardRequested = false;
			ironSourceRewardReady = false;
			IronSource.Agent.showRewardedVideo();
		}
		else
		{
			return false;
		}

		SetAdvertisementRewardLastWatchTime(System.DateTime.Now.ToString("s"));
		// Overwrites any earlier unpaid callback; only the latest one can be paid.
		rewardedCallback = rewardCallback;
		return true;
	}

	private void OnAdinCubeRewardError(string errorCode)
	{
		Debug.Log("Ads: OnAdinCubeRewardError: " + errorCode);
		
		// Reopening the wait and the poll lets the next Update try a new fetch straight away
		// instead of after 15 s.
		loadRewardsWaitTime = 0;
		nextStepLoadRewardsTime = Time.time;
	}
	
	private void OnAdinCubeRewardFetchError(string errorCode)
	{
		Debug.Log("Ads: OnAdinCubeRewardFetchError: " + errorCode);
		
		loadRewardsWaitTime = 0;
		nextStepLoadRewardsTime = Time.time;
		
	}
	
	private void OnAdinCubeRewardCompleted()
	{
		Debug.Log("Ads: OnAdinCubeRewardCompleted");
		AddCashFromVideoReward();
	}

	/// <summary>
	/// Runs the stored callback once, then drops it, so a repeated completion event pays nothing
	/// more.
	/// </summary>
	protected virtual void AddCashFromVideoReward()
	{
		if (rewardedCallback != null)
		{
			rewardedCallback.Call(new object[0]);
			rewardedCallback = null;
		}
	}


	////////////////////////////////// IRON SOURCE ADS CALLBACKS


	public virtual void IronSource_InterstitialAdReadyEvent()
	{
		Debug.Log("IronSource InterstitialAdReadyEvent");
	}

	public virtual void IronSource_InterstitialAdLoadFailedEvent(IronSourceError error)
	{
		Debug.Log("IronSource InterstitialAdLoadFailedEvent, code: " + error.getCode() + ", description : " + error.getDescription());
	}

	public virtual void IronSource_InterstitialAdShowSucceededEvent()
	{
		Debug.Log("IronSource InterstitialAdShowSucceededEvent");
	}

	public virtual void IronSource_InterstitialAdShowFailEvent(IronSourceError error)
	{
		Debug.Log("IronSource InterstitialAdShowFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());		
	}

	public virtual void IronSource_InterstitialAdClickedEvent()
	{
		Debug.Log("IronSource InterstitialAdClickedEvent");
	}

	public virtual void IronSource_InterstitialAdOpenedEvent()
	{
		Debug.Log("IronSource InterstitialAdOpenedEvent");
	}

	public virtual void IronSource_InterstitialAdClosedEvent()
	{
		Debug.Log("IronSource InterstitialAdClosedEvent");
	}

	public virtual void IronSource_InterstitialAdRewardedEvent()
	{
		Debug.Log("IronSource InterstitialAdRewardedEvent");
	}

	public virtual void IronSource_RewardedVideoAvailabilityChangedEvent(bool canShowAd)
	{
		Debug.Log("IronSource RewardedVideoAvailabilityChangedEvent, value = " + canShowAd);
		
		// Losing availability reopens the fetch wait and polls at once; a true value changes
		// nothing here, since readiness is polled in StepLoadRewardVideo.
		if (!canShowAd)
		{
			loadRewardsWaitTime = 0;
			nextStepLoadRewardsTime = Time.time;
		}
	}

	public virtual void IronSource_RewardedVideoAdOpenedEvent()
	{
		Debug.Log("IronSource RewardedVideoAdOpenedEvent");
	}

	public virtual void IronSource_RewardedVideoAdRewardedEvent(IronSourcePlacement ssp)
	{
		Debug.Log("IronSource RewardedVideoAdRewardedEvent, amount = " + ssp.getRewardAmount() + " name = " + ssp.getRewardName());		
		// Pays through the same callback as AdinCube; the SDK's reward amount and name are only
		// logged.
		AddCashFromVideoReward();		
	}

	public virtual void IronSource_RewardedVideoAdClosedEvent()
	{
		Debug.Log("IronSource RewardedVideoAdClosedEvent");
	}

	public virtual void IronSource_RewardedVideoAdStartedEvent()
	{
		Debug.Log("IronSource RewardedVideoAdStartedEvent");
	}

	public virtual void IronSource_RewardedVideoAdEndedEvent()
	{
		Debug.Log("IronSource RewardedVideoAdEndedEvent");
	}

	public virtual void IronSource_RewardedVideoAdShowFailedEvent(IronSourceError error)
	{
		Debug.Log("IronSource RewardedVideoAdShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());		

		// The stored callback is kept after a failed show and is paid if a later completion event
		// arrives.
		loadRewardsWaitTime = 0;
		nextStepLoadRewardsTime = Time.time;
	}

	public virtual void IronSource_OfferwallOpenedEvent()
	{
		Debug.Log("IronSource OfferwallOpenedEvent");
	}

	public virtual void IronSource_OfferwallClosedEvent()
	{
		Debug.Log("IronSource OfferwallClosedEvent");
	}

	public virtual void IronSource_OfferwallShowFailedEvent(IronSourceError error)
	{
		Debug.Log("IronSource OfferwallShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());		
	}

	public virtual void IronSource_OfferwallAdCreditedEvent(System.Collections.Generic.Dictionary<string, object> dict)
	{
		Debug.Log("IronSource OfferwallAdCreditedEvent, current credits = " + dict["credits"] + " totalCredits = " + dict["totalCredits"]);
		
		// The "credits" entry is converted to int and added to "Cash" (150 credits add 150). A
		// missing key or a value that can't be converted throws.
		int cash = System.Convert.ToInt32(dict["credits"]);

		SaveWrapper.SetInt("Cash", SaveWrapper.GetInt("Cash") + cash);
		SaveWrapper.Save();
	}

	public virtual void IronSource_GetOfferwallCreditsFailedEvent (IronSourceError error)
	{
		Debug.Log("IronSource GetOfferwallCreditsFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
	}

	public virtual void IronSource_OfferwallAvailableEvent (bool canShowOfferwal)
	{
		Debug.Log("IronSource OfferwallAvailableEvent, value = " + canShowOfferwal);
	}

	public static bool IsIronSourceOfferWallAvailable()
	{
		// The SDK is asked only when IronSource was initialised with the offerwall enabled.
		return ironSourceInitialized && ironSourceOfferWallEnabled && IronSource.Agent.isOfferwallAvailable();
	}

	public static void ShowIronSourceOfferWall()
	{
		if (ironSourceInitialized && ironSourceOfferWallEnabled)
		{
			IronSource.Agent.showOfferwall();
		}
	}

	public virtual void Main()
	{
	}
}
