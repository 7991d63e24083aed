// Stand-in for Unity IAP (UnityEngine.Purchasing, .Security, .Extension), its Soomla module and the
// receipt "Tangle" key classes (outside code that cannot be had here). The store answers unpaid (a
// purchase fails) unless StandInStore.Pays is set by a test's own call; a paid purchase carries a
// receipt signed with the store's key, which CrossPlatformValidator checks against the Tangle data.
// Events come a moment later on the frame loop (StandIn.Engine.Schedule). Only the members the game
// calls are here.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    using UnityEngine.Purchasing.Extension;

    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class IDs { }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();
        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        /// <summary>
        /// The modules are ignored and each call returns a new builder.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] more) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The store IDs are dropped; only the id and type are kept.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder);
            StandIn.Engine.Schedule(0.2f, () => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The store: controller and extensions of the stand-in.</summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        /// <summary>Whether the player pays (false: every purchase is declined). Set by a test's own call.</summary>
        public static bool Pays;
        /// <summary>The non-consumables the player owns in the store, for restore.</summary>
        public static readonly HashSet<string> Owned = new HashSet<string>();
        internal static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
        internal const string Key = "standin-store-key";
        /// <summary>The key the store signs receipts with; a test may set another to forge them.</summary>
        public static string SigningKey = Key;

        static StandInStore()
        {
            StandIn.Engine.Resetting += () => { Pays = false; SigningKey = Key; Owned.Clear(); Prices.Clear(); };
        }

        readonly IStoreListener listener;
        readonly ProductCollection collection = new ProductCollection();
        int transactions;

        internal StandInStore(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            foreach (var d in builder.products)
            {
                Prices.TryGetValue(d.id, out string price);
                collection.list.Add(new Product { definition = d, metadata = new ProductMetadata { localizedPriceString = price ?? "" } });
            }
        }

        public ProductCollection products { get { return collection; } }
        public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }
        /// <summary>
        /// The callback is dropped and never called, so no purchase is deferred here, unlike Unity
        /// IAP on Apple stores, which reports deferred purchases through it.
        /// </summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

        public void InitiatePurchase(string productId)
        {
            Product p = collection.WithID(productId);
            StandIn.Engine.Schedule(0.5f, () =>
            {
                if (p == null) { listener.OnPurchaseFailed(new Product { definition = new ProductDefinition { id = productId }, metadata = new ProductMetadata() }, PurchaseFailureReason.ProductUnavailable); return; }
                if (!Pays) { listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined); return; }
                if (p.definition.type == ProductType.NonConsumable) Owned.Add(productId);
                Deliver(p);
            });
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            StandIn.Engine.Schedule(0.5f, () =>
            {
                foreach (var p in collection.list)
                    if (Owned.Contains(p.definition.id)) Deliver(p);
                callback(true);
            });
        }

        void Deliver(Product p)
        {
            p.receipt = Receipt.Sign(p.definition.id, "GPA." + (++transactions).ToString("0000"), DateTime.UtcNow);
            // The returned Complete or Pending is ignored and nothing is kept for redelivery,
            // while Unity IAP keeps a Pending purchase until it is confirmed.
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
        }
    }

    /// <summary>The store's receipt: "productId|transactionId|ticks|signature", signed with the store's key.</summary>
    internal static class Receipt
    {
        internal static string Signature(byte[] key, string payload)
        {
            using (var h = new HMACSHA256(key)) return Convert.ToBase64String(h.ComputeHash(Encoding.UTF8.GetBytes(payload)));
        }

        internal static string Sign(string productId, string transactionId, DateTime date)
        {
            string payload = productId + "|" + transactionId + "|" + date.Ticks;
            return payload + "|" + Signature(Encoding.UTF8.GetBytes(StandInStore.SigningKey), payload);
        }
    }

    public class SoomlaPurchasingModule : IPurchasingModule
    {
        static readonly SoomlaPurchasingModule instance = new SoomlaPurchasingModule();
        public static SoomlaPurchasingModule Instance() { return instance; }
    }

    public static class SoomlaIAPStore
    {
        public static void SetupPrice(string productId, decimal price, bool consumable)
        {
            StandInStore.Prices[productId] = "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { public IAPSecurityException(string m) : base(m) { } }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public int purchaseState { get; internal set; }
        public string purchaseToken { get; internal set; }
    }

    public class UnityChannelReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public DateTime purchaseDate { get; }
        public string transactionID { get; }
        public string originalTransactionIdentifier { get; }
        public DateTime subscriptionExpirationDate { get; }
        public DateTime cancellationDate { get; }
        public int quantity { get; }
    }

    /// <summary>Checks that a receipt was signed by the store whose key the Google Play Tangle data holds.</summary>
    public class CrossPlatformValidator
    {
        readonly byte[] googleKey;

        /// <summary>
        /// Only the Google key is kept; the Apple certificate, Unity Channel key and bundle id are
        /// ignored, whereas Unity IAP's validator uses them.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, byte[] unityChannelPublicKey, string appBundleId)
        {
            googleKey = googlePublicKey;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            string[] f = (unityIAPReceipt ?? "").Split('|');
            if (f.Length != 4 || !long.TryParse(f[2], out long ticks))
                throw new IAPSecurityException("Malformed receipt");
            string payload = f[0] + "|" + f[1] + "|" + f[2];
            if (Receipt.Signature(googleKey, payload) != f[3])
                throw new IAPSecurityException("Invalid signature");
            // purchaseToken repeats the transaction id and purchaseState is always 0, rather than
            // values read from a store's receipt.
            return new IPurchaseReceipt[] { new GooglePlayReceipt { productID = f[0], transactionID = f[1], purchaseDate = new DateTime(ticks, DateTimeKind.Utc), purchaseToken = f[1], purchaseState = 0 } };
        }
    }
}

/// <summary>The store's receipt key, as the generated Tangle classes hand it to the validator.</summary>
public static class GooglePlayTangle
{
    public static byte[] Data() { return Encoding.UTF8.GetBytes(UnityEngine.Purchasing.StandInStore.Key); }
}

public static class AppleTangle
{
    /// <summary>
    /// An empty array here, as in UnityChannelTangle, whereas the generated Tangle classes hold key
    /// data.
    /// </summary>
    public static byte[] Data() { return new byte[0]; }
}

public static class UnityChannelTangle
{
    public static byte[] Data() { return new byte[0]; }
}
