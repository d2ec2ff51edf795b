// Stands in for Unity IAP (namespace UnityEngine.Purchasing): UnityPurchasing.Initialize, the
// configuration builder, the store controller and its products. There is no store here and billing
// answers unpaid: initializing succeeds with the configured products, none has a receipt (nothing is
// owned) and every purchase fails with PaymentDeclined. Only a test may set it otherwise, with
// UnityPurchasing.SetPaidForTest(true): then a purchase goes to ProcessPurchase with a receipt.
// Results come back at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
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

    /// <summary>
    /// Lacks OnInitializeFailed, which Unity IAP's listener also declares, and initializing here
    /// cannot fail.
    /// </summary>
    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>
    /// Empty, unlike Unity IAP, whose provider has GetExtension for store-specific features.
    /// </summary>
    public interface IExtensionProvider
    {
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            // Always the same as id here, while Unity IAP can map a product to other IDs for each
            // store.
            storeSpecificId = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // Price, description and currency are empty and the title is the product ID, whereas
            // in Unity IAP they come from the store.
            metadata = new ProductMetadata { localizedPriceString = "", localizedTitle = definition.id, localizedDescription = "", isoCurrencyCode = "" };
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(List<Product> products)
        {
            _products = products;
        }

        public Product[] all
        {
            get { return _products.ToArray(); }
        }

        public Product WithID(string id)
        {
            return _products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // Ignores the modules, so no store is chosen, while Unity IAP picks one from them.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static bool _paid;

        // For tests only: nothing in the game or the example calls it.
        public static void SetPaidForTest(bool paid)
        {
            _paid = paid;
        }

        internal static bool Paid
        {
            get { return _paid; }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = builder.products.ConvertAll(d => new Product(d));
            StoreController controller = new StoreController(listener, new ProductCollection(products));
            // OnInitialized runs inside Initialize, before it returns, whereas Unity IAP answers
            // later, once the store replies.
            listener.OnInitialized(controller, controller);
        }
    }

    internal class StoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener _listener;

        public ProductCollection products { get; private set; }

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                _listener.OnPurchaseFailed(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
                return;
            }
            InitiatePurchase(product);
        }

        public void InitiatePurchase(Product product)
        {
            if (!UnityPurchasing.Paid)
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = Guid.NewGuid().ToString();
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.id + "\"}";
            if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
            {
                ConfirmPendingPurchase(product);
            }
        }

        // A consumable is used up once confirmed; other products stay owned.
        public void ConfirmPendingPurchase(Product product)
        {
            if (product.definition.type == ProductType.Consumable)
            {
                product.receipt = null;
                product.transactionID = null;
            }
        }
    }
}
