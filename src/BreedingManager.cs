/*
 * Runs the breeding screens as a single MonoBehaviour that draws with immediate-mode GUI. The
 * screens are a breeding-tank list and a mate-selection screen, plus a set of popups that each
 * open while its boolean flag is true. The mate screen collects candidate fish from a chosen main
 * tank into a wrap-around three-slot carousel, which a camera renders to a texture. The start
 * button prices the pair, and StartBreed puts both fish into the first empty breeding tank and
 * hands that tank to TankManager. MakeChilds later builds the child from the parents' texture
 * tokens, and the move popup places the child in a main tank or the inventory. loadGUIs must run
 * before the windows draw, and closeBreedingWindow undoes it with releaseGUIs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Selects which screen OnGUI draws. eNone draws no screen, and isOpen reports false only in that
/// phase.
/// </summary>
public enum BreedingWindowPhase
{
    eNone = 0,					/* 윈도우가 닫혀 있음 */
    eBreedingMainWindow,				/* 브리딩메인 화면 */
    eSelfMatingWindow,				/* 브리딩 개체 선정 화면 */
};

/// <summary>
/// State of the selected breeding tank, which picks the sub-panel BreedingMainWindow draws.
/// ChangeBreedUI sets eBuy itself when no tank is selected; the other values come from
/// TankManager.getBreedTankPhase.
/// </summary>
public enum BreedingTankPhase
{
    eEmpty = 0,				/* 비어있음 */
    eBreed,					/* 브리딩중 */
    eChild,					/* 부화됨 */
    eBuy,					/* 구입예정 */
};

public class BreedingManager : MonoBehaviour
{
    /// <summary>
    /// Singleton handle assigned in Awake; other managers and the popups reach this instance
    /// through it.
    /// </summary>
    public static BreedingManager shared = null;

    public BreedingWindowPhase iPhase_ = BreedingWindowPhase.eNone;
    public Camera BreedingCamera;
    public Camera BreedingCamera0;
    public Camera SelectedFishCamera;

    /// <summary>
    /// Candidate mates: breedable fish in the selected main tank, not counting the selected fish.
    /// GetBreedableFishInfos fills it, and iCurr_ walks it with wrap-around.
    /// </summary>
    public ArrayList pBreedableFishInfos_ = new ArrayList();
    /// <summary>
    /// Carousel slots in world space: [0] sits one gap above the centre, [1] is the centre (the
    /// current mate) and [2] sits one gap below. All three move together along y.
    /// </summary>
    public GameObject[] pBreedableFishes_ = new GameObject[3];
    public GameObject[] pParticles_;
    public BreedingTankPhase iUI_;
    public bool bShowBreedTank_;
    /// <summary>
    /// Second parent: the fish in the centre carousel slot, updated each time the carousel rotates.
    /// Start, cost and time checks treat null as "no mate".
    /// </summary>
    public FishInfo pMateFishInfo_ = null;
    /// <summary>
    /// The two parents shown in a breeding tank. [0] is the selected fish (or its friend-visit
    /// copy), [1] is the mate.
    /// </summary>
    public FishInfo[] pMatingFishInfos_ = new FishInfo[2];
    public GameObject[] pMatingFishObjects_ = new GameObject[2];
    /// <summary>
    /// First parent: the fish picked in the main tank before the mate screen opens.
    /// duplicateSelectedFish sets it and destroySelectedFish clears it.
    /// </summary>
    public FishInfo pSelectedFishInfo_ = null;
    public GameObject pDupSelectedFishObj_ = null;
    /// <summary>
    /// Child object the move button relocates. ChangeBreedUI takes it from
    /// FishManager.pChildFishes_[0] when the tank holds a hatched child, and a completed move
    /// destroys it and sets it to null.
    /// </summary>
    public GameObject pPickedChildFishObj_ = null;


    /// <summary>
    /// Breeding tanks as returned by TankManager. The field is replaced on show, StartBreed and
    /// each purchase, so indices into it follow the latest fetch.
    /// </summary>
    ArrayList pBreedTanks_ = new ArrayList();
    ArrayList pMainTanks_ = new ArrayList();
    public TankInfo pSelectedBreedTankInfo_;
    TankInfo pSelectedMainTankInfo_ = null;
    TankInfo pMoveToMainTankInfo_ = null;

    public Vector2 vScrollPos_ = new Vector2(0, 0);
    Vector2 vTotalScrolledPos_ = Vector2.zero;
    /// <summary>
    /// Breeding progress as a percentage. BreedingMainWindow widens the gauge clip group by 2.94
    /// layout units per percent.
    /// </summary>
    float fBreedGauge_ = 0.0f;
    public float fTempPos_;
    public RenderTexture rtexBreedable_;
    public RenderTexture rtexSelected_;
    public RenderTexture rtexBreeding_;

    public bool bIsAccelOn_;
    public int iTag_;
    public int iSelectedTexIdx_;
    public int iBreedTankBeginIdx_;
    public int iMainTankBeginIdx_;
    public GUIStyle pEmpty_;
    public TankInfo pCurrTank_;
    /// <summary>
    /// Index into pBreedableFishInfos_ of the centre carousel fish. It wraps in both directions and
    /// is reset to 0 by InitBreedableObjects and ChangeBreedUI.
    /// </summary>
    int iCurr_;
    /// <summary>
    /// Main tanks listed as destinations in the move popup, fetched when the popup opens.
    /// </summary>
    ArrayList pTanks_;
    /// <summary>
    /// Area of the carousel. It serves both as the touch region tested in UpdateBreedableSCRView
    /// and as the clip group in BreedableFishsSCRView; both show methods reassign it.
    /// </summary>
    Rect rMainRect_ = GUIManager.GetRectAResize(124, -169, 308, 218, Anchor.eMC);
    Rect rFishShadow_ = GUIManager.GetRectAResize(215, 145, 292, 184, Anchor.eUL);

    UIStyle texBGMain_;
    UIStyle texBGTitle_;
    UIStyle texGrid_;
    UIStyle texTankSizeLarge_, texTankSizeMedium_, texTankSizeSmall_;
    UIStyle texBGBreedingTank_;
    UIStyle texBGBreedingTankBox_;
    UIStyle texBGBreedingContents_;
    UIStyle texMatingBox_;
    UIStyle texMatingBG_;
    UIStyle texFullUpgrade_;
    UIStyle texBreedGaugeFull_;
    UIStyle texBreedGaugeBG_;
    UIStyle texLock_;
    UIStyle texCoin_;
    UIStyle texRing_;
    UIStyle texFriend_;
    UIStyle texBreed_;
    UIStyle texBabyFish_;
    UIStyle texBreeding_;
    UIStyle texHeart_;

    UIStyle pPopup_;
    UIStyle texPopupSmall_;

    UIStyle gsClose_;
    UIStyle gsArrowL_;
    UIStyle gsArrowR_;
    UIStyle gsBuy_;
    UIStyle gsPopClose_;
    UIStyle gsUpgrade_;
    UIStyle gsTankButton_;
    UIStyle gsEmptyTankButton_;
    UIStyle gsTankSelectedButton_;
    UIStyle gsMoveTankButton_;
    UIStyle pBtnStartBreed_;
    UIStyle gsReduceBreedTimeButton_;
    UIStyle gsCompleteBreedTimeButton_;
    UIStyle gsMainTankSmallButton_;
    UIStyle gsMainTankSmallSelectedButton_;

    UIStyle pBreedCompleteImg_;
    UIStyle pBreedTankUpgradeImg_;
    UIStyle pBreedTankBuyImg_;

    UIStyle gsfML16Blue_;
    UIStyle gsfML16White_;
    UIStyle gsfMR16_;
    UIStyle gsfMC16_;
    UIStyle gsfMC20_;
    UIStyle gsfML20_;
    UIStyle gsfMR20_;
    UIStyle gsfMC20Red_;
    UIStyle gsfMC20Green_;

    UIStyle texNotificationAlpha_;
    UIStyle texNotificationBG_;
    UIStyle gsbNotificationOpen_;
    UIStyle gsbNotificationClose_;
    public UIStyle pSelectedLabel_;
    public UIStyle pCurrTankLabel_;
    public UIStyle pMainTankButton_;

    public TankInfo pCurrTankInfo_;
    public UIStyle pTankSizeLarge_, pTankSizeMedium_, pTankSizeSmall_;
    public UIStyle pNanum16WhiteML_, pNanum20WhiteLC_;
    public UIStyle pInventory_;
    public UIStyle pMoveTankBtn_;
    /// <summary>
    /// True while the "tank is full" alert is shown. It also locks destination choices in the move
    /// popup.
    /// </summary>
    bool bSelectedTankIsFull_ = false;
    /// <summary>
    /// True when the move popup's inventory column is chosen instead of a main tank; the two
    /// choices clear each other.
    /// </summary>
    bool bMoveToInventory_ = false;

    public UIStyle pBreedHeart_;
    public UIStyle pBackground_;
    public UIStyle pBtnOK_;
    public UIStyle pBtnCancel_;
    public UIStyle pBtnBuy_;

    public UIStyle pFishbookBtn_;
    public UIStyle pFishbookBG_;

    public UIStyle pTankSelectedImage_;

    Texture texArrowUp_;
    Texture texArrowDown_;

    Rect rArrowUp_ = GUIManager.GetRectAResize(738, 125, 47, 40, Anchor.eUL);
    Rect rArrowDown_ = GUIManager.GetRectAResize(738, 358, 47, 40, Anchor.eUL);

