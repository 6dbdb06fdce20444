/*
 * Handles in-app purchase results from the platform store and checks them with a server. A result
 * string reaches buyItemRes, which by platform either raises the purchase events at once or queues
 * an IAPRequest that posts the receipt as a form. IAPManager.Update polls each queued request
 * every frame until it reports done, and a finished request calls receiptSucceed, receiptFailed or
 * wrongJ9Key through the static shared instance, which is whichever IAPManager ran Awake last.
 * bPurchasing_ marks a purchase in progress from buyItem until setFinishPurchase clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Procurios.Public;

/// <summary>
/// Marker attribute with no behavior; the constructor ignores its type argument.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(Type type) { }
}

public class IAPManager : MonoBehaviour {
	
	public delegate void IAPEventHandler();
	public delegate void IAPResultEventHandler(string sID);
	public delegate void IAPResultValueEventHandler(string sID, string sValue1, string sValue2, string sValue3);
    /// <summary>
    /// buyItemRes invokes these directly, so each needs at least one subscriber before a result
    /// arrives, or the call throws NullReferenceException.
    /// </summary>
    public static event IAPResultEventHandler onPurchaseSuccess;
    public static event IAPResultValueEventHandler onPurchaseSuccessWithValue;
    public static event IAPResultEventHandler onPurchaseFailed;
	
	public static IAPManager shared;
	
	private bool bInitialized_ = false;
	
	private bool bIAPRequestSent_ = false;
	private float fIAPRequestTimer_ = 0;
	
	private string sJ9Key_;
	
    public bool bPurchasing_ = false;
    public List<IAPRequest> pIAPRequests_ = new List<IAPRequest>();
    public bool bWillVerifyReceipt_ = true;
    
    public string sIAPPage_ = "ProcessCashItem.aspx";

    private static void _BuyItem(string sID) { }
    private static void _FinishPurchase(string sID) { }
    private static void _AddIndicator() { }
    private static void _RemoveIndicator() { }
	
	void Awake()
	{
		shared = this;
		useGUILayout = false;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (pIAPRequests_.Count > 0) {
            // Walks backward so RemoveAt does not shift entries not yet visited; isOK both polls
            // and advances each request's timeout clock, so it must run once per frame.
            for (int iI = pIAPRequests_.Count - 1; iI >= 0; iI--) {
                if (pIAPRequests_[iI].isOK() == true) {
                    pIAPRequests_.RemoveAt(iI);
                }
            }
        }
        
        if (bIAPRequestSent_ == true) {
        	fIAPRequestTimer_ += Time.deltaTime;
        	
        	if (fIAPRequestTimer_ > 10) {
        		setSentReceiptRequest(false);
        	}
        }
	}
	
	
	public void init()
	{
	}
	
	public void setJ9Key(string sJ9Key)
	{
		sJ9Key_ = sJ9Key;
	}
	
	public void buyItem(string sID)
	{
		print("IAP BuyItem : " + sID);
		bPurchasing_ = true;
		
	}
	
	public bool isPurchasing() {
		return bPurchasing_;
	}

	public void initRes(string sResult)
	{
		// bool.Parse accepts only "True" or "False" in any case and throws FormatException
		// otherwise.
		bInitialized_ = bool.Parse(sResult);
		
		if(bInitialized_){
			print("init success");
		}
		else{
			print("init failed");
		}

	}
	
	public void wrongJ9Key(){
	}
	
   public void buyItemRes(string sResult)
   {
        if (Application.platform == RuntimePlatform.Android) {
            // The result is split on '&' and every part except the last is joined without
            // separators, so "a&b&c" gives "ab" for onPurchaseSuccess, while the whole unsplit
            // string goes to the request.
            string[] sTemp = sResult.Split('&');
            string sDate = string.Empty;
            
            for (int iI = 0; iI < sTemp.Length - 1; iI++) {
                sDate += sTemp[iI];
            }
            
            setSentReceiptRequest(true);
            pIAPRequests_.Add(new IAPRequest((LoadingManager.sServerURL_ + sIAPPage_), sJ9Key_, sResult));
            onPurchaseSuccess(sDate);
            setFinishPurchase();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            // On iOS the result is a JSON object whose "result" must be the string "True" or
            // "False", with "productId" and, when verifying, "receipt".
            Hashtable pValues = (Hashtable)JSON.JsonDecode(sResult);
            bool bSuccess = bool.Parse((string)pValues["result"]);
            string sProductID = (string)pValues["productId"];
            
            if (bSuccess == true) {
                if (bWillVerifyReceipt_ == true) {
                    string sReceipt = (string)pValues["receipt"];
            
                    // With a key, the purchase stays marked in progress, since this path does not
                    // call setFinishPurchase; without one, the purchase ends without raising
                    // either event.
                    if (string.IsNullOrEmpty(sJ9Key_) == false) {
                        setSentReceiptRequest(true);
                        pIAPRequests_.Add(new IAPRequest((LoadingManager.sServerURL_ + sIAPPage_), sJ9Key_, sProductID, sReceipt));
                    }
                    else {
                        wrongJ9Key();
                        setFinishPurchase();
                    }
                }
                else {
                    onPurchaseSuccess(sProductID);
                    _FinishPurchase(sProductID);
                    setFinishPurchase();
                }
            }
            else {
                onPurchaseFailed(sProductID);
                setFinishPurchase();
            }
        }
    }
    
    private void setFinishPurchase()
    {
        bPurchasing_ = false;
    }

    public void setSentReceiptRequest(bool bSent)
    {
    }
    
    public void receiptSucceed(string sID, string sValue1, string sValue2, string sValue3)  //sValue 1,2,3: cash,energy,coin
    {
    }
    
    public void receiptFailed(string sID)
    {
    }
}

/// <summary>
/// One pending receipt check: a form POST that isOK polls and redo resends, with at most three
/// attempts in all.
/// </summary>
[System.Serializable]
public class IAPRequest
{
    public string sURL_;
    public WWW pWWW_;
    public int iRequestCount_;
    public float fTime_;
    public WWWForm pForm_;
    public string sProductID_;
    public string sMemberNo_ = "none";

    private string sReceipt_;
    private string sDate_;
    private string sTIDCnt_;
    private string sTID_;
    
    public IAPRequest(string sURL, string sJ9Key, string sReceipt)
    {
    	string[] sResult = sReceipt.Split('&');
 
		// On Android the whole receipt is sent as the tid and its second '&' field as the date,
		// posted to ProcessTStore.aspx regardless of sURL; a receipt with no '&' throws
		// IndexOutOfRangeException.
		if (Application.platform == RuntimePlatform.Android) {
 	       sTID_ = sReceipt;
 	       sTIDCnt_ = "1";
 	       sDate_ = sResult[1];
            
	       sURL_ = LoadingManager.sServerURL_ + "ProcessTStore.aspx";

	       pForm_ = new WWWForm();
	       pForm_.AddField("j9key", sJ9Key);
	       pForm_.AddField("date", sDate_);
	       pForm_.AddField("appid", "YOUR_STORE_APP_ID");
	       pForm_.AddField("tidcnt", sTIDCnt_);
	       pForm_.AddField("tid", sTID_);
	            
	       pWWW_ = new WWW(sURL_, pForm_);
	       iRequestCount_ = 1;
	       fTime_ = 0;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            // On iOS the second field is the product id and every field from the third on is
            // joined without separators, so "x&p&r1&r2" gives product "p" and receipt "r1r2".
            sProductID_ = sResult[1];
            
            sReceipt_ = string.Empty;
            
            for (int iI = 2; iI < sResult.Length; iI++) {
                sReceipt_ += sResult[iI];
            }
    
            sURL_ = sURL;

            pForm_ = new WWWForm();
            pForm_.AddField("j9key", sJ9Key);
            pForm_.AddField("receipt", sReceipt_);
            
            pWWW_ = new WWW(sURL_, pForm_);
            iRequestCount_ = 1;
            fTime_ = 0;
        }
		
    }

    public IAPRequest(string sURL, string sJ9Key, string sProductID, string sReceipt)
    {
        // Android handling matches the three-argument constructor and ignores sProductID; iOS uses
        // the given product id and receipt unchanged.
        if (Application.platform == RuntimePlatform.Android) {
            string[] sTemp = sReceipt.Split('&');
            sTID_ = sReceipt;
            sTIDCnt_ = "1";
            sDate_ = sTemp[1];
            
            sURL_ = LoadingManager.sServerURL_ + "ProcessTStore.aspx";

            pForm_ = new WWWForm();
            pForm_.AddField("j9key", sJ9Key);
            pForm_.AddField("date", sDate_);
            pForm_.AddField("appid", "YOUR_STORE_APP_ID");
            pForm_.AddField("tidcnt", sTIDCnt_);
            pForm_.AddField("tid", sTID_);
            
            pWWW_ = new WWW(sURL_, pForm_);
            iRequestCount_ = 1;
            fTime_ = 0;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            sProductID_ = sProductID;
            sReceipt_ = sReceipt;
            
            sURL_ = sURL;

            pForm_ = new WWWForm();
            pForm_.AddField("j9key", sJ9Key);
            pForm_.AddField("receipt", sReceipt_);
            
            pWWW_ = new WWW(sURL_, pForm_);
            iRequestCount_ = 1;
            fTime_ = 0;
        }
    }

    /// <summary>
    /// Returns true once the request is finished, whether verified, refused or given up, telling
    /// the caller to drop it; false means keep polling.
    /// </summary>
    public bool isOK() {
        if (pWWW_ == null) {
            Debug.Log("Request \"" + sURL_ + "\" is null!!");
            redo();
            return false;
        }
        
        fTime_ += Time.deltaTime;
        
        if (pWWW_.isDone == true) {
            if (pWWW_.error == null) {
                // Any body containing "OK" counts as success and is checked before "Wrong J9Key";
                // it must hold a J9Aqua/PlayerCashInfo element with newCash, newHeart and newCoin
                // attributes, or the lookup throws.
                if (pWWW_.text.Contains("OK") == true) {
                    System.Xml.XmlDocument pDoc = new System.Xml.XmlDocument();
                    // A null resolver stops the document from fetching external resources such as
                    // DTDs.
                    pDoc.XmlResolver = null;
                    pDoc.LoadXml(pWWW_.text);
                    
                    System.Xml.XmlNode pPlayerCashInfo = pDoc["J9Aqua"]["PlayerCashInfo"];
                    
                    string sCash = pPlayerCashInfo.Attributes["newCash"].Value;
                    string sHeart = pPlayerCashInfo.Attributes["newHeart"].Value;
                    string sCoin = pPlayerCashInfo.Attributes["newCoin"].Value;
                    IAPManager.shared.receiptSucceed(sProductID_, sCash, sHeart, sCoin);
                } else if (pWWW_.text.Contains("Wrong J9Key") == true) {
                    IAPManager.shared.wrongJ9Key();
                } else {
                    IAPManager.shared.receiptFailed(sProductID_);
                }
                return true;
            }
            else {
                // iRequestCount_ starts at 1 and redo adds 1, so an error is retried at counts 1
                // and 2 and given up at 3, without calling any manager callback.
                if (iRequestCount_ < 3) {
                    Debug.Log(pWWW_.error + " redo (" + sURL_ + ")");
                    redo();
                    return false;
                }
                else {
                    Debug.Log(pWWW_.error + " rejected (" + sURL_ + ")");
                    return true;
                }
            }
        }
        else if (fTime_ > 10) {
            if (iRequestCount_ < 3) {
                Debug.Log("timeout redo (" + sURL_ + ")");
                redo();
                return false;
            }
            else {
                Debug.Log(pWWW_.error + "timeout rejected (" + sURL_ + ")");
                return true;
            }
        }

        return false;
    }
    
    public void redo() {
        pWWW_ = new WWW(sURL_, pForm_);
        iRequestCount_++;
        fTime_ = 0;
    }
}
