/*
 * Holds one shop item's sku, consumable flag, display price, name and description.
 * ShopManagerBase.FillInAppItems supplies these items to IAPListener.Init.
 */
using System;
using Boo.Lang;

[Serializable]
public class InAppItem
{
    public string sku;
    public bool consumable;
    public string price;
    public string name;
    public string description;
    private bool fieldsInitialized;

    public InAppItem()
    {
        // Sets every string field to empty, so an item built with no arguments has no null fields.
        if (fieldsInitialized)
            return;

        this.sku = string.Empty;
        this.price = string.Empty;
        this.name = string.Empty;
        this.description = string.Empty;

        fieldsInitialized = true;
    }

    public InAppItem(string _sku, bool _consumable, string _price, string _name, string _description)
    {
        if (!fieldsInitialized)
        {
            this.sku = string.Empty;
            this.price = string.Empty;
            this.name = string.Empty;
            this.description = string.Empty;

            fieldsInitialized = true;
        }

        this.sku = _sku;
        this.consumable = _consumable;
        this.price = _price;
        this.name = _name;
        this.description = _description;

        // Cuts the price at the first "/". For example "$0.99/week" becomes "$0.99".
        int slashIndex = price.IndexOf("/");
        if (slashIndex >= 0)
            price = price.Substring(0, slashIndex);
    }
}
