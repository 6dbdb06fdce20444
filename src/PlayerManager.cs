/*
 * Keeps the player's session numbers (level, experience, reputation, coins, cash, hearts, owned
 * food, quest and stat strings) in one scene singleton, draws the HUD and many IMGUI popups, and
 * sends changes to server pages through RequestManager. Awake reads stored strings, Start parses
 * the level tables and registers purchase callbacks, and loadPlayerInfo fills the numbers from
 * DataManager's document. Value changes call updatePlayerInfo, which arms a 3 second timer that
 * Update turns into one upload; food changes are batched on a 2 second timer. Each popup has a
 * show method that loads its UIStyles and sets a flag OnGUI tests, and a hide method that reverses
 * both.
 */
using System;
using System.Collections;
using System.Xml;
using Procurios.Public;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. Calls such as shared.getCoin elsewhere reach the instance that ran Awake last,
	/// so only one PlayerManager should be awake per scene.
	/// </summary>
	public static PlayerManager shared;
	/// <summary>
	/// Set to GooglePlay in Start; loadPlayerInfo and reloadPlayerInfo test it before re-querying a
	/// purchase whose product ID is still stored in PlayerPrefs.
	/// </summary>
	public static AndroidPublish pAndroidPublish_;
	
	/// <summary>
	/// Becomes true at the end of loadPlayerInfo and false again in goToHome while the player's own
	/// data is reloaded from the server.
	/// </summary>
	public bool         bIsLoadingCompleted_ = false;
	public FoodInfo     pCurrFood_;
	/// <summary>
	/// Owned food stacks. getFoodInfo and addFood find an entry by the base kind of its FoodData,
	/// not by its own ID, so kinds that share a base count as one stack.
	/// </summary>
	public ArrayList    pFoodInfos_ = new ArrayList();
	public string       sPlayerNickname_ = "player";
	public string       sDefaultTank_;
	public string       sFriendNickname_ = "none";
	public string       sFriendMemberNo_ = "none";
	public string 		sIconImageHash_ = string.Empty;
	public int          iCoin_;
    public int          iCash_;
    public int          iHeart_;
    public int          iExp_;
    public int          iPopExp_;
    public int          iLevel_ = 1;
    public int          iPopLevel_ = 1;
	/// <summary>
	/// Cumulative experience thresholds filled by parseExps: entry i is the total experience at
	/// which level i+1 starts. Level code reads indexes iLevel_ - 1 and iLevel_, so levels 1 to 99
	/// fit the 100 slots.
	/// </summary>
	public static int[] pExpTable_ = new int[100];
	/// <summary>
	/// Heart cap per level, read at index iLevel_ - 1. getHeart and getSetItem stop non-ring gains
	/// at this value, and checkLevelUp refills hearts to it.
	/// </summary>
	public static int[] pHeartTable_ = new int[100];
	/// <summary>
	/// Reputation thresholds, read the same way as pExpTable_ but with iPopLevel_ and iPopExp_.
	/// </summary>
	public static int[] pPopExpTable_ = new int[100];
	public string       sCurrFood_ = "none";
	public string       sJ9Key_ = string.Empty;
	public string       sMemberNo_ = string.Empty;
	/// <summary>
	/// Comma-separated stat values. getStatString refreshes it from StatManager, and
	/// sendRequestUpdatePlayerInfo splits it by index before uploading.
	/// </summary>
	public string       sStat_ = "0,0,0,0,0,0,0,0";
	public string		sQuest_ = "0000000000000";
	public string		sReward_ = "0000000000000";
	/// <summary>
	/// Starts true with a 3 second timer, so Update calls hideLoading 3 seconds after the scene
	/// starts even if setHideLoading is never called; hideLoading does nothing when the loading
	/// window is not shown.
	/// </summary>
	bool 				bWillHideLoading_ = true;
	float 				fHideLoadingTimer_ = 3.0f;
	
	/// <summary>
	/// Queue of NotificationInfo. notificationWindow shows only element 0, and the shared popup
	/// styles stay loaded for as long as the queue is not empty.
	/// </summary>
	ArrayList			pNotifications_ = new ArrayList();
	
    public UIStyle      pCoinBGStyle_;
    public UIStyle      pCoinStyle_;
    public UIStyle      pCashStyle_;
    public UIStyle      pHeartBG_;
    public UIStyle      pHeartGauge_;
    public UIStyle      pHeartTextStyle_;
    public UIStyle      pPlayerInfoStyle_;
    public UIStyle      pTankInfoStyle_;
    public UIStyle      pTankNameStyle_;
    public UIStyle      pFishCountStyle_;
    public UIStyle      pFishMaxCountStyle_;
    public UIStyle      pLevelStyle_;
    public UIStyle      pExpGauge_;
    public UIStyle      pExpTextStyle_;
    public UIStyle      pBonusBG_;
    public UIStyle      pBonusGauge_;
    public UIStyle      pBonusText_;
    public UIStyle      pCurrBonusTextStyle_;
    
    public bool 		bShowCoin_ = false;
    public bool  		bShowHeart_ = false;
    public bool  		bShowPlayerInfo_ = false;
    public bool  		bShowCheat_ = false;
    public bool  		bShowTankInfo_ = false;
    
    public bool  		bBuyFishWindow_ = false;
    public bool			bBuyDecoWindow_ = false;
    public bool			bShowInventoryFishDetail_ = false;
    
    public UIStyle		pBackground_;
    public UIStyle 		pBuyFishWindowStyle_;
    public UIStyle 		pBuyFishNameStyle_;
    public UIStyle		pBuyFishInfoTextStyle_;
    public UIStyle		pNanum20WhiteMC_;
    public UIStyle		pNanum20WhiteML_;
	
	public UIStyle		pOKButtonStyle_;
    public UIStyle		pCancelButtonStyle_;
    public UIStyle		gsbBuy_;
    public UIStyle		gsbCancel_;
    public UIStyle		gsbEyeSelLeft_;
    public UIStyle		gsbEyeSelRight_;
	
    /// <summary>
    /// Shared by the buy window, the inventory detail window, the sell popup and the move-tank
    /// popup. showFishDetail fills it with a new FishInfo and showInventoryFishDetail with an owned
    /// one, so renaming in the inventory window edits the owned fish itself.
    /// </summary>
    public FishInfo 	pFishInfoForBuying_;
    public FishData 	pFishDataForBuying_;
    public DecoData 	pDecoDataForBuying_;
    
    /// <summary>
    /// Preview fish that pFishCam_ renders into rtexFish_. duplicateFishObject and
    /// duplicateInventoryFishObject destroy any earlier one first, and destroyAllData destroys it
    /// when a fish window closes.
    /// </summary>
    public GameObject	pFishObjForBuying_;
    
    public RenderTexture rtexFish_ = null;
    public Camera 		pFishCam_;
    
    public UIStyle		pTextBG_;
    public UIStyle 		pCoin_;
    public UIStyle 		pCash_;
    
    public UIStyle		pBonusText2_;
    public UIStyle		pBonusCoin_;
    public UIStyle		pBonusCount_;
    
    public UIStyle 		pRenameTex_;
    
    public Rect 		cAlarmRect_;
    public UIStyle		pAlarmLOn_;
    public UIStyle		pAlarmLOff_;
    
    public UIStyle		pLoadingBG_;
    public UIStyle		pLoadingGauge_;
    public UIStyle		pLoadingText_;
    
    /// <summary>
    /// Guards showLoading and hideLoading so the loading styles are loaded and released once per
    /// show.
    /// </summary>
    bool				bShowLoading_ = false;
    /// <summary>
    /// Bonus combo state driven by touchMisc and Update: this counts touches, fBonusTimer_ measures
    /// time since the last touch, fBonusMulti_ is the current multiplier, iBonusLoop_ counts
    /// completed 80-touch rounds, iBonusCoins_ is the running payout, and iTotalBonusCoinToShow_
    /// with fTotalBonusTimer_ keep the paid total on screen.
    /// </summary>
    int 				iCurrBonusCount_ = 0;
    float				fBonusTimer_ = 0f;
    float				fBonusMulti_ = 0f;
    float				fTotalBonusTimer_ = 0f;
    int					iBonusCoins_ = 0;
    int					iBonusLoop_ = 0;
    int					iTotalBonusCoinToShow_ = 0;
    bool				bShowCheatBtns_ = false;
    /// <summary>
    /// Index into FishManager.GetDefaultEyeDatas() for the buy window; showFishDetail resets it to
    /// 0 and prevEye and nextEye wrap it at both ends.
    /// </summary>
    int					iEyeIdx_ = 0;

    /// <summary>
    /// True while another player's tank is shown. It decides whether gotFriendInfo and
    /// gotRandomFriendInfo back up the player's own tanks first, and OnGUI hides the heart and ring
    /// shop buttons while it is set.
    /// </summary>
    public bool 		bVisitFriend_ = false;
    public bool 		bIsFriend_ = false;
    public bool 		bVisitUFO_ = false;
    
    public FriendInfo 	pCurrFriend_;
    
    /// <summary>
    /// Number of visitor entries in the visited tank whose nick equals sPlayerNickname_, counted
    /// when the tank is loaded and then raised by checkFriendObj.
    /// </summary>
    public int 			iCheckCount_ = 0;
    
    /// <summary>
    /// Debounce for the player upload: updatePlayerInfo sets it with a 3 second timer, and Update
    /// or goToHome sends the request and clears it.
    /// </summary>
    bool				bNeedToUpdate_ = false;
    float 				fUpdateTimer_ = 0f;
    
    /// <summary>
    /// Read only in OnApplicationQuit; while it is false, quitting sends a last player update.
    /// </summary>
    bool 				bReset_ = false;
    
    public Texture2D 	pWhiteTex_ = null;
    
    public bool 		bLogoutQuit_ = false;
    public bool 		bPlayerChangedQuit_ = false;
    public bool 		bLoggedInOnOtherDevice_ = false;
    
    /// <summary>
    /// Drives the store purchase confirmation drawn by showItemBuyPopup;
    /// showTstoreBuyItemDetailPopup and hideTstoreBuyItemDetailPopup set and clear it together with
    /// the styles.
    /// </summary>
    bool 				TstoreItemBuyPopup_ = false;
    public UIStyle		pBuySBtnStyle_;
    public UIStyle		pCancelBtnStyle_;
    public UIStyle 		pTextWhite20MC_;
	
	public bool bVisitingFriend_ = false;

	/// <summary>
	/// One-shot switch read by updatePlayerInfos: when set, that call fills hearts to the level cap
	/// instead of adding its heart delta, then clears the switch.
	/// </summary>
	public bool bHeartForFull_ = false;
	public UIStyle pHeartPlus_;
    public UIStyle pRingPlus_;

	// Web GiftBox
	public System.Collections.Hashtable pJson_;
    /// <summary>
    /// Root of the batched food update. The first updateFoodWithJson after a send creates it with
    /// pSubJsonArr_ under "updateFood", and sendUpdateFood clears it.
    /// </summary>
    public System.Collections.Hashtable pFoodJson_;
    public ArrayList pSubJsonArr_;
    
	/// <summary>
	/// Static flag read by Update: while true it adds frame time to fTstoreCheckTime_ and, once
	/// that passes 5 seconds, calls sendRequestTstore and clears itself.
	/// </summary>
	public static bool			bTstoreItemChecked_ = false;
    /// <summary>
    /// Food catalog built by LoadFoodData. GetFoodData and GetFoodDataImage return element 0 when
    /// nothing matches, so the list must hold at least one entry before they run.
    /// </summary>
    public static ArrayList 	pFoodDatas_ = null;
	/// <summary>
	/// Gift catalog built by LoadGiftData and searched linearly by the getGiftItem helpers.
	/// </summary>
	public static ArrayList		pGiftDatas_ = null;
    
    public bool 			bNeedToUpdateFood_ = false;
    public float 			fUpdateTimerFood_ = 0f;
    
    public bool 			bGiftPopupOpen_ = false;
    
    public UIStyle			pGiftTitleBG_;
    public UIStyle			pGiftTitleText_;
    public UIStyle			pGiftPostBtn_;
    public UIStyle			pGiftGetBtn_;
    public UIStyle			pGiftMessageBG_;	
    public UIStyle			pGiftSuccessTitleBG_;
    public UIStyle			pBtnInventory_;
    public UIStyle			pBtnOK_;
    public UIStyle			pGiftTitleThankText_;
    public UIStyle			pGiftHintBG_;
    public UIStyle			pNimoImage_;
	
    public UIStyle			pNanum16_;
    public SetData			pSetDataForBuying_;
    public CashData 		pCashDataForBuying_;
    public FoodData			pFoodDataForBuying_;
    public GiftState		eGiftState_;
    public string 			sGiftMessage_ = string.Empty;
	public string 			sGiftMessageHint_ = string.Empty;

    public bool 			bGetGiftComplete_ = false;
    
    public UIStyle			pGiftGetTitleText_;
    public UIStyle			pGiftRemovePostText_;
    
    #region Remove Post Properities
	
    public int 				iDeleteGiftInstanceID_;
    
    #endregion
    
    #region Thank Properities
    public bool				bThanksMessage_ = false;
    public bool				bGiftthankCompletePopup_ = false;
    public UIStyle			pGiftThankTitleText_;
    public UIStyle			pDescStyle_;
    public UIStyle			pGiftFailTitleText_;
    public UIStyle			pDeleteBtn_;
    
    public bool				bGiftResult_ = false;
    public bool				bRemovePost_ = false;
	
    public int				iGiftBuyPrice_ = 0;
    #endregion
    
	public UIStyle pNanum32WhiteMC_;
	
	float fTstoreCheckTime_ = 0;
	public bool bShowNetworkErrorPopup_ = false;
	
	/// <summary>
	/// Cached HUD values computed in Update and only drawn in OnGUI, so the table lookups for the
	/// heart and experience bars happen once per frame.
	/// </summary>
	float 					fHeartBar_;
	string 					sHeart_;
	public float 			fPopBar_;
	public string 			sPopBar_;
	float 					fExpBar_;
	string 					sExpBar_;
	
	public GUIStyle 		pEmpty_;
	Texture2D 				pEyeTex_;
	Rect 					cMainRect_;
	Rect 					cGrowthBGRect_;
	Rect 					cGrowthGaugeRect_;
	
	public UIStyle			pIcoGrow_;
	public UIStyle			pBarGaugeStyle_;
	public UIStyle			pBarBGStyle_;
	public UIStyle			pNanum16WhiteMC_;
	public UIStyle			pMoveTankBtn_;
	public UIStyle			pSellBtn_;
	public UIStyle			pCloseBtn_;
	public UIStyle			pSubWindowStyle_;
	public UIStyle			pSellPopupTitle_;
	bool 					bSellWindow_ = false;
	public bool 			bPopMoveToMainTank_ = false;
	public UIStyle			pTankSelectedImage_;
	public UIStyle			pGridImg_;
	public UIStyle			pNetworkErrorWindowStyle_;
	public UIStyle			pNetworkErrorFontStyle_;
	/// <summary>
	/// Tank picked in the move-tank popup. It starts as the current tank and is cleared whenever
	/// that popup closes.
	/// </summary>
	TankInfo 				pMoveToMainTankInfo_;
	
	/* Move To Main Tank */
	public UIStyle			pPopup_;
	public UIStyle			pTankSizeLarge_;
	public UIStyle			pTankSizeMedium_;
	public UIStyle			pTankSizeSmall_;
	public UIStyle			pNanum16WhiteML_;
	public UIStyle			pPopClose_;
	public UIStyle			pNanum20WhiteLC_;
	bool 					bSelectedTankIsFull_ = false;
	/// <summary>
	/// Snapshot of TankManager.getMainTanks() taken when the move-tank popup opens;
	/// MoveToMainTankPopup lays out one card per entry, 286 units apart.
	/// </summary>
	ArrayList 				pTanks_;
	TankInfo 				pCurrTank_;
	public UIStyle			pSelectedLabel_;
	public UIStyle			pCurrTankLabel_;
	public int 				iTankCount;
	
	public float 			fTempPos_;
	public bool 			bIsAccelOn_;
	public Request 			pRequest;
	
	public string 			sChangeNickName_ = string.Empty;
	public string 			sArgument_ = string.Empty;
	public string 			sMarketPath_ = string.Empty;
	/// <summary>
	/// Lets loadPlayerInfo query a stored purchase once per session; it is cleared only when a
	/// stored PurchaseItemID was found, so an empty ID leaves the next load to try again.
	/// </summary>
	public bool 			bCheckFirstBilling_ = true;
	
	/// <summary>
	/// Scroll velocity shared by the move-tank popup and the level-up window; Update advances only
	/// one of them per frame.
	/// </summary>
	Vector2 				vPlayerScrollAccel_ = Vector2.zero;
	bool 					bTakeInput_ = true;
	public Vector2 			vScrollPos_ = Vector2.zero;
	/// <summary>
	/// Computed when the component is constructed, so it covers the screen size at that moment;
	/// windowLevelUp draws its full-screen button over it.
	/// </summary>
	Rect 					rFullScreen_ = new Rect(0f, 0f, Screen.width, Screen.height);
	
    #region Unity Methods
    /// <summary>
    /// Runs before Start. It sets the singleton, reads the stored nickname, key and member number,
    /// then loads DataManager's player document so sStat_, sQuest_ and sReward_ start from its
    /// PlayerInfo attributes.
    /// </summary>
    void Awake()
    {
        shared = this;
        
        sPlayerNickname_ = LoadingManager.GetPlayerPrefString("PlayerNickname");
        
        sJ9Key_ = LoadingManager.GetPlayerPrefString("J9Key");
        sMemberNo_ = LoadingManager.GetPlayerPrefString("MemberNo");
        
        DataManager.LoadPlayerInfo();
        
        // Any of the three attributes missing makes .Value throw here, since the indexer returns
        // null for an absent attribute.
        XmlNode z_xPlayerInfoNode = DataManager.pDoc_["J9Aqua"]["PlayerInfo"];
        sStat_ = z_xPlayerInfoNode.Attributes["stats"].Value;
        sQuest_ = z_xPlayerInfoNode.Attributes["quest"].Value;
        sReward_ = z_xPlayerInfoNode.Attributes["reward"].Value;
    }
    
    /// <summary>
    /// parseExps runs first because every level calculation reads the tables it fills. pSubJsonArr_
    /// is created here and updateFoodWithJson appends to it, so food changes must not happen before
    /// Start.
    /// </summary>
    void Start()
    {
		pAndroidPublish_ = AndroidPublish.GooglePlay;
		parseExps();
        initGUIs();
		
		// Local notifications are set up before the purchase events are bound.
		Plugin.InitLocalNoti();
		
		registerIAPEvents();

		pSubJsonArr_ = new ArrayList();
    }

    /// <summary>
    /// Only looks up UIStyle objects by name; nothing is loaded, since each show method calls load
    /// on the styles it draws. It also runs the lookups for the level-up window and the inventory
    /// fish window, and sets the touch area used to rotate the preview fish.
    /// </summary>
    public void initGUIs()
    {
        pCoinBGStyle_ = GUIManager.shared.getUIStyle("s_coin_bg");
        pCoinStyle_ = GUIManager.shared.getUIStyle("s_coin_text");
        pCashStyle_ = GUIManager.shared.getUIStyle("s_cash_text");
        
        pHeartBG_ = GUIManager.shared.getUIStyle("s_heart_bg");
        pHeartGauge_ = GUIManager.shared.getUIStyle("s_heart_guage_full");
        pHeartTextStyle_ = GUIManager.shared.getUIStyle("s_heart_text");
        
        pPlayerInfoStyle_ = GUIManager.shared.getUIStyle("s_playerinfo");
        
        pTankInfoStyle_ = GUIManager.shared.getUIStyle("s_tankinfo");
        pTankNameStyle_ = GUIManager.shared.getUIStyle("s_tankname");
        pFishCountStyle_ = GUIManager.shared.getUIStyle("s_fishcount");
        pFishMaxCountStyle_ = GUIManager.shared.getUIStyle("s_fishmaxcount");
        
        pLevelStyle_ = GUIManager.shared.getUIStyle("s_level");
        pExpGauge_ = GUIManager.shared.getUIStyle("s_pin_g_full");
        pExpTextStyle_ = GUIManager.shared.getUIStyle("s_exptext");
        pBonusBG_ = GUIManager.shared.getUIStyle("s_bonus_g_bg");
        pBonusGauge_ = GUIManager.shared.getUIStyle("s_bonus_g");
        pBonusText_ = GUIManager.shared.getUIStyle("s_bonus_tit");
        pCurrBonusTextStyle_ = GUIManager.shared.getUIStyle("s_bonustext");
        pBackground_ = GUIManager.shared.getUIStyle("s_background");
        pBuyFishWindowStyle_ = GUIManager.shared.getUIStyle("s_info_bg_2");
        pBuyFishNameStyle_ = GUIManager.shared.getUIStyle("s_fishname");
        pNanum20WhiteML_ = GUIManager.shared.getUIStyle("s_nanum20WhiteML");
        pBuyFishInfoTextStyle_ = GUIManager.shared.getUIStyle("s_nanum20WhiteML");
        pTextBG_ = GUIManager.shared.getUIStyle("s_txt_bg");
        pCoin_ = GUIManager.shared.getUIStyle("s_coin");
        pCash_ = GUIManager.shared.getUIStyle("s_ring");
        pRenameTex_ = GUIManager.shared.getUIStyle("s_name_btn");
        gsbBuy_ = GUIManager.shared.getUIStyle("s_btn_buy");
        gsbCancel_ = GUIManager.shared.getUIStyle("s_btn_cancel");
        gsbEyeSelLeft_ = GUIManager.shared.getUIStyle("s_btn_left");
        gsbEyeSelRight_ = GUIManager.shared.getUIStyle("s_btn_right");
        
        pBonusText2_ = GUIManager.shared.getUIStyle("s_bonus_text2");
        pBonusCoin_ = GUIManager.shared.getUIStyle("s_bonus_coin");
        pBonusCount_ = GUIManager.shared.getUIStyle("s_bonus_count");
        pAlarmLOn_ = GUIManager.shared.getUIStyle("s_alarmS_on");
        pAlarmLOff_ = GUIManager.shared.getUIStyle("s_alarmS_off");
        cAlarmRect_ = GUIManager.GetRectAResize(591f, 126f, 194, 54, Anchor.eUL);
        
        pLoadingBG_ = GUIManager.shared.getUIStyle("s_loading_bg");
        pLoadingGauge_ = GUIManager.shared.getUIStyle("s_loading_gauge");
        pLoadingText_ = GUIManager.shared.getUIStyle("s_loading_text");
        
        pBuySBtnStyle_ = GUIManager.shared.getUIStyle("s_btn_buy");
        pCancelBtnStyle_ = GUIManager.shared.getUIStyle("s_btn_cancel");
        pTextWhite20MC_ = GUIManager.shared.getUIStyle("s_nanum20WhiteMC");
		
		pHeartPlus_ = GUIManager.shared.getUIStyle("s_btn_heart_plus");
		pRingPlus_ = GUIManager.shared.getUIStyle("s_btn_ring_plus");
		
        pGiftTitleBG_ = GUIManager.shared.getUIStyle("s_gift_title_bg");
        pGiftTitleText_ = GUIManager.shared.getUIStyle("s_gift_title_text");
        pGiftPostBtn_ = GUIManager.shared.getUIStyle("s_gift_post_btn");
        pGiftGetBtn_ = GUIManager.shared.getUIStyle("s_gift_get_btn");
        pGiftMessageBG_ = GUIManager.shared.getUIStyle("s_gift_message_bg");
		// The gift message box and its hint wrap long text over several lines instead of running
		// past the box.
		pGiftMessageBG_.guiStyle.wordWrap = true;
        
        pGiftHintBG_ = GUIManager.shared.getUIStyle("s_gift_hint_bg");
        pGiftHintBG_.guiStyle.wordWrap = true;
		
		pNanum16_ = GUIManager.shared.getUIStyle("s_nanum16Gift");
        pGiftGetTitleText_ = GUIManager.shared.getUIStyle("s_gift_get_title_text");
		
        pGiftRemovePostText_ = GUIManager.shared.getUIStyle("s_gift_remove_post_text");
        pGiftSuccessTitleBG_ = GUIManager.shared.getUIStyle("s_fishname");
        
        pBtnInventory_ = GUIManager.shared.getUIStyle("s_btn_inventory");
        pBtnOK_ = GUIManager.shared.getUIStyle("s_btn_ok");
        pGiftTitleThankText_ = GUIManager.shared.getUIStyle("s_gift_title_thank_text");
        pGiftThankTitleText_ = GUIManager.shared.getUIStyle("s_gift_thank_complete_title_text");
        pDescStyle_ = GUIManager.shared.getUIStyle("s_nanum20WhiteMC");
        pGiftFailTitleText_ = GUIManager.shared.getUIStyle("s_gift_fail_title_text");
        pDeleteBtn_ = GUIManager.shared.getUIStyle("s_btn_delete");
        pNimoImage_ = GUIManager.shared.getUIStyle("s_gift_nimo");
			
		pNanum32WhiteMC_ = GUIManager.shared.getUIStyle("s_nanum32WhiteMC");

        initLevelUpWindowGUI();
        initInventoryFishUI();

        // Area in which horizontal drags rotate the buy window's preview fish in Update.
        cMainRect_ = GUIManager.GetRectAResize(175f, 200f, 300f, 120f, Anchor.eUL);
    }

    public void loadGUIs()
    {}
    
    public void releaseGUIs()
    {}
    
    /// <summary>
    /// Reads the two level tables from XML strings stored under expData and reputationData. Each
    /// child of the root fills the next slot in document order, so the XML must list levels from 1
    /// upward and hold at most 100 entries, or the index runs past the 100-slot arrays; int.Parse
    /// throws on a missing or non-numeric attribute.
    /// </summary>
    public void parseExps()
    {
        string sExpData = LoadingManager.GetPlayerPrefString("expData");
		XmlDocument z_doc = new XmlDocument();
		z_doc.LoadXml(sExpData);
		
        XmlNode z_xExpInfoNode = z_doc["exps"];
        int i = 0;
		
        // Example: children with xp 0, 100 and 250 give pExpTable_ = {0, 100, 250, ...}, so a
        // player with 180 experience is at level 2.
        foreach (XmlNode z_xExpNode in z_xExpInfoNode)
        {
            pExpTable_[i] = int.Parse(z_xExpNode.Attributes["xp"].Value);
            pHeartTable_[i] = int.Parse(z_xExpNode.Attributes["heart"].Value);
            i++;
        }
 
        
        string sPopExpData = LoadingManager.GetPlayerPrefString("reputationData");
 		XmlDocument z_doc2 = new XmlDocument();
		z_doc2.LoadXml(sPopExpData);
		
        XmlNode z_xPopExpInfoNode = z_doc2["reputation"];
        i = 0;
        foreach (XmlNode z_xExpNode in z_xPopExpInfoNode)
        {
            pPopExpTable_[i] = int.Parse(z_xExpNode.Attributes["rep"].Value);
            i++;
        }
    }
    #endregion
    
    #region Player Info
    /// <summary>
    /// Copies the saved player numbers into the fields, shows the HUD, then recomputes both levels
    /// from experience, so a stored level that disagrees with the tables is replaced by the table's
    /// answer.
    /// </summary>
    public void loadPlayerInfo()
    {
        XmlNode z_xPlayerInfoNode = DataManager.pDoc_["J9Aqua"]["PlayerInfo"];
        
        iLevel_ = int.Parse(z_xPlayerInfoNode.Attributes["level"].Value);
        iExp_ = int.Parse(z_xPlayerInfoNode.Attributes["exp"].Value);
        iCoin_ = int.Parse(z_xPlayerInfoNode.Attributes["coin"].Value);
        iCash_ = int.Parse(z_xPlayerInfoNode.Attributes["cash"].Value);
        iHeart_ = int.Parse(z_xPlayerInfoNode.Attributes["heart"].Value);
        // Reputation level is kept at 1 or above because every reputation lookup reads
        // pPopExpTable_[iPopLevel_ - 1].
        iPopLevel_ = Mathf.Max(int.Parse(z_xPlayerInfoNode.Attributes["poplevel"].Value), 1);
        iPopExp_ = int.Parse(z_xPlayerInfoNode.Attributes["popexp"].Value);
        sDefaultTank_ = z_xPlayerInfoNode.Attributes["defaulttank"].Value;
        // The player's default tank becomes the tank TankManager shows.
        TankManager.shared.sCurrTank_ = sDefaultTank_;
        sCurrFood_ = z_xPlayerInfoNode.Attributes["defaultfood"].Value;
        
        // fishtreasure is optional; an absent or empty attribute leaves FishManager's treasure
        // state unchanged.
        if (z_xPlayerInfoNode.Attributes["fishtreasure"] != null && !GUIManager.IsNullString(z_xPlayerInfoNode.Attributes["fishtreasure"].Value))
        {
            FishManager.UpdateGotTreasure(z_xPlayerInfoNode.Attributes["fishtreasure"].Value);
        }
        
        showCoin(true);
        showHeart(true);
        showPlayerInfo(true);
        showTankInfo(true);
        bShowCheat_ = true;
        
        // adjustLevel and adjustPopLevel play no sound and open no window, unlike checkLevelUp, so
        // loading saved data does not raise a level-up popup.
        adjustLevel();
        adjustPopLevel();
        
        bIsLoadingCompleted_ = true;
		
		// Re-queries a Google Play purchase whose product ID was stored in PlayerPrefs, so a
		// purchase left open can be completed after a restart.
		if(pAndroidPublish_ == AndroidPublish.GooglePlay)
		{
			if ((bCheckFirstBilling_)) {
				string[] skus = new string[1];
				skus[0] = PlayerPrefs.GetString("PurchaseItemID");
				Debug.Log("Billing : " + PlayerPrefs.GetString("PurchaseItemID"));
				if (!String.IsNullOrEmpty(skus[0])) {
					GoogleIAB.queryInventory(skus);
					bCheckFirstBilling_ = false;
					
				}
			}
		}
		
    }

	/// <summary>
	/// Loads the loading styles and picks a tip only on the first call; repeated calls while it is
	/// shown change nothing.
	/// </summary>
	public void showLoading()
	{
		if (!bShowLoading_)
        {
            pLoadingBG_.load();
            pLoadingGauge_.load();
            pLoadingText_.load();
            
            LoadingManager.SetTipString();
            
            bShowLoading_ = true;
        }
	}
	
	/// <summary>
	/// Does not hide at once: Update counts the 3 seconds down and then calls hideLoading. Calling
	/// it again restarts the countdown.
	/// </summary>
	public void setHideLoading()
	{
		bWillHideLoading_ = true;
		fHideLoadingTimer_ = 3f;
	}
	
	public void hideLoading()
	{
		if (bShowLoading_)
        {
            bShowLoading_ = false;
            pLoadingBG_.release();
            pLoadingGauge_.release();
            pLoadingText_.release();
        }
	}

    /// <summary>
    /// Shows a visited player's tank from the friendInfo string stored by gotFriendInfo or
    /// gotRandomFriendInfo. sFriendMemberNo_ and sFriendNickname_ must already be set, as they are
    /// copied into pCurrFriend_. An empty string skips everything; otherwise tank info is hidden
    /// and the cheat flag turned off while visiting.
    /// </summary>
    public void loadFriendInfo()
    {
		string sData = LoadingManager.GetPlayerPrefString("friendInfo");
        
		if (sData != null && sData != string.Empty)
		{
	        XmlDocument z_doc = new XmlDocument();
			z_doc.LoadXml(sData);
			
	        XmlNode z_xPlayerInfoNode = (z_doc["J9Aqua"])["PlayerInfo"];
	        sDefaultTank_ = z_xPlayerInfoNode.Attributes["defaulttank"].Value;
	        TankManager.shared.sCurrTank_ = sDefaultTank_;
	        
	        pCurrFriend_ = new FriendInfo();
	        pCurrFriend_.sMemberNo_ = sFriendMemberNo_;
	        pCurrFriend_.sNickname_ = sFriendNickname_;
	        pCurrFriend_.iLevel_ = int.Parse(z_xPlayerInfoNode.Attributes["level"].Value);
	        
	        showCoin(true);
	        showHeart(true);
	        showPlayerInfo(true);
	        showTankInfo(false);
	        bShowCheat_ = false;
		}
    }
    
    /// <summary>
    /// Builds pFoodInfos_ from the Foods node of the player's document. Each item's kind is looked
    /// up in pFoodDatas_ (element 0 when unknown), and an existing FoodInfo with the same base is
    /// reused rather than a new one made. The item whose id equals sCurrFood_ becomes the current
    /// food and is handed to FoodManager.
    /// </summary>
    public void loadFoodList()
    {
        XmlNode z_xFoodListNode = DataManager.pDoc_["J9Aqua"]["Foods"];
        
        foreach (XmlNode z_xFoodItemNode in z_xFoodListNode.ChildNodes)
        {
            string sKind = z_xFoodItemNode.Attributes["kind"].Value;
            FoodData pData = GetFoodData(sKind);
            FoodData pBase = GetFoodData(pData.sBase_);
            
            FoodInfo pInfo = getFoodInfo(pData.sBase_);
            if (pInfo == null)
            {
	            pInfo = new FoodInfo(pData, pBase);
            }
            pInfo.sID_ = z_xFoodItemNode.Attributes["id"].Value;
            pInfo.iCount_ = int.Parse(z_xFoodItemNode.Attributes["count"].Value);
            
            pFoodInfos_.Add(pInfo);
            
            if (sCurrFood_ == pInfo.sID_)
            {
                pCurrFood_ = pInfo;
                FoodManager.shared.setFood(pInfo);
            }
        }
    }
    
    /// <summary>
    /// Returns the first owned stack whose FoodData has this base, or null when none does.
    /// </summary>
    public FoodInfo getFoodInfo(string sBase)
    {
        foreach (FoodInfo pFI in pFoodInfos_)
        {
            if (pFI.pData_.sBase_ == sBase)
            {
                return pFI;
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Returns a sorted copy, so pFoodDatas_ keeps its loading order, which GetFoodData's fallback
    /// to element 0 depends on.
    /// </summary>
    public static ArrayList GetAllFoodData()
    {
		ArrayList retList = new ArrayList(pFoodDatas_);
		retList.Sort(new FoodDataSort());
        return retList;
    }
    
    /// <summary>
    /// Keeps only items that are both discounted and on sale; the result can be empty.
    /// </summary>
    public static ArrayList GetDiscountFoodData()
    {
		ArrayList retList = new ArrayList();
        foreach (FoodData pData in pFoodDatas_)
        {
            if (pData.bDiscount_ && pData.bAvailable_)
            {
				retList.Add(pData);
            }
        }
		return retList;
    }
    
    /// <summary>
    /// Linear search by kind. An unknown kind yields the first catalog entry instead of null, so
    /// callers never get null back but may get a different kind than asked for; an empty catalog
    /// makes the indexer throw.
    /// </summary>
    public static FoodData GetFoodData(string sKind)
    {
        foreach (FoodData pData in pFoodDatas_)
        {
            if (pData.sKind_ == sKind)
            {
                return pData;
            }
        }
        return (FoodData)pFoodDatas_[0];
    }
    
    /// <summary>
    /// Same search on sImageName_; showGiftDetailPopup uses it when the kind lookup lands on an
    /// image name containing "normal".
    /// </summary>
    public static FoodData GetFoodDataImage(string sKind)
    {
        foreach (FoodData pData in pFoodDatas_)
        {
            if (pData.sImageName_ == sKind)
            {
                return pData;
            }
        }
        
        return (FoodData)pFoodDatas_[0];
    }
    
    /// <summary>
    /// A missing stack, an empty ID or a zero count all count as no food: the current food is
    /// cleared, which also sends RemoveFood when an ID is set, and null is returned.
    /// </summary>
    public FoodInfo getCurrFood()
    {
        if (pCurrFood_ != null && !GUIManager.IsNullString(pCurrFood_.sID_) && pCurrFood_.iCount_ > 0)
        {
            return pCurrFood_;
        }
        else
        {
            removeCurrFood();
            return null;
        }
    }
    
    /// <summary>
    /// Spends one unit of the current food and queues the new count. Example: with iCount_ 1 the
    /// count drops to 0, a JSON update with count 0 is queued, then removeCurrFood drops the stack
    /// and asks the server to remove it; the returned FoodInfo still shows count 0.
    /// </summary>
    public FoodInfo useCurrFood()
    {
        if (pCurrFood_ != null && !GUIManager.IsNullString(pCurrFood_.sID_) && pCurrFood_.iCount_ > 0)
        {
            pCurrFood_.iCount_--;
            FoodInfo pFI = pCurrFood_;
            if (pFI != null)
            {
            	updateFoodWithJson(pFI);
            }
            else
            {
                return null;
            }
            
            if (pFI.iCount_ <= 0)
            {
                removeCurrFood();
            }
            
            return pFI;
        }
        else
        {
            removeCurrFood();
            return null;
        }
    }

    /// <summary>
    /// Acts only when the current stack has an ID, so calling it with no food selected does
    /// nothing. It removes the stack locally and on the server, sets sCurrFood_ to "none", which
    /// the next upload sends as defaultfood, and refreshes FoodManager's button and image.
    /// </summary>
    public void removeCurrFood()
    {
        if (pCurrFood_ != null && !GUIManager.IsNullString(pCurrFood_.sID_))
        {
            pFoodInfos_.Remove(pCurrFood_);
            removeFood(pCurrFood_);
            
            pCurrFood_ = null;
            sCurrFood_ = "none";
            
            FoodManager.shared.checkFoodBtn();
            FoodManager.shared.removeCurrFoodImage();
        }
    }
    
    /// <summary>
    /// Null or empty names are ignored. A valid one is saved to PlayerPrefs only; nothing is sent
    /// to the server here.
    /// </summary>
    public void setNickname(string sNickName)
    {
        if (!GUIManager.IsNullString(sNickName))
        {
	        sPlayerNickname_ = sNickName;
	        LoadingManager.SetPlayerPrefString("PlayerNickname", sPlayerNickname_);
		}
    }
    
    /// <summary>
    /// Advances every timer and refreshes the cached HUD values each frame; OnGUI only draws what
    /// this computes.
    /// </summary>
    void Update()
    {
		if (bWillHideLoading_)
		{
			fHideLoadingTimer_ -= Time.deltaTime;
			if (fHideLoadingTimer_ < 0)
			{
				bWillHideLoading_ = false;
				hideLoading();
			}
		}
		
        // The bonus ends after 6 seconds without a touch, because touchMisc resets fBonusTimer_ on
        // each touch. The accumulated iBonusCoins_ is then paid through getCoin and kept on screen
        // for 3 seconds, or not shown at all when it is 0.
        if (iCurrBonusCount_ > 0)
        {
            fBonusTimer_ += Time.deltaTime;
            if (fBonusTimer_ > 6f)
            {
                fBonusTimer_ = 0f;
                iCurrBonusCount_ = 0;
                fBonusMulti_ = 0f;
                iTotalBonusCoinToShow_ = iBonusCoins_;
                
                if (iTotalBonusCoinToShow_ > 0)
                {
                    fTotalBonusTimer_ = 3f;
                }
                else
                {
                    fTotalBonusTimer_ = 0f;
                }
                
                iBonusCoins_ = 0;
                iBonusLoop_ = 0;
                
                /* ui coin bonus */
                shared.getCoin(iTotalBonusCoinToShow_);
                
                SFXManager.shared.play(SFXKey.eGauge_02);
            }
        }
        
        // Counts the payout display down; when it runs out, the shown total and the leftover coin
        // count are cleared.
        if (iTotalBonusCoinToShow_ > 0 && fTotalBonusTimer_ > 0f)
        {
            fTotalBonusTimer_ -= Time.deltaTime;
            
            if (fTotalBonusTimer_ < 0f)
            {
                fTotalBonusTimer_ = 0f;
                iBonusCoins_ = 0;
                iTotalBonusCoinToShow_ = 0;
            }
        }
        
        // Example: with a level cap of 50 and 62 hearts the bar is full and the text reads "50
        // +12"; with 30 hearts the bar is 0.6 and the text "30". Hearts above the cap come from
        // ring purchases and from level-up carry-over.
        if (bShowHeart_)
        {
            if (iHeart_ > pHeartTable_[iLevel_ - 1])
            {
                fHeartBar_ = 1;
                sHeart_ = pHeartTable_[iLevel_ - 1].ToString("###,##0") + " +" + (iHeart_ - pHeartTable_[iLevel_ - 1]).ToString("###,##0");
            }
            else
            {
                fHeartBar_ = (float) iHeart_ / (float) pHeartTable_[iLevel_ - 1];
                sHeart_ = iHeart_.ToString("###,##0");
            }
        }
        
        // Progress inside the current level. Example with thresholds 100 and 250 and 180
        // experience: (180 - 100) / (250 - 100) = 0.53 and the text "80". At level 99 it reads
        // pExpTable_[99], the last slot.
        if (bShowPlayerInfo_)
        {
            fExpBar_ = ((float) (iExp_ - pExpTable_[iLevel_ - 1])) / ((float)(pExpTable_[iLevel_] - pExpTable_[iLevel_ - 1]));
            sExpBar_ = (iExp_ - pExpTable_[iLevel_ - 1]).ToString("###,##0");
        }
        
        // Sends one upload 3 seconds after the last updatePlayerInfo call, because every call
        // restarts the timer.
        if (bNeedToUpdate_)
        {
            fUpdateTimer_ -= Time.deltaTime;
            if (fUpdateTimer_ <= 0f)
            {
                sendRequestUpdatePlayerInfo();
                bNeedToUpdate_ = false;
                fUpdateTimer_ = 0f;
            }
        }
        
        // Same debounce for food, with the 2 second timer set by updateFoodRequest.
        if (bNeedToUpdateFood_)
        {
            fUpdateTimerFood_ -= Time.deltaTime;
            if (fUpdateTimerFood_ <= 0f)
            {
                sendUpdateFood();
                bNeedToUpdateFood_ = false;
                fUpdateTimerFood_ = 0f;
            }
        }
        
        // Only the first touch is read, and only mostly horizontal drags inside cMainRect_ turn
        // the preview; the negated x movement goes to the preview's rotate message.
        if (bBuyFishWindow_ && InteractionManager.GetTouchCount() > 0 && InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)
        {
            Vector2 z_vPoint = InteractionManager.GetTouchScreenPosition(0);
            if (cMainRect_.Contains(z_vPoint))
            {
                Vector2 z_vDeltaPos = InteractionManager.GetTouchDeltaPosition(0);
                if (Mathf.Abs(z_vDeltaPos.x) > Mathf.Abs(z_vDeltaPos.y))
                {
                    pFishObjForBuying_.SendMessage("rotate", -z_vDeltaPos.x);
                }
            }
        }
        
		if (bTstoreItemChecked_) {
			fTstoreCheckTime_ += Time.deltaTime;
			
			if (fTstoreCheckTime_ > 5.0f)
			{
				sendRequestTstore();
				bTstoreItemChecked_ = false;
			}
		}
		
		// The two windows share vScrollPos_ and vPlayerScrollAccel_, so the move-tank popup wins
		// when both are open; showWindowLevelUp resets vScrollPos_ when it opens.
		if(bPopMoveToMainTank_)
		{
			UIView.UpdateScroll(rPlayerScrollViewRect_, ref vScrollPos_, ref vPlayerScrollAccel_, false);
		}
		else if(bShowLevelUpWindow_) // Scroll func. use.
		{
			UIView.UpdateScroll(rLevelUpSCRView_, ref vScrollPos_, ref vPlayerScrollAccel_, false);
		}
		
    }
    
    /// <summary>
    /// Resets the scroll position and the two public scroll fields together.
    /// </summary>
    void initScroll()
	{
		vScrollPos_ = Vector2.zero;
		fTempPos_ = 0;
		bIsAccelOn_ = false;
	}
	
    /// <summary>
    /// Reputation progress with the same formula as the experience bar, computed when a caller
    /// asks. Example: thresholds 40 and 100 with 70 reputation give 0.5 and the text "30".
    /// </summary>
    public void calcPopGauge()
    {
        fPopBar_ = ((float) (iPopExp_ - pPopExpTable_[iPopLevel_ - 1])) / ((float)(pPopExpTable_[iPopLevel_] - pPopExpTable_[iPopLevel_ - 1]));
        sPopBar_ = (iPopExp_ - pPopExpTable_[iPopLevel_ - 1]).ToString("###,##0");
    }
    
    /// <summary>
    /// Counts one touch toward the combo and recomputes the payout. Steps: 10 touches give x2, 30
    /// x4, 50 x8, 70 x16, with a sound at each step. The 80th touch ends a round, adds 16 x level
    /// coins per finished round and restarts the count at 1 with no multiplier. Example at level 5:
    /// 35 touches in the first round pay 5 x 4 = 20; just after one round, 5 x 16 = 80.
    /// </summary>
    public void touchMisc()
    {
        // Any touch restarts both timers, keeping the combo alive and hiding an earlier payout
        // display.
        fBonusTimer_ = 0f;
        fTotalBonusTimer_ = 0f;
        
        iCurrBonusCount_++;
        if (iCurrBonusCount_ >= 80)
        {
            SFXManager.shared.play(SFXKey.eGauge_01);
            iBonusLoop_++;
            iCurrBonusCount_ = 1;
            fBonusMulti_ = 0f;
        }
        else if (iCurrBonusCount_ >= 70)
        {
            if (iCurrBonusCount_ == 70)
            {
                SFXManager.shared.play(SFXKey.eGauge_01);
            }
            fBonusMulti_ = 16f;
        }
        else if (iCurrBonusCount_ >= 50)
        {
            if (iCurrBonusCount_ == 50)
            {
                SFXManager.shared.play(SFXKey.eGauge_01);
            }
        	fBonusMulti_ = 8f;
        }
        else if (iCurrBonusCount_ >= 30)
        {
            if (iCurrBonusCount_ == 30)
            {
                SFXManager.shared.play(SFXKey.eGauge_01);
            }
        	fBonusMulti_ = 4f;
        }
        else if (iCurrBonusCount_ >= 10)
        {
            if (iCurrBonusCount_ == 10)
            {
                SFXManager.shared.play(SFXKey.eGauge_01);
            }
        	fBonusMulti_ = 2f;
        }
        else
        {
        	fBonusMulti_ = 0f;
        }
        
        // The payout is recomputed from scratch each touch, so it always matches the current round
        // count and step.
        iBonusCoins_ = iBonusLoop_ * iLevel_ * 16;
        iBonusCoins_ += iLevel_ * (int) fBonusMulti_;
    }
    
    /// <summary>
    /// Reports the current multiplier as an integer, or 0 while fewer than 10 touches have been
    /// made.
    /// </summary>
    public int getBonus()
    {
        int iRetBonus = 0;
        
        if (fBonusMulti_ > 1f)
        {
            iRetBonus = (int)fBonusMulti_;
        }
        
        return iRetBonus;
    }
    
    /// <summary>
    /// Draws the HUD and every popup whose flag is set, once per IMGUI pass. Popups open and close
    /// through the show and hide methods and their own window callbacks, which set the flags tested
    /// here.
    /// </summary>
    void OnGUI()
    {
		if(bGetGiftComplete_)
		{
			GUI.Window(WindowID.eGiftPopup, pBackground_.rect, showGetGiftCompletePopup, string.Empty, pBackground_.guiStyle);
		}
		
		if(bRemovePost_)
		{
			GUI.Window(WindowID.eGiftPopup, pBackground_.rect, showRemovePostPopup, string.Empty, pBackground_.guiStyle);
		}
		
        /* show loading */
        if (bShowLoading_)
        {
            GUI.Window(WindowID.eLoading, pLoadingBG_.rect, loadingWindow, string.Empty, pLoadingBG_.guiStyle);
        }
        
        /* show coin */
        if (bShowCoin_ && MenuManager.shared.iState_ != MenuState.eCamera)
        {
            GUI.Box(pCoinBGStyle_.rect, string.Empty, pCoinBGStyle_.guiStyle);
            GUI.Label(pCoinStyle_.rect, iCoin_.ToString("###,##0"), pCoinStyle_.guiStyle);
            GUI.Label(pCashStyle_.rect, iCash_.ToString("###,##0"), pCashStyle_.guiStyle);
        }
        
        if (bShowHeart_ && MenuManager.shared.iState_ != MenuState.eCamera)
        {
            GUIManager.DrawBarLeft(pHeartBG_.rect, pHeartBG_.guiStyle, pHeartGauge_.rect, pHeartGauge_.guiStyle, fHeartBar_);
            GUI.Label(pHeartBG_.rect, sHeart_, pHeartTextStyle_.guiStyle);
        }

        if (bShowPlayerInfo_)
        {
            GUI.Label(pPlayerInfoStyle_.rect, sPlayerNickname_, pPlayerInfoStyle_.guiStyle);
            
            // The player icon square is placed relative to the player-info label so both move
            // together.
            Rect z_rPicRect = GUIManager.GetRectAResize(30f, 16f, 25f, 25f, Anchor.eUL);
            z_rPicRect.x += pPlayerInfoStyle_.rect.x;
            z_rPicRect.y += pPlayerInfoStyle_.rect.y;
            GUI.Box(z_rPicRect, string.Empty, FriendManager.shared.pImage_.pStyle_);
            
            GUI.Label(pLevelStyle_.rect, iLevel_.ToString(), pLevelStyle_.guiStyle);
            
            GUIManager.DrawBarLeft(pExpGauge_.rect, null, pExpGauge_.rect, pExpGauge_.guiStyle, fExpBar_);
            GUI.Label(pExpTextStyle_.rect, sExpBar_, pExpTextStyle_.guiStyle);
            // Gauge fill inside the current step. Example: 35 touches is in the 30 step, so (35 -
            // 29) / 20 = 0.3; 75 touches gives (75 - 69) / 10 = 0.6. Below 10 touches the fill is
            // count / 10.
            if (iCurrBonusCount_ > 0)
            {
                string sBonusTimes = "x" + ((int) fBonusMulti_).ToString();
                
                float fBonus = 0;
                if (iCurrBonusCount_ >= 70)
                {
                    fBonus = (iCurrBonusCount_ - 69) / 10f;
                }
                else if (iCurrBonusCount_ >= 50)
                {
                    fBonus = (iCurrBonusCount_ - 49) / 20f;
                }
                else if (iCurrBonusCount_ >= 30)
                {
                    fBonus = (iCurrBonusCount_ - 29) / 20f;
                }
                else if (iCurrBonusCount_ >= 10)
                {
                    fBonus = (iCurrBonusCount_ - 9) / 20f;
                }
                else
                {
                    fBonus = iCurrBonusCount_ / 10f;
                }
                
                // In the last 2 seconds of the 6 second bonus window the gauge blinks by pulsing
                // its alpha; GUI.color is set back to opaque afterwards so later controls draw
                // normally.
                if (fBonusTimer_ > 4)
                {
                    GUI.color = new Color(1f, 1f, 1f, (Mathf.Sin(Time.time * 20f) + 1f) * 0.5f);
                }
                
                GUIManager.DrawBarLeft(pBonusBG_.rect, pBonusBG_.guiStyle, pBonusGauge_.rect, pBonusGauge_.guiStyle, sBonusTimes, pCurrBonusTextStyle_.guiStyle, fBonus);
                GUI.Box(pBonusText_.rect, string.Empty, pBonusText_.guiStyle);
                
                GUI.color = new Color(1f, 1f, 1f, 1f);
            }
            
            if (fTotalBonusTimer_ > 0)
            {
                GUI.Box(pBonusText2_.rect, string.Empty, pBonusText2_.guiStyle);
                GUI.Box(pBonusCoin_.rect, string.Empty, pBonusCoin_.guiStyle);
                GUI.Label(pBonusCount_.rect, iTotalBonusCoinToShow_.ToString("###,##0"), pBonusCount_.guiStyle);
            }
        }
        
        /* show tank */
        if (bShowTankInfo_ && MenuManager.shared.iState_ != MenuState.eCamera)
        {
            GUI.Box(pTankInfoStyle_.rect, string.Empty, pTankInfoStyle_.guiStyle);
            GUI.Label(pTankNameStyle_.rect, TankManager.shared.getCurrTankNo(), pTankNameStyle_.guiStyle);
            GUI.Label(pFishCountStyle_.rect, FishManager.shared.getFishCount().ToString(), pFishCountStyle_.guiStyle);
            GUI.Label(pFishMaxCountStyle_.rect, "/ " + TankManager.shared.getMaxFishCount().ToString(), pFishMaxCountStyle_.guiStyle);
        }
        
        // Test buttons shown when bShowCheatBtns_ is set; they go through the same getX methods as
        // the game, so each one arms the normal upload.
        if (bShowCheat_ && MenuManager.shared.iState_ != MenuState.eCamera)
        {
            if (GUI.Button(GUIManager.GetRectAResize(10f, 435f, 60f, 60f, Anchor.eUL), string.Empty, GUIStyle.none))
            {}
            
            if (bShowCheatBtns_)
            {
                if (GUI.Button(GUIManager.GetRectAResize(100f, 435f, 60f, 60f, Anchor.eUL), "coin"))
                {
                    getCoin(1000);
                }
                if (GUI.Button(GUIManager.GetRectAResize(165f, 435f, 60f, 60f, Anchor.eUL), "cash"))
                {
                    getCash(100);
                }
                if (GUI.Button(GUIManager.GetRectAResize(230f, 435f, 60f, 60f, Anchor.eUL), "heart"))
                {
                    getHeart(100, true);
                }
                if (GUI.Button(GUIManager.GetRectAResize(295f, 435f, 60f, 60f, Anchor.eUL), "pop"))
                {
                    getPop(100);
                }
                if (GUI.Button(GUIManager.GetRectAResize(360f, 435f, 60f, 60f, Anchor.eUL), "exp"))
                {
                    getExp(100);
                }
                if (GUI.Button(GUIManager.GetRectAResize(360f, 370f, 100f, 60f, Anchor.eUL), "level up"))
                {
                    // Level 99 has no next threshold, so the button does nothing there; below it,
                    // exactly the experience that reaches the next threshold is granted.
                    if (iLevel_ < 99)
                    {
                        int iLevelExp = pExpTable_[iLevel_] - iExp_;
                        getExp(iLevelExp);
                    }
                }
                if (GUI.Button(GUIManager.GetRectAResize(480f, 370f, 100f, 60f, Anchor.eUL), "Daily Bns"))
                {
                    DailyBonusManager.shared.bIsLoadingCompleted_ = true;
                    DailyBonusManager.shared.bIsShowWindow_ = true;
                    DailyBonusManager.shared.showDailyWindow();
                }
				if (GUI.Button(GUIManager.GetRectAResize(590f, 370f, 60f, 60f, Anchor.eUL), "Logout"))
                {
                    // Logout wipes every PlayerPrefs key, cleans the GUI manager and loads the
                    // Loading scene.
                    PlayerPrefs.DeleteAll();
                    GUIManager.shared.cleanup();
                    Application.LoadLevel("Loading");
                    AquaringManager.UnloadUnusedResources();
                }
                if (GUI.Button(GUIManager.GetRectAResize(425f, 435f, 80f, 60f, Anchor.eUL), "Spd x" + ((int)Time.timeScale).ToString()))
                {
                }
                if (GUI.Button(GUIManager.GetRectAResize(510f, 435f, 120f, 60f, Anchor.eUL), "misc"))
                {
                    // Removes one fixed fish from both FishManager's data and the scene.
                    FishInfo pFI = FishManager.shared.getFishInfoForFishID("_RedGoldfish_20120802221818_14");
                    FishManager.shared.removeFish(pFI);
                    FishManager.shared.removeFishInfo(pFI);
                }
                if (GUI.Button(GUIManager.GetRectAResize(635f, 435f, 60f, 60f, Anchor.eUL), "reset"))
                {
                    reset ();
                }
                if (GUI.Button(GUIManager.GetRectAResize(700f, 435f, 60f, 60f, Anchor.eUL), "AppStore"))
                {
                    Application.OpenURL("market://details?id=com.example.aquarium");
                }
                if (GUI.Button(GUIManager.GetRect(765f, 435f, 60f, 60f), "get hash"))
                {
                    Debug.Log(TimeManager.shared.getCurrTimeString());
                }
                if (GUI.Button(GUIManager.GetRect(765f, 370f, 60f, 60f), "True Popup"))
                {
                    ShopManager.shared.giftSuccessPopup(true);
                }
				if (GUI.Button(GUIManager.GetRect(765f, 270f, 60f, 60f), "Got Fish"))
                {
					FishData pData = FishManager.GetFishData("GreenPolkaDotsBlackAngel");
					FishInfo pInfo = new FishInfo(pData);
                    FishListManager.shared.showGotNewFishPopup(pInfo.pData_);
                }
            }
        }
        
        if (bBuyFishWindow_)
        {
            GUI.Window(WindowID.eBuyFish, pBackground_.rect, buyFishWindow, string.Empty, pBackground_.guiStyle);
        }
        if (bBuyDecoWindow_)
        {
            GUI.Window(WindowID.eBuyDeco, pBackground_.rect, buyDecoWindow, string.Empty, pBackground_.guiStyle);
        }
        if (bShowInventoryFishDetail_)
        {
            GUI.Window(WindowID.eInventoryFishInfo, pBackground_.rect, inventoryFishWindow, string.Empty, pBackground_.guiStyle);
        }

        if (bShowLevelUpWindow_)
        {
            GUI.Window(WindowID.eLevelUp, pBackground_.rect, windowLevelUp, string.Empty, pBackground_.guiStyle);
        }

        if (bSellWindow_)
        {
            GUI.Window(WindowID.eSellFish, pBackground_.rect, sellWindow, string.Empty, pBackground_.guiStyle);
        }

        if (bPopMoveToMainTank_)
        {        
            GUI.Window(WindowID.eMoveToOtherTank, pBackground_.rect, MoveToMainTankPopup, string.Empty, pBackground_.guiStyle);
        }
        
        
        if (bSelectedTankIsFull_)
        {
            GUI.Window(WindowID.eFullAlert, pBackground_.rect, showFullAlert, string.Empty, pBackground_.guiStyle);
        }
        
        if (bLogoutQuit_)
        {
            GUI.Window(WindowID.eQuitAlert, pBackground_.rect, logoutQuitWindow, string.Empty, pBackground_.guiStyle);
        }
        if (bPlayerChangedQuit_)
        {
            GUI.Window(WindowID.eQuitAlert, pBackground_.rect, playerChangedQuitWindow, string.Empty, pBackground_.guiStyle);
        }
        if (bLoggedInOnOtherDevice_)
        {
            GUI.Window(WindowID.eQuitAlert, pBackground_.rect, loggedInOnOtherDeviceQuitWindow, string.Empty, pBackground_.guiStyle);
        }
        
        // Queued notifications wait until the tutorial is complete.
        if (QuestManager.shared.bTutorialComplete_ && pNotifications_.Count > 0)
        {
            GUI.Window(WindowID.eNotification, pBackground_.rect, notificationWindow, string.Empty, pBackground_.guiStyle);
        }
        
		if(TstoreItemBuyPopup_)
			GUI.Window(WindowID.eTstoreItemBuy, pBackground_.rect, showItemBuyPopup, string.Empty, pBackground_.guiStyle);
		

		if(bGiftPopupOpen_)
		{
			GUI.Window(WindowID.eGiftPopup, pBackground_.rect, CreateGiftPopup, string.Empty, pBackground_.guiStyle);
		}
		
		if(bGiftthankCompletePopup_)
		{
			GUI.Window(WindowID.eGiftPopup, pBackground_.rect, showPostThankMessageWindow, string.Empty, pBackground_.guiStyle);
		}
		
		if(bShowNetworkErrorPopup_)
		{
			GUI.Window(WindowID.eNetworkError, pBackground_.rect, showNetworkErrorPopup, string.Empty, pBackground_.guiStyle);
		}
		
		// The heart and ring plus buttons both open the cash shop, and the whole block is skipped
		// while visiting another player.
		if(MenuManager.shared.bHeartShopBtn_ && !bVisitFriend_) {			
			if(GUI.Button(pHeartPlus_.rect, string.Empty, pHeartPlus_.guiStyle)) {
				MenuManager.shared.bHeartShopBtn_ = false;
				InteractionManager.shared.setStateToShop(); // ring/heart shop
				ShopManager.shared.showCashShop(); // ring/heart shop
			}
			if(GUI.Button(pRingPlus_.rect, string.Empty, pRingPlus_.guiStyle)) {
				MenuManager.shared.bHeartShopBtn_ = false;
				InteractionManager.shared.setStateToShop(); // ring/heart shop
				ShopManager.shared.showCashShop(); // ring/heart shop
			}
			
			// invisible button
			if(GUI.Button(GUIManager.GetRectAResize(-70, 0, 70, 60, Anchor.eUR), string.Empty, pEmpty_) && !bVisitFriend_ && LoadingManager.bTutorialQuestComplete_)
			{
				// The social scene object is created once and reused; SocialScene.shared is
				// configured only when it already exists, using key, email and nickname read from
				// PlayerPrefs through LoadingManager.
				if(FriendBtn.SocialSceneObject == null)
					FriendBtn.SocialSceneObject = (GameObject) Instantiate(Resources.Load("Friend Main Object"));
				
				if(SocialScene.shared != null) {
					SocialScene.shared.menu_ = Menu.ReceivedGiftList;
					SocialScene.shared.flag_close = false;
					SocialScene.shared.setJ9Key(LoadingManager.GetPlayerPrefString("J9Key"));
					SocialScene.shared.setUserEmail(LoadingManager.GetPlayerPrefString("PlayerEmaiiID"));
					SocialScene.shared.setUserName(LoadingManager.GetPlayerPrefString("PlayerNickname"));
					
					FriendManager.shared.hide();
					MenuManager.shared.bMenuDraw_ = false;
				}
			}
		}
		
    }
    #endregion
    
    /// <summary>
    /// Closes whichever windows are open, destroying the preview fish for the two fish windows. If
    /// a quit alert is up the application quits; queued notifications are dropped and their styles
    /// released.
    /// </summary>
    public void closeWindows()
    {
        if (bBuyFishWindow_)
        {
            destroyAllData();
            
            hideBuyFishWindow();
        }
        
        if (bBuyDecoWindow_)
        {
            hideBuyDecoWindow();
        }
        
        if (bShowInventoryFishDetail_)
        {
            destroyAllData();
            hideInventoryFishDetail();
        }
        
        if (bShowLevelUpWindow_)
        {
            hideWindowLevelUp();
        }
        
        if (bSellWindow_)
        {
            bSellWindow_ = false;
        }
        // Closing the move-tank popup also clears its full alert and selection.
        if (bPopMoveToMainTank_)
        {
            bSelectedTankIsFull_ = false;
            bPopMoveToMainTank_ = false;
            pMoveToMainTankInfo_ = null;
        }
        if (bSelectedTankIsFull_)
        {
            bSelectedTankIsFull_ = false;
        }
        
        if (bLogoutQuit_ || bPlayerChangedQuit_ || bLoggedInOnOtherDevice_)
        {
            pSubWindowStyle_.release();
            pNanum20WhiteMC_.release();
            pCloseBtn_.release();
            
            Application.Quit();
        }
        
        if (QuestManager.shared.bTutorialComplete_ && pNotifications_.Count > 0)
        {
            pNotifications_.Clear();
            
            pSubWindowStyle_.release();
            pNanum20WhiteMC_.release();
            pCloseBtn_.release();
        }
    }
    
    #region GUI Windows
    /// <summary>
    /// Draws the gauge and the tip chosen by showLoading.
    /// </summary>
    public void loadingWindow(int iID)
    {
        GUI.Box(pLoadingGauge_.rect, string.Empty, pLoadingGauge_.guiStyle);
        GUI.Box(pLoadingText_.rect, LoadingManager.GetTipString(), pLoadingText_.guiStyle);
    }
    
    /// <summary>
    /// Buy window for a catalog fish. The preview comes from pFishCam_'s render texture, and the
    /// name field edits pFishInfoForBuying_ with an 8 character limit. Kinds containing "Baby" have
    /// no eye picker and show two fixed lines in place of the growth count.
    /// </summary>
    public void buyFishWindow(int iID)
    {
        GUI.depth = 2;
        GUI.Box(pBuyFishWindowStyle_.rect, string.Empty, pBuyFishWindowStyle_.guiStyle);
        
        if (rtexFish_ != null)
        {
            GUI.DrawTexture(GUIManager.GetRectAResize(-430f, -320f, 512f, 512f, Anchor.eMC), rtexFish_);
        }
        
        GUI.Label(GUIManager.GetRectAResize(-297f, 33f, 221f, 21f, Anchor.eMC), pFishDataForBuying_.sName_, pNanum20WhiteMC_.guiStyle);
        
        // The currency icon follows bCash_, matching the currency buyFish charges.
        if (pFishDataForBuying_.bCash_)
        {
            GUI.Box(GUIManager.GetRectAResize(-270f, 60f, 68f, 54f, Anchor.eMC), string.Empty, pCash_.guiStyle);
        }
        else
        {
            GUI.Box(GUIManager.GetRectAResize(-258f, 60f, 56f, 54f, Anchor.eMC), string.Empty, pCoin_.guiStyle);
        }
        
        GUI.Label(GUIManager.GetRectAResize(-195f, 75f, 100f, 22f, Anchor.eMC), pFishDataForBuying_.getStorePrice().ToString(), pNanum20WhiteML_.guiStyle);
        
        pFishInfoForBuying_.sName_ = GUIManager.GetTextField(pBuyFishNameStyle_.rect, pFishInfoForBuying_.sName_, 8, pBuyFishNameStyle_.guiStyle);
        
        GUI.Box(pRenameTex_.rect, string.Empty, pRenameTex_.guiStyle);
        
        if (!pFishDataForBuying_.sKind_.Contains("Baby"))
        {
            if (GUI.Button(GUIManager.GetRectAResize(-42f, -110f, 65f, 78f, Anchor.eMC), string.Empty, gsbEyeSelLeft_.guiStyle))
            {
               prevEye();
            }
            
            if (GUI.Button(GUIManager.GetRectAResize(211f, -110f, 65f, 78f, Anchor.eMC), string.Empty, gsbEyeSelRight_.guiStyle))
            {
               nextEye();
            }
            
            if (pEyeTex_ != null)
            {
                GUI.DrawTexture(GUIManager.GetRectAResize(28f, -140f, 180f, 144f, Anchor.eMC), pEyeTex_);
            }
            
            GUI.Box(pTextBG_.rect, string.Empty, pTextBG_.guiStyle);
            
            string z_sText = GUIManager.GetText("sell_price_max") + pFishInfoForBuying_.getMaxSalePrice().ToString() + " " + GUIManager.GetText("string_coins");
            GUI.Label(GUIManager.GetRectAResize(-36, 15, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            
            z_sText = GUIManager.GetText("fish_grow_count") + pFishDataForBuying_.iMaxAge_.ToString() + " " + GUIManager.GetText("fish_grow_count_sub");
            GUI.Label(GUIManager.GetRectAResize(-36, 45, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            
            z_sText = GUIManager.GetText("fish_satiety_time") + TimeManager.shared.getTimeDDHHMM(pFishDataForBuying_.fSatietyTime_);
            GUI.Label(GUIManager.GetRectAResize(-36, 75, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
        }
        else
        {
            string z_sText = GUIManager.GetText("fish_stalking_satiety_15");
            GUI.Label(GUIManager.GetRectAResize(-56, -100, 355, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            
            z_sText = GUIManager.GetText("fish_stalking_satiety_11");
            GUI.Label(GUIManager.GetRectAResize(-56, -65, 355, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            
            GUI.Box(pTextBG_.rect, string.Empty, pTextBG_.guiStyle);
            
            z_sText = GUIManager.GetText("sell_price_max") + pFishInfoForBuying_.getMaxSalePrice().ToString() + " " + GUIManager.GetText("string_coins");
            GUI.Label(GUIManager.GetRectAResize(-36, 25, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            
            z_sText = GUIManager.GetText("fish_satiety_time") + TimeManager.shared.getTimeDDHHMM(pFishDataForBuying_.fSatietyTime_);
            GUI.Label(GUIManager.GetRectAResize(-36, 65, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
        }
        
        // Buy and cancel react only when QuestManager.actableGUI allows the named control. Buying
        // charges and adds the fish first, then destroys the preview and releases the window.
        if (GUI.Button(GUIManager.GetRectAResize(-191f, 130f, 181, 94, Anchor.eMC), string.Empty, gsbBuy_.guiStyle) && QuestManager.shared.actableGUI("shop_fish_buy"))
        {
            buyFish();
            destroyAllData();
            hideBuyFishWindow();
        }
        
        if (GUI.Button(GUIManager.GetRectAResize(10f, 130f, 181, 94, Anchor.eMC), string.Empty, gsbCancel_.guiStyle) && QuestManager.shared.actableGUI("shop_fish_cancel"))
        {
            destroyAllData();
            hideBuyFishWindow();
        }

        GUI.depth = 0;
    }
    
    /// <summary>
    /// Deco purchase preview. Kinds containing "Aroma" show three localized lines keyed by kind
    /// plus "_desc_1" to "_desc_3"; other kinds show coin and experience rewards, cleaning time and
    /// the satiety bonus.
    /// </summary>
    public void buyDecoWindow(int iID)
    {
        GUI.depth = 2;
        GUI.Box(pBuyFishWindowStyle_.rect, string.Empty, pBuyFishWindowStyle_.guiStyle);
        
        if (pDecoDataForBuying_.pImage_ != null)
        {
            GUI.DrawTexture(GUIManager.GetRectAResize(-277f, -120f, 180f, 114f, Anchor.eMC), pDecoDataForBuying_.pImage_);
        }
        
        GUI.Label(GUIManager.GetRectAResize(-297f, 33f, 221f, 21f, Anchor.eMC), GUIManager.GetText("buy_price"), pNanum20WhiteMC_.guiStyle);
        
        if (pDecoDataForBuying_.bCash_)
        {
            GUI.Box(GUIManager.GetRectAResize(-270f, 60f, 68f, 54f, Anchor.eMC), string.Empty, pCash_.guiStyle);
        }
        else
        {
            GUI.Box(GUIManager.GetRectAResize(-258f, 60f, 56f, 54f, Anchor.eMC), string.Empty, pCoin_.guiStyle);
        }
        
        GUI.Label(GUIManager.GetRectAResize(-195f, 75f, 100f, 22f, Anchor.eMC), pDecoDataForBuying_.getStorePrice().ToString(), pNanum20WhiteML_.guiStyle);
        
        GUI.Label(pBuyFishNameStyle_.rect, pDecoDataForBuying_.sName_, pBuyFishNameStyle_.guiStyle);
        
        if (pDecoDataForBuying_.sKind_.Contains("Aroma"))
        {
            GUI.Box(GUIManager.GetRectAResize(-42f, -59f, 329f, 114f, Anchor.eMC), string.Empty, pTextBG_.guiStyle);
            string z_sText = GUIManager.GetText(pDecoDataForBuying_.sKind_ + "_desc_1");
            GUI.Label(GUIManager.GetRectAResize(-36, -47, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            z_sText = GUIManager.GetText(pDecoDataForBuying_.sKind_ + "_desc_2");
            GUI.Label(GUIManager.GetRectAResize(-36, -17, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            z_sText = GUIManager.GetText(pDecoDataForBuying_.sKind_ + "_desc_3");
            GUI.Label(GUIManager.GetRectAResize(-36, 13, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
        }
        else
        {
            GUI.Box(GUIManager.GetRectAResize(-42f, -120f, 329f, 114f, Anchor.eMC), string.Empty, pTextBG_.guiStyle);
            string z_sText = GUIManager.GetText("coin_reward") + " : " + pDecoDataForBuying_.iCoinReward_.ToString("###,##0") + " " + GUIManager.GetText("string_coins");
            GUI.Label(GUIManager.GetRectAResize(-36, -108, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            z_sText = GUIManager.GetText("exp_reward") + " : " + pDecoDataForBuying_.iExpReward_.ToString("###,##0") + " Exp";
            GUI.Label(GUIManager.GetRectAResize(-36, -78, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            z_sText = GUIManager.GetText("cleaning_time") + " : " + TimeManager.shared.getTimeDDHHMM(pDecoDataForBuying_.fCleanPeriod_);
            GUI.Label(GUIManager.GetRectAResize(-36, -48, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            GUI.Box(pTextBG_.rect, string.Empty, pTextBG_.guiStyle);
            z_sText = "[" + GUIManager.GetText("satiety_bonus") + "]";
            GUI.Label(GUIManager.GetRectAResize(-36, 15, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            z_sText = GUIManager.GetText("target") + " : " + pDecoDataForBuying_.getTargetLocalString();
            GUI.Label(GUIManager.GetRectAResize(-36, 45, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            z_sText = GUIManager.GetText("bonus") + " : " + GUIManager.GetText("coin") + "+" +  pDecoDataForBuying_.iCoinBonus_ + GUIManager.GetText("exp") + "+" + pDecoDataForBuying_.iExpBonus_.ToString();
            GUI.Label(GUIManager.GetRectAResize(-36, 75, 315, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
        }  
        
        // Buying hides the shop and starts placing a new DecoInfo through DecoManager with the
        // TryDeco game phase and eBuyDeco menu state; no coin or cash changes here.
        if (GUI.Button(GUIManager.GetRectAResize(-191f, 130f, 181, 94, Anchor.eMC), string.Empty, gsbBuy_.guiStyle) && QuestManager.shared.actableGUI("shop_deco_buy"))
        {
            hideBuyDecoWindow();

            ShopManager.shared.hide();            
            
            DecoInfo z_pDI = new DecoInfo(pDecoDataForBuying_);
            DecoManager.shared.buyDeco(z_pDI);
            
            InteractionManager.shared.setState(GamePhase.TryDeco);
            MenuManager.shared.setState(MenuState.eBuyDeco);
            
            SFXManager.shared.play(SFXKey.eButtonClick);
        }
        
        if (GUI.Button(GUIManager.GetRectAResize(10f, 130f, 181, 94, Anchor.eMC), string.Empty, gsbCancel_.guiStyle) && QuestManager.shared.actableGUI("shop_deco_cancel"))
        {
            hideBuyDecoWindow();
        }

        GUI.depth = 0;
    }
    
    /// <summary>
    /// Lookups only. loadInventoryFishUI and releaseInventoryFishUI must list the same styles, so a
    /// style added here needs a line in both.
    /// </summary>
    public void initInventoryFishUI()
    {
        pIcoGrow_ = GUIManager.shared.getUIStyle("s_icon_growth");
        pBarGaugeStyle_ = GUIManager.shared.getUIStyle("s_BarGaugeStyle_fishinfo");
        pBarBGStyle_    = GUIManager.shared.getUIStyle("s_BarBGStyle_fishinfo");
        pNanum16WhiteMC_ = GUIManager.shared.getUIStyle("s_nanum16WhiteMC");
        pMoveTankBtn_ = GUIManager.shared.getUIStyle("s_movetank");
        pSellBtn_ = GUIManager.shared.getUIStyle("s_btn_sell");
        pCloseBtn_ = GUIManager.shared.getUIStyle("s_btn_close");
        pSubWindowStyle_ = GUIManager.shared.getUIStyle("s_pop_bg_sc2");
        pSellPopupTitle_ = GUIManager.shared.getUIStyle("s_sell_popup_title");
        pNanum20WhiteMC_ = GUIManager.shared.getUIStyle("s_nanum20WhiteMC");
        pNanum20WhiteML_ = GUIManager.shared.getUIStyle("s_nanum20WhiteML");
        pOKButtonStyle_ = GUIManager.shared.getUIStyle("s_btn_sell");
        pCancelButtonStyle_ = GUIManager.shared.getUIStyle("s_btn_cancel");
        pPopup_ = GUIManager.shared.getUIStyle("s_move_tank_bg");

        /* Move To Main Tank */
        pTankSizeLarge_ = GUIManager.shared.getUIStyle("s_tanksize_large");
        pTankSizeMedium_ = GUIManager.shared.getUIStyle("s_tanksize_medium");
        pTankSizeSmall_ = GUIManager.shared.getUIStyle("s_tanksize_small");
        pNanum16WhiteML_ = GUIManager.shared.getUIStyle("s_nanum16WhiteML");
        pPopClose_ = GUIManager.shared.getUIStyle("s_btn_cancel");
        pNanum20WhiteLC_ = GUIManager.shared.getUIStyle("s_nanum20WhiteLC");
        pSelectedLabel_ = GUIManager.shared.getUIStyle("s_selectedtank_label");
        pCurrTankLabel_ = GUIManager.shared.getUIStyle("s_currtank_label");
        
        // The growth gauge sits 2 units inside its background on every side.
        cGrowthBGRect_ = GUIManager.GetRectAResize(-42f, -69f, 329f, 29f, Anchor.eMC);
        cGrowthGaugeRect_ = GUIManager.GetRectAResize(-40f, -67f, 325f, 25f, Anchor.eMC);
        
        pTankSelectedImage_ = GUIManager.shared.getUIStyle("s_tank_choice");
        pGridImg_ = GUIManager.shared.getUIStyle("breed_texGrid_");
    }

    public void loadInventoryFishUI()
    {
        pIcoGrow_.load();
        pBarGaugeStyle_.load();
        pBarBGStyle_.load();
        pNanum16WhiteMC_.load();
        pMoveTankBtn_.load();
        pSellBtn_.load();
        pCloseBtn_.load();
        pSubWindowStyle_.load();
        pSellPopupTitle_.load();
        pNanum20WhiteMC_.load();
        pNanum20WhiteML_.load();
        pOKButtonStyle_.load();
        pCancelButtonStyle_.load();
        pPopup_.load();
        
        /* Move To Main Tank */
        pTankSizeLarge_.load();
        pTankSizeMedium_.load();
        pTankSizeSmall_.load();
        pNanum16WhiteML_.load();
        pPopClose_.load();
        pNanum20WhiteLC_.load();
        pSelectedLabel_.load();
        pCurrTankLabel_.load();
		pTankSelectedImage_.load();
        pGridImg_.load();
    }

    public void releaseInventoryFishUI()
    {
        pIcoGrow_.release();
        pBarGaugeStyle_.release();
        pBarBGStyle_.release();
        pNanum16WhiteMC_.release();
        pMoveTankBtn_.release();
        pSellBtn_.release();
        pCloseBtn_.release();
        pSubWindowStyle_.release();
        pSellPopupTitle_.release();
        pNanum20WhiteMC_.release();
        pNanum20WhiteML_.release();
        pOKButtonStyle_.release();
        pCancelButtonStyle_.release();
        pPopup_.release();
        
        /* Move To Main Tank */
        pTankSizeLarge_.release();
        pTankSizeMedium_.release();
        pTankSizeSmall_.release();
        pNanum16WhiteML_.release();
        pPopClose_.release();
        pNanum20WhiteLC_.release();
        pSelectedLabel_.release();
        pCurrTankLabel_.release();
		pTankSelectedImage_.release();
        pGridImg_.release();
    }
	
	/// <summary>
	/// Looks up and loads its own two styles each time it opens; releaseNetworkErrorPopup releases
	/// them, so the two calls must stay paired.
	/// </summary>
	public void initNetworkErrorPopup()
	{
		Debug.Log("initNetworkErrorPopup");
        pNetworkErrorWindowStyle_ = GUIManager.shared.getUIStyle("s_pop_bg_sc2");
        pNetworkErrorFontStyle_ = GUIManager.shared.getUIStyle("s_nanum20WhiteMC");
		
        pNetworkErrorWindowStyle_.load();
        pNetworkErrorFontStyle_.load();
		
		pNetworkErrorFontStyle_.guiStyle.wordWrap = true;
		
		bShowNetworkErrorPopup_ = true;
	}
	
	/// <summary>
	/// Clears the popup flag first so OnGUI stops drawing it, releases the styles, and hands
	/// control back to RequestManager through its bRedo_ and bUpdateRequestQueue_ flags.
	/// </summary>
	public void releaseNetworkErrorPopup()
	{
		RequestManager.shared.bRedo_ = true;
		
		bShowNetworkErrorPopup_ = false;
		pNetworkErrorWindowStyle_.release();
		pNetworkErrorFontStyle_.release();
		
		RequestManager.shared.bUpdateRequestQueue_ = true;
	}
    
    /// <summary>
    /// Detail window for an owned fish: sale price, growth for non-baby kinds, and move, sell and
    /// close buttons. The buttons are ignored while the sell or move popup is open, so nothing
    /// under a popup reacts.
    /// </summary>
    public void inventoryFishWindow(int iID)
    {
        GUI.depth = iID;
        GUI.Box(pBuyFishWindowStyle_.rect, string.Empty, pBuyFishWindowStyle_.guiStyle);
        
        if (rtexFish_ != null)
        {
            GUI.DrawTexture(GUIManager.GetRectAResize(-430f, -320f, 512f, 512f, Anchor.eMC), rtexFish_);
        }
        
        GUI.Label(GUIManager.GetRectAResize(-297f, 33f, 221f, 21f, Anchor.eMC), pFishDataForBuying_.sName_, pNanum20WhiteMC_.guiStyle);
        
        GUI.Box(GUIManager.GetRectAResize(-258f, 60f, 56f, 54f, Anchor.eMC), string.Empty, pCoin_.guiStyle);
        
        GUI.Label(GUIManager.GetRectAResize(-195f, 75f, 100f, 22f, Anchor.eMC), pFishInfoForBuying_.getSalePrice().ToString(), pNanum20WhiteML_.guiStyle);
        
        pFishInfoForBuying_.sName_ = GUIManager.GetTextField(pBuyFishNameStyle_.rect, pFishInfoForBuying_.sName_, 8, pBuyFishNameStyle_.guiStyle);
        
        GUI.Box(pRenameTex_.rect, string.Empty, pRenameTex_.guiStyle);
        
        if (!pFishDataForBuying_.sKind_.Contains("Baby"))
        {
            GUI.Box(GUIManager.GetRectAResize(205f, -102f, 81f, 32f, Anchor.eMC), string.Empty, pIcoGrow_.guiStyle);
            
            GUIManager.DrawBarLeft(cGrowthBGRect_, pBarBGStyle_.guiStyle, cGrowthGaugeRect_, pBarGaugeStyle_.guiStyle, pFishInfoForBuying_.getGrowth());
            GUI.Label(GUIManager.GetRectAResize(-42f, -69f, 329f, 29f, Anchor.eMC), pFishInfoForBuying_.iCurrAge_.ToString() + "/" + pFishInfoForBuying_.pData_.iMaxAge_.ToString(), pNanum16WhiteMC_.guiStyle);
        }
        else
        {
            string z_sText = GUIManager.GetText("fish_stalking_satiety_15");
            GUI.Label(GUIManager.GetRectAResize(-56, -100, 355, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
            
            z_sText = GUIManager.GetText("fish_stalking_satiety_11");
            GUI.Label(GUIManager.GetRectAResize(-56, -65, 355, 30, Anchor.eMC), z_sText, pNanum20WhiteMC_.guiStyle);
        }
        
        GUI.Box(pTextBG_.rect, string.Empty, pTextBG_.guiStyle);
        
        string z_sText3 = GUIManager.GetText("sell_price_max") + pFishInfoForBuying_.getMaxSalePrice().ToString() + " " + GUIManager.GetText("string_coins");
        GUI.Label(GUIManager.GetRectAResize(-36, 15, 315, 30, Anchor.eMC), z_sText3, pNanum20WhiteMC_.guiStyle);
        
        z_sText3 = GUIManager.GetText("fish_grow_count") + pFishDataForBuying_.iMaxAge_.ToString() + " " + GUIManager.GetText("fish_grow_count_sub");
        GUI.Label(GUIManager.GetRectAResize(-36, 45, 315, 30, Anchor.eMC), z_sText3, pNanum20WhiteMC_.guiStyle);
        
        z_sText3 = GUIManager.GetText("fish_satiety_time") + TimeManager.shared.getTimeDDHHMM(pFishDataForBuying_.fSatietyTime_);
        GUI.Label(GUIManager.GetRectAResize(-36, 75, 315, 30, Anchor.eMC), z_sText3, pNanum20WhiteMC_.guiStyle);
        
        // Opening the move popup takes a snapshot of the main tanks and preselects the tank
        // currently shown.
        if (GUI.Button(GUIManager.GetRectAResize(-290f, 130f, 181, 94, Anchor.eMC), string.Empty, pMoveTankBtn_.guiStyle) && 
            !bSellWindow_ && !bPopMoveToMainTank_)
        {
            pTanks_ = TankManager.shared.getMainTanks();
            pCurrTank_ = TankManager.shared.getMyCurrTankInfo();
            pMoveToMainTankInfo_ = pCurrTank_;
            bPopMoveToMainTank_ = true;
        }
        
        if (GUI.Button(GUIManager.GetRectAResize(-90f, 130f, 181, 94, Anchor.eMC), string.Empty, pSellBtn_.guiStyle) && 
            !bSellWindow_ && !bPopMoveToMainTank_)
        {
            askSellFish();
        }
        
        if (GUI.Button(GUIManager.GetRectAResize(110f, 130f, 181, 94, Anchor.eMC), string.Empty, pCloseBtn_.guiStyle) && 
            !bSellWindow_ && !bPopMoveToMainTank_)
        {
            destroyAllData();
            
            hideInventoryFishDetail();
        }
    }
    /// <summary>
    /// Fish that are not sellable leave the popup closed.
    /// </summary>
    public void askSellFish()
    {
        if (!pFishInfoForBuying_.isSellable())
        {
            return;
        }
        
        bSellWindow_ = true;
    }
    
    /// <summary>
    /// Removes the fish from the inventory list, FishManager's data and the scene, updates the sell
    /// and fish-count stats, then credits sale price and sale experience through updatePlayerInfos,
    /// which may cause a level-up. The log carries age as current/max and happiness.
    /// </summary>
    public void sellFish()
    {
        ShopManager.shared.removeInventoryFishList(pFishInfoForBuying_);
        FishManager.shared.removeFishInfo(pFishInfoForBuying_);
        FishManager.shared.removeFish(pFishInfoForBuying_);

        StatManager.shared.updateValueWithName("fish_sell", 1);
        StatManager.shared.updateValueWithName("fish", -1);
        
        /* coin ui update */
        shared.updatePlayerInfos(pFishInfoForBuying_.getSalePrice(), 0, pFishInfoForBuying_.pData_.iSaleEXP_, 0, 0, false);
        
        TankManager.shared.updateStatMaxFullValue();

        if (pFishInfoForBuying_.pData_.bCash_)
        {
            J9LogManager.shared.sendLog(J9LogType.eJ9LogSell, pFishInfoForBuying_.pData_.sContentID_, shared.iLevel_, FishManager.shared.getTotalFishCount(), shared.iCoin_, 0, 0, pFishInfoForBuying_.iCurrAge_.ToString() + "/" + pFishInfoForBuying_.pData_.iMaxAge_.ToString(), pFishInfoForBuying_.getHappiness().ToString(), null);
        }
        else
        {
            J9LogManager.shared.sendLog(J9LogType.eJ9LogSell, pFishInfoForBuying_.pData_.sContentID_, shared.iLevel_, FishManager.shared.getTotalFishCount(), shared.iCoin_, 0, 0, pFishInfoForBuying_.iCurrAge_.ToString() + "/" + pFishInfoForBuying_.pData_.iMaxAge_.ToString(), pFishInfoForBuying_.getHappiness().ToString(), null);
        }
    }
    
    /// <summary>
    /// Confirm sells the fish and closes both the popup and the detail window; cancel closes only
    /// the popup.
    /// </summary>
    private void sellWindow(int iID)
    {
        GUI.depth = iID;
        GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
        
        GUI.Box(pSellPopupTitle_.rect, string.Empty, pSellPopupTitle_.guiStyle);
        
        GUI.Label(GUIManager.GetRectAResize(25f, 20f, 200f, 22f, Anchor.eMC), pFishInfoForBuying_.getSalePrice().ToString("###,##0"), pNanum20WhiteML_.guiStyle);
        
        GUI.Label(GUIManager.GetRectAResize(25f, 70f, 200f, 22f, Anchor.eMC), pFishInfoForBuying_.getMaxSalePrice().ToString("###,##0"), pNanum20WhiteML_.guiStyle);
        
        if (GUI.Button(GUIManager.GetRectAResize(-201f, 116f, 181, 94, Anchor.eMC), string.Empty, pOKButtonStyle_.guiStyle))
        {
            sellFish();
            
            bSellWindow_ = false;
            
            destroyAllData();
            
            hideInventoryFishDetail();
        }
        
        if (GUI.Button(GUIManager.GetRectAResize(-16f, 116f, 181, 94, Anchor.eMC), string.Empty, pCancelButtonStyle_.guiStyle))
        {
            bSellWindow_ = false;
        }
    }

    /// <summary>
    /// Horizontal tank picker for moving the shown fish. Each card is 286 units wide in a content
    /// rect of iTankCount x 286; a tap selects a card unless the touch moved, which is a scroll
    /// drag, or input is blocked. The move button refuses a full target by raising the full alert.
    /// </summary>
    private void MoveToMainTankPopup(int iID)
	{
        GUI.skin = GUIManager.shared.pSkin_;
        GUI.Box(pPopup_.rect, string.Empty, pPopup_.guiStyle);
		GUI.Box(GUIManager.GetRectAResize(70, 426, 810, 2, Anchor.eUL), string.Empty, pGridImg_.guiStyle);
		FishInfo pFI = pFishInfoForBuying_;
		iTankCount = pTanks_.Count;

		if(!bSelectedTankIsFull_)
		{
			// While the full alert is up, the scroll view is begun with false as its last
			// argument.
			UIView.BeginScrollView(rPlayerScrollViewRect_, ref vScrollPos_, GUIManager.GetRectAResize(0, 0, iTankCount * 286, 290, Anchor.eUL), true);
		}
		else
		{
			UIView.BeginScrollView(rPlayerScrollViewRect_, ref vScrollPos_, GUIManager.GetRectAResize(0, 0, iTankCount * 286, 290, Anchor.eUL), false);
		}

		int i = 0;
		
		foreach (TankInfo pTank in pTanks_)
		{
			GUIStyle z_pTankStyle;
			
			if (pTank.sSize_ == "Large")
				z_pTankStyle = pTankSizeLarge_.guiStyle;
			else if (pTank.sSize_ == "Medium")
				z_pTankStyle = pTankSizeMedium_.guiStyle;
			else
				z_pTankStyle = pTankSizeSmall_.guiStyle;
			
			if (GUI.Button(GUIManager.GetRectAResize(0+i, 37, 276, 191, Anchor.eUL), string.Empty, z_pTankStyle) && !InteractionManager.IsTouchMoved() && bTakeInput_)
			{
				pMoveToMainTankInfo_ = pTank;
			}

			if(pMoveToMainTankInfo_ == pTank)
			{
				GUI.Box(GUIManager.GetRectAResize(196 + i, 0, 80, 33, Anchor.eUL), string.Empty, pSelectedLabel_.guiStyle);
				GUI.Box(GUIManager.GetRectAResize(i, 37, 276, 191, Anchor.eUL), string.Empty, pTankSelectedImage_.guiStyle);
			}

			if(pCurrTank_ == pTank)
			{
				GUI.Box(GUIManager.GetRectAResize(0+i, 0, 80, 33, Anchor.eUR), string.Empty, pCurrTankLabel_.guiStyle);
			}

			string z_sFish, z_sDeco;
			
			int iFishCountTemp = FishManager.shared.getFishCountOf(pTank.sID_);
			string fishcountTEMP = iFishCountTemp.ToString();
			string strting = " / ";
			int iMaxFishCountTemp = TankManager.shared.getMaxFishCountOf(pTank.sID_);
			z_sFish = fishcountTEMP + strting + iMaxFishCountTemp.ToString();
			GUI.Label(GUIManager.GetRectAResize(200+i, 132, 100, 20, Anchor.eUL), z_sFish, pNanum16WhiteML_.guiStyle);
			
			int iDecoCountTemp = DecoManager.shared.getDecoCountOf(pTank.sID_);
			string decocountTEMP = iDecoCountTemp.ToString();
			string string2 = " / ";
			int iMaxDecoCountTemp = TankManager.shared.getMaxDecoCountOf(pTank.sID_);
			z_sDeco = decocountTEMP + string2 + iMaxDecoCountTemp.ToString();
			GUI.Label(GUIManager.GetRectAResize(200+i, 166, 100, 20, Anchor.eUL), z_sDeco, pNanum16WhiteML_.guiStyle);

			GUI.Label(GUIManager.GetRectAResize(130+i, 97, 100, 25, Anchor.eUL), pTank.sName_, pNanum20WhiteLC_.guiStyle);

			i += 286;
		}
		GUI.EndScrollView();

		
		if (GUI.Button(GUIManager.GetRectAResize(213, 118, 181, 94, Anchor.eMC), string.Empty, pMoveTankBtn_.guiStyle))
		{
		    // With no tank selected the click is ignored.
		    if (pMoveToMainTankInfo_ == null)
		    {
		        return;
		    }
		    
		    // A target whose fish count has reached its maximum is refused.
		    if (FishManager.shared.getFishCountOf(pMoveToMainTankInfo_.sID_) >= TankManager.shared.getMaxFishCountOf(pMoveToMainTankInfo_.sID_))
		    {
		        bSelectedTankIsFull_ = true;
		    }
		    else
		    {
				// Choosing the fish's own tank skips the reassignment but still takes the fish out
				// of the inventory list and closes both windows.
				if (pFI.sMainTank_ != pMoveToMainTankInfo_.sID_)
		        {
					pFI.sMainTank_ = pMoveToMainTankInfo_.sID_;
					FishManager.shared.updateFish(pFI);
		            // When the target is the tank on screen the fish is also added to the scene;
		            // its hunger timer restarts unless bInventoryMoveAngry is set.
		            if (pMoveToMainTankInfo_ == TankManager.shared.getMyCurrTankInfo())
		            {
						if(!pFI.bInventoryMoveAngry)
						{
							pFI.fHungryTime_ = 0f;
						}
						FishManager.shared.addFish(pFI);
		            }
		        }
		        
		        ShopManager.shared.removeInventoryFishList(pFishInfoForBuying_);
		        
		        bPopMoveToMainTank_ = false;
		        pMoveToMainTankInfo_ = null;
		        
                TankManager.shared.updateStatMaxFullValue();
		        destroyAllData();
		        hideInventoryFishDetail();
		    }
		}
		
		// Close clears the selection and the full alert together.
		if (GUI.Button(GUIManager.GetRectAResize(-407, 118, 181, 94, Anchor.eMC), string.Empty, pPopClose_.guiStyle))
		{
		    bSelectedTankIsFull_ = false;
		    bPopMoveToMainTank_ = false;
		    pMoveToMainTankInfo_ = null;
		}
	}

    /// <summary>
    /// Only clears the alert flag; the move-tank popup underneath stays open.
    /// </summary>
    public void showFullAlert(int iID)
    {
        GUI.depth = 0;
        GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(259, 295, 400, 25, Anchor.eUL), GUIManager.GetText("tank_fish_full"), pNanum20WhiteMC_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(259, 355, 400, 25, Anchor.eUL), GUIManager.GetText("tank_upgrade_or_buy"), pNanum20WhiteMC_.guiStyle);
        
        if (GUI.Button(GUIManager.GetRectAResize(370f, 438f, 181, 94, Anchor.eUL), string.Empty, pPopClose_.guiStyle))
        {
            SFXManager.shared.play(SFXKey.eButtonClick);
            bSelectedTankIsFull_ = false;
        }
    }
    
    /// <summary>
    /// Offers a single button that releases the styles it drew with and quits; the alert cannot be
    /// dismissed to keep playing.
    /// </summary>
    public void logoutQuitWindow(int iID)
    {
        GUI.depth = -100;
        GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(259, 295, 400, 25, Anchor.eUL), GUIManager.GetText("player_state_logout"), pNanum20WhiteMC_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(259, 355, 400, 25, Anchor.eUL), GUIManager.GetText("player_state_aqua_exit"), pNanum20WhiteMC_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(370f, 438f, 181, 94, Anchor.eUL), string.Empty, pCloseBtn_.guiStyle))
        {
            pSubWindowStyle_.release();
            pNanum20WhiteMC_.release();
            pCloseBtn_.release();
            
            Application.Quit();
        }
    }
    public void playerChangedQuitWindow(int iID)
    {
        GUI.depth = -100;
        GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(259, 295, 400, 25, Anchor.eUL), GUIManager.GetText("player_state_change"), pNanum20WhiteMC_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(259, 355, 400, 25, Anchor.eUL), GUIManager.GetText("player_state_aqua_exit"), pNanum20WhiteMC_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(370f, 438f, 181, 94, Anchor.eUL), string.Empty, pCloseBtn_.guiStyle))
        {
            pSubWindowStyle_.release();
            pNanum20WhiteMC_.release();
            pCloseBtn_.release();
            
            Application.Quit();
        }
    }
    /// <summary>
    /// Releases the three styles that setLoggedInOnOtherDevice loaded, then quits.
    /// </summary>
    public void loggedInOnOtherDeviceQuitWindow(int iID)
    {
        GUI.depth = -100;
        GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(259, 295, 400, 25, Anchor.eUL), GUIManager.GetText("player_state_different_access"), pNanum20WhiteMC_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(259, 355, 400, 25, Anchor.eUL), GUIManager.GetText("player_state_aqua_exit"), pNanum20WhiteMC_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(370f, 438f, 181, 94, Anchor.eUL), string.Empty, pCloseBtn_.guiStyle))
        {
            pSubWindowStyle_.release();
            pNanum20WhiteMC_.release();
            pCloseBtn_.release();
            
            Application.Quit();
        }
    }
    
    /// <summary>
    /// Shows the oldest queued notification; closing removes it and the next one appears on the
    /// following pass. Styles are released only when the last one closes, matching the load in
    /// gotPushNotification.
    /// </summary>
    public void notificationWindow(int iID)
    {
        if (pNotifications_.Count <= 0)
        {
            return;
        }
    

        NotificationInfo pNoti = (NotificationInfo) pNotifications_[0];
        GUI.depth = -100;
        GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(259, 295, 400, 25, Anchor.eUL), "NOTIFICATION", pNanum20WhiteMC_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(259, 355, 400, 25, Anchor.eUL), pNoti.sContent_, pNanum20WhiteMC_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(370f, 438f, 181, 94, Anchor.eUL), string.Empty, pCloseBtn_.guiStyle))
        {
            pNotifications_.Remove(pNoti);
            if (pNotifications_.Count <= 0)
            {
                pSubWindowStyle_.release();
                pNanum20WhiteMC_.release();
                pCloseBtn_.release();
            }
        }
    }
    #endregion
    
    #region Exchange Info
    /// <summary>
    /// pF must not be null, since its ID is copied into sCurrFood_, which the next upload sends as
    /// defaultfood.
    /// </summary>
    public void setFood(FoodInfo pF)
    {
        pCurrFood_ = pF;
        sCurrFood_ = pCurrFood_.sID_;
        updatePlayerInfo();
    }
    
    /// <summary>
    /// The getX methods add a delta and the setX methods overwrite; none checks for a negative
    /// total, and each only arms the debounced upload.
    /// </summary>
    public void getCoin(int iCoin)
    {
        iCoin_ += iCoin;
        updatePlayerInfo();
    }
    
    public void setCoin(int iCoin)
    {
        iCoin_ = iCoin;
        updatePlayerInfo();
    }
	
	public void getCash(int iCash)
    {
        iCash_ += iCash;
        updatePlayerInfo();
    }
    
    public void setCash(int iCash)
    {
        iCash_ = iCash;
        updatePlayerInfo();
    }
    
    /// <summary>
    /// Adds reputation, then lets checkPopLevelUp handle any level change before arming the upload.
    /// </summary>
    public void getPop(int iPop)
    {
        iPopExp_ += iPop;
        checkPopLevelUp();
        
        updatePlayerInfo();
    }
    
    /// <summary>
    /// Compares the reputation level before and after adjustPopLevel; on a change it plays a sound
    /// and logs the new level.
    /// </summary>
    public void checkPopLevelUp()
    {
        int iOrgLevel = iPopLevel_;
        
        adjustPopLevel();
        
        if (iPopLevel_ != iOrgLevel)
        {
            print("pop level up!!");
            SFXManager.shared.play(SFXKey.eCheer);
            J9LogManager.shared.sendLog(J9LogType.eJ9LogLevelUp, "6_2_" + iPopLevel_.ToString(), FishManager.shared.getTotalFishCount(), DecoManager.shared.getTotalDecoCount(), iCoin_, iCash_, FriendManager.shared.getFriendCount(), null, null, null);
        }
    }

    /// <summary>
    /// Ring hearts and negative amounts are added without limit. Other gains apply only below the
    /// level cap and stop at it. Example with cap 50: 45 + 10 gives 50, while 55 + 10 stays 55.
    /// </summary>
    public void getHeart(int iHeart, bool bRingHeart)
    {
        if (bRingHeart || iHeart < 0)
        {
            iHeart_ += iHeart;
        }
        else
        {
            if (iHeart_ < pHeartTable_[iLevel_ - 1])
            {
                iHeart_ = Mathf.Min(pHeartTable_[iLevel_ - 1], iHeart_ + iHeart);
            }
        }
        
        updatePlayerInfo();
    }
    /// <summary>
    /// Overwrites the heart count with no cap check.
    /// </summary>
    public void setHeart(int iHeart)
    {
        iHeart_ = iHeart;
        updatePlayerInfo();
    }
	/// <summary>
	/// Raises hearts to the target by adding the positive difference as ring hearts; a target below
	/// the current count changes nothing. The bool parameter is not read.
	/// </summary>
	public void setHeart(int iHeart, bool bRingHeart)
	{
        getHeart(Mathf.Max(0, iHeart - iHeart_), true);
	}
    
    /// <summary>
    /// Adds experience and runs checkLevelUp before arming the upload, so a level-up window opens
    /// right away.
    /// </summary>
    public void getExp(int iExp)
    {
        iExp_ += iExp;
        checkLevelUp();
        
        updatePlayerInfo();
    }
    
    /// <summary>
    /// Applies cash, coins and hearts as one change with the same heart rule as getHeart, then arms
    /// a single upload.
    /// </summary>
    public void getSetItem(int iCash, int iHeart, int iCoin, bool bRingHeart)
    {
        iCash_ += iCash;
        iCoin_ += iCoin;
        if (bRingHeart || iHeart < 0)
        {
            iHeart_ += iHeart;
        }
        else
        {
            if (iHeart_ < pHeartTable_[iLevel_ - 1])
            {
                iHeart_ = Mathf.Min(pHeartTable_[iLevel_ - 1], iHeart_ + iHeart);
            }
        }
        
        updatePlayerInfo();
    }
    
    /// <summary>
    /// Compares the level before and after adjustLevel. On a level-up hearts refill to the new cap
    /// and any hearts above the old cap stay on top. Example: old cap 50, new cap 60, 62 hearts
    /// give 60 + 12 = 72; 30 hearts give 60. Gaining several levels at once still produces one
    /// window and one grant.
    /// </summary>
    public void checkLevelUp()
    {
        int iOrgLevel = iLevel_;
        
        adjustLevel();
        
        if (iLevel_ != iOrgLevel)
        {
            int iOverHeart = iHeart_ - pHeartTable_[iOrgLevel - 1];
            
            iHeart_ = pHeartTable_[iLevel_ - 1];
            
            if (iOverHeart > 0)
            {
                iHeart_ += iOverHeart;
            }
            
			StatManager.shared.updateValueWithName("level", iLevel_);
 
 			showWindowLevelUp();

            // Grants 2 cash per level-up event. This nested call adds no experience, so its own
            // checkLevelUp finds no change and the recursion stops there.
            updatePlayerInfos(0, 2, 0, 0, 0, false);
            J9LogManager.shared.sendLog(J9LogType.eJ9LogLevelUp, "6_1_" + iLevel_.ToString(), FishManager.shared.getTotalFishCount(), DecoManager.shared.getTotalDecoCount(), iCoin_, iCash_, FriendManager.shared.getFriendCount(), null, null, null);
        }
    }
    
    /// <summary>
    /// Applies several deltas at once, then runs both level checks and arms the upload. iPop
    /// defaults to 0 and bAdjustHeart to false; adjustHeart has an empty body.
    /// </summary>
    public void updatePlayerInfos(int iCoin, int iCash, int iExp, int iHeart, int iPop = 0, bool bAdjustHeart = false)
    {
        if (iCoin > 0) {
	        print("got coin : " + iCoin);
        }
        iCoin_ += iCoin;
        iCash_ += iCash;
        iExp_ += iExp;
        if(!shared.bHeartForFull_) {
			iHeart_ += iHeart;
		}
		else {
			iHeart_ = pHeartTable_[iLevel_ - 1];
			shared.bHeartForFull_ = false;
		}
        iPopExp_ += iPop;
        
        checkLevelUp();
        checkPopLevelUp();
        
        if (bAdjustHeart)
        {
            adjustHeart();
        }
        
        updatePlayerInfo();
    }
    
    /// <summary>
    /// Same deltas without the bHeartForFull_ handling and without arming the upload itself; a
    /// level-up inside checkLevelUp still arms it through updatePlayerInfos.
    /// </summary>
    public void updatePlayerInfosDontUpdate(int iCoin, int iCash, int iExp, int iHeart, int iPop, bool bAdjustHeart)
    {
        iCoin_ += iCoin;
        iCash_ += iCash;
        iPopExp_ += iPop;
        iHeart_ += iHeart;
        iExp_ += iExp;
        
        checkLevelUp();
        checkPopLevelUp();
        
        if (bAdjustHeart)
        {
            adjustHeart();
        }
    }
    
    /// <summary>
    /// Finds i where pExpTable_[i] &lt;= iExp_ &lt; pExpTable_[i + 1] and sets level i + 1, so the
    /// level can also fall when experience drops. Level 99 returns early. Experience below slot 0,
    /// or at or above slot 99, matches nothing and leaves the level unchanged.
    /// </summary>
    public void adjustLevel()
    {
        if (iLevel_ == 99)
        {
            print("Max Level");
            return;
        }

        for (int i = 0; i < 99; i++)
        {
            if (iExp_ >= pExpTable_[i] && iExp_ < pExpTable_[i + 1])
            {
                iLevel_ = i + 1;
                break;
            }
        }
    }
    
    /// <summary>
    /// Same search on the reputation table with iPopExp_.
    /// </summary>
    public void adjustPopLevel()
    {
        if (iPopLevel_ == 99)
        {
            print("Max Pop Level");
            return;
        }
        
        for (int i = 0; i < 99; i++)
        {
            if (iPopExp_ >= pPopExpTable_[i] && iPopExp_ < pPopExpTable_[i + 1])
            {
                iPopLevel_ = i + 1;
                break;
            }
        }
    }
    
    public void adjustHeart()
    {
    }

    /// <summary>
    /// Clears every PlayerPrefs key, including the stored key, member number and nickname.
    /// </summary>
    public void reset()
    {
        PlayerPrefs.DeleteAll();
    }
    
    public void resetComplete()
    {
        Plugin.Quit();
    }
    
    /// <summary>
    /// show and hide toggle coins, hearts and the cheat flag only; player and tank info are set
    /// elsewhere.
    /// </summary>
    public void show()
    {
        showCoin(true);
        showHeart(true);
        showCheat(true);
    }
    
    public void hide()
    {
        showCoin(false);
        showHeart(false);
        showCheat(false);
    }

    /// <summary>
    /// Loads or releases only when the state really changes, so repeated calls with the same value
    /// keep loads and releases balanced.
    /// </summary>
    public void showCoin(bool bShow)
    {
        if (!bShowCoin_ && bShow)
        {
            pCoinBGStyle_.load();
            pCoinStyle_.load();
            pCashStyle_.load();
        }
        else if (bShowCoin_ && !bShow)
        {
            pCoinBGStyle_.release();
            pCoinStyle_.release();
            pCashStyle_.release();
        }
        
        bShowCoin_ = bShow;
    }

    public void showHeart(bool bShow)
    {
        if (!bShowHeart_ && bShow)
        {
            pHeartBG_.load();
            pHeartGauge_.load();
            pHeartTextStyle_.load();
        }
        else if (bShowHeart_ && !bShow)
        {
            pHeartBG_.release();
            pHeartGauge_.release();
            pHeartTextStyle_.release();
        }
        
        bShowHeart_ = bShow;
    }

    /// <summary>
    /// Tank info always follows player info here; loadFriendInfo turns it off again after calling
    /// this while visiting.
    /// </summary>
    public void showPlayerInfo(bool bShow)
    {
        if (!bShowPlayerInfo_ && bShow)
        {
            pPlayerInfoStyle_.load();
            pLevelStyle_.load();
            pExpGauge_.load();
            pExpTextStyle_.load();
            pBonusBG_.load();
            pBonusGauge_.load();
            pBonusText_.load();
            pCurrBonusTextStyle_.load();
            
            pBonusText2_.load();
            pBonusCoin_.load();
            pBonusCount_.load();
			
            pHeartPlus_.load();
			pRingPlus_.load();
        }
        else if (bShowPlayerInfo_ && !bShow)
        {
            pPlayerInfoStyle_.release();
            pLevelStyle_.release();
            pExpGauge_.release();
            pExpTextStyle_.release();
            pBonusBG_.release();
            pBonusGauge_.release();
            pBonusText_.release();
            pCurrBonusTextStyle_.release();
            
            pBonusText2_.release();
            pBonusCoin_.release();
            pBonusCount_.release();
			
            pHeartPlus_.release();
			pRingPlus_.release();
        }
        
        bShowPlayerInfo_ = bShow;
        showTankInfo(bShow);
    }
    
    public void showTankInfo(bool bShow)
    {
        if (!bShowTankInfo_ && bShow)
        {
            pTankInfoStyle_.load();
            pTankNameStyle_.load();
            pFishCountStyle_.load();
            pFishMaxCountStyle_.load();
        }
        else if (bShowTankInfo_ && !bShow)
        {
            pTankInfoStyle_.release();
            pTankNameStyle_.release();
            pFishCountStyle_.release();
            pFishMaxCountStyle_.release();
        }
        
        bShowTankInfo_ = bShow;
    }

    public void showCheat(bool bShow) {
        bShowCheat_ = bShow;
    }
    
    /// <summary>
    /// Opens the buy window for a catalog fish. A new FishInfo is made and its preview spawned, a
    /// 512 x 512 temporary render texture with a 16 bit depth buffer is attached to pFishCam_, and
    /// the first default eye texture is loaded. hideBuyFishWindow must undo each step.
    /// </summary>
    public void showFishDetail(string sKind)
    {
        pFishDataForBuying_ = FishManager.GetFishData(sKind);
        pFishInfoForBuying_ = new FishInfo(pFishDataForBuying_);
        
        duplicateFishObject();
        
        pBackground_.load();
        pBuyFishWindowStyle_.load();
        pBuyFishNameStyle_.load();
        pBuyFishInfoTextStyle_.load();
        pRenameTex_.load();
        pTextBG_.load();
        pCoin_.load();
        pCash_.load();
        gsbBuy_.load();
        gsbCancel_.load();
        gsbEyeSelLeft_.load();
        gsbEyeSelRight_.load();
        pAlarmLOn_.load();
        pAlarmLOff_.load();
        
        rtexFish_ = RenderTexture.GetTemporary(512, 512, 16, RenderTextureFormat.ARGB32);
        rtexFish_.anisoLevel = 0;
        rtexFish_.isPowerOfTwo = true;
        
        pFishCam_.targetTexture = rtexFish_;
        
        pFishCam_.gameObject.SetActive(true);
        
        iEyeIdx_ = 0;
        ArrayList z_arr = FishManager.GetDefaultEyeDatas();
        // Starts on the first default eye, matching iEyeIdx_ 0.
        AccData z_pAcc = (AccData) z_arr[iEyeIdx_];
        pEyeTex_ = (Texture2D) DataManager.GetResource("Shop/Acc/" + z_pAcc.sImageName_, typeof(Texture2D));
        
        bBuyFishWindow_ = true;
    }
    
    /// <summary>
    /// Detaches the camera before returning the temporary texture so the camera never draws into a
    /// released texture, then unloads unused assets.
    /// </summary>
    public void hideBuyFishWindow()
    {
        pBackground_.release();
        pBuyFishWindowStyle_.release();
        pBuyFishNameStyle_.release();
        pBuyFishInfoTextStyle_.release();
        pRenameTex_.release();
        pTextBG_.release();
        pCoin_.release();
        pCash_.release();
        gsbBuy_.release();
        gsbCancel_.release();
        gsbEyeSelLeft_.release();
        gsbEyeSelRight_.release();
        pAlarmLOn_.release();
        pAlarmLOff_.release();
        
        pFishCam_.targetTexture = null;
        pFishCam_.gameObject.SetActive(false);

        RenderTexture.ReleaseTemporary(rtexFish_);
        rtexFish_ = null;
        bBuyFishWindow_ = false;
        
        AquaringManager.UnloadUnusedResources();
    }
    
    #region Web GiftBox
    
    /// <summary>
    /// Prepares the gift popup. Deco, set and food data are found by kind, cash data by name; a
    /// food match whose image name contains "normal" is looked up again by image name. bThank
    /// switches the popup to a thank-you reply, and iPrice is the price shown for cash items.
    /// </summary>
    public void showGiftDetailPopup(GiftState eGiftState, string sKind, string sName, int iPrice, bool bThank)
    {
        bThanksMessage_ = bThank;
        iGiftBuyPrice_ = iPrice;
        if (eGiftState == GiftState.eDeco)
        {
			Debug.Log("############## Kind : " + sKind);
            pDecoDataForBuying_ = DecoManager.GetDecoData(sKind);
            if (pDecoDataForBuying_.pImage_ == null)
            {
                pDecoDataForBuying_.loadImage();
            }
        }
        else if (eGiftState == GiftState.eSet)
        {
            pSetDataForBuying_ = ShopManager.GetSetData(sKind);
            if (pSetDataForBuying_.pImage_ == null)
            {
                pSetDataForBuying_.loadImage();
            }
        }
        else if (eGiftState == GiftState.eCash)
        {
            pCashDataForBuying_ = ShopManager.GetCashData(sName);
            if (pCashDataForBuying_.pImage_ == null)
            {
                pCashDataForBuying_.loadImage();
            }
        }
        else if (eGiftState == GiftState.eFood)
        {
            pFoodDataForBuying_ = GetFoodData(sKind);
			if(pFoodDataForBuying_.sImageName_.Contains("normal")) {
				pFoodDataForBuying_ = GetFoodDataImage(sKind);
			}
			 
            if (pFoodDataForBuying_.pImage_ == null)
            {
                pFoodDataForBuying_.loadImage();
            }
        }
        
        eGiftState_ = eGiftState;
        // getGiftItemID returns a fixed text instead of a number when no gift item has this name,
        // and updateGiftPost later sends that value as giftid.
        sSendGiftItemID_ = getGiftItemID(sName);
        
        pGiftTitleBG_.load();
        pGiftTitleText_.load();
        pGiftPostBtn_.load();
        pGiftGetBtn_.load();
        pGiftMessageBG_.load();
        pNanum16_.load();
        pBackground_.load();
        pBuyFishWindowStyle_.load();
        pBuyFishNameStyle_.load();
        pBuyFishInfoTextStyle_.load();
        pTextBG_.load();
        pCoin_.load();
        pCash_.load();
        gsbBuy_.load();
        gsbCancel_.load();
        pBtnOK_.load();
        pGiftTitleThankText_.load();
        pGiftHintBG_.load();
        pNimoImage_.load();
        // Word wrap is turned on for the shared 20 point style while the popup is open and off
        // again in hideGiftDetailPopup, which affects every window drawing with that style in
        // between.
        pNanum20WhiteMC_.guiStyle.wordWrap = true;
        
        bGiftPopupOpen_ = true;
    }
    
    public void hideGiftDetailPopup()
    {
        pGiftTitleBG_.release();
        pGiftTitleText_.release();
        pGiftPostBtn_.release();
        pGiftGetBtn_.release();
        pGiftMessageBG_.release();
        pNanum16_.release();
        pBackground_.release();
        pBuyFishWindowStyle_.release();
        pBuyFishNameStyle_.release();
        pBuyFishInfoTextStyle_.release();
        pTextBG_.release();
        pCoin_.release();
        pCash_.release();
        gsbBuy_.release();
        gsbCancel_.release();
        pBtnOK_.release();
        pGiftTitleThankText_.release();
        pGiftHintBG_.release();
        pNimoImage_.release();
        pNanum20WhiteMC_.guiStyle.wordWrap = false;
        
        bGiftPopupOpen_ = false;
    }
    
    /// <summary>
    /// Opening this popup also asks HistoryManager to refresh its gift list.
    /// </summary>
    public void showGetGiftCompletePopupDetail()
    {
        pSubWindowStyle_.load();
        pGiftSuccessTitleBG_.load();
        pGiftGetTitleText_.load();
        pTextWhite20MC_.load();
        pBtnInventory_.load();
        pOKButtonStyle_.load();
        pBtnOK_.load();
        
        bGetGiftComplete_ = true;
        HistoryManager.shared.checkGiftItemList();
    }
    public void hideGetGiftCompltetPopupDetail()
    {
        bGetGiftComplete_ =false;
        
        pSubWindowStyle_.release();
        pGiftSuccessTitleBG_.release();
        pGiftGetTitleText_.release();
        pTextWhite20MC_.release();
        pBtnInventory_.release();
        pOKButtonStyle_.release();
        pBtnOK_.release();
    }
    #region T-Store Buy Item Popup Detail
    /// <summary>
    /// Loads the styles showItemBuyPopup draws; hideTstoreBuyItemDetailPopup releases the same
    /// seven.
    /// </summary>
    public void showTstoreBuyItemDetailPopup()
    {
        pNanum32WhiteMC_.load();
        pSubWindowStyle_.load();
        pGiftSuccessTitleBG_.load();
        pGiftGetTitleText_.load();
        pTextWhite20MC_.load();
        pCancelBtnStyle_.load();
        pBtnOK_.load();
        
        TstoreItemBuyPopup_ = true;
    }
    public void hideTstoreBuyItemDetailPopup()
    {
        TstoreItemBuyPopup_ = false;
        
        pNanum32WhiteMC_.release();
        pSubWindowStyle_.release();
        pGiftSuccessTitleBG_.release();
        pGiftGetTitleText_.release();
        pTextWhite20MC_.release();
        pCancelBtnStyle_.release();
        pBtnOK_.release();
    }
    #endregion
    
    #region Remove Post Method
    
    /// <summary>
    /// Remembers which post to delete; showRemovePostPopup sends that ID when the delete button is
    /// pressed.
    /// </summary>
    public void showRemovePostPopupDetail(int iInstanceID)
    {
        iDeleteGiftInstanceID_ = iInstanceID;
  
        pSubWindowStyle_.load();
        pGiftSuccessTitleBG_.load();
        pGiftRemovePostText_.load();
        pDeleteBtn_.load();
        pCloseBtn_.load();
        pTextWhite20MC_.load();
        
        bRemovePost_ = true;
    }
    
    public void hideRemovePostPopupDetail()
    {
        bRemovePost_ = false;
        pSubWindowStyle_.release();
        pGiftSuccessTitleBG_.release();
        pGiftRemovePostText_.release();
        pDeleteBtn_.release();
        pCloseBtn_.release();
        pTextWhite20MC_.release();
    }
    
    #endregion
    
    #region Thank Methods
    
    /// <summary>
    /// Opens the deco buy window; unlike the fish window it makes no preview object or render
    /// texture.
    /// </summary>
    public void showDecoDetail(string sKind)
    {
        pDecoDataForBuying_ = DecoManager.GetDecoData(sKind);
        
        pBackground_.load();
        pBuyFishWindowStyle_.load();
        pBuyFishNameStyle_.load();
        pBuyFishInfoTextStyle_.load();
        pTextBG_.load();
        pCoin_.load();
        pCash_.load();
        gsbBuy_.load();
        gsbCancel_.load();
        
        bBuyDecoWindow_ = true;
    }
    
    public void hideBuyDecoWindow()
    {
        pBackground_.release();
        pBuyFishWindowStyle_.release();
        pBuyFishNameStyle_.release();
        pBuyFishInfoTextStyle_.release();
        pTextBG_.release();
        pCoin_.release();
        pCash_.release();
        gsbBuy_.release();
        gsbCancel_.release();
        
        bBuyDecoWindow_ = false;
        
        AquaringManager.UnloadUnusedResources();
    }
    /// <summary>
    /// bResult picks the success or failure text, and on success the OK button also deletes the
    /// post in iDeleteGiftInstanceID_.
    /// </summary>
    public void showThankMessageWindow(bool bResult)
    {
        bGiftResult_ = bResult;
        
        pSubWindowStyle_.load();
        pGiftSuccessTitleBG_.load();
        pGiftThankTitleText_.load();
        pDescStyle_.load();
        pGiftFailTitleText_.load();
        pBtnOK_.load();
        
        bGiftthankCompletePopup_ = true;
    }
    public void hideThankMessageWindow()
    {
        bGiftthankCompletePopup_ = false;
        
        pSubWindowStyle_.release();
        pGiftSuccessTitleBG_.release();
        pGiftThankTitleText_.release();
        pDescStyle_.release();
        pGiftFailTitleText_.release();
        pBtnOK_.release();
    }
    #endregion
    
    /// <summary>
    /// Unlike showFishDetail this keeps the owned FishInfo, so edits in the window change that
    /// fish. It also loads the inventory style set that hideInventoryFishDetail releases.
    /// </summary>
    public void showInventoryFishDetail(FishInfo pFI)
    {
        pFishDataForBuying_ = FishManager.GetFishData(pFI.pData_.sKind_);
        pFishInfoForBuying_ = pFI;
        
        duplicateInventoryFishObject();
        
        pBackground_.load();
        pBuyFishWindowStyle_.load();
        pBuyFishNameStyle_.load();
        pBuyFishInfoTextStyle_.load();
        pRenameTex_.load();
        pTextBG_.load();
        pCoin_.load();
        pCash_.load();
        
        loadInventoryFishUI();
        
        rtexFish_ = RenderTexture.GetTemporary(512, 512, 16, RenderTextureFormat.ARGB32);
        rtexFish_.anisoLevel = 0;
        rtexFish_.isPowerOfTwo = true;
        
        pFishCam_.targetTexture = rtexFish_;
        
        pFishCam_.gameObject.SetActive(true);
        
        bShowInventoryFishDetail_ = true;
    }
    
    public void hideInventoryFishDetail()
    {
        pBackground_.release();
        pBuyFishWindowStyle_.release();
        pBuyFishNameStyle_.release();
        pBuyFishInfoTextStyle_.release();
        pRenameTex_.release();
        pTextBG_.release();
        pCoin_.release();
        pCash_.release();
        
        releaseInventoryFishUI();
        
        pFishCam_.targetTexture = null;
        pFishCam_.gameObject.SetActive(false);

        RenderTexture.ReleaseTemporary(rtexFish_);
        rtexFish_ = null;
        bShowInventoryFishDetail_ = false;
        
        AquaringManager.UnloadUnusedResources();
    }
    
    /// <summary>
    /// Charges cash or coins by bCash_ and grants iBuyEXP_ through updatePlayerInfos, which can
    /// level up. Then it adds the fish to the scene and as a new fish, counts the purchase under a
    /// stat named with a three-digit ID such as fish_buy_007, and refreshes the tank's full value.
    /// </summary>
    public void buyFish()
    {
        SFXManager.shared.play(SFXKey.ePay);

        if (pFishDataForBuying_.bCash_)
        {
            shared.updatePlayerInfos(0, -pFishDataForBuying_.getStorePrice(), pFishDataForBuying_.iBuyEXP_, 0, 0, false);
            J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, pFishDataForBuying_.sContentID_, iLevel_, FishManager.shared.getTotalFishCount(), iCoin_, iCash_, pFishDataForBuying_.getStorePrice(), null, null, null);
        }
        else
        {
            shared.updatePlayerInfos(-pFishDataForBuying_.getStorePrice(), 0, pFishDataForBuying_.iBuyEXP_, 0, 0, false);
            J9LogManager.shared.sendLog(J9LogType.eJ9LogGet, pFishDataForBuying_.sContentID_, 0, iLevel_, FishManager.shared.getTotalFishCount(), 0, 0, null, null, null);
        }
        
        FishManager.shared.addFish(pFishInfoForBuying_);
        FishManager.shared.addNewFish(pFishInfoForBuying_);
        SFXManager.shared.play(SFXKey.eSplash_01);
        StatManager.shared.updateValueWithName("fish_buy_" + pFishInfoForBuying_.pData_.iID_.ToString("000"), 1);
        
        TankManager.shared.updateStatMaxFullValue();
    }

    /// <summary>
    /// Adds the stack first, then charges cash or coins and logs; the balance is not checked
    /// against the price here.
    /// </summary>
    public void buyFood(FoodData pFD)
    {
        addFood(pFD);
        
        if (pFD.bCash_)
        {
            shared.getCash(-pFD.getStorePrice());
            
            J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, pFD.sContentID_, shared.iLevel_, FishManager.shared.getTotalFishCount(), shared.iCoin_, shared.iCash_, pFD.getStorePrice(), null, null, null);
        }
        else
        {
            shared.getCoin(-pFD.getStorePrice());
            
            J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCoin, pFD.sContentID_, shared.iLevel_, FishManager.shared.getTotalFishCount(), shared.iCoin_, shared.iCash_, pFD.getStorePrice(), null, null, null);
        }
        
        StatManager.shared.updateValueWithName("food_buy_" + pFD.iID_.ToString(), 1);
    }
    
    /// <summary>
    /// Merges a purchase into an owned stack with the same base by adding iInitCount_ and queuing a
    /// JSON update; otherwise it makes a new stack and sends AddFood at once. Example: owning 5 of
    /// a base and buying an item whose count is 10 gives one stack of 15 and one queued entry.
    /// </summary>
    public void addFood(FoodData pFD)
    {
		Debug.Log("addFodd");
		
		FoodData pBase = GetFoodData(pFD.sBase_);
        
		FoodInfo pFI = null;
		foreach (FoodInfo pInfo in pFoodInfos_)
		{
			if (pInfo.pData_.sBase_ == pFD.sBase_)
			{
				pInfo.iCount_ += pFD.iInitCount_;
				pFI = pInfo;
				break;
			}
		}
		
		if (pFI != null)
		{
			updateFoodWithJson(pFI);
		}
		else
		{
			pFI = new FoodInfo(pFD, pBase);
			pFoodInfos_.Add(pFI);
			
			addNewFood(pFI);
		}
    }
    #endregion
    #endregion
    
    public void getClickPoint()
    {
    }
	
    // for IAP
    void registerIAPEvents()
    {
		// bind events
		IAPManager.onPurchaseSuccess += IAPBuySuccess;
		// Handlers are added with +=, so each extra registration would run every purchase callback
		// once more; Start calls this once.
		IAPManager.onPurchaseSuccessWithValue += IAPBuySuccessWithValue;
		IAPManager.onPurchaseFailed += IAPBuyFailed;
		IAPManager.shared.setJ9Key(sJ9Key_);
	}
    
	public void IAPBuyFailed(string sID)
	{
		print(sID + " buy failed");
	}

	/// <summary>
	/// Product IDs containing "ring" add cash and those containing "heart" add hearts past the cap,
	/// both by the amount in the matching CashData. The purchase is then finished through the
	/// Google listener and the purchasing flag cleared.
	/// </summary>
	public void IAPBuySuccess(string sID) {
		
        CashData z_pCD = ShopManager.shared.getCashDataForID(sID);
		
		if(sID.Contains("ring"))
		{
			getCash(z_pCD.iAmount_);
		}
		else if(sID.Contains("heart"))
		{
			getHeart(z_pCD.iAmount_, true);
		}
		
		print("buy success : " + sID + "(+" + z_pCD.iAmount_ + ")");
		
		// for Google Market
		GoogleIABEventListener.shared.finishPurchaseIAP(z_pCD.sProductID_);
		IAPManager.shared.bPurchasing_ = false;
	}

	/// <summary>
	/// Replaces cash, heart and coin totals with the three server values, in that order, each
	/// arming the upload; int.Parse throws on a non-numeric value. The log uses the cash content
	/// ID, or the product ID when none maps to it.
	/// </summary>
	public void IAPBuySuccessWithValue(string sID, string sValue1, string sValue2, string sValue3)
	{
		setCash(int.Parse(sValue1));
		setHeart(int.Parse(sValue2));
		setCoin(int.Parse(sValue3));

		print("buy success : " + sID + "(" + sValue1 + ", " + sValue2 + ")");
		
		string z_sCashContentID = ShopManager.shared.getCashContentIDByProductID(sID);
		if (string.IsNullOrEmpty(z_sCashContentID))
		{
			z_sCashContentID = sID;
		}
		
		J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyInApp, z_sCashContentID, shared.iLevel_, FishManager.shared.getTotalFishCount(), shared.iCoin_, shared.iCash_, 0, null, null, null);
	}
	
	/// <summary>
	/// iPhone goes through IAPManager; Android sets bPurchasing_ and goes through the Google
	/// listener; other platforms do nothing.
	/// </summary>
	public void buyCash(CashData pC)
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IAPManager.shared.buyItem(pC.sProductID_);
        }
		else if (Application.platform == RuntimePlatform.Android)
        {
			IAPManager.shared.bPurchasing_ = true;
            GoogleIABEventListener.shared.purchase(pC.sProductID_);
        }
	}

	// Ring IAP Prices
	public string PriceChange(string ID)
	{
		// Returns a fixed price string for any non-empty ID and an empty string otherwise.
		string sPrice = string.Empty;
		if(ID != string.Empty)
		{
			sPrice = "1000";
		}
		return sPrice;
	}
	
	public string 		sTstoreItemPrice_ = string.Empty;
	public string 		sTstoreItemID_ = string.Empty;
	/// <summary>
	/// Index 0 holds the store product ID and index 1 its display name; cancel in showItemBuyPopup
	/// empties both.
	/// </summary>
	public string[] 	sTstoreContent_ = new string[2];
	private string 		sTxID_ = string.Empty;
	private string 		sReceipt_ = string.Empty;
	/// <summary>
	/// Receipt halves set by setTstoreReceipt01 and setTstoreReceipt02; the third slot is not
	/// written.
	/// </summary>
	private string[] 	sReceiptTemp_ = new string[3];

	/// <summary>
	/// The amount text is a localization lookup keyed by product ID.
	/// </summary>
	private string getItemAmount(string sProductID)
	{
		return GUIManager.GetText("get_item_amount_" + sProductID);
	}

	/// <summary>
	/// Confirmation for a store purchase. OK passes the product ID and name to an Android Java
	/// class, saves the product ID in PlayerPrefs and starts the store flow; both buttons hide the
	/// popup.
	/// </summary>
	public void showItemBuyPopup(int id)
	{
		GUI.Box(GUIManager.GetRectAResize(-242, -85, 442, 253, Anchor.eMC), string.Empty, pSubWindowStyle_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-225, -75, 407, 95, Anchor.eMC), string.Empty, pGiftSuccessTitleBG_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-123, -50, 212, 31, Anchor.eMC), sTstoreContent_[1], pNanum32WhiteMC_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-221, 15, 400, 25, Anchor.eMC), GUIManager.GetText("tstore_message_01", getItemAmount(sTstoreContent_[0])), pTextWhite20MC_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-221, 55, 400, 25, Anchor.eMC), GUIManager.GetText("tstore_message_02"), pTextWhite20MC_.guiStyle);

		if (GUI.Button(GUIManager.GetRectAResize(-201, 136, 181, 94, Anchor.eMC), string.Empty, pCancelBtnStyle_.guiStyle))
		{
			hideTstoreBuyItemDetailPopup();
			sTstoreContent_[0] = string.Empty;
			sTstoreContent_[1] = string.Empty;
		}
		
		if (GUI.Button(GUIManager.GetRectAResize(-16, 136, 181, 94, Anchor.eMC), string.Empty, pBtnOK_.guiStyle))
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.skplanet.dev.guide.StartActivity");
			
			jc.CallStatic("setID", sTstoreContent_[0]);
			jc.CallStatic("setName", sTstoreContent_[1]);
			
			// For detecting update buy result
			PlayerPrefs.SetString("TstoreProdectID", sTstoreContent_[0]);
			
			jc.CallStatic("StartTstore");
			
			hideTstoreBuyItemDetailPopup();
		}
	}
    
	/// <summary>
	/// With bShowInventoryBtn_ the popup offers Inventory and OK side by side, otherwise one
	/// centered OK; every button hides the popup before moving on.
	/// </summary>
	public void showGetGiftCompletePopup(int iID)
	{
		GUI.Box(GUIManager.GetRectAResize(-242, -85, 442, 253, Anchor.eMC), string.Empty, pSubWindowStyle_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-225, -75, 407, 95, Anchor.eMC), string.Empty, pGiftSuccessTitleBG_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-123, -50, 212, 31, Anchor.eMC), string.Empty, pGiftGetTitleText_.guiStyle);
		if(HistoryManager.shared.bShowInventoryBtn_)
		{
			GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), GUIManager.GetText("gift_get_popup_message_deco"), pTextWhite20MC_.guiStyle);
		}
		else
		{
			GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), GUIManager.GetText("gift_get_popup_message"), pTextWhite20MC_.guiStyle);
		}

		if(HistoryManager.shared.bShowInventoryBtn_)
		{
			if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC), string.Empty, pBtnInventory_.guiStyle))
			{
				hideGetGiftCompltetPopupDetail();
				ShopManager.shared.show();
				ShopManager.shared.showInventory();
			}
		
			if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC), string.Empty, pBtnOK_.guiStyle))
			{
				hideGetGiftCompltetPopupDetail();
				HistoryManager.shared.showHistory();
			}
		}
		else
		{
			if (GUI.Button(GUIManager.GetRectAResize(-104, 116, 181, 94, Anchor.eMC), string.Empty, pBtnOK_.guiStyle))
			{
				hideGetGiftCompltetPopupDetail();
				HistoryManager.shared.showHistory();
			}
		}
	}
	
	/// <summary>
	/// Delete sends protocol 6 for iDeleteGiftInstanceID_ and removes the post from
	/// HistoryManager's list; both buttons clear the flag and return to the history view.
	/// </summary>
	public void showRemovePostPopup(int iID)
	{
		GUI.Box(GUIManager.GetRectAResize(-242, -85, 442, 253, Anchor.eMC), string.Empty, pSubWindowStyle_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-225, -75, 407, 95, Anchor.eMC), string.Empty, pGiftSuccessTitleBG_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-73, -50, 111, 31, Anchor.eMC), string.Empty, pGiftRemovePostText_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), GUIManager.GetText("gift_remove_post_message"), pTextWhite20MC_.guiStyle);

		if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC), string.Empty, pDeleteBtn_.guiStyle))
		{
			deleteGiftPost(iDeleteGiftInstanceID_, 6);
            HistoryManager.shared.DeletePostList();
			
			bRemovePost_ = false;
			
			HistoryManager.shared.showHistory();
		}
		
		if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC), string.Empty, pCloseBtn_.guiStyle))
		{
			bRemovePost_ = false;

			HistoryManager.shared.showHistory();
		}
	}
	
	/// <summary>
	/// Protocol 3 removes a gift item by instance ID; the encoded token is kept in
	/// sJsonRemoveGiftData_ for the sender.
	/// </summary>
	public void removeGiftItem(int instanceID)
	{
		
        if (pJson_ == null)
        {
            pJson_ = new Hashtable();
        }
        
        pJson_.Add("iSubProtocol", 3);
        pJson_.Add("sJ9Key", sJ9Key_);
		pJson_.Add("instanceid", instanceID);
		
        sJsonRemoveGiftData_ = JSON.JsonEncode(pJson_);
		
		sendRemoveGiftItem();
	}
	
	/// <summary>
	/// Sends the token both as a form field and in the query string, then clears and nulls pJson_
	/// for the next builder.
	/// </summary>
	public void sendRemoveGiftItem()
	{
		string z_sURL = "GiftItem.aspx";
        
		WWWForm z_form = new WWWForm();
        z_form.AddField("sjsontoken", sJsonRemoveGiftData_);
        
        Debug.Log("json Token sent");

        string z_sArgument = "?" +
            "sjsontoken=" + sJsonRemoveGiftData_;
        
        LoginManager.iSequence_++;
		RequestManager.shared.addRequest(z_sURL,
                                         z_form,
                                         z_sArgument,
                                         Cons.REMOVE_GIFT_ITEM_RETURN_TYPE);
		
        pJson_.Clear();
        pJson_ = null;
	}
	
	/// <summary>
	/// The OK button is the only way out and calls releaseNetworkErrorPopup.
	/// </summary>
	public void showNetworkErrorPopup(int iID)
	{		
		GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-225, -75, 407, 95, Anchor.eMC), string.Empty, pGiftSuccessTitleBG_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-221, 5, 400, 25, Anchor.eMC), GUIManager.GetText("check_network"), pNanum20WhiteMC_.guiStyle);
		
		if (GUI.Button(GUIManager.GetRectAResize(-109, 116, 181, 94, Anchor.eMC), string.Empty, pBtnOK_.guiStyle))
		{
			releaseNetworkErrorPopup();
		}
	}
	
	public void showPostThankMessageWindow(int iID)
	{		
		GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-225, -75, 407, 95, Anchor.eMC), string.Empty, pGiftSuccessTitleBG_.guiStyle);
		
		if(bGiftResult_)
		{
			GUI.Label(pGiftThankTitleText_.rect, string.Empty, pGiftThankTitleText_.guiStyle);
			GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), GUIManager.GetText("gift_post_success"), pDescStyle_.guiStyle);
		}
		else
		{
			GUI.Label(GUIManager.GetRectAResize(-70, -50, 106, 31, Anchor.eMC), string.Empty, pGiftFailTitleText_.guiStyle);
            GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), GUIManager.GetText("gift_post_fail"), pDescStyle_.guiStyle);
		}
		
		if (GUI.Button(GUIManager.GetRectAResize(-109, 116, 181, 94, Anchor.eMC), string.Empty, pBtnOK_.guiStyle))
		{
			SFXManager.shared.play(SFXKey.eButtonClick);
			if(bGiftResult_)
			{
				deleteGiftPost(iDeleteGiftInstanceID_, 6);
            	HistoryManager.shared.DeletePostList();
			}
		
			HistoryManager.shared.showHistory();
			hideThankMessageWindow();
		}
	}
	
	/// <summary>
	/// Gift compose popup. The text field takes up to 100 characters and an empty, unfocused field
	/// shows a hint that depends on send or thank mode.
	/// </summary>
	public void CreateGiftPopup(int id)
	{
		GUI.Box(pBuyFishWindowStyle_.rect, string.Empty, pBuyFishWindowStyle_.guiStyle);
        
		GUI.Label(pGiftTitleBG_.rect, string.Empty, pGiftTitleBG_.guiStyle);
		if(!bThanksMessage_) {
			GUI.Label(pGiftTitleText_.rect, string.Empty, pGiftTitleText_.guiStyle);
			GUI.Box(GUIManager.GetRectAResize(-270f, 60f, 68f, 54f, Anchor.eMC), string.Empty, pCash_.guiStyle);
		}
		else {
			GUI.Label(pGiftTitleThankText_.rect, string.Empty, pGiftTitleThankText_.guiStyle);
		}
        
		GUI.SetNextControlName("giftMessage");
		sGiftMessage_ = GUIManager.GetTextField(pGiftMessageBG_.rect, sGiftMessage_, 100, pGiftMessageBG_.guiStyle);
		if(GUI.GetNameOfFocusedControl() != "giftMessage") {
			if(!bThanksMessage_) {
                if(sGiftMessage_ == string.Empty) {
                    GUI.Label(pGiftMessageBG_.rect, GUIManager.GetText("gift_message_hint"), pGiftHintBG_.guiStyle);
                }
			}
			else {
                if(sGiftMessage_ == string.Empty) {
                    GUI.Label(pGiftMessageBG_.rect, GUIManager.GetText("gift_thank_message_hint"), pGiftHintBG_.guiStyle);
                }
			}
		}
		
		// Hangul syllables and jamo count 2 and every other character 1, so "ab가" shows "4/100
		// byte"; the count is only displayed and limits nothing.
		int byteLength = 0;
        foreach (char c in sGiftMessage_)
        {
            if (StringUtil.IsHangeul(c) ||
                StringUtil.IsChosung(c.ToString()) ||
                StringUtil.IsJungsung(c.ToString()) ||
                StringUtil.IsJongsung(c.ToString()))
            {
                byteLength += 2;
            }
            else
            {
                byteLength += 1;
            }
        }
		GUI.Label(GUIManager.GetRectAResize(213f, -37f, 50f, 20f, Anchor.eMC), byteLength + "/100 byte", pNanum16_.guiStyle);
        
        GUI.Box(pTextBG_.rect, string.Empty, pTextBG_.guiStyle);

        if (eGiftState_ == GiftState.eDeco)
        {
            if (pDecoDataForBuying_.pImage_ != null)
            {
                GUI.DrawTexture(GUIManager.GetRectAResize(-42f, 3f, 180f, 114f, Anchor.eMC), pDecoDataForBuying_.pImage_);
            }
            
			
			if(!bThanksMessage_) {
	            GUI.Label(GUIManager.GetRectAResize(-195f, 75f, 100f, 22f, Anchor.eMC), pDecoDataForBuying_.getStorePrice().ToString(), pNanum20WhiteML_.guiStyle);
	            GUI.Label(GUIManager.GetRectAResize(-297f, 33f, 221f, 21f, Anchor.eMC), GUIManager.GetText("gift_money"), pNanum20WhiteMC_.guiStyle);
			}
			else {
				GUI.Box(pNimoImage_.rect, string.Empty, pNimoImage_.guiStyle);
			}
            GUI.Label(GUIManager.GetRectAResize(148f, 53f, 121f, 21f, Anchor.eMC), pDecoDataForBuying_.sName_, pNanum20WhiteMC_.guiStyle);
        }
        else if (eGiftState_ == GiftState.eSet)
        {
            if (pSetDataForBuying_.pImage_ != null)
            {
                GUI.DrawTexture(GUIManager.GetRectAResize(-42f, 3f, 180f, 114f, Anchor.eMC), pSetDataForBuying_.pImage_);
            }
            
			if(!bThanksMessage_) {
	            GUI.Label(GUIManager.GetRectAResize(-195f, 75f, 100f, 22f, Anchor.eMC), pSetDataForBuying_.iAmount_.ToString(), pNanum20WhiteML_.guiStyle);
	            GUI.Label(GUIManager.GetRectAResize(-297f, 33f, 221f, 21f, Anchor.eMC), GUIManager.GetText("gift_money"), pNanum20WhiteMC_.guiStyle);
			}
			else {
				GUI.Box(pNimoImage_.rect, string.Empty, pNimoImage_.guiStyle);
			}
            GUI.Label(GUIManager.GetRectAResize(148f, 53f, 121f, 21f, Anchor.eMC), pSetDataForBuying_.sName_, pNanum20WhiteMC_.guiStyle);
        }
        else if (eGiftState_ == GiftState.eCash)
        {
            if (pCashDataForBuying_.pImage_ != null)
            {
                GUI.DrawTexture(GUIManager.GetRectAResize(-42f, 3f, 180f, 114f, Anchor.eMC), pCashDataForBuying_.pImage_);
            }
            
			if(!bThanksMessage_) {
	            GUI.Label(GUIManager.GetRectAResize(-195f, 75f, 100f, 22f, Anchor.eMC), iGiftBuyPrice_.ToString(), pNanum20WhiteML_.guiStyle);
	            GUI.Label(GUIManager.GetRectAResize(-297f, 33f, 221f, 21f, Anchor.eMC), GUIManager.GetText("gift_money"), pNanum20WhiteMC_.guiStyle);
			}
			else {
				GUI.Box(pNimoImage_.rect, string.Empty, pNimoImage_.guiStyle);
			}
            GUI.Label(GUIManager.GetRectAResize(148f, 53f, 121f, 21f, Anchor.eMC), pCashDataForBuying_.sName_, pNanum20WhiteMC_.guiStyle);
        }
        else if (eGiftState_ == GiftState.eFood)
        {
            if (pFoodDataForBuying_.pImage_ != null)
            {
                GUI.DrawTexture(GUIManager.GetRectAResize(-42f, 3f, 180f, 114f, Anchor.eMC), pFoodDataForBuying_.pImage_);
            }
            
			if(!bThanksMessage_) {
	            GUI.Label(GUIManager.GetRectAResize(-195f, 75f, 100f, 22f, Anchor.eMC), pFoodDataForBuying_.getStorePrice().ToString(), pNanum20WhiteML_.guiStyle);
	            GUI.Label(GUIManager.GetRectAResize(-297f, 33f, 221f, 21f, Anchor.eMC), GUIManager.GetText("gift_money"), pNanum20WhiteMC_.guiStyle);
			}
			else {
				GUI.Box(pNimoImage_.rect, string.Empty, pNimoImage_.guiStyle);
			}
            GUI.Label(GUIManager.GetRectAResize(148f, 53f, 121f, 21f, Anchor.eMC), pFoodDataForBuying_.sName_, pNanum20WhiteMC_.guiStyle);
        }
        
        // In send mode, post hides the popup, fills in the default message if empty and raises
        // ShopManager's confirmation flag; in thank mode, OK sends the thank message at once and
        // cancel clears the sender and returns to the history list.
        if(!bThanksMessage_) {
			if(GUI.Button(GUIManager.GetRectAResize(-191f, 130f, 181, 94, Anchor.eMC), string.Empty, gsbCancel_.guiStyle))
			{
				sGiftMessage_ = string.Empty;
				hideGiftDetailPopup();
			}
			
			if(GUI.Button(GUIManager.GetRectAResize(10f, 130f, 181, 94, Anchor.eMC), string.Empty, pGiftPostBtn_.guiStyle))
			{
				SFXManager.shared.play(SFXKey.eButtonClick);
				
				hideGiftDetailPopup();
				
				if(sGiftMessage_ == null || sGiftMessage_ == string.Empty) {
					sGiftMessage_ = GUIManager.GetText("gift_default_message");
				}
				
				ShopManager.shared.bGiftIsOKPopup_ = true;
			}
		}
		else {
			if(GUI.Button(GUIManager.GetRectAResize(-191f, 130f, 181, 94, Anchor.eMC), string.Empty, gsbCancel_.guiStyle))
			{
				HistoryManager.shared.iSender_ = 0;
				sGiftMessage_ = string.Empty;
				hideGiftDetailPopup();
				
				HistoryManager.shared.showHistory();
			}
			
			if(GUI.Button(GUIManager.GetRectAResize(10f, 130f, 181, 94, Anchor.eMC), string.Empty, pBtnOK_.guiStyle))
			{
				SFXManager.shared.play(SFXKey.eButtonClick);
				
				hideGiftDetailPopup();
				
				Plugin.AddIndicatorView();
				
				if(sGiftMessage_ == null || sGiftMessage_ == string.Empty) {
					sGiftMessage_ = GUIManager.GetText("gift_thank_message_hint");
				}
				
				updateThankMessage();
			}
		}
	}
	
	/// <summary>
	/// Linear search by name; an unknown name returns a fixed message string rather than a number.
	/// </summary>
	public static string getGiftItemID(string sName)
	{
		foreach (GiftItemData pGiftData in pGiftDatas_)
		{
			if (pGiftData.sName_ == sName)
			{
				return pGiftData.iID_.ToString();
			}
		}
		return "Gift Data Is Null";
	}
	
	/// <summary>
	/// Returns the gift's own gift ID for a numeric item ID, or null.
	/// </summary>
	public static string getGiftItemGiftID(int iID)
	{
		foreach (GiftItemData pGiftData in pGiftDatas_)
		{
			if (pGiftData.iID_ == iID)
			{
				return pGiftData.sGiftID_;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Reverse of getGiftItemID: matches the item ID's string form and returns the name, or null.
	/// </summary>
	public static string getGiftItemName(string sItemID)
	{
		foreach (GiftItemData pGiftData in pGiftDatas_)
		{
			if (pGiftData.iID_.ToString() == sItemID)
			{
				return pGiftData.sName_;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Resource folder for an item name, checked in the order deco, food, cash, set; a name present
	/// in two catalogs gets the first folder found, and an unknown name gets null.
	/// </summary>
	public static string getGiftItemImagePath(string sName)
	{
		foreach (DecoData pDecoData in DecoManager.pDecoDatas_)
		{
			if(pDecoData.sName_ == sName)
			{
				return "Shop/Deco/";
			}
		}
		foreach (FoodData pFoodData in pFoodDatas_)
		{
			if(pFoodData.sName_ == sName) {
				return "Shop/";
			}
		}
		foreach (CashData pCashData in ShopManager.pCashData_)
		{
			if(pCashData.sName_ == sName)
			{
				return "Shop/";
			}
		}
		foreach (SetData pSetData in ShopManager.pSetData_)
		{
			if(pSetData.sName_ == sName)
			{
				return "Shop/Set/";
			}
		}
		return null;
	}
	
	/// <summary>
	/// Decos only: returns the kind for a deco name, or null.
	/// </summary>
	public static string getDecoItemImageName(string sName)
	{
		foreach (DecoData pDecoData in DecoManager.pDecoDatas_)
		{
			if(pDecoData.sName_ == sName)
			{
				return pDecoData.sKind_;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same search order as getGiftItemImagePath, returning the image name.
	/// </summary>
	public static string getGiftItemImageName(string sName)
	{
		foreach (DecoData pDecoData in DecoManager.pDecoDatas_)
		{
			if(pDecoData.sName_ == sName)
			{
				return pDecoData.sImageName_;
			}
		}
		foreach (FoodData pFoodData in pFoodDatas_)
		{
			if(pFoodData.sName_ == sName) {
				return pFoodData.sImageName_;
			}
		}
		foreach (CashData pCashData in ShopManager.pCashData_)
		{
			if(pCashData.sName_ == sName)
			{
				return pCashData.sImageName_;
			}
		}
		foreach (SetData pSetData in ShopManager.pSetData_)
		{
			if(pSetData.sName_ == sName)
			{
				return pSetData.sImageName_;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns 0 when no gift item has this ID.
	/// </summary>
	public static int getGiftCashAmount(int iItemID)
	{
		foreach (GiftItemData pGiftData in pGiftDatas_)
		{
			if(pGiftData.iID_ == iItemID)
			{
				return pGiftData.iAmount_;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Same search order as getGiftItemImagePath, but an unknown name falls back to eDeco.
	/// </summary>
	public static GiftState getGiftState(string sName)
	{
		foreach (DecoData pDecoData in DecoManager.pDecoDatas_)
		{
			if(pDecoData.sName_ == sName)
			{
				return GiftState.eDeco;
			}
		}
		
		foreach (FoodData pFoodData in pFoodDatas_)
		{
			if(pFoodData.sName_ == sName)
			{
				return GiftState.eFood;
			}
		}
		
		foreach (CashData pCashData in ShopManager.pCashData_)
		{
			if(pCashData.sName_ == sName)
			{
				return GiftState.eCash;
			}
		}
		
		foreach (SetData pSetData in ShopManager.pSetData_)
		{
			if(pSetData.sName_ == sName)
			{
				return GiftState.eSet;
			}
		}
		
		return GiftState.eDeco;
	}
	
	/// <summary>
	/// Only arms the debounce, so a burst of changes becomes one request 3 seconds after the last.
	/// </summary>
	public void updatePlayerInfo()
    {
        bNeedToUpdate_ = true;
        fUpdateTimer_ = 3f;
    }
    
    /// <summary>
    /// Builds the same fields twice, as a query string and as a form. The quest, reward and stat
    /// getters also refresh sQuest_, sReward_ and sStat_. The request is queued only when the
    /// tutorial checks below pass.
    /// </summary>
    public void sendRequestUpdatePlayerInfo()
    {
        sArgument_ = "?" +
            "j9key=" + sJ9Key_ +
            "&level=" + iLevel_.ToString() +
            "&exp=" + iExp_.ToString() +
            "&coin=" + iCoin_.ToString() +
            "&cash=" + iCash_.ToString() +
            "&heart=" + iHeart_.ToString() +
            "&poplevel=" + iPopLevel_.ToString() +
            "&popexp=" + iPopExp_.ToString() +
            "&defaulttank=" + TankManager.shared.getMyCurrTankName() +
            "&defaultfood=" + sCurrFood_ +
            "&quest=" + getQuestString() +
            "&reward=" + getRewardString() +
            "&fishtreasure=" + FishManager.GetFishTresureString() +
            "&stats=" + getStatString();
        
        string z_sURL = "UpdatePlayer.aspx";
        WWWForm z_form = new WWWForm();
        z_form.AddField("j9key", sJ9Key_);
        z_form.AddField("level", iLevel_.ToString());
        z_form.AddField("exp", iExp_.ToString());
        z_form.AddField("coin", iCoin_.ToString());
        z_form.AddField("cash", iCash_.ToString());
        z_form.AddField("heart", iHeart_.ToString());
        z_form.AddField("poplevel", iPopLevel_.ToString());
        z_form.AddField("popexp", iPopExp_.ToString());
        z_form.AddField("defaulttank", TankManager.shared.getMyCurrTankName());
        z_form.AddField("defaultfood", sCurrFood_);
        z_form.AddField("quest", getQuestString());
        z_form.AddField("reward", getRewardString());
        z_form.AddField("fishtreasure", FishManager.GetFishTresureString());
        z_form.AddField("stats", getStatString());
		
		// After the tutorial, the stats must hold at least 266 entries with entry 265 equal to
		// "1"; otherwise a restart alert is shown and nothing is sent.
		if(LoadingManager.bDidCompleteTutorial_)
		{
			// sStat_ here is the value getStatString refreshed while the fields above were built.
			string[] z_arrStats = sStat_.Split(',');
			if(z_arrStats.Length < 266 || z_arrStats[265] != "1")
			{
				Plugin.ShowRestartAlert(GUIManager.GetText("check_network"));
				return;
			}
		}
		
        // During the tutorial the upload goes out only once the tutorial quest is complete, and
        // that flag is cleared so one request is sent.
        if (!LoadingManager.bDidCompleteTutorial_)
        {
			if(LoadingManager.bTutorialQuestComplete_)
			{
				LoginManager.iSequence_++;
				RequestManager.shared.addRequest(z_sURL, z_form, sArgument_);
				
				if (bVisitingFriend_)
				{
					bVisitingFriend_ = false;
				}
				LoadingManager.bTutorialQuestComplete_ = false;
            }
        }
        else
        {
            LoginManager.iSequence_++;
            RequestManager.shared.addRequest(z_sURL, z_form, sArgument_);
            
            if (bVisitingFriend_)
            {
                bVisitingFriend_ = false;
            }
        }
    }
	
	/// <summary>
	/// Protocol 5 removes a gift message by instance ID.
	/// </summary>
	public void removeThankMessage(int iInstanceID)
	{
		
        if (pJson_ == null)
        {
            pJson_ = new Hashtable();
        }
        
        pJson_.Add("iSubProtocol", 5);
        pJson_.Add("sJ9Key", sJ9Key_.ToString());
		pJson_.Add("instanceid", iInstanceID);
		
        sJsonRemoveMessage_ = JSON.JsonEncode(pJson_);
		
		sendRemoveMsgRequest();
	}
	
	/// <summary>
	/// Sends the token as form field and query string with the message-removal return type, then
	/// empties pJson_.
	/// </summary>
	public void sendRemoveMsgRequest()
	{
		string z_sURL = "GiftItem.aspx";
        
		WWWForm z_form = new WWWForm();
        z_form.AddField("sjsontoken", sJsonRemoveMessage_);
        
        Debug.Log("json Token sent");

        string z_sArgument = "?" +
            "sjsontoken=" + sJsonRemoveMessage_;
        
        LoginManager.iSequence_++;
		RequestManager.shared.addRequest(z_sURL,
										 z_form,
										 z_sArgument,
										 Cons.REMOVE_GIFT_MESSAGE_RETURN_TYPE);
		
        pJson_.Clear();
        pJson_ = null;
	}

	/// <summary>
	/// Protocol 0 with only the key asks for the gift post list.
	/// </summary>
	public void updateGiftPostList() {
		if (pJson_ == null)
        {
            pJson_ = new Hashtable();
        }
        
        pJson_.Add("iSubProtocol", 0);
        pJson_.Add("sJ9Key", sJ9Key_.ToString());
		
        sJsonUpdateSendGift_ = JSON.JsonEncode(pJson_);
		
		sendGiftPostListRequest();
	}
	
	/// <summary>
	/// Sends with the post-list return type and empties pJson_.
	/// </summary>
	public void sendGiftPostListRequest()
	{
		string z_sURL = "GiftItem.aspx";
        
		WWWForm z_form = new WWWForm();
        z_form.AddField("sjsontoken", sJsonUpdateSendGift_);

        string z_sArgument = "?" +
            "sjsontoken=" + sJsonUpdateSendGift_;
        
        LoginManager.iSequence_++;
		RequestManager.shared.addRequest(z_sURL,
										 z_form,
										 z_sArgument,
										 Cons.CHECK_GIFT_POST_LIST_RETURN_TYPE);
		
        pJson_.Clear();
        pJson_ = null;
	}
	
	/// <summary>
	/// Protocol 4 addresses HistoryManager.iSender_; the sender and message are cleared afterwards
	/// so the next compose starts empty.
	/// </summary>
	public void updateThankMessage() {
		if (pJson_ == null)
        {
            pJson_ = new Hashtable();
        }
        
        pJson_.Add("iSubProtocol", 4);
        pJson_.Add("sJ9Key", sJ9Key_.ToString());
        pJson_.Add("recipient", HistoryManager.shared.iSender_.ToString());
        pJson_.Add("message", sGiftMessage_);
		
        sJsonUpdateThankData_ = JSON.JsonEncode(pJson_);
		
		sendThankRequest();
		HistoryManager.shared.iSender_ = 0;
		sGiftMessage_ = string.Empty;
	}
	
	/// <summary>
	/// Sends the thank token and empties pJson_.
	/// </summary>
	public void sendThankRequest()
	{
		string z_sURL = "GiftItem.aspx";
        
		WWWForm z_form = new WWWForm();
        z_form.AddField("sjsontoken", sJsonUpdateThankData_);
        
        Debug.Log("json Token sent");

        string z_sArgument = "?" +
            "sjsontoken=" + sJsonUpdateThankData_;
        
        LoginManager.iSequence_++;
		RequestManager.shared.addRequest(z_sURL,
										 z_form,
										 z_sArgument,
										 6);
										 
        pJson_.Clear();
        pJson_ = null;
	}
	
	/// <summary>
	/// Protocol 2 sends the selected gift to sFriendMemberNo_, which must parse as an integer or
	/// int.Parse throws; an empty message gets the localized default.
	/// </summary>
	public void updateGiftPost()
	{
		if (pJson_ == null)
        {
            pJson_ = new Hashtable();
        }
        
		if(sGiftMessage_ == null || sGiftMessage_ == string.Empty) {
			sGiftMessage_ = GUIManager.GetText("gift_default_message");
		}
        
        pJson_.Add("iSubProtocol", 2);
        pJson_.Add("sJ9Key", sJ9Key_);
        pJson_.Add("recipient", int.Parse(sFriendMemberNo_));
        pJson_.Add("giftid", sSendGiftItemID_);
        pJson_.Add("message", sGiftMessage_);
		
        sJsonUpdateGiftData_ = JSON.JsonEncode(pJson_);
		
		sendGiftRequest();
		sGiftMessage_ = string.Empty;
	}
	
	/// <summary>
	/// Sends the gift token without a return type and empties pJson_.
	/// </summary>
	public void sendGiftRequest()
	{
		string z_sURL = "GiftItem.aspx";
        
		WWWForm z_form = new WWWForm();
        z_form.AddField("sjsontoken", sJsonUpdateGiftData_);
        
        Debug.Log("json Token sent");

        string z_sArgument = "?" +
            "sjsontoken=" + sJsonUpdateGiftData_;
        
        LoginManager.iSequence_++;
		RequestManager.shared.addRequest(z_sURL,
										 z_form,
										 z_sArgument);
		
        pJson_.Clear();
        pJson_ = null;
	}
	
	/// <summary>
	/// Protocol defaults to 6; both delete callers pass 6.
	/// </summary>
	public void deleteGiftPost(int iInstanceID, int iProtocol = 6)
	{
		if (pJson_ == null)
        {
            pJson_ = new Hashtable();
        }
        
        pJson_.Add("iSubProtocol", iProtocol);
        pJson_.Add("sJ9Key", sJ9Key_);
		pJson_.Add("instanceid", iInstanceID);
		
        sJsonDeleteGiftList_ = JSON.JsonEncode(pJson_);
		
		sendGiftDeleteRequest();
	}
	
	/// <summary>
	/// Sends with the post-removal return type and empties pJson_.
	/// </summary>
	public void sendGiftDeleteRequest()
	{
		string z_sURL = "GiftItem.aspx";
        
		WWWForm z_form = new WWWForm();
        z_form.AddField("sjsontoken", sJsonDeleteGiftList_);

        string z_sArgument = "?" +
            "sjsontoken=" + sJsonDeleteGiftList_;
        
        LoginManager.iSequence_++;
		RequestManager.shared.addRequest(z_sURL,
										 z_form,
										 z_sArgument,
										 Cons.REMOVE_GIFT_POST_RETURN_TYPE);
		
        pJson_.Clear();
        pJson_ = null;
	}
#region TEST

    /// <summary>
    /// Appends one id/kind/count entry to pSubJsonArr_, re-encodes the whole batch and restarts the
    /// 2 second timer. Every change adds its own entry, so a stack used three times before the send
    /// is listed three times with falling counts. pSubJsonArr_ must exist, which Start arranges.
    /// </summary>
    public void updateFoodWithJson(FoodInfo pFI)
    {
        if (pFoodJson_== null)
        {
            pFoodJson_ = new Hashtable();
            Hashtable z_pJsonTemp = new Hashtable();
            z_pJsonTemp.Add("id", pFI.sID_.ToString());
            z_pJsonTemp.Add("kind", pFI.pData_.sKind_);
            z_pJsonTemp.Add("count", pFI.iCount_.ToString());
            pSubJsonArr_.Add(z_pJsonTemp);
            pFoodJson_.Add("updateFood", pSubJsonArr_);
        }
        else
        {
            Hashtable z_pJsonTemp = new Hashtable();
			z_pJsonTemp.Add("id", pFI.sID_.ToString());
            z_pJsonTemp.Add("kind", pFI.pData_.sKind_);
            z_pJsonTemp.Add("count", pFI.iCount_.ToString());
            pSubJsonArr_.Add(z_pJsonTemp);
        }
        
        sJsonUpdateFoodData_ = JSON.JsonEncode(pFoodJson_);
		
		updateFoodRequest();
    }
	
    public string sJsonUpdateFoodData_ = string.Empty;
    
    public void updateFoodRequest()
    {
        bNeedToUpdateFood_ = true;
        fUpdateTimerFood_ = 2f;
    }
    
    /// <summary>
    /// Sends the encoded batch, then empties the root table and the shared array so the next change
    /// starts a new batch.
    /// </summary>
    public void sendUpdateFood()
    {
        string z_sURL = "UpdateFoodWithJson.aspx";
        WWWForm z_form = new WWWForm();
        z_form.AddField("j9key", sJ9Key_);
        z_form.AddField("jsontoken", sJsonUpdateFoodData_);

        string z_sArgument = "?" +
            "j9key=" + sJ9Key_ + "&" +
            "jsontoken=" + sJsonUpdateFoodData_;
        
        LoginManager.iSequence_++;
        RequestManager.shared.addRequest(z_sURL,
                                         z_form,
                                         z_sArgument);
        
        pFoodJson_.Clear();
        pFoodJson_ = null;
        pSubJsonArr_.Clear();
    }
#endregion

#region Method Reorganization
    
    /// <summary>
    /// Sends a single stack's count right away, outside the batch.
    /// </summary>
    public void updateFood(FoodInfo pFI)
    {
        string z_sURL = "UpdateFood.aspx";
        WWWForm z_form = new WWWForm();
        z_form.AddField("j9key", sJ9Key_);
        z_form.AddField("id", pFI.sID_.ToString());
        z_form.AddField("kind", pFI.pData_.sKind_);
        z_form.AddField("count", pFI.iCount_.ToString());

        string z_sArgument = "?" +
            "j9key=" + sJ9Key_ + "&" +
            "id=" + pFI.sID_.ToString() + "&" +
            "kind=" + pFI.pData_.sKind_ + "&" +
            "count=" + pFI.iCount_.ToString();
        
        print("update Food");
        LoginManager.iSequence_++;
        RequestManager.shared.addRequest(z_sURL,
                                         z_form,
                                         z_sArgument);
    }
    
    /// <summary>
    /// Registers a new stack under its ID right away.
    /// </summary>
    public void addNewFood(FoodInfo pFI)
    {
        string z_sURL = "AddFood.aspx";
        WWWForm z_form = new WWWForm();
        z_form.AddField("j9key", sJ9Key_);
        z_form.AddField("id", pFI.sID_.ToString());
        z_form.AddField("kind", pFI.pData_.sKind_);
        z_form.AddField("count", pFI.iCount_.ToString());

        string z_sArgument = "?" +
            "j9key=" + sJ9Key_ + "&" +
            "id=" + pFI.sID_.ToString() + "&" +
            "kind=" + pFI.pData_.sKind_ + "&" +
            "count=" + pFI.iCount_.ToString();
        
        print("add New Food");
        LoginManager.iSequence_++;
        RequestManager.shared.addRequest(z_sURL,
                                         z_form,
                                         z_sArgument);
    }
    
    /// <summary>
    /// Unlike the other food requests it does not advance LoginManager.iSequence_.
    /// </summary>
    public void removeFood(FoodInfo pFI)
    {
        string z_sURL = "RemoveFood.aspx";
        WWWForm z_form = new WWWForm();
        z_form.AddField("j9key", sJ9Key_);
        z_form.AddField("id", pFI.sID_.ToString());

        string z_sArgument = "?" +
            "j9key=" + sJ9Key_ + "&" +
            "id=" + pFI.sID_.ToString();
        
        RequestManager.shared.addRequest(z_sURL,
                                         z_form,
                                         z_sArgument);
    }
    
#endregion
    /// <summary>
    /// ID made of member number, kind, current time string and a two-digit random suffix, joined by
    /// underscores. Random.Range with floats can return 99, so the suffix runs from 00 to 99.
    /// </summary>
    public string getNewID(string sKind)
    {
        return sMemberNo_ + "_" + sKind + "_" + TimeManager.shared.getCurrTimeString() + "_" + ((int) UnityEngine.Random.Range(0f, 99f)).ToString("00");
    }

    /// <summary>
    /// Each of these getters stores the fresh string before returning it, so the cached fields
    /// follow the last upload.
    /// </summary>
    public string getStatString()
    {
        sStat_ = StatManager.shared.getStatString();
        return sStat_;
    }

	public string getQuestString()
	{
		sQuest_ = QuestManager.shared.getQuestString();
		return sQuest_;
	}	
	
	public string getRewardString()
	{
		sReward_ = QuestManager.shared.getRewardString();
		return sReward_;
	}
	
	// For WebGiftBox
    public string sJsonRemoveGiftData_ = string.Empty;
    public string sJsonRemoveMessage_ = string.Empty;
    public string sSendGiftItemID_ = string.Empty;
    
    public string sJsonUpdateSendGift_ = string.Empty;

    #region Remove Post Properities
	
    public string sJsonDeleteGiftList_ = string.Empty;
    
    #endregion
    
    #region Thank Properities
    public string sJsonUpdateThankData_ = string.Empty;
    #endregion
    
    #region Gift post send Properities
    public string sJsonUpdateGiftData_ = string.Empty;
    /// <summary>
    /// Viewport of the move-tank scroll view, computed at construction.
    /// </summary>
    private Rect rPlayerScrollViewRect_ = GUIManager.GetRectAResize(-414f, -181f, 815f, 300f, Anchor.eMC);
    #endregion
    
    /// <summary>
    /// Rebuilds pGiftDatas_ from the stored giftData XML, one entry per item node; an empty string
    /// leaves the list empty. In English, names use name_eng when present and name otherwise. The
    /// ring price is optional, while id, gift id and amount are required and int.Parse throws on
    /// bad numbers.
    /// </summary>
    public static void LoadGiftData()
	{
		pGiftDatas_ = new ArrayList();
		string sData = LoadingManager.GetPlayerPrefString("giftData");
		
		if(sData != null && sData != string.Empty) {
			XmlDocument z_doc = new XmlDocument();
			z_doc.LoadXml(sData);
			XmlNode z_xNode = z_doc["giftshop"];
			
			XmlNodeList z_xNList = z_xNode.SelectNodes("item");
			
			foreach (XmlNode z_xfoodNode in z_xNList) {
				XmlNode z_xPInfoNode = z_xfoodNode["price"];
                XmlNode z_xGiftInfoNode = z_xfoodNode["gift"];
                GiftItemData z_pData = new GiftItemData();
				
				if (z_xfoodNode.Attributes["visible"] != null)
                {
                	z_pData.bVisible_ = bool.Parse(z_xfoodNode.Attributes["visible"].Value);
                }
				
				if (z_xfoodNode.Attributes["desc"] != null)
                {
                	z_pData.sDese_ = z_xfoodNode.Attributes["desc"].Value;
                }
				
				if(GUIManager.iLan_ == Language.eEn)
				{
					if(z_xfoodNode.Attributes["name_eng"] != null)
					{
						z_pData.sName_ = z_xfoodNode.Attributes["name_eng"].Value;
                	}
					else
					{
						z_pData.sName_ = z_xfoodNode.Attributes["name"].Value;
					}
                }
				else
				{
					z_pData.sName_ = z_xfoodNode.Attributes["name"].Value;
				}
                z_pData.iID_ = int.Parse(z_xfoodNode.Attributes["id"].Value);
				
				if(z_xPInfoNode.Attributes["ring"] != null)
                    z_pData.iPriceRing_ = int.Parse(z_xPInfoNode.Attributes["ring"].Value);
				
                z_pData.sGiftID_ = z_xGiftInfoNode.Attributes["id"].Value;
                z_pData.iAmount_ = int.Parse(z_xGiftInfoNode.Attributes["amount"].Value);
                	
                pGiftDatas_.Add(z_pData);
			}
		}
	}

    /// <summary>
    /// Rebuilds pFoodDatas_ from the stored foodData XML in document order, which GetFoodData's
    /// fallback to element 0 relies on. Optional attributes leave FoodData's defaults in place when
    /// absent.
    /// </summary>
    public static void LoadFoodData()
    {
        pFoodDatas_ = new ArrayList();

		string sData = LoadingManager.GetPlayerPrefString("foodData");
		
		if(sData != null && sData != string.Empty) {
			XmlDocument z_doc = new XmlDocument();
			z_doc.LoadXml(sData);
			XmlNode z_xFoodNode = z_doc["foods"];
			
			foreach (XmlNode z_xfoodNode in z_xFoodNode)
            {
                FoodData z_pData = new FoodData();
                z_pData.iItemType_ = ItemType.eFood;
				
				if(GUIManager.iLan_ == Language.eEn)
				{
					if(z_xfoodNode.Attributes["name_eng"] != null)
					{
						z_pData.sName_ = z_xfoodNode.Attributes["name_eng"].Value;
                	}
					else
					{
						z_pData.sName_ = z_xfoodNode.Attributes["name"].Value;
					}
                }
				else
				{
					z_pData.sName_ = z_xfoodNode.Attributes["name"].Value;
				}
                z_pData.sKind_ = z_xfoodNode.Attributes["kind"].Value;
                z_pData.sBase_ = z_xfoodNode.Attributes["base"].Value;
                z_pData.iID_ = int.Parse(z_xfoodNode.Attributes["id"].Value);
                z_pData.iInitCount_ = int.Parse(z_xfoodNode.Attributes["count"].Value);
                z_pData.bCash_ = bool.Parse(z_xfoodNode.Attributes["cash"].Value);
                z_pData.iStorePrice_ = int.Parse(z_xfoodNode.Attributes["price"].Value);
                z_pData.fExpBonus_ = float.Parse(z_xfoodNode.Attributes["expbonus"].Value);
                z_pData.fGrowthSpeed_ = float.Parse(z_xfoodNode.Attributes["growthspeed"].Value);
                z_pData.fCoinBonus_ = float.Parse(z_xfoodNode.Attributes["coinbonus"].Value);
                
                if (z_xfoodNode.Attributes["onsale"] != null)
                {
                   z_pData.bAvailable_ = bool.Parse(z_xfoodNode.Attributes["onsale"].Value);
                }
                
                z_pData.sImageName_ = z_xfoodNode.Attributes["img"].Value;
                if (z_xfoodNode.Attributes["btn"] == null)
                {
                    print(z_pData.sKind_);
                }
                z_pData.sIconName_ = z_xfoodNode.Attributes["btn"].Value;
                
                if (z_xfoodNode.Attributes["discount"] != null)
                {
                    z_pData.bDiscount_ = bool.Parse(z_xfoodNode.Attributes["discount"].Value);
                }
                
                if (z_xfoodNode.Attributes["discountprice"] != null)
                {
                    z_pData.iDiscountPrice_ = int.Parse(z_xfoodNode.Attributes["discountprice"].Value);
                }
                
                if (z_xfoodNode.Attributes["new"] != null)
                {
                   z_pData.bIsNew_ = bool.Parse(z_xfoodNode.Attributes["new"].Value);
                }
                
                if (z_xfoodNode.Attributes["contentid"] != null)
                {
                   z_pData.sContentID_ = z_xfoodNode.Attributes["contentid"].Value;
                }
                
                // iSalePrice_ here holds the discount percentage, truncated. Example: price 200
                // and discount price 150 give 100 - 75 = 25.
                if (z_xfoodNode.Attributes["discount"] != null && z_xfoodNode.Attributes["discount"].Value == "True")
                {
                    float z_fFP = (float) int.Parse(z_xfoodNode.Attributes["price"].Value);
                    float z_fDP = (float) int.Parse(z_xfoodNode.Attributes["discountprice"].Value);
                    
                    float z_fResult = 100f - (z_fDP / z_fFP * 100f);
                    
                    z_pData.iSalePrice_ = (int) z_fResult;
                }
                	
                pFoodDatas_.Add(z_pData);
            }
		}
    }
    
    /// <summary>
    /// Counts the visit, then hands non-friends to requestVisitUser. For friends it stores the
    /// nickname and member number before the request, since gotFriendInfo and loadFriendInfo read
    /// them, and marks a request as sent so gotFriendInfo can drop a reply that arrives after
    /// bRequestSent_ was cleared.
    /// </summary>
    public void loadFriendTank(FriendInfo pInfo)
    {
        StatManager.shared.updateValueWithName("social_visit", 1);
        
        if (!FriendManager.shared.isFriend(pInfo.sMemberNo_))
        {
            requestVisitUser(pInfo.sMemberNo_);
            return;
        }
        
        Plugin.AddIndicatorView();

        string z_sURL = "FriendTankInfo.aspx";
        WWWForm z_form = new WWWForm();
        z_form.AddField("j9key", sJ9Key_);
        z_form.AddField("friendid", pInfo.sMemberNo_);

        string z_sArgument = "?" +
            "j9key=" + sJ9Key_ + "&" +
            "friendid=" + pInfo.sMemberNo_;
        
        sFriendNickname_ = pInfo.sNickname_;
        sFriendMemberNo_ = pInfo.sMemberNo_;
        
        RequestManager.shared.setRequestSent();
        
        RequestManager.shared.addRequest(z_sURL,
                                         z_form,
                                         base.gameObject,
                                         "gotFriendInfo",
                                         z_sArgument);
    }
    
    /// <summary>
    /// The reply is routed by method name on this GameObject to gotRandomFriendInfo, which reads
    /// the owner's member number and nickname from the reply itself.
    /// </summary>
    public void requestVisitUser(string sUserID)
    {
        Plugin.AddIndicatorView();

        string z_sURL = "UserTankInfo.aspx";
        WWWForm z_form = new WWWForm();
        z_form.AddField("j9key", sJ9Key_);
        z_form.AddField("userid", sUserID);

        RequestManager.shared.setRequestSent();
        
        string z_sArgument = "?" +
            "j9key=" + sJ9Key_ + "&" +
            "userid=" + sUserID;
        
        RequestManager.shared.addRequest(z_sURL,
                                         z_form,
                                         base.gameObject,
                                         "gotRandomFriendInfo",
                                         z_sArgument);
    }

	/// <summary>
	/// Drops the reply when no request is marked as sent. Backups of tanks, fish and decos run only
	/// when coming from home, so moving from one friend to another keeps the original backup.
	/// Visitor entries whose nick matches the player seed iCheckCount_.
	/// </summary>
	public void gotFriendInfo(string sData)
	{
		if(!RequestManager.shared.bRequestSent_) {
			Plugin.RemoveIndicatorView();
			return;
		}
		
		RequestManager.shared.setRequestDone();
		
        AquaringManager.UnloadUnusedResources();
        
        if (!bVisitFriend_)
        {
            TankManager.shared.backUpMyTanks();
            FishManager.shared.backUpMyFishInfos();
            DecoManager.shared.backUpMyDecoInfos();
        }
        bIsFriend_ = true;

        LoadingManager.SetPlayerPrefString("friendInfo", sData);
        InteractionManager.shared.setState(GamePhase.TapFish);
        DataManager.shared.loadFriend();

        FriendManager.shared.showChildView("FriendTap");
        FriendManager.shared.updateAddBtn();
        
        iCheckCount_ = 0;

		XmlDocument z_doc = new XmlDocument();
		z_doc.LoadXml(sData);
        XmlNode z_xNode = (z_doc["J9Aqua"])["visitors"];
        foreach (XmlNode z_xGuestNode in z_xNode)
        {
            if (z_xGuestNode.Attributes["nick"].Value == sPlayerNickname_)
            {
                iCheckCount_++;
            }
        }
        
        FriendManager.shared.setFriendInfo();
        showTankInfo(false);
        
        bVisitFriend_ = true;
        
        // One fixed member number sets bVisitUFO_ and skips the count button; every other friend
        // shows it.
        if (sFriendMemberNo_ == "1000014")
        {
            bVisitUFO_ = true;
        }
        else
        {
            FriendManager.shared.showCountBtn();
            bVisitUFO_ = false;
        }
        
        MenuManager.shared.setState(MenuState.eStandby);
        FriendManager.shared.showChildView("FriendTap");
		
		Plugin.RemoveIndicatorView();
	}
	
    /// <summary>
    /// Unlike gotFriendInfo it does not check bRequestSent_. If the random user is already a friend
    /// it asks FriendManager for another random user and stops, after friendInfo and the friend
    /// fields have already been overwritten.
    /// </summary>
    public void gotRandomFriendInfo(string sData)
    {
        AquaringManager.UnloadUnusedResources();
        
        if (!bVisitFriend_)
        {
            TankManager.shared.backUpMyTanks();
            FishManager.shared.backUpMyFishInfos();
            DecoManager.shared.backUpMyDecoInfos();
        }

        LoadingManager.SetPlayerPrefString("friendInfo", sData);
        
		XmlDocument z_doc = new XmlDocument();
		z_doc.LoadXml(sData);
        XmlNode z_xPlayerInfoNode = (z_doc["J9Aqua"])["PlayerInfo"];
        sFriendNickname_ = z_xPlayerInfoNode.Attributes["id"].Value;
        sFriendMemberNo_ = z_xPlayerInfoNode.Attributes["acctid"].Value;
		
		if (z_xPlayerInfoNode.Attributes["iconimagehash"] != null)
		{
			sIconImageHash_ = z_xPlayerInfoNode.Attributes["iconimagehash"].Value;
		}
        
        if (FriendManager.shared.isFriend(sFriendMemberNo_))
        {
            print("already friend");
            FriendManager.shared.requestRandomFriend();
            return;
        }
        
        bIsFriend_ = false;
        
        InteractionManager.shared.setState(GamePhase.TapFish);
        DataManager.shared.loadFriend();

        FriendManager.shared.showChildView("FriendTap");
        FriendManager.shared.updateAddBtn();
        
		XmlDocument z_doc2 = new XmlDocument();
		z_doc2.LoadXml(sData);
        
        iCheckCount_ = 0;
        XmlNode z_xNode = (z_doc2["J9Aqua"])["visitors"];
        foreach (XmlNode z_xGuestNode in z_xNode)
        {
            if (z_xGuestNode.Attributes["nick"].Value == sPlayerNickname_)
            {
                iCheckCount_++;
            }
        }
        
        FriendManager.shared.setFriendInfo();
        showTankInfo(false);
        
        FriendManager.shared.hideCountBtn();
        bVisitFriend_ = true;
        
        if (sFriendMemberNo_ == "1000014")
        {
            bVisitUFO_ = true;
        }
        else
        {
            bVisitUFO_ = false;
        }

        MenuManager.shared.setState(MenuState.eStandby);
        FriendManager.shared.showChildView("FriendTap");
		
		Plugin.RemoveIndicatorView();
    }

    /// <summary>
    /// Sends any pending player update first so the server holds current numbers before they are
    /// reloaded, then requests PlayerInfo2 with reloadPlayerInfo as callback. Both loading flags
    /// stay false until that reply is applied.
    /// </summary>
    public void goToHome()
    {
        if (bNeedToUpdate_)
        {
            sendRequestUpdatePlayerInfo();
            bNeedToUpdate_ = false;
            fUpdateTimer_ = 0f;
        }
        
        Plugin.AddIndicatorView();

        RequestManager.shared.setRequestSent();

        AquaringManager.UnloadUnusedResources();
        
        bIsLoadingCompleted_ = false;
        
        DataManager.shared.bIsLoadingCompleted_ = false;

        pCurrFriend_ = null;
        showTankInfo(true);
        InteractionManager.shared.setState(GamePhase.TapFish);
        FriendManager.shared.hideChildView("FriendTap");
        FriendManager.shared.updateAddBtn();
        
        string z_sURL = "PlayerInfo2.aspx";
        WWWForm z_form = new WWWForm();
        z_form.AddField("j9key", shared.sJ9Key_);

        string z_sArgument = "?" +
            "j9key=" + shared.sJ9Key_;
        
        pRequest = RequestManager.shared.addRequest(z_sURL,
                                                    z_form,
                                                    base.gameObject,
                                                    "reloadPlayerInfo",
                                                    z_sArgument);

        FriendManager.shared.hideCountBtn();
        FriendManager.shared.hideChildView("FriendTap");
    }
    
    /// <summary>
    /// Stores and reloads the player's own data, leaves visit mode, starts the 3 second loading
    /// hide, re-queries a stored Google Play purchase and refreshes the gift lists.
    /// </summary>
    public void reloadPlayerInfo(string sData)
    {
		if(!RequestManager.shared.bRequestSent_) {
			Plugin.RemoveIndicatorView();
			return;
		}
		
		RequestManager.shared.setRequestDone();
		
        print("reload playerinfo");
        
        LoadingManager.SetPlayerPrefString("playerInfo", sData);
        DataManager.ReloadPlayerInfo();
        DataManager.shared.loadPlayer();
        RequestManager.shared.setRequestDone();

        bVisitFriend_ = false;
        bVisitUFO_ = false;
		
		Plugin.RemoveIndicatorView();
        
        MenuManager.shared.setState(MenuState.eStandby);
		setHideLoading();
		
		if(pAndroidPublish_ == AndroidPublish.GooglePlay)
		{
			ShopManager.shared.bBillingIsHome_ = false;
            string[] skus = new string[1];
            skus[0] = PlayerPrefs.GetString("PurchaseItemID");
            if (!String.IsNullOrEmpty(skus[0])) {
				Debug.Log("Billing2 : " + PlayerPrefs.GetString("PurchaseItemID"));
                GoogleIAB.queryInventory(skus);
            }
		}
		
		HistoryManager.shared.checkGiftItemList();
	    shared.updateGiftPostList();
    }
    
    public void setTstoreTxID(string sTxID) {
        sTxID_ = sTxID;
    }
    
    public void setTstoreReceipt01(string sReceipt) {
        sReceiptTemp_[0] = sReceipt;
    }
    
    /// <summary>
    /// The second half completes the receipt, so setTstoreReceipt01 must be called first; the
    /// joined receipt is sent at once.
    /// </summary>
    public void setTstoreReceipt02(string sReceipt) {
        sReceiptTemp_[1] = sReceipt;
        sReceipt_ = sReceiptTemp_[0] + sReceiptTemp_[1];
        sendRequestTstore();
    }
    
	/// <summary>
	/// Sends key, transaction ID and joined receipt with the store return type.
	/// </summary>
	private void sendRequestTstore() {
		string z_sURL = "ProcessTStore.aspx";
        WWWForm z_form = new WWWForm();
        
		z_form.AddField("j9key", sJ9Key_);
		z_form.AddField("txid", sTxID_);
        z_form.AddField("signdata", sReceipt_);
        
        string z_sArgument = "?" +
            "j9key=" + sJ9Key_ + "&" +
            "txid=" + sTxID_ + "&" +
            "signdata=" + sReceipt_;
            
        RequestManager.shared.addRequest(z_sURL,
                                         z_form,
                                         z_sArgument,
                                         Cons.TSTORE_RETURN_TYPE);
		
    }
    
    
    /// <summary>
    /// Counts one action on the visited tank, clears the friend's new flag and stored _time key,
    /// and opens the visit bonus window exactly when the count reaches 5. Because the count starts
    /// from this player's earlier visits, a tank already at 5 or more does not reach it again.
    /// </summary>
    public void checkFriendObj()
    {
        iCheckCount_++;

        FriendInfo pInfo = FriendManager.shared.getFriendInfo(sFriendMemberNo_);
        if (pInfo != null)
        {
            Debug.Log("Check Count : " + iCheckCount_);
            
            pInfo.iAction_ = iCheckCount_;
            if (pInfo.bNew_)
            {
                pInfo.bNew_ = false;
            }
            
            if (PlayerPrefs.HasKey(pInfo.sMemberNo_ + "_time"))
            {
                PlayerPrefs.DeleteKey(pInfo.sMemberNo_ + "_time");
            }
        }
        
        if (iCheckCount_ == 5)
        {
            FriendManager.shared.showWindowVisitBonus();
        }

        StatManager.shared.updateValueWithName("social_action", 1);
    }
    
    /// <summary>
    /// Destroys the previous preview, spawns the body prefab, links its FishStat to
    /// pFishInfoForBuying_, and sends the render-texture material and show-state messages.
    /// </summary>
    private void duplicateFishObject()
    {
        if (pFishObjForBuying_ != null)
        {
            Destroy(pFishObjForBuying_);
            pFishObjForBuying_ = null;
        }
        
        GameObject z_pFish = (GameObject) DataManager.GetResource("Fish/" + pFishInfoForBuying_.pData_.sBody_, typeof(GameObject));
        pFishObjForBuying_ = (GameObject) Instantiate(z_pFish, new Vector3(400f, 8f, 0f), Quaternion.LookRotation(Vector3.right));
        pFishObjForBuying_.name = pFishInfoForBuying_.pData_.sKind_;
        FishStat z_pStat = pFishObjForBuying_.GetComponentInChildren<FishStat>();
        z_pStat.pFishInfo_ = pFishInfoForBuying_;
        
        pFishObjForBuying_.SendMessage("setChangeMaterialForRenderTexture");
        pFishObjForBuying_.SendMessage("setShowState");
    }
    
    /// <summary>
    /// Same steps as duplicateFishObject, with the preview spawned at z 8 instead of 0.
    /// </summary>
    private void duplicateInventoryFishObject()
    {
        if (pFishObjForBuying_ != null)
        {
            Destroy(pFishObjForBuying_);
            pFishObjForBuying_ = null;
        }
        
        GameObject z_pFish = (GameObject) DataManager.GetResource("Fish/" + pFishInfoForBuying_.pData_.sBody_, typeof(GameObject));
        pFishObjForBuying_ = (GameObject) Instantiate(z_pFish, new Vector3(400f, 8f, 8f), Quaternion.LookRotation(Vector3.right));
        pFishObjForBuying_.name = pFishInfoForBuying_.pData_.sKind_;
        
        FishStat z_pStat = pFishObjForBuying_.GetComponentInChildren<FishStat>();
        z_pStat.pFishInfo_ = pFishInfoForBuying_;
        
        pFishObjForBuying_.SendMessage("setChangeMaterialForRenderTexture");
        pFishObjForBuying_.SendMessage("setShowState");
    }
    
    /// <summary>
    /// Wraps from index 0 to the last eye. Example with 4 eyes: index 0 becomes 3 and the fish gets
    /// eye 4, since the message uses 1-based numbers. pFishInfoForBuying_ is re-read from the
    /// preview's FishStat afterwards.
    /// </summary>
    private void prevEye()
    {
        ArrayList z_arr = FishManager.GetDefaultEyeDatas();
        
        iEyeIdx_--;
        if (iEyeIdx_ < 0)
        {
            iEyeIdx_ = z_arr.Count - 1;
        }
        
        pFishObjForBuying_.SendMessage("setEyeOfIndex", iEyeIdx_ + 1);
        
        FishStat z_pStat = pFishObjForBuying_.GetComponentInChildren<FishStat>();
        pFishInfoForBuying_ = z_pStat.pFishInfo_;
        
        AccData z_pAcc = (AccData) z_arr[iEyeIdx_];
        pEyeTex_ = (Texture2D) DataManager.GetResource("Shop/Acc/" + z_pAcc.sImageName_, typeof(Texture2D));
    }

    /// <summary>
    /// Wraps past the end to 0: with 4 eyes, index 3 becomes 0 and eye 1 is sent.
    /// </summary>
    private void nextEye()
    {
        ArrayList z_arr = FishManager.GetDefaultEyeDatas();
        
        iEyeIdx_++;
        if (iEyeIdx_ == z_arr.Count)
        {
            iEyeIdx_ = 0;
        }
        
        pFishObjForBuying_.SendMessage("setEyeOfIndex", iEyeIdx_ + 1);
        
        FishStat z_pStat = pFishObjForBuying_.GetComponentInChildren<FishStat>();
        pFishInfoForBuying_ = z_pStat.pFishInfo_;
        
        AccData z_pAcc = (AccData) z_arr[iEyeIdx_];
        pEyeTex_ = (Texture2D) DataManager.GetResource("Shop/Acc/" + z_pAcc.sImageName_, typeof(Texture2D));
    }
    
    /// <summary>
    /// Safe to call when no preview exists; it only destroys and forgets the current one.
    /// </summary>
    private void destroyAllData()
    {
        if (pFishObjForBuying_ != null)
        {
            Destroy(pFishObjForBuying_);
            pFishObjForBuying_ = null;
        }
    }
    
    #region Level Up
    /// <summary>
    /// Rects for the level-up item strip and its scroll viewport, plus the window's style lookups.
    /// </summary>
    private void initLevelUpWindowGUI()
    {
        rLevelUpNewList_ = GUIManager.GetRectAResize(0f, 0f, 475f, 83f, Anchor.eUL);
        rLevelUpItem_ = GUIManager.GetRectAResize(2f, 5f, 119f, 74f, Anchor.eUL);
        rLevelUpItemFrame_ = GUIManager.GetRectAResize(0f, 3f, 123, 78, Anchor.eUL);
        rLevelUpSCRView_ = GUIManager.GetRectAResize(-243f, 52f, 476f, 100f, Anchor.eMC);
        
        texShade_ = GUIManager.shared.getUIStyle("levelup_texShade_");
        texAlpha_ = GUIManager.shared.getUIStyle("levelup_texAlpha_");
        texLevelUpWindowBG_ = GUIManager.shared.getUIStyle("levelup_texLevelUpWindowBG_");
        gsbLevelUpOK_ = GUIManager.shared.getUIStyle("s_btn_ok");
        gslMC60_ = GUIManager.shared.getUIStyle("levelup_gslMC60_");
    }
    
    private UIStyle 	texShade_;
    private UIStyle 	texAlpha_;
    
    private UIStyle 	texLevelUpWindowBG_;
    
    private UIStyle 	gsbLevelUpOK_;
    
    private UIStyle 	gslMC60_;
    
    private Rect 		rLevelUpSCRView_;
    private Rect 		rLevelUpNewList_;
    private Rect 		rLevelUpItem_;
    private Rect 		rLevelUpItemFrame_;
    
    public bool 		bShowLevelUpWindow_;
    
    /// <summary>
    /// New items for the level-up window. showWindowLevelUp iterates it right after the FishManager
    /// and DecoManager calls, so it must be non-null by then; hideWindowLevelUp sets it to null.
    /// </summary>
    public ArrayList 	arrNewDatasForLevelUp_;

    /// <summary>
    /// Items sit 125 units apart. The item rects are fields moved during the loop and reset
    /// afterwards so the next pass starts at the left. A full-screen button with texAlpha_ is drawn
    /// last.
    /// </summary>
    private void windowLevelUp(int iID)
    {
        GUI.skin = GUIManager.shared.pSkin_;
        GUI.Box(texLevelUpWindowBG_.rect, string.Empty, texLevelUpWindowBG_.guiStyle);
        
        UIView.BeginScrollView(rLevelUpSCRView_, ref vScrollPos_, rLevelUpNewList_, true);
        foreach (ItemData pData in arrNewDatasForLevelUp_)
        {
            if (pData.pImage_ == null)
            {
                pData.loadImage();
            }
            GUI.DrawTexture(rLevelUpItemFrame_, pWhiteTex_);
            GUI.DrawTexture(rLevelUpItem_, pData.pImage_);
            
            rLevelUpItem_.x += GUIManager.GetX2(125);
            rLevelUpItemFrame_.x += GUIManager.GetX2(125);
		}

        rLevelUpItem_.x = GUIManager.GetX2(2);
        rLevelUpItemFrame_.x = GUIManager.GetX2(0);
        GUI.EndScrollView();
        
        GUI.Label(gslMC60_.rect, iLevel_.ToString(), gslMC60_.guiStyle);
		
		
        if (GUI.Button(GUIManager.GetRectAResize(-96f, 159f, 181, 94, Anchor.eMC), string.Empty, gsbLevelUpOK_.guiStyle))
        {
            hideWindowLevelUp();
        }
        
        GUI.Button(rFullScreen_, string.Empty, texAlpha_.guiStyle);
    }

    public void showWindowLevelUp()
    {
        #region Setting New DATAs
        FishManager.GetFishDataForPlayerLevel();
        DecoManager.GetDecoDataForPlayerLevel();
        
        foreach (ItemData pData in arrNewDatasForLevelUp_)
        {
            pData.loadImage();
        }
        
        // Content width is count x 125 minus the 2 unit gap after the last item, so 3 items give
        // 373 before scaling.
        rLevelUpNewList_.width = arrNewDatasForLevelUp_.Count * GUIManager.GetX(125f) - GUIManager.GetX(2f);
        vScrollPos_ = Vector2.zero;
        #endregion

        texShade_.load();
        texAlpha_.load();
        texLevelUpWindowBG_.load();
        gsbLevelUpOK_.load();
        gslMC60_.load();
        pBackground_.load();
        
        bShowLevelUpWindow_ = true;
        
        SFXManager.shared.play(SFXKey.eCheer);
        
        // Every other known window is closed before the level-up window shows.
        if (HistoryManager.shared.bShowHistory_)
        {
            HistoryManager.shared.hideHistroy();
        }
        if (FishManager.shared.bShowFishInfo_)
        {
            FishManager.shared.hidefishInfo(false);
        }
        if (FishManager.shared.bShowMiniInfo_)
        {
            FishManager.shared.hideMiniInfo();
        }
        if (FishManager.shared.bShowFollowWindow_)
        {
            FishManager.shared.hideFollowWindow();
        }
        if (FishManager.shared.bShowCongratulation_)
        {
            FishManager.shared.hideCongratulation();
        }
        if (TankManager.shared.bSwapTank_)
        {
            TankManager.shared.closeTankSwapView();
        }
        if (ShopManager.shared.bShowShop_)
        {
            ShopManager.shared.hide();
        }
        if (SettingManager.shared.isOpened())
        {
            SettingManager.shared.hideWindow(false);
        }
        if (FishListManager.shared.isOpened())
        {
            FishListManager.shared.hideWindow();
        }
        if (FAQManager.shared.isOpened())
        {
            FAQManager.shared.hideWindow();
        }
        if (HelpManager.shared.isOpened())
        {
            HelpManager.shared.hideWindow();
        }
        if (BreedingManager.shared.iPhase_ != BreedingWindowPhase.eNone)
        {
            BreedingManager.shared.closeBreedingWindow();
            BreedingManager.shared.hideCompleteBreedingPopup();
        }
        QuestManager.shared.forceClose();
    }
    
    /// <summary>
    /// Unloads the item images, drops the list and releases the window styles.
    /// </summary>
    private void hideWindowLevelUp()
    {
        foreach (ItemData pData in arrNewDatasForLevelUp_)
        {
            pData.unloadImage();
        }
        
        arrNewDatasForLevelUp_.Clear();
        arrNewDatasForLevelUp_ = null;
        
        texShade_.release();
        texAlpha_.release();
        texLevelUpWindowBG_.release();
        gsbLevelUpOK_.release();
        gslMC60_.release();
        pBackground_.release();

        bShowLevelUpWindow_ = false;
        
        AquaringManager.UnloadUnusedResources();
    }
    #endregion
    
    /// <summary>
    /// Refunds each stack's store price once per stack, whatever its count, and removes it on the
    /// server; the current food is emptied and the upload armed.
    /// </summary>
    public void tutoReleaseAllFood()
    {
        foreach (FoodInfo pFI in pFoodInfos_)
        {
            shared.getCoin(pFI.pData_.getStorePrice());
            removeFood(pFI);
        }
        
        pFoodInfos_.Clear();
        if (pCurrFood_ != null)
        {
            pCurrFood_.sID_ = "none";
            pCurrFood_.iCount_ = 0;
        }
        sCurrFood_ = "none";
        updatePlayerInfo();
    }
    
    /// <summary>
    /// Sends a final player update when the application quits, unless bReset_ is set.
    /// </summary>
    public void OnApplicationQuit()
    {
        if (!bReset_)
        {
            sendRequestUpdatePlayerInfo();
        }
    }
    
    public void checkPlayerState()
    {
        FriendManager.shared.checkFriendList();
    }
    
    /// <summary>
    /// Loads the alert styles that loggedInOnOtherDeviceQuitWindow releases before quitting.
    /// </summary>
    public void setLoggedInOnOtherDevice()
    {
        pSubWindowStyle_.load();
        pNanum20WhiteMC_.load();
        pCloseBtn_.load();
        
        bLoggedInOnOtherDevice_ = true;
        Debug.Log("logged in on other device, quit aquaring");
    }
	
    // for Push Notification
    public void gotPushNotification(NotificationInfo pNoti)
    {
        // Styles load only for the first queued notification; notificationWindow releases them
        // when the queue empties.
        print("got push notification");
        if (pNotifications_.Count <= 0)
        {
            pSubWindowStyle_.load();
            pNanum20WhiteMC_.load();
            pCloseBtn_.load();
        }
        pNotifications_.Add(pNoti);
    }
}
