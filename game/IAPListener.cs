/*
 * Connects the game's shop to Unity IAP. Init registers each shop item as a product and starts
 * store setup, and the setup callbacks store the controller and the initialized flags. PurchaseSku
 * and RestorePurchases start store operations, and the store answers through ProcessPurchase,
 * OnPurchaseFailed, OnDeferred or OnTransactionsRestored, each of which reports back to the
 * ShopManagerBase instance. The purchasingSku and restoringTransactions flags link those calls and
 * decide whether a processed purchase counts as a new purchase or a restore. Purchases and
 * restores do nothing until initialization has succeeded.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing.Extension;

[Serializable]
public class IAPListener : IStoreListener
{
    /// <summary>
    /// Set only in OnInitialized, so PurchaseSku and GetRealPrice depend on a successful
    /// initialization.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;
    /// <summary>
    /// Stays null on Cafe Bazaar or when no extension provider arrives, which turns
    /// RestorePurchases into a no-op.
    /// </summary>
    private IAppleExtensions appleExtensions;
    /// <summary>
    /// Created on the first validated purchase and reused for later receipts.
    /// </summary>
    private CrossPlatformValidator validator;
    private bool initialized;
    private bool initializedSuccess;
    /// <summary>
    /// Set by PurchaseSku and cleared by the first ProcessPurchase or OnPurchaseFailed that
    /// follows, so only that callback is treated as the answer to the player's purchase.
    /// </summary>
    private bool purchasingSku;
    /// <summary>
    /// True from RestorePurchases until OnTransactionsRestored, and during that time
    /// ProcessPurchase treats every purchase as a restore.
    /// </summary>
    private bool restoringTransactions;

    public virtual void Init()
    {
        IPurchasingModule module;
        if (Platform.cafeBazaar)
            module = SoomlaPurchasingModule.Instance();
        else
            module = StandardPurchasingModule.Instance();

        var cb = ConfigurationBuilder.Instance(module);
        InAppItem[] itemArray = ShopManagerBase.FillInAppItems();

        for (int index = 0; index < itemArray.Length; index++)
        {
            this.AddSku(cb, itemArray[index].sku, itemArray[index].consumable);
            // Cafe Bazaar gets its prices from the item list, not the store. For example "$1.99"
            // becomes "1.99" and then 1.99. If parsing fails, TryParse leaves price at 0.
            if (Platform.cafeBazaar)
            {
                float price = 0;
                float.TryParse(itemArray[index].price.Replace("$", string.Empty), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out price);
                SoomlaIAPStore.SetupPrice(itemArray[index].sku, (decimal)price, itemArray[index].consumable);
            }
        }

        ShopManagerBase.Log("IAP: Listener Init, added items count " + itemArray.Length);

        // Setup runs asynchronously and finishes in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, cb);
    }

    protected virtual void AddSku(ConfigurationBuilder builder, string sku, object consumable)
    {
        // The IDs set is empty, so no store-specific identifiers are added for the sku. The Boo
        // truthiness of consumable picks Consumable or NonConsumable.
        var storeIds = new IDs();
        builder.AddProduct(sku, (!RuntimeServices.ToBool(consumable)) ? ProductType.NonConsumable : ProductType.Consumable, storeIds);
    }

    public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        ShopManagerBase.Log("IAP: Listener OnInitialized");
        this.controller = controller;
        this.extensions = extensions;

        if (!RuntimeServices.EqualityOperator(extensions, null) && !Platform.cafeBazaar)
            appleExtensions = extensions.GetExtension<IAppleExtensions>();

        // Both setup callbacks set initialized, so IsInitialized means setup has finished, and
        // initializedSuccess gives the outcome.
        initialized = true;
        initializedSuccess = true;

        // Deferred purchases are routed to OnDeferred only when Apple extensions were obtained.
        if (!RuntimeServices.EqualityOperator(this.appleExtensions, null))
            this.appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
    }

    public virtual void OnInitializeFailed(InitializationFailureReason error)
    {
        ShopManagerBase.Log("IAP: Listener OnInitializeFailed " + error);
        initialized = true;
        initializedSuccess = false;
    }

    public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        bool validPurchase = true;

        ShopManagerBase.Log("IAP: Listener ProcessPurchase " + e.purchasedProduct.definition.id);

        // Amazon and Cafe Bazaar receipts are not checked here, so validPurchase stays true for
        // them.
        if (!Platform.amazon && !Platform.cafeBazaar)
        {
            try
            {
                // The purchase counts as valid only if a receipt matches it. Any receipt whose
                // productID equals the product id, or the id with "osx_" in front, sets it true.
                // For example, receipts for "gems" or "osx_gems" both validate a "gems" purchase.
                validPurchase = false;

                // this is the usage of CrossPlatformValidator
                if (validator == null)
                    validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), UnityChannelTangle.Data(), Application.identifier);
                var result = this.validator.Validate(e.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                ShopManagerBase.Log("IAP:  Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    ShopManagerBase.Log("IAP:  productReceipt.productID " + productReceipt.productID);
                    ShopManagerBase.Log("IAP:  productReceipt.purchaseDate " + productReceipt.purchaseDate.ToString());
                    ShopManagerBase.Log("IAP:  productReceipt.transactionID " + productReceipt.transactionID);

                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    if (null != google)
                    {
                        ShopManagerBase.Log("IAP:  google.purchaseState " + google.purchaseState);
                        ShopManagerBase.Log("IAP:  google.purchaseToken " + google.purchaseToken);
                    }

                    UnityChannelReceipt unity = productReceipt as UnityChannelReceipt;
                    if (null != unity)
                    {
                        ShopManagerBase.Log("IAP:  unityChannel.productID " + unity.productID);
                        ShopManagerBase.Log("IAP:  unityChannel.purchaseDate " + unity.purchaseDate.ToString());
                        ShopManagerBase.Log("IAP:  unityChannel.transactionID " + unity.transactionID);
                    }

                    AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                    if (null != apple)
                    {
                        ShopManagerBase.Log("IAP:  apple.originalTransactionIdentifier " + apple.originalTransactionIdentifier);
                        ShopManagerBase.Log("IAP:  apple.subscriptionExpirationDate " + apple.subscriptionExpirationDate.ToString());
                        ShopManagerBase.Log("IAP:  apple.cancellationDate " + apple.cancellationDate.ToString());
                        ShopManagerBase.Log("IAP:  apple.quantity " + apple.quantity.ToString());
                    }

                    if (productReceipt.productID == e.purchasedProduct.definition.id || productReceipt.productID == "osx_" + e.purchasedProduct.definition.id)
                        validPurchase = true;
                }
            }
            catch (IAPSecurityException)
            {
                ShopManagerBase.Log("IAP:  Invalid receipt, not unlocking content");
                validPurchase = false;
            }
        }
        // A purchase that arrives during a restore, or with no purchase pending, is a restore and
        // is reported only if valid. Otherwise it answers PurchaseSku and is reported with its
        // validity.
        if (restoringTransactions || !purchasingSku)
        {
            if (validPurchase)
                if ((bool)ShopManagerBase.Instance())
                    ShopManagerBase.Instance().OnIAPRestored(e.purchasedProduct.definition.id);
        }
        else
        {
            purchasingSku = false;
            if ((bool)ShopManagerBase.Instance())
                ShopManagerBase.Instance().OnIAPPurchaseResult(e.purchasedProduct.definition.id, validPurchase);
        }

        // Complete is returned on every path, including invalid receipts, so the store finishes
        // the transaction either way.
        return PurchaseProcessingResult.Complete;
    }

    private void OnDeferred(Product item)
    {
        ShopManagerBase.Log("IAP: Listener Purchase deferred: " + item.definition.id);
        // A deferred purchase is reported to the shop as successful.
        if ((bool)ShopManagerBase.Instance())
            ShopManagerBase.Instance().OnIAPPurchaseResult(item.definition.id, true);
    }

    public virtual void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        ShopManagerBase.Log("IAP: Listener OnPurchaseFailed " + i.definition.id + " " + p);
        // A failure is passed on only while a purchase started by PurchaseSku is pending.
        if (purchasingSku)
        {
            purchasingSku = false;
            if ((bool)ShopManagerBase.Instance())
                ShopManagerBase.Instance().OnIAPPurchaseResult(i.definition.id, false);
        }
    }

    public virtual bool IsInitialized() { return initialized; }

    public virtual bool IsInitializedSuccess() { return initializedSuccess; }

    public virtual void PurchaseSku(string sku)
    {
        if (!this.initializedSuccess || this.controller == null)
            return;
        // The flag is set before the purchase starts, so the callback it triggers is treated as
        // this purchase's result.
        this.purchasingSku = true;
        this.controller.InitiatePurchase(sku);
    }

    public virtual string GetRealPrice(string sku)
    {
        if (!IsInitializedSuccess())
            return string.Empty;

        // Returns the store's localized price for the sku, or empty when the sku is unknown or
        // setup has not succeeded.
        foreach (var p in controller.products.all)
            if (sku == p.definition.id)
                return p.metadata.localizedPriceString;

        return string.Empty;
    }

    public virtual void RestorePurchases()
    {
        ShopManagerBase.Log("IAP: Listener RestorePurchases");

        if (!this.initializedSuccess || this.appleExtensions == null)
            return;
        // Guards against a second restore while one is still running.
        if (restoringTransactions)
            return;
        restoringTransactions = true;
        this.appleExtensions.RestoreTransactions(OnTransactionsRestored);
    }

    private void OnTransactionsRestored(bool success)
    {
        ShopManagerBase.Log("IAP: Listener OnTransactionsRestored " + success);
        // The flag check means the restore-finished notice is sent once for each restore started
        // by RestorePurchases.
        if (restoringTransactions)
        {
            restoringTransactions = false;

            if ((bool)ShopManagerBase.Instance())
                ShopManagerBase.Instance().OnIAPRestoreFinished();
        }
    }
}
