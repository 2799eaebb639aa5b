// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing stand-in that answers unpaid (plug-in not available here).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    /// <summary>
    /// Empty here; Unity IAP's provider has GetExtension for store-specific extensions.
    /// </summary>
    public interface IExtensionProvider
    {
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

        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
    }

    // Never bought here: no receipt, always on sale.
    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public bool hasReceipt { get { return false; } }
        public bool availableToPurchase { get { return true; } }

        public Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> mProducts;

        internal ProductCollection(List<Product> products)
        {
            mProducts = products;
        }

        // The product with that id, or null.
        public Product WithID(string id)
        {
            return mProducts.Find(p => p.definition.id == id);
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

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The module is ignored; in Unity IAP it supplies the stores this builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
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
        // False: every purchase fails. Only a test sets it (and puts it back); then purchases go to ProcessPurchase.
        public static bool approvePurchases;

        // Answers on the next frame, as a store does: OnInitialized with the built products
        // (OnInitializeFailed(NoProductsAvailable) when there are none).
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = builder.products.ConvertAll(d => new Product(d));
            Engine.Later(() =>
            {
                if (products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(new Store(listener, products), new Extensions());
            });
        }

        public static void ClearTransactionLog()
        {
            // Only logs here; Unity IAP clears its stored transaction log.
            Debug.Log("Billing: transaction log cleared");
        }

        class Extensions : IExtensionProvider
        {
        }

        class Store : IStoreController
        {
            readonly IStoreListener mListener;

            public Store(IStoreListener listener, List<Product> products)
            {
                mListener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            // Answers on the next frame: declined, unless a test set approvePurchases.
            public void InitiatePurchase(Product product)
            {
                Engine.Later(() =>
                {
                    if (approvePurchases)
                    {
                        Debug.Log("Billing: purchase of " + product.definition.id + " approved (test)");
                        // The Complete or Pending result is ignored here; Unity IAP keeps a
                        // Pending purchase open until ConfirmPendingPurchase is called.
                        mListener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                    else
                    {
                        Debug.Log("Billing: purchase of " + product.definition.id + " declined (nothing is paid here)");
                        mListener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    }
                });
            }
        }
    }
}
