using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Unity IAP listener for a single non-consumable product. The controller and extension provider
/// are static, so a later instance of this component reuses an existing store connection.
/// </summary>
public class IAP : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set only in OnInitialized. IsInitialized needs both this and the extension provider to be
    /// non-null.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;


    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)
    public static string k_NoAds = string.Empty;


    /// <summary>
    /// Later instances skip setup once the static controller is set, but each one still rebuilds
    /// k_NoAds.
    /// </summary>
    void Start()
    {
        // The product id comes from the bundle identifier, e.g. "com.foo.game" gives
        // "com.foo.game_noads". It must be assigned before InitializePurchasing, which registers
        // it, and the same id has to exist on each store dashboard.
        k_NoAds = Application.identifier + "_noads";

        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Safe to call again after a failed initialization, because nothing is stored until
    /// OnInitialized succeeds.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(k_NoAds, ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }



    /// <summary>
    /// Returns at once. The outcome arrives later through ProcessPurchase or OnPurchaseFailed, or
    /// only as a log line if the store is not ready.
    /// </summary>
    public void BuyNoAds()
    {
        BuyProductID(k_NoAds);
    }

    /// <summary>
    /// Every failure path here only logs, so the caller gets no feedback and the UI must not assume
    /// a purchase started.
    /// </summary>
    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. One reason for this could 
            // be a temporary state at the very beginning of the lifecycle of the application, or an 
            // unrecoverable issue with the Purchasing set-up
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }



    // Restore purchases previously made by the current user. Expected to be called in scenarios 
    // where the user has reinstalled their application or switched to using a different device. 
    // Referenced from: 
    // https://docs.unity3d.com/560/Documentation/Manual/UnityIAPRestoringTransactions.html
    // Also: 
    // https://docs.unity3d.com/Manual/UnityIAPHandlingNonConsumables.html
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting for longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // Nothing is retried here, so the caller has to call again once initialization has
            // completed.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// IsInitialized stays false after this, so buying and restoring only log until
    /// InitializePurchasing succeeds.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Receives both new purchases and restored transactions. Setting the flag is idempotent, so
    /// the same product delivered again does no harm.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The non-consumable "no ads" product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, k_NoAds, StringComparison.Ordinal))
        {
            // Ordinal comparison, so the id must match exactly, including case.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The item has been successfully purchased, turn off the ads for the player.
            Prefs.Instance.IsNoAdsPurchased = true;
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            // Unknown products still fall through to Complete below, so the store treats them as
            // delivered.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
        // and when that save is delayed.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Logs the store-specific id, which can differ from the general id used in ProcessPurchase.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
