// Stand-in for Unity IAP (UnityEngine.Purchasing), the in-app store: products are listed, every purchase fails unpaid.
// How a Purchaser uses it:
//   ConfigurationBuilder builder = ConfigurationBuilder.Instance();
//   builder.AddProduct("pack1", ProductType.Consumable);              // one per coin pack
//   UnityPurchasing.Initialize(this, builder);                         // this: an IStoreListener; OnInitialized(controller) comes at once
//   controller.InitiatePurchase("pack1");                              // answers at once through the listener:
//     OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined) - always, nobody pays here;
//     ProcessPurchase(args) with args.purchasedProduct.definition.id   - only after a test set StandInStore.NextPurchaseSucceeds.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly ProductType type;
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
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
        public ConfigurationBuilder AddProduct(string id, ProductType type) { mProducts.Add(new ProductDefinition(id, type)); return this; }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store is reached at once: listener.OnInitialized with the products added to the builder.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController controller = new StoreController(listener);
            foreach (ProductDefinition d in builder.mProducts) controller.mProducts.Add(new Product(d));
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
                if (!StandInStore.NextPurchaseSucceeds)
                {
                    Console.Error.WriteLine("[Store] purchase of " + product.definition.id + " failed: not paid");
                    mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                StandInStore.NextPurchaseSucceeds = false;
                Console.Error.WriteLine("[Store] purchase of " + product.definition.id + " paid (test)");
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
