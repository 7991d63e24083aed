/*
 * Drives the AdinCube demo scenes (the menu, banner, interstitial and rewarded scenes) through the
 * test harness. Each test loads a scene, clicks GUI buttons by label and advances time. It then
 * checks the GUI text, the log lines (including "[toast]" lines) and the active scene. The consent
 * test sets an environment variable before loading and clears it in a finally block, so later
 * tests start without it.
 */
using System;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AdDemoScenesTests : GameTest
    {
        [Fact]
        public void MenuOffersThreeAdTypesAndBannerSceneShowsTheBanner()
        {
            Load("AdinCubeExample");
            Assert.True(Shows("Select your ad type"));
            Assert.Equal(3, GUI.LastPass.FindAll(i => i.Kind == "Button").Count);

            Click("Banner");
            Assert.Equal("BannerScene", Engine.ActiveScene);
            Assert.True(Shows("Currently loading banner..."));
            float backY = Item("Back").Rect.y;
            Run(0.55f);
            // After 0.55 seconds the banner may already be past its loaded state, so either text
            // passes here; the next half second settles it on displayed.
            Assert.True(Shows("Banner Loaded.") || Shows("Banner displayed."));
            Run(0.5f);
            Assert.True(Shows("Banner displayed."));
            Assert.Equal(backY - AdinCube.Banner.GetHeight(), Item("Back").Rect.y);
            Assert.True(AdinCube.Banner.GetHeight() > 0);
            Assert.True(Logged("[toast] OnAdShown"));

            Click("Back");
            Assert.Equal("AdinCubeExample", Engine.ActiveScene);
            // Leaving the banner scene must take the banner down, so its height drops back to
            // zero.
            Assert.Equal(0, AdinCube.Banner.GetHeight());
            Click("Banner");
            // Escape is checked as a second way back to the menu; three frames give the scene
            // change time to finish.
            Driver.Key(KeyCode.Escape);
            Frames(3);
            Assert.Equal("AdinCubeExample", Engine.ActiveScene);
            NoErrors();
        }

        [Fact]
        public void InterstitialShowsAnAdAndLogsAndToastsItsEvents()
        {
            Load("AdinCubeExample");
            Run(1f);
            Assert.True(Logged("[toast] OnAccepted"));
            Click("Interstitial");
            Click("Show");
            Run(0.3f);
            Assert.True(Logged("interstitial ad displayed"));
            Assert.True(Logged("[AdinCube] OnAdShown") && Logged("[toast] OnAdShown"));
            Run(4f);
            Assert.True(Logged("[toast] OnAdHidden"));
            NoErrors();
        }

        [Fact]
        public void DeclinedConsentSettingReachesTheMenusOnDeclined()
        {
            Environment.SetEnvironmentVariable("STANDIN_CONSENT", "declined");
            // The variable must still be set while the scene loads and runs its first second, so
            // it is cleared only after both, and even if either throws.
            try { Load("AdinCubeExample"); Run(1f); }
            finally { Environment.SetEnvironmentVariable("STANDIN_CONSENT", null); }
            Assert.True(Logged("[toast] OnDeclined"));
            Assert.False(Logged("OnAccepted"));
        }

        [Fact]
        public void RewardedShowIsGreyedUntilFetchBringsAnAd()
        {
            Load("RewardedScene");
            // Until Fetch the Show button is disabled, and clicking it anyway must display
            // nothing.
            Assert.False(Item("Show").Enabled);
            Click("Show");
            Assert.False(Logged("rewarded ad displayed"));
            Click("Fetch");
            Run(1f);
            Assert.True(Item("Show").Enabled);
            Click("Show");
            Assert.True(Logged("rewarded ad displayed"));
            Run(0.3f);
            // Once the ad has been shown, Show greys out again until another fetch brings an ad.
            Assert.False(Item("Show").Enabled);
            Run(4f);
            Assert.True(Logged("[toast] OnAdCompleted"));
        }
    }
}
