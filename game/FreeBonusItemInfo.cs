/*
 * Controls a free bonus item hint. On start it may swap the icon label text, and it answers a
 * game-condition query. The hint is allowed only while the static shown flag is unset, showTime
 * seconds since Start have not passed, a free bonus item exists and the IAP shop is enabled.
 */
using System;
using UnityEngine;

[Serializable]
public class FreeBonusItemInfo : MonoBehaviour
{
    public TextMesh freeBonusItemIconText;
    public float showTime = 60f;
    private float startTime;
    [NonSerialized]
    public static bool shownFreeBonusItemMessage = false;

    public virtual void Start()
    {
        startTime = Time.time;
        if (ShopManagerBase.HaveFreeBonusItem())
        {
            string sku = ShopManagerBase.GetFreeBonusItemSku();
            // The label changes only for the wildcard SKU "*"; any other SKU keeps its scene text.
            if ((freeBonusItemIconText) && sku == "*")
                freeBonusItemIconText.text = Trl.Get("tIAPGetBonusAnySecondItemInfo");
        }
    }

    public virtual void GameCondition_CanShowFreeBonusItem(GameConditionResult result)
    {
        // With showTime 60, any query 60 or more seconds after Start leaves result untouched.
        if(!shownFreeBonusItemMessage && !(Time.time - startTime >= showTime))
        {
            if (ShopManagerBase.HaveFreeBonusItem())
            {
                if (!Platform.noIAPshop)
                {
                    result.result = true;
                }
            }
        }
    }
}
