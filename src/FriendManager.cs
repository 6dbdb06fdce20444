/*
 * Keeps the player's friend list and draws the friend bar, which shows six friends at a time on
 * FriendBtn slots with previous and next paging. It also draws the visited friend's name tab and
 * photo, a popularity gauge with a count sprite, and a visit-bonus window, all through OnGUI.
 * Server calls go through RequestManager with the name of a callback on this GameObject, so
 * parseFriends, gotRandomFriend and setFriendPhoto run later, when the replies arrive. Start seeds
 * three fixed entries that parseFriends never removes, and each change to the list ends in
 * applyToFriendBtns, which re-sorts the list and refreshes the slots. Friend photos come first
 * from six built-in images picked by hash, then from cached friend data, and are downloaded only
 * as a last resort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class FriendManager : UIButton {
	/// <summary>
	/// Set in Awake; other classes reach this instance through it, so if several instances exist,
	/// the last one to run Awake wins.
	/// </summary>
	public static FriendManager 	shared;

	/// <summary>
	/// Filled with two default icons under keys 1 and 2 by initDefultTexDic.
	/// </summary>
	public Dictionary<int, Texture2D>       pDicFriendTex_ = new Dictionary<int, Texture2D>();
    /// <summary>
    /// Photos downloaded for members who are not in pFriendInfos_, keyed by member number; a repeat
    /// download replaces the old texture.
    /// </summary>
    public Dictionary<string, Texture2D>    pDicRandomFriendTex_ = new Dictionary<string, Texture2D>();

    public float			fTimer_;
	/// <summary>
	/// applyToFriendBtns indexes six slots, so this array must hold at least six buttons.
	/// </summary>
	public FriendBtn[]		pFriends_;
	/// <summary>
	/// The slot that currently shows entry "1", or null when that entry is not on the visible page;
	/// updateAddBtn shows or hides it.
	/// </summary>
	public FriendBtn		pAddBtn_;

	public UIStyle			pNameStyle_;
	public Texture2D		pLevelBG_, pLevelBG2_, pNewTex_;
	public UIStyle 			pLevelStyle_;
	public Texture2D		pCountTex_;

    public Dictionary<string, FBFriend> pFBFriends_ = new Dictionary<string, FBFriend>();
    public List<FBFriend> pFBPhotoRequests_ = new List<FBFriend>();

    /// <summary>
    /// While true, Update recalculates the popularity gauge every frame and OnGUI may draw the
    /// count button.
    /// </summary>
    bool					bShowCountBtn_ = false;
	/// <summary>
	/// Index in the sorted pFriendInfos_ of the entry shown in the first slot.
	/// </summary>
	int 					iCurr_;
	UITextButton 			pFriendName_;
	UIView					pFriendPhoto_;
	UIButton 				pPrev_, pNext_;

	public UIStyle			pPopBG_, pPopGauge_;
	public UIStyle 			pPopText_;

	public bool 			bCheckNewFriend_ = false;

	public Texture2D 		pRandomFriendImg_, pAddFriendImg_;
	public Texture2D 		pDefaultFriendImg_;

	public GameObject 		SocialRequestObject;
	public Texture2D        pTempFriendPhoto_;
    /// <summary>
    /// The Friends node of the last list reply; parseFriendInfoTemp reads it later and does nothing
    /// while it is still null.
    /// </summary>
    public XmlNode          pFriendNode_ = null;

	public ArrayList        pFriendInfos_ = new ArrayList();
	public UIButton         pImage_;
	UIButton                pEdit_;
	FriendUILabel           pUserInfo_;
	/// <summary>
	/// The member number that setFriendPhoto matches the downloaded texture against; it must be set
	/// before the photo reply arrives.
	/// </summary>
	public string 			sFriendMemberNo_;

    /// <summary>
    /// One cell of the count sprite sheet. The sheet is 576 by 109, so it holds 576 / 96 = 6 cells
    /// in a row; Start converts this rect to screen space.
    /// </summary>
    Rect cCountRect_ = new Rect(0f, 223f, 96f, 109f);
    Vector2 vCountSize_ = new Vector2(576f, 109f);
    Vector2 vTexSize_ = new Vector2(96f, 109f);

    public Dictionary<string, Texture2D>	pPhotoDic_ = new Dictionary<string, Texture2D>();
	public ArrayList						pPhotoRequests_ = new ArrayList();

	public bool							bCheckFriendInfo_ = true;

    /// <summary>
    /// Screen size is read once, when the field is initialised; this rect backs the modal bonus
    /// window and its click-catching button.
    /// </summary>
    Rect rFullScreen_ = new Rect(0.0f, 0.0f, (float)Screen.width, (float)Screen.height);

    UIStyle texVisitBonusBG_;
    UIStyle gsbVisitBonusOK_;
    UIStyle gslMC40_;
    bool bShowWindowVisitBonus_ = false;
	
	Rect rVisitBonusBG_ = GUIManager.GetRectAResize(230f, 75f, 607f, 364f, Anchor.eUL);
	Rect rVisitBonusPExp_ = GUIManager.GetRectAResize(125f, 199f, 44f, 44f, Anchor.eUL);
	Rect rVisitBonusCoin_ = GUIManager.GetRectAResize(281f, 199f, 70f, 44f, Anchor.eUL);
	/// <summary>
	/// Shown in the bonus window and granted when the window is closed.
	/// </summary>
	int iRewardPExp_ = 2, iRewardCoin_ = 10;

	void Awake () {
		shared = this;
	}
	
	/// <summary>
	/// The order matters: child views are found before init, and the fixed entries are applied to
	/// the slots so the bar shows something before checkFriendList's reply replaces the list.
	/// </summary>
	void Start() {
		pFriendName_ 	= transform.Find("FriendTap").GetComponent<UITextButton>();
		pFriendPhoto_ 	= pFriendName_.transform.Find("FriendPhoto").GetComponent<UIView>();
		pPrev_			= transform.Find("prevBtn").GetComponent<UIButton>();
		pNext_			= transform.Find("nextBtn").GetComponent<UIButton>();

		pImage_			= transform.Find("UserImage").GetComponent<UIButton>();
		pEdit_			= transform.Find("EditButton").GetComponent<UIButton>();
		pUserInfo_		= transform.Find("UserInfo").GetComponent<FriendUILabel>();

		init();
		
		initDefultTexDic();

		// Required friends information
		FriendInfo pInfo = new FriendInfo();
		// The fixed entries get level 1000 and pop levels 999 to 1001 so FriendSortByPopLevel
		// places them. Their member numbers are exempt from removal in parseFriends, and "0" and
		// "1" are also left out of getFriendCount.
		pInfo.sMemberNo_ = "0";
		pInfo.sNickname_ = GUIManager.GetText("friend_random_move");
		pInfo.iLevel_ = 1000;
        pInfo.iPopLevel_ = 1000;
		pFriendInfos_.Add(pInfo);

		pInfo = new FriendInfo();
		pInfo.sMemberNo_ = "1";
		pInfo.sNickname_ = GUIManager.GetText("friend_admin");
		pInfo.iLevel_ = 1000;
        pInfo.iPopLevel_ = 999;
        pFriendInfos_.Add(pInfo);

		pInfo = new FriendInfo();
		pInfo.sMemberNo_ = "1000014";
		pInfo.sNickname_ = "HarborTeam";
		pInfo.iLevel_ = 1000;
        pInfo.iPopLevel_ = 1001;
        pFriendInfos_.Add(pInfo);

		applyToFriendBtns();

		initGUIs();
		loadGUIs();

		// Count Button
		cCountRect_ = GUIManager.GetRect(cCountRect_, Anchor.eUL);

		checkFriendList();
		HistoryManager.shared.checkGiftItemList();
		PlayerManager.shared.updateGiftPostList();
	}

	/// <summary>
	/// Maps the saved "UserPhoto" value 1 to 6 onto the matching cropped image style; 0 or any
	/// other value leaves pImage_'s style unchanged.
	/// </summary>
	public void setPlayerImage()
	{
		int iCurPhoto = PlayerPrefs.GetInt("UserPhoto", 0);
		if(iCurPhoto == 1)
		{
			pImage_.pStyle_ = ImageCropManager.shared.pImage01_.guiStyle;
		}
		else if(iCurPhoto == 2)
		{
			pImage_.pStyle_ = ImageCropManager.shared.pImage02_.guiStyle;
		}
		else if(iCurPhoto == 3)
		{
			pImage_.pStyle_ = ImageCropManager.shared.pImage03_.guiStyle;
		}
		else if(iCurPhoto == 4)
		{
			pImage_.pStyle_ = ImageCropManager.shared.pImage04_.guiStyle;
		}
		else if(iCurPhoto == 5)
		{
			pImage_.pStyle_ = ImageCropManager.shared.pImage05_.guiStyle;
		}
		else if(iCurPhoto == 6)
		{
			pImage_.pStyle_ = ImageCropManager.shared.pImage06_.guiStyle;
		}
	}

	/// <summary>
	/// Cleared first because Dictionary.Add throws on a key that already exists, which would happen
	/// if this ran twice.
	/// </summary>
	void initDefultTexDic()
	{
		pDicFriendTex_.Clear();
		pDicFriendTex_.Add(1, (Texture2D)DataManager.GetResource("GUI/defaultimg/friends_icon_non_80x80", typeof(Texture2D)));
		pDicFriendTex_.Add(2, (Texture2D)DataManager.GetResource("GUI/defaultimg/friends_icon_nimo_80x80", typeof(Texture2D)));
	}

	void initGUIs()
	{
		pNameStyle_		= GUIManager.shared.getUIStyle("s_friendname");
		pLevelStyle_	= GUIManager.shared.getUIStyle("s_friendlevel");

		pPopBG_			= GUIManager.shared.getUIStyle("s_fame_bg");
		pPopGauge_		= GUIManager.shared.getUIStyle("s_famet_guage_full");
		pPopText_		= GUIManager.shared.getUIStyle("s_pop_text");
	}

	/// <summary>
	/// Must come after initGUIs, because the styles are not assigned until then; releaseGUIs undoes
	/// this when the application quits.
	/// </summary>
	void loadGUIs()
	{
		pNameStyle_.load();
		pLevelStyle_.load();

		pPopBG_.load();
		pPopGauge_.load();
		pPopText_.load();
	}

	void releaseGUIs()
	{
		pNameStyle_.release();
		pLevelStyle_.release();

		pPopBG_.release();
		pPopGauge_.release();
		pPopText_.release();
	}

	void OnApplicationQuit()
	{
		releaseGUIs();
	}
	
	void Update() {
		update();

		if(bShowCountBtn_)
		{
			PlayerManager.shared.calcPopGauge();
		}
	}

	/// <summary>
	/// Takes member numbers separated by commas and skips any that are not in the list. Each match
	/// is marked new and timestamped under "&lt;memberNo&gt;_time", which parseFriends expires
	/// after 24 hours.
	/// </summary>
	public void ParseNewFriends(string sFriendsStr)
	{
		if(GUIManager.IsNullString(sFriendsStr)) return;

		string[] sFriends = sFriendsStr.Split(',');

		foreach(string sFriend in sFriends)
		{
			FriendInfo pFriendInfo = getFriendInfo(sFriend);
			if(pFriendInfo == null) continue;
			
			pFriendInfo.bNew_ = true;
			PlayerPrefs.SetString(pFriendInfo.sMemberNo_ + "_time", TimeManager.shared.getCurrTimeString());
		}
	}
	
	/// <summary>
	/// Counts every entry except "0" and "1", so the third fixed entry is counted. For example, the
	/// three seeded entries plus two server friends give 3.
	/// </summary>
	public int getFriendCount()
	{
		ArrayList pRealFriends = new ArrayList();

		foreach(FriendInfo pInfo in pFriendInfos_)
		{
			if (pInfo.sMemberNo_ != "0" && pInfo.sMemberNo_ != "1")
			{
				pRealFriends.Add(pInfo);
			}
		}
		return pRealFriends.Count;
	}
	
	/// <summary>
	/// The count button appears only when none of the other managers' windows is open and no
	/// SocialScene exists. The alpha check hides the friend bar while it is faded out, but
	/// everything drawn above it still shows.
	/// </summary>
	void OnGUI() {
		if(bShowCountBtn_ && !FishManager.shared.bShowFishInfo_ && !FishListManager.shared.bIsShowWindow_ 
		   && !BreedingManager.shared.bShowBreedTank_ && !TankManager.shared.bSwapTank_ && !ShopManager.shared.bIsGiftShop_
		   && SocialScene.shared == null)
			drawCountBtn();

		if(bShowWindowVisitBonus_ == true)
			GUI.Window(556, rFullScreen_, windowVisitBonus, string.Empty, gslMC40_.guiStyle);

		if(PlayerManager.shared.bVisitFriend_ && SocialScene.shared == null)
		{
			pFriendName_.Draw();
			pFriendPhoto_.Draw();
		}

		if(cCurrColor_.a < 0.1f) return;
		
		GUI.color = cCurrColor_;
		GUI.depth = iGUIDepth_;
		GUI.Box(cCurrRect_, string.Empty, pStyle_);

		foreach(UIButton pBtn in pFriends_)
			pBtn.Draw();

		pPrev_.Draw();
		pNext_.Draw();

		pImage_.Draw();
		pEdit_.Draw();
		pUserInfo_.Draw();
	}

	/// <summary>
	/// Same as show but without checkFriendList, so the cached list is shown and no request is
	/// sent.
	/// </summary>
	public void showWithoutLoading() {
		base.show();
		setPlayerImage();
		showChildViews();
		applyToFriendBtns();
	}

	public override void show() {
		base.show();
		setPlayerImage();
		checkFriendList();
		showChildViews();
		applyToFriendBtns();
	}

	/// <summary>
	/// While visiting a friend, the name tab stays visible after the bar hides.
	/// </summary>
	public override void hide () {
		base.hide();
		if(PlayerManager.shared.bVisitFriend_)
			pFriendName_.show();
	}

	/// <summary>
	/// The reply is delivered to parseFriends by method name.
	/// </summary>
	public void checkFriendList() {
		string path = "FriendInfo.aspx";
		
		WWWForm		form = new WWWForm();
		form.AddField("J9Key", PlayerManager.shared.sJ9Key_);
		string logQueryText = "?j9Key=" + PlayerManager.shared.sJ9Key_;

		RequestManager.shared.addRequest(path, form, gameObject, "parseFriends", logQueryText);
	}

	/// <summary>
	/// Expects a J9Aqua root with a Friends node. Every entry is first marked as missing. A server
	/// friend already in the list is re-flagged by containsFriend, and a new one is inserted at the
	/// front. Flagged-missing, non-fixed entries are then removed, so the list ends up matching the
	/// server plus the fixed entries.
	/// </summary>
	public void parseFriends(string sData) {
		
		XmlDocument pXml = new XmlDocument();
		pXml.LoadXml(sData);

		XmlNode pFriendsNode = pXml["J9Aqua"]["Friends"];
		pFriendNode_ = pXml["J9Aqua"]["Friends"];
		
		foreach(FriendInfo pInfo in pFriendInfos_)
		{
			pInfo.bGotInfo_ = false;
		}
        
        foreach (XmlNode pFriend in pFriendsNode) 
		{
			FriendInfo pFriendInfo = new FriendInfo();
			// Friend nodes without an id attribute are skipped.
			if (pFriend.Attributes["id"] == null) continue;
			
			pFriendInfo.sMemberNo_ = pFriend.Attributes["id"].Value;
			pFriendInfo.sNickname_ = pFriend.Attributes["usernick"].Value;

			if (pFriend.Attributes["iconimagehash"] != null)
			{
				pFriendInfo.sImageHash_  = pFriend.Attributes["iconimagehash"].Value;
			}

			// containsFriend sets bGotInfo_ on the existing entry, which keeps it through the
			// removal pass; its nickname and image hash are not refreshed from this node.
			if (containsFriend(pFriendInfo.sMemberNo_)) continue;

			pFriendInfo.bGotInfo_ 		= true;
		
			// level is required here, since int.Parse throws if it is missing or not numeric;
			// poplevel is optional and keeps its default when absent.
			pFriendInfo.iLevel_ 	= int.Parse(pFriend.Attributes["level"].Value);
			
            if(pFriend.Attributes["poplevel"] != null)
            {
                pFriendInfo.iPopLevel_ = int.Parse(pFriend.Attributes["poplevel"].Value);
            }

			// When set, each friend added in this pass is flagged new, timestamped and counted as
			// a social request; the flag is cleared at the end of the pass.
			if(bCheckNewFriend_)
			{
				pFriendInfo.bNew_ = true;
				PlayerPrefs.SetString(pFriendInfo.sMemberNo_ + "_time", TimeManager.shared.getCurrTimeString());
				StatManager.shared.updateValueWithName("social_request", 1);
			}

			// Only the first friend added while this flag is true gets an info request, because
			// the flag is then turned off.
			if(bCheckFriendInfo_)
			{
				requestFriendInfo(pFriendInfo);
				bCheckFriendInfo_ = false;
			}

			pFriendInfos_.Insert(0, pFriendInfo);

			// The new marker lasts 24 × 3600 = 86400 seconds from the stored time. A stamp 30
			// hours old clears the marker and deletes the key; one 5 hours old keeps the marker.
			if(!bCheckNewFriend_ && PlayerPrefs.HasKey(pFriendInfo.sMemberNo_ + "_time"))
			{
				string sTimeString = PlayerPrefs.GetString(pFriendInfo.sMemberNo_ + "_time");
				float fTimeSpan = TimeManager.shared.getTimeSpanFromTime(sTimeString);

				if(fTimeSpan > 24f * 3600f)
				{
					pFriendInfo.bNew_ = false;
					PlayerPrefs.DeleteKey(pFriendInfo.sMemberNo_ + "_time");
				}
				else
				{
					pFriendInfo.bNew_ = true;
				}
			}
		}

		// Iterates over a copy, because removing from an ArrayList during its own foreach throws.
		ArrayList pTmp = new ArrayList(pFriendInfos_);
		foreach (FriendInfo pInfo in pTmp)
		{
			if(!pInfo.bGotInfo_ && pInfo.sMemberNo_ != "0" && pInfo.sMemberNo_ != "1" && pInfo.sMemberNo_.ToLower() != "1000014")
			{
				pFriendInfos_.Remove(pInfo);
				// Paging is reset because removals shift the indexes.
				iCurr_ = 0;
			}
		}

		bCheckNewFriend_ = false;

		applyToFriendBtns();
	}

	/// <summary>
	/// Sends the member number with the request; the reply is routed to parseFriendInfoTemp.
	/// </summary>
	public void requestFriendInfo(FriendInfo pFI)
	{
		string path = "FriendInfo.aspx";
		
		WWWForm form = new WWWForm();
		form.AddField("j9key", PlayerManager.shared.sJ9Key_);

		RequestManager.shared.addRequestFriendInfo(path , form , gameObject, pFI.sMemberNo_, "parseFriendInfoTemp", true);
	}

	/// <summary>
	/// For each node of the last list reply, if the reply text in pData[1] is non-empty, the
	/// matching entry's iAction_ is set from its actioncount attribute.
	/// </summary>
	public void parseFriendInfoTemp(ArrayList pData)
	{
		if(pFriendNode_ == null) return;
		
		foreach (XmlNode pFriend in pFriendNode_) 
		{
			if (pFriend.Attributes["id"] == null) continue;
			
			FriendInfo pFriendInfo = getFriendInfo(pFriend.Attributes["id"].Value);
			
			string sData = (string)pData[1];
			if(sData != null && sData != string.Empty)
			{
				pFriendInfo.iAction_ = int.Parse( pFriend.Attributes["actioncount"].Value);
			}
		}
	}

	/// <summary>
	/// pData[0] is the member number and pData[1] is the XML. The method counts the nodes whose
	/// usernick equals the player's own nickname and stores that count in iAction_; two matches
	/// give 2. An empty reply leaves iAction_ as it was.
	/// </summary>
	public void parseFriendInfo(ArrayList pData)
	{
		string sFriendMemberNo 	= (string)pData[0];
		string sData 		= (string)pData[1];

		if(sData != null && sData != string.Empty)
		{
            FriendInfo	pFriendInfo = getFriendInfo(sFriendMemberNo);
			if(pFriendInfo == null) return;
		
			XmlDocument pXml = new XmlDocument();
			pXml.LoadXml(sData);
			
			XmlNode pFriendsNode = pXml["J9Aqua"]["Friends"];
			
			int iNickNameMatchCount = 0;
			foreach (XmlNode pFriend in pFriendsNode) 
			{
				if(pFriend.Attributes["usernick"].Value == PlayerManager.shared.sPlayerNickname_)
				{
					iNickNameMatchCount = iNickNameMatchCount + 1;
				}
			}

			pFriendInfo.iAction_ = iNickNameMatchCount;
		}
	}
	
	/// <summary>
	/// Linear search that returns the first entry with this member number, or null.
	/// </summary>
	public FriendInfo getFriendInfo(string sMemberNo)
	{
		foreach (FriendInfo pFInfo in pFriendInfos_) 
		{
			if (pFInfo.sMemberNo_ == sMemberNo) 
			{
				return pFInfo;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Besides testing, it flags the found entry as got-info, which parseFriends relies on to keep
	/// that entry.
	/// </summary>
	public bool containsFriend(string sMemberNo)
	{
		foreach (FriendInfo pFInfo in pFriendInfos_)
		{
			if (pFInfo.sMemberNo_ == sMemberNo)
			{
				pFInfo.bGotInfo_ = true;
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Sorts the list, then fills six slots. With fewer than six entries, the extra slots get null.
	/// Otherwise the slots show entries iCurr_ to iCurr_+5; with 9 entries and iCurr_ 3, that is
	/// entries 3 to 8, and next is hidden because 3 &gt;= 9 - 6.
	/// </summary>
	public void applyToFriendBtns() {
		pFriendInfos_.Sort(new FriendSortByPopLevel());
		if(pFriendInfos_.Count < 6)
		{
			for(int i = 0; i < 6; i++)
			{
				if(i < pFriendInfos_.Count)
				{
					pFriends_[i].setInfo((FriendInfo)pFriendInfos_[i]);
				}
				else
				{
					pFriends_[i].setInfo(null);
				}
			}

			// Reset and then searched again, so it ends up pointing at whichever visible slot
			// holds entry "1", or stays null.
			pAddBtn_ = null;

			for(int j = 0; j < pFriendInfos_.Count; j++)
			{
				if(pFriends_[j].pInfo_.sMemberNo_ == "1")
				{
					pAddBtn_ = pFriends_[j];
				}
			}
		}
		else
		{
			for(int i = 0; i < 6; i++)
			{
				pFriends_[i].setInfo((FriendInfo)pFriendInfos_[iCurr_+i]);
			}
				
			pAddBtn_ = null;
			
			for(int j = 0; j < 6; j++)
			{
				if(pFriends_[j].pInfo_.sMemberNo_ == "1")
				{
					pAddBtn_ = pFriends_[j];
				}
			}
		}

		if(iCurr_ == 0)
		{
			hideChildView("prevBtn");
		}
		else
		{
			showChildView("prevBtn");
		}

		if(iCurr_ >= pFriendInfos_.Count-6)
		{
			hideChildView("nextBtn");
		}
		else
		{
			showChildView("nextBtn");
		}
	}

	/// <summary>
	/// Uses base.hide rather than this class's hide, so the friend name tab is not reshown; then it
	/// opens the image-choice popup.
	/// </summary>
	public void showSelectImage()
	{
		base.hide();
		ImageCropManager.shared.IsChecked();
		ImageCropManager.shared.bShowChoiceImagePopup_ = true;
		MenuManager.shared.pBackBtn_.setPrimaryRect();
	}

	public void prevFriends() {
		// Moves back one entry at a time, never below 0.
		iCurr_ = Mathf.Max(iCurr_ - 1, 0);
		applyToFriendBtns();
	}
	
	public void nextFriends() {
		// Capped at Count - 6, then floored at 0, so with fewer than six entries it stays 0; with
		// 8 entries the largest value is 2.
		iCurr_ = Mathf.Max(Mathf.Min(iCurr_ + 1, pFriendInfos_.Count - 6), 0);
		applyToFriendBtns();
	}

	/// <summary>
	/// Sets the name tab and picks a photo: a built-in image by hash first. Otherwise it starts
	/// from the default and checks the friend list, then the follower list, then the search list,
	/// each match overriding the previous one. If nothing matched and a hash exists, it requests a
	/// download, which setFriendPhoto applies to the tab.
	/// </summary>
	public void setFriendInfo()
	{
		pFriendName_.sTitle_ = PlayerManager.shared.sFriendNickname_;

		Texture2D pPhoto = null;
		if(getFriendPhoto(PlayerManager.shared.sIconImageHash_ , PlayerManager.shared.sFriendMemberNo_, out pPhoto))
		{
			pFriendPhoto_.pStyle_.normal.background	= pPhoto;
		}
		else
		{
			bool bFound = false;
			pFriendPhoto_.pStyle_.normal.background	= pDefaultFriendImg_;
			foreach(FriendInfo pInfo in pFriendInfos_)
			{
				if(pInfo.sMemberNo_ == PlayerManager.shared.sFriendMemberNo_)
				{
					pFriendPhoto_.pStyle_.normal.background = pInfo.pPhoto_;
					bFound = true;
					break;
				}
			}
			
			if(Social_RequestManager.pFollower_ != null)
			{
				foreach(Friend_Database pFriend in Social_RequestManager.pFollower_)
				{
					if(pFriend.getUserID() == PlayerManager.shared.sFriendMemberNo_)
					{
						pFriendPhoto_.pStyle_.normal.background = pFriend.pTexture;
						bFound = true;
						break;
					}
				}
			}

			if(Social_RequestManager.pSearch_ != null)
			{
				foreach(Friend_Database pFriend in Social_RequestManager.pSearch_)
				{
					if(pFriend.getUserID() == PlayerManager.shared.sFriendMemberNo_)
					{
						pFriendPhoto_.pStyle_.normal.background = pFriend.pTexture;
						bFound = true;
						break;
					}
				}
			}
			
			if(!bFound && !string.IsNullOrEmpty(PlayerManager.shared.sIconImageHash_))
			{
				getFriendPhoto(PlayerManager.shared.sFriendMemberNo_,  PlayerManager.shared.sIconImageHash_);
			}
		}
	}

	/// <summary>
	/// Needs more than two entries. Random.Range's integer maximum is exclusive, so the pick is
	/// among indexes 0 to Count-4; with 5 entries that is index 0 or 1.
	/// </summary>
	public void visitRandomInMyFriend()
	{
		if(pFriendInfos_.Count <= 2) return;	// HARDCODED
		
		int iRandomIndex = UnityEngine.Random.Range(0, pFriendInfos_.Count-3);	// HARDCODED
		PlayerManager.shared.loadFriendTank((FriendInfo)pFriendInfos_[iRandomIndex]);
	}

	public void requestRandomFriend()
	{
        Plugin.AddIndicatorView();

		string path = "RandomFriendInfo.aspx";
		
		WWWForm form = new WWWForm();
		form.AddField("j9key" , PlayerManager.shared.sJ9Key_);

		// Marked as sent before queuing, so gotRandomFriend can tell a live reply from one that
		// should be dropped.
		RequestManager.shared.setRequestSent();

		string sLogQueryText = "?j9key=" + PlayerManager.shared.sJ9Key_;

		RequestManager.shared.addRequest(path,form,gameObject,"gotRandomFriend", sLogQueryText);
	}

	public void gotRandomFriend(string sData)
	{
        // If the sent flag was cleared in the meantime, the reply is ignored and the indicator is
        // removed.
        if(!RequestManager.shared.bRequestSent_)
        {
            Plugin.RemoveIndicatorView();
            return;
        }

        RequestManager.shared.setRequestDone();

		PlayerManager.shared.gotRandomFriendInfo(sData);
		StatManager.shared.updateValueWithName("social_random_visit", 1);
	}

	/// <summary>
	/// Acts only while visiting a friend. It adds the friend locally without waiting for the
	/// server, updates the add slot, notifies the friend, switches the menu state and shows the
	/// count button. The statistic is counted even when there is no current friend.
	/// </summary>
	public void addFriendRequest()
	{
		if(PlayerManager.shared.bVisitFriend_ == false) return;

		if(PlayerManager.shared.pCurrFriend_ != null && !GUIManager.IsNullString(PlayerManager.shared.pCurrFriend_.sMemberNo_))
		{
			sendAddFriendRequest(PlayerManager.shared.pCurrFriend_.sMemberNo_);
			
			shared.addFriendInfo(PlayerManager.shared.pCurrFriend_);
			shared.updateAddBtn();

			PlayerManager.shared.bIsFriend_ = true;
			notifyAddFriend(PlayerManager.shared.pCurrFriend_.sMemberNo_);
			MenuManager.shared.setState(MenuState.eFriendVisit);
			
			showCountBtn();
		}

		StatManager.shared.updateValueWithName("social_request", 1);	// count send friend request
	}

	/// <summary>
	/// No callback is passed, so the reply is not handled here.
	/// </summary>
	public void sendAddFriendRequest(string sID)
	{
		string path = "AddFriendWithAccountID.aspx";
		
		WWWForm	form = new WWWForm();
		form.AddField("j9key", PlayerManager.shared.sJ9Key_);
		form.AddField("userid", sID);

		print (sID);

		string sLogQueryText = "?j9key=" + PlayerManager.shared.sJ9Key_ + "&userid=" + sID;

		LoginManager.iSequence_++;
		RequestManager.shared.addRequest(path, form, sLogQueryText);
	}

	public void notifyAddFriend(string sFriendID)
	{
        Plugin.SendPushNotification(sFriendID, PlayerManager.shared.sPlayerNickname_ + GUIManager.GetText("push_request_friend"));
	}

	/// <summary>
	/// Ignores a member number that is already in the list; a new one is marked new and inserted at
	/// the front, but the sort in applyToFriendBtns decides its final position.
	/// </summary>
	public void addFriendInfo(FriendInfo pNew)
	{
		bool found = false;
		
		foreach(FriendInfo pInfo in pFriendInfos_)
		{
			if(pInfo.sMemberNo_ == pNew.sMemberNo_)
			{
				found = true;
				break;
			}
		}

		if(!found)
		{
			pNew.bNew_ = true;
			pFriendInfos_.Insert(0, pNew);
			applyToFriendBtns();
		}
		
		Debug.Log("Add Friend");
	}

	/// <summary>
	/// The add slot is hidden and disabled when the visited friend is already in the list; nothing
	/// happens if that slot is not on the current page.
	/// </summary>
	public void updateAddBtn()
	{
		bool bReal = false;
		
		if(PlayerManager.shared.pCurrFriend_ != null)
		{
			foreach(FriendInfo pInfo in pFriendInfos_)
			{
				if(PlayerManager.shared.pCurrFriend_.sMemberNo_ == pInfo.sMemberNo_)
				{
					bReal = true;
					break;
				}
			}
		}

		if(pAddBtn_ == null)	return;

		if(bReal)
		{
			print("contains");
			pAddBtn_.setDisabled();
			pAddBtn_.hide();
		}
		else
		{
			print("not contains");
			pAddBtn_.setEnabled();
			pAddBtn_.show();
		}
	}

	/// <summary>
	/// Also returns true for the player's own member number.
	/// </summary>
	public bool isFriend(string sMemberNo)
	{
		foreach(FriendInfo pInfo in pFriendInfos_)
		{
			if(pInfo.sMemberNo_ == sMemberNo)
			{
				return true;
			}
		}

		if(PlayerManager.shared.sMemberNo_ == sMemberNo)
		{
			return true;
		}
		
		return false;
	}

	public void showCountBtn()
	{
		bShowCountBtn_ = true;
	}

	public void hideCountBtn()
	{
		bShowCountBtn_ = false;
	}

	void drawCountBtn()
	{
		// Remaining count = 5 - iCheckCount_, floored at 0.
		int iCurrCount = 5 - PlayerManager.shared.iCheckCount_;
		if(iCurrCount < 0)					iCurrCount = 0;

		GUIManager.DrawBarDown(pPopBG_.rect, pPopBG_.guiStyle, pPopGauge_.rect, pPopGauge_.guiStyle, PlayerManager.shared.fPopBar_);
		GUI.Label(pPopBG_.rect, PlayerManager.shared.iPopLevel_.ToString(), pPopText_.guiStyle);

		// The cell is picked by shifting the whole sheet left inside a group clipped to one cell.
		// A count of 3 gives column 3 and row 0, so the sheet is shifted 3 × 96 = 288 left.
		int iCurrPos = iCurrCount % 6;
		int iCurrLine = iCurrCount / 6;

		GUI.BeginGroup(cCountRect_);
		GUI.DrawTexture(GUIManager.GetRectAResize(-vTexSize_.x * iCurrPos, -vTexSize_.y * iCurrLine, vCountSize_.x, vCountSize_.y, Anchor.eUL), pCountTex_);
		GUI.EndGroup();
	}

    /// <summary>
    /// The OK button is handled before the full-screen button in the same pass, so a click on OK is
    /// taken by OK, and clicks anywhere else fall to the full-screen button and go no further.
    /// </summary>
    void windowVisitBonus(int iWindowID)
    {
        GUI.BeginGroup(rVisitBonusBG_);
        GUI.Box(texVisitBonusBG_.rect, string.Empty, texVisitBonusBG_.guiStyle);
		GUI.Label(rVisitBonusPExp_, iRewardPExp_.ToString(), gslMC40_.guiStyle);
		GUI.Label(rVisitBonusCoin_, iRewardCoin_.ToString(), gslMC40_.guiStyle);
        
        if(GUI.Button(gsbVisitBonusOK_.rect, string.Empty, gsbVisitBonusOK_.guiStyle))
        {
            hideWindowVisitBonus();
        }
        GUI.EndGroup();
        GUI.Button(rFullScreen_, string.Empty, gslMC40_.guiStyle);
    }

    /// <summary>
    /// Styles are loaded here and released in hideWindowVisitBonus; the flag is set last because
    /// OnGUI uses gslMC40_ as soon as it is true.
    /// </summary>
    public void showWindowVisitBonus()
    {
        texVisitBonusBG_ = GUIManager.shared.getUIStyle("vbonus_texVisitBonusBG_");
        gsbVisitBonusOK_ = GUIManager.shared.getUIStyle("vbonus_gsbVisitBonusOK_");
        gslMC40_ = GUIManager.shared.getUIStyle("vbonus_gslMC40_");

        texVisitBonusBG_.load();
        gsbVisitBonusOK_.load();
        gslMC40_.load();

        bShowWindowVisitBonus_ = true;
    }

    void hideWindowVisitBonus()
    {
        texVisitBonusBG_.release();
        gsbVisitBonusOK_.release();
        gslMC40_.release();

        bShowWindowVisitBonus_ = false;
		
		// The reward is granted only when the window is closed with OK.
		PlayerManager.shared.updatePlayerInfos(iRewardCoin_, 0, 0, 0, iRewardPExp_, false);
    }

	/// <summary>
	/// Reply handler for the photo download, matched by sFriendMemberNo_. It updates the history
	/// list that matches the current history state, then the friend list. If the friend is not in
	/// the list, the photo is cached in pDicRandomFriendTex_ instead and, for the visited friend,
	/// put on the name tab.
	/// </summary>
	public void setFriendPhoto(Texture2D pTexture)
	{
		if(HistoryManager.shared.iState_ == HistoryState.eFriendActivity)
		{
			foreach (FriendInfo pFriend in HistoryManager.shared.pFriendActivities_)
			{
				if(pFriend.sMemberNo_ == sFriendMemberNo_)
				{
					pFriend.pPhoto_ = pTexture;
					pFriend.bGotPhoto_ = true;
					break;
				}
			}
		}
		else if(HistoryManager.shared.iState_ == HistoryState.eFriendRequest)
		{
			foreach (FriendInfo pFriend in HistoryManager.shared.pFriendRequests_)
			{
				if(pFriend.sMemberNo_ == sFriendMemberNo_)
				{
					pFriend.pPhoto_ = pTexture;
					pFriend.bGotPhoto_ = true;
					break;
				}
			}
		}
		else if(HistoryManager.shared.iState_ == HistoryState.eBreedRequest)
		{
			foreach (FriendInfo pFriend in HistoryManager.shared.pBreedRequests_)
			{
				if(pFriend.sMemberNo_ == sFriendMemberNo_)
				{
					pFriend.pPhoto_ = pTexture;
					pFriend.bGotPhoto_ = true;
					break;
				}
			}
		}

        bool bFind = false;
		foreach (FriendInfo pFriend in pFriendInfos_)
		{
			if(pFriend.sMemberNo_ == sFriendMemberNo_)
			{
				pFriend.pPhoto_ = pTexture;
                pFriend.bGotPhoto_ = true;
                bFind = true;
                break;
			}
		}

        if(!bFind)
        {
            if(pDicRandomFriendTex_.ContainsKey(sFriendMemberNo_))
            {
                pDicRandomFriendTex_[sFriendMemberNo_] = pTexture;
            }
            else
            {
                pDicRandomFriendTex_.Add(sFriendMemberNo_, pTexture);
            }

            if(sFriendMemberNo_ == PlayerManager.shared.sFriendMemberNo_)
            {
                pFriendPhoto_.pStyle_.normal.background	= pTexture;
            }
        }
	}

	public Texture2D getDefaultFriendPhoto()
	{
		return pTempFriendPhoto_;
	}

	/// <summary>
	/// Hashes "1" to "6" select the built-in images and return true; any other hash returns
	/// pTempFriendPhoto_ and false.
	/// </summary>
	public bool getFriendPhoto(string sImageHash, string sMemberNo, out Texture2D pPhoto)
	{
		if(sImageHash == "1")
		{
			pPhoto = ImageCropManager.shared.pImage01_.guiStyle.normal.background;
			return true;
		}
		else if(sImageHash == "2")
		{
			pPhoto = ImageCropManager.shared.pImage02_.guiStyle.normal.background;
			return true;
		}
		else if(sImageHash == "3")
		{
			pPhoto = ImageCropManager.shared.pImage03_.guiStyle.normal.background;
			return true;
		}
		else if(sImageHash == "4")
		{
			pPhoto = ImageCropManager.shared.pImage04_.guiStyle.normal.background;
			return true;
		}
		else if(sImageHash == "5")
		{
			pPhoto = ImageCropManager.shared.pImage05_.guiStyle.normal.background;
			return true;
		}
		else if(sImageHash == "6")
		{
			pPhoto = ImageCropManager.shared.pImage06_.guiStyle.normal.background;
			return true;
		}
		else
		{
			pPhoto = pTempFriendPhoto_;
			return false;
		}
	}

	/// <summary>
	/// Overload that downloads an icon by hash; the reply goes to setFriendPhoto along with the
	/// member number.
	/// </summary>
	public void getFriendPhoto(string sMemberNo, string sImageHash)
	{
		string path = "GetIconImage.aspx";

		WWWForm	form = new WWWForm();

		form.AddField("j9key", PlayerManager.shared.sJ9Key_);
		form.AddField("imagehash", sImageHash);

		string logQueryText = "?j9key=" + PlayerManager.shared.sJ9Key_ + "&imagehash=" + sImageHash;

		LoginManager.iSequence_++;
		RequestManager.shared.addRequest(path, form, gameObject, sMemberNo, "setFriendPhoto", logQueryText, true);
	}
	
	/// <summary>
	/// Falls back to the default image when the reply has no texture; Dictionary.Add throws if this
	/// member already has a stored photo.
	/// </summary>
	public void gotFriendPhoto(ArrayList pData)
	{
		string sMemberNo = (string)pData[0];
		Texture2D pTex;

		if(pData.Count > 1)
		{
			pTex = (Texture2D)pData[1];
		}
		else
		{
			pTex = pDefaultFriendImg_;
		}

		pPhotoRequests_.Remove(sMemberNo);
		pPhotoDic_.Add(sMemberNo, pTex);
	}

    public void requestFBFriends()
    {
        PluginManager.shared.facebookFriends();
    }

    /// <summary>
    /// Expects a JSON object whose data array holds entries with id, name and picture.data.url. The
    /// previous set is cleared first, and when ids repeat the first entry is kept.
    /// </summary>
    public void gotFriendList(string sRet)
    {
        clearFBFriends();

        print(sRet);

        Hashtable htRoot = (Hashtable)Procurios.Public.JSON.JsonDecode(sRet);

        ArrayList alData = (ArrayList)htRoot["data"];
        foreach (Hashtable htPerson in alData)
        {
            string sID = htPerson["id"].ToString();
            string sName = htPerson["name"].ToString();

            Hashtable htPicture = (Hashtable)htPerson["picture"];
            Hashtable htData = (Hashtable)htPicture["data"];

            string sPhotoURL = htData["url"].ToString();

            FBFriend pNeww  = new FBFriend(sID, sName, sPhotoURL);

            if(!pFBFriends_.ContainsKey(pNeww.sID_))
            {
                pFBFriends_.Add(pNeww.sID_, pNeww);
            }
        }
    }

    /// <summary>
    /// Releases each friend before the dictionary is cleared; pending photo requests are dropped as
    /// well.
    /// </summary>
    void clearFBFriends()
    {
        foreach(FBFriend pFriend in pFBFriends_.Values)
        {
            pFriend.release();
        }
        pFBFriends_.Clear();
        pFBPhotoRequests_.Clear();
    }

    public void addFBPhotoRequest(FBFriend pFriend)
    {
        pFBPhotoRequests_.Add(pFriend);
    }

    void updateFBPhoto()
    {
        // Walks backwards so that RemoveAt does not skip the next element; an update that returns
        // false removes that request.
        for(int i = pFBPhotoRequests_.Count-1; i >= 0; i--)
        {
            if(!pFBPhotoRequests_[i].update())
            {
                pFBPhotoRequests_.RemoveAt(i);
            }
        }
    }
}
