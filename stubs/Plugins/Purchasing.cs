// Stand-in for Unity IAP (UnityEngine.Purchasing), the in-app store: products are listed, every purchase fails unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum InitializationFailureReason { }   // never reported: the store stand-in always initialises
    public enum PurchaseFailureReason { ProductUnavailable, UserCancelled, PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public class ProductDefinition
    {
        public readonly string id;
        public ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> mProducts = new List<ProductDefinition>();
        private ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance() { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { mProducts.Add(new ProductDefinition(id)); return this; }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store is reached at once: listener.OnInitialized with the products added to the builder.
        /// A purchase answers at once: OnPurchaseFailed (nobody pays here), or ProcessPurchase after a test set StandInStore.NextPurchaseSucceeds.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController controller = new StoreController(listener);
            foreach (ProductDefinition d in builder.mProducts) controller.mProducts.Add(new Product(d));
            // The listener hears OnInitialized before Initialize returns, whereas Unity IAP
            // reports initialisation later and asynchronously, after reaching the store.
            listener.OnInitialized(controller);
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener mListener;
            public readonly List<Product> mProducts = new List<Product>();
            public StoreController(IStoreListener listener) { mListener = listener; }

            public void InitiatePurchase(string productId)
            {
                Product product = mProducts.Find(p => p.definition.id == productId);
                if (product == null)
                {
                    Console.Error.WriteLine("[Store] purchase of " + productId + " failed: unknown product");
                    mListener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                // No payment is asked for: the purchase is declined at once unless a test set the
                // flag, whereas Unity IAP hands it to the platform store, which asks the user to
                // pay.
                if (!StandInStore.NextPurchaseSucceeds)
                {
                    Console.Error.WriteLine("[Store] purchase of " + product.definition.id + " failed: not paid");
                    mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                StandInStore.NextPurchaseSucceeds = false;
                Console.Error.WriteLine("[Store] purchase of " + product.definition.id + " paid (test)");
                // The returned PurchaseProcessingResult is ignored here, whereas in Unity IAP
                // returning Pending keeps the purchase open until it is confirmed.
                mListener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }

    /// <summary>Stand-in only, for tests: nothing outside tests/ sets it.</summary>
    public static class StandInStore
    {
        /// <summary>When true, the next purchase is paid (then it turns false again).</summary>
        public static bool NextPurchaseSucceeds;
    }
}
