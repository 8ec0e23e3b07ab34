// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing stand-in: there is no store on this
// machine, so initialisation fails unless a test's own call opens one through StoreHost, and then
// every purchase is declined (unpaid) unless the test made the next one paid. A paid purchase left
// pending and not confirmed is sent again when the store next starts. Answers come on a later frame.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    /// <summary>Not a Unity member: the store a test gives this machine.</summary>
    public static class StoreHost
    {
        internal static Dictionary<string, string> Prices;
        internal static bool NextPaid;
        internal static readonly List<Product> Pending = new List<Product>();
        private static int _transactions;

        /// <summary>Opens a store with a localized price text per product id.</summary>
        public static void Open(IDictionary<string, string> prices) { Prices = new Dictionary<string, string>(prices); }

        /// <summary>The next purchase is paid instead of declined.</summary>
        public static void PayNext() { NextPaid = true; }

        internal static string NextTransaction() { return "GPA.stand-in." + ++_transactions; }

        internal static void Reset()
        {
            Prices = null;
            NextPaid = false;
            Pending.Clear();
        }
    }

    public class StandardPurchasingModule
    {
        /// <summary>
        /// A new module comes back on each call here, unlike Unity IAP, which hands out one shared
        /// instance.
        /// </summary>
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule first) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; private set; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var prices = StoreHost.Prices;
            if (prices == null)
            {
                Engine.Later(() => listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable));
                return;
            }
            var store = new Store(listener, builder.Products.Select(d => new Product
            {
                definition = d,
                metadata = new ProductMetadata { localizedPriceString = prices.TryGetValue(d.id, out var price) ? price : string.Empty }
            }).ToArray());
            Engine.Later(() => listener.OnInitialized(store, store));
            foreach (var pending in StoreHost.Pending.Where(p => store.products.WithID(p.definition.id) != null).ToArray())
                Engine.Later(() => store.Process(pending));
        }

        private sealed class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;

            public Store(IStoreListener listener, Product[] products)
            {
                _listener = listener;
                this.products = new ProductCollection { all = products };
            }

            public ProductCollection products { get; private set; }

            /// <summary>A paid purchase is a product of its own with a receipt in the store's JSON shape.</summary>
            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                if (!StoreHost.NextPaid)
                {
                    Engine.Later(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                    return;
                }
                StoreHost.NextPaid = false;
                var transaction = StoreHost.NextTransaction();
                var json = JsonConvert.SerializeObject(new { orderId = transaction, productId, purchaseState = 0 });
                // The signature is fixed text, so this receipt fails any check against a Google
                // Play key, unlike a receipt from the real store.
                var payload = JsonConvert.SerializeObject(new { json, signature = "unsigned-stand-in" });
                var bought = new Product { definition = product.definition, metadata = product.metadata };
                bought.receipt = JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = transaction, Payload = payload });
                Engine.Later(() => Process(bought));
            }

            /// <summary>The purchase stays pending until it is confirmed, unless the listener completes it.</summary>
            public void Process(Product product)
            {
                if (!StoreHost.Pending.Contains(product)) StoreHost.Pending.Add(product);
                if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                    StoreHost.Pending.Remove(product);
            }

            public void ConfirmPendingPurchase(Product product) { StoreHost.Pending.Remove(product); }
        }
    }
}
