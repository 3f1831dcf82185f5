// Stand-in for Unity IAP (UnityEngine.Purchasing.UnityPurchasing) and the Google Play billing store
// behind it: it initializes with the products that it is given, every purchase answers unpaid and
// restore finds nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // Store metadata by product id; a product not listed gets its id as title and a price of $0.00.
        public static readonly Dictionary<string, ProductMetadata> HostCatalog = new Dictionary<string, ProductMetadata>();
        // What the store did: initializations, purchases and their answers, restores.
        public static readonly List<string> HostLog = new List<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.products);
            if (store.products.all.Length == 0)
            {
                HostLog.Add("initialize failed: no products");
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            HostLog.Add("initialized: " + store.products.all.Length + " products");
            listener.OnInitialized(store, store);
        }

        internal static ProductMetadata MetadataFor(string id)
        {
            ProductMetadata metadata;
            if (HostCatalog.TryGetValue(id, out metadata))
                return metadata;
            return new ProductMetadata("$0.00", id, "USD", 0m);
        }

        private class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IManagedStoreExtensions
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
            {
                this.listener = listener;
                Product[] all = new Product[definitions.Count];
                for (int i = 0; i < all.Length; i++)
                    all[i] = new Product(definitions[i], MetadataFor(definitions[i].id), true);
                products = new ProductCollection(all);
            }

            public Product[] storeCatalog
            {
                get { return products.all; }
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null)
                {
                    HostLog.Add("purchase " + productId + ": unknown product");
                    listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, productId, ProductType.Consumable), MetadataFor(productId), false), PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                HostLog.Add("purchase " + productId + ": unpaid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            // Restore finds no earlier purchases: it succeeds without delivering any.
            public void RestoreTransactions(Action<bool> callback)
            {
                HostLog.Add("restore: nothing to restore");
                callback(true);
            }
        }
    }
}
