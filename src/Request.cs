using UnityEngine;
using System;
using System.Collections;
using System.Xml;

/// <summary>
/// Request is one game-server request that RequestManager queues and polls, one at a time.
/// It sends like LoginRequest, to LoadingManager.sServerURL_ + the page unless it is external (then
/// the URL is whole), and hands the reply to its delegate as its return type says.
/// </summary>
[System.Serializable]
public class Request : LoginRequest
/*****************************************
// member functions.
*****************************************/
{
	/// <summary>
	/// Polled once per frame by RequestManager; true means this request is finished and may be
	/// removed from the queue, false means poll again.
	/// </summary>
	public override bool isOK()
	{
		// The player closed the network error popup: the request starts again with fresh tries.
		if (RequestManager.shared != null && RequestManager.shared.bRedo_)
		{
			RequestManager.shared.bRedo_ = false;
			this.iRequestCount_ = 0;
			this.fTime_ = 0.0f;
			this.redo();
		}
		
		if (this.pWWW_ == null)
		{
			this.redo();
		}
		
		this.fTime_ += Time.deltaTime;
		if (this.pWWW_.isDone)
		{
			if (this.pWWW_.error == null)
			{
				if (this.pWWW_.text.Contains("OK"))
				{
					this.deliver();
				}
				else if (this.pWWW_.text.Contains("Wrong J9Key"))
				{
					if (Application.platform == RuntimePlatform.IPhonePlayer)
					{
						Plugin.ShowRestartAlert(GUIManager.GetText("wrong_j9key_message"));
					}
					else if (Application.platform == RuntimePlatform.Android)
					{
						PlayerManager.shared.setLoggedInOnOtherDevice();
					}
				}
				else if (this.iReturnType_ == 1 || this.iReturnType_ == 3)
				{
					// Image replies rarely contain "OK" in their bytes.
					this.deliver();
				}
				else
				{
					Debug.Log("error = " + this.pWWW_.text);
					Debug.Log("Failed (" + this.sURL_ + ")");
				}
				return true;
			}
			
			// A transport error is resent at once until three sends are made.
			if (this.iRequestCount_ < 3)
			{
				this.redo();
				return false;
			}
			return this.showNetworkError();
		}
		
		// A stalled request is resent after 10 seconds, up to three sends.
		if (this.fTime_ > 10.0f)
		{
			if (this.iRequestCount_ < 3)
			{
				Debug.Log("timeout redo (" + this.sURL_ + ")");
				this.fTime_ = 0.0f;
				this.redo();
				return false;
			}
			return this.showNetworkError();
		}
		
		return false;
	}
	
	/// <summary>
	/// Stops the queue and shows the network error popup; its OK button restarts the queue and
	/// sets RequestManager.bRedo_, so this request is sent again. It stays at the front meanwhile.
	/// </summary>
	private bool showNetworkError()
	{
		this.fTime_ = 0.0f;
		RequestManager.shared.bUpdateRequestQueue_ = false;
		PlayerManager.shared.initNetworkErrorPopup();
		return false;
	}
	
	/// <summary>
	/// Return types: 0 the text, 1 the texture, 2 an ArrayList of id and text, 3 of id and texture,
	/// each to the delegate's action. The others have no delegate of their own, or need their reply
	/// read first: the gift lists (4, 7) fill HistoryManager's lists, a claimed gift (5) and a sent
	/// thank-you card (6) show their popups, the icons (10, 11) are decoded
	/// from the reply, and a T store receipt (100) that the server accepts grants the item.
	/// </summary>
	private void deliver()
	{
		if (this.iReturnType_ == Cons.CHECK_GIFT_ITEM_LIST_RETURN_TYPE)
		{
			HistoryManager.pGiftRequest_ = Request.parseGiftItems(this.pWWW_.text);
		}
		else if (this.iReturnType_ == Cons.CHECK_GIFT_POST_LIST_RETURN_TYPE)
		{
			HistoryManager.pSendGiftRequest_ = Request.parseGiftItems(this.pWWW_.text);
		}
		else if (this.iReturnType_ == Cons.REMOVE_GIFT_ITEM_RETURN_TYPE)
		{
			// The claimed gift: its popup fetches the gift list again.
			Plugin.RemoveIndicatorView();
			PlayerManager.shared.showGetGiftCompletePopupDetail();
		}
		else if (this.iReturnType_ == 6)
		{
			PlayerManager.shared.showThankMessageWindow(true);
		}
		else if (this.iReturnType_ == Cons.IMAGE_CROP_RETURN_TYPE)
		{
			Texture2D pTexture = Request.parseIcon(this.pWWW_.text);
			if (pTexture != null)
			{
				ImageCropManager.shared.pCustomImage_.guiStyle.normal.background = pTexture;
				FriendManager.shared.pImage_.pStyle_ = ImageCropManager.shared.pCustomImage_.guiStyle;
			}
		}
		else if (this.iReturnType_ == Cons.GET_FRIEND_PHOTO_RETURN_TYPE)
		{
			// setFriendPhoto reads whose photo it is from sFriendMemberNo_.
			Texture2D pTexture = Request.parseIcon(this.pWWW_.text);
			if (pTexture != null && this.pDelegate_ != null)
			{
				FriendManager.shared.sFriendMemberNo_ = this.sMemberNo_;
				this.pDelegate_.SendMessage(this.pAction_, pTexture);
			}
		}
		else if (this.iReturnType_ == Cons.TSTORE_RETURN_TYPE)
		{
			PlayerManager.shared.IAPBuySuccess(PlayerPrefs.GetString("TstoreProdectID"));
		}
		else if (this.pDelegate_ != null && this.pAction_ != null)
		{
			if (this.iReturnType_ == 0)
			{
				this.pDelegate_.SendMessage(this.pAction_, this.pWWW_.text);
			}
			else if (this.iReturnType_ == 1)
			{
				this.pDelegate_.SendMessage(this.pAction_, this.pWWW_.texture);
			}
			else if (this.iReturnType_ == 2 || this.iReturnType_ == 3)
			{
				ArrayList pArr = new ArrayList();
				pArr.Add(this.sMemberNo_);
				pArr.Add(this.iReturnType_ == 2 ? (object)this.pWWW_.text : this.pWWW_.texture);
				
				this.pDelegate_.SendMessage(this.pAction_, pArr);
			}
		}
	}
	
	/// <summary>
	/// The gifts of a GiftItem.aspx list reply, one &lt;Gift&gt; element each.
	/// </summary>
	public static ArrayList parseGiftItems(string sXML)
	{
		ArrayList pList = new ArrayList();
		XmlDocument pDoc = new XmlDocument();
		pDoc.LoadXml(sXML);
		
		foreach (XmlElement pNode in pDoc.GetElementsByTagName("Gift"))
		{
			GiftItemList pG = new GiftItemList();
			pG.iInstanceID_		= int.Parse(pNode.GetAttribute("instanceid"));
			pG.sData_			= pNode.GetAttribute("data");
			pG.iSender_			= int.Parse(pNode.GetAttribute("sender"));
			pG.iReceipient_		= int.Parse(pNode.GetAttribute("recipient"));
			pG.sItemID_			= pNode.GetAttribute("itemid");
			pG.sMessage_		= pNode.GetAttribute("message");
			pG.bThanks_			= pNode.GetAttribute("thanks") == "1";
			pG.bChecked_		= pNode.GetAttribute("checked") == "1";
			pG.sCheckedDate_	= pNode.GetAttribute("checkeddate");
			pG.sSenderName_		= pNode.GetAttribute("sendername");
			pList.Add(pG);
		}
		return pList;
	}
	
	/// <summary>
	/// The picture of a GetIconImage.aspx reply (IconInfo@iconimage, Base64), or null without one.
	/// </summary>
	public static Texture2D parseIcon(string sXML)
	{
		XmlDocument pDoc = new XmlDocument();
		pDoc.LoadXml(sXML);
		
		XmlElement pInfo = (XmlElement)pDoc.GetElementsByTagName("IconInfo").Item(0);
		if (pInfo == null || pInfo.GetAttribute("iconimage") == string.Empty)
		{
			return null;
		}
		
		Texture2D pTexture = new Texture2D(82, 82);
		pTexture.LoadImage(Convert.FromBase64String(pInfo.GetAttribute("iconimage")));
		return pTexture;
	}
	
	/// <summary>
	/// Pages of the game server are sent to LoadingManager.sServerURL_; an external URL is whole.
	/// </summary>
	public static string toServerURL(string sURL, bool bExternal)
	{
		return bExternal ? sURL : LoadingManager.sServerURL_ + sURL;
	}
	
	
	/*****************************************
	// constructor.
	*****************************************/
	public Request(string sURL)
		: this(sURL, null, null, null, null, string.Empty, false)
	{
	}
	
	public Request(string sURL, WWWForm pForm, string sArgument)
		: this(sURL, pForm, null, null, null, sArgument, false)
	{
	}
	
	public Request(string sURL, GameObject pDelegate, string sAction)
		: this(sURL, null, pDelegate, null, sAction, string.Empty, false)
	{
	}
	
	public Request(string sURL, GameObject pDelegate, string sAction, bool bExternal)
		: this(sURL, null, pDelegate, null, sAction, string.Empty, bExternal)
	{
	}
	
	public Request(string sURL, GameObject pDelegate, string sID, string sAction, bool bExternal)
		: this(sURL, null, pDelegate, sID, sAction, string.Empty, bExternal)
	{
	}
	
	public Request(string sURL, WWWForm pForm, GameObject pDelegate, string sID, string sAction, string sArgument)
		: this(sURL, pForm, pDelegate, sID, sAction, sArgument, false)
	{
	}
	
	/// <summary>
	/// For a friend's info, which is sent with no argument string.
	/// </summary>
	public Request(string sURL, WWWForm pForm, GameObject pDelegate, string sID, string sAction, bool bFriend)
		: this(sURL, pForm, pDelegate, sID, sAction, string.Empty, false)
	{
	}
	
	public Request(string sURL, WWWForm pForm, GameObject pDelegate, string sAction, string sArgument)
		: this(sURL, pForm, pDelegate, null, sAction, sArgument, false)
	{
	}
	
	private Request(string sURL, WWWForm pForm, GameObject pDelegate, string sID, string sAction, string sArgument, bool bExternal)
		: base(Request.toServerURL(sURL, bExternal), pForm)
	{
		this.pDelegate_		= pDelegate;
		this.pAction_		= sAction;
		this.sFormAgument_	= sArgument;
		if (sID != null)
		{
			this.sMemberNo_ = sID;
		}
	}
}
