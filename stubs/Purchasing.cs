// Stand-in for Unity IAP (UnityEngine.Purchasing): initialisation succeeds, on a later frame, with
// the products added, and owned products come back through ProcessPurchase. Every purchase answers
// unpaid (OnPurchaseFailed) and nothing is owned; only a test's own call to UnityPurchasing.PayNext
// or UnityPurchasing.Own changes that.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        internal List<Product> m_Products = new List<Product>();
        public Product[] all { get { return m_Products.ToArray(); } }
        public Product WithID(string id) { return m_Products.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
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

    public interface IStoreConfiguration { }
    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal ProductCollection m_Products = new ProductCollection();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)this; }
        /// <summary>
        /// The key is ignored here, while Unity IAP's Google Play configuration keeps it to check
        /// purchase receipts.
        /// </summary>
        public void SetPublicKey(string key) { }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.m_Products.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static HashSet<string> s_Owned = new HashSet<string>();
        static bool s_PayNext;

        /// <summary>Test only: the next purchase is paid.</summary>
        public static void PayNext() { s_PayNext = true; }
        /// <summary>Test only: the store reports the product as owned (restored at initialisation).</summary>
        public static void Own(string productId) { s_Owned.Add(productId); }
        /// <summary>Test only: back to nothing owned and nothing paid.</summary>
        public static void Clear() { s_Owned.Clear(); s_PayNext = false; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            new GameObject("UnityPurchasing").AddComponent<StoreStandIn>().Begin(listener, builder.m_Products);
        }

        class StoreStandIn : MonoBehaviour, IStoreController, IExtensionProvider, IAppleExtensions
        {
            IStoreListener m_Listener;
            public ProductCollection products { get; private set; }

            public void Begin(IStoreListener listener, ProductCollection collection)
            {
                m_Listener = listener;
                products = collection;
            }

            // The store answers on the frame after Initialize, as the real one answers later.
            void Update()
            {
                enabled = false;
                m_Listener.OnInitialized(this, this);
                RestoreOwned();
            }

            void RestoreOwned()
            {
                foreach (Product p in products.all)
                    if (s_Owned.Contains(p.definition.id)) m_Listener.ProcessPurchase(new PurchaseEventArgs(p));
            }

            public void InitiatePurchase(Product product, string payload)
            {
                if (!s_PayNext)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                s_PayNext = false;
                if (product.definition.type == ProductType.NonConsumable) s_Owned.Add(product.definition.id);
                // Whatever ProcessPurchase returns is ignored here. Unity IAP offers a purchase
                // that was answered Pending again until it is confirmed.
                m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            public void RestoreTransactions(Action<bool> callback) { RestoreOwned(); if (callback != null) callback(true); }
            /// <summary>
            /// The listener is dropped here, so no purchase is ever reported as deferred. Unity IAP
            /// on Apple stores calls it for purchases that are awaiting approval.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        }
    }
}
