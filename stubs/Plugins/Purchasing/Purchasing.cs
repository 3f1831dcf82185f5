// Stand-in for Unity IAP (UnityEngine.Purchasing): the listener and controller interfaces, products
// and their metadata, the purchase answers and the configuration that the game builds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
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
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IManagedStoreExtensions : IStoreExtension
    {
        Product[] storeCatalog { get; }
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    /// <summary>
    /// Only two of Unity IAP's failure reasons exist here; the real enum also has values such as
    /// UserCancelled and PurchasingUnavailable.
    /// </summary>
    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    /// <summary>
    /// Unity IAP also has PurchasingUnavailable and AppNotKnown here; this stub can only report
    /// missing products.
    /// </summary>
    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }

        public ProductMetadata(string priceString, string title, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        /// <summary>
        /// The setter is public here; in Unity IAP only the purchasing system sets a product's
        /// receipt.
        /// </summary>
        public string receipt { get; set; }

        public Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.availableToPurchase = availableToPurchase;
        }
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all
        {
            get { return products; }
        }

        public Product WithID(string id)
        {
            foreach (Product product in products)
            {
                if (product.definition.id == id)
                    return product;
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    // Store names used as keys of IDs.
    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class AmazonApps
    {
        public const string Name = "AmazonApps";
    }

    // Store-specific product ids, keyed by store name.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                ids[store] = id;
        }

        internal string ForStore(string store, string fallback)
        {
            string id;
            return ids.TryGetValue(store, out id) ? id : fallback;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// Both module arguments are ignored here and one fixed store is always used; in Unity IAP
        /// the module decides which store the configuration talks to.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        // The stand-in store is a Google Play store: it sells each product under its GooglePlay id.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, storeIDs == null ? id : storeIDs.ForStore(GooglePlay.Name, id), type));
            return this;
        }
    }
}
