using System;
using UnityEngine;

/// <summary>
/// The shop's store side: owns the IAPListener, lists the in-app items and grants what the store
/// reports bought or restored. A granted item is the SaveWrapper key of its sku ("Upgrade110" no
/// ads, "Upgrade170" no banner), the way AdManager reads it.
/// </summary>
[Serializable]
public class ShopManagerBase : MonoBehaviour
{
	[NonSerialized]
	protected static ShopManagerBase instance;

	[NonSerialized]
	public IAPListener listener;

	public static void Log(string text)
	{
		Debug.Log(text);
	}

	public static ShopManagerBase Instance()
	{
		return instance;
	}

	public static InAppItem[] FillInAppItems()
	{
		return new InAppItem[] {
			new InAppItem("Upgrade110", false, string.Empty, "tIAPNoAds", "tIAPNoAdsInfo"),
			new InAppItem("Upgrade170", false, string.Empty, "tIAPNoBanner", "tIAPNoBannerInfo")
		};
	}

	/// <summary>The sku the server's config ("FreeBonusItemSku") offers a free bonus for; "*" = any item.</summary>
	public static string GetFreeBonusItemSku()
	{
		string sku = GameConfig.GetConfigValue("FreeBonusItemSku");
		return sku == null ? string.Empty : sku;
	}

	public static bool HaveFreeBonusItem()
	{
		return GetFreeBonusItemSku().Length > 0;
	}

	public virtual void Awake()
	{
		instance = this;
		listener = new IAPListener();
		listener.Init();
	}

	public virtual void Purchase(string sku)
	{
		Log("Shop: purchase " + sku);
		listener.PurchaseSku(sku);
	}

	public virtual void Restore()
	{
		listener.RestorePurchases();
	}

	public virtual void OnIAPPurchaseResult(string sku, bool ok)
	{
		Log("Shop: purchase " + sku + (ok ? " succeeded" : " failed"));
		if (ok)
			Grant(sku);
	}

	public virtual void OnIAPRestored(string sku)
	{
		Log("Shop: restored " + sku);
		Grant(sku);
	}

	public virtual void OnIAPRestoreFinished()
	{
		Log("Shop: restore finished");
	}

	protected virtual void Grant(string sku)
	{
		SaveWrapper.SetInt(sku, 1);
		SaveWrapper.Save();
		// AreAdActive writes "Upgrade170" too once ads are bought off; CheckBannerOff then hides the banner.
		AdManager.AreAdActive();
		AdManager.CheckBannerOff();
	}
}
