// Stand-in for the Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo, Prime31.JsonExtensions). No store is here: billing is supported but nothing is
// paid, so a purchase fails and the inventory holds nothing. Only a test's own call to
// setPaidForTest makes purchases go through, to reach the game's success branch.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public string productId;
	public string orderId;
	public string originalJson;
	public string signature;
}

public class GoogleSkuInfo
{
	public string productId;
}

// billingNotSupportedEvent, queryInventoryFailedEvent and purchaseCompleteAwaitingVerificationEvent
// are never raised here
#pragma warning disable 67
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

#pragma warning restore 67

	internal static void billingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void inventory(List<GooglePurchase> p) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, new List<GoogleSkuInfo>()); }
	internal static void purchased(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void purchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
	internal static void consumed(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void consumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
}

public static class GoogleIAB
{
	/// The billing response code for a purchase the user did not pay.
	public const int RESULT_USER_CANCELED = 1;

	private static bool bPaid_;
	private static readonly List<GooglePurchase> pOwned_ = new List<GooglePurchase>();
	private static int iOrder_;

	/// For tests only: purchases succeed (true) or fail unpaid (false, the default).
	public static void setPaidForTest(bool bPaid)
	{
		bPaid_ = bPaid;
		if (!bPaid) pOwned_.Clear();
	}

	public static void init(string publicKey)
	{
		GoogleIABManager.billingSupported();
	}

	/// Reports the owned, unconsumed purchases among the skus.
	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> pFound = new List<GooglePurchase>();
		foreach (GooglePurchase p in pOwned_)
		{
			if (Array.IndexOf(skus, p.productId) >= 0) pFound.Add(p);
		}
		GoogleIABManager.inventory(pFound);
	}

	public static void purchaseProduct(string sku)
	{
		UnityEngine.Debug.Log("Billing: purchase " + sku + (bPaid_ ? ": paid" : ": not paid, no store on this machine"));
		if (!bPaid_)
		{
			GoogleIABManager.purchaseFailed("Purchase not paid: no store on this machine", RESULT_USER_CANCELED);
			return;
		}
		GooglePurchase p = new GooglePurchase();
		p.productId = sku;
		p.orderId = "test." + (++iOrder_);
		p.originalJson = Procurios.Public.JSON.JsonEncode(new System.Collections.Hashtable { { "orderId", p.orderId }, { "productId", sku }, { "purchaseState", 0 } });
		p.signature = "";
		pOwned_.Add(p);
		GoogleIABManager.purchased(p);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase p = pOwned_.Find(o => o.productId == sku);
		if (p == null)
		{
			GoogleIABManager.consumeFailed("Item not owned: " + sku);
			return;
		}
		pOwned_.Remove(p);
		GoogleIABManager.consumed(p);
	}
}

namespace Prime31
{
	public static class JsonExtensions
	{
		/// The JSON object as a dictionary, or null when the text is not a JSON object.
		public static Dictionary<string, object> dictionaryFromJson(string json)
		{
			System.Collections.Hashtable pTable = Procurios.Public.JSON.JsonDecode(json) as System.Collections.Hashtable;
			if (pTable == null) return null;
			Dictionary<string, object> pDictionary = new Dictionary<string, object>();
			foreach (System.Collections.DictionaryEntry p in pTable) pDictionary[(string)p.Key] = p.Value;
			return pDictionary;
		}
	}
}
