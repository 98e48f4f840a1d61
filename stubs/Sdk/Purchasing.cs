// Stand-in for Unity Purchasing (UnityEngine.Purchasing and .Extension): plain, initialises with the configured products and answers unpaid; a purchase goes through only when a test approved it first (StoreStandIn); each answer is logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// This enum and the ones below hold fewer members than the real ones, which have more, such as
    /// NonConsumable and Pending.
    /// </summary>
    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class MacAppStore
    {
        public const string Name = "MacAppStore";
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance() => s_Instance;
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_StoreIds = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) m_StoreIds[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => m_StoreIds.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored here; in Unity Purchasing they decide which store the
            // builder serves.
            return new ConfigurationBuilder();
        }

        /// <summary>The stand-in store is Google Play, so a product's store id is its Google Play id when it has one.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeSpecificId = id;
            if (storeIDs != null)
                foreach (KeyValuePair<string, string> pair in storeIDs)
                    if (pair.Key == GooglePlay.Name) storeSpecificId = pair.Value;
            Products.RemoveAll(p => p.id == id);
            Products.Add(new ProductDefinition(id, storeSpecificId));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
        }

        public string id { get; }

        public string storeSpecificId { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string priceString, string currencyCode, decimal price)
        {
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
            localizedPrice = price;
        }

        public string localizedPriceString { get; }

        public string isoCurrencyCode { get; }

        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // Every product gets the same price here; real metadata comes from the store.
            metadata = new ProductMetadata("$0.99", "USD", 0.99m);
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        /// <summary>
        /// Always true here; the real value comes from the store.
        /// </summary>
        public bool availableToPurchase => true;

        public string transactionID { get; internal set; }

        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> m_Products = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions) m_Products.Add(new Product(definition));
        }

        public Product WithID(string id) => m_Products.Find(p => p.definition.id == id);

        internal bool Contains(Product product) => m_Products.Contains(product);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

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

    /// <summary>
    /// Empty here; the real interface offers GetExtension for store-specific extensions.
    /// </summary>
    public interface IExtensionProvider
    {
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var store = new StandInStore(listener, new ProductCollection(builder.Products));
            // The listener is answered inside Initialize here; Unity Purchasing initialises
            // asynchronously and answers later.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>Not SDK API: lets a test pay for a purchase; each approval is used by the next purchase of that product.</summary>
    public static class StoreStandIn
    {
        private static readonly Dictionary<string, int> s_Approvals = new Dictionary<string, int>();

        public static void ApprovePurchase(string productId)
        {
            s_Approvals.TryGetValue(productId, out int count);
            s_Approvals[productId] = count + 1;
        }

        internal static void Reset()
        {
            s_Approvals.Clear();
        }

        internal static bool TakeApproval(string productId)
        {
            if (!s_Approvals.TryGetValue(productId, out int count) || count == 0) return false;
            if (count == 1) s_Approvals.Remove(productId);
            else s_Approvals[productId] = count - 1;
            return true;
        }
    }

    internal sealed class StandInStore : IStoreController, IExtensionProvider
    {
        private static readonly JsonSerializerOptions ReceiptOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly IStoreListener m_Listener;

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            m_Listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !products.Contains(product))
            {
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }
            // The answer comes inside InitiatePurchase here; the real store answers later, after
            // its payment flow.
            if (!StoreStandIn.TakeApproval(product.definition.id))
            {
                Debug.Log("store: " + product.definition.id + " unpaid");
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            Debug.Log("store: " + product.definition.id + " paid");
            product.transactionID = "GPA." + Guid.NewGuid().ToString("N");
            product.receipt = GooglePlayReceipt(product);
            // What ProcessPurchase returns is ignored in this stub.
            m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        private static string GooglePlayReceipt(Product product)
        {
            string purchaseData = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", product.transactionID },
                { "productId", product.definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 },
                { "purchaseToken", Guid.NewGuid().ToString("N") }
            }, ReceiptOptions);
            string payload = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "json", purchaseData },
                { "signature", string.Empty }
            }, ReceiptOptions);
            return JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "Store", GooglePlay.Name },
                { "TransactionID", product.transactionID },
                { "Payload", payload }
            }, ReceiptOptions);
        }
    }

    public static class MiniJson
    {
        public static object JsonDecode(string json) => MiniJSON.Json.Deserialize(json);
    }
}
