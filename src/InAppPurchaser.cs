using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Shop screen and Unity IAP listener. It sells three consumable diamond packs and credits them
/// through GameManager.AddDiamond.
/// </summary>
public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    public GameManager GM;

    /// <summary>
    /// These are static, so every instance shares one store connection. IsInitialized reads these
    /// fields, so a second instance does not initialize again.
    /// </summary>
    private static IStoreController storeController;
    private static IExtensionProvider extensionProvider;
    
    public Text shopName;
    public Text diaSmallPackName;
    public Text diaMideumPackName;
    public Text diaLargePackName;
    public Text diaSmallPackCount;
    public Text diaMideumPackCount;
    public Text diaLargePackCount;
    public Text diaSmallPackPrice;
    public Text diaMideumPacPrice;
    public Text diaLargePackPrice;

    public Topmenu SelectTm;
    public Topmenu InGameTm;
    public Topmenu SolutionTm;

    /// <summary>
    /// Each ID is used both as the generic product ID and as the store-specific ID on both stores.
    /// ProcessPurchase switches on the same constants, so a change here must match the products
    /// defined in each store.
    /// </summary>
    public const string productId1 = "dia_small_pack"; 
    public const string productId2 = "dia_mideum_pack"; 
    public const string productId3 = "dia_large_pack"; 

    /// <summary>
    /// Diamonds granted per pack. They are also shown as "+77", "+322" and "+700" in OnEnable.
    /// </summary>
    int productId1Value = 77;
    int productId2Value = 322;
    int productId3Value = 700;

    /// <summary>
    /// The display prices are fixed text and are not read from the store's product metadata.
    /// </summary>
    string productId1Price = "1,000 won";
    string productId2Price = "2,500 won";
    string productId3Price = "5,000 won";

    static Action<bool> purchaseCallback;

    /// <summary>
    /// The labels are refreshed every time the shop opens, so a language change takes effect on the
    /// next opening.
    /// </summary>
    void OnEnable()
    {
        shopName.text = GM.GetStringData(GM.SKV.MS_ShopName);

        diaSmallPackName.text = GM.GetStringData(GM.SKV.diaSmallPack);
        diaMideumPackName.text = GM.GetStringData(GM.SKV.diaMideumPack);
        diaLargePackName.text = GM.GetStringData(GM.SKV.diaLargePack);

        diaSmallPackCount.text = "+"+productId1Value.ToString();
        diaMideumPackCount.text = "+" + productId2Value.ToString();
        diaLargePackCount.text = "+" + productId3Value.ToString();

        diaSmallPackPrice.text = productId1Price;
        diaMideumPacPrice.text = productId2Price;
        diaLargePackPrice.text = productId3Price;
    }


    void Start()
    {
        InitializePurchasing();
    }

    /// <summary>
    /// Both fields are set only in OnInitialized, so this stays false until the store answers, and
    /// stays false if initialization fails.
    /// </summary>
    bool IsInitialized()
    {
        return (storeController != null && extensionProvider != null);
    }

    /// <summary>
    /// All three packs are registered as Consumable, which allows them to be bought repeatedly.
    /// </summary>
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(productId1, ProductType.Consumable, new IDs(){
            {productId1, AppleAppStore.Name },
            {productId1, GooglePlay.Name },
        });
        // Continue adding the consumable products.
        builder.AddProduct(productId2, ProductType.Consumable, new IDs(){
            {productId2, AppleAppStore.Name },
            {productId2, GooglePlay.Name },
        });
        builder.AddProduct(productId3, ProductType.Consumable, new IDs(){
            {productId3, AppleAppStore.Name },
            {productId3, GooglePlay.Name },
        });
        // Initialization is asynchronous. The result arrives in OnInitialized or
        // OnInitializeFailed, and until then BuyProductID only logs and returns.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// The caller gets no result from this method, and every failure is only logged. A successful
    /// purchase is reported later through ProcessPurchase.
    /// </summary>
    public void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = storeController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    storeController.InitiatePurchase(product);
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
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        // Complete the unexpected exception handling ...
        catch (Exception e)
        {
            // ... by reporting any unexpected exception for later diagnosis.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void RestorePurchase()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = extensionProvider.GetExtension<IAppleExtensions>();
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
            // ... we are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// After these assignments IsInitialized returns true, and purchases and restores become
    /// possible.
    /// </summary>
    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        Debug.Log("OnInitialized : PASS");

        // Overall Purchasing system, configured with products for this application.
        storeController = sc;
        // Store specific subsystem, for accessing device-specific store features.
        extensionProvider = ep;
    }

    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }

    /// <summary>
    /// AddDiamond saves the new balance before Complete is returned, so the credit is on disk when
    /// the store treats the consumable as delivered. All three top menus are refreshed so each one
    /// shows the new balance.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        switch (args.purchasedProduct.definition.id)
        {
            case productId1:
                if (GM.AddDiamond("Charge", productId1Value))
                {
                    SelectTm.SetTopMenu();
                    InGameTm.SetTopMenu();
                    SolutionTm.SetTopMenu();
                }
                break;
            case productId2:
                if (GM.AddDiamond("Charge", productId2Value))
                {
                    SelectTm.SetTopMenu();
                    InGameTm.SetTopMenu();
                    SolutionTm.SetTopMenu();
                }
                break;
            case productId3:
                if (GM.AddDiamond("Charge", productId3Value))
                {
                    SelectTm.SetTopMenu();
                    InGameTm.SetTopMenu();
                    SolutionTm.SetTopMenu();
                }
                break;
        }

        // An unrecognized product ID also reaches this line and returns Complete, with no diamonds
        // credited.
        return PurchaseProcessingResult.Complete;
    }
    
    /// <summary>
    /// Only logs the failure; the diamond balance is not touched.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
}
