/*
 * Tests the ad manager across the game's scenes: network start-up and priority order,
 * interstitials on the loading screen, banner visibility, the rewarded video cooldown, offerwall
 * credit and the AdMob test panel. Count tallies the log lines containing a text, so a test can
 * require that something happened an exact number of times. Priority writes a rewards priority
 * config into PlayerPrefs and returns the order ReadPriorityConfig builds from it, which checks
 * the config format without loading a scene. Most tests start from the "start" scene with
 * "sceneToLoad" set, and expect to end up in that scene.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AdsTests : ShopGameTest
    {
        /// <summary>
        /// A line counts when the text appears anywhere in it, not only when it is the whole line.
        /// </summary>
        static int Count(string text) { return Debug.Lines.Count(l => l.text.Contains(text)); }

        static List<AdsType> Priority(string config)
        {
            PlayerPrefs.SetString("RewardPriorityConfig", config);
            var list = new List<AdsType>();
            // The list goes in empty and ReadPriorityConfig fills it, so its order is the parsed
            // priority.
            AdManager.ReadPriorityConfig(PriorityConfigType.Rewards, list);
            return list;
        }

        [Fact]
        public void BothNetworksStartAndProviderOrderFollowsThePriorityConfig()
        {
            Load("start");
            Assert.True(Logged("IronSource.Agent.init"));
            Assert.True(Logged("Ads: Interstitial config default") && Logged("Ads: Interstitial priority:  AdinCube IronSource"));
            Assert.True(Logged("Ads: Banner priority:  AdinCube IronSource"));

            // The last line for "*" or the system language wins; weights decide the order.
            Assert.Equal(new[] { AdsType.IronSource, AdsType.AdinCube }, Priority("* 0 0 1000 0\nEN 0 0 0 1000"));
            // With German as the system language the EN line no longer applies, so the "*" line
            // decides; its 1000 sits in the third weight and puts AdinCube first, where the EN
            // line's 1000 in the fourth weight put IronSource first.
            Application.systemLanguage = SystemLanguage.German;
            Assert.Equal(new[] { AdsType.AdinCube, AdsType.IronSource }, Priority("* 0 0 1000 0\nEN 0 0 0 1000"));
            // Zero weights keep both networks; a short line is skipped.
            Assert.Equal(2, Priority("* 0 0 0 0").Count);
            Assert.Empty(Priority("* 0 0"));
            NoErrors();
        }

        [Fact]
        public void InterstitialPreloadsAndShowsAtTheLoadingScreenAtMostOnceIn120Seconds()
        {
            PlayerPrefs.SetString("sceneToLoad", "AdMobTest");
            Load("start");
            // Eleven seconds after start are enough for an interstitial to be ready before the
            // loading screen opens.
            Run(11f);
            Assert.True(AdinCube.Interstitial.IsReady());

            Load("Loading");
            // The first loading screen shows the preloaded interstitial at once.
            Assert.Equal(1, Count("interstitial ad displayed"));
            Run(60f);
            Load("Loading");
            Run(1f);
            // Only 61 seconds have passed since the first ad, which is inside the 120 second
            // window, so the count stays at one.
            Assert.Equal(1, Count("interstitial ad displayed"));
            Run(60f);
            Load("Loading");
            // Now 60 + 1 + 60 = 121 seconds have passed since the first ad, which is past the
            // window, so this loading screen shows a second one.
            Assert.Equal(2, Count("interstitial ad displayed"));
            NoErrors();
        }

        [Fact]
        public void BannerShowsOutsideMenuScenesAndOwnedUpgradesStopBannerOrAllAds()
        {
            PlayerPrefs.SetString("sceneToLoad", "shop");
            Load("start");
            Run(1f);
            Assert.Equal("shop", Engine.ActiveScene);
            // No banner is shown in the shop, a menu scene, but one appears in AdMobTest, and it
            // goes away again on return to the shop.
            Assert.Equal(0, AdinCube.Banner.GetHeight());
            Load("AdMobTest");
            Run(1f);
            Assert.True(AdinCube.Banner.GetHeight() > 0);
            Load("shop");
            Run(1f);
            Assert.Equal(0, AdinCube.Banner.GetHeight());

            // Owning Upgrade170 turns the banner off but leaves the other ads active.
            SaveWrapper.SetInt("Upgrade170", 1);
            Assert.True(AdManager.CheckBannerOff());
            AdManager.ShowBanner();
            Load("AdMobTest");
            Run(1f);
            Assert.Equal(0, AdinCube.Banner.GetHeight());
            Assert.True(AdManager.AreAdActive());

            // Owning shopMapPack1 turns all ads off: the save also holds Upgrade110, and
            // ShowFullScreen refuses to show an ad.
            SaveWrapper.SetInt("shopMapPack1", 1);
            Assert.False(AdManager.AreAdActive());
            Assert.True(SaveWrapper.HasKey("Upgrade110"));
            Assert.False(AdManager.ShowFullScreen());
            NoErrors();
        }

        [Fact]
        public void RewardedVideoPaysOnceThenWaitsAnHour()
        {
            PlayerPrefs.SetString("sceneToLoad", "shop");
            Load("start");
            Run(3f);
            Assert.Equal("shop", Engine.ActiveScene);
            // The reward offer reads $2000 while a video is available; after the payout the text
            // is cleared.
            Assert.Equal("tGetMoneyInfo$2000", Text("GetMoneyInfo"));

            GameObject.Find("VideoStarter").SendMessage("StartVideo");
            // Starting the video removes the VideoStarter object.
            Assert.False(GameObject.Find("VideoStarter"));
            Run(4f);
            Assert.Equal(2000, Cash);
            Run(2f);
            Assert.Equal("", Text("GetMoneyInfo"));
            // During the cooldown StartVideo returns false and cash stays at 2000, so the reward
            // is paid only once.
            Assert.False(AdManager.StartVideo());
            Run(4f);
            Assert.Equal(2000, Cash);

            // Moving the last watch time 61 minutes back ends the one-hour wait, and the offer
            // text returns; "s" is the sortable date-time format.
            AdManager.SetAdvertisementRewardLastWatchTime(System.DateTime.Now.AddMinutes(-61).ToString("s"));
            Run(3f);
            Assert.Equal("tGetMoneyInfo$2000", Text("GetMoneyInfo"));
            NoErrors();
        }

        [Fact]
        public void OfferwallCreditAddsCash()
        {
            PlayerPrefs.SetString("sceneToLoad", "shop");
            Load("start");
            Run(1f);
            Assert.True(AdManager.IsIronSourceOfferWallAvailable());
            AdManager.ShowIronSourceOfferWall();
            Run(4f);
            Assert.Equal(IronSource.OfferCredits, Cash);
            NoErrors();
        }

        [Fact]
        public void AdMobTestPanelLoadsAndShowsAnInterstitialAndABanner()
        {
            Load("AdMobTest");
            Assert.False(Shows("DisplayIntersitial"));
            Click("LoadIntersitial");
            Run(0.6f);
            Click("DisplayIntersitial");
            Assert.True(Logged("[AdMob] interstitial displayed"));

            // The banner id is set on the test component before clicking, so the shown-banner list
            // can be checked for that id and then checked to be empty after HideBanner.
            GameObject.Find("AdMobController_Test").GetComponent<AdMobController_Test>().bannerId = "unit-1";
            Click("DisplayBanner");
            Run(0.6f);
            Assert.Contains("unit-1", AdMobController.Instance.ShownBanners);
            Click("HideBanner");
            Assert.Empty(AdMobController.Instance.ShownBanners);
            NoErrors();
        }
    }
}
