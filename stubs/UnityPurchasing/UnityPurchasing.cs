// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that lists the products and answers every purchase unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity's ProductType also has Subscription, which this stub lacks.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable }
    /// <summary>
    /// Empty here; Unity's enum has members such as PurchasingUnavailable, NoProductsAvailable and
    /// AppNotKnown.
    /// </summary>
    public enum InitializationFailureReason { }
    /// <summary>
    /// Unity's enum also has Pending, which leaves a transaction open; only Complete exists here.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }
    /// <summary>
    /// Only two reasons here; Unity's enum also names UserCancelled, ProductUnavailable,
    /// SignatureInvalid, DuplicateTransaction, PurchasingUnavailable and Unknown.
    /// </summary>
    public enum PurchaseFailureReason { ExistingPurchasePending, PaymentDeclined }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    // Store name -> the product's id in that store.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ids.GetEnumerator();
        internal string For(string store, string fallback) => ids.TryGetValue(store, out var id) ? id : fallback;
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public string isoCurrencyCode { get; }
        public ProductMetadata(string priceString, string currency) { localizedPriceString = priceString; isoCurrencyCode = currency; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        internal Product(ProductDefinition d, ProductMetadata m) { definition = d; metadata = m; availableToPurchase = true; }
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(List<Product> products) { list = products; }
        public Product WithID(string id) => list.Find(p => p.definition.id == id) ?? list.Find(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
    }

    // The device's store module. The store answers unpaid unless a test approves the next purchase.
    public class StandardPurchasingModule : IPurchasingModule
    {
        // The one placeholder price every product shows (the stand-in's own, not a real price).
        public const string PlaceholderPrice = "0.99", PlaceholderCurrency = "USD";
        static bool approveNext;
        static int transactions;
        static StandardPurchasingModule() { Host.OnReset(() => { approveNext = false; transactions = 0; }); }
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();

        // Tests only: the next purchase goes through and ProcessPurchase gets a receipt (unsigned: no store key exists).
        public static void ApproveNextPurchase() { approveNext = true; }

        internal static bool TakeApproval() { bool a = approveNext; approveNext = false; return a; }
        internal static string NewTransaction() => "STANDIN." + (++transactions);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        /// <summary>
        /// The modules are ignored here; in Unity they decide which store the builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The Google Play id always becomes storeSpecificId here; Unity takes the id listed
            // for the store actually in use.
            var d = new ProductDefinition(id, storeIDs == null ? id : storeIDs.For(GooglePlay.Name, id));
            products.Add(new Product(d, new ProductMetadata(StandardPurchasingModule.PlaceholderPrice, StandardPurchasingModule.PlaceholderCurrency)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products);
            Host.Later(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            Product pending;
            public ProductCollection products { get; }
            public Store(IStoreListener l, List<Product> p) { listener = l; products = new ProductCollection(p); }

            public void InitiatePurchase(Product product)
            {
                if (pending != null) { Host.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending)); return; }
                pending = product;
                bool paid = StandardPurchasingModule.TakeApproval();
                Host.Print("Store: purchase of " + product.definition.storeSpecificId + (paid ? " approved" : " declined"));
                Host.Later(() =>
                {
                    pending = null;
                    if (!paid) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                    product.transactionID = StandardPurchasingModule.NewTransaction();
                    // Unity's unified receipt; the payload carries no signature, since no store signed it.
                    product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + product.transactionID +
                        "\",\"Payload\":\"{\\\"productId\\\":\\\"" + product.definition.storeSpecificId + "\\\",\\\"signature\\\":\\\"\\\"}\"}";
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                });
            }
        }
    }
}
