/*
 * Sells gem packs and ad removal through Unity Purchasing and hands out what was bought. Start
 * calls InitializePurchasing, which registers five consumable gem products and one non-consumable
 * remove-ads product, then passes this listener to UnityPurchasing.Initialize. The OnInitialized
 * callback stores the controller and extension references and fills every price label and button
 * through setPrice. The public Buy methods go through BuyProductID, which starts a purchase only
 * after those references are set. The store then answers with ProcessPurchase, which checks the
 * receipt, logs analytics, reports to PlayFabManager, grants the reward through giveReward and
 * closes the shop; OnPurchaseFailed deactivates this object instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using UnityEngine.Analytics;
using VelnoLia.TunnelRush;

/// <summary>
/// Implementing IStoreListener is what lets Unity Purchasing call back into OnInitialized,
/// OnInitializeFailed, ProcessPurchase and OnPurchaseFailed on this component.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Kept per Purchaser, so a new shop initializes, shows its prices and gets the store's callbacks.
    /// </summary>
    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    //UI text prices
    [SerializeField] Text txtGems_100;
    [SerializeField] Text txtGems_300;
    [SerializeField] Text txtGems_700;
    [SerializeField] Text txtGems_1500;
    [SerializeField] Text txtGems_4000;
    /// <summary>
    /// The two remove-ads labels, like the two remove-ads buttons, are both filled from the same
    /// product in OnInitialized, so they always show the same price or both show "N/A".
    /// </summary>
    [SerializeField] Text txtRemoveAds1;
    [SerializeField] Text txtRemoveAds2;
    //buttons
    [SerializeField] Button btnGem_100;
    [SerializeField] Button btnGem_300;
    [SerializeField] Button btnGem_700;
    [SerializeField] Button btnGem_1500;
    [SerializeField] Button btnGem_4000;
    [SerializeField] Button btnRemoveAds1;
    [SerializeField] Button btnRemoveAds2;

    //product ids
    private static string kProductIDGem_100 = "gems_100";
    private static string kProductIDGem_300 = "gems_300";
    private static string kProductIDGem_700 = "gems_700";
    private static string kProductIDGem_1500 = "gems_1500";
    private static string kProductIDGem_4000 = "gems_4000";
    /// <summary>
    /// The internal id "remove_ads" is what setPrice and giveReward compare against, while
    /// InitializePurchasing maps it to "remove_ads2" on both stores; the gem ids are the same on
    /// both sides.
    /// </summary>
    private static string kProductIDRemoveAds = "remove_ads";

    /// <summary>
    /// Initializes once per Purchaser.
    /// </summary>
    void Start()
    {
        // The controller is only set by OnInitialized, so this is false only when the callback has
        // already arrived; InitializePurchasing checks again with IsInitialized.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    //initialize and register ids
    public void InitializePurchasing()
    {
        // The guard depends on references that are set only in OnInitialized, so once
        // initialization succeeds, later calls do nothing.
        if (IsInitialized()) { return; }
        //module
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        //gems
        builder.AddProduct(kProductIDGem_100, ProductType.Consumable, new IDs {
                { "gems_100", AppleAppStore.Name },        //apple
                { "gems_100", GooglePlay.Name },   //google
         });
        // Like the 100-gem pack above, each gem pack maps its internal id to the same id on the
        // Apple App Store and Google Play and is Consumable, so it can be bought again and again.
        builder.AddProduct(kProductIDGem_300, ProductType.Consumable, new IDs {
                { "gems_300", AppleAppStore.Name },        //apple
                { "gems_300", GooglePlay.Name },   //google
         });
        builder.AddProduct(kProductIDGem_700, ProductType.Consumable, new IDs {
                { "gems_700", AppleAppStore.Name },        //apple
                { "gems_700", GooglePlay.Name },   //google
         });
        builder.AddProduct(kProductIDGem_1500, ProductType.Consumable, new IDs {
                { "gems_1500", AppleAppStore.Name },        //apple
                { "gems_1500", GooglePlay.Name },   //google
         });
        builder.AddProduct(kProductIDGem_4000, ProductType.Consumable, new IDs {
                { "gems_4000", AppleAppStore.Name },        //apple
                { "gems_4000", GooglePlay.Name },   //google
         });
        
        //remove  ads
        builder.AddProduct(kProductIDRemoveAds, ProductType.NonConsumable, new IDs {
                { "remove_ads2", AppleAppStore.Name },  //apple
                { "remove_ads2", GooglePlay.Name }  //google
         });
       
        
        //finalize
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// True only after a successful OnInitialized, since nothing else assigns either reference.
    /// </summary>
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    //buyer
    public void BuyGems_100()
    {
        // Each public Buy method only passes its internal product id to BuyProductID, which does
        // all the checks.
        BuyProductID(kProductIDGem_100);
    }
    public void BuyGems_300()
    {
        BuyProductID(kProductIDGem_300);
    }
    public void BuyGems_700()
    {
        BuyProductID(kProductIDGem_700);
    }
    public void BuyGems_1500()
    {
        BuyProductID(kProductIDGem_1500);
    }
    public void BuyGems_4000()
    {
        BuyProductID(kProductIDGem_4000);
    }
    public void BuyRemoveAds()
    {
        BuyProductID(kProductIDRemoveAds);
    }
    void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                // The lookup is by internal id, which is why BuyRemoveAds passes "remove_ads" and
                // not the store-side "remove_ads2".
                Product product = m_StoreController.products.WithID(productId);

                // An unknown or unavailable product is only logged; no purchase starts and no
                // store callback follows.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                    // The purchase runs asynchronously; its outcome arrives later through
                    // ProcessPurchase on success or OnPurchaseFailed on failure.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            // The exception is logged and swallowed, so the caller sees no error and the shop UI
            // stays as it was.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e + " \n");
        }
    }
    // Initial registration
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
        //set price & if item is not available or has been bought then lock the button.
        setPrice(kProductIDGem_100, txtGems_100, btnGem_100);
        setPrice(kProductIDGem_300, txtGems_300, btnGem_300);
        setPrice(kProductIDGem_700, txtGems_700, btnGem_700);
        setPrice(kProductIDGem_1500, txtGems_1500, btnGem_1500);
        setPrice(kProductIDGem_4000, txtGems_4000, btnGem_4000);
        // Both remove-ads label and button pairs read the same product, so they are enabled or
        // locked together.
        setPrice(kProductIDRemoveAds, txtRemoveAds1, btnRemoveAds1);
        setPrice(kProductIDRemoveAds, txtRemoveAds2, btnRemoveAds2);
    }

    /// <summary>
    /// Shows the localized price followed by the ISO currency code and enables the button, or locks
    /// the button and shows "N/A". Example: for the remove-ads product with PlayerPrefs "NoAds"
    /// equal to 1, isRemoveAds is true and notNoAds is false, so the inner check fails and the code
    /// falls through to "N/A"; a gem pack in the same state passes because !isRemoveAds is true.
    /// </summary>
    void setPrice(string productId, Text txtPrice, Button btn)
    {
        Product product = m_StoreController.products.WithID(productId);
        bool isRemoveAds = String.Equals(product.definition.id, kProductIDRemoveAds, StringComparison.Ordinal);
        bool notNoAds = PlayerPrefs.GetInt("NoAds") != 1;
        if (product != null && product.availableToPurchase)
        {
            if (!isRemoveAds || notNoAds)
            {
                btn.interactable = true;
                // The result reads as the store's localized price string, a space, then the
                // currency code.
                txtPrice.text = string.Format("{0} {1}", product.metadata.localizedPriceString, product.metadata.isoCurrencyCode);                
                return;
            }            
        }
        // Reached both when the product is unavailable and when remove-ads has already been
        // bought, so the log line covers both cases.
        Debug.Log("setPrice: FAIL. Either is not found or is not available for purchase");
        btn.interactable = false;
        txtPrice.text = "N/A";              
    }

    //failed
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Only logged: setPrice never runs, so the labels and buttons keep their scene state, and
        // BuyProductID keeps reporting that it is not initialized.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);        
    }

    //receiver
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Validation
        bool validPurchase = true; // Presume valid for platforms with no R.V.
        // A new validator is built for each purchase from the GooglePlayTangle and AppleTangle
        // data and the running app's identifier.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        // Prepare the validator with the secrets we prepared in the Editor
        // obfuscation code (C# Project generation).
        try
        {
            // Validate throws IAPSecurityException for a receipt it rejects; only that exception
            // type is caught here, so any other leaves the method.
            var result = validator.Validate(args.purchasedProduct.receipt);

            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            // A rejected receipt still produces the analytics event, the shop closes and the
            // transaction is completed, but nothing is reported to PlayFabManager and no reward is
            // given.
            Debug.Log("Invalid receipt, not unlocking content");
            //purchase is not a real money
            validPurchase = false;
        }
        // Sent for valid and rejected receipts alike, with the internal product id.
        Analytics.CustomEvent("IAPPurchase", new Dictionary<string, object>
            {
                { "isValidPurchase", validPurchase },
                { "itemId", args.purchasedProduct.definition.id}
            }
        );
        if (validPurchase)
        {
            PlayFabManager.SendPurchase(args.purchasedProduct.definition.id);   
            //draw reward                                                         
            giveReward(args);
            
        }
        closeShop();
        // Returning Complete tells Unity Purchasing the transaction is finished, so it is not
        // delivered again, whether or not the receipt was accepted.
        return PurchaseProcessingResult.Complete;
    }

    void giveReward(PurchaseEventArgs args)
    {
        // Stays 0 for an unrecognized product id, so addAmountSpent is still called, with 0.
        int amountRealMoneySpent = 0;
        // A consumable product has been purchased by this user.            

        if (String.Equals(args.purchasedProduct.definition.id, kProductIDGem_100, StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            CurrencyManager.addSpacegems(100);
            SoundManager.PlaySfx("PaymentSuccess");
            // Every gem pack sets the same "NoAds" flag as the remove-ads product.
            PlayerPrefsManager.SetInt("NoAds", 1);
            // Each branch sets a fixed amount for its product; this is the value handed to
            // PlayFabManager.addAmountSpent at the end.
            amountRealMoneySpent = 269;
            
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDGem_300, StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            CurrencyManager.addSpacegems(300);
            SoundManager.PlaySfx("PaymentSuccess");
            PlayerPrefsManager.SetInt("NoAds", 1);
            amountRealMoneySpent = 549;            
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDGem_700, StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            CurrencyManager.addSpacegems(700);
            SoundManager.PlaySfx("PaymentSuccess");
            PlayerPrefsManager.SetInt("NoAds", 1);
            amountRealMoneySpent = 1099;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDGem_1500, StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            CurrencyManager.addSpacegems(1500);
            SoundManager.PlaySfx("PaymentSuccess");
            PlayerPrefsManager.SetInt("NoAds", 1);
            amountRealMoneySpent = 2199;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDGem_4000, StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            CurrencyManager.addSpacegems(4000);
            SoundManager.PlaySfx("PaymentSuccess");
            PlayerPrefsManager.SetInt("NoAds", 1);
            amountRealMoneySpent = 4399;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDRemoveAds, StringComparison.Ordinal))
        {
            // Remove-ads adds no gems, only the sound and the "NoAds" flag.
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));            
            SoundManager.PlaySfx("PaymentSuccess");
            PlayerPrefsManager.SetInt("NoAds", 1);
            amountRealMoneySpent = 99;
        }
        else
        {
            // No currency, sound or flag for an unknown id, but the method still goes on to call
            // addAmountSpent.
            Debug.Log(String.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        PlayFabManager.addAmountSpent(amountRealMoneySpent);
    }

    // Failed purchase
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id, which for remove-ads is "remove_ads2" and not the internal
        // id.
        Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // Deactivates this GameObject, where a successful purchase calls closeShop instead.
        gameObject.SetActive(false);
    }

    public void closeShop()
    {        
        // ProcessPurchase calls this for accepted and rejected receipts alike.
        GameManager.instance.CloseShopMenu();
    }
}
