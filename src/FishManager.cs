/*
 * Manages every fish in the aquarium scene. It turns fish records (from the shared XML document or
 * a friend's saved data) into FishInfo objects, spawns prefabs for the shown tank, and keeps
 * static catalogues of fish, accessory and eye definitions read from player-pref XML. Touches go
 * through touched(), which selects fish, opens a quick-info bubble after a half-second press, and
 * scatters or summons fish; OnGUI draws the fish-info panel, its popups and per-fish mini gauges.
 * While a friend is visited, pFishInfos_ holds the friend's fish and pMyFishInfos_ the player's
 * own, and most getters choose by PlayerManager.shared.bVisitFriend_. Fish changes are batched as
 * JSON by updateFish and flushed from Update after a quiet period, so LoadFishData must fill
 * pFishDatas_ before any list is parsed and Start must create the batch lists before updateFish
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Procurios.Public;

public class FishManager : InteractionResponder
{
	/// <summary>
	/// GameObjects of the fish spawned for the shown tank. Start seeds it with every object tagged
	/// "Fish", and loadFishesOf rebuilds it; touch handling and getFishPrefab index into this list.
	/// </summary>
	public ArrayList pFishes_;
	public GameObject pSelectedFish_;
	/// <summary>
	/// FishStat of each spawned fish, appended beside pFishes_ by addFish; OnGUI calls Draw on each
	/// one every GUI pass, so removing a fish means removing from both lists.
	/// </summary>
	public ArrayList pFishStats_ = new ArrayList();
	/// <summary>
	/// Fish objects shown in a breeding tank view, kept apart from pFishes_ so clearChildFishes can
	/// destroy them without touching the main tank.
	/// </summary>
	public ArrayList pChildFishes_ = new ArrayList();
	public List<FishInfo> pFishInfosTemp_ = new List<FishInfo>();
	/// <summary>
	/// FishInfo records the getters and counters work on; during a friend visit it holds the
	/// friend's fish instead of the player's.
	/// </summary>
	public ArrayList pFishInfos_ = new ArrayList();
	public Transform pDebugFishStat_;
	/// <summary>
	/// Static catalogues shared by all instances; LoadFishData and LoadAccData replace them, and
	/// lookups fall back to element 0, so each must hold at least one entry before use.
	/// </summary>
	public static ArrayList pFishDatas_;
	public static ArrayList pAccDatas_;
	public static ArrayList pEyeDatas_;
	
	/// <summary>
	/// Set by showFishInfo and cleared by hidefishInfo; Update and OnGUI use it to switch between
	/// the fish-info panel and the tank view.
	/// </summary>
	public bool bShowFishInfo_;
	public bool bShowMiniInfo_;
	public Vector3 pFishPos_;
	/// <summary>
	/// Index of the selected fish inside pFishes_, with iTotalFish_ holding the list size at
	/// selection time; nextFish and prevFish wrap between 0 and iTotalFish_ - 1.
	/// </summary>
	public int iCurrFish_;
	public int iTotalFish_;
	
	public string sName_ = "name";
	public float fLength_ = 0.5f;
	
	public UIStyle pRenameStyle_, pBarGaugeStyle_, pBarBGStyle_, pIcoGrow_, pIcoSatiety_, pIcoHappy_, pSubWindowStyle_, pBackground_, pSellPopupTitle_, pFastGrowTitle_;

    public UIStyle pFishNameStyle_;
    public UIStyle pNanum20WhiteMC_;
    public UIStyle pNanum20WhiteML_;
    public UIStyle pNanum16WhiteMC_;
    public UIStyle pNanum20WhiteLC_;
    public UIStyle pNanum20RedML_;
    public UIStyle pNanum20WhiteMR_;
	public UIStyle pSmallBarBG_, pSmallBar_, pSmallHeart_, pMiniInfoFullGrowth_;
	public UIStyle pOKButtonStyle_, pCancelButtonStyle_, pCashButtonStyle_, pMyFishbookBtn_, pFriendsFishbookBtn_;
    public UIStyle texCongratulationBG_;
	
	public GUIStyle pFeedBubbleStyle_, pSmileBubbleStyle_, pCoinBubbleStyle_, pCoinSmileBubbleStyle_, pAngryBubbleStyle_;
	public UIStyle pTexFishInfoBG_;
	public RenderTexture pRTexSelectedFish_;
	public Camera pSelectedFishCamera_;
	public UIStyle pCoinTex_;
	
	/// <summary>
	/// Candidate names from the language's name file, split in Start; getFishName draws from it.
	/// </summary>
	public string[] sNames_;
	/// <summary>
	/// Popup flags for the fish-info panel. takeInput returns false while any of these is set, and
	/// hidefishInfo clears them all.
	/// </summary>
	public bool bGrowWindow_;
	public bool bSellWindow_;
	public bool bNeedMateFish_;
	
	public Rect cAlarmRect_;
	public UIStyle pAlarmLOn_;
	public UIStyle pAlarmLOff_;
	private UIButton pMateBtn_;
	
	/// <summary>
	/// Object under a press that began on a fish or deco and has not yet reached the half-second
	/// mark; pFastTouched_ is the object whose quick-info bubble is open.
	/// </summary>
	public GameObject pFastTouchedBegan_;
	public GameObject pFastTouched_;
	/// <summary>
	/// Seconds the single touch has stayed down, reset on Began and Ended; 0.5 is the threshold for
	/// quick info and for pecking.
	/// </summary>
	public float fTouchTime_;
	public bool bShowWrongFishName_;
	public UIStyle pCloseBtnStyle_;

	/// <summary>
	/// Name of the selected fish when it was selected; closeView sends an update only when the name
	/// now differs.
	/// </summary>
	public string sPrevName_;
	/// <summary>
	/// Duplicated fish whose removal request is still pending; addDupliatedFish looks them up by ID
	/// when the request calls back and re-adds them.
	/// </summary>
	private ArrayList pNeedToAdd_ = new ArrayList();
	public bool bSelectedTankIsFull_;
	/// <summary>
	/// Set once a press on empty water passes half a second, so the following Ended scatters the
	/// fish instead of being handled as a tap.
	/// </summary>
	public bool bStationaryTouch_;
	private Rect cGrowthBGRect_, cGrowthGaugeRect_, cSatietyBGRect_, cSatietyGaugeRect_, cHappinessBGRect_, cHappinessGaugeRect_;
	/// <summary>
	/// Bottom panel buttons found under this transform by child name in Start; showButtons drives
	/// them by SendMessage.
	/// </summary>
	private Dictionary<string, Transform> pButtons_ = new Dictionary<string, Transform>();

	private Transform pTransform_;
	
	public Shader pBodyShaderForRenderTex_;
	public Shader pGillShaderForRenderTex_;
	public Shader pEyeShaderForRenderTex_;

	private ArrayList pFishToLoad_ = new ArrayList();
	
	/// <summary>
	/// Maximum move speed per body name, filled from player-pref XML in getXmlData and read by
	/// getMoveSpeedWithBody.
	/// </summary>
	private Dictionary<string, FishMoveSpeedData> dicFishMoveSpeedDatas_ = new Dictionary<string, FishMoveSpeedData>();
	private ArrayList arrFishAnimSpeedDatas_ = new ArrayList();
	
	/// <summary>
	/// Single instance set in Awake; other code reaches this manager through it.
	/// </summary>
	public static FishManager shared = null;
	
	public UIStyle pTankSelectedImage_, pGridImg_;
	
	public TextAsset pFishName_;
	public int iCoint_;
	
	public Texture2D tFoodImage_;
	public GUIStyle pFoodImage_;
	/// <summary>
	/// True when the current press began on a fish, false for a deco or empty water; loadFastInfo
	/// and drawFishInfo use it to pick the fish or the deco branch.
	/// </summary>
	public bool bFishTouched_ = true;
	
	/// <summary>
	/// Extra left shift in reference pixels for the mate-cost labels: 25 for every language except
	/// English, 0 otherwise.
	/// </summary>
	private int iSize_;
	private int iSatietyTime_;
	private string[] sTimeSatuety_;
	private string sSatietyTime_ = string.Empty;
	
	/// <summary>
	/// Copies the current fish records into the typed list. Only references are copied, so the same
	/// FishInfo objects appear in both lists and edits show in each.
	/// </summary>
	public void addTempFishInfos()
	{
		pFishInfosTemp_.Clear();
		foreach(FishInfo pFI in pFishInfos_)
		{
			pFishInfosTemp_.Add(pFI);
		}
	}
	
	private void Awake ()
	{
		// Set in Awake rather than Start so components whose Start runs first can already use
		// FishManager.shared.
		shared = this;
	}

	private void Start()
	{
		// English players get a separate name file; every other language uses the default file and
		// the wider mate-cost label offset.
		if(GUIManager.iLan_ == Language.eEn)
		{
			pFishName_ = (TextAsset)Resources.Load("data/fishname_eng");
		}
		else
		{
			pFishName_ = (TextAsset)Resources.Load("data/fishname");
            iSize_ = 25;
		}
		
		// Splits on space, newline and comma, so the file may separate names with any mix of
		// these.
		sNames_ = pFishName_.text.Split(new char[] { ' ', '\n', ',' });
		
		init();
		
		pTransform_ = transform;
		// Buttons are looked up by exact child name; showButtons indexes pButtons_ with these same
		// keys.
		pButtons_.Add("Close", pTransform_.Find("Close"));
		pButtons_.Add("Grow", pTransform_.Find("Grow"));
		pButtons_.Add("Mate", pTransform_.Find("Mate"));
		pButtons_.Add("Move", pTransform_.Find("Move"));
		pButtons_.Add("Sell", pTransform_.Find("Sell"));
        pButtons_.Add("Follow", pTransform_.Find("Follow"));
        pButtons_.Add("Next", pTransform_.Find("Next"));
        pButtons_.Add("Prev", pTransform_.Find("Prev"));
        pMateBtn_ = pButtons_["Mate"].GetComponent<UIButton>();
		// Starts with any fish already tagged in the scene; loadFishesOf later destroys and
		// replaces them.
		pFishes_ = new ArrayList(GameObject.FindGameObjectsWithTag("Fish"));
		initGUIs();
		getXmlData();
		// The JSON batch lists are created here and only cleared afterwards; updateFish and
		// FriendVisitWithJson append to them, so neither may run before Start.
		pSubJsonArr = new ArrayList();
		pSubJsonArrFriend = new ArrayList();
	}

	/// <summary>
	/// Picks a random name and returns it if no current fish uses it. Otherwise it scans the list
	/// from the start for the first unused name, and if every name is taken it returns the random
	/// pick even though it repeats.
	/// </summary>
	public string getFishName()
	{
		int iID = Random.Range(0, sNames_.Length);
		string ret = sNames_[iID];
		
		bool bExist = isExistName(ret);
		
		if(bExist == false)
		{
			return ret;
		}
		else
		{
			for(int i=0; i<sNames_.Length; i++)
			{		
				if(isExistName(sNames_[i]) == false)
				{
					return sNames_[i];
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Exact, case-sensitive match against pFishInfos_, which holds the friend's fish during a
	/// visit.
	/// </summary>
	public bool isExistName(string sName)
	{
		foreach(FishInfo pFI in pFishInfos_)
		{
			if(pFI.sName_ == sName)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Reads two optional XML blobs from player prefs: per-body move speeds under FishSpeeds and
	/// growth-range animation speeds under FishAnimationSpeeds. A missing or empty blob leaves the
	/// matching table empty.
	/// </summary>
	private void getXmlData()
	{	
		string xmlData = LoadingManager.GetPlayerPrefString("fishMoveSpeedData");
		if(xmlData != null && xmlData != string.Empty)
		{
			XmlDocument rootDoc = new XmlDocument();
			rootDoc.LoadXml(xmlData);
			XmlNode root = rootDoc["FishSpeeds"];
			foreach ( XmlNode node in root)
			{
				FishMoveSpeedData pFMSD = new FishMoveSpeedData(node.Attributes["body"].Value, float.Parse(node.Attributes["speed"].Value));
				// Dictionary.Add throws if two nodes share a body attribute, so each body may
				// appear only once.
				dicFishMoveSpeedDatas_.Add(pFMSD.sBody_, pFMSD);
			}
		}
		
		xmlData = LoadingManager.GetPlayerPrefString("fishAnimSpeedData");
		if(xmlData != null && xmlData != string.Empty)
		{
			XmlDocument rootDoc = new XmlDocument();
			rootDoc.LoadXml(xmlData);
			XmlNode root = rootDoc["FishAnimationSpeeds"];
			foreach ( XmlNode node in root)
			{
				FishAnimSpeedData pFASD = new FishAnimSpeedData(node.Attributes["range"].Value, float.Parse(node.Attributes["speed"].Value));
				arrFishAnimSpeedDatas_.Add(pFASD);
			}
		}
	}
	
	/// <summary>
	/// Bodies without an entry move at the default maximum speed of 25.
	/// </summary>
	public float getMoveSpeedWithBody(string sBody)
	{
		if(dicFishMoveSpeedDatas_.ContainsKey(sBody))
		{
			return dicFishMoveSpeedDatas_[sBody].fMaxSpeed_;
		}
		return 25.0f;
	}
	
	/// <summary>
	/// Returns the animation speed of the first range where begin &lt;= growth &lt; end. For
	/// example, with ranges 0–0.5 and 0.5–1, a growth of 0.5 matches the second.
	/// </summary>
	public float getAnimSpeedWithGrowth(float fGrowth)
	{
		foreach(FishAnimSpeedData pFASD in arrFishAnimSpeedDatas_)
		{
			if(fGrowth >= pFASD.fBeginValue_ && fGrowth < pFASD.fEndValue_)
			{
				return pFASD.fAnimSpeed_;
			}
		}
		// Growth outside every range, such as exactly the last end value, uses the last entry's
		// speed; this needs at least one entry to have been loaded.
		return ((FishAnimSpeedData)arrFishAnimSpeedDatas_[arrFishAnimSpeedDatas_.Count-1]).fAnimSpeed_;
	}
	
	/// <summary>
	/// Computes the gauge rectangles of the fish-info panel and fetches every style this manager
	/// draws with. Most styles are only fetched here and get their textures later in loadGUIs,
	/// which is called when the panel opens.
	/// </summary>
	public void initGUIs()
	{
		// Each gauge is a background bar with the fill inset by 2 reference pixels on every side
		// (299x31 against 295x27), and the three rows sit 82 pixels apart.
		cGrowthBGRect_ = GUIManager.GetRectAResize(2, -74, 299, 31, Anchor.eMC);
		cGrowthGaugeRect_ = GUIManager.GetRectAResize(4, -72, 295, 27, Anchor.eMC);
		cSatietyBGRect_ = GUIManager.GetRectAResize(2, 8, 299, 31, Anchor.eMC);
		cSatietyGaugeRect_ = GUIManager.GetRectAResize(4, 10, 295, 27, Anchor.eMC);
		cHappinessBGRect_ = GUIManager.GetRectAResize(2, 90, 299, 31, Anchor.eMC);
		cHappinessGaugeRect_ = GUIManager.GetRectAResize(4, 92, 295, 27, Anchor.eMC);
		
		pTexFishInfoBG_ = GUIManager.shared.getUIStyle("s_fishinfo_bg");
		pRenameStyle_ = GUIManager.shared.getUIStyle("s_name_btn_fishinfo");
		pBarGaugeStyle_ = GUIManager.shared.getUIStyle("s_BarGaugeStyle_fishinfo");
		pBarBGStyle_ = GUIManager.shared.getUIStyle("s_BarBGStyle_fishinfo");
		pIcoGrow_ = GUIManager.shared.getUIStyle("s_icon_growth");
		pIcoSatiety_ = GUIManager.shared.getUIStyle("s_icon_satiety");
		pIcoHappy_ = GUIManager.shared.getUIStyle("s_icon_happiness");
		pSubWindowStyle_ = GUIManager.shared.getUIStyle("s_pop_bg_sc2");
		pBackground_ = GUIManager.shared.getUIStyle("s_background");
		pSellPopupTitle_ = GUIManager.shared.getUIStyle("s_sell_popup_title");
		pFastGrowTitle_ = GUIManager.shared.getUIStyle("s_fastgrow_title");
		pSmallBarBG_ = GUIManager.shared.getUIStyle("s_smallbarbg");
		pSmallBar_ = GUIManager.shared.getUIStyle("s_smallbargauge");
		pSmallHeart_ = GUIManager.shared.getUIStyle("s_smallheart");
		pMiniInfoFullGrowth_ = GUIManager.shared.getUIStyle("s_smallfull");
		// These mini-info styles are loaded at once because OnGUI draws the mini gauges whenever
		// bShowMiniInfo_ is set, without going through loadGUIs.
		pSmallBarBG_.load();
        pSmallBar_.load();
        pSmallHeart_.load();
        pMiniInfoFullGrowth_.load();
		
		pFishNameStyle_ = GUIManager.shared.getUIStyle("s_fishnameFishinfo");
		pNanum20WhiteMC_ = GUIManager.shared.getUIStyle("s_nanum20WhiteMC");
		pNanum20WhiteML_ = GUIManager.shared.getUIStyle("s_nanum20WhiteML");
		pNanum16WhiteMC_ = GUIManager.shared.getUIStyle("s_nanum16WhiteMC");
		pNanum20WhiteLC_ = GUIManager.shared.getUIStyle("s_nanum20WhiteLC");
		pNanum20RedML_ = GUIManager.shared.getUIStyle("s_nanum20RedML");
		pNanum20WhiteMR_ = GUIManager.shared.getUIStyle("s_nanum20WhiteMR");
		pCoinTex_ = GUIManager.shared.getUIStyle("s_coin");
		
		pCloseBtnStyle_ = GUIManager.shared.getUIStyle("s_btn_close");
		pPopup_ = GUIManager.shared.getUIStyle("s_move_tank_bg");
		pTankSizeLarge_ = GUIManager.shared.getUIStyle("s_tanksize_large");
		pTankSizeMedium_ = GUIManager.shared.getUIStyle("s_tanksize_medium");
		pTankSizeSmall_ = GUIManager.shared.getUIStyle("s_tanksize_small");
		pSelectedLabel_ = GUIManager.shared.getUIStyle("s_selectedtank_label");
		pCurrTankLabel_ = GUIManager.shared.getUIStyle("s_currtank_label");
		pNanum16WhiteML_ = GUIManager.shared.getUIStyle("s_nanum16WhiteML");
		pMoveTankBtn_ = GUIManager.shared.getUIStyle("s_movetank");
		pInventory_ = GUIManager.shared.getUIStyle("s_tank_inventory");
		pPopClose_ = GUIManager.shared.getUIStyle("s_btn_cancel");
		
		pOKButtonStyle_ = GUIManager.shared.getUIStyle("s_btn_sell");
		pCancelButtonStyle_ = GUIManager.shared.getUIStyle("s_btn_cancel");
		pCashButtonStyle_ = GUIManager.shared.getUIStyle("s_btn_ring");
		
		pFollowWindow_ = GUIManager.shared.getUIStyle("s_pop_bg_follow");
		pFollowExit_ = GUIManager.shared.getUIStyle("s_btn_pop_close_eMC");
		
		pFollowTitle_ = GUIManager.shared.getUIStyle("s_FollowTitle");
		pFollowTip_ = GUIManager.shared.getUIStyle("s_FollowTip");
		pFollowBonus_ = GUIManager.shared.getUIStyle("s_FollowBonus");
		pFollowBtn_ = GUIManager.shared.getUIStyle("s_FollowBtn");
		
		texMatingBG_ = GUIManager.shared.getUIStyle("breed_texMatingBG_");
		texMatingBox_ = GUIManager.shared.getUIStyle("breed_texMatingBox_");
        texCongratulationBG_ = GUIManager.shared.getUIStyle("fishinfo_texCongratulationBG_");
		pGrid_ = GUIManager.shared.getUIStyle("breed_texGrid_");
		
		pMyFishbookBtn_ = GUIManager.shared.getUIStyle("s_fishbook_mine");
		pFriendsFishbookBtn_ = GUIManager.shared.getUIStyle("s_fishbook_friend");
		
		pTankSelectedImage_ = GUIManager.shared.getUIStyle("s_tank_choice");
		pGridImg_ = GUIManager.shared.getUIStyle("breed_texGrid_");
		
		pAlarmLOn_ = GUIManager.shared.getUIStyle("s_alarmS_on");
		pAlarmLOff_ = GUIManager.shared.getUIStyle("s_alarmS_off");
		
		// Rectangle for the alarm toggle, anchored to the upper left rather than the centre like
		// the panel rectangles above.
		cAlarmRect_ = GUIManager.GetRectAResize(595, 146, 194, 54, Anchor.eUL);
		initFastInfo();
	}
	
	/// <summary>
	/// Loads the textures of the fish-info panel styles. It must stay in step with releaseGUIs: a
	/// style loaded here but never released keeps its texture, and one released without being
	/// loaded may break later draws.
	/// </summary>
	public void loadGUIs()
	{
		pTexFishInfoBG_.load();
		pRenameStyle_.load();
		pBarGaugeStyle_.load();
		pBarBGStyle_.load();
		pIcoGrow_.load();
		pIcoSatiety_.load();
		pIcoHappy_.load();
		pSubWindowStyle_.load();
		pBackground_.load();
		pSellPopupTitle_.load();
		pFastGrowTitle_.load();
		pFishNameStyle_.load();
		pNanum20WhiteMC_.load();
		pNanum20WhiteML_.load();
		pNanum16WhiteMC_.load();
		pNanum20WhiteLC_.load();
		pNanum20RedML_.load();
		pNanum20WhiteMR_.load();
		pCloseBtnStyle_.load();
		pCoinTex_.load();
		
		pPopup_.load();
		pTankSizeSmall_.load();
		pTankSizeMedium_.load();
		pTankSizeLarge_.load();
		pSelectedLabel_.load();
		pCurrTankLabel_.load();
		pNanum16WhiteML_.load();
		pMoveTankBtn_.load();
		pInventory_.load();
		pPopClose_.load();
		
		pOKButtonStyle_.load();
		pCancelButtonStyle_.load();
		
		pCashButtonStyle_.load();
		
		pFollowBtn_.load();
		
		pMyFishbookBtn_.load();
		pFriendsFishbookBtn_.load();
		
		pTankSelectedImage_.load();
		pGridImg_.load();
		
		pAlarmLOn_.load();
		pAlarmLOff_.load();
	}
	
	/// <summary>
	/// Counterpart of loadGUIs, called from hidefishInfo; it releases the same styles in the same
	/// grouping.
	/// </summary>
	public void releaseGUIs()
	{
		pTexFishInfoBG_.release();
		pRenameStyle_.release();
		pBarGaugeStyle_.release();
		pBarBGStyle_.release();
		pIcoGrow_.release();
		pIcoSatiety_.release();
		pIcoHappy_.release();
		pSubWindowStyle_.release();
		pBackground_.release();
		pSellPopupTitle_.release();
		pFastGrowTitle_.release();
		pFishNameStyle_.release();
		pNanum20WhiteMC_.release();
		pNanum20WhiteML_.release();
		pNanum16WhiteMC_.release();
		pNanum20WhiteLC_.release();
		pNanum20RedML_.release();
		pNanum20WhiteMR_.release();
		pCloseBtnStyle_.release();
		pCoinTex_.release();
		
		pPopup_.release();
		pTankSizeSmall_.release();
		pTankSizeMedium_.release();
		pTankSizeLarge_.release();
		pSelectedLabel_.release();
		pCurrTankLabel_.release();
		pNanum16WhiteML_.release();
		pMoveTankBtn_.release();
		pInventory_.release();
		pPopClose_.release();
		
		pOKButtonStyle_.release();
		pCancelButtonStyle_.release();
		
		pCashButtonStyle_.release();
		
		pFollowBtn_.release();
		
		pMyFishbookBtn_.release();
		pFriendsFishbookBtn_.release();
		
		pTankSelectedImage_.release();
		pGridImg_.release();
		
		pAlarmLOn_.release();
		pAlarmLOff_.release();
	}
	
	/// <summary>
	/// Rebuilds pFishInfos_ from the Fishes node of the shared document. Each node becomes a
	/// FishInfo whose satiety, happiness and hunger are derived from stored times. Duplicate IDs
	/// are removed on the server and re-added through pNeedToAdd_.
	/// </summary>
	public void loadFishList()
	{
		pFishInfos_.Clear();
		ArrayList arrID = new ArrayList();
		ArrayList arrDupliID = new ArrayList();
		XmlNode root = DataManager.pDoc_["J9Aqua"]["Fishes"];
		foreach (XmlNode node in root.ChildNodes)
		{
			string sKind = node.Attributes["kind"].Value;
			// An unknown kind falls back to the first catalogue entry instead of failing.
			FishData pFD = GetFishData(sKind);
			
			FishInfo pFI = new FishInfo(pFD);
			pFI.sID_ = node.Attributes["id"].Value;
			
            // English players get name_eng when the node has it; otherwise, and for every other
            // language, the plain name attribute is used.
            if(GUIManager.iLan_ == Language.eEn)
            {
                if(node.Attributes["name_eng"] != null)
                    pFI.sName_ = node.Attributes["name_eng"].Value;
                else
                    pFI.sName_ = node.Attributes["name"].Value;
            }
            else
                pFI.sName_ = node.Attributes["name"].Value;
			
            pFI.sBody_ = node.Attributes["body"].Value;
			pFI.sEye_ = node.Attributes["eye"].Value;
			pFI.sTex_ = node.Attributes["tex"].Value;
			pFI.iCurrAge_ = int.Parse(node.Attributes["currage"].Value);
			// The stored fed time is turned into a time span by TimeManager and becomes current
			// satiety; a zero span marks the fish as not fed.
			pFI.fCurrSatiety_ = TimeManager.shared.getTimeSpanFromTime(node.Attributes["fedtime"].Value);
			
			pFI.bFed_ = pFI.fCurrSatiety_ == 0 ? false : true;

			string foodid = node.Attributes["recentfood"].Value;
			if(!GUIManager.IsNullString(foodid))
			{
				FoodData pFood = PlayerManager.GetFoodData(foodid);
				pFI.setFood(pFood);
				// Satiety is scaled by the recent food's growth speed; for example, a span of 1800
				// with a food speed of 2 gives 3600.
				pFI.fCurrSatiety_ *= pFood.fGrowthSpeed_;
			}
			else
			{
				pFI.setFood(null);
			}
			
			pFI.fCurrHappyTime_ = TimeManager.shared.getTimeSpanFromTime(node.Attributes["happytime"].Value);
			pFI.fCurrHappiness_ = float.Parse(node.Attributes["happiness"].Value);
            pFI.sMainTank_ = node.Attributes["tankid"].Value;
			pFI.sBreedTank_ = node.Attributes["breedtankid"].Value;
			if(node.Attributes["mouth"] != null)
				pFI.sAccMouth_ = node.Attributes["mouth"].Value;
			if(node.Attributes["head"] != null)
				pFI.sAccHead_ = node.Attributes["head"].Value;
			if(node.Attributes["glasses"] != null)
				pFI.sAccGlasses_ = node.Attributes["glasses"].Value;
			
			// Hunger time is reset to zero while the fish is partway through a fed satiety period
			// or a happy period (both strictly between zero and their full length). Otherwise the
			// stored hungrytime, if present, is restored.
			if((pFI.bFed_ == true && pFI.fCurrSatiety_ > 0 && pFI.fCurrSatiety_ < pFI.pData_.fSatietyTime_)
			|| (pFI.fCurrHappyTime_ < pFI.pData_.fHappyPeriod_ && pFI.fCurrHappyTime_ > 0))
				pFI.fHungryTime_ = 0;
			else if(node.Attributes["hungrytime"] != null)
				pFI.fHungryTime_ = (float)TimeManager.shared.getTimeSpanFromTime(node.Attributes["hungrytime"].Value);
			
			// Called only after every field above is set, so the alarm is synced against the
			// fish's loaded state.
			pFI.syncAlarm();

			// The first record for an ID is kept. A second record asks the server to remove that
			// ID and is queued in pNeedToAdd_ so addDupliatedFish can send it again once removal
			// answers.
			if(!arrID.Contains(pFI.sID_))
			{
				arrID.Add(pFI.sID_);
				pFishInfos_.Add(pFI);
			}
			else
			{
				if(!arrDupliID.Contains(pFI.sID_))
				{
					print("duplicated fish : " + pFI.sID_);
					arrDupliID.Add(pFI.sID_);
					removeDuplicatedFish(pFI);
					pNeedToAdd_.Add(pFI);
				}
				else
				{
					// Third and later copies of the same ID are only logged; they are neither kept
					// nor queued.
					print("duplicated!!!! fish : " + pFI.sID_);
				}
			}
		}
	}
	
	/// <summary>
	/// Player's own fish records, kept aside while pFishInfos_ holds a visited friend's fish.
	/// </summary>
	public ArrayList pMyFishInfos_ = new ArrayList();
	
	/// <summary>
	/// Shallow copy of the list, not of the records; it must run before loadFriendFishList clears
	/// pFishInfos_, or the player's fish are lost from memory.
	/// </summary>
	public void backUpMyFishInfos()
	{
		pMyFishInfos_ = new System.Collections.ArrayList(pFishInfos_);
	}
	
	/// <summary>
	/// Replaces pFishInfos_ with the fish in the friend data saved in player prefs. Unlike
	/// loadFishList it sets no food, keeps stored hunger unconditionally, registers no alarms and
	/// skips duplicate checks. It also flags each fish this player has already visited.
	/// </summary>
	public void loadFriendFishList()
	{
		string friendinfo = LoadingManager.GetPlayerPrefString("friendInfo");
		if(friendinfo != null && friendinfo != string.Empty)
		{
			// The list is cleared only when friend data exists; with none, pFishInfos_ keeps
			// whatever it held before.
			pFishInfos_.Clear();
			
			XmlDocument rootDoc = new XmlDocument();
			rootDoc.LoadXml(friendinfo);
			XmlNode root = rootDoc["J9Aqua"]["Fishes"];
			XmlNode rootVisitor = rootDoc["J9Aqua"]["visitors"];		
			
			foreach (XmlNode node in root.ChildNodes)
			{	
				string sKind = node.Attributes["kind"].Value;
				FishData pFD = GetFishData(sKind);
				FishInfo pFI = new FishInfo(pFD);
				pFI.sID_ = node.Attributes["id"].Value;
				
				if(GUIManager.iLan_ == Language.eEn)
	            {
	                if(node.Attributes["name_eng"] != null)
	                    pFI.sName_ = node.Attributes["name_eng"].Value;
	                else
	                    pFI.sName_ = node.Attributes["name"].Value;
	            }
	            else
	                pFI.sName_ = node.Attributes["name"].Value;
				
				pFI.sBody_ = node.Attributes["body"].Value;
				pFI.sEye_ = node.Attributes["eye"].Value;
				pFI.sTex_ = node.Attributes["tex"].Value;
				pFI.iCurrAge_ = int.Parse(node.Attributes["currage"].Value);
				pFI.fCurrSatiety_ = TimeManager.shared.getTimeSpanFromTime(node.Attributes["fedtime"].Value);
	
				pFI.bFed_ = pFI.fCurrSatiety_ == 0 ? false : true;
				
				pFI.fCurrHappyTime_ = TimeManager.shared.getTimeSpanFromTime(node.Attributes["happytime"].Value);
				pFI.fCurrHappiness_ = float.Parse(node.Attributes["happiness"].Value);
	            pFI.sMainTank_ = node.Attributes["tankid"].Value;
				pFI.sBreedTank_ = node.Attributes["breedtankid"].Value;
				if(node.Attributes["mouth"] != null)
					pFI.sAccMouth_ = node.Attributes["mouth"].Value;
				if(node.Attributes["head"] != null)
					pFI.sAccHead_ = node.Attributes["head"].Value;
				if(node.Attributes["glasses"] != null)
					pFI.sAccGlasses_ = node.Attributes["glasses"].Value;
				
				if(node.Attributes["hungrytime"] != null)
					pFI.fHungryTime_ = (float)TimeManager.shared.getTimeSpanFromTime(node.Attributes["hungrytime"].Value);
				
				pFishInfos_.Add(pFI);
				
				// A fish counts as checked when a visitor entry has this player's nickname,
				// objtype "1" and the fish's ID.
				foreach(XmlNode visitorNode in rootVisitor)
				{
					if(visitorNode.Attributes["nick"].Value == PlayerManager.shared.sPlayerNickname_
					&& visitorNode.Attributes["objtype"].Value == "1"
					&& visitorNode.Attributes["objid"].Value == pFI.sID_)
					{
						pFI.bFriendChecked_ = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Destroys every spawned fish and spawns one per record whose main tank is sTank. Afterwards
	/// it relinks baby fish to their leaders, because a following baby stores the leader's fish ID
	/// in sBreedTank_.
	/// </summary>
	public void loadFishesOf(string sTank)
	{
		pSelectedFish_ = null;
		pFishStats_.Clear();
		foreach(GameObject pFish in pFishes_)
		{
			// Destroy takes effect at the end of the frame, so the objects stay valid until the
			// list is cleared just below.
			Destroy(pFish);
		}
		pFishes_.Clear();
		pSelectedFish_ = null;
		
		pFishToLoad_.Clear();
		
		ArrayList arrBabyFishes = new ArrayList();
		
		foreach(FishInfo pFishInfo in pFishInfos_)
		{
			if(pFishInfo.sMainTank_ == sTank)
			{
				addFish(pFishInfo);
			}
			// Baby bodies are gathered from every tank, but setFollowFish links only fish whose
			// objects were just spawned, so babies outside sTank stay unlinked.
			if(pFishInfo.sBody_.Contains("Baby"))
			{
				arrBabyFishes.Add(pFishInfo);
			}
		}
		
		foreach(FishInfo pFishInfo in arrBabyFishes)
		{
			// "none", empty and null all mean the baby follows no one.
			if(pFishInfo.sBreedTank_ != "none" && pFishInfo.sBreedTank_ != string.Empty && pFishInfo.sBreedTank_ != null)
			{
				FishInfo pLeaderFishInfo = getFishInfoForFishID(pFishInfo.sBreedTank_);
				if(pLeaderFishInfo != null)
				{
					setFollowFish(pFishInfo, pLeaderFishInfo);	
				}
			}
		}
	}
	
	/// <summary>
	/// Advances every fish's timers, shows the follow window scroll, and flushes the JSON batches
	/// once their timers run out.
	/// </summary>
	private void Update()
	{
		// Mirrors the fish count into a public field.
		iCoint_ = pFishInfos_.Count;

		// Timers advance only after the tutorial or while no quest popup is open. During a visit
		// both the player's and the friend's fish advance.
		if(QuestManager.shared.bTutorialComplete_|| QuestManager.shared.IsThereNoPopup())
		{
			if(PlayerManager.shared.bVisitFriend_)
			{
				foreach(FishInfo pFI in pMyFishInfos_)
				{
					pFI.updateFishInfo();
				}
			}
		
			foreach(FishInfo pFI in pFishInfos_)
			{
				pFI.updateFishInfo();	
			}
		}	

		if(bShowFollowWindow_)
		{
			UpdadeTargetFishesSCRView();
		}
		
		// Cached each frame for UpdadeTargetFishesSCRView, which ignores drags while a popup
		// blocks input.
		bTakeInput_ = takeInput();
		
		// The panel's fish preview turns with a drag only when no popup is over it.
		if(bShowFishInfo_ && bGrowWindow_ == false && bSellWindow_ == false && bNeedMateFish_ == false)
		{
			rotateFishInFishInfoView();
		}
		
		checkAromaTime();
		
		// Keeps a fish that shows a quick-info bubble holding still every frame until the touch
		// ends.
		if(pFastTouched_ && bFishTouched_)
		{
			FishMove pFM = pFastTouched_.GetComponentInChildren<FishMove>();
			pFM.hold();
		}
		
		// The batch is sent once fUpdateTimer_ reaches zero. Each new updateFish call restarts the
		// timer (see updateFishInfoRequest), so a burst of changes goes out as one request.
		if(bNeedToUpdate_)
		{
			fUpdateTimer_ -= Time.deltaTime;
			if(fUpdateTimer_ <= 0f)
			{
				sendUpdateFishInfo();
				bNeedToUpdate_ = false;
				fUpdateTimer_ = 0f;
			}
		}
		
		if(bNeedToUpdateFriend_)
		{
			fUpdateTimerFriend_ -= Time.deltaTime;
			if(fUpdateTimerFriend_ <= 0f)
			{
				sendFriendVisit();
				bNeedToUpdateFriend_ = false;
				fUpdateTimerFriend_ = 0f;
			}
		}

		// The move popup's tank list keeps scrolling with momentum only while that popup is open.
		if(bPopMoveToMainTank_)
		{
			UIView.UpdateScroll(rFishScrollViewRect_, ref vScrollPos_, ref vFishScrollAccel_, false);
		}
	}
	
	/// <summary>
	/// Resets the tank list scroll position and momentum.
	/// </summary>
	private void initScroll()
	{
		vScrollPos_ = Vector2.zero;
		vFishScrollAccel_ = Vector2.zero;
	}
	
	/// <summary>
	/// Runs after touched() in the frame: once every finger is lifted, any open quick-info bubble
	/// is closed.
	/// </summary>
	private void LateUpdate()
	{
		if(pFastTouched_ && InteractionManager.GetTouchCount() == 0)
		{
			releaseFastInfo();
		}
	}
	
	/// <summary>
	/// False while any modal popup of the fish-info panel is open.
	/// </summary>
	public bool takeInput()
	{
		if(bPopMoveToMainTank_ == true
		|| bSelectedTankIsFull_ == true
		|| bSellWindow_ == true
		|| bGrowWindow_ == true
		|| bNeedMateFish_ == true)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// While visiting, a new fish belongs to the player, so it goes into pMyFishInfos_ rather than
	/// the friend's list. A record already in the list is not added twice.
	/// </summary>
	public void addFishInfo(FishInfo pFishInfo)
	{
		ArrayList arrFishInfo = null;
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFishInfo = pMyFishInfos_;
		}
		else
		{
			arrFishInfo = pFishInfos_;
		}
		
		if(arrFishInfo.Contains(pFishInfo) == false)
		{
			arrFishInfo.Add(pFishInfo);
		}
	}
	
	/// <summary>
	/// Spawns the prefab for the fish's body at (0, 25, 0) as a child of this manager, which is how
	/// getFishOfID later finds it, and links its FishStat to the record. A missing prefab is only
	/// logged, and then the record is not added to pFishInfos_ here either.
	/// </summary>
	public void addFish(FishInfo pFishInfo)
	{
		GameObject pPrefab = (GameObject) DataManager.GetResource("Fish/"+pFishInfo.pData_.sBody_, typeof(GameObject));
		
		
		if(pPrefab == null)
		{
			print("old prefab : " + pFishInfo.pData_.sBody_);
		}
		else
		{
			GameObject pFish = (GameObject) Instantiate(pPrefab, new Vector3(0, 25, 0), Quaternion.identity);
			
			pFish.transform.parent = pTransform_;
			
			pFish.name = pFishInfo.pData_.sName_;
			FishStat pStat = pFish.GetComponentInChildren<FishStat>();
			pStat.pFishInfo_ = pFishInfo;
			pFishes_.Add(pFish);
			pFishStats_.Add(pStat);
			
			if(pFishInfos_.Contains(pFishInfo) == false)
			{
				pFishInfos_.Add(pFishInfo);
			}
		}
	}
	
	/// <summary>
	/// Destroys the breeding-tank fish objects; their records stay in the info lists.
	/// </summary>
	public void clearChildFishes()
	{
		foreach(GameObject pFish in pChildFishes_)
		{
			Destroy(pFish);
		}
		pChildFishes_.Clear();
	}
	
	/// <summary>
	/// Rebuilds the breeding-tank fish for sTank from the records that getFishInfosInBreedTank
	/// returns.
	/// </summary>
	public void renewalChildFishes(string sTank)
	{
		clearChildFishes();
		
		ArrayList arrChildInfos = FishManager.shared.getFishInfosInBreedTank(sTank);
		foreach(FishInfo pFishInfo in arrChildInfos)
		{
			addChildFish(pFishInfo);
		}
	}
	
	/// <summary>
	/// Like addFish, but the object moves to the breeding tank position, switches to render-texture
	/// materials and goes into pChildFishes_, not pFishes_. The record goes to the player's list,
	/// even during a visit.
	/// </summary>
	public void addChildFish(FishInfo pFishInfo)
	{
		ArrayList arrFishInfo = null;
		
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFishInfo = pMyFishInfos_;
		}
		else
		{
			arrFishInfo = pFishInfos_;
		}
		
		GameObject pPrefab = (GameObject) DataManager.GetResource("Fish/"+pFishInfo.pData_.sBody_, typeof(GameObject));

		if(pPrefab == null)
		{
			print("old prefab : " + pFishInfo.pData_.sBody_);
		}
		else
		{
			GameObject pFish = (GameObject) Instantiate(pPrefab, new Vector3(0, 25, 0), Quaternion.identity);
			
			pFish.transform.parent = pTransform_;
			
			pFish.name = pFishInfo.pData_.sName_;
			FishStat pStat = pFish.GetComponentInChildren<FishStat>();
			pStat.pFishInfo_ = pFishInfo;
			
			FishMove pFM = pFish.GetComponentInChildren<FishMove>();
			pFM.MoveToBreedTankPosition();
			
			pFish.SendMessage("setChangeMaterialForRenderTexture");
			
			pChildFishes_.Add(pFish);
			
			if(arrFishInfo.Contains(pFishInfo) == false)
			{
				arrFishInfo.Add(pFishInfo);
			}
		}
	}
	
	/// <summary>
	/// Counts the player's fish, leaving out records whose ID contains "friend" and baby fish that
	/// came as presents.
	/// </summary>
	public int getTotalFishCount()
	{
		ArrayList arrFishInfo = null;
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFishInfo = pMyFishInfos_;
		}
		else
		{
			arrFishInfo = pFishInfos_;
		}
		
		int iCount = 0;
		
		foreach(FishInfo pFI in arrFishInfo)
		{
			if(pFI.sID_.Contains("friend") == false
			&& pFI.isPresentBabyFish() == false)
			{
				iCount++;	
			}
			
		}		
		
		return iCount;
	}
	
	public int getFishCount()
	{
		return getFishCountOf(TankManager.shared.sCurrTank_);
	}
	
	/// <summary>
	/// bFriend routes to the visited friend's list; otherwise the player's own list is counted.
	/// </summary>
	public int getFishCountOf(string sTank, bool bFriend)
	{
		if(bFriend == true)
		{
			return getFriendsFishCountOf(sTank);	
		}
		else
		{
			return getFishCountOf(sTank);	
		}
	}
	
	/// <summary>
	/// Counts records whose main tank ID equals sTank exactly, in the player's list during a visit.
	/// </summary>
	public int getFishCountOf(string sTank)
	{
		ArrayList arrFishInfo = null;
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFishInfo = pMyFishInfos_;
		}
		else
		{
			arrFishInfo = pFishInfos_;
		}
		
		int iCount = 0;
		
		foreach(FishInfo pFI in arrFishInfo)
		{
			if(pFI.sMainTank_ == sTank)
			{
				iCount++;
			}
		}
		return iCount;
	}
	
	/// <summary>
	/// Returns 0 outside a visit, because pFishInfos_ then holds the player's fish, not a friend's.
	/// </summary>
	public int getFriendsFishCountOf(string sTank)
	{
		if(PlayerManager.shared.bVisitFriend_ == false)
			return 0;
		
		int iCount = 0;
		foreach(FishInfo pFI in pFishInfos_)
		{
			if(pFI.sMainTank_ == sTank)
			{
				iCount++;
			}
		}
		return iCount;
	}
	
	public int getBreedableFishCountOf(string sTank)
	{
		ArrayList arrFishInfo = null;
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFishInfo = pMyFishInfos_;
		}
		else
		{
			arrFishInfo = pFishInfos_;
		}
		
		int iCount = 0;
		
		foreach(FishInfo pFI in arrFishInfo)
		{
			if(pFI.sMainTank_ == sTank && pFI.isBreedable())
			{
				iCount++;	
			}
		}
		
		return iCount;
	}
	
	/// <summary>
	/// Needs pSelectedFish_ to be set and to carry FishStat on its root; the selected fish's record
	/// is left out of the count by reference.
	/// </summary>
	public int getBreedableFishExceptSelectedCountOf(string sTank)
	{
		ArrayList arrFishInfo = null;
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFishInfo = pMyFishInfos_;
		}
		else
		{
			arrFishInfo = pFishInfos_;
		}
		
		int iCount = 0;
		FishStat pSelectedStat = pSelectedFish_.GetComponent<FishStat>();
		foreach(FishInfo pFI in arrFishInfo)
		{
			if(pFI.sMainTank_ == sTank && pFI.isBreedable() && pFI != pSelectedStat.pFishInfo_)
			{
				iCount++;	
			}
		}
		
		return iCount;
	}
	
	/// <summary>
	/// Breedable fish placed in some tank, excluding the fish BreedingManager has selected.
	/// isMateFishExist uses the count of this list.
	/// </summary>
	public ArrayList getBreedableFishesExceptSelected()
	{
		ArrayList arrFishInfo = null;
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFishInfo = pMyFishInfos_;
		}
		else
		{
			arrFishInfo = pFishInfos_;
		}
		
		ArrayList arrRet = new ArrayList();
		foreach(FishInfo pFI in arrFishInfo)
		{
			if(GUIManager.IsNullString(pFI.sMainTank_) == false && pFI.isBreedable() == true && pFI != BreedingManager.shared.pSelectedFishInfo_)
			{
				arrRet.Add(pFI);
			}
		}
		
		return arrRet;
	}
	
	/// <summary>
	/// Counts records whose sBreedTank_ equals sTank, whether the value names a breeding tank or a
	/// leader fish.
	/// </summary>
	public int getFishCountInBreedTank(string sTank)
	{
		int iCount = 0;
		ArrayList arrFishInfo = null;
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFishInfo = pMyFishInfos_;
		}
		else
		{
			arrFishInfo = pFishInfos_;
		}
		
		foreach(FishInfo pFI in arrFishInfo)
		{
			if(pFI.sBreedTank_ == sTank)
			{
				iCount++;	
			}
		}
		
		return iCount;
	}
	
	/// <summary>
	/// Baby kinds are left out because they cannot be customised.
	/// </summary>
	public int getCustomizableFishCountOf(string sTank)
	{
		int iCount = 0;
		ArrayList arrFishInfo = null;
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFishInfo = pMyFishInfos_;
		}
		else
		{
			arrFishInfo = pFishInfos_;
		}
		
		foreach(FishInfo pFI in arrFishInfo)
		{
			if(pFI.sMainTank_ == sTank && pFI.pData_.sKind_.Contains("Baby") == false)
			{
				iCount++;	
			}
		}
		return iCount;
	}
	
	/// <summary>
	/// The player's own records in both modes, which is what most callers outside this class want.
	/// </summary>
	public ArrayList getFishInfos()
	{
		ArrayList arrFishInfo = null;
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFishInfo = pMyFishInfos_;
		}
		else
		{
			arrFishInfo = pFishInfos_;
		}
		return arrFishInfo;
	}
	
	/// <summary>
	/// Null outside a visit, so callers must check for it.
	/// </summary>
	public ArrayList getFriendFishInfos()
	{
		if(PlayerManager.shared.bVisitFriend_)
		{
			return pFishInfos_;
		}
		return null;
	}
	
	/// <summary>
	/// Collects records for sTank, then lets TankManager filter or adjust the list before it is
	/// returned.
	/// </summary>
	public ArrayList getFishInfosInBreedTank(string sTank)
	{	
		ArrayList arrFishInfo = null;
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFishInfo = pMyFishInfos_;
		}
		else
		{
			arrFishInfo = pFishInfos_;
		}
		
		ArrayList arrFI = new ArrayList();
		foreach(FishInfo pFI in arrFishInfo)
		{
			if(pFI.sBreedTank_ == sTank)
			{
				arrFI.Add(pFI);
			}
		}
		
		arrFI = TankManager.shared.checkBreedingTank(arrFI);
		
		return arrFI;
	}
	
	/// <summary>
	/// Always reads pFishInfos_, so during a visit it lists the friend's fish in that tank.
	/// </summary>
	public ArrayList getFishInfosInTankWithID(string sTank)
	{
		ArrayList arrRet = new ArrayList();
		
		foreach(FishInfo pFI in pFishInfos_)
		{
			if(pFI.sMainTank_ == sTank)
			{
				arrRet.Add(pFI);
			}
		}
		
		return arrRet;
	}
	
	/// <summary>
	/// Linear search by ID; the first match wins and null means none.
	/// </summary>
	public FishInfo getFishInfoForFishID(string sID)
	{
		FishInfo pFI = null;
		
		foreach(FishInfo pF in pFishInfos_)
		{
			if(pF.sID_ == sID)
			{
				pFI = pF;
				break;
			}
		}
		return pFI;
	}
	
	/// <summary>
	/// Searches the children of this manager's transform, so it finds both main-tank and
	/// breeding-tank objects; FishStat must sit on the child itself.
	/// </summary>
	public GameObject getFishOfID(string sID)
	{
		foreach(Transform pChild in pTransform_)
		{
			FishStat pStat = pChild.GetComponent<FishStat>();
			if(pStat != null)
			{
				if(pStat.pFishInfo_.sID_ == sID)
				{
					return pChild.gameObject;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Iterates over a copy because removeFishInfo removes from pFishInfos_ during the loop.
	/// Present baby fish sitting in the inventory are dropped locally and on the server.
	/// </summary>
	public void removePresentFishes()
	{
		ArrayList arrTemp = new ArrayList(pFishInfos_);
		
		foreach(FishInfo pFI in arrTemp)
		{
			if(pFI.sMainTank_ == "none"
			&& GUIManager.IsNullString(pFI.sBreedTank_)
			&& pFI.isPresentBabyFish() == true)
			{
				print ("remove present baby fish : " + pFI.sID_);
				removeFishInfo(pFI);
				removeFish(pFI);
			}
		}
	}
	
	/// <summary>
	/// Lists fish with no main tank ("none") and no breed tank. Present baby fish are not listed;
	/// they are added up into a coin total at a tenth of their store price each.
	/// </summary>
	public ArrayList getInventoryFishes()
	{
		ArrayList arr = new ArrayList();
		int iBabyFishCoin = 0;
		foreach(FishInfo pFI in pFishInfos_)
		{
			if(pFI.sMainTank_ == "none"
			&& GUIManager.IsNullString(pFI.sBreedTank_))
			{
				if(pFI.isPresentBabyFish() == true)
				{
					print ("present baby fish : " + pFI.sID_ + "(" + pFI.pData_.iStorePrice_ / 10 + ")");
					iBabyFishCoin += pFI.pData_.iStorePrice_ / 10;
				}
				else
				{
					arr.Add(pFI);
				}
			}
		}
		
		// The coin total appears as a synthetic first entry with bIsPresentCoin_ set and the
		// amount as its name. For example, two presents priced 300 and 450 give 30 + 45 = 75,
		// shown as "75".
		if(iBabyFishCoin > 0)
		{
			FishData pFD = GetFishData("WhiteGoldfish");
			FishInfo pFI = new FishInfo(pFD);
			pFI.bIsPresentCoin_ = true;
			pFI.sName_ = iBabyFishCoin.ToString();
			arr.Insert(0, pFI);
		}
		return arr;
	}
	
	/// <summary>
	/// Fish whose happy time has reached the full happy period of their kind.
	/// </summary>
	public int getHappyFishCount()
	{
		int iCount = 0;
		foreach(FishInfo pFI in pFishInfos_)
		{
			if(pFI.fCurrHappyTime_ >= pFI.pData_.fHappyPeriod_)
			{
				iCount++;	
			}
		}
		return iCount;
	}
	
	public int getSatietyFishCount()
	{
		int iCount = 0;
		foreach(FishInfo pFI in pFishInfos_)
		{
			if(pFI.fCurrSatiety_ >= pFI.pData_.fSatietyTime_)
			{
				iCount++;	
			}
		}
		return iCount;
	}
	
	/// <summary>
	/// Fish already at the maximum age of their kind.
	/// </summary>
	public int getFullGrowthFishCount()
	{
		int iCount = 0;
		foreach(FishInfo pFI in pFishInfos_)
		{
			if(pFI.isMaxAge() == true)
			{
				iCount++;	
			}
		}
		return iCount;
	}
	
	/// <summary>
	/// Multiplier per body name, stepping 0.1 from 1 to 1.6; any other body counts as 1. The colour
	/// and pattern tables below work the same way.
	/// </summary>
	public float getBodyLevel(string sBody)
	{
		if(sBody == "Goldfish") return 1;
		if(sBody == "Goby") return 1.1f;
		if(sBody == "Guppy") return 1.2f;
		if(sBody == "Butterfly") return 1.3f;
		if(sBody == "Tang") return 1.4f;
		if(sBody == "Clown") return 1.5f;
		if(sBody == "BlackAnger") return 1.6f;
		
		return 1;
	}
	
	public float getColorLevel(string sColor)
	{
		if(sColor == "01") return 1;
		if(sColor == "00") return 1.1f;
		if(sColor == "04") return 1.2f;
		if(sColor == "02") return 1.3f;
		if(sColor == "03") return 1.4f;
		
		return 1;
	}
	
	public float getPatternLevel(string sPattern)
	{
		if(sPattern == "00") return 1;
		if(sPattern == "01") return 1.1f;
		if(sPattern == "02") return 1.2f;
		if(sPattern == "03") return 1.3f;
		
		return 1;
	}
	
	
	/// <summary>
	/// While the panel is shown, a one-finger drag inside the 512x512 preview area turns the
	/// duplicated preview fish by the negative horizontal delta.
	/// </summary>
	public void rotateFishInFishInfoView()
	{
		if(bShowFishInfo_ 
		&& InteractionManager.GetTouchCount() == 1 
		&& InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)
		{
			Rect cTempRect = GUIManager.GetRectAResize(24, 74, 512, 512, Anchor.eUL);
			if(cTempRect.Contains(InteractionManager.GetTouchPosition(0)))
			{
				FishMove pFM = BreedingManager.shared.pDupSelectedFishObj_.GetComponent<FishMove>();
				Vector2 vDelta = InteractionManager.GetTouchDeltaPosition(0);
				pFM.rotate(-vDelta.x);
			}
		}
	}
	
	/// <summary>
	/// Handles the touches that reach this responder and returns true when the touch is consumed.
	/// Order matters: it first rotates the preview, then a level-up window swallows input, then
	/// press tracking, long-press handling and finally tap release.
	/// </summary>
	public override bool touched()
	{
		if(bShowFishInfo_ 
		&& InteractionManager.GetTouchCount() == 1 
		&& InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)
		{
			Rect cTempRect = GUIManager.GetRect(24, 74, 512, 512);
			if(cTempRect.Contains(InteractionManager.GetTouchPosition(0)))
			{
				FishMove pFM = BreedingManager.shared.pDupSelectedFishObj_.GetComponent<FishMove>();
				Vector2 vDelta = InteractionManager.GetTouchDeltaPosition(0);
				pFM.rotate(-vDelta.x);
				return true;
			}
		}
		
		GamePhase iPhase = InteractionManager.shared.getPhase();

		// While the level-up window is open every touch is consumed, so nothing behind it reacts.
		if(PlayerManager.shared.bShowLevelUpWindow_)
		{
			return true;
		}
		
		// A new touch clears timing and any open bubble, then raycasts once to find a fish or deco
		// to track for a long press.
		if(InteractionManager.GetTouchCount() == 1 && InteractionManager.GetTouchPhase(0) == TouchPhase.Began)
		{
			fTouchTime_ = 0f;
			releaseFastInfo();

			if(pFastTouchedBegan_ == null)
			{
				bFishTouched_ = false;
				
				Ray ray = Camera.main.ScreenPointToRay(InteractionManager.GetTouchPosition(0));
				RaycastHit cHit;
				if(Physics.Raycast(ray, out cHit))
				{
					foreach(GameObject pFish in pFishes_)
					{
						if(cHit.transform.gameObject == pFish)
						{
							FishMove pFishMove = pFish.GetComponentInChildren<FishMove>();
							// A fish that is eating cannot be tracked. The search stops at the
							// first match, and bFishTouched_ becomes true only for a fish.
							if(pFishMove.iState_ != FishMoveState.eEat)
							{
								bFishTouched_ = true;
								pFastTouchedBegan_ = cHit.transform.gameObject;
								break;
							}
						}
					}
					
					// Decos are tracked too, with bFishTouched_ left false so the quick info shows
					// deco data.
					if(bFishTouched_ == false)
					{
						foreach(GameObject pDeco in DecoManager.shared.pDecos_)
						{
							if(cHit.transform.gameObject == pDeco)
							{
								bFishTouched_ = false;
								pFastTouchedBegan_ = cHit.transform.gameObject;
								break;
							}
						}
					}
				}
			}
		}
		// 피시 또는 데코에 손대고 있는 경우
		if(InteractionManager.GetTouchCount() == 1)
		{
			// Time accumulates while the finger rests or drags, and resets only on Began and
			// Ended.
			if(InteractionManager.GetTouchPhase(0) == TouchPhase.Stationary || InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)
			{
				fTouchTime_ += Time.deltaTime;
				if(pFastTouchedBegan_)
				{
					// During the first half second a touched fish is held in place; past it, the
					// quick-info bubble opens and tracking stops, so this branch runs once per
					// press.
					if(fTouchTime_ <= 0.5f)
					{
						if(bFishTouched_)
						{
							FishMove pFM = pFastTouchedBegan_.GetComponentInChildren<FishMove>();
							pFM.hold();
						}
					}
					else
					{
						loadFastInfo(pFastTouchedBegan_);
						pFastTouchedBegan_ = null;
					}
				}
				else
				{
					// A half-second press on empty water makes every fish of the current tank peck
					// near the finger, but only on frames where the finger moves.
					if(fTouchTime_ >= 0.5f)
					{
						bStationaryTouch_ = true;
						Ray ray = Camera.main.ScreenPointToRay(InteractionManager.GetTouchPosition(0));
						// The touch ray is cut with the z = 0 plane, and y is clamped to at least
						// 1 so targets never fall below the tank floor.
						Plane hPlane = new Plane(new Vector3(0, 0, -1), Vector3.zero);
						float fDistance = 0;
						hPlane.Raycast(ray, out fDistance);
						Vector3 p = ray.GetPoint(fDistance);
						p.y = Mathf.Max(1, p.y);
						string sTank = TankManager.shared.getCurrTankInfo().sID_;
						float fPosF = 2.0f;
						Vector3 v3Pos = Vector3.zero;
						foreach(GameObject pFish in pFishes_)
						{
							FishStat pStat = (FishStat) pFish.GetComponent("FishStat");
							FishInfo pF = pStat.pFishInfo_;
							if(pF.sMainTank_ == sTank)
							{
								if(InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)
								{
									// Each fish gets its own random offset of up to 2 units on
									// each axis, so they do not all converge on one point.
									v3Pos = new Vector3(Random.Range(-fPosF, fPosF), Random.Range(-fPosF, fPosF), Random.Range(-fPosF, fPosF));
									pFish.SendMessage("setPecking", p + v3Pos);
								}
							}
						}
					}
				}
			}
		}
		
		// When a long press on empty water ends, each fish of the current tank swims 20 units in a
		// random direction and the touch is consumed.
		if(InteractionManager.GetTouchPhase(0) == TouchPhase.Ended)
		{
			Ray ray = Camera.main.ScreenPointToRay(InteractionManager.GetTouchPosition(0));
			if(bStationaryTouch_ == true)
			{
				bStationaryTouch_ = false;
				Plane hPlane = new Plane(new Vector3(0, 0, -1), Vector3.zero);
				float fDistance = 0;
				hPlane.Raycast(ray, out fDistance);
				Vector3 vTouchPos = ray.GetPoint(fDistance);
				vTouchPos.y = Mathf.Max(1, vTouchPos.y);
				string sTank = TankManager.shared.getCurrTankInfo().sID_;
			
				foreach(GameObject pFish in pFishes_)
				{
					FishStat pStat = (FishStat) pFish.GetComponent("FishStat");
					FishInfo pF = pStat.pFishInfo_;
					if(pF.sMainTank_ == sTank)
					{
						Vector3 vDir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
						// A random vector too short to normalise is replaced with Vector3.one; the
						// line below normalises it again in either case.
						if(vDir.magnitude < 0.01f) vDir = Vector3.one;
						else vDir.Normalize();
						Vector3 vDestination = pFish.transform.position + Vector3.Normalize(vDir) * 20;
						pFish.SendMessage("moveTo", vDestination);
					}
				}
				return true;
			}
		}
		
		// A one-finger release is a tap: it first closes a quick-info bubble if one is open,
		// otherwise it raycasts to pick a fish or react to open water.
		if(InteractionManager.GetTouchCount() == 1 && InteractionManager.GetTouchPhase(0) == TouchPhase.Ended)
		{
			fTouchTime_ = 0f;
			pFastTouchedBegan_ = null;
			// 피시 또는 데코에서 손 뗀 경우
			if(pFastTouched_)
			{
				// Lifting the finger after a quick-info bubble only closes the bubble; it does not
				// count as a tap.
				releaseFastInfo();
				return true;
			}
			
			Ray ray = Camera.main.ScreenPointToRay(InteractionManager.GetTouchPosition(0));
			RaycastHit cHit;
			bool bFish = false;
			if(Physics.Raycast(ray, out cHit))
			{
				foreach(GameObject pFish in pFishes_)
				{
					if(cHit.transform.gameObject == pFish)
					{
						bFish = true;
						// The name is remembered when the selection changes, so closeView can tell
						// later whether the player renamed the fish.
						if(pSelectedFish_ != pFish)
						{
							pSelectedFish_ = pFish;
							FishStat pStat = (FishStat) pSelectedFish_.GetComponent("FishStat");						
							sPrevName_ = pStat.pFishInfo_.sName_;
						}
						// In the fish camera phase a tap makes the camera follow the fish, unless
						// the quest system blocks the action.
						if(iPhase == GamePhase.FishCam)
						{
							if(QuestManager.shared.actableGUI("fish_touch") == false)
							{
								return false;
							}
							CameraManager.pTarget_ = pSelectedFish_.transform;
							StatManager.shared.updateValueWithName("zoom", 1);
						}
						else if(iPhase == GamePhase.FishInfo)
						{
							// In the fish-info phase a tap opens the panel, gated by a different
							// quest action for adult and young fish.
							FishStat pStat = (FishStat) pSelectedFish_.GetComponent("FishStat");
							FishInfo pFI = pStat.pFishInfo_;
							
							if(pFI.isMaxAge())
							{
								if(QuestManager.shared.actableGUI("fish_touch") == false)
									return false;
							}
							else
							{
								if(QuestManager.shared.actableGUI("babyfish_touch") == false)
									return false;
							}
							
							showFishInfo();
						}
						else
						{
							// In other phases the tap tries, in this order: calming an angry fish,
							// collecting a tap reward, then feeding; only the first that applies
							// runs.
							FishStat pStat = (FishStat) pSelectedFish_.GetComponent("FishStat");
							if(pStat.canTapAngry())
							{
								pStat.calm();
							}
							else if(pStat.canTap())
							{
								pStat.tap();
							}
							else if(pStat.canFeed())
							{
								pStat.feed();
							}
						}
						break;
					}
				}
				
				// A hit on something that is not a fish clears the selection and the camera target
				// without moving any fish.
				if(bFish == false)
				{
					pSelectedFish_ = null;
					CameraManager.pTarget_ = null;
					return false;
				}
			}
			else
			{
				// 피시가 아닌 곳 터치 했을 때
				pSelectedFish_ = null;
				CameraManager.pTarget_ = null;
				
				// A tap that hits nothing is projected onto the z = 0 plane, with y clamped to at
				// least 1, to get a point in the water.
				Plane hPlane = new Plane(new Vector3(0, 0, -1), Vector3.zero);
				float fDistance = 0;
				hPlane.Raycast(ray, out fDistance);
				Vector3 vTouchPos = ray.GetPoint(fDistance);
				vTouchPos.y = Mathf.Max(1, vTouchPos.y);
				string sTank = TankManager.shared.getCurrTankInfo().sID_;
				
				// A double tap sends every fish of the current tank rushing to the tapped point.
				if(InteractionManager.GetTouchTapCount(0) == 2)
				{
					foreach(GameObject pFish in pFishes_)
					{
						FishStat pStat = (FishStat) pFish.GetComponent("FishStat");
						FishInfo pF = pStat.pFishInfo_;
						
						if(pF.sMainTank_ == sTank)
						{
							pFish.SendMessage("moveToFast", vTouchPos);

						}
					}
					
					if(QuestManager.shared.isActivatedQuest("q_5") && QuestManager.shared.IsThereNoPopup())
						StatManager.shared.updateValueWithName("doubletouch", 1);
					
					return false;
				}
				else if(InteractionManager.GetTouchTapCount(0) == 1)
				{
					// A single tap scares fish away: each one heads 20 units further along the
					// line from the tap point through itself.
					Vector3 vDestination;
					foreach(GameObject pFish in pFishes_)
					{
						FishStat pStat = (FishStat) pFish.GetComponent("FishStat");
						FishInfo pF = pStat.pFishInfo_;
						
						if(pF.sMainTank_ == sTank)
						{
							// For example, a fish at (5, 10, 0) and a tap at (0, 10, 0) gives
							// direction (1, 0, 0) and the destination (25, 10, 0).
							Vector3 vDir = pFish.transform.position - vTouchPos;
							vDestination = pFish.transform.position + Vector3.Normalize(vDir) * 20;
							pFish.SendMessage("moveToFast", vDestination);
						}
					}
					if(QuestManager.shared.isActivatedQuest("q_4") && QuestManager.shared.IsThereNoPopup())
						StatManager.shared.updateValueWithName("touch", 1);
				}
				return false;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Position of the object in pFishes_, or pFishes_.Count when it is not there.
	/// </summary>
	public int getFishNumber(GameObject pFish)
	{
		int iTemp = 0;
		foreach(GameObject pF in pFishes_)
		{
			if(pF == pFish)
			{
				return iTemp;
			}
			iTemp++;
		}
		return iTemp;
	}
	
	public GameObject getFishPrefab(int iFish)
	{
		return (GameObject)pFishes_[iFish];
	}
	
	/// <summary>
	/// Must run while pFishes_ is unchanged, since both values are indexes into it for nextFish and
	/// prevFish.
	/// </summary>
	public void setFish(GameObject pFish)
	{
		iCurrFish_ = getFishNumber(pFish);
		iTotalFish_ = pFishes_.Count;
	}
	
	/// <summary>
	/// Opens the fish-info panel for pSelectedFish_. Styles and the preview render texture are set
	/// up before the flag is raised, so the first OnGUI pass after this finds everything loaded.
	/// </summary>
	public void showFishInfo()
	{
		loadGUIs();
		loadFishView();
		
		bShowFishInfo_ = true;
		
		setFish(pSelectedFish_);
		
		showButtons();
		
		MenuManager.shared.setState(MenuState.eDisabled);
		
		StatManager.shared.updateValueWithName("window_fishinfo", 1);
	}
	
	/// <summary>
	/// Closes the panel: every popup flag is cleared, the styles and the preview are released, the
	/// buttons are hidden, and the menu goes back to fish-info or standby mode depending on
	/// bKeepFishInfo.
	/// </summary>
	public void hidefishInfo(bool bKeepFishInfo)
	{
		if(bPopMoveToMainTank_)
		{
			bSelectedTankIsFull_ = false;
			bPopMoveToMainTank_ = false;
			pMoveToMainTankInfo_ = null;
		}
		
		if(bSelectedTankIsFull_)
		{
			bSelectedTankIsFull_ = false;
		}
		
		if(bGrowWindow_)
		{
			bGrowWindow_ = false;
		}
		
		if(bSellWindow_)
		{
			bSellWindow_ = false;
		}
		
		if(bShowWrongFishName_)
		{
			bShowWrongFishName_ = false;
		}
		
		if(bNeedMateFish_)
		{
			bNeedMateFish_ = false;
		}
		
		if(bShowCongratulation_)
		{
			hideCongratulation();
		}
		
		
		releaseGUIs();
		releaseFishView();
		
		bShowFishInfo_ = false;
		bShowMiniInfo_ = false;
		
		hideButtons();
		
		// When visiting, the friend's player info and friend tab are shown again, since the panel
		// replaced them.
		if(PlayerManager.shared.bVisitFriend_)
		{
			PlayerManager.shared.showPlayerInfo(true);
			PlayerManager.shared.showTankInfo(false);
			FriendManager.shared.showChildView("FriendTap");
		}
		
		if(bKeepFishInfo)
		{
			MenuManager.shared.setState(MenuState.eFishInfo);
		}
		else
		{
			MenuManager.shared.setState(MenuState.eStandby);
		}
		
		// Frees textures released above.
		AquaringManager.UnloadUnusedResources();
	}
	
	/// <summary>
	/// Takes a 512x512 temporary render texture with a 24-bit depth buffer and points the preview
	/// camera at it. Then BreedingManager duplicates the selected fish for the camera to film. It
	/// must be paired with releaseFishView.
	/// </summary>
	public void loadFishView()
	{
		pRTexSelectedFish_ = RenderTexture.GetTemporary(512, 512, 24, RenderTextureFormat.ARGB32);
		pRTexSelectedFish_.anisoLevel = 0;
		pRTexSelectedFish_.isPowerOfTwo = true;
		
		pSelectedFishCamera_.targetTexture = pRTexSelectedFish_;
		
		pSelectedFishCamera_.gameObject.SetActive(true);

		BreedingManager.shared.duplicateSelectedFish();
	}
	
	/// <summary>
	/// Detaches the texture from the camera before returning it to the temporary pool, then
	/// destroys the duplicated preview fish.
	/// </summary>
	public void releaseFishView()
	{
		pSelectedFishCamera_.targetTexture = null;
		pSelectedFishCamera_.gameObject.SetActive(false);
		
		RenderTexture.ReleaseTemporary(pRTexSelectedFish_);
		pRTexSelectedFish_ = null;
		
		BreedingManager.shared.destroySelectedFish();
	}
	
	/// <summary>
	/// Sets the state of the panel buttons for the selected fish. Calls later in the method
	/// override earlier ones, so the order runs from general rules to special cases: age, then
	/// breedability, then friend visit, then baby kind.
	/// </summary>
	public void showButtons()
	{
		showChildViews();
		
		FishStat pStat = pSelectedFish_.GetComponent<FishStat>();
		
		pButtons_["Grow"].SendMessage("setEnabled");
		pButtons_["Mate"].SendMessage("setEnabled");
		pButtons_["Move"].SendMessage("setEnabled");
		
		// Adults show Mate in place of Grow; young fish show Grow.
		if(pStat.pFishInfo_.isMaxAge())
		{
			pButtons_["Grow"].SendMessage("hide");
			pButtons_["Mate"].SendMessage("show");
		}
		else
		{
			pButtons_["Mate"].SendMessage("hide");
			pButtons_["Grow"].SendMessage("show");
		}
		
		// An adult that cannot breed has Mate greyed out, and Sell stays enabled only if the fish
		// is sellable.
		if(pStat.pFishInfo_.isMaxAge())
		{
			if(pStat.pFishInfo_.isBreedable())
			{
				pButtons_["Sell"].SendMessage("setEnabled");
				
				pButtons_["Mate"].SendMessage("setEnabled");
			}
			else
			{
				if(pStat.pFishInfo_.isSellable())
					pButtons_["Sell"].SendMessage("setEnabled");
				else
					pButtons_["Sell"].SendMessage("setDisabledTransparent");
				
				pButtons_["Mate"].SendMessage("setDisabledTransparent");
			}
		}
		else
		{
			pButtons_["Grow"].SendMessage("setEnabled");
			pButtons_["Sell"].SendMessage("setEnabled");
		}
		
		
		// During a visit Move, Grow and Sell are disabled. Mate is hidden on a UFO visit, or
		// greyed out when the player's coins are below the fish's store price.
		if(PlayerManager.shared.bVisitFriend_)
		{
			pButtons_["Move"].SendMessage("setDisabled");
			pButtons_["Grow"].SendMessage("setDisabled");
			pButtons_["Sell"].SendMessage("setDisabled");
			
			if(PlayerManager.shared.bVisitUFO_)
			{
				pButtons_["Mate"].SendMessage("hide");
			}
			else if(PlayerManager.shared.iCoin_ < pStat.pFishInfo_.pData_.iStorePrice_)
			{
				if(pMateBtn_.bHidden_ == false || pMateBtn_.bTransparent_ == true)
				{
					pButtons_["Mate"].SendMessage("setDisabledTransparent");
				}
			}
		}
		else
		{
			pButtons_["Move"].SendMessage("setEnabled");
		}
		
		
		// Baby kinds cannot mate or grow, but can follow a leader; Sell and Follow are enabled
		// only in the player's own tank.
		if(pStat.pFishInfo_.pData_.sKind_.Contains("Baby"))
		{
			pButtons_["Mate"].SendMessage("setDisabled");
			pButtons_["Grow"].SendMessage("setDisabled");
			
			pButtons_["Sell"].SendMessage("setEnabled");
			
			if(PlayerManager.shared.bVisitFriend_ == false)
			{
				pButtons_["Sell"].SendMessage("setEnabled");
				pButtons_["Follow"].SendMessage("setEnabled");
			}
			else
			{
				pButtons_["Sell"].SendMessage("setDisabled");
				pButtons_["Follow"].SendMessage("setDisabled");
			}
		}
		else
		{
			pButtons_["Follow"].SendMessage("setDisabled");
		}
	}
	
	public void hideButtons()
	{
		hideChildViews();
	}
	
	public void showMiniInfo()
	{ 
		bShowMiniInfo_ = true; 
	}
	
	public void hideMiniInfo()
	{ 
		bShowMiniInfo_ = false; 
	}
	
	/// <summary>
	/// Moves the selection forward through pFishes_, wrapping from the last fish to the first, and
	/// refreshes the preview duplicate and the buttons.
	/// </summary>
	private void nextFish()
	{
		iCurrFish_++;
		if(iCurrFish_ >= iTotalFish_)
		{
			iCurrFish_ = 0;
		}
		
		
		GameObject pFish = shared.getFishPrefab(iCurrFish_);
		setFish(pFish);
		pSelectedFish_ = pFish;
		FishStat pStat = (FishStat) pSelectedFish_.GetComponent("FishStat");
		sPrevName_ = pStat.pFishInfo_.sName_;
		BreedingManager.shared.renewalSelectedFish();
		showButtons();
		
		AquaringManager.UnloadUnusedResources();
	}
	
	/// <summary>
	/// Moves the selection back, wrapping from the first fish to the last.
	/// </summary>
	private void prevFish()
	{
		iCurrFish_--;
		if(iCurrFish_ < 0)
		{
			iCurrFish_ = iTotalFish_-1;
		}
		
		
		GameObject pFish = shared.getFishPrefab(iCurrFish_);
		setFish(pFish);
		pSelectedFish_ = pFish;
		FishStat pStat = (FishStat) pSelectedFish_.GetComponent("FishStat");
		sPrevName_ = pStat.pFishInfo_.sName_;
		BreedingManager.shared.renewalSelectedFish();
		showButtons();
		
		AquaringManager.UnloadUnusedResources();
	}
	
	
	
	public void showGrowWindow()
	{
		bGrowWindow_ = true;
	}
	
	/// <summary>
	/// With a possible partner the panel closes and the mating screen opens; without one, the
	/// need-mate popup is shown.
	/// </summary>
	public void showMateWindow()
	{
		FishStat pStat = (FishStat) pSelectedFish_.GetComponent("FishStat");
		if(shared.isMateFishExist(pStat.pFishInfo_))
		{
			closeView(false);
			MenuManager.shared.showSelfMating();
		}
		else
		{
			bNeedMateFish_ = true;
		}
	}
	
	/// <summary>
	/// True when at least one other breedable fish is placed in a tank.
	/// </summary>
	public bool isMateFishExist(FishInfo pFI)
	{
		ArrayList arrFI;
		if(PlayerManager.shared.bVisitFriend_)
		{
			arrFI = getBreedableFishesExceptSelected();
			print(arrFI.Count);
		}
		else
		{
			arrFI = getBreedableFishesExceptSelected();
			print(arrFI.Count);
		}
		return arrFI.Count > 0;
	}
	
	/// <summary>
	/// Draws the per-fish stats, then the quick-info bubble, then exactly one of: the follow
	/// window, the congratulation window, the fish-info panel, or the mini gauges.
	/// </summary>
	private void OnGUI()
	{
		// If the selected fish vanished, for example destroyed by a sale, the panel closes itself
		// on the next GUI pass.
		if(pSelectedFish_ == null && bShowFishInfo_)
		{
			closeView(true);
		}
		
		foreach(FishStat pFS in pFishStats_)
		{
			pFS.Draw();
		}

		if(pFastTouched_)
		{
			drawFishInfo();
		}
		
		// follow start
		if(bShowFollowWindow_)
		{
			// GUI.depth decides the order between OnGUI scripts: the window frame is drawn at 3,
			// the content at 2 and the scroll view at 0.
			GUI.depth = 3;
			GUI.Box(pFollowWindow_.rect, string.Empty, pFollowWindow_.guiStyle);
			GUI.Box(pGrid_.rect, string.Empty, pGrid_.guiStyle);
			GUI.Box(pFollowTitle_.rect, string.Empty, pFollowTitle_.guiStyle);
			GUI.Box(pFollowTip_.rect, string.Empty, pFollowTip_.guiStyle);
			
			if(GUI.Button(pFollowExit_.rect, string.Empty, pFollowExit_.guiStyle))
			{
				hideFollowWindow();
				return;
			}
			
			GUI.depth = 2;
			
			Rect rMainRectForGUI = GUIManager.GetRectAResize(-441, -159, 308, 218, Anchor.eMC);
			GUI.Box(GUIManager.GetRectAResize(-444, -162, 314, 224, Anchor.eMC), string.Empty, texMatingBox_.guiStyle);
			GUI.Box(GUIManager.GetRectAResize(121, -162, 314, 224, Anchor.eMC), string.Empty, texMatingBox_.guiStyle);
			GUI.Box(rMainRectForGUI, string.Empty, texMatingBG_.guiStyle);
			GUI.Box(GUIManager.GetRectAResize(124, -159, 308, 218, Anchor.eMC), string.Empty, texMatingBG_.guiStyle);
			
			// The left preview shows the follower being placed, from pRTexSelectedFish_.
			GUI.DrawTexture(GUIManager.GetRectAResize(-543, -306, 512, 512, Anchor.eMC), pRTexSelectedFish_); 
			
			GUI.Box(pFollowBonus_.rect, string.Empty, pFollowBonus_.guiStyle);
			if(GUI.Button(pFollowBtn_.rect, string.Empty, pFollowBtn_.guiStyle))
			{
				setFollowFish();
				return;
			}
			
			if(BreedingManager.shared.pSelectedFishInfo_ != null)
				GUI.Label(GUIManager.GetRectAResize(-441, -190, 228, 22, Anchor.eMC), BreedingManager.shared.pSelectedFishInfo_.pData_.sName_, pNanum20WhiteML_.guiStyle);
			if(pTargetFishInfo_ != null)
				GUI.Label(GUIManager.GetRectAResize(124, -190, 228, 22, Anchor.eMC), pTargetFishInfo_.pData_.sName_, pNanum20WhiteML_.guiStyle);
			
			OnGUIBabyFollowTargetSCRView();
			
			// up
			UISprite.Draw(rArrowUp_, 10, 5, 1, 5, texArrowUp_);
			// Each arrow press shifts the three candidate fish by 80 percent of the gap (8 units),
			// which is past the half-gap threshold in UpdateFishPositions, so one press advances
			// one candidate.
			if(GUI.Button(rArrowUp_, string.Empty, pEmpty_))
			{
				UpdateFishPositions(new Vector2(0, iObjGap_ * 0.8f));
			}
			// down
			UISprite.Draw(rArrowDown_, 10, 5, 1, 5, texArrowDown_);
			if(GUI.Button(rArrowDown_, string.Empty, pEmpty_))
			{
				UpdateFishPositions(new Vector2(0, -iObjGap_ * 0.8f));
			}
		}
        else if (bShowCongratulation_)
        {
            GUI.Window(WindowID.eCongratulation, pBackground_.rect, windowCongratulation, string.Empty, pBackground_.guiStyle);
        }
		else
		{
			// The panel is skipped while the fish list window is open over it.
			if(bShowFishInfo_ && !FishListManager.shared.bIsShowWindow_)
			{
				FishStat pSelectedFishStat = pSelectedFish_.GetComponentInChildren<FishStat>();
				GUI.depth = 3;
				GUI.Box(pTexFishInfoBG_.rect, string.Empty, pTexFishInfoBG_.guiStyle);
				
				GUI.depth = 2;
				// 물고기
				GUI.DrawTexture(GUIManager.GetRectAResize(-462, -258, 512, 512, Anchor.eMC), pRTexSelectedFish_);
				
				if(bPopMoveToMainTank_ == false)
				{
					// The text field writes straight into the fish's name, so renaming happens
					// live; checkFishName and closeView validate and save the name when the panel
					// closes.
					pSelectedFishStat.pFishInfo_.sName_ =
						GUIManager.GetTextField(
							pFishNameStyle_.rect, pSelectedFishStat.pFishInfo_.sName_, 8, pFishNameStyle_.guiStyle);
				}
					

				GUI.Label(pRenameStyle_.rect, string.Empty, pRenameStyle_.guiStyle); 

                GUI.depth = 3;

				GUI.Label(GUIManager.GetRectAResize(-345, 101, 288, 30, Anchor.eMC), pSelectedFishStat.pFishInfo_.pData_.sName_, pNanum20WhiteMC_.guiStyle); 
	
                GUI.Box(GUIManager.GetRectAResize(229, -106, 81, 32, Anchor.eMC), string.Empty, pIcoGrow_.guiStyle);    
				GUIManager.DrawBarLeft(cGrowthBGRect_, 	pBarBGStyle_.guiStyle, 
														cGrowthGaugeRect_, 	pBarGaugeStyle_.guiStyle, pSelectedFishStat.getGrowth());
				// Baby bodies always show age 1 of the maximum, whatever their stored age.
				if(pSelectedFishStat.pFishInfo_.sBody_.Contains("Baby") == true)
				{
					GUI.Label(GUIManager.GetRectAResize(2, -74, 299, 31, Anchor.eMC), "1 / " + pSelectedFishStat.pFishInfo_.pData_.iMaxAge_.ToString(), pNanum16WhiteMC_.guiStyle);
				}
				else
				{
					GUI.Label(GUIManager.GetRectAResize(2, -74, 299, 31, Anchor.eMC), pSelectedFishStat.pFishInfo_.iCurrAge_.ToString() + " / " + pSelectedFishStat.pFishInfo_.pData_.iMaxAge_.ToString(), pNanum16WhiteMC_.guiStyle);
				}
	
				sSatietyTime_ = pSelectedFishStat.getRemainSatietyTimeToString();
				
				// An unfed fish, or a fed fish with no recorded food, shows the hungry food image.
				if(pSelectedFishStat.pFishInfo_.bFed_ == false)
				{
					tFoodImage_ = (Texture2D) DataManager.GetResource("Shop/food_hungry_img", typeof(Texture2D));
					pFoodImage_.normal.background = tFoodImage_;
				}
				else
				{
                    if(pSelectedFishStat.pFishInfo_.getFood() != null)
					    tFoodImage_ = (Texture2D) DataManager.GetResource("Shop/" + pSelectedFishStat.pFishInfo_.getFood().sImageName_, typeof(Texture2D));
                    else
                        tFoodImage_ = (Texture2D)DataManager.GetResource("Shop/food_hungry_img", typeof(Texture2D));
					
					pFoodImage_.normal.background = tFoodImage_;
					
					// For an adult last fed food ID 3, the remaining time shown is halved. The
					// string must be a number, a space and a unit.
					if(pSelectedFishStat.pFishInfo_.pData_.sKind_.Contains("Baby") == false 
					&& pSelectedFishStat.pFishInfo_.getFood() != null 
					&& pSelectedFishStat.pFishInfo_.getFood().iID_ == 3)
					{
						sTimeSatuety_ = sSatietyTime_.Split(' ');					
						// For example "5 h" becomes 5 / 2 + 1 = "3 h", while "0 h" stays "0 h"
						// because (0 + 1) / 2 is below 1.
						iSatietyTime_ = int.Parse (sTimeSatuety_[0])/2 +1;
						
						if( (int.Parse (sTimeSatuety_[0])+1)/2 < 1)
						{
							sSatietyTime_ = "0" + " " + sTimeSatuety_[1];
						}
						else
						{
							sSatietyTime_ = iSatietyTime_.ToString() + " " + sTimeSatuety_[1];
						}
					}
				}
				GUI.Box(GUIManager.GetRectAResize(13, -170, 76, 51, Anchor.eMC), string.Empty, pFoodImage_);
				
				GUI.Box(GUIManager.GetRectAResize(229, -26, 81, 32, Anchor.eMC), string.Empty, pIcoSatiety_.guiStyle);
				GUIManager.DrawBarLeft(cSatietyBGRect_, 	pBarBGStyle_.guiStyle, 
														cSatietyGaugeRect_, 	pBarGaugeStyle_.guiStyle, 
														pSelectedFishStat.getSatiety());
				GUI.Label(GUIManager.GetRectAResize(2, 8, 299, 31, Anchor.eMC), GUIManager.GetText("fish_next_grow_time")+sSatietyTime_, pNanum16WhiteMC_.guiStyle);
					

				GUI.Box(GUIManager.GetRectAResize(229, 58, 81, 32, Anchor.eMC), string.Empty, pIcoHappy_.guiStyle);
				GUIManager.DrawBarLeft(cHappinessBGRect_, 	pBarBGStyle_.guiStyle, 
															cHappinessGaugeRect_, pBarGaugeStyle_.guiStyle, 
															pSelectedFishStat.getHappiness());				
				// Happiness is a 0–1 ratio shown as a whole percentage; 0.736 is shown as "73%".
				GUI.Label(GUIManager.GetRectAResize(2, 90, 299, 31, Anchor.eMC), (int)(100 * pSelectedFishStat.getHappiness()) + "%", pNanum16WhiteMC_.guiStyle);
								
				if(PlayerManager.shared.bVisitFriend_ == true)
				{
					if(!PlayerManager.shared.bVisitUFO_)
					{
						// During a non-UFO visit the fish's store price is shown as the mate cost
						// whenever the Mate button is visible or greyed out; it is red when the
						// player cannot afford it.
						if(pMateBtn_.bHidden_ == false || pMateBtn_.bTransparent_ == true)
						{
							// 부화비용
							bool bIsEnough = PlayerManager.shared.iCoin_ >= pSelectedFishStat.pFishInfo_.pData_.iStorePrice_;
							GUI.Label(GUIManager.GetRectAResize(-430 - iSize_, 144, 200, 30, Anchor.eMC), GUIManager.GetText("breeding_money"), pNanum20WhiteMR_.guiStyle);
							// The "###,##0" format groups thousands, so 12345 becomes "12,345" and
							// 0 stays "0".
							GUI.Label(GUIManager.GetRectAResize(-160 - iSize_, 144, 200, 30, Anchor.eMC), pSelectedFishStat.pFishInfo_.pData_.iStorePrice_.ToString("###,##0") + GUIManager.GetText("string_coins"), bIsEnough ? pNanum20WhiteML_.guiStyle : pNanum20RedML_.guiStyle);
							GUI.Box(GUIManager.GetRectAResize(-220 - iSize_, 131, 56, 54, Anchor.eMC), string.Empty, pCoinTex_.guiStyle);
						}	
					}
				}
				else
				{
					// In the player's own tank the row shows the current sale price instead.
					GUI.Label(GUIManager.GetRectAResize(-220, 144, 200, 30, Anchor.eMC), pSelectedFishStat.pFishInfo_.getSalePrice().ToString("###,##0") + GUIManager.GetText("string_coins"), pNanum20WhiteML_.guiStyle);
					GUI.Box(GUIManager.GetRectAResize(-280, 131, 56, 54, Anchor.eMC), string.Empty, pCoinTex_.guiStyle);
				}				
				
				if(PlayerManager.shared.bVisitFriend_ == true)
				{
					if(PlayerManager.shared.bVisitUFO_ == false)
					{
						if(GUI.Button(pFriendsFishbookBtn_.rect, string.Empty, pFriendsFishbookBtn_.guiStyle)
						&& QuestManager.shared.bTutorialComplete_)
						{
							MenuManager.shared.showMyFishbook();
						}
					}
				}
				else
				{
					if(GUI.Button(pMyFishbookBtn_.rect, string.Empty, pMyFishbookBtn_.guiStyle)
					&& QuestManager.shared.bTutorialComplete_)
					{
						MenuManager.shared.showMyFishbook();
					}
				}
				
				// 하단의 버튼들
				foreach(UIView pV in pChildViews_)
				{
					// Bottom buttons are child views of this responder, drawn after the panel
					// content.
					pV.Draw();
				}
				
				// Popups are drawn last at depth 1 so they cover the panel; more than one can be
				// open at once.
				GUI.depth = 1;
				
				if(bPopMoveToMainTank_)
				{
					GUI.Window(WindowID.eMoveToOtherTank, pBackground_.rect, MoveToMainTankPopup, string.Empty, pBackground_.guiStyle);
				}
				
				if(bSelectedTankIsFull_)
				{
					GUI.Window(WindowID.eFullAlert, pBackground_.rect, showFullAlert, string.Empty, pBackground_.guiStyle);
				}
				
				if(bGrowWindow_)
				{
					GUI.Window(WindowID.eAskGrow, pBackground_.rect, fastGrowWindow, string.Empty, pBackground_.guiStyle);
				}
				
				if(bSellWindow_)
				{
					GUI.Window(WindowID.eSellFish, pBackground_.rect, sellWindow, string.Empty, pBackground_.guiStyle);
				}
				
				if(bShowWrongFishName_)
				{
                    GUI.Window(WindowID.eWrongName, pBackground_.rect, showWrongFishName, string.Empty, pBackground_.guiStyle);
				}
				
				if(bNeedMateFish_)
				{
					GUI.Window(WindowID.eNeedMateFish, pBackground_.rect, needMateFishWindow, string.Empty, pBackground_.guiStyle);
				}
			}
			else
			{
				// Outside the panel, a small gauge is drawn above each fish only while mini info
				// is switched on.
				if(!bShowMiniInfo_)
					return;
				
				FishStat pFS;
				
				Vector2 vTemp;
				float fGrowth;
					
				foreach(GameObject pF in pFishes_)
				{
					pFS = pF.GetComponentInChildren<FishStat>();
					
					// The screen point is raised 60 reference pixels and converted to 960x640
					// reference units with y flipped. On a 1920x1280 screen, a point at (960, 640)
					// becomes (480, 260).
					vTemp = (Vector2)Camera.main.WorldToScreenPoint(pF.transform.position);
					
					vTemp.y += 60 * (Screen.height/640.0f);
					
					vTemp.x /= Screen.width / 960.0f;
				
					vTemp.y = Screen.height - vTemp.y;
					vTemp.y /= (Screen.height/640.0f);
					
					// Fish linked to a breed tank or a leader show a heart in place of the growth
					// bar.
					if(pFS.pFishInfo_.sBreedTank_ != null && pFS.pFishInfo_.sBreedTank_ != "none")
					{
						GUI.Box(GUIManager.GetRect(vTemp.x - 6, vTemp.y, 13, 11), string.Empty, pSmallHeart_.guiStyle);
					}
					else
					{
						// Growth is a 0–1 ratio stretched to a bar up to 50 reference pixels wide;
						// a full bar is replaced by the full-growth icon.
						fGrowth = pFS.getGrowth() * 50f;
						
						if(fGrowth >= 50f)
						{
							// This style rectangle is set in screen pixels, so the reference
							// coordinates are scaled back by screen width / 960 and height / 640.
							pMiniInfoFullGrowth_.rect.x = (vTemp.x - 16) * (Screen.width/960f);
							pMiniInfoFullGrowth_.rect.y = (vTemp.y - 5) * (Screen.height/640f);
							GUI.Box(pMiniInfoFullGrowth_.rect, string.Empty, pMiniInfoFullGrowth_.guiStyle);
						}
						else
						{
							GUI.Box(GUIManager.GetRect(vTemp.x - 25, vTemp.y, 50, 2), string.Empty, pSmallBarBG_.guiStyle);
							GUI.Box(GUIManager.GetRect(vTemp.x - 25, vTemp.y, fGrowth, 2), string.Empty, pSmallBar_.guiStyle);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// State of the quick-info bubble: its screen rectangle, the row for the time text, the style
	/// chosen by side and growth, and the touched fish or deco.
	/// </summary>
	public Rect cPopupRect_;
	public Vector2 vPopupPos_;
	public Vector2 vPopupSize_;
	public Rect cTimeRect_;
	public UIStyle pPopupStyle_;
	public UIStyle pNanum16BlueMC_;
	public UIStyle pFastPopupFullL_, pFastPopupFullR_, pFastPopupFullU_, pFastPopupFullD_;
	public UIStyle pFastPopupGrowL_, pFastPopupGrowR_, pFastPopupGrowU_, pFastPopupGrowD_;
	public UIStyle pFastPopupAroma_, pFastPopupDeco_;
	public Vector2 vScreenPos;
	private FishStat pFishTouchedStat_;
	private Deco pDecoTouchedStat_;
	private string sTime_;
	
	/// <summary>
	/// Fetches the bubble styles: full-growth and growing variants for each of four sides, plus
	/// aroma and deco variants. The size is fixed at 164x125 reference pixels.
	/// </summary>
	private void initFastInfo()
	{
		pFastPopupFullL_ = GUIManager.shared.getUIStyle("s_fastpopup_f_l");
		pFastPopupFullR_ = GUIManager.shared.getUIStyle("s_fastpopup_f_r");
		pFastPopupFullU_ = GUIManager.shared.getUIStyle("s_fastpopup_f_u");
		pFastPopupFullD_ = GUIManager.shared.getUIStyle("s_fastpopup_f_d");
		pFastPopupGrowL_ = GUIManager.shared.getUIStyle("s_fastpopup_h_l");
		pFastPopupGrowR_ = GUIManager.shared.getUIStyle("s_fastpopup_h_r");
		pFastPopupGrowU_ = GUIManager.shared.getUIStyle("s_fastpopup_h_u");
		pFastPopupGrowD_ = GUIManager.shared.getUIStyle("s_fastpopup_h_d");
		pFastPopupAroma_ = GUIManager.shared.getUIStyle("s_fastpopup_a_u");
		pFastPopupDeco_ = GUIManager.shared.getUIStyle("s_fastpopup_d_u");
		pNanum16BlueMC_ = GUIManager.shared.getUIStyle("s_nanum16BlueMC");
		vPopupSize_ = GUIManager.GetPosition(164, 125);
	}
	
	/// <summary>
	/// Opens the quick-info bubble for a fish or deco. It chooses the side and style, fills the
	/// status text, and loads the chosen style; releaseFastInfo undoes this.
	/// </summary>
	private void loadFastInfo(GameObject pFast)
	{
		// Any open bubble is closed first, so its style is released before a new one is picked.
		releaseFastInfo();
		
		if(!pFast)
			return;
		
		pFastTouched_ = pFast;
		
		if(bFishTouched_)
		{
			pFishTouchedStat_ = pFastTouched_.GetComponentInChildren<FishStat>();
			vScreenPos = (Vector2)Camera.main.WorldToScreenPoint(pFastTouched_.transform.position);
			vScreenPos.y = Screen.height - vScreenPos.y;
			
			// Compares the slope from the screen centre to the fish with the screen's diagonal
			// slope. Fish nearer the top or bottom get a bubble 100 px below or above them; the
			// others get one 150 px toward the centre.
			float fSlope = (vScreenPos.y - Screen.height * 0.5f) / (vScreenPos.x - Screen.width * 0.5f);
			float fScreenSlope = (float)Screen.height / (float)Screen.width;
			bool bMaxAge = pFishTouchedStat_.pFishInfo_.isMaxAge();
			
			vPopupPos_ = vScreenPos;
			// For example, on 960x640 a fish at (800, 320) has slope 0, so the horizontal branch
			// runs and, being right of centre, gets a left-facing bubble at x 650.
			if(Mathf.Abs(fSlope) > Mathf.Abs(fScreenSlope))
			{
				if(vScreenPos.y < Screen.height / 2)
				{
					vPopupPos_.y += GUIManager.GetY(100);
					pPopupStyle_ = bMaxAge ? pFastPopupFullD_ : pFastPopupGrowD_;
				}
				else
				{
					vPopupPos_.y -= GUIManager.GetY(100);
					pPopupStyle_ = bMaxAge ? pFastPopupFullU_ : pFastPopupGrowU_;
				}
			}
			else if(vScreenPos.x > Screen.width / 2)
			{
				vPopupPos_.x -= GUIManager.GetX(150);
				pPopupStyle_ = bMaxAge ? pFastPopupFullL_ : pFastPopupGrowL_;
			}
			else
			{
				vPopupPos_.x += GUIManager.GetX(150);
				pPopupStyle_ = bMaxAge ? pFastPopupFullR_ : pFastPopupGrowR_;
			}
			
			bool bFull = pFishTouchedStat_.pFishInfo_.fCurrSatiety_ >= pFishTouchedStat_.pFishInfo_.pData_.fSatietyTime_;
			bool bHappy = pFishTouchedStat_.pFishInfo_.fCurrHappyTime_ >= pFishTouchedStat_.pFishInfo_.pData_.fHappyPeriod_;
			
			// Status text priority: angry, then unfed, then ready to tap when full or happy,
			// otherwise the time until the next satiety check.
			if(pFishTouchedStat_.pFishInfo_.bAngry_)
			{
				sTime_ = GUIManager.GetText("angry_now");
			}
			else if(pFishTouchedStat_.pFishInfo_.bFed_ == false)
			{
				sTime_ = GUIManager.GetText("feed_now");
			}
			else if(bFull || bHappy)
			{
				sTime_ = GUIManager.GetText("tap_now");
			}
			else
			{
				sTime_ = TimeManager.shared.getTimeToString(pFishTouchedStat_.pFishInfo_.getSatietyCheckTime());
			}
		}
		else
		{
			pDecoTouchedStat_ = pFastTouched_.GetComponentInChildren<Deco>();
			// A deco's bubble is anchored above the top of its collider, using CameraManager's
			// camera instead of the main camera.
			vScreenPos = (Vector2)CameraManager.pCamera.WorldToScreenPoint(pFastTouched_.transform.position + new Vector3(0, pFastTouched_.collider.bounds.size.y, 0));
			vScreenPos.y = Screen.height - vScreenPos.y;
			vPopupPos_ = vScreenPos;
			
			if(pDecoTouchedStat_.bAroma_)
			{
				pPopupStyle_ = pFastPopupAroma_;
			}
			else
			{
				pPopupStyle_ = pFastPopupDeco_;
			}
			
			if(pDecoTouchedStat_.canTap())
			{
				sTime_ = GUIManager.GetText("clean_now");
			}
			else
			{
				sTime_ = TimeManager.shared.getTimeToString(pDecoTouchedStat_.pDecoInfo_.getCleanCheckTime());
			}
		}
		
		// The bubble is centred on the chosen point, and the time line is a 20-pixel-high strip 78
		// pixels below its top.
		cPopupRect_ = new Rect(vPopupPos_.x - vPopupSize_.x * 0.5f, vPopupPos_.y - vPopupSize_.y * 0.5f, vPopupSize_.x, vPopupSize_.y);
		cTimeRect_ = cPopupRect_;
		cTimeRect_.height = GUIManager.GetY(20);
		cTimeRect_.y = cPopupRect_.y + GUIManager.GetY(78);
		
		pPopupStyle_.load();
		pNanum16BlueMC_.load();
	}
	
	/// <summary>
	/// Does nothing when no bubble is open, so it can be called freely from touched() and
	/// LateUpdate.
	/// </summary>
	private void releaseFastInfo()
	{
		if(pFastTouched_)
		{
			pFastTouched_ = null;
			pPopupStyle_.release();
			pNanum16BlueMC_.release();
			pPopupStyle_ = null;
		}
	}
	
	/// <summary>
	/// Drawn at depth 0 so the bubble is on top; its title is the fish's name or the deco's
	/// catalogue name.
	/// </summary>
	private void drawFishInfo()
	{
		GUI.depth = 0;
		if(bFishTouched_)
		{
			GUI.Box(cPopupRect_, pFishTouchedStat_.pFishInfo_.sName_, pPopupStyle_.guiStyle);
		}
		else
		{
			GUI.Box(cPopupRect_, pDecoTouchedStat_.pDecoInfo_.pData_.sName_, pPopupStyle_.guiStyle);
		}
		GUI.Label(cTimeRect_, sTime_, pNanum16BlueMC_.guiStyle);
	}
	
	public GUIStyle pEmpty_;
	
	/// <summary>
	/// Scroll area of the move popup's tank list. vScrollPos_ and vFishScrollAccel_ carry its
	/// position and momentum between frames.
	/// </summary>
	private Rect rFishScrollViewRect_ = GUIManager.GetRectAResize(66, 139, 815, 300, Anchor.eUL);
	private Vector2 vFishScrollAccel_ = Vector2.zero;
	public Vector2 vScrollPos_ = Vector2.zero;
	
	public bool bPopMoveToMainTank_;
	private TankInfo pCurrTank_;
	private TankInfo pMoveToMainTankInfo_;
	
	public UIStyle pPopup_;
	public float fTempPos_;

	public bool bIsAccelOn_;
	public UIStyle pTankSizeLarge_, pTankSizeMedium_, pTankSizeSmall_, pSelectedLabel_, pCurrTankLabel_, pNanum16WhiteML_, pMoveTankBtn_;
	public UIStyle pInventory_, pPopClose_;
	private ArrayList pTanks_;
	public bool bMoveToInventory_;
	/// <summary>
	/// GUI window for moving the selected fish. It lists each main tank, plus the inventory slot
	/// for a fish that follows no leader, and on confirm updates the record, the server and the
	/// spawned objects.
	/// </summary>
	private void MoveToMainTankPopup(int iID)
	{
		GUI.skin = GUIManager.shared.pSkin_;
		GUI.Box(pPopup_.rect, string.Empty, pPopup_.guiStyle);
		
		FishStat pFishStat = pSelectedFish_.GetComponent<FishStat>();
		FishInfo pFishInfo = pFishStat.pFishInfo_;
		
		// A fish with a breed tank set, such as a baby following a leader, cannot be sent to the
		// inventory, so the inventory slot is left out.
		bool bChild = false;
		if(GUIManager.IsNullString(pFishInfo.sBreedTank_) == false)
		{
			bChild = true;
		}
		
		int i = 0;
		// Each slot is 286 reference pixels wide, so three tanks plus the inventory need a content
		// width of 4 * 286 = 1144.
		int iTotalCount = pTanks_.Count + (bChild ? 0 : 1);
		
		GUI.Box(GUIManager.GetRectAResize(70, 426, 810, 2, Anchor.eUL), string.Empty, pGridImg_.guiStyle);
		
		if(!bSelectedTankIsFull_)
		{
			UIView.BeginScrollView(rFishScrollViewRect_, ref vScrollPos_, GUIManager.GetRectAResize(0, 0, iTotalCount*286, 290, Anchor.eUL), true);
		}
		else
		{
			UIView.BeginScrollView(rFishScrollViewRect_, ref vScrollPos_, GUIManager.GetRectAResize(0, 0, iTotalCount*286, 290, Anchor.eUL), false);
		}
		int iX = 0;
		foreach(TankInfo pTI in pTanks_)
		{
			GUIStyle pTankSize;
			if(pTI.sSize_ == "Large")
			{
				pTankSize = pTankSizeLarge_.guiStyle;
			}
			else if(pTI.sSize_ == "Medium")
			{
				pTankSize = pTankSizeMedium_.guiStyle;
			}
			else
			{
				pTankSize = pTankSizeSmall_.guiStyle;
			}
			
			
			// 탱크
			if(GUI.Button(	GUIManager.GetRectAResize(0 + iX, 37, 276, 191, Anchor.eUL),
			              	string.Empty, pTankSize) 
			&& InteractionManager.IsTouchMoved() == false
			&& bSelectedTankIsFull_ == false)
			{
				// A tap picks the tank unless the finger was dragging the list or the full alert
				// is open.
				pMoveToMainTankInfo_ = pTI;
				bMoveToInventory_ = false;
			}
			
			// Selected and current-tank labels sit at opposite top corners of the slot.
			if(pMoveToMainTankInfo_ == pTI)
			{
				GUI.Box(GUIManager.GetRectAResize(iX + 196, 0, 80, 33, Anchor.eUL), string.Empty, pSelectedLabel_.guiStyle);
				GUI.Box(GUIManager.GetRectAResize(iX, 37, 276, 191, Anchor.eUL), string.Empty, pTankSelectedImage_.guiStyle);
			}
			if(pCurrTank_ == pTI)
			{
				GUI.Box(GUIManager.GetRectAResize(0 + iX, 0, 80, 33, Anchor.eUL), string.Empty, pCurrTankLabel_.guiStyle);
			}
			
			string sNumOfFish;
			{
				// Shows the fish and deco counts against the tank's limits, such as "3 / 10".
				int iCurr = FishManager.shared.getFishCountOf(pTI.sID_);
				string sCurr = iCurr.ToString();
				string sGap = " / ";
				int iMax = TankManager.shared.getMaxFishCountOf(pTI.sID_);
				sNumOfFish = sCurr + sGap + iMax.ToString();
			}
			GUI.Label(	GUIManager.GetRectAResize(200 + iX, 132, 100, 20, Anchor.eUL),
			              	sNumOfFish, pNanum16WhiteML_.guiStyle);
			
			string sNumOfDeco;
			{
				int iCurr = DecoManager.shared.getDecoCountOf(pTI.sID_);
				string sCurr = iCurr.ToString();
				string sGap = " / ";
				int iMax = TankManager.shared.getMaxDecoCountOf(pTI.sID_);
				sNumOfDeco = sCurr + sGap + iMax.ToString();
			}
			GUI.Label(	GUIManager.GetRectAResize(200 + iX, 166, 100, 20, Anchor.eUL),
			              	sNumOfDeco, pNanum16WhiteML_.guiStyle);
			
			
			GUI.Label(	GUIManager.GetRectAResize(130 + iX, 97, 100, 25, Anchor.eUL),
			              	pTI.sName_, pNanum20WhiteLC_.guiStyle);
			
			i++;
			iX += 286;
		}
		
		// The inventory slot comes after the last tank, at the x offset the loop left.
		if(!bChild)
		{
			if(bMoveToInventory_)
			{
				GUI.Box(GUIManager.GetRectAResize(196 + iX, 0, 80, 33, Anchor.eUL), string.Empty, pSelectedLabel_.guiStyle);
			}

			if(GUI.Button(	GUIManager.GetRectAResize(iX, 37, 276, 191, Anchor.eUL),
			              	string.Empty, pInventory_.guiStyle)
				&& bSelectedTankIsFull_ == false)
			{
				bMoveToInventory_ = true;
				pMoveToMainTankInfo_ = null;
			}
		}

		GUI.EndScrollView();

		// Confirm: the inventory choice wins over a selected tank. With nothing chosen the button
		// does nothing.
		if(GUI.Button(GUIManager.GetRectAResize(693, 438, 181, 94, Anchor.eUL), string.Empty, pMoveTankBtn_.guiStyle))
		{
			if(bMoveToInventory_)
			{
				pFishInfo.sMainTank_ = "none";
				pFishInfo.sBreedTank_ = "none";
				
				// A fish that was hungry for less than the angry threshold has its hunger reset
				// when stored. Otherwise it is flagged so the anger is still known when it comes
				// back.
				if(pFishInfo.fHungryTime_ < FishInfo.fAngryTime_)
				{
					pFishInfo.fHungryTime_ = 0;
					pFishInfo.bInventoryMoveAngry = false;
				}
				else
				{
					pFishInfo.bInventoryMoveAngry = true;
				}
				
				// The leader/follower link is removed and the server is updated before the object
				// is destroyed, because removeRelationship reaches the linked objects.
				removeRelationship(pFishInfo);
				updateFish(pFishInfo);
				pFishStats_.Remove(pFishStat);
				pFishes_.Remove(pSelectedFish_);
				Destroy(pSelectedFish_);
				pSelectedFish_ = null;
				bPopMoveToMainTank_ = false;
				pMoveToMainTankInfo_ = null;
				TankManager.shared.updateStatMaxFullValue();
				closeView(true);
			}
			else if(pMoveToMainTankInfo_ == null)
			{
				return;
			}
			else
			{
				// A full target tank opens the full alert and keeps the popup open so another tank
				// can be chosen.
				if(getFishCountOf(pMoveToMainTankInfo_.sID_) >= TankManager.shared.getMaxFishCountOf(pMoveToMainTankInfo_.sID_))
				{
					bSelectedTankIsFull_ = true;
				}
				else
				{
					if(pFishInfo.sMainTank_ != pMoveToMainTankInfo_.sID_)
					{
						removeRelationship();
						pFishInfo.sMainTank_ = pMoveToMainTankInfo_.sID_;
						updateFish(pFishInfo);
						
						// When the target is the tank being shown, a new object is spawned for the
						// record; otherwise the selected object is removed from the lists and
						// destroyed.
						if(pMoveToMainTankInfo_ == TankManager.shared.getMyCurrTankInfo())
						{
							shared.addFish(pFishInfo);
						}
						else
						{
							pFishStats_.Remove(pFishStat);
							pFishes_.Remove(pSelectedFish_);
							Destroy(pSelectedFish_);
							pSelectedFish_ = null;
						}
					}
					
					pSelectedFish_ = null;
					bPopMoveToMainTank_ = false;
					pMoveToMainTankInfo_ = null;
					TankManager.shared.updateStatMaxFullValue();
					closeView(true);
				}
			}
		}// 이동 버튼

		// Cancel closes the popup and any full alert without changing the fish.
		if(GUI.Button(GUIManager.GetRectAResize(73, 438, 181, 94, Anchor.eUL), string.Empty, pPopClose_.guiStyle))
		{
			bSelectedTankIsFull_ = false;
			bPopMoveToMainTank_ = false;
			pMoveToMainTankInfo_ = null;
		}
	}
	
	public void showFullAlert(int iID)
	{
		GUI.depth = 0;
		GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(259, 295, 400, 25, Anchor.eUL), GUIManager.GetText("tank_is_full"), pNanum20WhiteMC_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(259, 355, 400, 25, Anchor.eUL), GUIManager.GetText("buy_or_upgrade_tank"), pNanum20WhiteMC_.guiStyle);
		
		if(GUI.Button(GUIManager.GetRectAResize(370, 438, 181, 94, Anchor.eUL), string.Empty, pPopClose_.guiStyle))
		{
			SFXManager.shared.play(SFXKey.eButtonClick);
			bSelectedTankIsFull_ = false;
		}
	}
	
	public void needMateFishWindow(int iID)
	{
		GUI.depth = 0;
		GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(238, 296, 442, 28, Anchor.eUL), GUIManager.GetText("need_mate_title"), pNanum20WhiteMC_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(238, 336, 442, 28, Anchor.eUL), GUIManager.GetText("need_mate_message"), pNanum20WhiteMC_.guiStyle);
		if(GUI.Button(GUIManager.GetRectAResize(370, 438, 181, 94, Anchor.eUL), string.Empty, pCloseBtnStyle_.guiStyle))
		{
			SFXManager.shared.play(SFXKey.eButtonClick);
			bNeedMateFish_ = false;
		}
	}
	
	/// <summary>
	/// Opens the move popup with the main tanks listed and the current tank preselected; with no
	/// selected fish it does nothing.
	/// </summary>
	public void moveFish()
	{
		if(pSelectedFish_ == null)
			return;
		pTanks_ = TankManager.shared.getMainTanks();
		pCurrTank_ = TankManager.shared.getMyCurrTankInfo();
		pMoveToMainTankInfo_ = pCurrTank_;
		
		bPopMoveToMainTank_ = true;
		bMoveToInventory_ = false;
	}
	
	/// <summary>
	/// GUI window offering to grow the selected fish with cash, either by one age step or to full
	/// age. Costs come from the satiety time still needed, converted to hours.
	/// </summary>
	private void fastGrowWindow(int iID)
	{
		FishStat pStat = pSelectedFish_.GetComponent<FishStat>();
		
        GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		GUI.Box(pFastGrowTitle_.rect, string.Empty, pFastGrowTitle_.guiStyle);
		
		if(GUI.Button(GUIManager.GetRectAResize(-116, 126, 181, 94, Anchor.eMC), string.Empty, pCancelButtonStyle_.guiStyle)
		&& QuestManager.shared.actableGUI("fishinfo_grow_cancel"))
		{
			bGrowWindow_ = false;
		}
		
		// One step costs ceil(hours^0.75) for the satiety left. For example, a 7200-second period
		// with nothing eaten is 2 hours, 2^0.75 ≈ 1.68, so 2 cash.
		float fNeedCashForOneGrowth = Mathf.Pow(((pStat.pFishInfo_.pData_.fSatietyTime_ - pStat.pFishInfo_.fCurrSatiety_) / 3600), 0.75f);
		
		// Full growth adds a whole satiety period for every further age step after the current
		// one. At age 2 of 5 that is 2 more periods, so 7200 + 14400 seconds = 6 hours ≈ 3.83, so
		// 4 cash.
		float fRemainGrowCount = -1 + (float)pStat.pFishInfo_.pData_.iMaxAge_ - (float)pStat.pFishInfo_.iCurrAge_;
		float fNeedCashForFullGrowth 
			= Mathf.Pow( (pStat.pFishInfo_.pData_.fSatietyTime_ - pStat.pFishInfo_.fCurrSatiety_ + (pStat.pFishInfo_.pData_.fSatietyTime_ * fRemainGrowCount)) / 3600, 0.75f);
		
		int iOneGrowCash = Mathf.CeilToInt(fNeedCashForOneGrowth);
		int iFullGrowCash = Mathf.CeilToInt(fNeedCashForFullGrowth);
		
		// The one-step price never drops below 1, even when satiety is already full. The
		// full-growth price has no such floor.
		if(iOneGrowCash == 0)
		{
			iOneGrowCash = 1;
		}
		
		bool bEnough = PlayerManager.shared.iCash_ >= iOneGrowCash;
		
		if(!bEnough)
		{
			// A button the player cannot afford is drawn greyed out and ignores presses.
			GUI.color = new Color(0.5f, 0.5f, 0.5f, 1);
		}
		else
		{
			GUI.color = Color.white;
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(-221, 29, 181, 94, Anchor.eMC), iOneGrowCash.ToString(), pCashButtonStyle_.guiStyle)
		&& bEnough
		&& QuestManager.shared.actableGUI("fishinfo_grow_onegrowth"))
		{
			FishLook pSelectedFishLook = pSelectedFish_.GetComponent<FishLook>();
			FishMove pSelectedFishMove = pSelectedFish_.GetComponent<FishMove>();
			PlayerManager.shared.getCash(-iOneGrowCash);
			pStat.applyOneGrowth();
			pSelectedFishLook.resetScaleByAge();
			pSelectedFishMove.setOwnAnimSpeed();
			
			J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, "3_7_1", PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, iOneGrowCash);
			
			// The duplicated preview fish is rescaled too, so the panel matches the fish in the
			// tank.
			BreedingManager.shared.pDupSelectedFishObj_.SendMessage("resetScaleByAge");
			updateFish(pStat.pFishInfo_);
			bGrowWindow_ = false;
			showButtons();
			// Reaching full age shows the congratulation window; otherwise the panel is opened
			// again to refresh it.
			if(pStat.pFishInfo_.isMaxAge() == true)
        	{
        		showCongratulation(pStat.pFishInfo_);
        	}
			else
			{
				showFishInfo();
			}
		}

		bool bEnoughFull = PlayerManager.shared.iCash_ >= iFullGrowCash;
		
		if(!bEnoughFull)
		{
			GUI.color = new Color(0.5f, 0.5f, 0.5f, 1);
		}
		else
		{
			GUI.color = Color.white;
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(-3, 29, 181, 94, Anchor.eMC), iFullGrowCash.ToString(), pCashButtonStyle_.guiStyle)
		&& bEnoughFull
		&& QuestManager.shared.actableGUI("fishinfo_grow_fullgrowth"))
		{
			FishLook pSelectedFishLook = pSelectedFish_.GetComponent<FishLook>();
			FishMove pSelectedFishMove = pSelectedFish_.GetComponent<FishMove>();
			PlayerManager.shared.getCash(-iFullGrowCash);
			bGrowWindow_ = false;
			pStat.applyFullGrowth();
			pSelectedFishLook.resetScaleByAge();
			pSelectedFishMove.setOwnAnimSpeed();
			
			J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, "3_7_2", PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, iFullGrowCash);
			
			BreedingManager.shared.pDupSelectedFishObj_.SendMessage("resetScaleByAge");
			updateFish(pStat.pFishInfo_);
			
			StatManager.shared.updateValueWithName("fish_fgrowth_cash", 1);
			
			showButtons();
			if(pStat.pFishInfo_.isMaxAge() == true)
        	{
        		showCongratulation(pStat.pFishInfo_);
        	}
			else
			{
				showFishInfo();
			}
		}
		// GUI.color is global state, so it is reset before the window ends or the next GUI drawn
		// would stay grey.
		GUI.color = Color.white;
	}
	
	/// <summary>
	/// Confirmation window that shows the current and maximum sale prices; OK sells the fish and
	/// Cancel just closes.
	/// </summary>
	private void sellWindow(int iID)
	{
		FishStat pStat = pSelectedFish_.GetComponent<FishStat>();
		
        GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		GUI.Box(pSellPopupTitle_.rect, string.Empty, pSellPopupTitle_.guiStyle);

		GUI.Label(GUIManager.GetRectAResize(25, 20, 200, 22, Anchor.eMC), pStat.pFishInfo_.getSalePrice().ToString(), pNanum20WhiteML_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(25, 70, 200, 22, Anchor.eMC), pStat.pFishInfo_.getMaxSalePrice().ToString(), pNanum20WhiteML_.guiStyle);
		
		if(GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC), string.Empty, pOKButtonStyle_.guiStyle))
		{
			sellFish();
			bSellWindow_ = false;
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC), string.Empty, pCancelButtonStyle_.guiStyle))
		{
			bSellWindow_ = false;
		}
	}
	
	/// <summary>
	/// Opens the sell window only for fish that can be sold.
	/// </summary>
	public void askSellFish()
	{
		FishStat pStat = pSelectedFish_.GetComponent<FishStat>();
		if(pStat.pFishInfo_.isSellable() == false)
			return;
		bSellWindow_ = true;
	}
	
	/// <summary>
	/// Removes the selected fish from the lists, the info records and the server, then pays out.
	/// pStat is still read after Destroy, which is allowed because Unity destroys objects at the
	/// end of the frame.
	/// </summary>
	public void sellFish()
	{
		FishStat pStat = pSelectedFish_.GetComponent<FishStat>();
		
		pFishStats_.Remove(pStat);
		pFishes_.Remove(pSelectedFish_);
		removeFishInfo(pStat.pFishInfo_);
		
		removeFish(pStat.pFishInfo_);
		Destroy(pSelectedFish_);
		pSelectedFish_ = null;
		closeView(true);
		
		StatManager.shared.updateValueWithName("fish_sell", 1);
		StatManager.shared.updateValueWithName("fish", -1);
		
		// Coins equal the sale price, and experience equals the catalogue's sale experience.
		PlayerManager.shared.updatePlayerInfos(pStat.pFishInfo_.getSalePrice(), 0, pStat.pFishInfo_.pData_.iSaleEXP_, 0, 0, false);
		
		TankManager.shared.updateStatMaxFullValue();
		
		if(pStat.pFishInfo_.pData_.bCash_ == true)
			J9LogManager.shared.sendLog(J9LogType.eJ9LogSell, pStat.pFishInfo_.pData_.sContentID_,
					PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, 0, 0, pStat.pFishInfo_.iCurrAge_.ToString()+"/"+pStat.pFishInfo_.pData_.iMaxAge_.ToString(), pStat.getHappiness().ToString());
		else
			J9LogManager.shared.sendLog(J9LogType.eJ9LogSell, pStat.pFishInfo_.pData_.sContentID_,
					PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, 0, 0, pStat.pFishInfo_.iCurrAge_.ToString()+"/"+pStat.pFishInfo_.pData_.iMaxAge_.ToString(), pStat.getHappiness().ToString());
	}
	
	/// <summary>
	/// Clears the alarm and any leader/follower link before dropping the record, so the linked fish
	/// is updated while it is still reachable.
	/// </summary>
	public void removeFishInfo(FishInfo pFI)
	{
		pFI.removeAlarm();
		removeRelationship(pFI);
		pFishInfos_.Remove(pFI);
	}
	
	/// <summary>
	/// Outside a visit, removes from the player's list those fish whose ID contains "friend" and
	/// that no longer have a breed tank.
	/// </summary>
	public void removeLostFriendFishes()
	{
		if(!PlayerManager.shared.bVisitFriend_)
		{
			ArrayList arrTemp = new ArrayList(pMyFishInfos_);
			foreach(FishInfo pFI in arrTemp)
			{
				if(pFI.sID_.Contains("friend") && GUIManager.IsNullString(pFI.sBreedTank_))
				{
					removeFishInfo(pFI);
					removeFish(pFI);
				}
			}
		}
	}
	
	public void closeView()
	{
		closeView(true);
	}
	
	/// <summary>
	/// Closes the panel only if the current name is valid; otherwise it shows the wrong-name popup
	/// and stays open. A changed name is sent to the server after the panel closes.
	/// </summary>
	public void closeView(bool bKeepFishInfo)
	{
		FishStat pStat = null;
		if(pSelectedFish_ != null)
		{
			pStat = pSelectedFish_.GetComponent<FishStat>();
		}
		
		if(pStat != null && checkFishName(pStat.pFishInfo_.sName_) == false)
		{
			bShowWrongFishName_ = true;
		}
		else
		{
			hidefishInfo(bKeepFishInfo);
			
			// #21805
			if(pStat != null && pStat.pFishInfo_.sName_ != sPrevName_)
			{
				updateFish(pStat.pFishInfo_);
			}
		}
		
		AquaringManager.UnloadUnusedResources();
	}
	
	public void showWrongFishName(int iID)
	{
		
		GUI.Label(GUIManager.GetRectAResize(86, 70, 300, 25, Anchor.eUL), GUIManager.GetText("name_limit"), pNanum20WhiteMC_.guiStyle);
		
		if(GUI.Button(GUIManager.GetRectA(370, 438, 181, 94, Anchor.eUL), string.Empty, pCloseBtnStyle_.guiStyle))
		{
			bShowWrongFishName_ = false;
		}
	}
	
	/// <summary>
	/// Names of 1 to 30 characters pass; an empty name or one of 31 or more characters fails.
	/// </summary>
	public bool checkFishName(string sName)
	{
		if(sName.Length == 0 || sName.Length > 30)
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	
	/// <summary>
	/// Returns the catalogue entry of the given kind, or the first entry when none matches.
	/// </summary>
	public static FishData GetFishData(string sKind)
	{
		foreach(FishData pFD in pFishDatas_)
		{
			if(pFD.sKind_ == sKind)
			{
				return pFD;
			}
		}
		return (FishData)pFishDatas_[0];
	}
	
	/// <summary>
	/// Same lookup keyed by texture name, with the same fallback to the first entry.
	/// </summary>
	public static FishData GetFishDataOfTex(string sTex)
	{
		foreach(FishData pFD in pFishDatas_)
		{
			if(pFD.sTex_ == sTex)
			{
				return pFD;
			}
		}
		return (FishData)pFishDatas_[0];
	}

	public static ArrayList GetFishDatasOfBody(string sBody)
	{
		ArrayList pRet = new ArrayList();
		
		foreach(FishData pFD in pFishDatas_)
		{
			if(pFD.sBody_ == sBody)
			{
				pRet.Add(pFD);
			}
		}

		return pRet;
	}

	/// <summary>
	/// Filters the catalogue to entries on sale; the cash, coin and discount variants below add one
	/// more flag to the filter.
	/// </summary>
	public static ArrayList GetAllFishData()
	{
		ArrayList pRet = new ArrayList();
		
		foreach(FishData pFD in pFishDatas_)
		{
			if(pFD.bAvailable_)
				pRet.Add(pFD);
		}

		return pRet;
	}
	
	public static ArrayList GetCashFishData()
	{
		ArrayList pRet = new ArrayList();
		
		foreach(FishData pFD in pFishDatas_)
		{
			if(pFD.bCash_ && pFD.bAvailable_)
				pRet.Add(pFD);
		}

		return pRet;
	}
	
	public static ArrayList GetCoinFishData()
	{
		ArrayList pRet = new ArrayList();
		
		foreach(FishData pFD in pFishDatas_)
		{
			if(!pFD.bCash_ && pFD.bAvailable_)
				pRet.Add(pFD);
		}

		return pRet;
	}
	
	public static ArrayList GetDiscountFishData()
	{
		ArrayList pRet = new ArrayList();
		
		foreach(FishData pFD in pFishDatas_)
		{
			if(pFD.bDiscount_ && pFD.bAvailable_)
				pRet.Add(pFD);
		}

		return pRet;
	}
	
	/// <summary>
	/// Adds the entries unlocked exactly at the player's current level to the level-up list,
	/// creating that list if needed.
	/// </summary>
	public static void GetFishDataForPlayerLevel()
	{
		if(PlayerManager.shared.arrNewDatasForLevelUp_ == null)
			PlayerManager.shared.arrNewDatasForLevelUp_ = new ArrayList();
		
		foreach(FishData pFD in pFishDatas_)
		{
			if(PlayerManager.shared.iLevel_ == pFD.iMinPlayerLevel_)
			{
				PlayerManager.shared.arrNewDatasForLevelUp_.Add(pFD);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the fish catalogue from the fishData player-pref XML, one FishData per node, then
	/// sets the new and discount badges on the fish shop tabs. The list is sorted at the end
	/// whether or not any data was found.
	/// </summary>
	public static void LoadFishData()
	{
		pFishDatas_ = new ArrayList();
		
		string fishdata = LoadingManager.GetPlayerPrefString("fishData");
		
		if(fishdata != null && fishdata != string.Empty)
		{
			XmlDocument rootDoc = new XmlDocument();
			rootDoc.LoadXml(fishdata);
			
			bool bHasNewCoin = false;
			bool bHasDiscountCoin = false;
			bool bHasNewCash = false;
			bool bHasDiscountCash = false;
			XmlNode root = rootDoc["fishes"];
			
			foreach ( XmlNode node in root)
			{
				FishData pFD = new FishData();
				pFD.iItemType_ = ItemType.eFish;
				pFD.iID_ = int.Parse(node.Attributes["id"].Value);
				
	            if(GUIManager.iLan_ == Language.eEn)
	            {
	                if(node.Attributes["name_eng"] != null)
	                    pFD.sName_ = node.Attributes["name_eng"].Value;
	                else
	                    pFD.sName_ = node.Attributes["name"].Value;
	            }
	            else
	                pFD.sName_ = node.Attributes["name"].Value;
				
				pFD.sKind_ = node.Attributes["kind"].Value;
				pFD.sBody_ = node.Attributes["body"].Value;
				pFD.sEye_ = node.Attributes["eye"].Value;
				pFD.sTex_ = node.Attributes["tex"].Value;
				pFD.iMinPlayerLevel_ = int.Parse(node.Attributes["playerlv"].Value);
				pFD.fSatietyTime_ = float.Parse(node.Attributes["tsatiety"].Value);
				pFD.iMaxAge_ = int.Parse(node.Attributes["maxage"].Value);
				pFD.fHappyPeriod_ = float.Parse(node.Attributes["thappy"].Value);
				pFD.fHappyReward_ = float.Parse(node.Attributes["happy"].Value);
				pFD.bCash_ = bool.Parse(node.Attributes["cash"].Value);
				pFD.iStorePrice_ = int.Parse(node.Attributes["price"].Value);
				pFD.fSalePriceA_ = float.Parse(node.Attributes["salea"].Value);
				pFD.fSalePriceB_ = float.Parse(node.Attributes["saleb"].Value);
				pFD.iBuyEXP_ = int.Parse(node.Attributes["buyexp"].Value);
				pFD.iSaleEXP_ = int.Parse(node.Attributes["saleexp"].Value);
				pFD.iCoinReward_ = int.Parse(node.Attributes["coin"].Value);
				pFD.iHeartReward_ = int.Parse(node.Attributes["heart"].Value);
				pFD.iExpReward_ = int.Parse(node.Attributes["exp"].Value);
				pFD.bBreedable_ = bool.Parse(node.Attributes["breed"].Value);
				pFD.iBreedHeart_ = int.Parse(node.Attributes["breedheart"].Value);
				pFD.fBreedTime_ = float.Parse(node.Attributes["tbreed"].Value);
				pFD.iMinPopLevel_ = int.Parse(node.Attributes["poplv"].Value);
				pFD.fRapidCost_ = float.Parse(node.Attributes["rapidcost"].Value);
								
				// Without an onsale attribute, availability keeps FishData's default.
				if(node.Attributes["onsale"] != null)
				{
					pFD.bAvailable_ = bool.Parse(node.Attributes["onsale"].Value);
				}
				
	            if(node.Attributes["tresure"] != null)
	            {
	                pFD.iTreasure_ = FishData.ParseTresure(node.Attributes["tresure"].Value);
	            }
	            else
	            {
	                pFD.iTreasure_ = FishTresure.eNone;
	            }
				
				if(node.Attributes["tresureexp"] != null)
				{
					pFD.iTreasureExp_ = int.Parse(node.Attributes["tresureexp"].Value);
				}
				
				if(node.Attributes["tresurecoin"] != null)
				{
					pFD.iTreasureCoin_ = int.Parse(node.Attributes["tresurecoin"].Value);
				}
				
				if(node.Attributes["tresurering"] != null)
				{
					pFD.iTreasureRing_ = int.Parse(node.Attributes["tresurering"].Value);
				}
				
	            if(node.Attributes["discount"] != null)
				{
					pFD.bDiscount_ = bool.Parse(node.Attributes["discount"].Value);
				}
				
	            if(node.Attributes["discountprice"] != null)
				{
					pFD.iDiscountPrice_ = int.Parse(node.Attributes["discountprice"].Value);
				}
				
	            if(node.Attributes["new"] != null)
	            {
	                pFD.bIsNew_ = bool.Parse(node.Attributes["new"].Value);
	            }
				
	            if(node.Attributes["contentid"] != null)
	            {
	                pFD.sContentID_ = node.Attributes["contentid"].Value;
	            }
				
	            // Discount percent is 100 minus the discount price as a share of the price; for a
	            // price of 200 and a discount price of 150 that is 100 - 75 = 25.
	            if(node.Attributes["discount"] != null && node.Attributes["discount"].Value == "True")
	            {
	                float fOriPrice = (float)int.Parse(node.Attributes["price"].Value);
	                float fSalePrice = (float)int.Parse(node.Attributes["discountprice"].Value);
	                
	                float fSalePrec = 100 - ((fSalePrice / fOriPrice) * 100);
	                
	                pFD.iSalePrice_ = (int)fSalePrec;
	            }
				
	            // New and discount flags are tracked separately for cash and coin fish to drive
	            // the matching shop tab badges.
	            if(pFD.bIsNew_)
	            {
	                if(pFD.bCash_)
						bHasNewCash = true;
					else
	                    bHasNewCoin = true;
	            }
				
				if(pFD.bDiscount_)
	            {
	                if(pFD.bCash_)
						bHasDiscountCash = true;
					else
	                    bHasDiscountCoin = true;
	            }
				
				pFD.sImageName_ = node.Attributes["img"].Value;
				
				pFD.calcBreedData();
				pFishDatas_.Add(pFD);
			}
			
			// new
			UITapButton pCoin = GameObject.Find("ShopManager/Fish/Coin").GetComponent<UITapButton>();
			UITapButton pCash = GameObject.Find("ShopManager/Fish/Ring").GetComponent<UITapButton>();
			UITapButton pAll = GameObject.Find("ShopManager/Fish/All").GetComponent<UITapButton>();
			
			pCoin.bNew_ = bHasNewCoin;
			pCash.bNew_ = bHasNewCash;
			pAll.bNew_ = (bHasNewCoin || bHasNewCash);
			
			//discount
			pCoin.bDiscount_ = bHasDiscountCoin;
			pCash.bDiscount_ = bHasDiscountCash;
			pAll.bDiscount_ = (bHasDiscountCoin || bHasDiscountCash);
		}//fishdata != string.Empty
		
		// The sorted order is what the treasure string uses, so each character position depends on
		// this sort.
		pFishDatas_.Sort(new FishDataSort());
	}
	
	/// <summary>
	/// Sets each entry's treasure flag from one character of the string, in catalogue order: '1' is
	/// true and any other character false. Entries beyond the string's length keep their old flag.
	/// </summary>
	public static void UpdateGotTreasure(string sFishData)
	{
		int i = 0;
		foreach(FishData pFD in pFishDatas_)
		{
			if(sFishData.Length <= i)
				break;
			
			// 보물찾은곳이면
			if(sFishData[i] == '1')
			{
				pFD.bGotTreasure_ = true;
			}
			else
			{
				pFD.bGotTreasure_ = false;
			}
			i++;
		}
	}
	
	/// <summary>
	/// Inverse of UpdateGotTreasure: one '0' or '1' per catalogue entry, in catalogue order.
	/// </summary>
	public static string GetFishTresureString()
	{
		string sReturn = string.Empty;
		
		foreach(FishData pFD in pFishDatas_)
		{
			if(pFD.bGotTreasure_ == false)
			{
				sReturn += "0";
			}
			else
			{
				sReturn += "1";
			}
		}
		
		return sReturn;
	}
	
	/// <summary>
	/// Rebuilds the accessory and eye catalogues from the accData player-pref XML and sets new and
	/// discount badges on the customise shop tabs.
	/// </summary>
	public static void LoadAccData()
	{
		pAccDatas_ = new ArrayList();
		
		pEyeDatas_ = new ArrayList();
		
		// #20776 맨 앞에 기본눈 넣기
		AccData pNoEye = new AccData();
		// A "none" entry is put first in each list (one eye, and mouth, head and glasses) so "no
		// accessory" is always selectable and index 0 lookups find a placeholder.
		pNoEye.iType_ = AccType.eEye;
		pNoEye.sKind_ = "none";
		pEyeDatas_.Add(pNoEye);
		
		AccData pNoMouth = new AccData();
		pNoMouth.iType_ = AccType.eMouth;
		pNoMouth.sKind_ = "none";
		pAccDatas_.Add(pNoMouth);
		
		AccData pNoHead = new AccData();
		pNoHead.iType_ = AccType.eHead;
		pNoHead.sKind_ = "none";
		pAccDatas_.Add(pNoHead);
		
		AccData pNoGlasses = new AccData();
		pNoGlasses.iType_ = AccType.eGlasses;
		pNoGlasses.sKind_ = "none";
		pAccDatas_.Add(pNoGlasses);
		
		bool bHasNewEye = false;
		bool bHasNewMouth = false;
		bool bHasNewGlasses = false;
		bool bHasNewHead = false;
		
		bool bHasDiscountEye = false;
		bool bHasDiscountMouth = false;
		bool bHasDiscountGlasses = false;
		bool bHasDiscountHead = false;
		
		string accdata = LoadingManager.GetPlayerPrefString("accData");
		
		if(accdata != null && accdata != string.Empty)
		{
			XmlDocument rootDoc = new XmlDocument();
			rootDoc.LoadXml(accdata);
			
			XmlNode root = rootDoc["accs"];
			
			foreach ( XmlNode node in root)
			{
				AccData pAD = new AccData();
				pAD.iItemType_ = ItemType.eAcc;
				pAD.iID_ = int.Parse(node.Attributes["id"].Value);
				pAD.iType_ = ParseAccType(node.Attributes["type"].Value);
				
	            if(GUIManager.iLan_ == Language.eEn)
	            {
	                if(node.Attributes["name_eng"] != null)
	                    pAD.sName_ = node.Attributes["name_eng"].Value;
	                else
	                    pAD.sName_ = node.Attributes["name"].Value;
	            }
	            else
	                pAD.sName_ = node.Attributes["name"].Value;
				
				pAD.sKind_ = node.Attributes["kind"].Value;
				pAD.bCash_ = bool.Parse(node.Attributes["cash"].Value);
				pAD.iStorePrice_ = int.Parse(node.Attributes["price"].Value);
				pAD.bAvailable_ = bool.Parse(node.Attributes["onsale"].Value);
				pAD.sImageName_ = node.Attributes["img"].Value;
				
				if(node.Attributes["discount"] != null)
				{
					pAD.bDiscount_ = bool.Parse(node.Attributes["discount"].Value);
				}
				
	            if(node.Attributes["discountprice"] != null)
				{
					pAD.iDiscountPrice_ = int.Parse(node.Attributes["discountprice"].Value);
				}
				
	            if(node.Attributes["new"] != null)
				{
					pAD.bIsNew_ = bool.Parse(node.Attributes["new"].Value);
				}
				
	            if(node.Attributes["contentid"] != null)
				{
					pAD.sContentID_ = node.Attributes["contentid"].Value;
				}
				
				if(node.Attributes["discount"] != null && node.Attributes["discount"].Value == "True")
	            {
	                float fOriPrice = (float)int.Parse(node.Attributes["price"].Value);
	                float fSalePrice = (float)int.Parse(node.Attributes["discountprice"].Value);
	                
	                float fSalePrec = 100 - ((fSalePrice / fOriPrice) * 100);
	                
	                pAD.iSalePrice_ = (int)fSalePrec;
	            }
				
				if(pAD.bIsNew_)
				{
					if(pAD.iType_ == AccType.eEye)
					{
						bHasNewEye = true;
					}
					else if(pAD.iType_ == AccType.eMouth)
					{
						bHasNewMouth = true;
					}
					else if(pAD.iType_ == AccType.eGlasses)
					{
						bHasNewGlasses = true;
					}
					else if(pAD.iType_ == AccType.eHead)
					{
						bHasNewHead = true;
					}
				}
				
				if(pAD.bDiscount_)
				{
					if(pAD.iType_ == AccType.eEye)
					{
						bHasDiscountEye = true;
					}
					else if(pAD.iType_ == AccType.eMouth)
					{
						bHasDiscountMouth = true;
					}
					else if(pAD.iType_ == AccType.eGlasses)
					{
						bHasDiscountGlasses = true;
					}
					else if(pAD.iType_ == AccType.eHead)
					{
						bHasDiscountHead = true;
					}
				}
					
				
				// Eyes go to their own list; mouth, head and glasses share pAccDatas_.
				if(pAD.iType_ == AccType.eEye)
				{
					pEyeDatas_.Add(pAD);
				}
				else
				{
					pAccDatas_.Add(pAD);
				}
			}
			
			// The customise tab objects must exist in the scene; only these four are badged.
			UITapButton pEye = UnityEngine.GameObject.Find("ShopManager/Customize/Eye").GetComponent<UITapButton>();
			UITapButton pMouth = UnityEngine.GameObject.Find("ShopManager/Customize/Mouth").GetComponent<UITapButton>();
			UITapButton pGlasses = UnityEngine.GameObject.Find("ShopManager/Customize/Glasses").GetComponent<UITapButton>();
			UITapButton pHead = UnityEngine.GameObject.Find("ShopManager/Customize/Head").GetComponent<UITapButton>();
			pEye.bNew_ = bHasNewEye;
			pMouth.bNew_ = bHasNewMouth;
			pGlasses.bNew_ = bHasNewGlasses;
			pHead.bNew_ = bHasNewHead;
			
			//discount
			pEye.bDiscount_ = bHasDiscountEye;
			pMouth.bDiscount_ = bHasDiscountMouth;
			pGlasses.bDiscount_ = bHasDiscountGlasses;
			pHead.bDiscount_ = bHasDiscountHead;
		}//accdata != null
	}
	
	
	/// <summary>
	/// Unknown type strings are treated as eye.
	/// </summary>
	public static AccType ParseAccType(string sType)
	{
		if(sType == "eye") return AccType.eEye;
		if(sType == "head") return AccType.eHead;
		if(sType == "mouth") return AccType.eMouth;
		if(sType == "glasses") return AccType.eGlasses;
		return AccType.eEye;
	}
	
	/// <summary>
	/// Matches by kind only, across types; with no match it returns entry 0, the "none" mouth
	/// placeholder.
	/// </summary>
	public static AccData GetAccData(string sKind)
	{
		foreach(AccData pAD in pAccDatas_)
		{
			if(pAD.sKind_ == sKind)
			{
				return pAD;
			}
		}
		return (AccData)pAccDatas_[0];
	}
	
	/// <summary>
	/// Matches by type and kind, with the same fallback to entry 0.
	/// </summary>
	public static AccData GetAccDataOfType(AccType iType, string sKind)
	{
		foreach(AccData pAD in pAccDatas_)
		{
			if(pAD.iType_ == iType && pAD.sKind_ == sKind)
			{
				return pAD;
			}
		}
		return (AccData)pAccDatas_[0];
	}
	
	public static ArrayList GetAccDatasOfType(AccType iType)
	{
		ArrayList pRet = new ArrayList();
		
		foreach(AccData pAD in pAccDatas_)
		{
			if(pAD.iType_ == iType)
			{
				pRet.Add(pAD);
			}
		}
		return pRet;
	}
	
	/// <summary>
	/// Returns the kind after sKind within its type, wrapping to the first. A kind not found gives
	/// index -1, so the first entry is returned.
	/// </summary>
	public static string GetNextAccNameOfType(AccType iType, string sKind)
	{
		ArrayList pDatasOfType = GetAccDatasOfType(iType);
		AccData pCurr = GetAccDataOfType(iType, sKind);
		int iIdx = pDatasOfType.IndexOf(pCurr);
		if(iIdx >= pDatasOfType.Count - 1)
		{
			return ((AccData)pDatasOfType[0]).sKind_;
		}
		else
		{
			return ((AccData)pDatasOfType[iIdx + 1]).sKind_;
		}
	}
	
	/// <summary>
	/// Steps forward within the accessory's type, wrapping from the last to the first; eyes use
	/// their own list.
	/// </summary>
	public static AccData GetNextAccOfType(AccData pAcc)
	{
		if(pAcc.iType_ == AccType.eEye)
		{
			return GetNextEye(pAcc.sKind_);
		}
		else
		{
			ArrayList pDatasOfType = GetAccDatasOfType(pAcc.iType_);
			int iIdx = pDatasOfType.IndexOf(pAcc);
			if(iIdx >= pDatasOfType.Count - 1)
			{
				return (AccData)pDatasOfType[0];
			}
			else
			{
				return (AccData)pDatasOfType[iIdx + 1];
			}
		}
	}
		
	/// <summary>
	/// Steps backward with wrap-around. An accessory not found in its type list gives index -1,
	/// which is logged.
	/// </summary>
	public static AccData GetPrevAccOfType(AccData pAcc)
	{
		if(pAcc.iType_ == AccType.eEye)
		{
			return GetPrevEye(pAcc.sKind_);
		}
		else
		{
			ArrayList pDatasOfType = GetAccDatasOfType(pAcc.iType_);
			int iIdx = pDatasOfType.IndexOf(pAcc);
			
			if(iIdx == -1)
			{
				print(pAcc.iType_);
				print(pAcc.sKind_);
			}
			
			if(iIdx == 0)
			{
				return (AccData)pDatasOfType[pDatasOfType.Count - 1];
			}
			else
			{
				return (AccData)pDatasOfType[iIdx - 1];
			}
		}
	}
	
	/// <summary>
	/// With no match it returns the "none" eye at index 0.
	/// </summary>
	public static AccData GetEyeData(string sKind)
	{
		foreach(AccData pAD in pEyeDatas_)
		{
			if(pAD.sKind_ == sKind)
			{
				return pAD;
			}
		}
		return (AccData)pEyeDatas_[0];
	}
	
	/// <summary>
	/// Returns a copy, so callers can change it without touching the catalogue.
	/// </summary>
	public static ArrayList GetEyeDatas()
	{
		return new ArrayList(pEyeDatas_);
	}
	
	/// <summary>
	/// Returns entries 1 to 4, skipping the "none" placeholder; the list must hold at least five
	/// eyes.
	/// </summary>
	public static ArrayList GetDefaultEyeDatas()
	{
		return pEyeDatas_.GetRange(1, 4);
	}
	
	/// <summary>
	/// An out-of-range index returns the type's first entry instead of failing.
	/// </summary>
	public static AccData GetAccDataOfTypeAndIndex(AccType iType, int i)
	{
		ArrayList pDatas = FishManager.GetAccDatasOfType(iType);
		if(i >= 0 && i < pDatas.Count)
		{
			return (AccData)pDatas[i];
		}
		return (AccData)pDatas[0];
	}
	
	/// <summary>
	/// Steps forward through all eyes, wrapping from the last to the placeholder.
	/// </summary>
	public static AccData GetNextEye(string sKind)
	{
		AccData pCurr = GetEyeData(sKind);
		int iIdx = pEyeDatas_.IndexOf(pCurr);
		if(iIdx >= pEyeDatas_.Count - 1)
		{
			return (AccData)pEyeDatas_[0];
		}
		else
		{
			return (AccData)pEyeDatas_[iIdx + 1];
		}
	}
	
	/// <summary>
	/// Steps backward, wrapping from the placeholder or an unknown kind to the last eye.
	/// </summary>
	public static AccData GetPrevEye(string sKind)
	{
		AccData pCurr = GetEyeData(sKind);
		int iIdx = pEyeDatas_.IndexOf(pCurr);
		if(iIdx <= 0)
		{
			return (AccData)pEyeDatas_[pEyeDatas_.Count - 1];
		}
		else
		{
			return (AccData)pEyeDatas_[iIdx - 1];
		}
	}
	
	public static AccData GetEyeOfIndex(int i)
	{
		return (AccData)pEyeDatas_[i];
	}
	
	/// <summary>
	/// True when a fish with this ID has no main tank, meaning it is in the inventory.
	/// </summary>
	public bool doesExistFishInInventory(string sID)
	{
		foreach(FishInfo pFI in pFishInfos_)
		{
			if(pFI.sID_ == sID && GUIManager.IsNullString(pFI.sMainTank_))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Callback after a duplicated fish's removal request; the first element is the fish ID passed
	/// with the request. The queued record is sent again as a new fish, and the queue entry is
	/// removed whether or not one matched.
	/// </summary>
	public void addDupliatedFish(ArrayList pRet)
	{
		string sID = (string)pRet[0];
		print ("add duplicated fish : " + sID);
		FishInfo pFI = null;
		foreach(FishInfo pF in pNeedToAdd_)
		{
			if(pF.sID_ == sID)
			{
				pFI = pF;
				addNewFish(pFI);
				break;
			}
		}
		
		pNeedToAdd_.Remove(pFI);
	}
	
	/// <summary>
	/// Sends a full fish record to the server as form fields, with the same values repeated as a
	/// query string. Fish placed in an existing tank also bump a per-kind statistic.
	/// </summary>
	public void addNewFish(FishInfo pF)
	{
		if(TankManager.shared.isExistingTank(pF.sMainTank_))
		{
			// The catalogue ID is zero-padded to three digits in the statistic name, so ID 7
			// becomes "fish_get_007".
			StatManager.shared.updateValueWithName("fish_get_" + pF.pData_.iID_.ToString("000"), 1);
			Debug.Log("fish_get_" + pF.pData_.iID_.ToString("000") + " " + pF.pData_.sKind_);
		}
		
		pF.registerAlarm();
		
		string sAddress = "AddFish.aspx";
		
		WWWForm data = new WWWForm();
		data.AddField("j9key", PlayerManager.shared.sJ9Key_);
		data.AddField("id", pF.sID_);
		data.AddField("name", pF.sName_);
		data.AddField("kind", pF.pData_.sKind_);
		data.AddField("body", pF.sBody_);
		data.AddField("eye", pF.sEye_);
		data.AddField("tex", pF.sTex_);
		data.AddField("currage", pF.iCurrAge_);
		data.AddField("fedtime", pF.getFedTime());
		data.AddField("happytime", pF.getHappyTime());
		data.AddField("happiness", pF.fCurrHappiness_.ToString());
		data.AddField("tankid", pF.sMainTank_);
		data.AddField("breedtankid", pF.sBreedTank_);
		data.AddField("recentfood", pF.getFoodName());
		data.AddField("mouth", pF.sAccMouth_);
		data.AddField("head", pF.sAccHead_);
		data.AddField("glasses", pF.sAccGlasses_);
		data.AddField("hungrytime", pF.getHungryTime());


		string urlAddress = "?j9key=" + PlayerManager.shared.sJ9Key_
		+ "&id=" + pF.sID_
		+ "&name=" + pF.sName_
		+ "&kind=" + pF.pData_.sKind_
		+ "&body=" + pF.sBody_ 
		+ "&eye=" + pF.sEye_ 
		+ "&tex=" + pF.sTex_ 
		+ "&currage=" + pF.iCurrAge_
		+ "&fedtime=" + pF.getFedTime()
		+ "&happytime=" + pF.getHappyTime()
		+ "&happiness=" + pF.fCurrHappiness_.ToString()
		+ "&tankid=" + pF.sMainTank_
		+ "&breedtankid=" + pF.sBreedTank_
		+ "&recentfood=" + pF.getFoodName()
		+ "&mouth=" + pF.sAccMouth_
		+ "&head=" + pF.sAccHead_
		+ "&glasses=" + pF.sAccGlasses_
		+ "&hungrytime=" + pF.getHungryTime();
		
		// The shared sequence counter is advanced for every request sent from here.
		LoginManager.iSequence_++;
		RequestManager.shared.addRequest(sAddress, data, urlAddress);
	}
	
	/// <summary>
	/// JSON batches: pJson wraps pSubJsonArr under "updateFish", and pJsonFriend wraps
	/// pSubJsonArrFriend under "friendVisit".
	/// </summary>
	public Hashtable pJson;
	public ArrayList pSubJsonArr;
	public Hashtable pJsonFriend;
	public ArrayList pSubJsonArrFriend;
	
	public bool bNeedToUpdate_ = false;
	public float fUpdateTimer_ = 0f;
	public string sJsonUpdateFishData_ = string.Empty;
	
	/// <summary>
	/// Appends a snapshot of the fish to the pending batch, creating the wrapper on first use, then
	/// re-encodes the whole batch. The snapshot is taken now, so later changes need another call.
	/// </summary>
	public void updateFish(FishInfo pF)
	{
		if(pJson == null)
		{
			pJson = new Hashtable();
			
			Hashtable tt = new Hashtable();
			tt.Add("id", pF.sID_);
			tt.Add("name", pF.sName_);
			tt.Add("kind", pF.pData_.sKind_);
			tt.Add("body", pF.sBody_ );
			tt.Add("eye", pF.sEye_ );
			tt.Add("tex", pF.sTex_ );
			tt.Add("currage", pF.iCurrAge_);
			tt.Add("fedtime", pF.getFedTimeJson());
			tt.Add("happytime", pF.getHappyTimeJson());
			tt.Add("happiness", pF.fCurrHappiness_.ToString());
			tt.Add("tankid", pF.sMainTank_);
			tt.Add("breedtankid", pF.sBreedTank_);
			tt.Add("recentfood", pF.getFoodName());
			tt.Add("mouth", pF.sAccMouth_);
			tt.Add("head", pF.sAccHead_);
			tt.Add("glasses", pF.sAccGlasses_);
			tt.Add("hungrytime", pF.getHungryTimeJson());
			pSubJsonArr.Add(tt);
			
			pJson.Add("updateFish", pSubJsonArr);
		}
		else
		{
			Hashtable tt = new Hashtable();
			tt.Add("id", pF.sID_);
			tt.Add("name", pF.sName_);
			tt.Add("kind", pF.pData_.sKind_);
			tt.Add("body", pF.sBody_ );
			tt.Add("eye", pF.sEye_ );
			tt.Add("tex", pF.sTex_ );
			tt.Add("currage", pF.iCurrAge_);
			tt.Add("fedtime", pF.getFedTimeJson());
			tt.Add("happytime", pF.getHappyTimeJson());
			tt.Add("happiness", pF.fCurrHappiness_.ToString());
			tt.Add("tankid", pF.sMainTank_);
			tt.Add("breedtankid", pF.sBreedTank_);
			tt.Add("recentfood", pF.getFoodName());
			tt.Add("mouth", pF.sAccMouth_);
			tt.Add("head", pF.sAccHead_);
			tt.Add("glasses", pF.sAccGlasses_);
			tt.Add("hungrytime", pF.getHungryTimeJson());
			pSubJsonArr.Add(tt);
		}
		
		// The whole pending batch is re-encoded on every call, so the string always covers all
		// queued fish.
		sJsonUpdateFishData_ = JSON.JsonEncode(pJson);
		updateFishInfoRequest();
	}
	
	/// <summary>
	/// Each call restarts a 3-second countdown, so quick edits are merged. After more than 30 calls
	/// without a send, the timer is set to 0 so the next Update sends at once.
	/// </summary>
	public void updateFishInfoRequest()
	{
		iUpdateCount_++;
		if(iUpdateCount_ > 30)
		{
			iUpdateCount_ = 0;
			bNeedToUpdate_ = true;
			fUpdateTimer_ = 0f;
		}
		else
		{
			bNeedToUpdate_ = true;
			fUpdateTimer_ = 3f;
		}
	}
	
	private int iUpdateCount_ = 0;
	
	/// <summary>
	/// Sends the encoded batch, then drops the wrapper and clears the list so the next updateFish
	/// starts a fresh batch.
	/// </summary>
	public void sendUpdateFishInfo()
	{
		string sAddress = "UpdateFishWithJson.aspx";
		
		WWWForm data = new WWWForm();
		data.AddField("j9key", PlayerManager.shared.sJ9Key_);
		data.AddField("jsontoken", sJsonUpdateFishData_);
		
		string urlAddress = "?j9key=" + PlayerManager.shared.sJ9Key_
			+ "&jsontoken=" + sJsonUpdateFishData_;
	
		RequestManager.shared.addRequest(sAddress, data, urlAddress);
	
		pJson.Clear();
		pJson = null;
		pSubJsonArr.Clear();
		
		iUpdateCount_ = 0;
		
		LoginManager.iSequence_++;
	}
	
	/// <summary>
	/// Asks the server to delete the fish by ID; no reply is handled.
	/// </summary>
	public void removeFish(FishInfo pF)
	{
		string sAddress = "RemoveFish.aspx";
		
		WWWForm data = new WWWForm();
		data.AddField("j9key", PlayerManager.shared.sJ9Key_);
		data.AddField("id", pF.sID_);
		
		string urlAddress = "?j9key=" + PlayerManager.shared.sJ9Key_
			+ "&id=" + pF.sID_;
		
		LoginManager.iSequence_++;
		RequestManager.shared.addRequest(sAddress, data, urlAddress);
	}
	
	/// <summary>
	/// Same delete request, but RequestManager calls addDupliatedFish on this object with the fish
	/// ID when it answers.
	/// </summary>
	public void removeDuplicatedFish(FishInfo pF)
	{
		string sAddress = "RemoveFish.aspx";
		
		WWWForm data = new WWWForm();
		data.AddField("j9key", PlayerManager.shared.sJ9Key_);
		data.AddField("id", pF.sID_);
		
		string urlAddress = "?j9key=" + PlayerManager.shared.sJ9Key_
			+ "&id=" + pF.sID_;
		
		LoginManager.iSequence_++;
		RequestManager.shared.addRequest(sAddress, data, gameObject, pF.sID_, "addDupliatedFish", urlAddress);
	}
	
	/// <summary>
	/// Queues a friend-visit event for the fish; the methods below differ only in the amount code
	/// they send.
	/// </summary>
	public void checkFishSatiety(FishInfo pF)
	{
		FriendVisitWithJson (PlayerManager.shared.sFriendMemberNo_, "1", pF.sID_, 0.ToString());
	}
	
	public void checkFishHappiness(FishInfo pF)
	{		
		FriendVisitWithJson (PlayerManager.shared.sFriendMemberNo_, "1", pF.sID_, 1.ToString());
	}
	public void checkFishAngry(FishInfo pF)
	{
		FriendVisitWithJson (PlayerManager.shared.sFriendMemberNo_, "1", pF.sID_, 5.ToString());
	}
	
	public void notifyFishBreeding(FishInfo pF)
	{
		FriendVisitWithJson(PlayerManager.shared.sFriendMemberNo_, "1", pF.sID_, 3.ToString());
	}
	
	public bool bNeedToUpdateFriend_ = false;
	public float fUpdateTimerFriend_ = 0f;
	public string sJsonFriendVisit_ = string.Empty;
	
	/// <summary>
	/// Starts or restarts a 3-second countdown before the visit batch is sent; unlike updateFish
	/// there is no cap on the count.
	/// </summary>
	public void friendVisitRequest()
	{
		bNeedToUpdateFriend_ = true;
		fUpdateTimerFriend_ = 3f;
	}
	
	/// <summary>
	/// Appends one event to the visit batch, creating the wrapper on first use, and re-encodes the
	/// whole batch.
	/// </summary>
	public void FriendVisitWithJson (string sFriendID, string sObjectType, string sObjectID, string sAmount)
	{
		if(pJsonFriend == null)
		{
			pJsonFriend = new Hashtable();
			
			Hashtable tt = new Hashtable();
			tt.Add("friendid", sFriendID);
			tt.Add("objtype", sObjectType);
			tt.Add("objid", sObjectID);
			tt.Add("amount", sAmount );
			
			pSubJsonArrFriend.Add(tt);
			
			pJsonFriend.Add("friendVisit", pSubJsonArrFriend);
		}
		else
		{
			Hashtable tt = new Hashtable();
			tt.Add("friendid", sFriendID);
			tt.Add("objtype", sObjectType);
			tt.Add("objid", sObjectID);
			tt.Add("amount", sAmount );
			
			pSubJsonArrFriend.Add(tt);
		}
		
		sJsonFriendVisit_ = JSON.JsonEncode(pJsonFriend);
		friendVisitRequest();
	}
	
	/// <summary>
	/// Sends the visit batch, then clears the list and drops the wrapper.
	/// </summary>
	public void sendFriendVisit()
	{
		string sAddress = "FriendVisitWithJson.aspx";
		
		WWWForm data = new WWWForm();
		data.AddField("j9key", PlayerManager.shared.sJ9Key_);
		data.AddField("jsontoken", sJsonFriendVisit_);
		
		string urlAddress = "?j9key=" + PlayerManager.shared.sJ9Key_
			+ "&jsontoken=" + sJsonFriendVisit_;
	
		LoginManager.iSequence_++;
		RequestManager.shared.addRequest(sAddress, data, urlAddress);
	
		pSubJsonArrFriend.Clear();
		pJsonFriend.Clear();
		pJsonFriend = null;
	}
	
	/// <summary>
	/// Sends a message to a friend right away, without batching.
	/// </summary>
	public void notifyRequest(string sTarget, string sMessage)
	{
		string sAddress = "NotifyRequest.aspx";
		
		WWWForm data = new WWWForm();
		data.AddField("j9key", PlayerManager.shared.sJ9Key_);
		data.AddField("friendid", sTarget);
		data.AddField("msg", sMessage);
		
		string urlAddress = "?j9key=" + PlayerManager.shared.sJ9Key_
			+ "&friendid=" + sTarget
			+ "&msg=" + sMessage;
		
		RequestManager.shared.addRequest(sAddress, data, urlAddress);
	}
	
	public void notifyGotBabyFish(FishInfo pF, string sFriendMemberNo)
	{
		FriendVisitWithJson (sFriendMemberNo, "1", pF.sID_, 4.ToString());
	}
	
	/// <summary>
	/// Sends the full fish record to a friend right away, then updates the player's stats with
	/// fixed values.
	/// </summary>
	public void giveFishToFriend(FishInfo pF, string sFriendMemberNo)
	{
		string sAddress = "AddBabyFishToFriend.aspx";
		WWWForm data = new WWWForm();
		data.AddField("j9key", PlayerManager.shared.sJ9Key_);
		data.AddField("friendid", sFriendMemberNo);
		data.AddField("id", pF.sID_);
		data.AddField("name", pF.sName_);
		data.AddField("kind", pF.pData_.sKind_);
		data.AddField("body", pF.sBody_);
		data.AddField("eye", pF.sEye_);
		data.AddField("tex", pF.sTex_);
		data.AddField("currage", pF.iCurrAge_);
		data.AddField("fedtime", pF.getFedTime());
		data.AddField("happytime", pF.getHappyTime());
		data.AddField("happiness", pF.fCurrHappiness_.ToString());
		data.AddField("tankid", pF.sMainTank_);
		data.AddField("breedtankid", pF.sBreedTank_);
		data.AddField("recentfood", pF.getFoodName());
		data.AddField("mouth", pF.sAccMouth_);
		data.AddField("head", pF.sAccHead_);
		data.AddField("glasses", pF.sAccGlasses_);
		data.AddField("hungrytime", pF.getHungryTime());
		
		string urlAddress = "?j9key=" + PlayerManager.shared.sJ9Key_
		+ "&friendid=" + sFriendMemberNo
		+ "&id=" + pF.sID_
		+ "&name=" + pF.sName_
		+ "&kind=" + pF.pData_.sKind_
		+ "&body=" + pF.sBody_ 
		+ "&eye=" + pF.sEye_ 
		+ "&tex=" + pF.sTex_ 
		+ "&currage=" + pF.iCurrAge_
		+ "&fedtime=" + pF.getFedTime()
		+ "&happytime=" + pF.getHappyTime()
		+ "&happiness=" + pF.fCurrHappiness_.ToString()
		+ "&tankid=" + pF.sMainTank_
		+ "&breedtankid=" + pF.sBreedTank_
		+ "&recentfood=" + pF.getFoodName()
		+ "&mouth=" + pF.sAccMouth_
		+ "&head=" + pF.sAccHead_
		+ "&glasses=" + pF.sAccGlasses_
		+ "&hungrytime=" + pF.getHungryTime();
		
		RequestManager.shared.addRequest(sAddress, data, urlAddress);
		PlayerManager.shared.updatePlayerInfos(10, 0, 1, 0, 1, false);
	}
	
	// tutorial methods
	
	public void tutoReleaseAllFish()
	{
		// Every fish is deleted on the server first, then the records, stats and objects are
		// cleared locally.
		foreach(FishInfo pFI in pFishInfos_)
		{
			removeFish(pFI);
		}
		
		pFishInfos_.Clear();
		pFishStats_.Clear();
	
		foreach(GameObject pFish in pFishes_)
		{
			Destroy(pFish);
		}
		pFishes_.Clear();
		
		PlayerManager.shared.iCoin_ = 500;
		PlayerManager.shared.iCash_ = 10;
		PlayerManager.shared.iHeart_ = 10;
		PlayerManager.shared.iExp_ = 0;
		PlayerManager.shared.iLevel_ = 1;
		PlayerManager.shared.updatePlayerInfo();
	}
	
	/// <summary>
	/// Resets every fish to unfed, unhappy and calm, and saves each change.
	/// </summary>
	public void tutoMakeHungryAllFish()
	{
		foreach(FishInfo pFI in pFishInfos_)
		{
			pFI.fCurrSatiety_ = 0f;
			pFI.bFed_ = false;
			pFI.fCurrHappyTime_ = 0f;
			pFI.fCurrHappiness_ = 0f;
			pFI.setFood(null);
			pFI.fHungryTime_ = 0f;
			pFI.bAngry_ = false;
			
			updateFish(pFI);
		}
		
		PlayerManager.shared.iCoin_ = 450;
		PlayerManager.shared.iCash_ = 10;
		PlayerManager.shared.iHeart_ = 10;
		PlayerManager.shared.iExp_ = 81;
		PlayerManager.shared.updatePlayerInfo();
	}
	
	/// <summary>
	/// Runs only when the previous quest is done. Each fish becomes half full, and its happy time
	/// is set to half its satiety period.
	/// </summary>
	public void tutoMakeJustFeedAllFish(bool bPrevQuest)
	{
		if(!bPrevQuest)
			return;
		
		foreach(FishInfo pFI in pFishInfos_)
		{
			pFI.bFed_ = true;
			pFI.fCurrHappyTime_ = pFI.pData_.fSatietyTime_ / 2;
			pFI.fCurrSatiety_ = pFI.pData_.fSatietyTime_ / 2;
			pFI.fCurrHappiness_ = 0;
			updateFish(pFI);
		}
	}
	
	/// <summary>
	/// Sets each fish to age 1, full satiety and 50 seconds of happy time.
	/// </summary>
	public void tutoMakeJustCheckHappyAllFish(bool bPrevQuest)
	{
		if(!bPrevQuest)
			return;
		
		foreach(FishInfo pFI in pFishInfos_)
		{
			pFI.iCurrAge_ = 1;
			pFI.fCurrSatiety_ = pFI.pData_.fSatietyTime_;
			pFI.fCurrHappyTime_ = 50f;
			updateFish(pFI);
		}
	}
	
	public void tutoMakeYoungAllFish()
	{
		int iTemp = 0;
		foreach(FishInfo pFI in pFishInfos_)
		{
			pFI.bFed_ = false;
			pFI.iCurrAge_ = 2;
			pFI.fCurrSatiety_ = 0;
			pFI.fCurrHappyTime_ = 0;
			pFI.bFed_ = true;
			
			updateFish(pFI);
			iTemp++;
		}
		
		PlayerManager.shared.iCoin_ = 430;
		PlayerManager.shared.iCash_ = 14;
		PlayerManager.shared.updatePlayerInfo();
	}
	
	/// <summary>
	/// Finds the last spawned fish with a Guppy body, removes it everywhere, and resets the wallet.
	/// </summary>
	public void removeTutorialGuppy()
	{
		GameObject pGuppy = null;
		foreach(GameObject pFish in pFishes_)
		{
			FishStat pStat = pFish.GetComponent<FishStat>();
			if(pStat.pFishInfo_.pData_.sBody_.Contains("Guppy"))
			{
				pGuppy = pFish;
			}
		}
		
		if(pGuppy != null)
		{
			FishStat pStat = pGuppy.GetComponent<FishStat>();
			
			pFishStats_.Remove(pStat);
			pFishes_.Remove(pGuppy);
			removeFishInfo(pStat.pFishInfo_);
			removeFish(pStat.pFishInfo_);
			Destroy(pGuppy);
		}
		
		PlayerManager.shared.iCoin_ = 430;
		PlayerManager.shared.iCash_ = 14;
		PlayerManager.shared.updatePlayerInfo();
	}
	
	public void tutoCurrReset()
	{
		GameObject pGuppy = null;
		GameObject pGoldFish = null;
		foreach(GameObject pFish in pFishes_)
		{
			FishStat pStat = pFish.GetComponent<FishStat>();
			if(pStat.pFishInfo_.pData_.sBody_.Contains("Guppy"))
			{
				pGuppy = pFish;
			}
			if(pStat.pFishInfo_.pData_.sBody_.Contains("GoldFish"))
			{
				pGoldFish = pFish;
			}
		}
		
		if(pGuppy != null)
		{
			FishStat pStat = pGuppy.GetComponent<FishStat>();
			pStat.pFishInfo_.iCurrAge_ = 0;
		}
		
		if(pGoldFish != null)
		{
			FishStat pStat = pGoldFish.GetComponent<FishStat>();
			pStat.pFishInfo_.iCurrAge_ = 0;
		}
		
		PlayerManager.shared.iCoin_ = 320;
		PlayerManager.shared.iCash_ = 14;
		PlayerManager.shared.updatePlayerInfo();
	}
	
	/// <summary>
	/// Unlinks every fish from its breed tank and resets that tank's breeding timer, then tops
	/// hearts up to 30 if below.
	/// </summary>
	public void tutoMakeNotBreedAllFish()
	{
		foreach(FishInfo pF in pFishInfos_)
		{
			if(pF.sBreedTank_ != null && pF.sBreedTank_ != "none" && pF.sBreedTank_ != string.Empty)
			{
				TankInfo pTankInfoOfFood = TankManager.shared.getTankInfo(pF.sBreedTank_);

				if(pTankInfoOfFood != null)
				{
					pTankInfoOfFood.initBreedingTime();
				}
				
				pF.sBreedTank_ = "none";
				
				updateFish(pF);
			}
		}
		
		if(PlayerManager.shared.iHeart_ < 30)
		{
			PlayerManager.shared.getHeart(30, false);
		}
	}
	
	/// <summary>
	/// Removes the first fish of age 1, then puts every remaining fish into the first breeding
	/// tank. The tank's breeding time is the sum of their breed times divided by two; at least one
	/// breeding tank must exist.
	/// </summary>
	public void tutoMakeNotMoveChildFish()
	{
		foreach(FishInfo pFI in pFishInfos_)
		{
			if(pFI.iCurrAge_ == 1)
			{
				GameObject pFish = getFishObjectForFishInfo(pFI);
				if(pFish != null)
				{	
					FishStat pStat = pFish.GetComponent<FishStat>();
					pFishStats_.Remove(pStat);
					pFishes_.Remove(pFish);
					
					Destroy(pFish);
				}
				
				pFishInfos_.Remove(pFI);
				removeFish(pFI);
				break;
			}
		}
		
		ArrayList arrBreedTanks = TankManager.shared.getBreedTanks();
		TankInfo pTankInfoOfBreed = (TankInfo)arrBreedTanks[0];
		foreach(FishInfo pFI in pFishInfos_)
		{	
			pFI.sBreedTank_ = pTankInfoOfBreed.sID_;
			updateFish(pFI);
			pTankInfoOfBreed.fBreedingTime_ += pFI.pData_.fBreedTime_;	
		}
		// For example, breed times of 600 and 400 give (600 + 400) / 2 = 500 seconds, with the
		// elapsed time reset to 0.
		pTankInfoOfBreed.fBreedingTime_ /= 2;
		pTankInfoOfBreed.fElapsedBreedingTime_ = 0;
		
		TankManager.shared.updateTank(pTankInfoOfBreed);
		
		PlayerManager.shared.iCoin_ = 363;
		PlayerManager.shared.iCash_ = 3;
		PlayerManager.shared.iHeart_ = 40;
		PlayerManager.shared.updatePlayerInfo();
	}
	
	/// <summary>
	/// Sets both satiety and happy time to the happy period.
	/// </summary>
	public void tutoMakeFishFullHappy()
	{
		foreach(FishInfo pFI in pFishInfos_)
		{
			pFI.fCurrSatiety_ = pFI.pData_.fHappyPeriod_;
			pFI.fCurrHappyTime_ = pFI.pData_.fHappyPeriod_;
			
			updateFish(pFI);
		}
	}
	
	public void tutoMakeFishFullSatiety()
	{
		foreach(FishInfo pFI in pFishInfos_)
		{
			pFI.fCurrSatiety_ = pFI.pData_.fSatietyTime_;
			pFI.fCurrHappyTime_ = 0f;
			
			updateFish(pFI);
		}
	}
	
	/// <summary>
	/// Follow window state. The window shows three duplicated candidate leaders in a vertical
	/// carousel, filmed by pTargetCamera_ into rtexTargetFish_.
	/// </summary>
	public bool bShowFollowWindow_;
	private UIStyle pFollowWindow_;
	private UIStyle pFollowExit_;
	private UIStyle texMatingBG_;
	private UIStyle texMatingBox_;
	private UIStyle pFollowTitle_;
	private UIStyle pFollowTip_;
	private UIStyle pFollowBtn_;
	private UIStyle pFollowBonus_;
	private UIStyle pGrid_;
	public Camera pTargetCamera_;
	public RenderTexture rtexTargetFish_;
	private int iCurr_;
	private bool bScrollTouched_;
	public FishInfo pTargetFishInfo_;
	public GameObject pTargetFish_;
	private bool bScrollInitialized_;
	private Texture texArrowUp_;
	private Texture texArrowDown_;
	/// <summary>
	/// Touch area of the carousel in screen pixels; showFollowWindow resets it together with the
	/// arrow rectangles.
	/// </summary>
	private Rect rMainRect_ = GUIManager.GetRectAResize(124, -159, 308, 218, Anchor.eMC);
	private Vector2 vTotalScrolledPos_ = Vector2.zero;
	private Vector2 vSwapSpeed_ = Vector2.zero;
	/// <summary>
	/// Non-baby fish of the current tank that can be chosen as leader; iCurr_ indexes the centre
	/// candidate.
	/// </summary>
	public ArrayList pTargetFishInfos_ = new ArrayList();
	/// <summary>
	/// Slots 0, 1 and 2 hold the upper, centre and lower candidate duplicates; slot 1 is the one
	/// chosen.
	/// </summary>
	public GameObject[] pTargetFishes_ = new GameObject[3];
	/// <summary>
	/// Vertical spacing between candidates in world units; the centre one rests at y =
	/// iScrollCenter_.
	/// </summary>
	private int iObjGap_ = 10;
	private int iScrollCenter_ = 8;
	private Rect rArrowUp_ = GUIManager.GetRectAResize(258, -185, 47, 40, Anchor.eMC);
	private Rect rArrowDown_ = GUIManager.GetRectAResize(258, 48, 47, 40, Anchor.eMC);
	
	/// <summary>
	/// Opens the follow window: builds the candidate list and duplicates, loads its styles, gets a
	/// 512x512 render texture with a 16-bit depth buffer for the target camera, and hides the
	/// player info and panel buttons.
	/// </summary>
	public void showFollowWindow()
	{
		rMainRect_ = GUIManager.GetRectAResize(604, 151, 308, 218, Anchor.eUL);
		rArrowUp_ = GUIManager.GetRectAResize(738, 135, 47, 40, Anchor.eUL);
		rArrowDown_ = GUIManager.GetRectAResize(738, 368, 47, 40, Anchor.eUL);	
		
		InitTargetFishData();
		
		pNanum20WhiteML_.load();
		texMatingBox_.load();
		texMatingBG_.load();
		pFollowWindow_.load();
		pFollowExit_.load();
		pFollowTitle_.load();
		pFollowTip_.load();
		pFollowBonus_.load();
		pGrid_.load();
		
		rtexTargetFish_ = RenderTexture.GetTemporary(512, 512, 16, RenderTextureFormat.ARGB32);
		rtexTargetFish_.anisoLevel = 0;
		rtexTargetFish_.isPowerOfTwo = true;
		
		pTargetCamera_.targetTexture = rtexTargetFish_;
		pTargetCamera_.gameObject.SetActive(true);
		
		texArrowUp_ = (Texture) DataManager.GetResource("GUI/common/arrow_up", typeof(Texture));
		texArrowDown_ = (Texture) DataManager.GetResource("GUI/common/arrow_down", typeof(Texture));
		
		PlayerManager.shared.showPlayerInfo(false);
		
		hideButtons();
		
		bShowFollowWindow_ = true;
	}
	
	/// <summary>
	/// Closes the follow window, clears every popup flag as hidefishInfo does, frees the styles,
	/// duplicates and render texture, and shows the panel buttons again if the panel is still open.
	/// </summary>
	public void hideFollowWindow()
	{
		bShowFollowWindow_ = false;
		
		if(bPopMoveToMainTank_)
		{
			bSelectedTankIsFull_ = false;
			bPopMoveToMainTank_ = false;
			pMoveToMainTankInfo_ = null;
		}
		
		if(bSelectedTankIsFull_)
		{
			bSelectedTankIsFull_ = false;
		}
		
		if(bGrowWindow_)
		{
			bGrowWindow_ = false;
		}
		
		if(bSellWindow_)
		{
			bSellWindow_ = false;
		}
		
		if(bShowWrongFishName_)
		{
			bShowWrongFishName_ = false;
		}
		
		if(bNeedMateFish_)
		{
			bNeedMateFish_ = false;
		}
		
		if(bShowCongratulation_)
		{
			hideCongratulation();
		}
		
		pNanum20WhiteML_.release();
		texMatingBox_.release();
		texMatingBG_.release();
		pFollowWindow_.release();
		pFollowExit_.release();
		pFollowTitle_.release();
		pFollowTip_.release();
		pFollowBonus_.release();
		pGrid_.release();
		
		DestroyAllTargetFishObjects();
		texArrowUp_ = null;
		texArrowDown_ = null;
		
		PlayerManager.shared.showPlayerInfo(true);
		
		pTargetCamera_.targetTexture = null;
		pTargetCamera_.gameObject.SetActive(false);
		
		RenderTexture.ReleaseTemporary(rtexTargetFish_);
		rtexTargetFish_ = null;
		
		if(bShowFishInfo_)
		{
			showButtons();
		}
		
		AquaringManager.UnloadUnusedResources();
	}
	
	/// <summary>
	/// The carousel only scrolls or draws when there is at least one candidate.
	/// </summary>
	private void InitTargetFishData()
	{
		GetTargetFishInfos();
		InitTargetFishObjects();
		bScrollInitialized_ = pTargetFishInfos_.Count > 0;
	}
	
	/// <summary>
	/// Uses getFishInfosInTankWithID, so during a visit the candidates are the friend's fish in
	/// that tank.
	/// </summary>
	private void GetTargetFishInfos()
	{
		pTargetFishInfos_.Clear();
		
		ArrayList pTemp = FishManager.shared.getFishInfosInTankWithID(TankManager.shared.sCurrTank_);
		foreach(FishInfo pFI in pTemp)
		{
			if(pFI.pData_.sKind_.Contains("Baby"))
			{
				continue;
			}
			else
			{
				pTargetFishInfos_.Add(pFI);
			}
		}
	}
	
	/// <summary>
	/// Recreates the three duplicates around iCurr_, which is reset to 0 if out of range. The
	/// neighbours wrap around the list.
	/// </summary>
	private void InitTargetFishObjects()
	{
		DestroyAllTargetFishObjects();
		
		if(pTargetFishInfos_.Count == 0) return;
		
		if(iCurr_ < 0 || iCurr_ >= pTargetFishInfos_.Count)
		{
			iCurr_ = 0;
		}
		// Duplicates sit at x 100, facing -x; with a gap of 10 the slots start at y 18, 8 and -2.
		// With one candidate all three slots show the same fish.
		duplicateFish(ref pTargetFishes_[1],
					  (FishInfo)pTargetFishInfos_[iCurr_],
					  new Vector3(100, 8, 0), -Vector3.right);
		
		pTargetFishInfo_ = (FishInfo)pTargetFishInfos_[iCurr_];
		pTargetFish_ = pTargetFishes_[1];
		
		int iPrev = iCurr_ - 1;
		if(iPrev < 0)
		{
			iPrev = pTargetFishInfos_.Count - 1;
		}
		duplicateFish(ref pTargetFishes_[0],
					  (FishInfo)pTargetFishInfos_[iPrev],
					  new Vector3(100, 8 + iObjGap_, 0), -Vector3.right);
		
		int iNext = iCurr_ + 1;
		if(iNext >= pTargetFishInfos_.Count)
		{
			iNext = 0;
		}
		
		duplicateFish(ref pTargetFishes_[2],
					  (FishInfo)pTargetFishInfos_[iNext],
					  new Vector3(100, 8 - iObjGap_, 0), -Vector3.right);
	}
	
	/// <summary>
	/// Destroys the existing duplicates and marks the carousel uninitialised.
	/// </summary>
	private void DestroyAllTargetFishObjects()
	{
		for(int i = 0 ; i < 3 ; ++i)
		{
			if(pTargetFishes_[i] == null) continue;
			
			Destroy(pTargetFishes_[i]);
			pTargetFishes_[i] = null;
		}
		
		bScrollInitialized_ = false;
	}
	
	/// <summary>
	/// Replaces the object in the given slot with a new instance of the fish's body prefab, linked
	/// to its record, switched to render-texture materials and put in show state.
	/// </summary>
	private void duplicateFish(ref GameObject pFish, FishInfo pFishInfo,
				Vector3 vPosition, Vector3 vDirection)
	{
		if(pFish != null)
		{
			Destroy(pFish);
			pFish = null;
		}
		
		GameObject pPrefab = (GameObject) DataManager.GetResource("Fish/" + pFishInfo.pData_.sBody_, typeof(GameObject));
		pFish = (GameObject) Instantiate(pPrefab, vPosition, Quaternion.LookRotation(vDirection));
		
		pFish.name = pFishInfo.pData_.sKind_;
		
		FishStat pStat = pFish.GetComponentInChildren<FishStat>();
		pStat.pFishInfo_ = pFishInfo;
		
		pFish.SendMessage("setChangeMaterialForRenderTexture");
		pFish.SendMessage("setShowState");
	}
	
	/// <summary>
	/// Shifts the carousel by one candidate. The slot moving off one edge is destroyed, the others
	/// move one slot along, and a new duplicate is made one gap beyond the new centre. The index
	/// wraps in both directions.
	/// </summary>
	private void UpdateScrollingFishes(bool bScrollDown)
	{
		if(pTargetFishInfos_.Count == 0) return;
		
		if(bScrollDown)
		{
			// scroll down
			if(pTargetFishes_[2] != null)
			{
				Destroy(pTargetFishes_[2]);
			}
			pTargetFishes_[2] = pTargetFishes_[1];
			
			pTargetFishes_[1] = pTargetFishes_[0];
			
			pTargetFishes_[0] = null;
			
			iCurr_--;
			if(iCurr_ < 0)
			{
				iCurr_ = pTargetFishInfos_.Count - 1;
			}
			
			int iNewIndex = iCurr_ - 1;
			if(iNewIndex < 0)
			{
				iNewIndex = pTargetFishInfos_.Count - 1;
			}
			
			Vector3 pOrigin = pTargetFishes_[1].transform.position;
			
			duplicateFish(ref pTargetFishes_[0],
						  (FishInfo)pTargetFishInfos_[iNewIndex],
						  new Vector3(pOrigin.x,
							pOrigin.y + iObjGap_,
							pOrigin.z),
						  -Vector3.right);
		}
		else
		{
			// scroll up
			if(pTargetFishes_[0] != null)
			{
				Destroy(pTargetFishes_[0]);
			}
			pTargetFishes_[0] = pTargetFishes_[1];
			
			pTargetFishes_[1] = pTargetFishes_[2];
			
			pTargetFishes_[2] = null;
			
			iCurr_++;
			if(iCurr_ >= pTargetFishInfos_.Count)
			{
				iCurr_ = 0;
			}
			
			int iNewIndex = iCurr_ + 1;
			if(iNewIndex >= pTargetFishInfos_.Count)
			{
				iNewIndex = 0;
			}
			
			Vector3 pOrigin = pTargetFishes_[1].transform.position;
			
			duplicateFish(ref pTargetFishes_[2],
						  (FishInfo)pTargetFishInfos_[iNewIndex],
						  new Vector3(pOrigin.x,
							pOrigin.y - iObjGap_,
							pOrigin.z),
						  -Vector3.right);
		}
		
		pTargetFishInfo_ = (FishInfo)pTargetFishInfos_[iCurr_];
		pTargetFish_ = pTargetFishes_[1]; // 돌아가는 놈..
	}
	
	/// <summary>
	/// Per-frame carousel input. Horizontal drags turn the centre fish, vertical drags move the
	/// carousel, and after release any fling speed decays before the centre fish eases back to y =
	/// iScrollCenter_.
	/// </summary>
	private void UpdadeTargetFishesSCRView()
	{
		if(bScrollInitialized_ == false) return;
		
		// Began resets the drag total and fling speed.
		if(InteractionManager.GetTouchCount() > 0 &&
			InteractionManager.GetTouchPhase(0) == TouchPhase.Began)
		{
			bScrollTouched_ = true;
			
			vTotalScrolledPos_ = Vector2.zero;
			
			vSwapSpeed_ = Vector2.zero;
		}
		else if(InteractionManager.GetTouchCount() > 0 &&
				InteractionManager.GetTouchPhase(0) == TouchPhase.Moved &&
				bTakeInput_ == true)
		{
			Vector2 vTouchPos = InteractionManager.GetTouchPosition(0);
			vTouchPos.y = Screen.height - vTouchPos.y;
			if(rMainRect_.Contains(vTouchPos))
			{
				Vector2 vDelta = InteractionManager.GetTouchDeltaPosition(0);
				
				// Whichever axis of the delta is larger decides between turning the centre fish
				// and scrolling.
				if(Mathf.Abs(vDelta.x) > Mathf.Abs(vDelta.y))
				{
					// rotate fish
					pTargetFish_.SendMessage("rotate", -vDelta.x);
				}
				else
				{
					if(vDelta.magnitude < 1)
					{
						vDelta = Vector2.zero;
					}
					
					// Pixels are turned into world units at 32 per screen height; on a 640-pixel
					// screen a 20-pixel drag moves the fish 1 unit.
					vDelta *= 32f / Screen.height;
					
					UpdateFishPositions(vDelta);
					
					vTotalScrolledPos_ += vDelta;
				}
			}
		}
		else if(InteractionManager.GetTouchCount() > 0 &&
				InteractionManager.GetTouchPhase(0) == TouchPhase.Ended)
		{
			bScrollTouched_ = false;
			// On release, a quarter of the swipe speed becomes the fling speed.
			vSwapSpeed_ = InteractionManager.GetSwapSpeed() / 4;
		}
		
		if(bScrollTouched_ == false)
		{
			// A fling faster than 100 loses 300 per second and moves the carousel by a tenth of
			// its speed each second, until it drops to 100 or below.
			if(vSwapSpeed_.y > 100)
			{
				vSwapSpeed_.y -= Time.deltaTime * 300f;
				Vector2 vDelta = vSwapSpeed_ * Time.deltaTime * 0.1f;
				UpdateFishPositions(vDelta);
			}
			else if(vSwapSpeed_.y < -100)
			{
				vSwapSpeed_.y += Time.deltaTime * 300f;
				Vector2 vDelta = vSwapSpeed_ * Time.deltaTime * 0.1f;
				UpdateFishPositions(vDelta);
			}
			else
			{
				// With no fling left, the centre fish closes a tenth of its distance to y = 8 per
				// 1/100 s, easing into place.
				vTotalScrolledPos_ = Vector2.zero;
				
				Vector2 vDelta = new Vector2(0, (float)iScrollCenter_ - pTargetFishes_[1].transform.position.y)
					* Time.deltaTime * 10f;
				UpdateFishPositions(vDelta);
			}
		}
	}
	
	/// <summary>
	/// Moves all three duplicates by the vertical delta, then shifts the carousel when the centre
	/// fish passes half a gap from centre. With centre 8 and gap 10 the limits are 3 and 13.
	/// </summary>
	private void UpdateFishPositions(Vector2 vDelta)
	{
		for(int i = 0 ; i < 3 ; ++i)
		{
			Vector3 vPos = pTargetFishes_[i].transform.position;
			
			pTargetFishes_[i].transform.position =
				new Vector3(vPos.x,
					vPos.y + vDelta.y,
					vPos.z);
		}
		
		if(pTargetFishes_[1].transform.position.y <
			(float)(iScrollCenter_ - iObjGap_ * 0.5f))
		{
			UpdateScrollingFishes(true); // scroll down
			SFXManager.shared.play(SFXKey.eSplash_01);
		}
		if(pTargetFishes_[1].transform.position.y >
			(float)(iScrollCenter_ + iObjGap_ * 0.5f))
		{
			UpdateScrollingFishes(false); // scroll up
			SFXManager.shared.play(SFXKey.eSplash_01);
		}
	}
	
	/// <summary>
	/// Draws the target camera's render texture clipped to the carousel rectangle.
	/// </summary>
	private void OnGUIBabyFollowTargetSCRView()
	{
		if(bScrollInitialized_ == false) return;
		
		GUI.depth = 0;
		GUI.BeginGroup(rMainRect_);
		
		GUI.DrawTexture(GUIManager.GetRectAResize(-582, -467, 512, 512, Anchor.eMC), rtexTargetFish_);
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Makes the selected fish follow the chosen leader. A different current follower is detached
	/// and sent off alone, and the selected fish stores the leader's ID in sBreedTank_, which
	/// loadFishesOf uses to restore the link. Choosing the leader's current follower again changes
	/// nothing.
	/// </summary>
	public void setFollowFish()
	{
		GameObject pLeaderFish = getFishObjectForFishInfo(pTargetFishInfo_);
		FishStat pLeaderStat = (FishStat)pLeaderFish.GetComponent("FishStat");
		
		GameObject pNewFollower = pLeaderStat.pFishInfo_.pFollower_;
		FishStat pNewStat = null;
		
		if(pNewFollower != null)
		{
			pNewStat = (FishStat)pNewFollower.GetComponent("FishStat");
		}
		
		FishStat pSelectedStat = (FishStat)pSelectedFish_.GetComponent("FishStat");
		if(pSelectedStat != pNewStat)
		{
			// selected의 follower는 남겨놓음
			pLeaderStat.pFishInfo_.pFollower_ = pSelectedFish_;
			
			// 기존 놈은 멀어지게
			if(pNewStat != null)
			{
				pNewStat.pFishInfo_.pLeader_ = null;
				pNewStat.pFishInfo_.sBreedTank_ = "none";
				pNewFollower.SendMessage("moveAlone");
				updateFish(pNewStat.pFishInfo_);
			}
			
			pSelectedStat.pFishInfo_.pLeader_ = pLeaderFish;
			pSelectedStat.pFishInfo_.sBreedTank_ = pLeaderStat.pFishInfo_.sID_;
			updateFish(pSelectedStat.pFishInfo_);
		}
		
		hideFollowWindow();
	}
	
	/// <summary>
	/// Restores a saved link: the leader is placed at (0, 25, 0) and the follower one unit above,
	/// both facing +z. Nothing happens unless both objects are spawned.
	/// </summary>
	public void setFollowFish(FishInfo pFollowerFishInfo, FishInfo pLeaderFishInfo)
	{
		GameObject pLeaderFish = getFishObjectForFishInfo(pLeaderFishInfo);
		GameObject pFollowerFish = getFishObjectForFishInfo(pFollowerFishInfo);
		
		if(pLeaderFish != null && pFollowerFish != null)
		{
			pLeaderFish.transform.position = new Vector3(0, 25, 0);
			pLeaderFish.transform.rotation = Quaternion.LookRotation(Vector3.forward);
			
			pFollowerFish.transform.position = new Vector3(0, 26, 0);
			pFollowerFish.transform.rotation = Quaternion.LookRotation(Vector3.forward);
			
			pFollowerFishInfo.pLeader_ = pLeaderFish;
			pLeaderFishInfo.pFollower_ = pFollowerFish;
		}
	}
	
	public void removeRelationship()
	{
		FishStat pSelectedStat = (FishStat)pSelectedFish_.GetComponent("FishStat");
		removeRelationship(pSelectedStat.pFishInfo_);
	}
	
	/// <summary>
	/// Breaks one link of the given fish. If it leads a follower, only that link is removed;
	/// otherwise its own leader link is. Each affected record is cleared to "none" and saved.
	/// </summary>
	public void removeRelationship(FishInfo pSelectedFishInfo)
	{
		GameObject pFollower = pSelectedFishInfo.pFollower_;
		if(pFollower != null)
		{
			pSelectedFishInfo.pFollower_ = null;
			
			FishStat pFollowerStat = (FishStat)pFollower.GetComponent("FishStat");
			pFollowerStat.pFishInfo_.pLeader_ = null;
			pFollowerStat.pFishInfo_.sBreedTank_ = "none";
			pFollower.SendMessage("moveAlone");
			updateFish(pFollowerStat.pFishInfo_);
			return;
		}
		GameObject pLeader = pSelectedFishInfo.pLeader_;
		if(pLeader != null)
		{
			FishStat pLeaderStat = (FishStat)pLeader.GetComponent("FishStat");
			pLeaderStat.pFishInfo_.pFollower_ = null;
			
			pSelectedFishInfo.pLeader_ = null;
			pSelectedFishInfo.sBreedTank_ = "none";
			// The follower detached here is always pSelectedFish_, so this branch expects the
			// passed record to belong to the selected fish.
			pSelectedFish_.SendMessage("moveAlone");
			updateFish(pSelectedFishInfo);
			return;
		}
	}
	
	/// <summary>
	/// Finds the spawned object whose FishStat refers to this exact record, or null.
	/// </summary>
	private GameObject getFishObjectForFishInfo(FishInfo pFishInfo)
	{
		GameObject pRet = null;
		
		foreach(GameObject pFish in pFishes_)
		{
			FishStat pStat = (FishStat)pFish.GetComponent("FishStat");
			if(pFishInfo == pStat.pFishInfo_)
			{
				pRet = pFish;
				break;
			}
		}
		
		return pRet;
	}

#region Congratulation
    /// <summary>
    /// Shows the grown fish's preview; a tap anywhere on the 960x640 screen closes the window if
    /// the quest system allows it.
    /// </summary>
    private void windowCongratulation(int iID)
    {
        GUI.Box(texCongratulationBG_.rect, string.Empty, texCongratulationBG_.guiStyle);
        GUI.DrawTexture(GUIManager.GetRectAResize(-270, -305, 512, 512, Anchor.eMC), pRTexSelectedFish_);
        if (GUI.Button(GUIManager.GetRectAResize(0, 0, 960, 640, Anchor.eUL), string.Empty, pEmpty_)
        && QuestManager.shared.actableGUI("congratulation_close"))
        {
            hideCongratulation();
        }
    }
	
	public bool bShowCongratulation_;
	public bool bTouchGrow_;
    /// <summary>
    /// From outside the panel, for example after a tap-triggered growth, it selects the fish and
    /// sets up its preview, and bTouchGrow_ records that this preview must be released on close.
    /// </summary>
    public void showCongratulation(FishInfo pFishInfo)
    {
		if(!bShowFishInfo_)
		{
	       pSelectedFish_ = getFishObjectForFishInfo(pFishInfo);
	       loadFishView();
		   bTouchGrow_ = true;
		}
		else
		{
			showButtons();
		}
		
        bShowCongratulation_ = true;

        pTexFishInfoBG_.load();
        texCongratulationBG_.load();
    }

    /// <summary>
    /// Releases the preview only if showCongratulation created it, leaving the panel's own preview
    /// in place.
    /// </summary>
    public void hideCongratulation()
    {
		if(bTouchGrow_)
		{
	        releaseFishView();
			bTouchGrow_ = false;
		}
		
        bShowCongratulation_ = false;
        pTexFishInfoBG_.release();
        texCongratulationBG_.release();
		AquaringManager.UnloadUnusedResources();
    }
#endregion
	
	/// <summary>
	/// Calms every fish in the player's current tank and saves each one.
	/// </summary>
	public void removeAngryState()
	{
		string sTankID = TankManager.shared.getMyCurrTankInfo().sID_;
		
		foreach(FishInfo pF in FishManager.shared.pFishInfos_)
		{
			if(pF.sMainTank_ == sTankID)
			{
				pF.setNotAngry();
				updateFish(pF);
			}
		}
	}
	
	/// <summary>
	/// Smallest pending aroma time per tank, applied and cleared by checkAromaTime on the next
	/// Update.
	/// </summary>
	Dictionary<string, float> pAromaTime_ = new Dictionary<string, float>();
	
	/// <summary>
	/// Keeps the lower time when a tank is reported more than once in the same frame.
	/// </summary>
	public void setAromaElapsedTime(string sTank, float fTime)
	{
		if(pAromaTime_.ContainsKey(sTank))
		{
			if(pAromaTime_[sTank] > fTime)
			{
				pAromaTime_.Remove(sTank);
				pAromaTime_.Add(sTank, fTime);
			}
		}
		else
		{
			pAromaTime_.Add(sTank, fTime);
		}
	}
	
	/// <summary>
	/// Applies each pending tank time once, then clears the table.
	/// </summary>
	private void checkAromaTime()
	{
		if(pAromaTime_.Count == 0) return;

		foreach(KeyValuePair<string, float> pKV in pAromaTime_)
		{
			checkAromaTimeOf(pKV.Key, pKV.Value);
		}
		
		pAromaTime_.Clear();
	}
	
	/// <summary>
	/// If an aroma deco still exists in the tank, nothing changes. Otherwise each unfed fish in
	/// that tank has its hunger time capped at fTime.
	/// </summary>
	private void checkAromaTimeOf(string sTank, float fTime)
	{
		if(DecoManager.shared.doesExistAroma(sTank))
		{
			print("exist aroma : " + TankManager.shared.getTankName(sTank));
			return;
		}
		
		foreach(FishInfo pFI in pFishInfos_)
		{
			if(pFI.bFed_ == true)
				continue;
			
			if(pFI.sMainTank_ == sTank && pFI.fHungryTime_ > fTime)
			{
				pFI.fHungryTime_ = fTime;
			}
		}
	}
	
	/// <summary>
	/// Raises the matching fish's happiness by one, capped at 100, and saves it.
	/// </summary>
	public void updateFishHappiness(string sID, float fAmount)
	{
		foreach(FishInfo pF in pFishInfos_)
		{
			if(pF.sID_ == sID)
			{
				pF.fCurrHappiness_ = Mathf.Min(pF.fCurrHappiness_ + 1, 100);
				updateFish(pF);
			}
		}
	}
	
	public void setNotAngry(string sID)
	{
		foreach(FishInfo pF in pFishInfos_)
		{
			if(pF.sID_ == sID)
			{
				pF.setNotAngry();
				updateFish(pF);
			}
		}
	}
	
	/// <summary>
	/// True for a null record, a record without catalogue data, or one with an empty ID.
	/// </summary>
	public static bool IsFishInfoNull(FishInfo pFI)
	{
		return pFI == null || pFI.pData_ == null || string.IsNullOrEmpty(pFI.sID_);
	}
}
