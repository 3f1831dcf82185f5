// Stand-in for Unity IAP (UnityEngine.Purchasing.UnityPurchasing) and the Google Play billing store
// behind it: it initializes with the products that it is given, every purchase answers unpaid and
// restore finds nothing. Only test code sets HostPaid, and then the store answers paid with a
// Google Play receipt that it builds (signed with HostSigningKey when one is set).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // Set by test code only: purchases answer paid.
        public static bool HostPaid;
        // Signs the purchase data of the receipts that a paid answer builds; none leaves them unsigned.
        public static RSA HostSigningKey;
        // The package name written into the receipts that a paid answer builds.
        public static string HostPackageName = string.Empty;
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
            private static int transactions;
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
                if (!HostPaid)
                {
                    HostLog.Add("purchase " + productId + ": unpaid");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = BuildReceipt(product);
                PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                HostLog.Add("purchase " + productId + ": paid, " + result);
            }

            // Restore finds no earlier purchases: it succeeds without delivering any.
            public void RestoreTransactions(Action<bool> callback)
            {
                HostLog.Add("restore: nothing to restore");
                callback(true);
            }

            // Unity's receipt form: {"Store","TransactionID","Payload"}, the payload holding Google Play's
            // purchase data ("json") and its signature.
            private static string BuildReceipt(Product product)
            {
                transactions++;
                string transaction_id = "GPA.0000-0000-0000-" + transactions.ToString("00000", CultureInfo.InvariantCulture);
                string json = JsonConvert.SerializeObject(new Dictionary<string, object>
                {
                    { "orderId", transaction_id },
                    { "packageName", HostPackageName },
                    { "productId", product.definition.storeSpecificId },
                    { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                    { "purchaseState", 0 },
                    { "purchaseToken", Guid.NewGuid().ToString("N") }
                });
                string signature = string.Empty;
                if (HostSigningKey != null)
                    signature = Convert.ToBase64String(HostSigningKey.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
                string payload = JsonConvert.SerializeObject(new Dictionary<string, string> { { "json", json }, { "signature", signature } });
                return JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "Store", GooglePlay.Name },
                    { "TransactionID", transaction_id },
                    { "Payload", payload }
                });
            }
        }
    }
}
