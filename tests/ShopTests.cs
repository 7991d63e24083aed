/*
 * Checks the shop scene's purchases and restores, daily reward, extras links, app check, free
 * bonus hint and cash display. Each test begins from ShopGameTest's fresh static state. Purchases
 * go through ShopManagerBase.Instance() against a store whose paying and receipt signing the test
 * switches. Rewards are read back through saved cash and PlayerPrefs. Report receives the app
 * check's result through its callback.
 */
using System;
using Boo.Lang;
using StandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class ShopTests : ShopGameTest
    {
        static ShopManagerBase Shop { get { return ShopManagerBase.Instance(); } }

        /// <summary>
        /// Takes the CheckAppInstalled passed as the callback's first argument and keeps it for the
        /// test to check.
        /// </summary>
        class Report : ICallable
        {
            public CheckAppInstalled result;
            public object Call(object[] args) { result = (CheckAppInstalled)args[0]; return null; }
        }

        [Fact]
        public void PurchaseFailsUnpaidGrantsOncePaidAndRestoreGivesItBack()
        {
            Load("shop");
            Shop.Restore(); // before the store is ready: nothing happens
            Run(0.5f);
            Assert.True(Shop.listener.IsInitializedSuccess());

            // With the store not paying, the purchase fails. It logs, grants nothing and leaves
            // ads active.
            Shop.Purchase("Upgrade110");
            Run(1f);
            Assert.True(Logged("Shop: purchase Upgrade110 failed"));
            Assert.False(SaveWrapper.HasKey("Upgrade110"));
            Assert.True(AdManager.AreAdActive());

            // The store pays but signs with the wrong key, so the receipt is rejected and nothing
            // is granted.
            StandInStore.Pays = true;
            StandInStore.SigningKey = "forged";
            Shop.Purchase("Upgrade110");
            Run(1f);
            Assert.True(Logged("Invalid receipt"));
            Assert.False(SaveWrapper.HasKey("Upgrade110"));

            StandInStore.SigningKey = "standin-store-key";
            // With the matching key, Upgrade110 is granted along with Upgrade170, and ads are
            // switched off.
            Shop.Purchase("Upgrade110");
            Run(1f);
            Assert.True(Logged("IAP:  productReceipt.productID Upgrade110"));
            Assert.True(SaveWrapper.HasKey("Upgrade110") && SaveWrapper.HasKey("Upgrade170"));
            Assert.False(AdManager.AreAdActive());

            // A new device: the store still knows what was bought.
            SaveWrapper.DeleteKey("Upgrade110");
            SaveWrapper.DeleteKey("Upgrade170");
            SaveWrapper.DeleteKey("shopMapPack1");
            // After the saved keys are deleted, Restore grants both upgrades again and logs each
            // product and the end of the restore.
            Shop.Restore();
            Run(1f);
            Assert.True(Logged("Shop: restored Upgrade110") && Logged("Shop: restore finished"));
            Assert.True(SaveWrapper.HasKey("Upgrade110") && SaveWrapper.HasKey("Upgrade170"));
            NoErrors();
        }

        [Fact]
        public void DailyRewardFirstDayNextDayStreakAndOtherDays()
        {
            Load("shop");
            var button = GameObject.Find("DailyReward").GetComponent<DailyReward>().button;
            Assert.True(button.activeSelf);
            // The first claim pays 3000, starts the streak at 1 and hides the button.
            Assert.Equal("tuDailyReward  $3,000", Text("DailyReward"));
            GameObject.Find("DailyReward").SendMessage("GetReward");
            Assert.Equal(3000, Cash);
            Assert.Equal(1, PlayerPrefs.GetInt("LastPlayedRow"));
            Assert.False(button.activeSelf);

            // Same day: nothing to claim.
            Load("shop");
            Assert.False(GameObject.Find("DailyReward").GetComponent<DailyReward>().button.activeSelf);

            // Yesterday, with a streak of 4: 3000 + 4 x 500 (on 1 June the special bonus shown, 3 x 4 x 500, too).
            DateTime yesterday = DateTime.Now.AddDays(-1);
            PlayerPrefs.SetInt("LastPlayedM", yesterday.Month);
            PlayerPrefs.SetInt("LastPlayedD", yesterday.Day);
            PlayerPrefs.SetInt("LastPlayedRow", 4);
            Load("shop");
            GameObject.Find("DailyReward").SendMessage("GetReward");
            int special = DateTime.Now.Month == 6 && DateTime.Now.Day == 1 ? 3 * 4 * 500 : 0;
            // Cash builds on the earlier 3000 and the streak rises to 5.
            Assert.Equal(3000 + 5000 + special, Cash);
            Assert.Equal(5, PlayerPrefs.GetInt("LastPlayedRow"));

            // Another day of this month, not yesterday: the streak starts again.
            PlayerPrefs.SetInt("LastPlayedM", DateTime.Now.Month);
            // Chooses a day two away from today, never yesterday. Adding 2 only when the day is at
            // most 26 keeps it at 28 or below, which exists in every month.
            PlayerPrefs.SetInt("LastPlayedD", DateTime.Now.Day <= 26 ? DateTime.Now.Day + 2 : DateTime.Now.Day - 2);
            Load("shop");
            Assert.Equal("tuDailyReward  $3,000", Text("DailyReward"));
            GameObject.Find("DailyReward").SendMessage("GetReward");
            // The earlier 8000 plus a new 3000, with the streak back at 1.
            Assert.Equal(11000 + special, Cash);
            Assert.Equal(1, PlayerPrefs.GetInt("LastPlayedRow"));
            NoErrors();
        }

        [Fact]
        public void ExtrasLinkPaysOnceAndItsTeaserStaysHidden()
        {
            Load("shop");
            var extras = GameObject.Find("Extras");
            extras.SendMessage("OpenLink1");
            extras.SendMessage("OpenLink1");
            extras.SendMessage("OpenLink2");
            // Three opens record three URLs, but cash reaches only 2000. The teaser stays hidden,
            // also after reloading the scene.
            Assert.Equal(2000, Cash);
            Assert.Equal(3, Application.OpenedUrls.Count);
            Assert.False(extras.GetComponent<ExtrasScreen>().teaser[0].activeSelf);
            Load("shop");
            Assert.False(GameObject.Find("Extras").GetComponent<ExtrasScreen>().teaser[0].activeSelf);
            NoErrors();
        }

        [Fact]
        public void AppCheckReportsNotInstalledAndAmazonOnlyAndBannerPiecesGoAsWritten()
        {
            var report = new Report();
            Engine.LoadScene("shop");
            // The callback is set before any frame runs, so the check reports to Report.
            GameObject.Find("CheckAppInstalled").GetComponent<CheckAppInstalled>().resultCallback = report;
            Frames(2);
            // No banner is active, the Amazon link stays without its DestroyOnAmazon component,
            // the app is reported not installed, and the checker object is gone.
            Assert.False(GameObject.Find("ActiveBanner"));
            var link = GameObject.Find("ExtrasAmazonLink");
            Assert.True(link && link.activeSelf);
            Assert.Null(link.GetComponent<DestroyOnAmazon>());
            Assert.False(report.result.isInstalled);
            Assert.False(GameObject.Find("CheckAppInstalled"));
        }

        [Fact]
        public void FreeBonusHintShowsWhileTheConfigOffersAFreeItemAndOnlyForItsTime()
        {
            // While the config offers a free item, the hint shows for 61 seconds at most. Its
            // renderer and collider are both off afterwards, and an empty config leaves it hidden.
            GameConfig.LoadedConfigFromNet("FreeBonusItemSku=*\n");
            Load("shop");
            GameObject hint = GameObject.Find("FreeBonusHint");
            Assert.Equal("tIAPGetBonusAnySecondItemInfo", Text("FreeBonusHint"));
            Frames(2);
            Assert.True(hint.GetComponent<Renderer>().enabled && hint.GetComponent<Collider>().enabled);
            Run(61f);
            Assert.False(hint.GetComponent<Renderer>().enabled || hint.GetComponent<Collider>().enabled);

            GameConfig.LoadedConfigFromNet("");
            Load("shop");
            Frames(2);
            Assert.False(GameObject.Find("FreeBonusHint").GetComponent<Renderer>().enabled);
            NoErrors();
        }

        [Fact]
        public void CashInShopShowsSavedCashFormatted()
        {
            Load("shop");
            SaveWrapper.SetInt("Cash", 1234);
            // Cash is set after loading, and 0.6 s lets the display pick it up; Format.Cash puts a
            // negative amount's minus before the $.
            Run(0.6f);
            Assert.Equal("tCash: $1,234", Text("Cash"));
            Assert.Equal("-$1,234", Format.Cash(-1234));
            NoErrors();
        }
    }
}
