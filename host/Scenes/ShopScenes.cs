// The shop ("shop", a menu scene: no banner there) with its purchase, cash, reward, extras and app-check objects,
// and the AdMobController_Test panel ("AdMobTest", not a menu scene: AdManager's banner shows there).
using StandIn;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterShopScenes()
        {
            Engine.RegisterScene("shop", () =>
            {
                new GameObject("MUI_Camera").AddComponent<Camera>();
                Make("Shop", typeof(ShopManagerBase));
                Make("Cash", typeof(TextMesh), typeof(CashInShop));
                Make("GetMoneyInfo", typeof(TextMesh), typeof(GetMoneyInfo));
                Make("VideoStarter", typeof(VideoStarter));

                var daily = Make("DailyReward", typeof(TextMesh), typeof(DailyReward)).GetComponent<DailyReward>();
                daily.text = daily.GetComponent<TextMesh>();
                daily.button = new GameObject("DailyRewardButton");

                var extras = Make("Extras", typeof(ExtrasScreen)).GetComponent<ExtrasScreen>();
                extras.teaser = new[] { new GameObject("Teaser1") };

                // The free-bonus hint: shown by ShowGameCondition while FreeBonusItemInfo says it may be.
                var hint = Make("FreeBonusHint", typeof(TextMesh), typeof(MeshRenderer), typeof(BoxCollider), typeof(FreeBonusItemInfo), typeof(ShowGameCondition));
                hint.GetComponent<FreeBonusItemInfo>().freeBonusItemIconText = hint.GetComponent<TextMesh>();
                var hintCondition = hint.GetComponent<ShowGameCondition>();
                hintCondition.showOnlyIfCallbackObject = hint;
                hintCondition.showOnlyIfCallbackFunction = "GameCondition_CanShowFreeBonusItem";

                Make("ActiveBanner", typeof(MeshRenderer), typeof(ActiveBanner));
                Make("ExtrasAmazonLink", typeof(DestroyOnAmazon));
                Make("CheckAppInstalled", typeof(CheckAppInstalled)).GetComponent<CheckAppInstalled>().bundleID = "com.example.othergame";
            });
            Engine.RegisterScene("AdMobTest", () =>
            {
                MainCamera();
                Make("AdMobController_Test", typeof(AdMobController_Test)).GetComponent<AdMobController_Test>().bannerId = "";
            });
        }
    }
}