    Texture texFishShadow_ = null;
    FishInfo pBabyFishInfo_ = null;
    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        shared = this;
    }

    /// <summary>
    /// Upgrade prices from player prefs, indexed by breeding-tank level minus one.
    /// </summary>
    ArrayList arrBreedTankUpgradePrice = new ArrayList();
    /// <summary>
    /// Purchase prices from player prefs, indexed by the number of breeding tanks already owned
    /// minus one.
    /// </summary>
    ArrayList arrBreedTankPrice = new ArrayList();
    /// <summary>
    /// Highest number of breeding tanks. Without price data it stays 3; getXmlData sets it to the
    /// price count plus one.
    /// </summary>
    int iMaxBreedTankCount_ = 3;

    public Vector2 vScale = new Vector2(0.8f, 0.8f);
    /// <summary>
    /// Popup flags: OnGUI opens one GUI.Window for each flag that is true, so more than one can
    /// show at once. IsPopuped checks most of them to block input underneath.
    /// </summary>
    bool bPopNeedMoreHeartForBreeding_ = false;
    bool bPopNeedBreedTank_ = false;
    bool bPopStartBreeding_ = false;
    bool bPopSpeedBreeding_ = false;
    bool bPopMoveToMainTank_ = false;
    bool bPopNeedMoreHeartForSpeedBreeding_ = false;
    bool bPopNeedMoreRingForSpeedBreeding_ = false;
    public bool bPopNotification_ = false;
    /// <summary>
    /// Set when a breeding-complete notice arrives while the daily bonus window is open; Update
    /// turns it into bPopNotification_ once that window closes.
    /// </summary>
    bool bPopNotificationWait_ = false;
    bool bPopBuyBreedTankByCoin_ = false;
    bool bPopBuyBreedTankByCash_ = false;
    bool bPopUpgradeBreedTank_ = false;
    bool bPopCompleteBreeding_ = false;
    bool bPopNeedMate_ = false;
    /// <summary>
    /// Seconds since BreedTankBreedUI last recomputed the speed-up prices; at 3 seconds they are
    /// recomputed and it restarts.
    /// </summary>
    float fBreedTime_ = 0.0f;

    public UITextButton pFriendCountTap_;
    public Vector2 vPivotPoint_;
    public bool bIseLoadGUIs_ = false;
    /// <summary>
    /// Prefix put before counts and prices: "x" when the language is English, empty otherwise, so 5
    /// reads "x5" or "5".
    /// </summary>
    string sX = string.Empty;


    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        if (GUIManager.iLan_ == Language.eEn)
        {
            sX = "x";
        }
        else
        {
            sX = string.Empty;
        }
        // Start looks up styles only; textures load later in loadGUIs, when a window opens.
        iPhase_ = BreedingWindowPhase.eNone;

        initGUIs();

        pMatingFishInfos_[0] = null;
        pMatingFishInfos_[1] = null;

        // Needs GUIManager.iLan_ and the price prefs to be ready by Start, since both are read
        // only here.
        getXmlData();
    }

    void getXmlData()
    {
        // Reads price XML kept in player prefs: every child of the root becomes a TankPrice from
        // its coin, friends and cash attributes. A missing or empty pref leaves the list empty. A
        // missing attribute or a non-integer value throws, through the null Attributes entry or
        // int.Parse.
        string pData = LoadingManager.GetPlayerPrefString("breedtankPriceData");

        if (pData != null && pData != string.Empty)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the parser from fetching any external entity or DTD named in
            // the pref text.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(pData);

            // Looks up the root element by name. If no root of that name exists, the indexer gives
            // null and the foreach throws.
            XmlNode xmlModeNodes = xmlDoc["BreedTankPrices"];

            foreach (XmlNode mode in xmlModeNodes)
            {
                TankPrice tPrice = new TankPrice();

                tPrice.iCoin_ = int.Parse(mode.Attributes["coin"].Value);
                tPrice.iFriend_ = int.Parse(mode.Attributes["friends"].Value);
                tPrice.iCash_ = int.Parse(mode.Attributes["cash"].Value);

                arrBreedTankPrice.Add(tPrice);
            }
            // Entry n-1 prices the purchase made while n tanks are owned, so two entries allow
            // buying the 2nd and 3rd tank and the cap becomes 3.
            iMaxBreedTankCount_ = arrBreedTankPrice.Count + 1;
        }

        // Upgrade prices use the same attribute layout under a different root and pref key. Only
        // the coin value is read later.
        pData = LoadingManager.GetPlayerPrefString("breedtankUpgradePriceData");

        if (pData != null && pData != string.Empty)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(pData);

            XmlNode xmlModeNodes = xmlDoc["BreedTankUpgradePrices"];

            foreach (XmlNode mode in xmlModeNodes)
            {
                TankPrice tPrice = new TankPrice();

                tPrice.iCoin_ = int.Parse(mode.Attributes["coin"].Value);
                tPrice.iFriend_ = int.Parse(mode.Attributes["friends"].Value);
                tPrice.iCash_ = int.Parse(mode.Attributes["cash"].Value);

                arrBreedTankUpgradePrice.Add(tPrice);
            }
        }
    }

    /// <summary>
    /// Fetches style handles by key from GUIManager without loading textures; loadGUIs and
    /// releaseGUIs call load and release on these same handles.
    /// </summary>
    public void initGUIs()
    {
        texBGMain_ = GUIManager.shared.getUIStyle("s_pop_bg");
        texBGTitle_ = GUIManager.shared.getUIStyle("breed_texBGTitle_");
        texGrid_ = GUIManager.shared.getUIStyle("breed_texGrid_");
        texTankSizeLarge_ = GUIManager.shared.getUIStyle("breed_texTankSizeLarge_");
        texTankSizeMedium_ = GUIManager.shared.getUIStyle("breed_texTankSizeMedium_");
        texTankSizeSmall_ = GUIManager.shared.getUIStyle("breed_texTankSizeSmall_");
        texBGBreedingTank_ = GUIManager.shared.getUIStyle("breed_texBGBreedingTank_");
        texBGBreedingTankBox_ = GUIManager.shared.getUIStyle("breed_texBGBreedingTankBox_");
        texBGBreedingContents_ = GUIManager.shared.getUIStyle("breed_texBGBreedingContents_");
        texMatingBox_ = GUIManager.shared.getUIStyle("breed_texMatingBox_");
        texMatingBG_ = GUIManager.shared.getUIStyle("breed_texMatingBG_");
        texFullUpgrade_ = GUIManager.shared.getUIStyle("breed_texFullUpgrade_");
        texBreedGaugeFull_ = GUIManager.shared.getUIStyle("breed_texBreedGaugeFull_");
        texBreedGaugeBG_ = GUIManager.shared.getUIStyle("breed_texBreedGaugeBG_");
        texLock_ = GUIManager.shared.getUIStyle("breed_texLock_");
        texCoin_ = GUIManager.shared.getUIStyle("s_coin");
        texRing_ = GUIManager.shared.getUIStyle("s_ring");
        texFriend_ = GUIManager.shared.getUIStyle("s_friend");
        texBreed_ = GUIManager.shared.getUIStyle("breed_texBreed_");
        texBabyFish_ = GUIManager.shared.getUIStyle("breed_texBabyFish_");
        texBreeding_ = GUIManager.shared.getUIStyle("breed_texBreeding_");
        texHeart_ = GUIManager.shared.getUIStyle("breed_texHeart_");

        pPopup_ = GUIManager.shared.getUIStyle("s_move_tank_bg");

        gsClose_ = GUIManager.shared.getUIStyle("s_btn_pop_close");
        gsArrowL_ = GUIManager.shared.getUIStyle("breed_gsArrowL_");
        gsArrowR_ = GUIManager.shared.getUIStyle("breed_gsArrowR_");
        gsBuy_ = GUIManager.shared.getUIStyle("breed_gsBuy_");
        gsPopClose_ = GUIManager.shared.getUIStyle("breed_gsPopClose_");
        gsUpgrade_ = GUIManager.shared.getUIStyle("s_btn_upgrade");
        gsTankButton_ = GUIManager.shared.getUIStyle("breed_gsTankButton_");
        gsEmptyTankButton_ = GUIManager.shared.getUIStyle("breed_gsEmptyTankButton_");
        gsTankSelectedButton_ = GUIManager.shared.getUIStyle("breed_gsTankSelectedButton_");
        gsMoveTankButton_ = GUIManager.shared.getUIStyle("breed_gsMoveTankButton_");
        gsReduceBreedTimeButton_ = GUIManager.shared.getUIStyle("breed_gsReduceBreedTimeButton_");
        gsCompleteBreedTimeButton_ = GUIManager.shared.getUIStyle("breed_gsCompleteBreedTimeButton_");
        pBreedCompleteImg_ = GUIManager.shared.getUIStyle("s_breed_complete_img");
        pBreedTankUpgradeImg_ = GUIManager.shared.getUIStyle("s_breed_tank_upgrade_img");
        pBreedTankBuyImg_ = GUIManager.shared.getUIStyle("s_breed_tank_buy_img");
        gsfML16Blue_ = GUIManager.shared.getUIStyle("breed_gsfML16Blue_");
        gsfML16White_ = GUIManager.shared.getUIStyle("breed_gsfML16White_");
        gsfMR16_ = GUIManager.shared.getUIStyle("breed_gsfMR16_");
        gsfMC16_ = GUIManager.shared.getUIStyle("breed_gsfMC16_");
        gsfMC20_ = GUIManager.shared.getUIStyle("breed_gsfMC20_");
        // Word wrap goes on the shared centred 20-point style because every popup message label
        // uses it.
        gsfMC20_.guiStyle.wordWrap = true;
        gsfML20_ = GUIManager.shared.getUIStyle("breed_gsfML20_");
        gsfMR20_ = GUIManager.shared.getUIStyle("breed_gsfMR20_");
        gsfMC20Red_ = GUIManager.shared.getUIStyle("breed_gsfMC20Red_");
        gsfMC20Green_ = GUIManager.shared.getUIStyle("breed_gsfMC20Green_");
        texNotificationAlpha_ = GUIManager.shared.getUIStyle("breed_texNotificationAlpha_");
        texNotificationBG_ = GUIManager.shared.getUIStyle("breed_texNotificationBG_");
        gsbNotificationOpen_ = GUIManager.shared.getUIStyle("breed_gsbNotificationOpen_");
        gsbNotificationClose_ = GUIManager.shared.getUIStyle("breed_gsbNotificationClose_");

        pSelectedLabel_ = GUIManager.shared.getUIStyle("s_selectedtank_label");
        pCurrTankLabel_ = GUIManager.shared.getUIStyle("s_currtank_label");
        pMainTankButton_ = GUIManager.shared.getUIStyle("s_tank_mini_image");
        pBtnStartBreed_ = GUIManager.shared.getUIStyle("s_btn_breed");
        pBreedHeart_ = GUIManager.shared.getUIStyle("s_breed_heart");
        texPopupSmall_ = GUIManager.shared.getUIStyle("s_pop_bg_sc2");
        pBackground_ = GUIManager.shared.getUIStyle("s_background");

        pBtnOK_ = GUIManager.shared.getUIStyle("s_btn_ok");
        pBtnCancel_ = GUIManager.shared.getUIStyle("s_btn_cancel");
        pBtnBuy_ = GUIManager.shared.getUIStyle("s_btn_buy");
        pTankSizeLarge_ = GUIManager.shared.getUIStyle("s_tanksize_large");
        pTankSizeMedium_ = GUIManager.shared.getUIStyle("s_tanksize_medium");
        pTankSizeSmall_ = GUIManager.shared.getUIStyle("s_tanksize_small");
        pNanum16WhiteML_ = GUIManager.shared.getUIStyle("s_nanum16WhiteML");
        pNanum20WhiteLC_ = GUIManager.shared.getUIStyle("s_nanum20WhiteLC");
        pInventory_ = GUIManager.shared.getUIStyle("s_tank_inventory");
        pMoveTankBtn_ = GUIManager.shared.getUIStyle("s_movetank");

        pFishbookBtn_ = GUIManager.shared.getUIStyle("s_btn_fishbook");
        pFishbookBG_ = GUIManager.shared.getUIStyle("s_bg_fishbook");

        pTankSelectedImage_ = GUIManager.shared.getUIStyle("s_tank_choice");
    }

    /// <summary>
    /// Loads every style texture and allocates three 512x512 temporary render textures with a
    /// 16-bit depth buffer, one per camera. The flag keeps repeated calls from allocating twice, so
    /// callers can call it freely.
    /// </summary>
    public void loadGUIs()
    {
        if (bIseLoadGUIs_ == true)
        {
            return;
        }
        Debug.Log("Load GUI Start");

        texBGMain_.load();
        texBGTitle_.load();
        texGrid_.load();
        texTankSizeLarge_.load();
        texTankSizeMedium_.load();
        texTankSizeSmall_.load();
        texBGBreedingTank_.load();
        texBGBreedingTankBox_.load();
        texBGBreedingContents_.load();
        texMatingBox_.load();
        texMatingBG_.load();
        texFullUpgrade_.load();
        texBreedGaugeFull_.load();
        texBreedGaugeBG_.load();
        texLock_.load();
        texCoin_.load();
        texRing_.load();
        texFriend_.load();
        texBreed_.load();
        texBabyFish_.load();
        texBreeding_.load();
        texHeart_.load();
        pPopup_.load();
        texPopupSmall_.load();
        gsClose_.load();
        gsArrowL_.load();
        gsArrowR_.load();
        gsBuy_.load();
        gsPopClose_.load();
        gsUpgrade_.load();
        gsTankButton_.load();
        gsEmptyTankButton_.load();
        gsTankSelectedButton_.load();
        gsMoveTankButton_.load();
        gsReduceBreedTimeButton_.load();
        gsCompleteBreedTimeButton_.load();
        pBreedCompleteImg_.load();
        pBreedTankUpgradeImg_.load();
        pBreedTankBuyImg_.load();
        gsfML16Blue_.load();
        gsfML16White_.load();
        gsfMR16_.load();
        gsfMC16_.load();
        gsfMC20_.load();
        gsfML20_.load();
        gsfMR20_.load();
        gsfMC20Red_.load();
        gsfMC20Green_.load();
        texNotificationAlpha_.load();
        texNotificationBG_.load();
        gsbNotificationOpen_.load();
        gsbNotificationClose_.load();
        pSelectedLabel_.load();
        pCurrTankLabel_.load();
        pMainTankButton_.load();
        pBtnStartBreed_.load();
        pBreedHeart_.load();
        pBackground_.load();
        pBtnOK_.load();
        pBtnCancel_.load();
        pBtnBuy_.load();
        pTankSizeLarge_.load();
        pTankSizeMedium_.load();
        pTankSizeSmall_.load();
        pNanum16WhiteML_.load();
        pNanum20WhiteLC_.load();
        pInventory_.load();
        pMoveTankBtn_.load();
        pFishbookBtn_.load();
        pFishbookBG_.load();

        rtexBreedable_ = RenderTexture.GetTemporary(512, 512, 16, RenderTextureFormat.Default);
        rtexBreedable_.anisoLevel = 0;
        rtexBreedable_.isPowerOfTwo = true;
        rtexSelected_ = RenderTexture.GetTemporary(512, 512, 16, RenderTextureFormat.Default);
        rtexSelected_.anisoLevel = 0;
        rtexSelected_.isPowerOfTwo = true;
        rtexBreeding_ = RenderTexture.GetTemporary(512, 512, 16, RenderTextureFormat.Default);
        rtexBreeding_.anisoLevel = 0;
        rtexBreeding_.isPowerOfTwo = true;

        // BreedingCamera draws the mating pair for the breeding panels, BreedingCamera0 draws the
        // carousel and SelectedFishCamera draws the first parent; the cameras are switched on only
        // while their textures exist.
        BreedingCamera.targetTexture = rtexBreeding_;
        BreedingCamera0.targetTexture = rtexBreedable_;
        SelectedFishCamera.targetTexture = rtexSelected_;
        BreedingCamera.gameObject.SetActive(true);
        BreedingCamera0.gameObject.SetActive(true);
        SelectedFishCamera.gameObject.SetActive(true);

        // The particle array must hold at least two objects; both are switched on with the cameras
        // and off again in releaseGUIs.
        pParticles_[0].SetActive(true);
        pParticles_[1].SetActive(true);

        texArrowUp_ = (Texture)DataManager.GetResource("GUI/common/arrow_up", typeof(Texture));
        texArrowDown_ = (Texture)DataManager.GetResource("GUI/common/arrow_down", typeof(Texture));

        Debug.Log("Load GUI Complete");

        bIseLoadGUIs_ = true;

        pTankSelectedImage_.load();
    }

    /// <summary>
    /// Releases unconditionally, even when loadGUIs never ran. Clearing the flag first lets the
    /// next loadGUIs reload everything.
    /// </summary>
    public void releaseGUIs()
    {
        if (bIseLoadGUIs_ == true)
        {
            bIseLoadGUIs_ = false;
        }

        texBGMain_.release();
        texBGTitle_.release();
        texGrid_.release();
        texTankSizeLarge_.release();
        texTankSizeMedium_.release();
        texTankSizeSmall_.release();
        texBGBreedingTank_.release();
        texBGBreedingTankBox_.release();
        texBGBreedingContents_.release();
        texMatingBox_.release();
        texMatingBG_.release();
        texFullUpgrade_.release();
        texBreedGaugeFull_.release();
        texBreedGaugeBG_.release();
        texLock_.release();
        texCoin_.release();
        texRing_.release();
        texFriend_.release();
        texBreed_.release();
        texBabyFish_.release();
        texBreeding_.release();
        texHeart_.release();
        pPopup_.release();
        texPopupSmall_.release();
        gsClose_.release();
        gsArrowL_.release();
        gsArrowR_.release();
        gsBuy_.release();
        gsPopClose_.release();
        gsUpgrade_.release();
        gsTankButton_.release();
        gsEmptyTankButton_.release();
        gsTankSelectedButton_.release();
        gsMoveTankButton_.release();
        gsReduceBreedTimeButton_.release();
        gsCompleteBreedTimeButton_.release();
        pBreedCompleteImg_.release();
        pBreedTankUpgradeImg_.release();
        pBreedTankBuyImg_.release();
        gsfML16Blue_.release();
        gsfML16White_.release();
        gsfMR16_.release();
        gsfMC16_.release();
        gsfMC20_.release();
        gsfML20_.release();
        gsfMR20_.release();
        gsfMC20Red_.release();
        gsfMC20Green_.release();
        texNotificationAlpha_.release();
        texNotificationBG_.release();
        gsbNotificationOpen_.release();
        gsbNotificationClose_.release();
        pSelectedLabel_.release();
        pCurrTankLabel_.release();
        pMainTankButton_.release();
        pBtnStartBreed_.release();
        pBreedHeart_.release();
        pBackground_.release();
        pBtnOK_.release();
        pBtnCancel_.release();
        pBtnBuy_.release();
        pTankSizeLarge_.release();
        pTankSizeMedium_.release();
        pTankSizeSmall_.release();
        pNanum16WhiteML_.release();
        pNanum20WhiteLC_.release();
        pInventory_.release();
        pMoveTankBtn_.release();
        pFishbookBtn_.release();
        pFishbookBG_.release();

        pTankSelectedImage_.release();

        // Each camera is detached from its render texture and disabled before
        // RenderTexture.ReleaseTemporary returns the texture to the pool, so no camera keeps
        // drawing into a texture that has been given back.
        BreedingCamera.targetTexture = null;
        BreedingCamera.gameObject.SetActive(false);
        BreedingCamera0.targetTexture = null;
        BreedingCamera0.gameObject.SetActive(false);
        SelectedFishCamera.targetTexture = null;
        SelectedFishCamera.gameObject.SetActive(false);

        pParticles_[0].SetActive(false);
        pParticles_[1].SetActive(false);

        RenderTexture.ReleaseTemporary(rtexSelected_);
        rtexSelected_ = null;
        RenderTexture.ReleaseTemporary(rtexBreeding_);
        rtexBreeding_ = null;
        RenderTexture.ReleaseTemporary(rtexBreedable_);
        rtexBreedable_ = null;

        // Dropping the arrow textures makes SelfMatingWindow skip the arrow buttons until the next
        // load.
        texArrowUp_ = null;
        texArrowDown_ = null;
    }

    bool bScrollInitialized_ = false;
    /// <summary>
    /// Per-frame logic kept out of OnGUI: carousel input, the delayed notification, and the move
    /// popup's scroll position.
    /// </summary>
    void Update()
    {
        // Carousel touch input is ignored while any popup counted by IsPopuped is open, so
        // dragging on a popup does not spin the fish behind it.
        if (iPhase_ == BreedingWindowPhase.eSelfMatingWindow && IsPopuped() == false)
        {
            UpdateBreedableSCRView();
        }

        // Promotes a deferred breeding-complete notice as soon as the daily bonus window is no
        // longer open.
        if (bPopNotificationWait_ == true && DailyBonusManager.shared != null && DailyBonusManager.shared.isOpened() == false)
        {
            bPopNotification_ = true;
            bPopNotificationWait_ = false;
        }

        if (bPopMoveToMainTank_ == true)
        {
            // Updates the move popup's scroll position and its ScrollAccel_ each frame while that
            // popup is open; MoveToMainTankPopup then reads vScrollPos_ when it draws.
            UIView.UpdateScroll(rBreedScrollViewRect_, ref vScrollPos_, ref ScrollAccel_, false);
        }
    }

    /// <summary>
    /// Initializes the scroll.
    /// </summary>
    void initScroll()
    {
        vScrollPos_ = Vector2.zero;
        ScrollAccel_ = Vector2.zero;
    }

    /// <summary>
    /// World-space spacing between carousel slots and the resting y of the centre slot.
    /// InitBreedableObjects places the slots at y 18, 8 and -2.
    /// </summary>
    int iObjGap_ = 10;
    int iScrollCenter_ = 8;
    Vector2 ScrollAccel_ = Vector2.zero;
    /// <summary>
    /// Fling velocity taken when a touch ends; only its y part is decayed and used.
    /// </summary>
    Vector2 vSwapSpeed_ = Vector2.zero;
    bool bScrollTouched_ = false;
    /// <summary>
    /// Drives the carousel from the first touch. A drag inside rMainRect_ moves the fish directly,
    /// releasing starts a fling that slows down, and at low speed the centre slot eases back to
    /// iScrollCenter_. It does nothing until showSelfMatingWindow sets bScrollInitialized_.
    /// </summary>
    void UpdateBreedableSCRView()
    {
        if (bScrollInitialized_ == false)
        {
            return;
        }

        // A new touch stops any fling and marks the carousel as held, which also dims the start
        // button in SelfMatingWindow.
        if (InteractionManager.GetTouchCount() > 0 && InteractionManager.GetTouchPhase(0) == TouchPhase.Began)
        {
            bScrollTouched_ = true;
            vTotalScrolledPos_ = Vector2.zero;
            vSwapSpeed_ = Vector2.zero;
        }
        else if (InteractionManager.GetTouchCount() > 0 && InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)
        {
            Vector2 vTouchPos = (Vector2)InteractionManager.GetTouchPosition(0);
            // Touch positions have their origin at the bottom left, while GUI rects have theirs at
            // the top left, so y is flipped before the Contains test.
            vTouchPos.y = (float)Screen.height - vTouchPos.y;

            if (rMainRect_.Contains(vTouchPos) == true)
            {
                Vector2 vDeltaPos = (Vector2)InteractionManager.GetTouchDeltaPosition(0);
                // Moves shorter than one pixel count as zero so a finger held still does not creep
                // the carousel.
                if (vDeltaPos.magnitude < 1.0f)
                {
                    vDeltaPos = Vector2.zero;
                }

                // Scales pixels to world units so a drag over the full screen height moves 32
                // units. On a 640-pixel-tall screen a 20-pixel drag moves 20 * 32 / 640 = 1 unit.
                vDeltaPos *= (float)(32.0f / Screen.height);
                UpdateFishPositions(vDeltaPos);

                vTotalScrolledPos_ += vDeltaPos;
            }
        }
        else if (InteractionManager.GetTouchCount() > 0 && InteractionManager.GetTouchPhase(0) == TouchPhase.Ended)
        {
            bScrollTouched_ = false;

            // Converts the release swipe speed into fling velocity at a quarter of its value.
            vSwapSpeed_ = InteractionManager.GetSwapSpeed() / 4.0f;
        }

        // Released: a fling faster than 100 loses 300 per second and moves the slots by speed * dt
        // * 0.1. At 400 and dt 0.02 that is 0.8 units this frame, and the fling stops after about
        // one second.
        if (bScrollTouched_ == false)
        {
            if (vSwapSpeed_.y > 100.0f)
            {
                vSwapSpeed_.y -= Time.deltaTime * 300.0f;
                Vector2 vDeltaPos = vSwapSpeed_ * Time.deltaTime * 0.1f;

                UpdateFishPositions(vDeltaPos);
            }
            else if (vSwapSpeed_.y < -100.0f)
            {
                vSwapSpeed_.y += Time.deltaTime * 300.0f;
                Vector2 vDeltaPos = vSwapSpeed_ * Time.deltaTime * 0.1f;

                UpdateFishPositions(vDeltaPos);
            }
            else
            {
                // Otherwise the centre slot eases toward iScrollCenter_ by ten times its offset
                // per second. At y 10 with dt 0.02 the step is (8 - 10) * 0.2 = -0.4.
                vTotalScrolledPos_ = Vector2.zero;
                Vector2 vDeltaPos = new Vector2(0.0f, iScrollCenter_ - pBreedableFishes_[1].transform.position.y) * Time.deltaTime * 10.0f;
                UpdateFishPositions(vDeltaPos);
            }
        }
    }

    /// <summary>
    /// Shifts all three slots by the y part of the delta only, then rotates the slots when the
    /// centre passes a threshold. All three slots must hold objects, because each transform is read
    /// without a null check.
    /// </summary>
    void UpdateFishPositions(Vector2 vDelta)
    {
        for (int i = 0; i < 3; i++)
        {
            Vector3 vPos = pBreedableFishes_[i].transform.position;
            pBreedableFishes_[i].transform.position = new Vector3(vPos.x, vPos.y + vDelta.y, vPos.z);
        }

        // The fish rotate slots once the middle one drifts more than half the gap from center (5
        // units with a gap of 10), and one rotation moves them a full gap back.
        if (pBreedableFishes_[1].transform.position.y < iScrollCenter_ - iObjGap_ * 0.5f)
        {
            print("down");
            UpdateScrollingFishes(true);
            SFXManager.shared.play(SFXKey.eSplash_01);
        }

        if (pBreedableFishes_[1].transform.position.y > iScrollCenter_ + iObjGap_ * 0.5f)
        {
            print("up");
            UpdateScrollingFishes(false);
            SFXManager.shared.play(SFXKey.eSplash_01);
        }
    }

    /// <summary>
    /// Rotates the three slots by one step and spawns the newly exposed fish. Down drops the bottom
    /// object, shifts the others down and fills the top with the fish before iCurr_; up mirrors
    /// this. With 4 fish and iCurr_ 0, down makes iCurr_ 3 and spawns fish 2 at the top.
    /// </summary>
    void UpdateScrollingFishes(bool bScrollDown)
    {
        // With no candidates there is nothing to spawn, so the slots keep their objects.
        if (pBreedableFishInfos_.Count == 0)
        {
            return;
        }

        if (bScrollDown == true)
        {
            if (pBreedableFishes_[2] != null)
            {
                Destroy(pBreedableFishes_[2]);
            }

            pBreedableFishes_[2] = pBreedableFishes_[1];
            pBreedableFishes_[1] = pBreedableFishes_[0];
            pBreedableFishes_[0] = null;

            // Wraps below zero to the last index; with a single candidate iCurr_ and the spawned
            // fish both stay at 0, so every slot shows the same fish.
            iCurr_--;
            if (iCurr_ < 0)
            {
                iCurr_ = pBreedableFishInfos_.Count - 1;
            }
            int _iFront = iCurr_ - 1;
            if (_iFront < 0)
            {
                _iFront = pBreedableFishInfos_.Count - 1;
            }

            // The new top object goes one gap above the new centre, which keeps the 10-unit
            // spacing the thresholds rely on.
            Vector3 vPos = pBreedableFishes_[1].transform.position;
            duplicateFishForBreeding(ref pBreedableFishes_[0], (FishInfo)pBreedableFishInfos_[_iFront],
                new Vector3(vPos.x, vPos.y + iObjGap_, vPos.z), -Vector3.right);
        }
        else
        {
            if (pBreedableFishes_[0] != null)
            {
                Destroy(pBreedableFishes_[0]);
            }

            pBreedableFishes_[0] = pBreedableFishes_[1];
            pBreedableFishes_[1] = pBreedableFishes_[2];
            pBreedableFishes_[2] = null;

            // Wraps past the end to 0; the spawned bottom fish is the one after the new centre,
            // also wrapping.
            iCurr_++;
            if (iCurr_ >= pBreedableFishInfos_.Count)
            {
                iCurr_ = 0;
            }
            int _iFront = iCurr_ + 1;
            if (_iFront >= pBreedableFishInfos_.Count)
            {
                _iFront = 0;
            }

            Vector3 vPos = pBreedableFishes_[1].transform.position;
            duplicateFishForBreeding(ref pBreedableFishes_[2], (FishInfo)pBreedableFishInfos_[_iFront],
                new Vector3(vPos.x, vPos.y - iObjGap_, vPos.z), -Vector3.right);
        }

        // Re-reads the mate after each rotation so the heart cost and breeding time shown follow
        // the fish now in the centre.
        pMateFishInfo_ = (FishInfo)pBreedableFishInfos_[iCurr_];
    }

    /// <summary>
    /// Raises the GU event.
    /// </summary>
    void OnGUI()
    {
        // While the fish list window is shown, nothing here draws, not even the popups or the
        // friend tab.
        if (FishListManager.shared.bIsShowWindow_)
        {
            return;
        }

        switch (iPhase_)
        {
            case BreedingWindowPhase.eBreedingMainWindow:
                BreedingMainWindow();
                break;
            case BreedingWindowPhase.eSelfMatingWindow:
                SelfMatingWindow();
                break;
        }

        // Popups draw after the main screen so their windows sit above it; each one's callback
        // clears its own flag when a button closes it.
        if (bPopNeedMate_ == true)
        {
            GUI.Window(WindowID.eNeedMateFish, pBackground_.rect,
                NeedMatePopup, string.Empty, pBackground_.guiStyle);
        }

        {
            if (bPopNeedMoreHeartForBreeding_ == true)
            {
                GUI.Window(WindowID.eNeeHeartForBreeding, pBackground_.rect,
                    NeedMoreHeartForBreedingPopup, string.Empty, pBackground_.guiStyle);
            }
            if (bPopNeedBreedTank_ == true)
            {
                GUI.Window(WindowID.eNeedBreedTank, pBackground_.rect,
                    NeedBreedTankPopup, string.Empty, pBackground_.guiStyle);
            }
            if (bPopStartBreeding_ == true)
            {
                GUI.Window(WindowID.eStartBreed, pBackground_.rect,
                    StartBreedingPopup, string.Empty, pBackground_.guiStyle);
            }
            if (bPopNeedMoreHeartForSpeedBreeding_ == true)
            {
                GUI.Window(WindowID.eNeedHeartSpeedBreed, pBackground_.rect,
                    NeedMoreHeartForSpeedBreedingPopup, string.Empty, pBackground_.guiStyle);
            }

            if (bPopNeedMoreRingForSpeedBreeding_ == true)
            {
                GUI.Window(WindowID.eNeedHeartSpeedBreed, pBackground_.rect,
                    NeedMoreRingForSpeedBreedingPopup, string.Empty, pBackground_.guiStyle);
            }
            if (bPopSpeedBreeding_ == true)
            {
                GUI.Window(WindowID.eSpeedBreed, pBackground_.rect,
                    SpeedBreedingPopup, string.Empty, pBackground_.guiStyle);
            }
            if (bPopMoveToMainTank_ == true)
            {
                GUI.Window(WindowID.eMoveToOtherTank, pBackground_.rect,
                    MoveToMainTankPopup, string.Empty, pBackground_.guiStyle);
            }
            if (bSelectedTankIsFull_ == true)
            {
                GUI.Window(WindowID.eFullAlert, pBackground_.rect,
                    showFullAlert, string.Empty, pBackground_.guiStyle);
            }

            if (bPopNotification_ == true)
            {
                GUI.Window(WindowID.eBreedCompleteNotice, pBackground_.rect, NotificationPopup, string.Empty, pBackground_.guiStyle);
            }
            if (bPopBuyBreedTankByCoin_ == true)
            {
                GUI.Window(WindowID.eSpeedBreed, pBackground_.rect,
                    BuyBreedTankByCoinPopup, string.Empty, pBackground_.guiStyle);
            }
            if (bPopBuyBreedTankByCash_ == true)
            {
                GUI.Window(WindowID.eSpeedBreed, pBackground_.rect,
                    BuyBreedTankByCashPopup, string.Empty, pBackground_.guiStyle);
            }
            if (bPopUpgradeBreedTank_ == true)
            {
                GUI.Window(WindowID.eCompleteBreed, pBackground_.rect,
                    UpgradeBreedTankPopup, string.Empty, pBackground_.guiStyle);
            }
            if (bPopCompleteBreeding_ == true)
            {
                GUI.Window(WindowID.eCompleteBreed, pBackground_.rect,
                    CompleteBreedingPopup, string.Empty, pBackground_.guiStyle);
            }
        }

        // The friend-count tab draws every frame in any phase; showBreedingMainWindow and the
        // close methods switch its visibility.
        pFriendCountTap_.Draw();
    }

    /// <summary>
    /// Breedings the main window.
    /// </summary>
    void BreedingMainWindow()
    {
        // Draws the breeding-tank list: up to five tank buttons from iBreedTankBeginIdx_, an
        // optional locked buy slot, the progress gauge and the sub-panel chosen by iUI_.
        GUI.Box(texBGMain_.rect, string.Empty, texBGMain_.guiStyle);
        GUI.Box(texBGTitle_.rect, string.Empty, texBGTitle_.guiStyle);
        GUI.Box(texGrid_.rect, string.Empty, texGrid_.guiStyle);
        GUI.Box(texBGBreedingContents_.rect, string.Empty, texBGBreedingContents_.guiStyle);

        if (GUI.Button(gsClose_.rect, string.Empty, gsClose_.guiStyle))
        {
            // Closing is refused while a popup is open or when QuestManager blocks that control.
            if (IsPopuped() == false && QuestManager.shared.actableGUI("breedtank_close"))
            {
                closeBreedingWindow();
            }
        }

        GUI.Box(texBGBreedingTank_.rect, string.Empty, texBGBreedingTank_.guiStyle);
        GUI.Box(texBGBreedingTankBox_.rect, string.Empty, texBGBreedingTankBox_.guiStyle);

        // The full gauge image is clipped by a group whose width follows progress: 50% gives 147
        // units and 100% gives 294.
        float fCurrentBreedingGauge = fBreedGauge_ * 2.94f;
        GUI.Box(texBreedGaugeBG_.rect, string.Empty, texBreedGaugeBG_.guiStyle);
        GUI.BeginGroup(GUIManager.GetRectAResize(-440, -188, fCurrentBreedingGauge, 18, Anchor.eMC));
        GUI.Box(texBreedGaugeFull_.rect, string.Empty, texBreedGaugeFull_.guiStyle);
        GUI.EndGroup();

        switch (iUI_)
        {
            case BreedingTankPhase.eEmpty:
                BreedTankEmptyUI();
                break;
            case BreedingTankPhase.eBreed:
                BreedTankBreedUI();
                break;
            case BreedingTankPhase.eChild:
                BreedTankChildUI();
                break;
            case BreedingTankPhase.eBuy:
                BreedTankBuyUI();
                break;
        }

        // Paging left stops at 0.
        if (GUI.Button(gsArrowL_.rect, string.Empty, gsArrowL_.guiStyle))
        {
            if (IsPopuped() == false)
            {
                iBreedTankBeginIdx_--;
                if (iBreedTankBeginIdx_ < 0)
                {
                    iBreedTankBeginIdx_ = 0;
                }
            }
        }
        if (GUI.Button(gsArrowR_.rect, string.Empty, gsArrowR_.guiStyle))
        {
            if (IsPopuped() == false)
            {
                iBreedTankBeginIdx_++;

                // Paging right leaves room for the locked buy slot until every tank is owned: with
                // 5 of 6 tanks the start index stops at 1 (tanks 1-4 plus the buy slot); once all
                // 6 are owned it stops at 6 - 5 = 1 as well.
                int _iOffset = 4;
                if (pBreedTanks_.Count == iMaxBreedTankCount_)
                {
                    _iOffset = 5;
                }

                if (iBreedTankBeginIdx_ > pBreedTanks_.Count - _iOffset)
                {
                    iBreedTankBeginIdx_ = pBreedTanks_.Count - _iOffset;
                    if (iBreedTankBeginIdx_ < 0)
                    {
                        iBreedTankBeginIdx_ = 0;
                    }
                }
            }
        }

        // Shows at most five tank buttons from the current start index.
        int iShowTankCount = pBreedTanks_.Count - iBreedTankBeginIdx_;
        if (iShowTankCount > 5)
        {
            iShowTankCount = 5;
        }

        int i;
        int iOffsetX = 122;
        for (i = 0; i < iShowTankCount; i++)
        {
            int iIndex = i + iBreedTankBeginIdx_;
            TankInfo pTankInfo = (TankInfo)pBreedTanks_[iIndex];
            // Phase comes from TankManager for each button, independent of iUI_, so every tank
            // shows its own breeding or hatched sprite.
            BreedingTankPhase iState = TankManager.shared.getBreedTankPhase(pTankInfo.sID_);

            UIStyle gsCurrBackGroundButton = null;
            if (iState == BreedingTankPhase.eEmpty)
            {
                gsCurrBackGroundButton = (pTankInfo == pSelectedBreedTankInfo_) ? gsTankSelectedButton_ : gsEmptyTankButton_;
            }
            else
            {
                gsCurrBackGroundButton = (pTankInfo == pSelectedBreedTankInfo_) ? gsTankSelectedButton_ : gsTankButton_;
            }

            if (GUI.Button(GUIManager.GetRectAResize(iOffsetX - 480, 108, 103, 97, Anchor.eMC),
                string.Empty, gsCurrBackGroundButton.guiStyle))
            {
                if (IsPopuped() == false && QuestManager.shared.actableGUI("breedtank_touch"))
                {
                    // Only a change of selection calls ChangeBreedUI, because that call clears
                    // child fishes and rebuilds the mating objects.
                    if (pTankInfo != pSelectedBreedTankInfo_)
                    {
                        pSelectedBreedTankInfo_ = pTankInfo;
                        ChangeBreedUI();
                    }
                }
            }

            if (iState == BreedingTankPhase.eBreed)
            {
                if (texBreeding_.pTexture_ != null)
                {
                    UISprite.Draw(GUIManager.GetRectAResize(-464 + iOffsetX, 137, 64, 64, Anchor.eMC), 8, 10, 2, 5, texBreeding_.pTexture_.texture);
                }
            }
            else if (iState == BreedingTankPhase.eChild)
            {
                if (texBabyFish_.pTexture_ != null)
                {
                    UISprite.Draw(GUIManager.GetRectAResize(iOffsetX - 480, 147, 96, 48, Anchor.eMC), 10, 23, 5, 5, texBabyFish_.pTexture_.texture);
                }
            }
            GUI.Label(GUIManager.GetRectAResize(iOffsetX - 480, 120, 103, 97, Anchor.eMC),
                pTankInfo.sName_, gsfMC20_.guiStyle);

            iOffsetX += 150;
        }


        // After the loop i is the number of buttons drawn; if fewer than five and more tanks can
        // be bought, a locked slot follows them.
        if (i < 5)
        {
            if (pBreedTanks_.Count < iMaxBreedTankCount_)
            {
                UIStyle gsCurrBackGroundButton = (pSelectedBreedTankInfo_ == null) ? gsTankSelectedButton_ : gsEmptyTankButton_;
                if (GUI.Button(GUIManager.GetRectAResize(iOffsetX - 480, 108, 103, 97, Anchor.eMC),
                    string.Empty, gsCurrBackGroundButton.guiStyle))
                {
                    if (IsPopuped() == false && QuestManager.shared.actableGUI("breedtank_empbty"))
                    {
                        // Choosing the locked slot sets the selection to null, which ChangeBreedUI
                        // turns into the buy panel.
                        if (pSelectedBreedTankInfo_ != null)
                        {
                            pSelectedBreedTankInfo_ = null;
                            ChangeBreedUI();
                        }
                    }
                }
                GUI.Box(GUIManager.GetRectAResize(iOffsetX - 480 + 22, 131, 59, 70, Anchor.eMC),
                    string.Empty, texLock_.guiStyle);
            }
        }

        GUI.Box(pFishbookBG_.rect, string.Empty, pFishbookBG_.guiStyle);
        if (GUI.Button(pFishbookBtn_.rect, string.Empty, pFishbookBtn_.guiStyle))
        {
            // The fish book opens only once the tutorial is complete.
            if (QuestManager.shared.bTutorialComplete_)
                FishListManager.shared.showWindow();
        }
    }

    /// <summary>
    /// Selfs the mating window.
    /// </summary>
    void SelfMatingWindow()
    {
        // Draws the mate screen: main-tank tabs, the carousel texture, the selected fish's
        // texture, name labels, the start button with its heart cost and the breeding time for the
        // current pair.
        GUI.Box(texBGMain_.rect, string.Empty, texBGMain_.guiStyle);
        GUI.Box(texBGTitle_.rect, string.Empty, texBGTitle_.guiStyle);
        GUI.Box(texGrid_.rect, string.Empty, texGrid_.guiStyle);

        if (GUI.Button(gsClose_.rect, string.Empty, gsClose_.guiStyle))
        {
            if (IsPopuped() == false && QuestManager.shared.actableGUI("breedtank_close"))
            {
                closeBreedingWindow();
            }
        }

        // The start button is dimmed while a finger holds the carousel; the dimming does not block
        // clicks.
        if (!bScrollTouched_)
        {
            GUI.color = Color.white;
        }
        else
        {
            GUI.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        }

        // Recomputed every frame because the mate changes as the carousel turns; the start check
        // and the confirm popup both read this field.
        iHeartForStartBreeding_ = getHeartsForBeginBreeding();
        if (GUI.Button(pBtnStartBreed_.rect, string.Empty, pBtnStartBreed_.guiStyle))
        {
            if (IsPopuped() == false && QuestManager.shared.actableGUI("breedtank_startbreed"))
            {
                if (pMateFishInfo_ == null)
                {
                    bPopNeedMate_ = true;
                    print("haha");
                }
                else
                {
                    // Exactly one popup opens: too few hearts opens the heart popup; enough hearts
                    // but no empty breeding tank opens the tank popup; otherwise the confirm popup
                    // opens.
                    bool bHeartFine = (PlayerManager.shared.iHeart_ >= iHeartForStartBreeding_);
                    bool bIsHaveBreedTank = HaveBreedingTank();
                    bool bIsBreedable = (bHeartFine == true && bIsHaveBreedTank == true);

                    if (bHeartFine == false)
                    {
                        bPopNeedMoreHeartForBreeding_ = true;
                    }
                    if (bHeartFine == true && bIsHaveBreedTank == false)
                    {
                        bPopNeedBreedTank_ = true;
                    }

                    if (bIsBreedable == true)
                    {
                        bPopStartBreeding_ = true;
                    }
                }
            }
        }
        GUI.color = Color.white;
        // Colour is reset before the cost label. Without a pair the label shows the 9999999 value
        // from getHeartsForBeginBreeding.
        GUI.Box(pBreedHeart_.rect, iHeartForStartBreeding_.ToString(), pBreedHeart_.guiStyle);

        if (GUI.Button(gsArrowL_.rect, string.Empty, gsArrowL_.guiStyle))
        {
            if (IsPopuped() == false)
            {
                iMainTankBeginIdx_--;
                if (iMainTankBeginIdx_ < 0)
                {
                    iMainTankBeginIdx_ = 0;
                }
            }
        }
        if (GUI.Button(gsArrowR_.rect, string.Empty, gsArrowR_.guiStyle))
        {
            if (IsPopuped() == false)
            {
                iMainTankBeginIdx_++;
                // Same paging clamp as the tank list, with five visible tabs and no buy slot.
                if (iMainTankBeginIdx_ > pMainTanks_.Count - 5)
                {
                    iMainTankBeginIdx_ = pMainTanks_.Count - 5;
                    if (iMainTankBeginIdx_ < 0)
                    {
                        iMainTankBeginIdx_ = 0;
                    }
                }
            }
        }

        int iShowTankCount = pMainTanks_.Count - iMainTankBeginIdx_;
        if (iShowTankCount > 5)
        {
            iShowTankCount = 5;
        }

        int i;
        int iOffsetX = 122;
        for (i = 0; i < iShowTankCount; i++)
        {
            int iIndex = i + iMainTankBeginIdx_;
            TankInfo pTankInfo = (TankInfo)pMainTanks_[iIndex];

            if (GUI.Button(GUIManager.GetRectAResize(iOffsetX - 480, 108, 122, 89, Anchor.eMC),
                string.Empty, pMainTankButton_.guiStyle))
            {
                // Picking another main tank reloads the candidates and rebuilds the carousel from
                // index 0.
                if (IsPopuped() == false && pSelectedMainTankInfo_ != pTankInfo)
                {
                    pSelectedMainTankInfo_ = pTankInfo;
                    GetBreedableFishInfos();
                    InitBreedableObjects();
                }
            }

            // The "selected" label takes priority over the "current tank" label when one tank is
            // both.
            if (pSelectedMainTankInfo_ == pTankInfo)
            {
                GUI.Box(GUIManager.GetRectAResize(iOffsetX - 480, 75, 80, 33, Anchor.eMC),
                    string.Empty, pSelectedLabel_.guiStyle);
            }
            else if (pCurrTankInfo_ == pTankInfo)
            {
                GUI.Box(GUIManager.GetRectAResize(iOffsetX - 480, 75, 80, 33, Anchor.eMC),
                    string.Empty, pCurrTankLabel_.guiStyle);
            }

            // Breedable count drawn with two digits: 7 becomes "x07" in English and "07"
            // otherwise.
            int iBreedableFishCount = FishManager.shared.getBreedableFishExceptSelectedCountOf(pTankInfo.sID_);
            GUI.Label(GUIManager.GetRectAResize(iOffsetX - 480 + 65, 120 + 50, 80, 20, Anchor.eMC),
                sX + iBreedableFishCount.ToString("00"), gsfMC20_.guiStyle);

            GUI.Label(GUIManager.GetRectAResize(iOffsetX - 480 + 60, 120, 100, 20, Anchor.eMC),
                pTankInfo.sName_.ToString(), gsfMC20_.guiStyle);

            iOffsetX += 150;
        }
        BreedableFishsSCRView();

        GUI.Box(GUIManager.GetRectAResize(-541 + 100, -306 + 147, 308, 218, Anchor.eMC), string.Empty, texMatingBG_.guiStyle);
        GUI.DrawTexture(GUIManager.GetRectAResize(-543, -306, 512, 512, Anchor.eMC), rtexSelected_);

        GUI.Box(GUIManager.GetRectAResize(-444, -162, 314, 224, Anchor.eMC),
            string.Empty, texMatingBox_.guiStyle);
        GUI.Box(GUIManager.GetRectAResize(121, -162, 314, 224, Anchor.eMC),
            string.Empty, texMatingBox_.guiStyle);

        if (texArrowUp_ != null)
        {
            UISprite.Draw(rArrowUp_, 10, 5, 1, 5, texArrowUp_);
            if (GUI.Button(rArrowUp_, string.Empty, pEmpty_))
            {
                // A full-gap push moves the centre past the half-gap threshold, so the carousel
                // rotates at once. From rest at y 8 the centre reaches 18 > 13, and the former
                // bottom object lands on y 8.
                UpdateFishPositions(new Vector2(0, iObjGap_));
            }
        }
        if (texArrowDown_ != null)
        {
            UISprite.Draw(rArrowDown_, 10, 5, 1, 5, texArrowDown_);
            if (GUI.Button(rArrowDown_, string.Empty, pEmpty_))
            {
                UpdateFishPositions(new Vector2(0, -iObjGap_));
            }
        }

        if (pSelectedFishInfo_ != null)
        {
            GUI.Label(GUIManager.GetRectAResize(-441, -190, 315, 22, Anchor.eMC),
                pSelectedFishInfo_.sName_ + "(" + pSelectedFishInfo_.pData_.sName_ + ")", gsfML20_.guiStyle);
        }

        if (pMateFishInfo_ != null)
        {
            GUI.Label(GUIManager.GetRectAResize(124, -190, 315, 22, Anchor.eMC),
                pMateFishInfo_.sName_ + "(" + pMateFishInfo_.pData_.sName_ + ") ", gsfML20_.guiStyle);
        }

        GUI.Label(GUIManager.GetRectAResize(-130, 1, 251, 30, Anchor.eMC),
            GUIManager.GetText("breeding_time"), gsfMC20_.guiStyle);

        // The time is calculated from the current pair on every draw, so it changes as the
        // carousel turns.
        GUI.Label(GUIManager.GetRectAResize(-130, 31, 251, 30, Anchor.eMC),
            TimeManager.shared.getTimeDDHHMM(getBreedingTime()), gsfMC20_.guiStyle);

        GUI.Box(pFishbookBG_.rect, string.Empty, pFishbookBG_.guiStyle);
        if (GUI.Button(pFishbookBtn_.rect, string.Empty, pFishbookBtn_.guiStyle))
        {
            if (QuestManager.shared.bTutorialComplete_)
                FishListManager.shared.showWindow();
        }
    }

    /// <summary>
    /// Breedables the fishs SC rview.
    /// </summary>
    void BreedableFishsSCRView()
    {
        // Draws nothing until showSelfMatingWindow has built the carousel objects.
        if (bScrollInitialized_ == false)
        {
            return;
        }

        GUI.Box(rMainRect_, string.Empty, texMatingBG_.guiStyle);
        GUI.BeginGroup(rMainRect_);
        // The 512x512 carousel texture is offset inside the 308x218 group so the group clips it to
        // the centre of the camera view.
        GUI.DrawTexture(GUIManager.GetRectAResize(-102, -147, 512, 512, Anchor.eUL), rtexBreedable_);
        GUI.EndGroup();
    }

    /// <summary>
    /// Viewport of the move popup's scroll view, also used by Update when it updates that popup's
    /// scroll.
    /// </summary>
    Rect rBreedScrollViewRect_ = GUIManager.GetRectAResize(-414, -181, 815, 300, Anchor.eMC);

    /// <summary>
    /// Panel for an empty breeding tank: its size art and name, plus an upgrade offer priced by
    /// level unless the tank is Large.
    /// </summary>
    void BreedTankEmptyUI()
    {
        TankInfo pTank = pSelectedBreedTankInfo_;
        if (pSelectedBreedTankInfo_ == null)
        {
            return;
        }

        if (pTank.sSize_ == "Large")
        {
            GUI.Box(texTankSizeLarge_.rect, string.Empty, texTankSizeLarge_.guiStyle);
        }
        else if (pTank.sSize_ == "Medium")
        {
            GUI.Box(texTankSizeMedium_.rect, string.Empty, texTankSizeMedium_.guiStyle);
        }
        else if (pTank.sSize_ == "Small")
        {
            GUI.Box(texTankSizeSmall_.rect, string.Empty, texTankSizeSmall_.guiStyle);
        }

        GUI.Label(GUIManager.GetRectAResize(136, -165, 300, 22, Anchor.eMC),
            pTank.sName_, gsfMR20_.guiStyle);

        if (pTank.sSize_ != "Large")
        {
            GUI.Label(pBreedTankUpgradeImg_.rect, string.Empty, pBreedTankUpgradeImg_.guiStyle);

            // Level 1 reads the first upgrade price. A level with no matching entry makes the
            // ArrayList index throw.
            TankPrice tankPrice = (TankPrice)arrBreedTankUpgradePrice[pTank.iLevel_ - 1];

            int iPrice = tankPrice.iCoin_;

            GUI.Box(GUIManager.GetRectAResize(191, -84, 44, 42, Anchor.eMC),
                string.Empty, texCoin_.guiStyle);
            GUI.Label(GUIManager.GetRectAResize(191 + 59, -84, 242, 42, Anchor.eMC),
                iPrice.ToString(), gsfML20_.guiStyle);

            bool bEnableTouch = false;
            // With too few coins the button is greyed and its click ignored; it is still drawn so
            // the layout stays fixed.
            if (PlayerManager.shared.iCoin_ < iPrice)
            {
                GUI.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
            else
            {
                GUI.color = Color.white;
                bEnableTouch = true;
            }

            if (GUI.Button(GUIManager.GetRectAResize(152, -35, 181, 94, Anchor.eMC),
                string.Empty, gsUpgrade_.guiStyle))
            {
                if (IsPopuped() == false && bEnableTouch == true)
                {
                    bPopUpgradeBreedTank_ = true;
                }
            }
            // Resets the tint so later controls in this frame are not greyed.
            GUI.color = Color.white;
        }
        else
        {
            GUI.Box(texFullUpgrade_.rect, string.Empty, texFullUpgrade_.guiStyle);
        }
    }

    /// <summary>
    /// Prices shared between the breeding panel and its popups: the popups charge whatever the
    /// panel last computed, not a fresh value.
    /// </summary>
    int iHeartForStartBreeding_;
    int iPriceOfCompleteBreeding_;
    int iPriceOfReduceBreeding_;
    int iPriceOfReduceBreedingHeart_;
    void BreedTankBreedUI()
    {
        if (pSelectedBreedTankInfo_ == null)
        {
            return;
        }

        // Speed-up prices are refreshed at most every 3 seconds by integer division of remaining
        // seconds by 100; 2550 seconds left gives 25. The heart price reads the tank's separate
        // heart-time field.
        fBreedTime_ += Time.deltaTime;
        if (fBreedTime_ > 3.0f)
        {
            // This coin-style price is also set in ChangeBreedUI; CompleteBreedingPopup passes it
            // to its log call.
            iPriceOfReduceBreeding_ = (int)(pSelectedBreedTankInfo_.fRemainBreedingTime_) / 100;
            iPriceOfReduceBreedingHeart_ = (int)(pSelectedBreedTankInfo_.fRemainBreedingTimeHeart_) / 100;

            fBreedTime_ = 0.0f;
        }

        TankInfo pTank = pSelectedBreedTankInfo_;

        fBreedGauge_ = pTank.fBreedingPercentage_;

        float fRemainBreedingTime = (pSelectedBreedTankInfo_ == null) ? 0.0f : pSelectedBreedTankInfo_.fRemainBreedingTime_;
        string sBreedingTime = GUIManager.GetText("remained", TimeManager.shared.getTimeDDHHMM(fRemainBreedingTime));

        GUI.Label(GUIManager.GetRectAResize(-444, -189, 487, 20, Anchor.eMC), sBreedingTime, gsfMR16_.guiStyle);
        // The "00" format rounds the percentage to a whole number, so 42.7 shows "43%".
        GUI.Label(GUIManager.GetRectAResize(-441, -190, 296, 22, Anchor.eMC), fBreedGauge_.ToString("00") + "%", gsfMC20_.guiStyle);



        // Cash price to finish now is the remaining hours raised to 0.75 and rounded up: 16 hours
        // gives 8, 10 hours gives 5.62 and so 6, 0 hours gives 0. It is recomputed every frame.
        float fReduceTimeForCash = Mathf.Pow(fRemainBreedingTime / 3600.0f, 0.75f);
        iPriceOfCompleteBreeding_ = Mathf.CeilToInt(fReduceTimeForCash);



        if (pTank.sSize_ == "Large")
        {
            GUI.Box(texTankSizeLarge_.rect, string.Empty, texTankSizeLarge_.guiStyle);
        }
        else if (pTank.sSize_ == "Medium")
        {
            GUI.Box(texTankSizeMedium_.rect, string.Empty, texTankSizeMedium_.guiStyle);
        }
        else if (pTank.sSize_ == "Small")
        {
            GUI.Box(texTankSizeSmall_.rect, string.Empty, texTankSizeSmall_.guiStyle);
        }

        GUI.Label(GUIManager.GetRectAResize(136, -165, 300, 22, Anchor.eMC),
            pTank.sName_, gsfMR20_.guiStyle);

        GUI.DrawTexture(GUIManager.GetRectAResize(-441, -316, 481, 481, Anchor.eMC), rtexBreeding_);

        // Labels read both parents' data directly, so both entries of pMatingFishInfos_ must be
        // set while the panel is in the breeding phase.
        GUI.Label(GUIManager.GetRectAResize(-30, -108, 346, 22, Anchor.eMC),
            pMatingFishInfos_[0].pData_.sName_, gsfMC20_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-30, 4, 346, 22, Anchor.eMC),
            pMatingFishInfos_[1].pData_.sName_, gsfMC20_.guiStyle);

        GUI.Box(texBreed_.rect, string.Empty, texBreed_.guiStyle);


        // Reduce-time button: with too few hearts the shortfall popup opens, otherwise the confirm
        // popup opens; both use the price last refreshed above.
        if (GUI.Button(gsReduceBreedTimeButton_.rect, string.Empty, gsReduceBreedTimeButton_.guiStyle))
        {
            if (IsPopuped() == false && QuestManager.shared.actableGUI("breed_reduce"))
            {
                // 부족하면
                if (PlayerManager.shared.iHeart_ < iPriceOfReduceBreedingHeart_)
                {
                    bPopNeedMoreHeartForSpeedBreeding_ = true;
                }
                else
                {
                    bPopSpeedBreeding_ = true;
                }
            }
        }
        // The heart price shows green when affordable and red otherwise, using the same comparison
        // as the click.
        if (PlayerManager.shared.iHeart_ >= iPriceOfReduceBreedingHeart_)
        {
            GUI.Label(GUIManager.GetRectAResize(267, -111, 65, 52, Anchor.eMC),
                sX + iPriceOfReduceBreedingHeart_.ToString(), gsfMC20Green_.guiStyle);
        }
        else
        {
            GUI.Label(GUIManager.GetRectAResize(267, -111, 65, 52, Anchor.eMC),
                sX + iPriceOfReduceBreedingHeart_.ToString(), gsfMC20Red_.guiStyle);
        }


        // Finish-now button: same pattern as the reduce-time button, but paid in cash and priced
        // from the current frame's value.
        if (GUI.Button(gsCompleteBreedTimeButton_.rect, string.Empty, gsCompleteBreedTimeButton_.guiStyle))
        {
            if (IsPopuped() == false && QuestManager.shared.actableGUI("breed_complete"))
            {
                // 부족하면
                if (PlayerManager.shared.iCash_ < iPriceOfCompleteBreeding_)
                {
                    bPopNeedMoreRingForSpeedBreeding_ = true;
                }
                else
                {
                    bPopCompleteBreeding_ = true;
                }
            }
        }
        if (PlayerManager.shared.iCash_ >= iPriceOfCompleteBreeding_)
        {
            GUI.Label(GUIManager.GetRectAResize(274, -27, 65, 52, Anchor.eMC),
                sX + iPriceOfCompleteBreeding_.ToString(), gsfMC20Green_.guiStyle);
        }
        else
        {
            GUI.Label(GUIManager.GetRectAResize(274, -27, 65, 52, Anchor.eMC),
                sX + iPriceOfCompleteBreeding_.ToString(), gsfMC20Red_.guiStyle);
        }
    }

    /// <summary>
    /// Panel for a tank whose child has hatched: the render view, the size art, the first child's
    /// name, and a move button that works only when a child object was picked.
    /// </summary>
    void BreedTankChildUI()
    {
        TankInfo pTank = pSelectedBreedTankInfo_;

        GUI.DrawTexture(GUIManager.GetRectAResize(-441, -316, 481, 481, Anchor.eMC), rtexBreeding_);

        if (pTank != null)
        {
            if (pTank.sSize_ == "Large")
            {
                GUI.Box(texTankSizeLarge_.rect, string.Empty, texTankSizeLarge_.guiStyle);
            }
            else if (pTank.sSize_ == "Medium")
            {
                GUI.Box(texTankSizeMedium_.rect, string.Empty, texTankSizeMedium_.guiStyle);
            }
            else if (pTank.sSize_ == "Small")
            {
                GUI.Box(texTankSizeSmall_.rect, string.Empty, texTankSizeSmall_.guiStyle);
            }

            GUI.Label(GUIManager.GetRectAResize(136, -165, 300, 22, Anchor.eMC),
                pTank.sName_, gsfMR20_.guiStyle);

            ArrayList pChildFishInfos = FishManager.shared.getFishInfosInBreedTank(pTank.sID_);
            if (pChildFishInfos.Count != 0)
            {
                // When the tank lists more than one fish, every entry after the first is removed
                // from FishManager's info and fish records, and the panel names entry 0.
                if (pChildFishInfos.Count > 1)
                {
                    for (int i = pChildFishInfos.Count, j = 1; j < i; j++)
                    {
                        FishInfo pInfo = (FishInfo)pChildFishInfos[j];

                        GameObject _pFishObj = (GameObject)DataManager.GetResource("Fish/" + pInfo.sBody_, typeof(GameObject));
                        FishStat _pFishStat = _pFishObj.GetComponent<FishStat>();
                        FishManager.shared.pFishStats_.Remove(_pFishStat);
                        FishManager.shared.removeFishInfo(pInfo);
                        FishManager.shared.removeFish(pInfo);
                        FishManager.shared.pFishes_.Remove(_pFishObj);
                    }
                }

                FishInfo pChildFishInfo = (FishInfo)pChildFishInfos[0];
                GUI.Label(GUIManager.GetRectAResize(49, -125, 386, 20, Anchor.eMC),
                    pChildFishInfo.pData_.sName_, gsfMC20_.guiStyle);
            }

            GUI.Label(pBreedCompleteImg_.rect, string.Empty, pBreedCompleteImg_.guiStyle);
        }

        // Without a picked child the move button is drawn grey and its click result is thrown
        // away.
        if (pPickedChildFishObj_ != null)
        {
            if (GUI.Button(GUIManager.GetRectAResize(152, -35, 181, 94, Anchor.eMC),
                string.Empty, gsMoveTankButton_.guiStyle))
            {
                if (IsPopuped() == false && QuestManager.shared.actableGUI("breedtank_move"))
                {
                    showMoveToMainTankPopup();
                }
            }
        }
        else
        {
            GUI.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            GUI.Button(GUIManager.GetRectAResize(152, -35, 181, 94, Anchor.eMC),
                string.Empty, gsMoveTankButton_.guiStyle);
            GUI.color = Color.white;
        }
    }

    /// <summary>
    /// Buy panel. Coins need both enough coins and enough friends; cash needs only enough cash.
    /// Both prices come from the entry for the current tank count.
    /// </summary>
    void BreedTankBuyUI()
    {
        if (pBreedTanks_.Count == 0)
        {
            return;
        }

        GUI.Box(texTankSizeSmall_.rect, string.Empty, texTankSizeSmall_.guiStyle);

        GUI.Label(GUIManager.GetRectAResize(236, -165, 200, 22, Anchor.eMC),
            GUIManager.GetText("buy_breedingtank"), gsfMR20_.guiStyle);
        GUI.Box(pBreedTankBuyImg_.rect, string.Empty, pBreedTankBuyImg_.guiStyle);

        // Owning 1 tank reads entry 0. The panel appears only while the count is below
        // iMaxBreedTankCount_, so the index stays within the price list.
        TankPrice tankPrice = (TankPrice)arrBreedTankPrice[pBreedTanks_.Count - 1];

        int iCoin = tankPrice.iCoin_;
        int iCash = tankPrice.iCash_;
        int iFriend = tankPrice.iFriend_;

        GUI.Label(GUIManager.GetRectAResize(75, -68, 46, 20, Anchor.eMC),
            iFriend.ToString(), gsfMC16_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(130, -68, 96, 20, Anchor.eMC),
            iCoin.ToString(), gsfMC16_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(325, -68, 42, 20, Anchor.eMC),
            iCash.ToString(), gsfMC16_.guiStyle);

        bool bEnableTouch = false;
        if ((PlayerManager.shared.iCoin_ >= iCoin) &&
           (FriendManager.shared.getFriendCount() >= iFriend))
        {
            bEnableTouch = true;
            GUI.color = Color.white;
        }
        else
        {
            GUI.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        }

        if (GUI.Button(GUIManager.GetRectAResize(55, -36, 181, 94, Anchor.eMC), string.Empty, gsBuy_.guiStyle))
        {
            if (IsPopuped() == false && bEnableTouch == true)
            {
                bPopBuyBreedTankByCoin_ = true;
            }
        }
        GUI.color = Color.white;

        bEnableTouch = false;
        if (PlayerManager.shared.iCash_ >= iCash)
        {
            bEnableTouch = true;
            GUI.color = Color.white;
        }
        else
        {
            GUI.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        }
        if (GUI.Button(GUIManager.GetRectAResize(249, -36, 181, 94, Anchor.eMC), string.Empty, gsBuy_.guiStyle))
        {
            if (IsPopuped() == false && bEnableTouch == true)
            {
                bPopBuyBreedTankByCash_ = true;
            }
        }
        GUI.color = Color.white;
    }

    /// <summary>
    /// Changes the breed UI.
    /// </summary>
    void ChangeBreedUI()
    {
        iCurr_ = 0;
        FishManager.shared.clearChildFishes();

        // Once all tanks are owned there is no buy slot, so a null selection falls back to the
        // first breeding tank.
        if (pBreedTanks_.Count >= iMaxBreedTankCount_ && pSelectedBreedTankInfo_ == null)
        {
            pSelectedBreedTankInfo_ = (TankInfo)TankManager.shared.getBreedTanks()[0];
        }

        // No selection means the buy panel: the mating objects go and the gauge empties.
        if (pSelectedBreedTankInfo_ == null)
        {
            DestroyMatingObjects();

            iUI_ = BreedingTankPhase.eBuy;
            fBreedGauge_ = 0.0f;
            return;
        }

        TankInfo pTank = pSelectedBreedTankInfo_;
        iUI_ = TankManager.shared.getBreedTankPhase(pTank.sID_);
        if (iUI_ == BreedingTankPhase.eBreed)
        {
            // A breeding tank rebuilds its two parent objects and primes both speed-up prices at
            // once, instead of waiting for the 3-second refresh in BreedTankBreedUI.
            RenewalMatingFishData();
            fBreedGauge_ = pTank.fBreedingPercentage_;

            iPriceOfReduceBreeding_ = (int)(pSelectedBreedTankInfo_.fRemainBreedingTime_) / 100;
            iPriceOfReduceBreedingHeart_ = (int)(pSelectedBreedTankInfo_.fRemainBreedingTimeHeart_) / 100;
        }
        else if (iUI_ == BreedingTankPhase.eChild)
        {
            // A hatched tank reloads its child objects and picks the first one for the move
            // button; renewalChildFishes must leave at least one entry in pChildFishes_.
            FishManager.shared.renewalChildFishes(pTank.sID_);
            DestroyMatingObjects();
            fBreedGauge_ = 0.0f;
            pPickedChildFishObj_ = (GameObject)FishManager.shared.pChildFishes_[0];
        }
        else
        {
            DestroyMatingObjects();
            fBreedGauge_ = 0.0f;
        }
    }

    /// <summary>
    /// Needs the more heart for breeding popup.
    /// </summary>
    /// <param name="iID">I.</param>
    void NeedMoreHeartForBreedingPopup(int iID)
    {
        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnBuy_.guiStyle))
        {
            bPopNeedMoreHeartForBreeding_ = false;
            closeBreedingWindowNoneUI();
            InteractionManager.shared.setStateToShop();
            ShopManager.shared.showCashShop();
        }
        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnCancel_.guiStyle))
        {
            bPopNeedMoreHeartForBreeding_ = false;
        }

        GUI.Box(texHeart_.rect, string.Empty, texHeart_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-242, 33, 442, 30, Anchor.eMC),
            GUIManager.GetText("need_heart_for_breeding_message"), gsfMC20_.guiStyle);
    }

    /// <summary>
    /// Needs the breed tank popup.
    /// </summary>
    /// <param name="iID">I.</param>
    void NeedBreedTankPopup(int iID)
    {
        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);

        GUI.Label(GUIManager.GetRectAResize(-242, -27, 442, 30, Anchor.eMC),
            GUIManager.GetText("no_breedingtank_title"), gsfMC20_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnBuy_.guiStyle))
        {
            // Closes first, then reopens the breeding list through MenuManager and selects null so
            // the buy panel shows. Doing it in the other order would let the close wipe the
            // selection.
            bPopNeedBreedTank_ = false;
            closeBreedingWindow();
            MenuManager.shared.showBreedingTank();
            setBreedTank(null);
        }
        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnCancel_.guiStyle))
        {
            bPopNeedBreedTank_ = false;
        }

        GUI.Label(GUIManager.GetRectAResize(-242, 13, 442, 30, Anchor.eMC),
            GUIManager.GetText("no_breedingtank_message"), gsfMC20_.guiStyle);
    }

    /// <summary>
    /// Starts the breeding popup.
    /// </summary>
    /// <param name="iID">I.</param>
    void StartBreedingPopup(int iID)
    {
        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC), string.Empty, pBtnOK_.guiStyle))
        {
            if (QuestManager.shared.actableGUI("breedtank_startbreed_ok"))
            {
                bPopStartBreeding_ = false;
                PlayerManager.shared.getHeart(-iHeartForStartBreeding_, false);

                if (PlayerManager.shared.bVisitFriend_ == true && PlayerManager.shared.bVisitUFO_ == false)
                {
                    PlayerManager.shared.getCoin(-pSelectedFishInfo_.pData_.iStorePrice_);
                }
                // StartBreed switches the phase to the breeding list and selects the tank it
                // filled, so the mate screen closes through that call.
                StartBreed();
                J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, "3_9_1_1",
                                            PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, iHeartForStartBreeding_);
                SFXManager.shared.play(SFXKey.eBreedingStart);
            }
        }
        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC), string.Empty, pBtnCancel_.guiStyle))
        {
            if (QuestManager.shared.actableGUI("breedtank_cancel_breed"))
            {
                bPopStartBreeding_ = false;
            }
        }

        GUI.Box(texHeart_.rect, string.Empty, texHeart_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-242, 23, 442, 60, Anchor.eMC),
            GUIManager.GetText("start_breeding_message", sX + iHeartForStartBreeding_.ToString()), gsfMC20_.guiStyle);
    }

    /// <summary>
    /// Speeds the breeding popup.
    /// </summary>
    /// <param name="iID">I.</param>
    void SpeedBreedingPopup(int iID)
    {
        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-242, -57, 442, 30, Anchor.eMC),
            GUIManager.GetText("speed_breeding_title"), gsfMC20_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC), string.Empty, pBtnOK_.guiStyle))
        {
            if (QuestManager.shared.actableGUI("breed_reduce_ok"))
            {
                bPopSpeedBreeding_ = false;
                PlayerManager.shared.getHeart(-iPriceOfReduceBreedingHeart_, false);
                J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, "3_9_2_1",
                    PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, iPriceOfReduceBreedingHeart_);

                pSelectedBreedTankInfo_.fElapsedBreedingTime_ += pSelectedBreedTankInfo_.fBreedingTime_ / 5.0f;

                if (pSelectedBreedTankInfo_.fElapsedBreedingTime_ >= pSelectedBreedTankInfo_.fBreedingTime_)
                {
                    // Completion also cancels the tank's pending local notification, keyed by its
                    // integer ID.
                    pSelectedBreedTankInfo_.completeBreeding();

                    Plugin.RemoveNotification(pSelectedBreedTankInfo_.getIntID());
                }
                else
                {
                    TankManager.shared.updateTank(pSelectedBreedTankInfo_);
                }
                StatManager.shared.updateValueWithName("breed_reduce", 1);
            }
        }
        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC), string.Empty, pBtnCancel_.guiStyle))
        {
            if (QuestManager.shared.actableGUI("breed_reduce_cancel"))
            {
                bPopSpeedBreeding_ = false;
            }
        }

        GUI.Box(texHeart_.rect, string.Empty, texHeart_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-242, 23, 442, 60, Anchor.eMC),
            GUIManager.GetText("speed_breeding_message", sX + iPriceOfReduceBreedingHeart_.ToString()), gsfMC20_.guiStyle);
    }

    /// <summary>
    /// Finish-now confirm: spends the cash price, completes breeding on the selected tank, counts
    /// the stat, logs, and cancels the tank's pending notification.
    /// </summary>
    void CompleteBreedingPopup(int iID)
    {
        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-242, -57, 442, 30, Anchor.eMC),
            GUIManager.GetText("breeding_complete_title"), gsfMC20_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC), string.Empty, pBtnOK_.guiStyle))
        {
            if (QuestManager.shared.actableGUI("breed_complete_ok"))
            {
                bPopCompleteBreeding_ = false;
                PlayerManager.shared.getCash(-iPriceOfCompleteBreeding_);
                pSelectedBreedTankInfo_.completeBreeding();
                StatManager.shared.updateValueWithName("breed_complete", 1);

                J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, "3_9_2_2",
                    PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, iPriceOfReduceBreeding_);

                Plugin.RemoveNotification(pSelectedBreedTankInfo_.getIntID());
            }
        }
        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC), string.Empty, pBtnCancel_.guiStyle))
        {
            if (QuestManager.shared.actableGUI("breed_complete_cancel"))
            {
                bPopCompleteBreeding_ = false;
            }
        }

        // The ring style is drawn in the heart icon's rect, since this popup charges the ring
        // currency.
        GUI.Box(texHeart_.rect, string.Empty, texRing_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-242, 23, 442, 60, Anchor.eMC),
            GUIManager.GetText("breeding_complete_message", sX + iPriceOfCompleteBreeding_.ToString()), gsfMC20_.guiStyle);
    }

    /// <summary>
    /// Heart shortfall for speeding up; Buy leaves the breeding screen and opens the shop's full
    /// cash view.
    /// </summary>
    void NeedMoreHeartForSpeedBreedingPopup(int iID)
    {
        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);

        GUI.Label(GUIManager.GetRectAResize(-242, -57, 442, 30, Anchor.eMC),
            GUIManager.GetText("need_heart_title"), gsfMC20_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnBuy_.guiStyle))
        {
            bPopNeedMoreHeartForSpeedBreeding_ = false;
            closeBreedingWindowNoneUI();
            InteractionManager.shared.setStateToShop();
            ShopManager.shared.showCashAll();
        }
        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnCancel_.guiStyle))
        {
            bPopNeedMoreHeartForSpeedBreeding_ = false;
        }

        GUI.Box(texHeart_.rect, string.Empty, texHeart_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-242, 33, 442, 30, Anchor.eMC),
            GUIManager.GetText("need_heart_for_speedbreeding_message"), gsfMC20_.guiStyle);
    }

    /// <summary>
    /// Cash shortfall for finishing now; it reaches the shop the same way as the heart shortfall.
    /// </summary>
    void NeedMoreRingForSpeedBreedingPopup(int iID)
    {
        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);

        GUI.Label(GUIManager.GetRectAResize(-242, -57, 442, 30, Anchor.eMC),
            GUIManager.GetText("need_ring_title_breed"), gsfMC20_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnBuy_.guiStyle))
        {
            bPopNeedMoreRingForSpeedBreeding_ = false;
            closeBreedingWindowNoneUI();
            InteractionManager.shared.setStateToShop();
            ShopManager.shared.showCashAll();
        }
        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnCancel_.guiStyle))
        {
            bPopNeedMoreRingForSpeedBreeding_ = false;
        }

        GUI.Box(texHeart_.rect, string.Empty, texHeart_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-242, 33, 442, 30, Anchor.eMC),
            GUIManager.GetText("need_ring_for_speedbreeding_message_breed"), gsfMC20_.guiStyle);
    }


    /// <summary>
    /// Shows the full alert.
    /// </summary>
    /// <param name="iID">I.</param>
    public void showFullAlert(int iID)
    {
        GUI.depth = 0;
        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);

        GUI.Label(GUIManager.GetRectAResize(-242, -27, 442, 30, Anchor.eMC),
            GUIManager.GetText("tank_is_full"), gsfMC20_.guiStyle);

        GUI.Label(GUIManager.GetRectAResize(-242, 13, 442, 30, Anchor.eMC),
            GUIManager.GetText("buy_or_upgrade_tank"), gsfMC20_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-109, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnCancel_.guiStyle))
        {
            SFXManager.shared.play(SFXKey.eButtonClick);
            bSelectedTankIsFull_ = false;
        }
    }

    /// <summary>
    /// Shows the main tank popup.
    /// </summary>
    public void showMoveToMainTankPopup()
    {
        pCurrTank_ = TankManager.shared.getCurrTankInfo();
        pTanks_ = TankManager.shared.getMainTanks();

        pMoveToMainTankInfo_ = null;
        bPopMoveToMainTank_ = true;
    }

    /// <summary>
    /// Hides the main tank popup.
    /// </summary>
    public void hideMoveToMainTankPopup()
    {
        bPopMoveToMainTank_ = false;
        pMoveToMainTankInfo_ = null;
    }

    /// <summary>
    /// Mains the tank popup.
    /// </summary>
    /// <param name="iID">I.</param>
    void MoveToMainTankPopup(int iID)
    {
        GUI.skin = GUIManager.shared.pSkin_;
        GUI.Box(pPopup_.rect, string.Empty, pPopup_.guiStyle);

        int iShowTankCount = 0;
        int iOffsetX = 0;
        if (bSelectedTankIsFull_ == false)
        {
            UIView.BeginScrollView(rBreedScrollViewRect_, ref vScrollPos_,
                GUIManager.GetRectAResize(0, 0, (pTanks_.Count + 1) * 286, 290, Anchor.eUL), true);
        }
        else
        {
            UIView.BeginScrollView(rBreedScrollViewRect_, ref vScrollPos_,
                GUIManager.GetRectAResize(0, 0, (pTanks_.Count + 1) * 286, 290, Anchor.eUL), false);
        }

        foreach (TankInfo c in pTanks_)
        {
            GUIStyle gsTankStyle;
            if (c.sSize_ == "Large")
            {
                gsTankStyle = pTankSizeLarge_.guiStyle;
            }
            else if (c.sSize_ == "Medium")
            {
                gsTankStyle = pTankSizeMedium_.guiStyle;
            }
            else
            {
                gsTankStyle = pTankSizeSmall_.guiStyle;
            }

            if (GUI.Button(GUIManager.GetRectAResize(0 + iOffsetX, 37, 276, 191, Anchor.eUL),
                string.Empty, gsTankStyle))
            {
                // A tap that was really a drag of the scroll view does not change the destination.
                if (InteractionManager.IsTouchMoved() == false)
                    if (QuestManager.shared.actableGUI("breedtank_selecttank"))
                    {
                        // While the full-tank alert is up the destination cannot change.
                        if (bSelectedTankIsFull_ == false)
                        {
                            pMoveToMainTankInfo_ = c;
                            bMoveToInventory_ = false;
                        }
                    }
            }

            if (pMoveToMainTankInfo_ == c)
            {
                GUI.Box(GUIManager.GetRectAResize(iOffsetX + 196, 0, 80, 33, Anchor.eUL),
                    string.Empty, pSelectedLabel_.guiStyle);
                GUI.Box(GUIManager.GetRectAResize(iOffsetX, 37, 276, 191, Anchor.eUL),
                    string.Empty, pTankSelectedImage_.guiStyle);
            }

            if (pCurrTank_ == c)
            {
                GUI.Box(GUIManager.GetRectAResize(0 + iOffsetX, 0, 80, 33, Anchor.eUL),
                    string.Empty, pCurrTankLabel_.guiStyle);
            }

            // Occupancy labels read "current / max" for fish and decorations, for example "4 /
            // 10".
            int iCount = FishManager.shared.getFishCountOf(c.sID_);
            string sTempA = iCount.ToString();
            string sTempB = " / ";

            int iMaxFishCount = TankManager.shared.getMaxFishCountOf(c.sID_);
            string sFishCount = sTempA + sTempB + iMaxFishCount.ToString();

            GUI.Label(GUIManager.GetRectAResize(iOffsetX + 200, 132, 100, 20, Anchor.eUL),
                sFishCount, pNanum16WhiteML_.guiStyle);


            iCount = DecoManager.shared.getDecoCountOf(c.sID_);
            string sTempC = iCount.ToString();
            string sTempD = " / ";

            int iMaxDecoCount = TankManager.shared.getMaxDecoCountOf(c.sID_);
            string sDecoCount = sTempC + sTempD + iMaxDecoCount.ToString();

            GUI.Label(GUIManager.GetRectAResize(iOffsetX + 200, 166, 100, 20, Anchor.eUL),
                sDecoCount, pNanum16WhiteML_.guiStyle);

            GUI.Label(GUIManager.GetRectAResize(iOffsetX + 130, 97, 100, 25, Anchor.eUL),
                c.sName_, pNanum20WhiteLC_.guiStyle);

            iShowTankCount++;

            iOffsetX += 286;
        }

        // The inventory column sits right after the last tank, at the offset the loop left behind.
        if (bMoveToInventory_)
        {
            GUI.Box(GUIManager.GetRectAResize(0 + iOffsetX, 0, 80, 33, Anchor.eUL),
                string.Empty, pSelectedLabel_.guiStyle);
        }
        if (GUI.Button(GUIManager.GetRectAResize(0 + iOffsetX, 37, 276, 191, Anchor.eUL),
            string.Empty, pInventory_.guiStyle))
        {
            if (bSelectedTankIsFull_ == false)
            {
                if (QuestManager.shared.actableGUI("breedtank_selectinven"))
                {
                    bMoveToInventory_ = true;
                    pMoveToMainTankInfo_ = null;
                }
            }
        }

        GUI.EndScrollView();

        if (GUI.Button(GUIManager.GetRectAResize(213, 118, 181, 94, Anchor.eMC),
            string.Empty, pMoveTankBtn_.guiStyle))
        {
            // Confirm moves the picked child. Inventory clears both tank IDs; a main tank needs
            // free room, otherwise the full alert opens. Either way the child object is destroyed
            // and the stats are updated.
            if (QuestManager.shared.actableGUI("breedtank_tankmove"))
            {
                FishStat pFishStat = pPickedChildFishObj_.GetComponentInChildren<FishStat>();
                // The source breeding tank ID is kept before it is overwritten, so the count check
                // afterwards can tell whether that tank is now empty.
                string sCurTank = pFishStat.pFishInfo_.sBreedTank_;

                if (bMoveToInventory_ == true)
                {
                    pFishStat.pFishInfo_.sMainTank_ = "none";
                    pFishStat.pFishInfo_.sBreedTank_ = "none";
                    FishManager.shared.updateFish(pFishStat.pFishInfo_);

                    // When no fish remain under the old breeding tank ID, ChangeBreedUI moves the
                    // panel to the empty state.
                    if (FishManager.shared.getFishCountOf(sCurTank) == 0)
                    {
                        ChangeBreedUI();
                    }

                    Destroy(pPickedChildFishObj_);
                    pPickedChildFishObj_ = null;
                    TankManager.shared.updateStatMaxFullValue();
                    StatManager.shared.updateValueWithName("move_baby", 1);
                    hideMoveToMainTankPopup();
                    return;
                }
                else
                {
                    // With no destination chosen the button does nothing and the popup stays open.
                    if (pMoveToMainTankInfo_ == null)
                    {
                        return;
                    }

                    // A destination at or over its fish limit opens the full alert and keeps the
                    // child in place.
                    if (FishManager.shared.getFishCountOf(pMoveToMainTankInfo_.sID_) >=
                        TankManager.shared.getMaxFishCountOf(pMoveToMainTankInfo_.sID_))
                    {
                        bSelectedTankIsFull_ = true;
                        return;
                    }
                    else
                    {
                        pFishStat.pFishInfo_.sMainTank_ = pMoveToMainTankInfo_.sID_;
                        pFishStat.pFishInfo_.sBreedTank_ = "none";

                        FishMove pFishMove = pPickedChildFishObj_.GetComponentInChildren<FishMove>();
                        pFishMove.MoveToMainTankPosition();

                        // Only when the destination is the tank now on screen is the fish added to
                        // FishManager's live fish, so it appears right away.
                        if (pMoveToMainTankInfo_ == TankManager.shared.getMyCurrTankInfo())
                        {
                            FishManager.shared.addFish(pFishStat.pFishInfo_);
                        }

                        FishManager.shared.updateFish(pFishStat.pFishInfo_);

                        if (FishManager.shared.getFishCountOf(sCurTank) == 0)
                        {
                            ChangeBreedUI();
                        }

                        Destroy(pPickedChildFishObj_);
                        pPickedChildFishObj_ = null;
                        TankManager.shared.updateStatMaxFullValue();
                        StatManager.shared.updateValueWithName("move_baby", 1);

                        hideMoveToMainTankPopup();
                    }
                }
            }
        }

        if (GUI.Button(GUIManager.GetRectAResize(-407, 118, 181, 94, Anchor.eMC),
            string.Empty, pBtnCancel_.guiStyle))
        {
            if (QuestManager.shared.actableGUI("breedtank_tankmove_cancel"))
            {
                bSelectedTankIsFull_ = false;
                pMoveToMainTankInfo_ = null;
                bPopMoveToMainTank_ = false;
            }
        }
    }

    /// <summary>
    /// Needs the mate popup.
    /// </summary>
    /// <param name="iID">I.</param>
    void NeedMatePopup(int iID)
    {
        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);

        GUI.Label(GUIManager.GetRectAResize(-242, -24, 442, 28, Anchor.eMC),
            GUIManager.GetText("need_mate_title"), gsfMC20_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-110, 118, 181, 94, Anchor.eMC),
            string.Empty, gsPopClose_.guiStyle))
        {
            bPopNeedMate_ = false;
        }

        GUI.Label(GUIManager.GetRectAResize(-242, 33, 442, 30, Anchor.eMC),
            GUIManager.GetText("need_mate_message"), gsfMC20_.guiStyle);
    }

    /// <summary>
    /// Determines whether this instance is popuped.
    /// </summary>
    /// <returns><c>true</c> if this instance is popuped; otherwise, <c>false</c>.</returns>
    bool IsPopuped()
    {
        return bPopNeedMoreHeartForBreeding_ ||
            bPopNeedBreedTank_ ||
            bPopMoveToMainTank_ ||
            bPopStartBreeding_ ||
            bPopSpeedBreeding_ ||
            bPopNeedMoreHeartForSpeedBreeding_ ||
            bPopNotification_ ||
            bPopBuyBreedTankByCoin_ ||
            bPopBuyBreedTankByCash_ ||
            bPopUpgradeBreedTank_ ||
            bPopCompleteBreeding_ ||
            bPopNeedMate_;
    }

    /// <summary>
    /// Gets the breedable fish infos.
    /// </summary>
    void GetBreedableFishInfos()
    {
        pBreedableFishInfos_.Clear();

        ArrayList pFishInfos = FishManager.shared.getFishInfos();
        GameObject pSelectedFish = FishManager.shared.pSelectedFish_;
        FishStat pSelectedFishStat = pSelectedFish.GetComponentInChildren<FishStat>();

        foreach (FishInfo pInfo in pFishInfos)
        {
            // 선택된 물고기는 교배대상에서 제외한다.
            if (pSelectedFishStat.pFishInfo_ == pInfo)
            {
                continue;
            }

            if (pInfo.isBreedable() == false)
            {
                continue;
            }

            if (pInfo.sMainTank_ != pSelectedMainTankInfo_.sID_)
            {
                continue;
            }

            pBreedableFishInfos_.Add(pInfo);
        }
    }

    /// <summary>
    /// Initializes the breedable objects.
    /// </summary>
    void InitBreedableObjects()
    {
        iCurr_ = 0;
        DestroyAllBreedableObjects();

        // With no candidates the slots stay empty and pMateFishInfo_ keeps its old value.
        if (pBreedableFishInfos_.Count == 0)
        {
            return;
        }

        duplicateFishForBreeding(ref pBreedableFishes_[1], (FishInfo)pBreedableFishInfos_[iCurr_], new Vector3(100.0f, 8, 0), -Vector3.right);
        pMateFishInfo_ = (FishInfo)pBreedableFishInfos_[iCurr_];

        int _iFront = iCurr_ - 1;
        if (_iFront < 0)
        {
            _iFront = pBreedableFishInfos_.Count - 1;
        }
        duplicateFishForBreeding(ref pBreedableFishes_[0], (FishInfo)pBreedableFishInfos_[_iFront], new Vector3(100.0f, 8 + iObjGap_, 0), -Vector3.right);

        int _iBack = iCurr_ + 1;
        if (_iBack >= pBreedableFishInfos_.Count)
        {
            _iBack = 0;
        }
        duplicateFishForBreeding(ref pBreedableFishes_[2], (FishInfo)pBreedableFishInfos_[_iBack], new Vector3(100.0f, 8 - iObjGap_, 0), -Vector3.right);
    }

    /// <summary>
    /// Destroies all breedable objects.
    /// </summary>
    void DestroyAllBreedableObjects()
    {
        for (int i = 0; i < 3; i++)
        {
            if (pBreedableFishes_[i] == null)
            {
                continue;
            }

            Destroy(pBreedableFishes_[i]);
            pBreedableFishes_[i] = null;
        }
    }

    /// <summary>
    /// Haves the breeding tank.
    /// </summary>
    /// <returns><c>true</c>, if breeding tank was haved, <c>false</c> otherwise.</returns>
    bool HaveBreedingTank()
    {
        ArrayList pBreedTankInfos = TankManager.shared.getBreedTanks();
        foreach (TankInfo pTankInfo in pBreedTankInfos)
        {
            int iFishCount = FishManager.shared.getFishCountInBreedTank(pTankInfo.sID_);
            if (iFishCount == 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Renewals the mating fish data.
    /// </summary>
    void RenewalMatingFishData()
    {
        TankInfo pTank = pSelectedBreedTankInfo_;
        ArrayList pInfos = FishManager.shared.getFishInfosInBreedTank(pTank.sID_);
        // error check
        if (pInfos.Count != 2)
        {
            pMatingFishInfos_[0] = null;
            pMatingFishInfos_[1] = null;
            return;
        }

        pMatingFishInfos_[0] = (FishInfo)pInfos[0];
        pMatingFishInfos_[1] = (FishInfo)pInfos[1];

        duplicateFishForBreeding(ref pMatingFishObjects_[0], pMatingFishInfos_[0], new Vector3(-205, 8, 0), Vector3.right);
        duplicateFishForBreeding(ref pMatingFishObjects_[1], pMatingFishInfos_[1], new Vector3(-195, 8, 0), -Vector3.right);

        pMatingFishObjects_[0].SendMessage("setKissState");
        pMatingFishObjects_[1].SendMessage("setKissState");
    }

    /// <summary> 
    /// Starts the breed.
    /// </summary>
    void StartBreed()
    {
        Debug.Log("start Breed");

        TankInfo pFreeBreedTank = null;

        pBreedTanks_.Clear();
        pBreedTanks_ = TankManager.shared.getBreedTanks();
        foreach (TankInfo c in pBreedTanks_)
        {
            int iFishCount = FishManager.shared.getFishCountInBreedTank(c.sID_);
            if (iFishCount == 0)
            {
                pFreeBreedTank = c;
                break;
            }
        }

        if (pFreeBreedTank == null)
        {
            return;
        }

        pSelectedBreedTankInfo_ = pFreeBreedTank;

        // On a friend visit the selected fish belongs to the friend, so a copy is made with an ID
        // that starts "friend_" and the friend's member number as its main tank. MakeChilds uses
        // that prefix to find the friend's parent and that main tank to deliver the friend's share
        // of the baby.
        if (PlayerManager.shared.bVisitFriend_ == true)
        {
            pMatingFishInfos_[0] = pSelectedFishInfo_.copy();
            pMatingFishInfos_[0].sID_ = "friend_" + PlayerManager.shared.getNewID(pSelectedFishInfo_.pData_.sKind_);
            pMatingFishInfos_[0].sMainTank_ = PlayerManager.shared.sFriendMemberNo_;
            pMatingFishInfos_[0].sBreedTank_ = pSelectedBreedTankInfo_.sID_;

            FishManager.shared.addFishInfo(pMatingFishInfos_[0]);
            FishManager.shared.addNewFish(pMatingFishInfos_[0]);

            duplicateFishForBreeding(ref pMatingFishObjects_[0], pMatingFishInfos_[0], new Vector3(-203, 8, 0), Vector3.right);
            FishManager.shared.notifyFishBreeding(pSelectedFishInfo_);
        }
        else
        {
            // Otherwise the player's own fish is marked as being in the chosen breeding tank and
            // saved.
            pMatingFishInfos_[0] = pSelectedFishInfo_;
            pMatingFishInfos_[0].sBreedTank_ = pSelectedBreedTankInfo_.sID_;
            FishManager.shared.updateFish(pMatingFishInfos_[0]);

            duplicateFishForBreeding(ref pMatingFishObjects_[0], pMatingFishInfos_[0], new Vector3(-203, 8, 0), Vector3.right);
        }

        // The mate is always the player's own fish, so it is marked and saved directly.
        pMatingFishInfos_[1] = pMateFishInfo_;
        pMatingFishInfos_[1].sBreedTank_ = pSelectedBreedTankInfo_.sID_;
        FishManager.shared.updateFish(pMatingFishInfos_[1]);
        duplicateFishForBreeding(ref pMatingFishObjects_[1], pMatingFishInfos_[1], new Vector3(-197, 8, 0), -Vector3.right);

        // showBreedingMainWindow selects the first breeding tank, so setBreedTank must follow it
        // to switch the panel to the tank just filled.
        TankManager.shared.startBreed(pSelectedBreedTankInfo_);
        showBreedingMainWindow();
        setBreedTank(pFreeBreedTank);

        if (PlayerManager.shared.bVisitFriend_ == true)
        {
            StatManager.shared.updateValueWithName("social_breed", 1);
        }
        else
        {
            StatManager.shared.updateValueWithName("self_breed", 1);
        }
    }

    /// <summary>
    /// Makes the childs.
    /// </summary>
    /// <param name="pT">P t.</param>
    public void MakeChilds(TankInfo pT)
    {
        ArrayList pInfos = FishManager.shared.getFishInfosInBreedTank(pT.sID_);
        FishInfo pFishA = (FishInfo)pInfos[0];
        FishInfo pFishB = (FishInfo)pInfos[1];

        FishInfo pFishFriend = null;
        bool bIsWithFriend = false;
        // When both parents carry the "friend_" prefix, the second check wins and pFishB is the
        // friend's parent.
        if (pFishA.sID_.Contains("friend_") == true)
        {
            pFishFriend = pFishA;
            bIsWithFriend = true;
        }
        if (pFishB.sID_.Contains("friend_") == true)
        {
            pFishFriend = pFishB;
            bIsWithFriend = true;
        }

        FishInfo pChild = MakeChildOf(pT, pFishA, pFishB, pFishFriend);

        // Read before the stat is raised below, so it says whether this species had never been
        // obtained; ID 7 reads "fish_get_007".
        bool bIsFirst = (StatManager.shared.getStatValue(
            "fish_get_" + pChild.pData_.iID_.ToString("000")) == 0);

        FishInfo pInfo = pChild.copy();
        // A child bred in the tank on screen joins the live child fishes; any other tank only
        // records its info.
        if (pT == pSelectedBreedTankInfo_)
        {
            FishManager.shared.addChildFish(pInfo);
        }
        else
        {
            FishManager.shared.addFishInfo(pInfo);
        }

        StatManager.shared.updateValueWithName("fish_get_" + pChild.pData_.iID_.ToString("000"), 1);

        FishManager.shared.addNewFish(pInfo);

        // Keeps the baby and its shadow for the breeding-complete notice, which NotificationPopup
        // needs.
        pBabyFishInfo_ = pInfo;
        loadBabyFishShoadow();
        if (bIsWithFriend)
        {
            // The friend gets a separate copy with no tank, sent to the main tank stored on the
            // friend's parent (the friend's member number), and the temporary friend parent is
            // then removed from local records.
            pInfo = pChild.copy();
            pInfo.sMainTank_ = "none";
            pInfo.sBreedTank_ = "none";
            FishManager.shared.giveFishToFriend(pInfo, pFishFriend.sMainTank_);
            FishManager.shared.notifyGotBabyFish(pInfo, pFishFriend.sMainTank_);
            FishManager.shared.removeFishInfo(pFishFriend);
            FishManager.shared.removeFish(pFishFriend);

            J9LogManager.shared.sendLog(J9LogType.eJ9LogGet, pInfo.pData_.sContentID_, 2,
                                        PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount());
        }
        else
        {
            J9LogManager.shared.sendLog(J9LogType.eJ9LogGet, pChild.pData_.sContentID_, 1,
                                        PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount());
        }

        pFishA.sBreedTank_ = "none";
        pFishB.sBreedTank_ = "none";

        // Friend copies are skipped when saving the parents because they were removed above.
        if (pFishA.sID_.Contains("friend_") == false)
        {
            FishManager.shared.updateFish(pFishA);
        }
        if (pFishB.sID_.Contains("friend_") == false)
        {
            FishManager.shared.updateFish(pFishB);
        }

        // When the finished tank is the selected one, its parent objects go and the panel and
        // child objects are rebuilt.
        if (pT == pSelectedBreedTankInfo_)
        {
            DestroyMatingObjects();
            ChangeBreedUI();
            FishManager.shared.renewalChildFishes(pT.sID_);
        }

        StatManager.shared.updateValueWithName("make_baby", 1);


        // 처음 잡는 물고기면...
        if (bIsFirst == true &&
            pChild.pData_.bGotTreasure_ == false &&
            pChild.pData_.iTreasure_ != 0)
        {
            if (bShowBreedTank_)
            {
                closeBreedingWindow();
            }
            FishListManager.shared.showGotNewFishPopup(pChild.pData_);
        }
    }

    /// <summary>
    /// Makes the child of.
    /// </summary>
    /// <returns>The child of.</returns>
    /// <param name="pFA">P f.</param>
    /// <param name="pFB">P f.</param>
    FishInfo MakeChildOf(TankInfo pT, FishInfo pFA, FishInfo pFB, FishInfo pFF)
    {
        string[] sBody = new string[2];
        string[] sColor = new string[2];
        string[] sPattern = new string[2];
        string[] sEye = new string[2];

        string[] sA = pFA.sTex_.Split('_');
        sBody[0] = pFA.pData_.sBody_;
        sColor[0] = sA[2];
        sPattern[0] = sA[3];
        sEye[0] = pFA.sEye_;

        string[] sB = pFB.sTex_.Split('_');
        sBody[1] = pFB.pData_.sBody_;
        sColor[1] = sB[2];
        sPattern[1] = sB[3];
        sEye[1] = pFB.sEye_;

        int iBody = 0;
        int iColor = 0;
        int iPattern = 0;
        int iEye = 0;
        if (pFF == null)
        {
            // Weights shrink as tank level rises: body 5, colour 7 and pattern 10 at level 1; at
            // level 3 they are 3, 5 and 8. A friend parent adds a 10-point bias.
            iBody = GetRandomIndex(FishManager.shared.getBodyLevel(sBody[0]), FishManager.shared.getBodyLevel(sBody[1]), 5 - (pT.iLevel_ - 1), 0);
            iColor = GetRandomIndex(FishManager.shared.getColorLevel(sColor[0]), FishManager.shared.getColorLevel(sColor[1]), 7 - (pT.iLevel_ - 1), 0);
            iPattern = GetRandomIndex(FishManager.shared.getPatternLevel(sPattern[0]), FishManager.shared.getPatternLevel(sPattern[1]), 10 - (pT.iLevel_ - 1), 0);
        }
        else
        {
            iBody = GetRandomIndex(FishManager.shared.getBodyLevel(sBody[0]), FishManager.shared.getBodyLevel(sBody[1]), 5 - (pT.iLevel_ - 1), 10);
            iColor = GetRandomIndex(FishManager.shared.getColorLevel(sColor[0]), FishManager.shared.getColorLevel(sColor[1]), 7 - (pT.iLevel_ - 1), 10);
            iPattern = GetRandomIndex(FishManager.shared.getPatternLevel(sPattern[0]), FishManager.shared.getPatternLevel(sPattern[1]), 10 - (pT.iLevel_ - 1), 10);
        }
        // Rounding a draw from 0 to just over 1 gives eye index 0 or 1 with almost equal odds.
        iEye = (int)Mathf.Round(Random.Range(0f, 1.00001f));

        // Parents "A_t_c1_p1" and "B_t_c2_p2" with indices 1, 0, 1 give "B_t_c1_p2", which also
        // names the child's fish data.
        string sChildTex = sBody[iBody] + "_t_" + sColor[iColor] + "_" + sPattern[iPattern];
        string sChildEye = sEye[iEye];

        Debug.Log("body texture : " + sChildTex);

        FishData pData = FishManager.GetFishDataOfTex(sChildTex);
        return new FishInfo(pData)
        {
            sTex_ = sChildTex,
            sEye_ = sChildEye,
            sMainTank_ = "none",
            sBreedTank_ = pT.sID_
        };
    }

    /// <summary>
    /// Gets the index of the random.
    /// </summary>
    /// <returns>The random index.</returns>
    /// <param name="fLevelA">F level a.</param>
    /// <param name="fLevelB">F level b.</param>
    int GetRandomIndex(float fLevelA, float fLevelB, float fWeight, float fAddedValue)
    {
        if (fLevelA > fLevelB)
        {
            fAddedValue = -fAddedValue;
        }

        float fChance = 50.0f + (fLevelA - fLevelB) * fWeight + fAddedValue;
        return ((Random.Range(0.0f, 100.0f) <= fChance) ? 0 : 1);
    }



    /// <summary>
    /// Duplicates the fish for breeding.
    /// </summary>
    /// <param name="pFish">P fish.</param>
    /// <param name="pFishInfo">P fish info.</param>
    /// <param name="vPosition">V position.</param>
    /// <param name="vDirection">V direction.</param>
    void duplicateFishForBreeding(ref GameObject pFish, FishInfo pFishInfo, Vector3 vPosition, Vector3 vDirection)
    {
        if (pFish != null)
        {
            Destroy(pFish);
            pFish = null;
        }

        GameObject pFishData = (GameObject)DataManager.GetResource("Fish/" + pFishInfo.pData_.sBody_, typeof(GameObject));
        pFish = (GameObject)Instantiate(pFishData, vPosition, Quaternion.LookRotation(vDirection));
        pFish.name = pFishInfo.pData_.sKind_;

        FishStat pFishStat = pFish.GetComponentInChildren<FishStat>();
        pFishStat.pFishInfo_ = pFishInfo;

        pFish.SendMessage("setChangeMaterialForRenderTexture");
        pFish.SendMessage("setShowState");
    }



    /// <summary>
    /// Duplicates the selected fish.
    /// </summary>
    public void duplicateSelectedFish()
    {
        GameObject pSelectedFish = FishManager.shared.pSelectedFish_;
        FishStat pSelectedFishStat = pSelectedFish.GetComponentInChildren<FishStat>();
        pSelectedFishInfo_ = pSelectedFishStat.pFishInfo_;

        duplicateFishForBreeding(ref pDupSelectedFishObj_, pSelectedFishInfo_, new Vector3(-100, 8, 0), Vector3.right);
    }

    /// <summary>
    /// Destroies the selected fish.
    /// </summary>
    public void destroySelectedFish()
    {
        if (pDupSelectedFishObj_ != null)
        {
            Destroy(pDupSelectedFishObj_);
        }
        pDupSelectedFishObj_ = null;
        pSelectedFishInfo_ = null;
    }

    /// <summary>
    /// Renewals the selected fish.
    /// </summary>
    public void renewalSelectedFish()
    {
        destroySelectedFish();
        duplicateSelectedFish();
    }

    /// <summary>
    /// Destroies the mating objects.
    /// </summary>
    void DestroyMatingObjects()
    {
        pMatingFishInfos_[0] = null;
        pMatingFishInfos_[1] = null;

        for (int i = 0; i < 2; i++)
        {
            if (pMatingFishObjects_[i] == null)
            {
                continue;
            }

            Destroy(pMatingFishObjects_[i]);
            pMatingFishObjects_[i] = null;
        }
    }

    /// <summary>
    /// Releases all breeding datas.
    /// </summary>
    void ReleaseAllBreedingDatas()
    {
        FishManager.shared.clearChildFishes();
        DestroyAllBreedableObjects();
        DestroyMatingObjects();

        pBreedableFishInfos_.Clear();
        pMateFishInfo_ = null;
        pSelectedFishInfo_ = null;

        if (pDupSelectedFishObj_ != null)
        {
            Destroy(pDupSelectedFishObj_);
            pDupSelectedFishObj_ = null;
        }

        pSelectedBreedTankInfo_ = null;
        pSelectedMainTankInfo_ = null;

        pBreedTanks_.Clear();
        pMainTanks_.Clear();
    }

    /// <summary>
    /// Gets the hearts for begin breeding.
    /// </summary>
    /// <returns>The hearts for begin breeding.</returns>
    int getHeartsForBeginBreeding()
    {
        if (pSelectedFishInfo_ == null || pMateFishInfo_ == null)
        {
            return 9999999;
        }

        FishInfo pInfoA = pSelectedFishInfo_;
        FishInfo pInfoB = pMateFishInfo_;

        float fPriceA = pInfoA.pData_.iStorePrice_;
        float fPriceB = pInfoB.pData_.iStorePrice_;

        float fHighFish = 0.0f;
        float fLowFish = 0.0f;

        if (fPriceA > fPriceB)
        {
            fHighFish = pInfoA.pData_.iBreedHeart_;
            fLowFish = pInfoB.pData_.iBreedHeart_;
        }
        else
        {
            fLowFish = pInfoA.pData_.iBreedHeart_;
            fHighFish = pInfoB.pData_.iBreedHeart_;
        }

        float fHighRate_ = 2.0f / 3.0f;
        float fLowRate_ = 1.0f / 3.0f;

        return Mathf.CeilToInt(fHighFish * fHighRate_ + fLowFish * fLowRate_);
    }


    /// <summary>
    /// Same weighting on breed time, rounded up to whole seconds: 3600 and 1800 give 2400 + 600 =
    /// 3000. Without a pair the large value makes the label show a very long time.
    /// </summary>
    float getBreedingTime()
    {
        if (pSelectedFishInfo_ == null || pMateFishInfo_ == null)
        {
            return 9999999.0f;
        }

        FishInfo pInfoA = pSelectedFishInfo_;
        FishInfo pInfoB = pMateFishInfo_;

        float fPriceA = pInfoA.pData_.iStorePrice_;
        float fPriceB = pInfoB.pData_.iStorePrice_;

        float fHighFish = 0.0f;
        float fLowFish = 0.0f;

        if (fPriceA > fPriceB)
        {
            fHighFish = pInfoA.pData_.fBreedTime_;
            fLowFish = pInfoB.pData_.fBreedTime_;
        }
        else
        {
            fLowFish = pInfoA.pData_.fBreedTime_;
            fHighFish = pInfoB.pData_.fBreedTime_;
        }

        float fHighRate_ = 2.0f / 3.0f;
        float fLowRate_ = 1.0f / 3.0f;

        return Mathf.CeilToInt(fHighFish * fHighRate_ + fLowFish * fLowRate_);
    }

    /// <summary>
    /// Gets the hearts for reduce breeding time.
    /// </summary>
    /// <returns>The hearts for reduce breeding time.</returns>
    int getHeartsForReduceBreedingTime()
    {
        if (pMatingFishInfos_[0] == null || pMatingFishInfos_[1] == null)
        {
            return 9999999;
        }

        FishInfo pInfoA = pMatingFishInfos_[0];
        FishInfo pInfoB = pMatingFishInfos_[1];

        float fPriceA = pInfoA.pData_.iStorePrice_;
        float fPriceB = pInfoB.pData_.iStorePrice_;

        float fHighFish = 0.0f;
        float fLowFish = 0.0f;

        if (fPriceA > fPriceB)
        {
            fHighFish = pInfoA.pData_.iReduceBreedHeart_;
            fLowFish = pInfoB.pData_.iReduceBreedHeart_;
        }
        else
        {
            fLowFish = pInfoA.pData_.iReduceBreedHeart_;
            fHighFish = pInfoB.pData_.iReduceBreedHeart_;
        }

        float fHighRate_ = 2.0f / 3.0f;
        float fLowRate_ = 1.0f / 3.0f;

        return Mathf.CeilToInt(fHighFish * fHighRate_ + fLowFish * fLowRate_);
    }

    /// <summary>
    /// Gets the hearts for complete breeding time.
    /// </summary>
    /// <returns>The hearts for complete breeding time.</returns>
    int getHeartsForCompleteBreedingTime()
    {
        if (pMatingFishInfos_[0] == null || pMatingFishInfos_[1] == null)
        {
            return 9999999;
        }

        FishInfo pInfoA = pMatingFishInfos_[0];
        FishInfo pInfoB = pMatingFishInfos_[1];

        float fPriceA = pInfoA.pData_.iStorePrice_;
        float fPriceB = pInfoB.pData_.iStorePrice_;

        float fHighFish = 0.0f;
        float fLowFish = 0.0f;

        if (fPriceA > fPriceB)
        {
            fHighFish = pInfoA.pData_.getCompleteBreedHeartWithTankInfo(pSelectedBreedTankInfo_);
            fLowFish = pInfoB.pData_.getCompleteBreedHeartWithTankInfo(pSelectedBreedTankInfo_);
        }
        else
        {
            fLowFish = pInfoA.pData_.getCompleteBreedHeartWithTankInfo(pSelectedBreedTankInfo_);
            fHighFish = pInfoB.pData_.getCompleteBreedHeartWithTankInfo(pSelectedBreedTankInfo_);
        }

        float fHighRate_ = 2.0f / 3.0f;
        float fLowRate_ = 1.0f / 3.0f;

        return Mathf.CeilToInt(fHighFish * fHighRate_ + fLowFish * fLowRate_);
    }

    /// <summary>
    /// Shows the breeding main window.
    /// </summary>
    public void showBreedingMainWindow()
    {
        Debug.Log("show breeding tank");
        iPhase_ = BreedingWindowPhase.eBreedingMainWindow;
        PlayerManager.shared.showPlayerInfo(false);
        bShowBreedTank_ = true;

        rNotificationBG = GUIManager.GetRectAResize(-359, -265, 718, 532, Anchor.eMC);
        rFishShadow_ = GUIManager.GetRectAResize(215, 145, 292, 184, Anchor.eUL);
        rMainRect_ = GUIManager.GetRectAResize(124, -159, 308, 218, Anchor.eMC);
        rArrowUp_ = GUIManager.GetRectAResize(258, -185, 47, 40, Anchor.eMC);
        rArrowDown_ = GUIManager.GetRectAResize(258, 48, 47, 40, Anchor.eMC);

        pBreedTanks_ = TankManager.shared.getBreedTanks();
        pMainTanks_ = TankManager.shared.getMainTanks();

        iMainTankBeginIdx_ = 0;

        pSelectedBreedTankInfo_ = (TankInfo)pBreedTanks_[0];
        ChangeBreedUI();

        FishManager.shared.bShowFishInfo_ = false;
        FishManager.shared.hideChildViews();

        BGMManager.shared.playBGM(BGMKey.eBreedingList);

        // The friend tab shows the count with thousands separators, such as "1,234", and is hidden
        // while visiting a friend.
        if (PlayerManager.shared.bVisitFriend_ == false)
        {
            pFriendCountTap_.sTitle_ = FriendManager.shared.getFriendCount().ToString("###,##0");
            pFriendCountTap_.show();
        }
        else
        {
            pFriendCountTap_.hide();
        }
        loadGUIs();
    }

    /// <summary>
    /// Changes the selected breeding tank and rebuilds the panel; null selects the buy panel unless
    /// every tank is owned.
    /// </summary>
    public void setBreedTank(TankInfo pBT)
    {
        pSelectedBreedTankInfo_ = pBT;
        ChangeBreedUI();
    }

    /// <summary>
    /// Shows the self mating window.
    /// </summary>
    public void showSelfMatingWindow()
    {
        iPhase_ = BreedingWindowPhase.eSelfMatingWindow;
        bShowBreedTank_ = true;
        PlayerManager.shared.showPlayerInfo(false);
        pMateFishInfo_ = null;

        rNotificationBG = GUIManager.GetRectAResize(-359, -265, 718, 532, Anchor.eMC);
        rFishShadow_ = GUIManager.GetRectAResize(215, 145, 292, 184, Anchor.eUL);
        rMainRect_ = GUIManager.GetRectAResize(124, -159, 308, 218, Anchor.eMC);
        rArrowUp_ = GUIManager.GetRectAResize(258, -185, 47, 40, Anchor.eMC);
        rArrowDown_ = GUIManager.GetRectAResize(258, 48, 47, 40, Anchor.eMC);

        pBreedTanks_ = TankManager.shared.getBreedTanks();
        pMainTanks_ = TankManager.shared.getMainTanksHaveBreedableFishes();
        pSelectedMainTankInfo_ = (TankInfo)pMainTanks_[0];

        iMainTankBeginIdx_ = 0;

        pCurrTankInfo_ = TankManager.shared.getCurrTankInfo();

        GetBreedableFishInfos();
        InitBreedableObjects();
        duplicateSelectedFish();

        FoodManager.shared.hide();
        MenuManager.shared.hide();
        MenuManager.shared.hideChildViews();
        FishManager.shared.bShowFishInfo_ = false;
        FishManager.shared.hideChildViews();

        BGMManager.shared.playBGM(BGMKey.eBreedingList);

        loadGUIs();
        // The flag is set only after the carousel objects exist, since Update and
        // BreedableFishsSCRView both read the slots once it is true.
        bScrollInitialized_ = true;

        iHeartForStartBreeding_ = getHeartsForBeginBreeding();
    }

    /// <summary>
    /// Queues the breeding-complete notice for a tank. It is skipped if one is already showing or
    /// waiting, or while visiting a friend, and it is delayed while the daily bonus window is open.
    /// The GUI loads even when no window is open, because the notice draws with these styles.
    /// </summary>
    public void showNotificationPopup(TankInfo pT)
    {
        loadGUIs();
        if (bPopNotification_ == true || bPopNotificationWait_ == true || PlayerManager.shared.bVisitFriend_ == true)
        {
            return;
        }

        if (DailyBonusManager.shared != null && DailyBonusManager.shared.isOpened())
        {
            bPopNotificationWait_ = true;
        }
        else
        {
            bPopNotification_ = true;
        }
        pSelectedBreedTankInfo_ = pT;

        if (iPhase_ == BreedingWindowPhase.eNone)
        {
            loadGUIs();
        }
    }

    public bool getBeShowingNotificationPopup()
    {
        return bPopNotification_ || bPopNotificationWait_;
    }

    /// <summary>
    /// Closes the window.
    /// </summary>
    public void closeBreedingWindow()
    {
        bScrollInitialized_ = false;
        InteractionManager.shared.setState(GamePhase.StandBy);
        iPhase_ = BreedingWindowPhase.eNone;
        bShowBreedTank_ = false;
        PlayerManager.shared.showPlayerInfo(true);
        pFriendCountTap_.hide();
        ReleaseAllBreedingDatas();
        MenuManager.shared.setState(MenuState.eStandby);
        BGMManager.shared.playBGM(BGMKey.ePlay);
        closePopups();

        releaseGUIs();
        AquaringManager.UnloadUnusedResources();
    }

    /// <summary>
    /// Same as closeBreedingWindow except the menu state is left alone, so the shop can take over
    /// right after.
    /// </summary>
    public void closeBreedingWindowNoneUI()
    {
        bScrollInitialized_ = false;
        InteractionManager.shared.setState(GamePhase.StandBy);
        iPhase_ = BreedingWindowPhase.eNone;
        bShowBreedTank_ = false;
        PlayerManager.shared.showPlayerInfo(true);
        pFriendCountTap_.hide();
        ReleaseAllBreedingDatas();
        BGMManager.shared.playBGM(BGMKey.ePlay);
        closePopups();

        releaseGUIs();
        AquaringManager.UnloadUnusedResources();
    }

    /// <summary>
    /// Closes the popups.
    /// </summary>
    public void closePopups()
    {
        if (bPopNeedMate_)
        {
            bPopNeedMate_ = false;
        }

        if (bPopNeedMoreHeartForBreeding_)
        {
            bPopNeedMoreHeartForBreeding_ = false;
        }

        if (bPopNeedBreedTank_)
        {
            bPopNeedBreedTank_ = false;
        }

        if (bPopStartBreeding_)
        {
            bPopStartBreeding_ = false;
        }

        if (bPopNeedMoreHeartForSpeedBreeding_)
        {
            bPopNeedMoreHeartForSpeedBreeding_ = false;
        }

        if (bPopSpeedBreeding_)
        {
            bPopSpeedBreeding_ = false;
        }

        if (bPopMoveToMainTank_ == true)
        {
            bSelectedTankIsFull_ = false;
            pMoveToMainTankInfo_ = null;
            bPopMoveToMainTank_ = false;
        }

        if (bSelectedTankIsFull_)
        {
            bSelectedTankIsFull_ = false;
        }

        if (bPopNotification_ == true)
        {
            bPopNotification_ = false;
            texFishShadow_ = null;
            pBabyFishInfo_ = null;
        }

        if (bPopBuyBreedTankByCoin_)
        {
            bPopBuyBreedTankByCoin_ = false;
        }

        if (bPopBuyBreedTankByCash_)
        {
            bPopBuyBreedTankByCash_ = false;
        }

        if (bPopUpgradeBreedTank_)
        {
            bPopUpgradeBreedTank_ = false;
        }

        if (bPopCompleteBreeding_)
        {
            bPopCompleteBreeding_ = false;
        }
    }

    public bool isOpen()
    {
        return !(iPhase_ == BreedingWindowPhase.eNone);
    }

    Rect rNotificationBG = GUIManager.GetRectAResize(-359, -265, 718, 532, Anchor.eMC);

    /// <summary>
    /// Notifications the popup.
    /// </summary>
    /// <param name="iID">I.</param>
    void NotificationPopup(int iID)
    {
        if (texFishShadow_ == null)
        {
            Debug.Log("none tex");
            bPopNotification_ = false;
        }
        if (pBabyFishInfo_ == null)
        {
            Debug.Log("none inf");
            bPopNotification_ = false;
        }

        GUI.BeginGroup(rNotificationBG);

        GUI.Box(texNotificationBG_.rect, string.Empty, texNotificationBG_.guiStyle);
        GUI.DrawTexture(rFishShadow_, texFishShadow_);

        if (GUI.Button(gsbNotificationClose_.rect, string.Empty, gsbNotificationClose_.guiStyle))
        {
            if (QuestManager.shared.actableGUI("breedcomplete_cancel"))
            {
                bPopNotification_ = false;
                texFishShadow_ = null;
                pBabyFishInfo_ = null;
            }
        }

        if (GUI.Button(gsbNotificationOpen_.rect, string.Empty, gsbNotificationOpen_.guiStyle))
        {
            if (QuestManager.shared.actableGUI("breedcomplete_ok"))
            {
                // Opening the baby first closes every other overlay that could cover the breeding
                // screen, then opens that screen if it is closed.
                if (HistoryManager.shared.bShowHistory_ == true)
                {
                    HistoryManager.shared.hideHistroy();
                }

                if (FishManager.shared.bShowFishInfo_ == true)
                {
                    FishManager.shared.hidefishInfo(false);
                }

                if (FishManager.shared.bShowMiniInfo_ == true)
                    FishManager.shared.hideMiniInfo();

                if (FishManager.shared.bShowFollowWindow_ == true)
                    FishManager.shared.hideFollowWindow();

                if (FishManager.shared.bShowCongratulation_ == true)
                    FishManager.shared.hideCongratulation();

                // Close TankSwap View
                if (TankManager.shared.bSwapTank_ == true)
                {
                    TankManager.shared.closeTankSwapView();
                }

                // hide ShopManager
                if (ShopManager.shared.bShowShop_ == true)
                {
                    ShopManager.shared.hide();
                }

                // Close SettingManager
                if (SettingManager.shared.isOpened() == true)
                {
                    SettingManager.shared.hideWindow(false);
                }

                // Close FishListManager
                if (FishListManager.shared.isOpened() == true)
                {
                    FishListManager.shared.hideWindow();
                }

                //FAQ
                if (FAQManager.shared.isOpened() == true)
                {
                    FAQManager.shared.hideWindow();
                }
                //HELP
                if (HelpManager.shared.isOpened() == true)
                {
                    HelpManager.shared.hideWindow();
                }

                //QUEST
                if (QuestManager.shared.bIsShowingQuestWindow_ == true)
                {
                    QuestManager.shared.hideQuestMainWindow();
                }

                if (iPhase_ == BreedingWindowPhase.eNone)
                {
                    MenuManager.shared.showBreedingTank();
                }

                // Open to breeding tank
                TankInfo pTankToOpen = TankManager.shared.getTankInfo(pBabyFishInfo_.sBreedTank_);
                setBreedTank(pTankToOpen);

                // remove breeding complete popup
                hideCompleteBreedingPopup();
            }
        }

        GUI.EndGroup();

        // Drawn outside the group, in window coordinates, over the area of texNotificationAlpha_.
        GUI.Button(texNotificationAlpha_.rect, string.Empty, texNotificationAlpha_.guiStyle);
    }

    /// <summary>
    /// Completes the breeding popup.
    /// </summary>
    public void hideCompleteBreedingPopup()
    {
        if (bPopNotification_ == true)
        {
            bPopNotification_ = false;
            texFishShadow_ = null;
            pBabyFishInfo_ = null;

            if (iPhase_ == BreedingWindowPhase.eNone)
            {
                releaseGUIs();
            }
        }
    }

    /// <summary>
    /// Loads the baby fish shoadow.
    /// </summary>
    void loadBabyFishShoadow()
    {
        texFishShadow_ = (Texture)DataManager.GetResource("GUI/fishlist/shadow_" + pBabyFishInfo_.sBody_, typeof(Texture));
        if (texFishShadow_ == null)
        {
            texFishShadow_ = (Texture)DataManager.GetResource("GUI/fishlist/shadow_Goldfish", typeof(Texture));
        }
    }

    /// <summary>
    /// Buies the green popup.
    /// </summary>
    void BuyBreedTankByCoinPopup(int iID)
    {
        if (pBreedTanks_.Count == 0)
        {
            return;
        }

        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-242, -57, 442, 30, Anchor.eMC),
            GUIManager.GetText("buy_breedingtank"), gsfMC20_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnBuy_.guiStyle))
        {
            bPopBuyBreedTankByCoin_ = false;

            TankPrice tankPrice = (TankPrice)arrBreedTankPrice[pBreedTanks_.Count - 1];

            int iCoin = tankPrice.iCoin_;

            TankManager.shared.buyBreedTank();
            PlayerManager.shared.getCoin(-iCoin);

            string strID = "4_4_" + TankManager.shared.getBreedTankCount().ToString() + "_1";
            J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCoin, strID,
                                        PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, 0);

            pBreedTanks_ = TankManager.shared.getBreedTanks();

            if (pBreedTanks_.Count == iMaxBreedTankCount_)
            {
                pSelectedBreedTankInfo_ = (TankInfo)pBreedTanks_[0];
                ChangeBreedUI();
            }
        }
        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC), string.Empty, pBtnCancel_.guiStyle))
        {
            bPopBuyBreedTankByCoin_ = false;
        }
        GUI.Label(GUIManager.GetRectAResize(-242, 33, 442, 30, Anchor.eMC),
            GUIManager.GetText("buy_breedingtank_with_coin"), gsfMC20_.guiStyle);
    }

    /// <summary>
    /// Cash version of the purchase, priced from the same entry and logged with the cash spent; it
    /// also selects the first tank at the cap.
    /// </summary>
    void BuyBreedTankByCashPopup(int iID)
    {
        if (pBreedTanks_.Count == 0)
        {
            return;
        }

        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-242, -57, 442, 30, Anchor.eMC),
            GUIManager.GetText("buy_breedingtank"), gsfMC20_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnBuy_.guiStyle))
        {
            bPopBuyBreedTankByCash_ = false;

            TankPrice tankPrice = (TankPrice)arrBreedTankPrice[pBreedTanks_.Count - 1];
            int iCash = tankPrice.iCash_;

            TankManager.shared.buyBreedTank();
            PlayerManager.shared.getCash(-iCash);

            string strID = "3_6_" + TankManager.shared.getBreedTankCount().ToString() + "_1";
            J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, strID,
                                        PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, iCash);

            pBreedTanks_ = TankManager.shared.getBreedTanks();

            if (pBreedTanks_.Count == iMaxBreedTankCount_)
            {
                pSelectedBreedTankInfo_ = (TankInfo)pBreedTanks_[0];
                ChangeBreedUI();
            }
        }

        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnCancel_.guiStyle))
        {
            bPopBuyBreedTankByCash_ = false;
        }
        GUI.Label(GUIManager.GetRectAResize(-242, 33, 442, 30, Anchor.eMC),
            GUIManager.GetText("buy_breedingtank_with_ring"), gsfMC20_.guiStyle);
    }

    /// <summary>
    /// Confirms an upgrade of the selected breeding tank: TankManager receives the tank ID and the
    /// coin price for its current level, then the popup closes.
    /// </summary>
    void UpgradeBreedTankPopup(int iID)
    {
        TankInfo pTankInfo = pSelectedBreedTankInfo_;
        if (pSelectedBreedTankInfo_ == null)
        {
            return;
        }

        GUI.Box(texPopupSmall_.rect, string.Empty, texPopupSmall_.guiStyle);
        GUI.Label(GUIManager.GetRectAResize(-242, -57, 442, 30, Anchor.eMC),
            GUIManager.GetText("upgrade_breedingtank_title"), gsfMC20_.guiStyle);

        if (GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC),
            string.Empty, gsUpgrade_.guiStyle))
        {
            TankPrice tankPrice = (TankPrice)arrBreedTankUpgradePrice[pTankInfo.iLevel_ - 1];
            int iPrice = tankPrice.iCoin_;
            TankManager.shared.upgradeBreedTankWithCoin(pSelectedBreedTankInfo_.sID_, iPrice);

            bPopUpgradeBreedTank_ = false;
        }

        if (GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC),
            string.Empty, pBtnCancel_.guiStyle))
        {
            bPopUpgradeBreedTank_ = false;
        }

        GUI.Label(GUIManager.GetRectAResize(-242, 33, 442, 30, Anchor.eMC),
            GUIManager.GetText("upgrade_breedingtank_message"), gsfMC20_.guiStyle);
    }
}
