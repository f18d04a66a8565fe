// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service. The store answers unpaid: a purchase
// fails unless a test's own call to StoreStandIn.SetPays(true) sets it to pay. A paid purchase comes with a
// receipt that the stand-in validator accepts. The prices are what StoreStandIn.SetPrice set (none: 0).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public sealed class ProductDefinition
    {
        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public sealed class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public sealed class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
    }

    public sealed class ProductCollection
    {
        private readonly List<Product> products;

        internal ProductCollection(List<Product> products) { this.products = products; }

        public Product[] all { get { return products.ToArray(); } }

        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
    }

    public sealed class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    public interface IPurchasingModule
    {
    }

    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Unlike Unity IAP, which answers later, this calls OnInitialized at once, inside
            // Initialize, and never calls OnInitializeFailed.
            var store = new Store(listener, builder.products.Select(StoreStandIn.MakeProduct).ToList());
            listener.OnInitialized(store, store);
        }

        private sealed class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;

            public Store(IStoreListener listener, List<Product> products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                if (product == null) listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                else if (!StoreStandIn.pays) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                else
                {
                    product.receipt = StoreStandIn.IssueReceipt(product);
                    // The result of ProcessPurchase is ignored, so a purchase left Pending is not
                    // delivered again, as Unity IAP does on a later initialization.
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            }
        }
    }

    // Test hook, not part of Unity IAP: whether the store pays, and the prices it shows.
    public static class StoreStandIn
    {
        internal static bool pays;
        private static readonly Dictionary<string, decimal> prices = new Dictionary<string, decimal>();
        internal static readonly HashSet<string> issued = new HashSet<string>();

        public static void SetPays(bool value) { pays = value; }

        public static void SetPrice(string productId, decimal price) { prices[productId] = price; }

        public static void Clear()
        {
            pays = false;
            prices.Clear();
        }

        internal static Product MakeProduct(ProductDefinition definition)
        {
            prices.TryGetValue(definition.id, out decimal price);
            // The title and description are the product id and the currency is always USD, where a
            // real store supplies its own text and currency.
            return new Product
            {
                definition = definition,
                metadata = new ProductMetadata
                {
                    localizedPrice = price,
                    localizedPriceString = price.ToString("0.00") + " $",
                    localizedTitle = definition.id,
                    localizedDescription = definition.id,
                    isoCurrencyCode = "USD"
                }
            };
        }

        internal static string IssueReceipt(Product product)
        {
            string transaction = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 16);
            lock (issued) issued.Add(transaction);
            return "{\"Store\":\"GooglePlay\",\"AppId\":\"" + Application.identifier + "\",\"TransactionID\":\"" + transaction + "\",\"ProductID\":\"" + product.definition.id + "\",\"PurchaseDate\":\"" + DateTime.UtcNow.ToString("o") + "\"}";
        }
    }
}
