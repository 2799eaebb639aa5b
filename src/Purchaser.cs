/*
 * Wraps Unity IAP: it registers product ids with their types, starts store initialization, and
 * receives the store's callbacks as IStoreListener. The store controller and extension provider
 * are static, so once any instance receives OnInitialized, later instances skip re-initializing
 * and share that store. Callers must wait for onInitializingPassed before IsProductBought, which
 * throws while no controller is stored; BuyProduct only logs in that case. Completed purchases are
 * announced through the static productPurchasedSuccess event, which Initialize(Dictionary) clears,
 * so subscribers must attach after that call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener, IPurchaser
{
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    public static event Action<string, ProductType> productPurchasedSuccess = null;
    private static bool isFirstLaunch = true;
    public event Action onInitializingPassed = null;

    public bool isRemoveAdsBought;

    private string[] consumableOffers;
    private string[] nonConsumableOffers;

    private Dictionary<string, ProductType> products;
    
    #region Initialization

    public static Purchaser Instance { get; private set; }

    /// <summary>
    /// Array-based entry point: sets Instance, fills products with consumable then non-consumable
    /// ids, and stops with only a log on a null array or empty id, leaving the store uninitialized;
    /// a repeated id makes Dictionary.Add throw.
    /// </summary>
    [System.Obsolete]
    public void Initialize(string[] consumableOffers, string[] nonConsumableOffers)
    {
        Instance = this; 
        products = new Dictionary<string, ProductType>();

        if (consumableOffers == null || nonConsumableOffers == null)
        {
            Debug.Log("Error in Purchaser initializing: (consimableOffers == null || nonConsimableOffers == null) is true.");
            return;
        }
        foreach (string s in consumableOffers)
        {
            if (string.IsNullOrEmpty(s))
            {
                Debug.Log("Error in Purchaser initializing: one of consumable is null or empty");
                return;
            }
            products.Add(s, ProductType.Consumable);
        }

        foreach (string s in nonConsumableOffers)
        {
            if (string.IsNullOrEmpty(s))
            {
                Debug.Log("Error in Purchaser initializing: one of non consumable is null or empty");
                return;
            }
            products.Add(s, ProductType.NonConsumable);
        }
        
        this.consumableOffers = consumableOffers;
        isFirstLaunch = false;

        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    [System.Obsolete]
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (KeyValuePair<string, ProductType> pair in products)
        {
            builder.AddProduct(pair.Key, pair.Value);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Replaces the product table and drops every productPurchasedSuccess subscriber; the store is
    /// started only when no controller exists yet from an earlier initialization.
    /// </summary>
    public void Initialize(Dictionary<string, ProductType> products)
    {
        productPurchasedSuccess = null;
        this.products = products;
        isFirstLaunch = false;

        if (m_StoreController == null)
        {
            InitializePurchasing(products);
        }
    }
    public void InitializePurchasing(Dictionary<string, ProductType> products)
    {
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (KeyValuePair<string, ProductType> pair in products)
        {
            builder.AddProduct(pair.Key, pair.Value);
            Debug.Log("Added " + pair.Key + ", type: " + pair.Value);
        }

        // UnityPurchasing.Initialize is asynchronous; its result comes back through OnInitialized
        // or OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// A product counts as bought when the store holds a receipt for it.
    /// </summary>
    public bool IsProductBought(string id)
    {
        if (m_StoreController == null) { Debug.LogError("m_StoreController is null"); throw new NullReferenceException(); }
        Product product = m_StoreController.products.WithID(id);

        if (product.hasReceipt)
        {
            return true;
        }
        return false;
    }
    #endregion

    private bool IsInitialized()
    {
        // Both handles are set together in OnInitialized, so both being non-null means the store
        // is ready.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// A purchase starts only when the store is ready and the product exists and is purchasable;
    /// failures are logged, not thrown, and the outcome arrives later through ProcessPurchase or
    /// OnPurchaseFailed.
    /// </summary>
    public void BuyProduct(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            Debug.Log("Buying attempt " + productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.LogError("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.LogError("BuyProductID FAIL. Not initialized");
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Stored statically so every Purchaser, including those in later scenes, sees the same
        // initialized store.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        if (onInitializingPassed != null)
        {
            onInitializingPassed();
        }
        Debug.Log("OnInitialized: PASS");
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error);
    }

    void IPurchaser.BuyCoins(int count)
    {
    }

    /// <summary>
    /// Announces the id and type to subscribers, then returns Complete, telling Unity IAP the
    /// purchase is finished and need not be delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string purchasedProductId = args.purchasedProduct.definition.id;
        ProductType type = args.purchasedProduct.definition.type;
        if (productPurchasedSuccess != null)
        {
            productPurchasedSuccess(purchasedProductId, type);
        }
        Debug.Log("productPurchasedSuccess(purchasedProductId);");
        Debug.Log("In ProcessPurchase " + purchasedProductId + " - success.");

            return PurchaseProcessingResult.Complete;


    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.LogError(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
             product.definition.storeSpecificId, failureReason));
    }

    #region Utility

    /// <summary>
    /// Editor helper: sets AdsAllowed back to "True" and clears Unity IAP's transaction log.
    /// </summary>
    [ContextMenu("Reset purchases")]
    public void ClearPurchases()
    {
        PlayerPrefs.SetString("AdsAllowed", true.ToString());


        UnityPurchasing.ClearTransactionLog();
    }
    #endregion
}
