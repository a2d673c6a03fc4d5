// Stand-in for Unity IAP (UnityEngine.Purchasing): no store; every purchase is answered unpaid unless a test sets UnityPurchasing.TestStorePays.
using System;
using System.Collections.Generic;

// IapManager only says `using UnityEngine.Analytics;`; a namespace reaches other assemblies only through a type in it.
namespace UnityEngine.Analytics { public static class Analytics { } }

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined, UserCancelled, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>() where T : class; }
    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }
    public interface IGooglePlayConfiguration { void SetPublicKey(string key); }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    // store-specific ids: { id, store name }
    public class IDs : Dictionary<string, string> { }

    public class ProductDefinition
    {
        public readonly string id;
        public ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        /// <summary>
        /// Always true in this stub, whereas Unity IAP reports here whether the store offered the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly ProductCollection products = new ProductCollection();
        public string PublicKey;
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        /// <summary>
        /// The type and store ids are ignored and the product is listed only under its id, whereas
        /// Unity IAP passes them on to the store.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.all.Add(new Product(new ProductDefinition(id)));
            return this;
        }
        public T Configure<T>() where T : class { return this as T; }
        public void SetPublicKey(string key) { PublicKey = key; }
    }

    public static class UnityPurchasing
    {
        // Only a test's own call may set this: then the store pays and ProcessPurchase is called.
        public static bool TestStorePays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.products);
            // Initialization succeeds at once inside this call and OnInitializeFailed is never
            // reached, whereas Unity IAP finishes asynchronously and can fail.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;
            readonly ProductCollection list;
            public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; list = products; }
            public ProductCollection products { get { return list; } }
            public T GetExtension<T>() where T : class { return this as T; }
            /// <summary>
            /// Answers false at once without any store, whereas Unity IAP calls back with the
            /// result of the App Store restore.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { callback(false); }

            public void InitiatePurchase(Product product)
            {
                if (TestStorePays)
                {
                    Engine.Report("iap: purchase of " + product.definition.id + " paid (test store)");
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                    return;
                }
                Engine.Report("iap: purchase of " + product.definition.id + " declined");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
