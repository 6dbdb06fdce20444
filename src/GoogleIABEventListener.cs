/*
 * Connects the Google Play billing plugin's events to the game's shop and player code. On Android,
 * init starts billing. Once billing is reported as supported, Update waits for the shop's cash
 * catalogue to load. It then queries inventory for every set and cash product ID, and each owned
 * purchase that comes back is credited through didPurchase. A completed purchase also triggers a
 * one-SKU inventory query, so crediting always happens on the inventory path. Consuming a product
 * is a separate call, finishPurchaseIAP. Handlers are attached in OnEnable and detached in
 * OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Procurios.Public;
public class GoogleIABEventListener : MonoBehaviour
{
    /// <summary>
    /// Set only by init, and only on Android; while it is false, purchase runs init again before
    /// buying.
    /// </summary>
    private bool bIAPInitSuccess_;

    /// <summary>
    /// Holds whichever instance ran Awake last; other code reaches the listener through it.
    /// </summary>
    public static GoogleIABEventListener shared;

    /// <summary>
    /// Raised by billingSupportedEvent and cleared after one scan in Update, so each
    /// billing-supported notice causes a single inventory scan.
    /// </summary>
    public bool bNeedFindUnpurchasedPurchase_ = false;

    void Awake()
    {
        shared = this;
    }

    void Start()
    {
        init();
    }

    void Update()
    {
        // Waits until the cash catalogue has entries, because findUnfinishedPurchase builds its
        // SKU list from ShopManager data and would miss cash products while that list is empty.
        if (bNeedFindUnpurchasedPurchase_ && ShopManager.pCashData_.Count > 0)
        {
            findUnfinishedPurchase();
            bNeedFindUnpurchasedPurchase_ = false;
        }
    }

    private void init()
    {
        // On other platforms nothing is initialised and bIAPInitSuccess_ stays false.
        if (Application.platform == RuntimePlatform.Android)
        {
            string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
            GoogleIAB.init(base64EncodedPublicKey);

            bIAPInitSuccess_ = true;
        }
    }

    //-----------------------------------------------------------
    void OnEnable()
    {
        // Listen to all billing-related events
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }
    
    
    void OnDisable()
    {
        // Remove all billing-related event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    void billingSupportedEvent()
    {
        // The scan is deferred to Update because the shop data may not be loaded yet when billing
        // reports support.
        bNeedFindUnpurchasedPurchase_ = true;
    }

    void billingNotSupportedEvent(string error)
    {
    }

    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));

        // Every purchase in the result is credited, whether it came from a fresh buy or an earlier
        // unconsumed one; nothing here consumes it.
        foreach (var p in purchases)
        {
            // Rebuilds the shape didPurchase parses: originalJson goes in raw as an object under
            // purchaseData, and the signature as a quoted string, e.g.
            // {"purchaseData":{..."productId":"gem_10"...}, "signature":"abc"}.
            string msg = "{\"purchaseData\":" + p.originalJson + ", \"signature\":\"" + p.signature + "\"}";
            didPurchase(msg);
        }
    }

    void queryInventoryFailedEvent(string error)
    {
    }

    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        // Reads productId from the purchase JSON and re-queries inventory for that single SKU;
        // crediting happens when the result reaches queryInventorySucceededEvent.
        Dictionary<string, object> dict = Prime31.JsonExtensions.dictionaryFromJson(purchaseData);
        string[] skus = { dict["productId"].ToString() };
        GoogleIAB.queryInventory(skus);
    }

    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        // Takes the same route as the verification event: a one-SKU inventory query whose result
        // is credited elsewhere.
        string[] skus = { purchase.productId };
        GoogleIAB.queryInventory(skus);
    }

    void purchaseFailedEvent(string error, int response)
    {
        // Clears IAPManager's in-progress flag so a new purchase can be started.
        IAPManager.shared.bPurchasing_ = false;
    }

    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
    }

    void consumePurchaseFailedEvent(string error)
    {
    }
    //-----------------------------------------------------------

    public void finishPurchaseIAP(string sProductID)
    {
        Debug.Log("finish purchase and consume : " + sProductID);
        // Consuming removes the product from later inventory results, so it is no longer credited
        // on the next scan.
        GoogleIAB.consumeProduct(sProductID);
    }

    public void purchase(string sProductID)
    {
        Debug.Log("purchase : " + sProductID);

        // Lazily retries initialisation in case init has not succeeded yet.
        if (!bIAPInitSuccess_)
            init();

        GoogleIAB.purchaseProduct(sProductID);
    }

    public void findUnfinishedPurchase()
    {
        List<string> skus = new List<string>();

        // Set-product IDs come first, then cash-product IDs, in catalogue order; duplicates are
        // passed through unchanged.
        foreach (SetData pData in ShopManager.pSetData_)
            skus.Add(pData.sProductID_);
        foreach (CashData pData in ShopManager.pCashData_)
            skus.Add(pData.sProductID_);

        string[] aSKUs = new string[skus.Count];
        int i = 0;
        foreach (string sku in skus)
        {
            aSKUs[i] = sku;
            i++;
        }
        GoogleIAB.queryInventory(aSKUs);
    }

    public void didPurchase(string msg)
    {
        // Expects the message shape built in queryInventorySucceededEvent; the casts throw if
        // purchaseData is not an object or productId is not a string.
        Hashtable hashTable = (Hashtable)JSON.JsonDecode(msg);
        Hashtable purchaseData = (Hashtable)hashTable["purchaseData"];

        string sProductID = (string)purchaseData["productId"];


        // Only productId is read from the message, and the player is credited by that ID alone.
        PlayerManager.shared.IAPBuySuccess(sProductID);
    }

    public void failedToPurchase(string msg)
    {
    }
}
