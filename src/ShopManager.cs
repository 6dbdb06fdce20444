/*
 * Runs the in-game shop as a singleton UIButton that switches between a home menu, catalog pages
 * (sets, discounts, fish, deco, food, cash packs), a gift page, an inventory page and a fish
 * accessory customizer, and draws each page in OnGUI. Every page change goes through setItems,
 * which unloads the textures of the previous lists, fills pItemList_ or the gift or inventory
 * lists from static catalogs and other managers, and loads the new textures. show and hide wrap
 * this with loadGUIs and releaseGUIs. Set and cash pack catalogs are parsed from XML kept in
 * player prefs into static lists. Purchases and popups are driven by bool flags that OnGUI turns
 * into GUI.Window calls, and takeInput freezes the grid while any flag is up; the customizer keeps
 * three preview fish that touch drags in Update shift and that are shown through a render texture.
 */
using System;
using System.Xml;
using System.Collections;
using UnityEngine;
using P31;

/// <summary>
/// bTakeInput_ and pChildViews_ are not declared in this class and come from the UIButton base,
/// along with show, hide and the child view helpers.
/// </summary>
public class ShopManager : UIButton {
	/// <summary>
	/// Set in Awake. Static helpers such as GetAllGiftData write to this instance's gift lists, so
	/// they need the component to have awakened first.
	/// </summary>
	public static ShopManager	shared					= null;
	
	/// <summary>
	/// Master switch for OnGUI: while false, no shop content is drawn, though the child views still
	/// are. show and showGiftShop set it and hide clears it.
	/// </summary>
	public bool					bShowShop_				= false;
	/// <summary>
	/// Lines of the "shop" player-pref string, split on newlines in Start.
	/// </summary>
	public ArrayList			pMessages_;
	
	/// <summary>
	/// Child button groups, one per shop section; the show* section methods toggle them to switch
	/// which section's controls are visible.
	/// </summary>
	public UIButton				pHome_;
	public UIButton				pMain_;
	public UIButton				pSpecial_;
	public UIButton				pFish_;
	public UIButton				pDeco_;
	public UIButton				pFood_;
	public UIButton				pCash_;
	public UIButton				pCustomize_;
	public UIButton				pInventory_;

	/// <summary>
	/// FishInfo entries for the inventory page. Every setItems and hide unloads their textures and
	/// empties the list.
	/// </summary>
	public ArrayList			pInventoryFishList_		= new ArrayList();
	/// <summary>
	/// DecoInfo entries for the inventory page, handled the same way as the fish list.
	/// </summary>
	public ArrayList			pInventoryDecoList_		= new ArrayList();	
	
	/// <summary>
	/// Current page. OnGUI switches on it, and setItems compares the old value with the new phase
	/// to decide whether customize preview fish must be built or destroyed.
	/// </summary>
	public ShopPhase			iShopPhase_				= ShopPhase.eHome;

	// Texture
	public UIStyle				pWindowStyle_;
	public UIStyle				pShopTitleStyle_;
	public UIStyle				pCustomizeTitleStyle_;
	public UIStyle				pInventoryTitleStyle_;
	public UIStyle				pBackground_;
	public UIStyle				pFishBtnStyle_ ;
	public UIStyle				pDecoBtnStyle_;
	public UIStyle				pDecoDescStyleA_;
	public UIStyle				pDecoDescStyleAB_;
	public UIStyle				pDecoDescStyleN_;
	public UIStyle				pDecoDescStyleNB_;
	public UIStyle				pFishCanBuyPriceStyle_;
	public UIStyle				pFishCanBuyCashPriceStyle_;
	public UIStyle				pFishCannotBuyPriceStyle_;
	public UIStyle				pItemCanBuyCashPriceStyle_;
	public UIStyle				pItemCannotBuyPriceStyle_;
	public UIStyle				pTextWhite16MC_;
	public UIStyle				pTextWhite16ML_;
	public UIStyle				pSpecialStyle_;
	public UIStyle				pFishStyle_;
	public UIStyle				pDecoStyle_;
	public UIStyle				pCashStyle_;
	public UIStyle				pCustomizeStyle_;
	public UIStyle				pFoodStyle_;
	public UIStyle				pCoinImage_;
	public UIStyle				pCashImage_;
	public UIStyle				pLockStyle_;

	/// <summary>
	/// Items of the current catalog page. The element type depends on the phase (SetData, FishData,
	/// DecoData, FoodData, CashData or AccData), and OnGUI casts to it in each page's foreach.
	/// </summary>
	public ArrayList			pItemList_;
	/// <summary>
	/// Raised when an item cannot fit in the current tank. It opens the tank-full popup and makes
	/// takeInput return false until the popup is closed.
	/// </summary>
	public bool					bShowFullAlert_			= false;
	public UIStyle				pCloseBtnStyle_;
	/// <summary>
	/// Screen rects of the customize arrows. Each click shifts the preview fish by 0.8 of iObjGap_,
	/// which is 8 units and more than the 5-unit threshold that swaps to the neighbouring fish.
	/// </summary>
	private Rect				rArrowUp_				= GUIManager.GetRectAResize(-285, -190 + 5, 47, 40, Anchor.eMC);
	private Rect				rArrowDown_				= GUIManager.GetRectAResize(-285, 105 - 5, 47, 40, Anchor.eMC);

	// deco
	public bool					bScrolled_				= false;
	/// <summary>
	/// Horizontal offset of the item grid. setItems resets it to zero, and Update and OnGUI feed it
	/// by reference to UIView.UpdateScroll and BeginScrollView.
	/// </summary>
	public Vector2				vScrollPos_				= Vector2.zero;

	/// <summary>
	/// OnGUI rebuilds this with the same arguments on every event, so the initial value only
	/// matters for Update calls that run before the first OnGUI.
	/// </summary>
	private Rect				cScrollViewRect			= GUIManager.GetRectAResize(-440, -193, 854, 415, Anchor.eMC);
	/// <summary>
	/// OnGUI sets this to (292, 189) on every event before any layout, so cells are placed 189 high
	/// with a 10 gap, and the 198 here is never used for layout.
	/// </summary>
	private Vector2				vButtonSize				= new Vector2(292, 198);


	public float				fTimer_					= 0;

	public UIStyle				pRemoveBtnStyle_;
	public UIStyle				pBuyBtnStyle_;
	public UIStyle				pBuySBtnStyle_;
	public UIStyle				pCancelBtnStyle_;
	public UIStyle				pPrevBtnStyle_;
	public UIStyle				pNextBtnStyle_;
	public UIStyle				pTankFishInfoStyle_;
	public UIStyle				pSubWindowStyle_;
	public UIStyle				pDescStyle_;
	public UIStyle				pCustBoxBGTex_;
	public UIStyle				pCustBoxTex_;
	public UIStyle				pNanumWhite32MC_;
	public UIStyle				pCustomCancel_;
	public UIStyle				pFontColorW_;
	public UIStyle				pFontColorOffW_;
	
	/// <summary>
	/// Popup flags. Each one opens a GUI.Window in OnGUI and makes takeInput return false until
	/// that window's button clears it.
	/// </summary>
	public bool					bShowBuyAccWindow_		= false;
	public bool					bShowNeedCash_			= false;
	public bool					bShowNoFishInThisTank_	= false;
	public bool					bShowBuyHeartWindow_	= false;

	/// <summary>
	/// Accessory shown in the customize panel. setItems sets it to the first entry of the accessory
	/// list, and prevAcc and nextAcc step through the list from there.
	/// </summary>
	public AccData				pCurrAcc_				= null;
	
	
	/// <summary>
	/// Its target texture is set to rtexCustomize_ and the camera activated in loadGUIs;
	/// releaseGUIs undoes both.
	/// </summary>
	public  Camera				BreedingCamera;
	/// <summary>
	/// Temporary 512x512 render texture taken in loadGUIs and returned in releaseGUIs;
	/// OnGUICustomizeFishesSCRView draws it inside rMainRect_.
	/// </summary>
	public RenderTexture		rtexCustomize_;
	
	/// <summary>
	/// Area, in GUI coordinates, where drags rotate or scroll the preview fish; it is also the
	/// group rect the render texture is drawn into.
	/// </summary>
	private Rect 				rMainRect_ = GUIManager.GetRectAResize(40, 162, 350, 270, Anchor.eUL);
	/// <summary>
	/// Index into pCustomizeFishInfos_ of the fish being customized. It wraps at both ends while
	/// scrolling and goes back to 0 if it is out of range when the list is rebuilt.
	/// </summary>
	private int					iCurr_;
	
	/// <summary>
	/// True between a touch Began and its Ended. While false, the preview fish coast on vSwapSpeed_
	/// or ease back to iScrollCenter_.
	/// </summary>
	private bool				bScrollTouched_		= false;
	/// <summary>
	/// FishInfo and preview object of the fish in the middle slot; accessory previews and purchases
	/// act on these two.
	/// </summary>
	public FishInfo				pCurrentFishInfo_ 	= null;
	public GameObject			pCurrentFish_ 	 	= null;
	/// <summary>
	/// Fish of the current tank that can be customized: each fish whose data kind does not contain
	/// "Baby".
	/// </summary>
	public ArrayList			pCustomizeFishInfos_	= new ArrayList();
	/// <summary>
	/// Three preview objects. Slot 1 is the current fish at the scroll center, slot 0 the previous
	/// list entry one iObjGap_ above it, and slot 2 the next entry one iObjGap_ below it.
	/// </summary>
	public GameObject[]			pCustomizeFishes_	= new GameObject[3];
	
	/// <summary>
	/// Accessories picked but not yet bought, one per slot; null means nothing is pending for that
	/// slot. Their store prices add up to the total on the customize buy button.
	/// </summary>
	private AccData				pTempEye_ 	 	= null;
	private AccData				pTempHead_ 	 	= null;
	private AccData				pTempMouth_ 	= null;
	private AccData				pTempGlasses_ 	= null;

	/// <summary>
	/// Vertical spacing, in world units, between the three preview fish.
	/// </summary>
	private int					iObjGap_	 				= 10;
	/// <summary>
	/// World y where the current preview fish rests. It swaps with a neighbour once it moves more
	/// than iObjGap_/2 = 5 units away, that is below 3 or above 13.
	/// </summary>
	private int					iScrollCenter_				= 8;
	
	/// <summary>
	/// Set once the preview fish exist. Update and OnGUI skip customize scrolling and drawing until
	/// then, and DestroyAllCustomizeObjects clears it again.
	/// </summary>
	private bool				bScrollInitialized_			= false;
	
	/// <summary>
	/// Public copies of the current fish's y, the center and the gap, refreshed by every
	/// UpdateFishPositions call.
	/// </summary>
	public float				fCustY_						= 0;
	public float				fCustYCenter_				= 0;
	public float				fCustGap_					= 0;
	
	/// <summary>
	/// Food chosen in drawFoodItem and confirmed or cancelled in showBuyFoodWindow.
	/// </summary>
	private FoodData			pFoodForBuying_				= null;
	
	private bool				bShowBuyFoodWindow_			= false;
	
	/// <summary>
	/// Heart pack chosen on the cash page and confirmed or cancelled in showBuyHeartWindow.
	/// </summary>
	private CashData			pHeartForBuying_			= null;
	
	/// <summary>
	/// Style used for the invisible buttons laid over the customize arrow sprites.
	/// </summary>
	public GUIStyle				pEmpty_;
	/// <summary>
	/// Image drawn for present coin entries in the inventory; initGUIs assigns it only when the
	/// language is English.
	/// </summary>
	public Texture2D			pPresentCoin_;
	public Texture2D			pTapBtnNew_;
	public Texture2D			pTapBtnDiscount_;
	public Texture2D			pItemNew_;
	public UIStyle				pShopSale_;
	public UIStyle				pShopSet_;
	public UIStyle				pSaleIconImage_;

	public bool					bBillingIsHome_				= false;

	/// <summary>
	/// Scroll velocity passed by reference to UIView.UpdateScroll on every Update; initScroll
	/// zeroes it together with the position.
	/// </summary>
	public Vector2				vScrollAccel_				= Vector2.zero;
	/// <summary>
	/// Sum of the vertical drag deltas during one touch. It is zeroed when a touch begins and when
	/// the preview fish settle.
	/// </summary>
	private Vector2				vTotalScrolledPos_			= Vector2.zero;
	/// <summary>
	/// Release speed of the last customize drag, set to a quarter of the swipe speed. Its y decays
	/// by 300 per second while it is beyond ±100.
	/// </summary>
	private Vector2				vSwapSpeed_					= Vector2.zero;
	
	/// <summary>
	/// Set through setNeedToUpdateItemList. The inventory page then calls setItems at the end of
	/// its draw, so the lists are rebuilt outside the item loops.
	/// </summary>
	private bool				bNeedToUpdateItemList_		= false;
	
	/// <summary>
	/// Arrow textures for the customize scroll; loaded in loadGUIs and dropped in releaseGUIs.
	/// </summary>
	private Texture				texArrowUp_					= null;
	private Texture				texArrowDown_				= null;
	
	/// <summary>
	/// Publishes this instance in Awake, which runs before any Start in the scene, so other
	/// components can reach the shop from their own Start.
	/// </summary>
	private void Awake()
	{
		shared = this;
	}
	
	private void Start()
	{
		init();
 
		// The stored string is split on newlines, one entry per line; an empty string still yields
		// a single empty entry.
		string sMessage = LoadingManager.GetPlayerPrefString("shop");
		string[] sMessages = sMessage.Split('\n');

		pMessages_ = new ArrayList(sMessages);
		
		// UI
		initGUIs();
	}
	
	/// <summary>
	/// Fetches style handles by name from GUIManager without loading their textures. loadGUIs and
	/// releaseGUIs later load and free these same handles, so this must run first, as Start does.
	/// </summary>
	public void initGUIs()
	{
		// for shop
		pWindowStyle_				= GUIManager.shared.getUIStyle("s_pop_bg");
		pSpecialStyle_				= GUIManager.shared.getUIStyle("s_shop_btn_special");
		pFishStyle_					= GUIManager.shared.getUIStyle("s_shop_btn_fish");
		pDecoStyle_					= GUIManager.shared.getUIStyle("s_shop_btn_deco");
		pCashStyle_					= GUIManager.shared.getUIStyle("s_shop_btn_cash");
		pCustomizeStyle_			= GUIManager.shared.getUIStyle("s_shop_btn_customize");
		pFoodStyle_					= GUIManager.shared.getUIStyle("s_shop_btn_food");
		pGiftTitleStyle_			= GUIManager.shared.getUIStyle("s_shop_gift_title");
		pShopTitleStyle_			= GUIManager.shared.getUIStyle("s_shop_title");
		pCustomizeTitleStyle_		= GUIManager.shared.getUIStyle("s_shop_cust_title");
		pInventoryTitleStyle_		= GUIManager.shared.getUIStyle("s_shop_inventory_title");

		// item screen
		pBackground_				= GUIManager.shared.getUIStyle("s_background");
		pFishBtnStyle_				= GUIManager.shared.getUIStyle("s_shop_item_btn");
		
		pDecoBtnStyle_				= GUIManager.shared.getUIStyle("s_shop_deco_btn");
		pDecoDescStyleA_			= GUIManager.shared.getUIStyle("s_shop_deco_desc_a");
		pDecoDescStyleAB_			= GUIManager.shared.getUIStyle("s_shop_deco_desc_ab");
		pDecoDescStyleN_			= GUIManager.shared.getUIStyle("s_shop_deco_desc_n");
		pDecoDescStyleNB_			= GUIManager.shared.getUIStyle("s_shop_deco_desc_nb");
		pFishCanBuyPriceStyle_ 		= GUIManager.shared.getUIStyle("s_ascii20WhiteML");
		pFishCanBuyCashPriceStyle_ 	= GUIManager.shared.getUIStyle("s_ascii20YellowML");
		pFishCannotBuyPriceStyle_	= GUIManager.shared.getUIStyle("s_ascii20RedML");
		pItemCanBuyCashPriceStyle_ 	= GUIManager.shared.getUIStyle("s_ascii20YellowMC");
		pItemCannotBuyPriceStyle_	= GUIManager.shared.getUIStyle("s_ascii20RedMC");
		pTextWhite16MC_				= GUIManager.shared.getUIStyle("s_nanum16WhiteMC");
		pTextWhite16ML_				= GUIManager.shared.getUIStyle("s_nanum16WhiteML");
		
		pCoinImage_					= GUIManager.shared.getUIStyle("s_coin");
		pCashImage_					= GUIManager.shared.getUIStyle("s_ring");
		pLockStyle_					= GUIManager.shared.getUIStyle("s_lockstyle");
		
		// subwindow
		pCloseBtnStyle_				= GUIManager.shared.getUIStyle("s_btn_close");
		pBuySBtnStyle_				= GUIManager.shared.getUIStyle("s_btn_buy");
		pCancelBtnStyle_			= GUIManager.shared.getUIStyle("s_btn_cancel");
		pPrevBtnStyle_				= GUIManager.shared.getUIStyle("s_btn_left");
		pNextBtnStyle_				= GUIManager.shared.getUIStyle("s_btn_right");
		pDescStyle_					= GUIManager.shared.getUIStyle("s_nanum20WhiteMC");
		pTankFishInfoStyle_			= GUIManager.shared.getUIStyle("s_nanum20WhiteML");
		pSubWindowStyle_			= GUIManager.shared.getUIStyle("s_pop_bg_sc2");
		
		// customize
		pCustBoxBGTex_				= GUIManager.shared.getUIStyle("s_shop_cust_box_bg");
		pCustBoxTex_				= GUIManager.shared.getUIStyle("s_shop_cust_box_area");
		pBuyBtnStyle_				= GUIManager.shared.getUIStyle("s_btn_buyall");
		pRemoveBtnStyle_			= GUIManager.shared.getUIStyle("s_btn_return");
		pNanumWhite32MC_			= GUIManager.shared.getUIStyle("s_nanum32WhiteMC");
		pCustomCancel_				= GUIManager.shared.getUIStyle("s_custom_cancel");
		
		pShopSale_					= GUIManager.shared.getUIStyle("s_shop_sale_item");
		pShopSet_					= GUIManager.shared.getUIStyle("s_shop_set_item");
		pSaleIconImage_				= GUIManager.shared.getUIStyle("s_SaleIconImage");
		pFontColorW_				= GUIManager.shared.getUIStyle("s_nanum20WhiteUL");
		pFontColorOffW_				= GUIManager.shared.getUIStyle("s_nanum16WhiteUL");
		
		// The present coin image is assigned only for English; in other languages pPresentCoin_
		// keeps whatever value it already had.
		if(GUIManager.iLan_ == Language.eEn)
		{
			pPresentCoin_ = (Texture2D)Resources.Load("English/eng_presentcoin_img");
		}
		
		pGiftPostBtn_				= GUIManager.shared.getUIStyle("s_gift_post_btn");
		pGiftSuccessTitleBG_		= GUIManager.shared.getUIStyle("s_fishname");
		pGiftSuccessTitleText_		= GUIManager.shared.getUIStyle("s_gift_success_title_text");
		pGiftFailTitleText_			= GUIManager.shared.getUIStyle("s_gift_fail_title_text");
		pGiftThankTitleText_		= GUIManager.shared.getUIStyle("s_gift_thank_complete_title_text");
	}
	
	/// <summary>
	/// Loads every style fetched in initGUIs, takes the render texture, points the preview camera
	/// at it and loads the arrow textures. show and showGiftShop call it, and hide undoes it
	/// through releaseGUIs.
	/// </summary>
	public void loadGUIs()
	{
		// for shop
		pWindowStyle_.load();
		pSpecialStyle_.load();
		pFishStyle_.load();
		pDecoStyle_.load();
		pCashStyle_.load();
		pCustomizeStyle_.load();
		pFoodStyle_.load();
		pShopTitleStyle_.load();
		pCustomizeTitleStyle_.load();
		pInventoryTitleStyle_.load();
		
		// item screen
		pBackground_.load();
		pFishBtnStyle_.load();
		pDecoBtnStyle_.load();
		pDecoDescStyleA_.load();
		pDecoDescStyleAB_.load();
		pDecoDescStyleN_.load();
		pDecoDescStyleNB_.load();
		pFishCanBuyPriceStyle_.load();
		pFishCanBuyCashPriceStyle_.load();
		pFishCannotBuyPriceStyle_.load();
		pItemCanBuyCashPriceStyle_.load();
		pItemCannotBuyPriceStyle_.load();
		pTextWhite16MC_.load();
		pTextWhite16ML_.load();
		
		pCoinImage_.load();
		pCashImage_.load();
		pLockStyle_.load();
		
		// subwindow
		pCloseBtnStyle_.load();
		pRemoveBtnStyle_.load();
		pBuyBtnStyle_.load();
		pBuySBtnStyle_.load();
		pCancelBtnStyle_.load();
		pPrevBtnStyle_.load();
		pNextBtnStyle_.load();
		pDescStyle_.load();
		pTankFishInfoStyle_.load();
		pSubWindowStyle_.load();
		
		// customize
		pCustBoxBGTex_.load();
		pCustBoxTex_.load();
		pNanumWhite32MC_.load();
		pCustomCancel_.load();
		
		pShopSale_.load();
		pShopSet_.load();
		pSaleIconImage_.load();
		pFontColorW_.load();
		pFontColorOffW_.load();
		pGiftTitleStyle_.load();
	
		// Depth 16 gives the preview camera a depth buffer for the 3D fish. The texture is a
		// temporary one and goes back with ReleaseTemporary in releaseGUIs.
		rtexCustomize_ = RenderTexture.GetTemporary(512, 512, 16, RenderTextureFormat.ARGB32);
		rtexCustomize_.anisoLevel = 0;
		rtexCustomize_.isPowerOfTwo = true;
		
		// From here on, the camera renders into the texture that the customize page draws as a GUI
		// image.
		BreedingCamera.targetTexture = rtexCustomize_;
		BreedingCamera.gameObject.SetActive(true);
		
		texArrowUp_ = (Texture)DataManager.GetResource("GUI/common/arrow_up", typeof(Texture));
		texArrowDown_ = (Texture)DataManager.GetResource("GUI/common/arrow_down", typeof(Texture));
		
		pGiftPostBtn_.load();
		pGiftSuccessTitleBG_.load();
		pGiftSuccessTitleText_.load();
		pGiftFailTitleText_.load();
		pGiftThankTitleText_.load();
	}
	
	/// <summary>
	/// Mirrors loadGUIs group by group: it frees every style, detaches and disables the camera,
	/// returns the render texture and drops the arrow textures.
	/// </summary>
	public void releaseGUIs()
	{
		// for shop
		pWindowStyle_.release();
		pSpecialStyle_.release();
		pFishStyle_.release();
		pDecoStyle_.release();
		pCashStyle_.release();
		pCustomizeStyle_.release();
		pFoodStyle_.release();
		pShopTitleStyle_.release();
		pCustomizeTitleStyle_.release();
		pInventoryTitleStyle_.release();
		
		// item screen
		pBackground_.release();
		pFishBtnStyle_.release();
		pDecoBtnStyle_.release();
		pDecoDescStyleA_.release();
		pDecoDescStyleAB_.release();
		pDecoDescStyleN_.release();
		pDecoDescStyleNB_.release();
		pFishCanBuyPriceStyle_.release();
		pFishCanBuyCashPriceStyle_.release();
		pFishCannotBuyPriceStyle_.release();
		pItemCanBuyCashPriceStyle_.release();
		pItemCannotBuyPriceStyle_.release();
		pTextWhite16MC_.release();
		pTextWhite16ML_.release();
		
		pCoinImage_.release();
		pCashImage_.release();
		pLockStyle_.release();
		
		// subwindow
		pCloseBtnStyle_.release();
		pRemoveBtnStyle_.release();
		pBuyBtnStyle_.release();
		pBuySBtnStyle_.release();
		pCancelBtnStyle_.release();
		pPrevBtnStyle_.release();
		pNextBtnStyle_.release();
		pDescStyle_.release();
		pTankFishInfoStyle_.release();
		pSubWindowStyle_.release();
		
		// customize
		pCustBoxBGTex_.release();
		pCustBoxTex_.release();
		pNanumWhite32MC_.release();
		pCustomCancel_.release();
		
		pShopSale_.release();
		pShopSet_.release();
		pSaleIconImage_.release();
		pFontColorW_.release();
		pFontColorOffW_.release();
		pGiftTitleStyle_.release();
		
		// The camera is detached before the texture is returned, so it never targets a released
		// render texture.
		BreedingCamera.targetTexture = null;
		BreedingCamera.gameObject.SetActive(false);
		
		RenderTexture.ReleaseTemporary(rtexCustomize_);
		rtexCustomize_ = null;

		texArrowUp_ = null;
		texArrowDown_ = null;
		
		pGiftPostBtn_.release();
		pGiftSuccessTitleBG_.release();
		pGiftSuccessTitleText_.release();
		pGiftFailTitleText_.release();
		pGiftThankTitleText_.release();
	}
	
	/// <summary>
	/// Runs every frame, whether or not the shop is showing. It refreshes the input gate, then
	/// handles the customize drag (which returns early outside customize pages), then updates the
	/// grid scroll, which stays frozen while a popup is open.
	/// </summary>
	private void Update()
	{
		bTakeInput_ = takeInput();
		UpdateCustomizeFishesSCRView();
		UIView.UpdateScroll(cScrollViewRect, ref vScrollPos_, ref vScrollAccel_, !bTakeInput_);
	}
	
	/// <summary>
	/// Resets the grid scroll position and its velocity together.
	/// </summary>
	private void initScroll()
	{
		vScrollPos_ = Vector2.zero;
		vScrollAccel_ = Vector2.zero;
	}
	
	public void showAD()
	{
		AdManager.ShowBanner();
	}
	
	public void hideAD()
	{
		AdManager.HideBanner();
	}
	
	/// <summary>
	/// Opens the shop at the home page. The section groups are shown through showChildViews before
	/// showMain hides all of them but pMain_; style textures are loaded last.
	/// </summary>
	public override void show()
	{
		bShowShop_ = true;
		
		MenuManager.shared.hide();
		base.show();
		
		base.showChildViews();
		showMain();

		PlayerManager.shared.showPlayerInfo(false);
		
		BGMManager.shared.playBGM(BGMKey.eShop);
		
		loadGUIs();
	}
	
	/// <summary>
	/// Closes the shop and returns the game to standby. It clears the shop and gift flags, restores
	/// the menu, player info and play music, destroys the preview fish, releases the styles and
	/// every list's textures, and closes all popups.
	/// </summary>
	public override void hide()
	{
		bIsGiftShop_ = false;
		bShowShop_ = false;
		
		base.hide();
		hideChildViews();
		
		PlayerManager.shared.showPlayerInfo(true);
		
		MenuManager.shared.setState(MenuState.eStandby);
		MenuManager.shared.bMenuDraw_ = true;
		
		InteractionManager.shared.setState(GamePhase.StandBy);
		
		BGMManager.shared.playBGM(BGMKey.ePlay);

		// The preview fish are destroyed before releaseGUIs returns the render texture they are
		// shown in.
		DestroyAllCustomizeObjects();
		
		// release UI
		releaseGUIs();
		
		// unload item textures
		// loaded by setItems()
		if(pItemList_!=null)
		{
			// Same unload-and-clear pass that setItems runs on a page change, so no item texture
			// stays loaded after the shop closes.
			foreach(ItemData pI in pItemList_)
			{
				pI.unloadImage();
			}
			pItemList_.Clear();
		}

		if(pGiftCashList_!=null)
		{
			foreach(ItemData pG in pGiftCashList_)
			{
				pG.unloadImage();
			}
			pGiftCashList_.Clear();
		}

		if(pGiftFoodList_!=null)
		{
			foreach(ItemData pG in pGiftFoodList_)
			{
				pG.unloadImage();
			}
			pGiftFoodList_.Clear();
		}

		if(pGiftSetList_!=null)
		{
			foreach(ItemData pG in pGiftSetList_)
			{
				pG.unloadImage();
			}
			pGiftSetList_.Clear();
		}

		if(pGiftDecoList_!=null)
		{
			foreach(ItemData pG in pGiftDecoList_)
			{
				pG.unloadImage();
			}
			pGiftDecoList_.Clear();
		}

		if(pInventoryFishList_!=null)
		{
			foreach(FishInfo pFI in pInventoryFishList_)
			{
				pFI.pData_.unloadImage();	
			}
			pInventoryFishList_.Clear();
		}
		
		if(pInventoryDecoList_!=null)
		{
			foreach(DecoInfo pDI in pInventoryDecoList_)
			{
				pDI.pData_.unloadImage();
			}
			pInventoryDecoList_.Clear();
		}
		
		// The shop's own popup flags are reset so that none of them reappears the next time the
		// shop opens.
		bShowFullAlert_			= false;
		bShowBuyAccWindow_		= false;
		bShowNeedCash_			= false;
		bShowNoFishInThisTank_	= false;
		bShowBuyFoodWindow_		= false;
		bShowBuyHeartWindow_	= false;
		
		// Runs after all the textures above were unloaded, so the freed assets can be collected.
		AquaringManager.UnloadUnusedResources();
		hideAD();
	}
	
	/// <summary>
	/// Returns to the home page: clears the gift flag, sets the phase, shows only the main group
	/// and shows the banner ad. It does not call setItems, so the last page's lists stay loaded
	/// until the next page change or hide.
	/// </summary>
	public void showMain()
	{
		bIsGiftShop_ = false;
		Debug.Log("Gift Shop : " + bIsGiftShop_);
		
		iShopPhase_ = ShopPhase.eHome;

		pHome_.hide();
		pMain_.show();
		pSpecial_.hide();
		pFish_.hide();
		pDeco_.hide();
		pFood_.hide();
		pCash_.hide();
		pCustomize_.hide();
		
		pInventory_.hideChildViews();
		showAD();
	}
	
	/// <summary>
	/// Only switches the visible groups, here showing pFish_ together with pSpecial_. The list on
	/// screen comes from the page methods further down, which call setItems.
	/// </summary>
	public void showSpecialShop()
	{
		pHome_.show();
		pMain_.hide();
		pSpecial_.show();pSpecial_.showChildViews();
		pFish_.show();
		pDeco_.hide();
		pFood_.hide();
		pCash_.hide();
		pCustomize_.hide();
		
		pInventory_.hideChildViews();
		
		Debug.Log("specialShop");
		hideAD();
	}
	
	/// <summary>
	/// Same group toggle for the fish section; each section page hides the banner ad that the home
	/// page shows.
	/// </summary>
	public void showFishShop()
	{
		Debug.Log("showFishShop!!!");
		pHome_.show();
		pMain_.hide();
		pSpecial_.hide();
		pFish_.show();pFish_.showChildViews();
		pDeco_.hide();
		pFood_.hide();
		pCash_.hide();
		pCustomize_.hide();
		
		pInventory_.hideChildViews();
		
		Debug.Log("fish shop");
		hideAD();
	}
	
	public void showDecoShop()
	{
		pHome_.show();
		pMain_.hide();
		pSpecial_.hide();
		pFish_.hide();
		pDeco_.show();pDeco_.showChildViews();
		pFood_.hide();
		pCash_.hide();
		pCustomize_.hide();
		
		pInventory_.hideChildViews();
		
		Debug.Log("Deco Shop");
		hideAD();
	}
	
	public void showFoodShop()
	{
		pHome_.show();
		pMain_.hide();
		pSpecial_.hide();
		pFish_.hide();
		pDeco_.hide();
		pFood_.show();pFood_.showChildViews();
		
		pInventory_.hideChildViews();
		
		pCash_.hide();
		
		Debug.Log("Food Shop");
		hideAD();
	}
	
	public void showCashShop()
	{
		pHome_.show();
		pMain_.hide();
		pSpecial_.hide();
		pFish_.hide();
		pDeco_.hide();
		pFood_.hide();
		pCash_.show();pCash_.showChildViews();
		
		pInventory_.hideChildViews();
		
		pCustomize_.hide();
		
		Debug.Log("Cash Shop");
		hideAD();
	}
	
	/// <summary>
	/// True only while the gift page is open. The click handlers in drawDecoItem and drawFoodItem
	/// check it to open a gift popup instead of a purchase.
	/// </summary>
	public bool bIsGiftShop_ = false;	
	/// <summary>
	/// Opens the shop straight into the gift page without going through show. The lists are built
	/// first by setItems(eGiftItem); then only the child view named "Close" is shown, textures are
	/// loaded and every section group is hidden.
	/// </summary>
	public void showGiftShop()
	{
		bIsGiftShop_ = true;
		Debug.Log("Gift Shop : " + bIsGiftShop_);

		// setItems clears the four gift lists and refills them from PlayerManager.pGiftDatas_;
		// iShopPhase_ is then set again below.
		setItems(ShopPhase.eGiftItem);
		
		bShowShop_ = true;
		
		MenuManager.shared.hide();
		base.showChildView("Close");

		PlayerManager.shared.showPlayerInfo(false);
		
		BGMManager.shared.playBGM(BGMKey.eShop);
		
		loadGUIs();
	
		iShopPhase_ = ShopPhase.eGiftItem;

		pInventory_.hide();
		pInventory_.hideChildViews();
		
		pHome_.hide();
		pMain_.hide();
		pSpecial_.hide();
		pFish_.hide();
		pDeco_.hide();
		pFood_.hide();
		pCustomize_.hide();
		
		hideAD();
	}
	
	/// <summary>
	/// Gift page lists filled by GetAllGiftData. Set and cash pack entries are drawn with their
	/// gift price, while food and deco entries go through the normal item drawers.
	/// </summary>
	public ArrayList pGiftCashList_		= new ArrayList();
	public ArrayList pGiftFoodList_		= new ArrayList();
	public ArrayList pGiftSetList_		= new ArrayList();
	public ArrayList pGiftDecoList_		= new ArrayList();
	
	/// <summary>
	/// Builds the gift lists from the visible entries of pGiftData, matching them by display name
	/// against the deco, food, set and cash catalogs. Deco and food match only when they are bought
	/// with cash. Sets take their gift price from the gift entry by overwriting iAmount_ on the
	/// shared catalog object; cash packs are copied and the copy carries the gift price in
	/// iAmount_. A name that appears twice in the gift data adds the
	/// same item twice.
	/// </summary>
	public static void GetAllGiftData( ArrayList pGiftData )
	{
		// Visible gift entries are compacted first, so the first iCount slots of the two arrays
		// hold names and ring prices in the same order. For example, three entries with the second
		// one hidden leave the first and third in slots 0 and 1, with iCount 2.
		int iCount = 0;
		
		string[]		pGiftName		= new string[pGiftData.Count];
		int[]			pGiftPrice		= new int[pGiftData.Count];
		
		foreach( GiftItemData pG in pGiftData )
		{
			if(pG.bVisible_)
			{
				pGiftName[iCount] 		= pG.sName_; 
				pGiftPrice[iCount]		= pG.iPriceRing_;
				iCount = iCount + 1;
			}
		}
		
		// Each catalog is matched against every compacted gift name, so the output keeps catalog
		// order rather than gift order, and the cost is the catalog size times iCount.
		foreach(DecoData pD in DecoManager.pDecoDatas_)
		{
			for(int i=0; i<iCount; i++)
			{
				if(  pD.sName_ == pGiftName[i] && pD.bCash_ == true )
				{
					// A list is recreated only if its field is null; otherwise the gift lists that
					// setItems has just cleared are reused.
					if( shared.pGiftDecoList_ == null )
					{
						shared.pGiftDecoList_ = new ArrayList();	
					}
					
					shared.pGiftDecoList_.Add(pD);
				}
			}
		}		
			
		foreach(FoodData pF in PlayerManager.pFoodDatas_)
		{
			for(int i=0; i<iCount; i++)
			{
				if(  pF.sName_ == pGiftName[i] && pF.bCash_ == true )
				{
					if( shared.pGiftFoodList_ == null )
					{
						shared.pGiftFoodList_ = new ArrayList();	
					}
					
					shared.pGiftFoodList_.Add(pF);
				}
			}
		}

		foreach(SetData pS in pSetData_)
		{
			for(int i=0; i<iCount; i++)
			{
				if( pS.sName_ == pGiftName[i])
				{
					if( shared.pGiftSetList_ == null )
					{
						shared.pGiftSetList_ = new ArrayList();		
					}
					
					pS.iAmount_ = pGiftPrice[i];
					shared.pGiftSetList_.Add(pS);
				}
			}
		}
		
		foreach(CashData pC in pCashData_)
		{
			for(int i=0; i<iCount; i++)
			{
				if( pC.sName_ == pGiftName[i])
				{
					Debug.Log( "pC.sName : " + pC.sName_ + "     /   giftName : " + pGiftName[i] );
					if( shared.pGiftCashList_ == null )
					{
						shared.pGiftCashList_ = new ArrayList();		
					}
					
					// A fresh CashData is built field by field, so the gift price written to
					// iAmount_ leaves the pCashData_ entry used by the cash page unchanged.
					CashData pGC = new CashData();
					pGC.iItemType_ = pC.iItemType_;
					pGC.bAvailable_ = pC.bAvailable_;
					pGC.sName_ = pC.sName_;
					pGC.sProductID_ = pC.sProductID_;
					pGC.sContentID_ = pC.sContentID_;
					pGC.sImageName_ = pC.sImageName_;
					pGC.iTier_ = pC.iTier_;
					pGC.iAmount_ = pGiftPrice[i];
					shared.pGiftCashList_.Add(pGC);
				}
			}
		}

	}
	
	/// <summary>
	/// Flags for the gift confirmation popup and the gift result popup drawn in OnGUI; bGiftResult_
	/// chooses between the success and failure text.
	/// </summary>
	public bool 				bGiftIsOKPopup_ = false;
	public bool 				bGiftSuccessPopup_ = false;
	public bool					bGiftResult_ = false;
	
 	public UIStyle 				pGiftPostBtn_;
	public UIStyle 				pGiftSuccessTitleBG_;
	public UIStyle 				pGiftSuccessTitleText_;
	public UIStyle 				pGiftFailTitleText_;
	public UIStyle				pGiftThankTitleText_;
	public UIStyle 				pGiftTitleStyle_;	
	
	public bool				bGetGiftComplete_		= false;
	/// <summary>
	/// Scratch values written by isItemVisible on each call: the tested column's left edge and the
	/// visible range it was tested against.
	/// </summary>
	public float				fX						= 0;
	public float				fStart					= 0;
	public float				fEnd					= 0;
	
	/// <summary>
	/// Hands the chosen gift to PlayerManager's detail popup; every call from this class passes
	/// false as the last argument.
	/// </summary>
	public void showGiftPopup(GiftState eGiftState, string sKind, string sName, int iPrice)
	{
		PlayerManager.shared.showGiftDetailPopup(eGiftState, sKind, sName, iPrice, false);
	}
	
	public void hideGiftPopup()
	{
	}	
	
	/// <summary>
	/// Clears the current fish before setItems(eCustomizeEye) runs. When coming from a
	/// non-customize phase, that setItems call builds the three preview fish and sets the current
	/// fish again.
	/// </summary>
	public void showCustomizeShop()
	{
		pCurrentFish_ = null;
		pCurrentFishInfo_ = null;
		
		pHome_.show();
		pMain_.hide();
		pSpecial_.hide();
		pFish_.hide();
		pDeco_.hide();
		pFood_.hide();
		pCash_.hide();
		pCustomize_.show();pCustomize_.showChildViews();
		
		pInventory_.hideChildViews();

		showCustomizeEye();
		
		Debug.Log("Custom Shop");
		hideAD();
	}
	
	/// <summary>
	/// Shows the inventory group and fills both inventory lists through setItems(eInventoryAll).
	/// </summary>
	public void showInventory()
	{
		pHome_.show();
		pMain_.hide();
		pSpecial_.hide();
		pFish_.hide();
		pDeco_.hide();
		pFood_.hide();
		pCash_.hide();
		pCustomize_.hide();
		
		pInventory_.show();pInventory_.showChildViews();
		
		showInventoryAll();
		
		Debug.Log("Inventory open");
		hideAD();
	}
	
	/// <summary>
	/// Each of these page methods only forwards its phase to setItems, which does all the list and
	/// texture work.
	/// </summary>
	public void showSpecialSet()
	{
		setItems(ShopPhase.eSpecialSet);
	}
	
	public void showSpecialDiscount()
	{
		setItems(ShopPhase.eSpecialDiscount);
	}
	
	public void showFishAll()
	{
		setItems(ShopPhase.eFishAll);
	}
	
	public void showFishCoin()
	{
		setItems(ShopPhase.eFishCoin);
	}	
	
	public void showFishCash()
	{	
		setItems(ShopPhase.eFishCash);
	}
	
	
	public void showDecoPlant()
	{
		print("call deco shop");
		setItems(ShopPhase.eDecoPlant);
	}
	
	public void showDecoCoral()
	{
		setItems(ShopPhase.eDecoCoral);
	}
	
	public void showDecoBG()
	{
		setItems(ShopPhase.eDecoBG);
	}
	
	public void showDecoSand()
	{
		setItems(ShopPhase.eDecoSand);
	}
	
	public void showDecoEtc()
	{
		setItems(ShopPhase.eDecoEtc);
	}
	
	public void showFoodAll()
	{
		setItems(ShopPhase.eFoodAll);
	}
	
	public void showCashAll()
	{		
		setItems(ShopPhase.eCashAll);
	}
	
	public void showCustomizeEye()
	{	
		setItems(ShopPhase.eCustomizeEye);
	}
	
	public void showCustomizeHead()
	{	
		setItems(ShopPhase.eCustomizeHead);
	}
	
	public void showCustomizeGlasses()
	{
		setItems(ShopPhase.eCustomizeGlasses);
	}
	
	public void showCustomizeMouth()
	{
		setItems(ShopPhase.eCustomizeMouth);
	}	
	
	public void showInventoryAll()
	{
		setItems(ShopPhase.eInventoryAll);
	}	
	
	public void showInventoryFish()
	{
		setItems(ShopPhase.eInventoryFish);
	}	
	
	public void showInventoryDeco()
	{
		setItems(ShopPhase.eInventoryDeco);
	}	
	
	
	// get set data
	public static ArrayList pSetData_ = new ArrayList();
	/// <summary>
	/// Together with pSetData_ above, these are static catalogs that LoadSetData and LoadCashData
	/// replace wholesale. They hold only on-sale entries, in XML order.
	/// </summary>
	public static ArrayList pCashData_ = new ArrayList();
	
	/// <summary>
	/// Linear search by image name. If nothing matches it returns the first set instead of null, so
	/// callers always get an object, but the list must not be empty.
	/// </summary>
	public static SetData GetSetData( string sImageName )
	{
		foreach(SetData pSD in pSetData_)
		{
			if( pSD.sImageName_ == sImageName )
			{
				return pSD;
			}
		}
		
		return (SetData) pSetData_[0]; 
	}
	
	/// <summary>
	/// Linear search by display name, with the same fallback to the first entry when nothing
	/// matches.
	/// </summary>
	public static CashData GetCashData(string sName)
	{
		foreach(CashData pCD in pCashData_)
		{
			if( pCD.sName_ == sName)
			{
				return pCD;
			}
		}
		
		return (CashData)pCashData_[0];
	}
	
	/// <summary>
	/// Returns false while any shop popup is open or PlayerManager shows its fish, deco or
	/// inventory-fish window. Update stores the result in bTakeInput_, which freezes the grid
	/// scroll and gates item clicks.
	/// </summary>
	public bool takeInput()
	{	
		if(PlayerManager.shared.bBuyFishWindow_ || 
			PlayerManager.shared.bBuyDecoWindow_ ||
			PlayerManager.shared.bShowInventoryFishDetail_ ||	
			bShowFullAlert_ 							|| 
			bShowBuyAccWindow_ 							||
			bShowNeedCash_ 								||
			bShowNoFishInThisTank_ 						||
			bShowBuyHeartWindow_ ||
			bShowBuyFoodWindow_)
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Rebuilds pCashData_ from the "cashData" pref XML, creating one CashData per child of
	/// &lt;cashes&gt; whose onsale attribute is true. A null or empty pref leaves the catalog
	/// empty.
	/// </summary>
	public static void LoadCashData()
	{
		pCashData_ = new ArrayList();
		
		// Chooses which product id attribute to read: the App Store one by default and on iPhone,
		// and on Android the one for the configured publisher. Any other Android publisher keeps
		// the default.
		string owner = "productidappstore";
		
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			owner = "productidappstore";
		}
		else if( Application.platform == RuntimePlatform.Android )
		{
			if( PlayerManager.pAndroidPublish_ == AndroidPublish.GooglePlay )
			{
				owner = "productidgoogleplay";
			}
			else if( PlayerManager.pAndroidPublish_ == AndroidPublish.Tstore )
			{
				owner = "productidtstore";
			}
		}
		
		string sMessage = LoadingManager.GetPlayerPrefString("cashData");
		
		if(sMessage!=null && sMessage != string.Empty)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external entities or DTDs referenced by the stored XML are not
			// fetched.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(sMessage);
			XmlNode root = xmlDoc["cashes"];
		    
			foreach(XmlNode xp in root.ChildNodes)
			{
				// Nodes without onsale are skipped. bool.Parse accepts only true or false,
				// ignoring case, and throws on any other value.
				if( xp.Attributes["onsale"] == null || !bool.Parse(xp.Attributes["onsale"].Value) )
				{
					continue;
				}
				
				CashData pCD			= new CashData();
					
				pCD.iItemType_			= ItemType.eCash;
				pCD.bAvailable_ 		= true;
				
				// English builds prefer name_eng and fall back to name; every other language uses
				// name.
				if( GUIManager.iLan_ == Language.eEn )
				{
					if( xp.Attributes["name_eng"] != null )
					{
						pCD.sName_				= xp.Attributes["name_eng"].Value;
					}
					else
					{
						pCD.sName_				= xp.Attributes["name"].Value;
					}
				}
				else
				{
					pCD.sName_				= xp.Attributes["name"].Value;
				}
				
				// The product id, img, tier and amount attributes must exist, since a missing one
				// throws a NullReferenceException and stops the rest of the load. contentid is
				// optional.
				pCD.sProductID_			= xp.Attributes[owner].Value;
				
				if(xp.Attributes["contentid"] != null)
				{
					pCD.sContentID_			= xp.Attributes["contentid"].Value;
				}
				
				pCD.sImageName_			= xp.Attributes["img"].Value;
				pCD.iTier_				= int.Parse(xp.Attributes["tier"].Value);
				pCD.iAmount_			= int.Parse(xp.Attributes["amount"].Value);
				
				pCashData_.Add(pCD);
			}
		}
	}
	
	/// <summary>
	/// Returns a new list holding the same CashData objects, so setItems can later clear pItemList_
	/// without emptying pCashData_.
	/// </summary>
	public ArrayList GetAllCashData()
	{
		ArrayList pArray = new ArrayList();
		foreach( CashData pCD in pCashData_ )
		{
			pArray.Add(pCD);
		}
		return pArray;
	}
	
	/// <summary>
	/// Same parse as LoadCashData, but for the "setData" pref and the &lt;sets&gt; root. Here
	/// contentid is required, and each set also reads c_amount, h_amount and r_amount into iCoin_,
	/// iHeart_ and iCash_.
	/// </summary>
	public static void LoadSetData()
	{
		pSetData_ = new ArrayList();
		
		string owner = "productidappstore";
		
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			owner = "productidappstore";
		}
		else if( Application.platform == RuntimePlatform.Android )
		{
			if( PlayerManager.pAndroidPublish_ == AndroidPublish.GooglePlay )
			{
				owner = "productidgoogleplay";
			}
			else if( PlayerManager.pAndroidPublish_ == AndroidPublish.Tstore )
			{
				owner = "productidtstore";
			}
		}
		
		string sMessage = LoadingManager.GetPlayerPrefString("setData");
		
		if(sMessage!=null && sMessage != string.Empty)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(sMessage);
		    
			XmlNode root = xmlDoc["sets"];
		    
			foreach(XmlNode xp in root.ChildNodes)
			{
				if( xp.Attributes["onsale"] == null || !bool.Parse(xp.Attributes["onsale"].Value) )
				{
					continue;
				}

				SetData pSD				= new SetData();
				
				pSD.bAvailable_			= true;	
				pSD.iItemType_			= ItemType.eSet;
				
				if( GUIManager.iLan_ == Language.eEn )
				{
					if( xp.Attributes["name_eng"] != null )
					{
						pSD.sName_				= xp.Attributes["name_eng"].Value;
					}
					else
					{
						pSD.sName_				= xp.Attributes["name"].Value;
					}
				}
				else
				{
					pSD.sName_				= xp.Attributes["name"].Value;
				}
				
				pSD.sProductID_			= xp.Attributes[owner].Value;
				pSD.sImageName_			= xp.Attributes["img"].Value;
				pSD.iTier_				= int.Parse(xp.Attributes["tier"].Value);
				
				// Unlike the cash loader, a set without contentid throws here.
				pSD.sContentID_			= xp.Attributes["contentid"].Value;
				
				pSD.iCoin_              = int.Parse(xp.Attributes["c_amount"].Value);
				pSD.iHeart_				= int.Parse(xp.Attributes["h_amount"].Value);
				pSD.iCash_              = int.Parse(xp.Attributes["r_amount"].Value);
				
				pSetData_.Add(pSD);
			}
		}
	}
	
	// get all set data on set data
	public ArrayList GetAllSetData()
	{
		// Copies pSetData_ into a new list for the same reason as GetAllCashData: clearing
		// pItemList_ must not empty the static catalog.
		ArrayList pArray = new ArrayList();
		foreach( SetData pSetData in pSetData_ )
		{
			pArray.Add(pSetData);
		}
		return pArray;
	}
	
	/// <summary>
	/// Central page switch. It resets the scroll and unloads and clears every list the previous
	/// page loaded. It builds or destroys the customize preview fish when a customize phase is
	/// entered or left, records the phase and fills the lists for it. Finally it loads their
	/// textures and asks the loader to drop unused assets.
	/// </summary>
	public void setItems(ShopPhase iPhase)
	{
		// Only the scroll position is reset here; vScrollAccel_ keeps its value.
		vScrollPos_ = Vector2.zero;

		// unload item textures
		// loaded by setItems()
		if(pItemList_!=null)
		{
			foreach(ItemData pI in pItemList_)
			{
				pI.unloadImage();
			}
			pItemList_.Clear();
		}

		if(pGiftCashList_!=null)
		{
			foreach(ItemData pG in pGiftCashList_)
			{
				pG.unloadImage();
			}
			pGiftCashList_.Clear();
		}

		if(pGiftFoodList_!=null)
		{
			foreach(ItemData pG in pGiftFoodList_)
			{
				pG.unloadImage();
			}
			pGiftFoodList_.Clear();
		}

		if(pGiftSetList_!=null)
		{
			foreach(ItemData pG in pGiftSetList_)
			{
				pG.unloadImage();
			}
			pGiftSetList_.Clear();
		}

		if(pGiftDecoList_!=null)
		{
			foreach(ItemData pG in pGiftDecoList_)
			{
				pG.unloadImage();
			}
			pGiftDecoList_.Clear();
		}
		
		if(pInventoryFishList_!=null)
		{
			foreach(FishInfo pFI in pInventoryFishList_)
			{
				pFI.pData_.unloadImage();	
			}
			pInventoryFishList_.Clear();
		}
		
		if(pInventoryDecoList_!=null)
		{
			foreach(DecoInfo pDI in pInventoryDecoList_)
			{
				pDI.pData_.unloadImage();
			}
			pInventoryDecoList_.Clear();
		}
		
		// Both tests must run before iShopPhase_ is overwritten, because the old phase is what
		// separates entering customize from switching between customize tabs.
		bool bWasCustomize = ( iShopPhase_ == ShopPhase.eCustomizeEye     || 
							   iShopPhase_ == ShopPhase.eCustomizeMouth   ||
							   iShopPhase_ == ShopPhase.eCustomizeGlasses ||
							   iShopPhase_ == ShopPhase.eCustomizeHead    );
		bool bIsNowCustomize = ( iPhase == ShopPhase.eCustomizeEye     || 
							     iPhase == ShopPhase.eCustomizeMouth   ||
							     iPhase == ShopPhase.eCustomizeGlasses ||
							     iPhase == ShopPhase.eCustomizeHead    );
		
		// Switching between the four customize tabs neither rebuilds nor destroys the preview
		// fish, so the selected fish and any pending accessory picks carry over to the next tab.
		if(!bWasCustomize && bIsNowCustomize)
		{
			print("init customize");
			InitCustomizeData();
		}
		
		if(bWasCustomize && !bIsNowCustomize)
		{
			print("destory customize");
			DestroyAllCustomizeObjects();
		}
		
		iShopPhase_ = iPhase;

		switch(iShopPhase_)
		{
		// Home gets a fresh empty list, so no item textures are loaded for it.
		case ShopPhase.eHome:
			pItemList_					= new ArrayList();
			break;
			
		case ShopPhase.eSpecialSet:
			if(pItemList_ == null) pItemList_ = new ArrayList();
			pItemList_.Clear();
			pItemList_				= GetAllSetData();
			break;
		
		case ShopPhase.eSpecialDiscount:
			if(pItemList_ == null) pItemList_ = new ArrayList();
			pItemList_.Clear();
			pItemList_.AddRange( FishManager.GetDiscountFishData() );
			pItemList_.AddRange( DecoManager.GetDiscountDecoData() );
			pItemList_.AddRange( PlayerManager.GetDiscountFoodData() );
			break;
			
		case ShopPhase.eFishAll:
			pItemList_				= FishManager.GetAllFishData();
			break;

		// The gift page fills the four gift lists instead of pItemList_, which stays as the list
		// emptied above.
		case ShopPhase.eGiftItem:
			GetAllGiftData(PlayerManager.pGiftDatas_);
				break;
				
		case ShopPhase.eFishCoin:
			pItemList_				= FishManager.GetCoinFishData();
			break;
			
		case ShopPhase.eFishCash:
			pItemList_				= FishManager.GetCashFishData();
			break;
			
		case ShopPhase.eDecoPlant:
			pItemList_				= DecoManager.GetDecoData(DecoType.ePlant);
			break;
			
		case ShopPhase.eDecoCoral:
			pItemList_				= DecoManager.GetDecoData(DecoType.eCoral);
			break;
			
		case ShopPhase.eDecoBG:
			pItemList_				= DecoManager.GetDecoData(DecoType.eBG);
			break;
			
		case ShopPhase.eDecoSand:
			pItemList_				= DecoManager.GetDecoData(DecoType.eSand);
			break;
			
		case ShopPhase.eDecoEtc:
			pItemList_				= DecoManager.GetDecoData(DecoType.eEtc);
			break;
			
		case ShopPhase.eFoodAll:
			pItemList_				= PlayerManager.GetAllFoodData();
			break;
			
		case ShopPhase.eCashAll:
			pItemList_				= GetAllCashData();
			break;
			
		// Each customize tab starts on the first accessory of its list, so that list must not be
		// empty.
		case ShopPhase.eCustomizeEye:
			pItemList_				= FishManager.GetEyeDatas();
			pCurrAcc_				= (AccData)pItemList_[0];
			break;
			
		case ShopPhase.eCustomizeMouth:
			pItemList_				= FishManager.GetAccDatasOfType(AccType.eMouth);
			pCurrAcc_				= (AccData)pItemList_[0];
			break;
			
		case ShopPhase.eCustomizeGlasses:
			pItemList_				= FishManager.GetAccDatasOfType(AccType.eGlasses);
			pCurrAcc_				= (AccData)pItemList_[0];
			break;
			
		case ShopPhase.eCustomizeHead:
			pItemList_				= FishManager.GetAccDatasOfType(AccType.eHead);
			pCurrAcc_				= (AccData)pItemList_[0];
			break;
		
		// Inventory phases fill only the inventory lists. eInventoryFish leaves the deco list
		// empty, and eInventoryDeco leaves the fish list empty.
		case ShopPhase.eInventoryAll:
			pInventoryFishList_		= FishManager.shared.getInventoryFishes();
			pInventoryDecoList_		= DecoManager.shared.getInventoryDecos();
			break;
			
		case ShopPhase.eInventoryFish:
			pInventoryFishList_		= FishManager.shared.getInventoryFishes();
			break;
			
		case ShopPhase.eInventoryDeco:
			pInventoryDecoList_		= DecoManager.shared.getInventoryDecos();
			break;
		}
		
		// load item textures
		if(pItemList_!=null)
		{
			// Textures are loaded for whatever each list now holds. Every image loaded here has a
			// matching unloadImage in the next setItems or in hide.
			foreach(ItemData pI in pItemList_)
			{
				pI.loadImage();
			}
		}
		
		if(pGiftDecoList_!=null)
		{
			foreach(DecoData pD in pGiftDecoList_)
			{
				pD.loadImage();
			}
		}
		
		if(pGiftFoodList_!=null)
		{
			foreach(FoodData pF in pGiftFoodList_)
			{
				pF.loadImage();
			}
		}
		
		if(pGiftSetList_!=null)
		{
			foreach(SetData pS in pGiftSetList_)
			{
				pS.loadImage();
			}
		}
		
		if(pGiftCashList_!=null)
		{
			foreach(CashData pC in pGiftCashList_)
			{
				pC.loadImage();
			}
		}
		
		if(pInventoryFishList_!=null)
		{
			foreach(FishInfo pFI in pInventoryFishList_)
			{
				pFI.pData_.loadImage();
			}
		}

		if(pInventoryDecoList_!=null)
		{
			foreach(DecoInfo pDI in pInventoryDecoList_)
			{
				pDI.pData_.loadImage();
			}
		}
		
		// Clearing the flag here ends the rebuild that the inventory page requests through
		// setNeedToUpdateItemList.
		bNeedToUpdateItemList_ = false;
		
		AquaringManager.UnloadUnusedResources();
	}
	
	/// <summary>
	/// Lookup by store product id. Unlike GetCashData, it returns null when nothing matches.
	/// </summary>
	public CashData getCashDataForID(string sID)
	{
		
		foreach(CashData pCD in pCashData_)
		{
			if( pCD.sProductID_ == sID )
			{
				return pCD;
			}
		}
		
		return null;
	}
	
	public SetData getSetDataForID(string sID)
	{
		foreach(SetData pSD in pSetData_)
		{
			if( pSD.sProductID_ == sID )
			{
				return pSD;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Re-parses the cash XML and then the set XML from prefs on every call. It returns the
	/// contentid of the first node whose platform product id equals sProductID, or null if none
	/// does. It ignores onsale, so off-sale products are found too.
	/// </summary>
	public string getCashContentIDByProductID(string sProductID)
	{
		string owner = "productidappstore";
		
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			owner = "productidappstore";
		}
		else if( Application.platform == RuntimePlatform.Android )
		{
			if( PlayerManager.pAndroidPublish_ == AndroidPublish.GooglePlay )
			{
				owner = "productidgoogleplay";
			}
			else if( PlayerManager.pAndroidPublish_ == AndroidPublish.Tstore )
			{
				owner = "productidtstore";
			}
		}
		
		string sMessage = LoadingManager.GetPlayerPrefString("cashData");
		
		if(sMessage!=null && sMessage != string.Empty)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(sMessage);
			XmlNode root = xmlDoc["cashes"];
		    
			foreach(XmlNode xp in root.ChildNodes)
			{
				// Each node must carry the platform's product id attribute, or reading its Value
				// throws.
				if( xp.Attributes[owner].Value == sProductID && xp.Attributes["contentid"] != null )
				{
					return xp.Attributes["contentid"].Value;
				}
			}
		}
		
		sMessage = LoadingManager.GetPlayerPrefString("setData");
		
		if(sMessage!=null && sMessage != string.Empty)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(sMessage);
		    
			XmlNode root = xmlDoc["sets"];
		    
			foreach(XmlNode xp in root.ChildNodes)
			{
				if( xp.Attributes[owner].Value == sProductID && xp.Attributes["contentid"] != null )
				{
					return xp.Attributes["contentid"].Value;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Draws the shop on each GUI event: the title for the current phase, the page body for
	/// iShopPhase_, then any open popups and finally the child views. Items sit in a two-row grid
	/// where item i goes to column i/2 and row i%2, so with 292x189 cells and a 10 gap, item 3
	/// lands at (302, 199) before scaling.
	/// </summary>
	private void OnGUI()
	{
		GUI.skin = GUIManager.shared.pSkin_;
		Vector2 	vTotalSize			= new Vector2(0, 0);	
		
		if(InteractionManager.GetTouchCount()>0 && InteractionManager.GetTouchPhase(0)==TouchPhase.Began)
		{
			bScrolled_ = false;
		}
	
		// Layout values are reassigned on every event, so the scroll rect follows GUIManager's
		// current values.
		vButtonSize				= new Vector2( 292, 189 );
		cScrollViewRect			= GUIManager.GetRectAResize(-440, -193, 854, 415, Anchor.eMC);
		
		// Width of one grid column in screen pixels. isItemVisible uses it so that a column partly
		// scrolled off the left edge is still drawn.
		float fButtonWidth		= (vButtonSize.x + 10) * GUIManager.fR_;
		
		if( bShowShop_ )
		{
			// background
			GUI.depth = 5;
			GUI.Box(pWindowStyle_.rect,String.Empty, pWindowStyle_.guiStyle);
			// Customize, inventory and gift pages have their own title art; every other page uses
			// the shop title.
			if(iShopPhase_ == ShopPhase.eCustomizeEye || iShopPhase_ == ShopPhase.eCustomizeMouth || 
					iShopPhase_ == ShopPhase.eCustomizeGlasses || iShopPhase_ == ShopPhase.eCustomizeHead)
			{
				GUI.Box(GUIManager.GetRectAResize(-446, -242, 827, 42, Anchor.eMC), string.Empty, pCustomizeTitleStyle_.guiStyle);
			}
			else if(iShopPhase_ == ShopPhase.eInventoryAll || iShopPhase_ == ShopPhase.eInventoryDeco || iShopPhase_ == ShopPhase.eInventoryFish)
			{
				GUI.Box(GUIManager.GetRectAResize(-446, -242, 208, 34, Anchor.eMC), string.Empty, pInventoryTitleStyle_.guiStyle);
			}
			else if( iShopPhase_ == ShopPhase.eGiftItem)
			{
				GUI.Box(GUIManager.GetRectAResize(-446, -242, 827, 42, Anchor.eMC), string.Empty, pGiftTitleStyle_.guiStyle);
			}
			else
			{
				GUI.Box(GUIManager.GetRectAResize(-446, -242, 827, 42, Anchor.eMC), string.Empty, pShopTitleStyle_.guiStyle);
			}
			
			switch(iShopPhase_)
			{
			case ShopPhase.eHome:
				// Each home button acts only when QuestManager allows its GUI id, so quest state
				// can block a section from opening.
				if(GUI.Button(pSpecialStyle_.rect, string.Empty, pSpecialStyle_.guiStyle) && QuestManager.shared.actableGUI("shop_special"))
				{
					SFXManager.shared.play(SFXKey.eButtonClick);
					showSpecialShop();
				}
				
				if(GUI.Button(pFishStyle_.rect, string.Empty, pFishStyle_.guiStyle) && QuestManager.shared.actableGUI("shop_fish"))
				{
					SFXManager.shared.play(SFXKey.eButtonClick);
					showFishShop();
				}			
				
				if(GUI.Button(pDecoStyle_.rect, string.Empty, pDecoStyle_.guiStyle) && QuestManager.shared.actableGUI("shop_deco"))
				{
					SFXManager.shared.play(SFXKey.eButtonClick);
					showDecoShop();
				}				
				
				if(GUI.Button(pCashStyle_.rect, string.Empty, pCashStyle_.guiStyle) && QuestManager.shared.actableGUI("shop_cash"))
				{
					SFXManager.shared.play(SFXKey.eButtonClick);
					showCashShop();
				}
				
				if(GUI.Button(pCustomizeStyle_.rect, string.Empty, pCustomizeStyle_.guiStyle) && QuestManager.shared.actableGUI("shop_custumize"))
				{
					SFXManager.shared.play(SFXKey.eButtonClick);
					
					// Customizing needs at least one customizable fish in the current tank;
					// otherwise the no-fish popup is raised instead.
					int iCFC = FishManager.shared.getCustomizableFishCountOf(TankManager.shared.sCurrTank_);
					if(iCFC > 0)
					{
						showCustomizeShop();
						
						// Random.Range with int bounds excludes the upper bound, so r is 0 or 1
						// and the accessory sound plays about half the time.
						int r = UnityEngine.Random.Range( 0, 2 );
						print(r);
						if( r == 0 )
						{
							SFXManager.shared.play(SFXKey.eAccessory_01);
						}
					}
					else
					{
						// you cannot customize any single fish in this tank.
						bShowNoFishInThisTank_ = true;
					}
				}

				if(GUI.Button(pFoodStyle_.rect, string.Empty, pFoodStyle_.guiStyle) && QuestManager.shared.actableGUI("shop_food"))
				{
					SFXManager.shared.play(SFXKey.eButtonClick);
					showFoodShop();
				}
				
				break;
				
			case ShopPhase.eSpecialSet:
				// Content width counts columns of two items each: 5 sets give Ceil(2.5) = 3
				// columns, which is 3 * 302 = 906 before scaling.
				vTotalSize = new Vector2( Mathf.Ceil(pItemList_.Count/2f), 2 );
				UIView.BeginScrollView( cScrollViewRect, 
				                        ref vScrollPos_, 
				                        GUIManager.GetRectAResize(0, 0, vTotalSize.x * (vButtonSize.x+10), 400, Anchor.eUL),
				                        !bTakeInput_ );
				int iCountSP = 0;
				
				foreach (SetData pS in pItemList_)
				{
					// Cells outside the visible strip are skipped, but the index still advances so
					// every later item keeps its own column.
					if( !isItemVisible(iCountSP, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iCountSP++;
						continue;
					}
					
					// button to buy
					if( GUI.Button( GUIManager.GetRectAResize( iCountSP/2 * (vButtonSize.x+10), 
				                                   		 (vButtonSize.y+10) * (iCountSP%2), 
					                                       vButtonSize.x, 
					                                       vButtonSize.y,
														   Anchor.eUL), 
					                pS.sName_, pFishBtnStyle_.guiStyle ) )
					{
						// A purchase starts only when input is not blocked, the set is available
						// and the click came from a single touch that did not move, so dragging
						// across the grid does not buy anything.
						if(bTakeInput_ && pS.bAvailable_ == true && InteractionManager.GetTouchCount()==1 && !InteractionManager.IsTouchMoved())
						{
							PlayerManager.shared.buyCash(pS);
							SFXManager.shared.play(SFXKey.eButtonClick);
						}
					}
					
					// image to show
					GUI.DrawTexture( GUIManager.GetRectAResize(56 + iCountSP/2 * (vButtonSize.x+10),
														 (vButtonSize.y+10) * (iCountSP%2),
				                                         180,
				                                         114,
														 Anchor.eUL),
					                 pS.pImage_ );
					
					GUI.Label(GUIManager.GetRectAResize(iCountSP/2 * (vButtonSize.x+10),
					                          (vButtonSize.y+10) * (iCountSP%2) + 147,
					                          vButtonSize.x, 
											  20,
											  Anchor.eUL),
					          pS.getPrice(),
					          pItemCanBuyCashPriceStyle_.guiStyle);
					iCountSP++;
				}
				
				GUI.EndScrollView();
				// With no sets on the page, the placeholder art is drawn over the empty grid.
				if( iCountSP == 0 )
				{
					GUI.Label( pShopSet_.rect, string.Empty, pShopSet_.guiStyle );
				}
				break;
			
			case ShopPhase.eSpecialDiscount:
				vTotalSize					= new Vector2( Mathf.Ceil(pItemList_.Count/2f), 2 );
				UIView.BeginScrollView( cScrollViewRect, 
				                        ref vScrollPos_, 
				                        GUIManager.GetRectAResize(0, 0, vTotalSize.x * (vButtonSize.x+10), 400, Anchor.eUL),
				                        !bTakeInput_);
				
				int			iCountDP				= 0;
				// Tank capacity is checked once per event and passed to each item drawer, rather
				// than checked per item.
				bool		bCanAddFish				= TankManager.shared.canAddFishToCurrTank();
				bool		bCanAddDeco				= TankManager.shared.canAddDecoToCurrTank();
				foreach(ItemData pI in pItemList_)
				{
					if( !isItemVisible(iCountDP, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iCountDP++;
						continue;
					}
					
					if( pI.iItemType_ == ItemType.eFish )
					{
						drawFishItem((FishData)pI, iCountDP, bCanAddFish);
					}
					else if ( pI.iItemType_ == ItemType.eDeco )
					{
						drawDecoItem((DecoData)pI, iCountDP, bCanAddDeco);
					}
					else if ( pI.iItemType_ == ItemType.eFood )
					{
						drawFoodItem((FoodData)pI, iCountDP);
					}
					
					iCountDP++;
				}
				
				GUI.EndScrollView();
				
				if( pItemList_.Count == 0 )
				{
					GUI.Label( pShopSale_.rect, string.Empty, pShopSale_.guiStyle );
				}
				break;
			
			// The three fish tabs share one layout; only the list that setItems built differs.
			case ShopPhase.eFishAll:
				
			case ShopPhase.eFishCoin:
				
			case ShopPhase.eFishCash:
				vTotalSize					= new Vector2( Mathf.Ceil(pItemList_.Count/2f), 2 );
				UIView.BeginScrollView( cScrollViewRect, 
				                        ref vScrollPos_, 
				                        GUIManager.GetRectAResize(0, 0, vTotalSize.x * (vButtonSize.x+10), 400, Anchor.eUL),
				                        !bTakeInput_ );
				
				int			iCount					= 0;
				bCanAddFish				= TankManager.shared.canAddFishToCurrTank();
				
				foreach(FishData pF in pItemList_)
				{
					if( !isItemVisible(iCount, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iCount++;
						continue;
					}
					
					drawFishItem(pF, iCount, bCanAddFish);
					iCount++;
				}
				GUI.EndScrollView();
				break;
			
			case ShopPhase.eGiftItem:
				// The gift width adds the four lists as halves, and the items share one running
				// index across sets, cash packs, food and deco, in that order. For example, 2 sets
				// and 1 cash pack give Ceil(1 + 0.5) = 2 columns for 3 cells.
				vTotalSize = new Vector2( Mathf.Ceil(pGiftDecoList_.Count/2f + pGiftFoodList_.Count/2f + 
				                                     pGiftSetList_.Count/2f + pGiftCashList_.Count/2f), 2 );
				UIView.BeginScrollView( cScrollViewRect, 
				                        ref vScrollPos_, 
				                        GUIManager.GetRectAResize(0, 0, vTotalSize.x * (vButtonSize.x+10), 400, Anchor.eUL),
				                        !bTakeInput_ );
				
				int iCountGift = 0;
				
				foreach(SetData pS in pGiftSetList_)
				{
					if( !isItemVisible(iCountGift, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iCountGift++;
						continue;
					}
					
					// A set or cash gift can be sent only when the cash balance covers its gift
					// price; the same test picks the price colour.
					bool bIsFullMyPost = false;
					
					if(PlayerManager.shared.iCash_ >= pS.iAmount_)
					{
						bIsFullMyPost = true;
					}
					
					if( GUI.Button( GUIManager.GetRectAResize( iCountGift/2 * (vButtonSize.x+10), 
					                                   (vButtonSize.y+10) * (iCountGift%2), 
					                                   vButtonSize.x, 
					                                   vButtonSize.y,
					                                   Anchor.eUL), pS.sName_, pFishBtnStyle_.guiStyle ) )
					{
						if( shared.bIsGiftShop_ && bIsFullMyPost )
						{
							showGiftPopup(GiftState.eSet, pS.sImageName_, pS.sName_, pS.iAmount_);
						}
					}
					
					GUI.Box( GUIManager.GetRectAResize(72 + iCountGift/2 * (vButtonSize.x+10),
					                                   144 + (vButtonSize.y+10) * (iCountGift%2),
					                                   68,
					                                   54,
					                                   Anchor.eUL),
					         String.Empty, pCashImage_.guiStyle);
					
					GUI.DrawTexture( GUIManager.GetRectAResize(56 + iCountGift/2 * (vButtonSize.x+10),
					                                           (vButtonSize.y+10) * (iCountGift%2),
					                                           180,
					                                           114,
					                                           Anchor.eUL),
					                 pS.pImage_ );
					
					GUI.Label(GUIManager.GetRectAResize(iCountGift/2 * (vButtonSize.x+10),
					                                    (vButtonSize.y+10) * (iCountGift%2) + 157,
					                                    vButtonSize.x, 
					                                    20,
					                                    Anchor.eUL),
					          pS.iAmount_.ToString(),
					          bIsFullMyPost?pItemCanBuyCashPriceStyle_.guiStyle:pItemCannotBuyPriceStyle_.guiStyle);
					
					iCountGift++;
				}
				
				foreach(CashData pC in pGiftCashList_)
				{
					if( !isItemVisible(iCountGift, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iCountGift++;
						continue;
					}
					
					bool bIsFullMyPost = false;
					
					if(PlayerManager.shared.iCash_ >= pC.iAmount_)
					{
						bIsFullMyPost = true;
					}
					
					if( GUI.Button( GUIManager.GetRectAResize( iCountGift/2 * (vButtonSize.x+10), 
					                                           (vButtonSize.y+10) * (iCountGift%2), 
					                                           vButtonSize.x, 
					                                           vButtonSize.y,
					                                           Anchor.eUL), pC.sName_, pFishBtnStyle_.guiStyle ) )
					{
						if( shared.bIsGiftShop_ && bIsFullMyPost )
						{
							showGiftPopup(GiftState.eCash, pC.sImageName_, pC.sName_, pC.iAmount_);
						}
					}

					if(pC.pImage_ != null)
					{						
						GUI.DrawTexture( GUIManager.GetRectAResize(56 + iCountGift/2 * (vButtonSize.x+10),
						                                           (vButtonSize.y+10) * (iCountGift%2),
						                                           180,
						                                           114,
						                                           Anchor.eUL),
						                 pC.pImage_ );
					}
					
					GUI.Box( GUIManager.GetRectAResize(72 + iCountGift/2 * (vButtonSize.x+10),
					                                   144 + (vButtonSize.y+10) * (iCountGift%2),
					                                   68,
					                                   54,
					                                   Anchor.eUL),
					         String.Empty, pCashImage_.guiStyle);
					
					GUI.Label(GUIManager.GetRectAResize(iCountGift/2 * (vButtonSize.x+10),
					                                    (vButtonSize.y+10) * (iCountGift%2) + 157,
					                                    vButtonSize.x, 
					                                    20,
					                                    Anchor.eUL),
					          pC.iAmount_.ToString(),
					          bIsFullMyPost?pItemCanBuyCashPriceStyle_.guiStyle:pItemCannotBuyPriceStyle_.guiStyle);
					
					iCountGift++;
				}
				
				foreach(FoodData pF in pGiftFoodList_)
				{

					if( !isItemVisible(iCountGift, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iCountGift++;
						continue;
					}
					
					drawFoodItem(pF, iCountGift);
					
					iCountGift++;

				}
			
				foreach(DecoData pD in pGiftDecoList_)
				{
					if( !isItemVisible(iCountGift, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iCountGift++;
						continue;
					}
					
					// Gift deco is always drawn as placeable (bCanAddDeco true), so tank capacity
					// is not checked for gifts.
					drawDecoItem(pD, iCountGift, true);					
					
					iCountGift++;

				}
				
				
				
				GUI.EndScrollView();
				
				break;
			
			case ShopPhase.eDecoPlant:
				
			case ShopPhase.eDecoCoral:
				
			case ShopPhase.eDecoBG:
				
			case ShopPhase.eDecoSand:
				
			case ShopPhase.eDecoEtc:
				vTotalSize = new Vector2( Mathf.Ceil(pItemList_.Count/2f), 2 );
				UIView.BeginScrollView( cScrollViewRect, 
				                        ref vScrollPos_, 
				                        GUIManager.GetRectAResize(0, 0, vTotalSize.x * (vButtonSize.x+10), 400, Anchor.eUL),
				                        !bTakeInput_ );
				
				int			iCountD					= 0;
				bCanAddDeco				= TankManager.shared.canAddDecoToCurrTank();
				
				foreach(DecoData pD in pItemList_)
				{
					if( !isItemVisible(iCountD, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iCountD++;
						continue;
					}
					
					drawDecoItem(pD, iCountD, bCanAddDeco);					
					
					iCountD++;
				}
				
				GUI.EndScrollView();
				break;
			
			case ShopPhase.eFoodAll:
				vTotalSize = new Vector2( Mathf.Ceil(pItemList_.Count/2f), 2 );
				UIView.BeginScrollView( cScrollViewRect, 
				                        ref vScrollPos_, 
				                        GUIManager.GetRectAResize(0, 0, vTotalSize.x * (vButtonSize.x+10), 400, Anchor.eUL),
				                        !bTakeInput_ );
				
				int			iCountF					= 0;
				
				foreach(FoodData pF in pItemList_)
				{

					if( !isItemVisible(iCountF, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iCountF++;
						continue;
					}
					
					drawFoodItem(pF, iCountF);
					
					iCountF++;
				}
				
				GUI.EndScrollView();
				break;
			
			case ShopPhase.eCashAll:
				vTotalSize = new Vector2( Mathf.Ceil(pItemList_.Count/2f), 2 );
				UIView.BeginScrollView( cScrollViewRect, 
				                        ref vScrollPos_, 
				                        GUIManager.GetRectAResize(0, 0, vTotalSize.x * (vButtonSize.x+10), 400, Anchor.eUL),
				                        !bTakeInput_ );
				
				int			iCountC					= 0;
				
				foreach(CashData pC in pItemList_)
				{
					if( !isItemVisible(iCountC, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iCountC++;
						continue;
					}
					
					// button to buy
					if( GUI.Button( GUIManager.GetRectAResize( iCountC/2 * (vButtonSize.x+10), 
					                                           (vButtonSize.y+10) * (iCountC%2), 
					                                           vButtonSize.x, 
					                                           vButtonSize.y,
					                                           Anchor.eUL), 
					                pC.sName_, pFishBtnStyle_.guiStyle ) )
					{
						if(bTakeInput_ && pC.bAvailable_ == true && InteractionManager.GetTouchCount()==1 && !InteractionManager.IsTouchMoved())
						{
							// Products with the id "heart" are not store purchases. Their tier is
							// compared with the cash balance, and if the balance covers it a
							// confirmation popup opens; every other pack goes to
							// PlayerManager.buyCash.
							if(pC.sProductID_ != "heart")
							{
								PlayerManager.shared.buyCash(pC);
								SFXManager.shared.play(SFXKey.eButtonClick);
							}
							else
							{
								if(pC.iTier_ <= PlayerManager.shared.iCash_)
								{
									pHeartForBuying_ = pC;
									bShowBuyHeartWindow_ = true;	
								}
								else
								{
									bShowNeedCash_ = true;
								}

							}
						}
					}
					
					// image to show
					if(pC.pImage_ != null)
					{						
						GUI.DrawTexture( GUIManager.GetRectAResize(56 + iCountC/2 * (vButtonSize.x+10),
						                                           (vButtonSize.y+10) * (iCountC%2),
						                                           180,
						                                           114,
						                                           Anchor.eUL),
						                 pC.pImage_ );
					}
					
					// Heart packs show a currency icon and a price coloured by affordability;
					// store packs show their price in a single style.
					if(pC.sProductID_ == "heart")
					{
						GUI.Box( GUIManager.GetRectAResize(72 + iCountC/2 * (vButtonSize.x+10),
						                                   144 + (vButtonSize.y+10) * (iCountC%2),
						                                   68,
						                                   54,
						                                   Anchor.eUL),
						         String.Empty, pCashImage_.guiStyle);
						
						//ring
						if(pC.iTier_ <= PlayerManager.shared.iCash_)
						{
							//we can buy
							GUI.Label(GUIManager.GetRectAResize(145 + iCountC/2 * (vButtonSize.x+10),
							                                    157 + (vButtonSize.y+10) * (iCountC%2),
							                                    vButtonSize.x, 
							                                    20,
							                                    Anchor.eUL),
							          pC.getPrice(),
							          pFishCanBuyCashPriceStyle_.guiStyle);
						}
						else
						{
							GUI.Label(GUIManager.GetRectAResize(145 + iCountC/2 * (vButtonSize.x+10),
							                                    157 + (vButtonSize.y+10) * (iCountC%2),
							                                    vButtonSize.x, 
							                                    20,
							                                    Anchor.eUL),
							          pC.getPrice(),
							          pFishCannotBuyPriceStyle_.guiStyle);
							
						}
					}
					else
					{
						GUI.Label(GUIManager.GetRectAResize(iCountC/2 * (vButtonSize.x+10),
						                                    (vButtonSize.y+10) * (iCountC%2) + 147,
						                                    vButtonSize.x, 
						                                    20,
						                                    Anchor.eUL),
						          pC.getPrice(),
						          pItemCanBuyCashPriceStyle_.guiStyle);
					}
					iCountC++;
				}
				
				GUI.EndScrollView();
				break;
			
			case ShopPhase.eCustomizeHead:
				
			case ShopPhase.eCustomizeGlasses:
				
			case ShopPhase.eCustomizeMouth:
				
			case ShopPhase.eCustomizeEye:
				
				// A non-zero sale value adds a badge whose text is rotated -40 degrees around its
				// pivot. The GUI matrix is restored afterwards so the controls that follow draw
				// upright.
				if(pCurrAcc_.iSalePrice_ != 0)
				{
					GUI.Box(GUIManager.GetRectAResize(233, -25, 67, 67, Anchor.eMC), String.Empty, pSaleIconImage_.guiStyle);
					Matrix4x4 backupMatrix = GUI.matrix;
					Vector2 vPivot = new Vector2(GUIManager.GetX3(257, Anchor.eMC),GUIManager.GetY3(18, Anchor.eMC));
					GUIUtility.RotateAroundPivot(-40, vPivot);
					GUI.Label(GUIManager.GetRectAResize(254, 8, 55, 30, Anchor.eMC), pCurrAcc_.iSalePrice_.ToString() + "%", pFontColorW_.guiStyle);
					GUI.Label(GUIManager.GetRectAResize(260, 26, 50, 30, Anchor.eMC), "off", pFontColorOffW_.guiStyle);
					GUI.matrix = backupMatrix;
				}
				
				// box
				GUI.Box(GUIManager.GetRectAResize(-443, -161, 356, 276, Anchor.eMC), String.Empty, pCustBoxBGTex_.guiStyle);				
				GUI.Box(GUIManager.GetRectAResize(-440, -158, 350, 270, Anchor.eMC), String.Empty, pCustBoxTex_.guiStyle);
											
				// current attribute image 
				if( pCurrAcc_.sKind_ == "none" )
				{
					// "none" entries stand for removing the accessory, so the cancel art is drawn
					// instead of an image.
					GUI.Box(pCustomCancel_.rect, String.Empty, pCustomCancel_.guiStyle);
				}
				else
				{
					GUI.DrawTexture( GUIManager.GetRectAResize(86, -100, 180, 144, Anchor.eMC),
					                 pCurrAcc_.pImage_ );
				}
				
				// Current Item Is New
				if( pCurrAcc_.bIsNew_ == true )
				{
					GUI.DrawTexture(GUIManager.GetRectAResize(152 - 632, -320, 52, 52, Anchor.eMC), pItemNew_);
				}
								
				// Is Cash?
				GUI.Box(GUIManager.GetRectAResize(92, 49, 68, 54, Anchor.eMC), String.Empty, (pCurrAcc_.bCash_)?pCashImage_.guiStyle:pCoinImage_.guiStyle);
				
				// name of acc	
				GUI.Label(GUIManager.GetRectAResize(-34, -158, 420, 40, Anchor.eMC), 
				          pCurrAcc_.sName_, pNanumWhite32MC_.guiStyle);
				
				// price
				GUI.Label(GUIManager.GetRectAResize(160, 58, 180, 30, Anchor.eMC),
				          pCurrAcc_.getStorePrice().ToString("###,##0"),
				          (PlayerManager.shared.iCash_ >= pCurrAcc_.getStorePrice())?pFishCanBuyCashPriceStyle_.guiStyle:pFishCannotBuyPriceStyle_.guiStyle);
				
				// total price and btns
				int iTotalAccPrice = 0;
				
				// The buy button total sums the store prices of the pending picks in all four
				// slots, not only the shown tab. For example, an eye at 300 plus a head item at
				// 500 shows 800 on the button.
				if(pTempEye_ != null)
				{
					iTotalAccPrice = iTotalAccPrice + pTempEye_.getStorePrice();
				}
				
				if(pTempHead_ != null)
				{
					iTotalAccPrice = iTotalAccPrice + pTempHead_.getStorePrice();
				}
				
				if(pTempMouth_ != null)
				{
					iTotalAccPrice = iTotalAccPrice + pTempMouth_.getStorePrice();
				}
				
				if(pTempGlasses_ != null)
				{
					iTotalAccPrice = iTotalAccPrice + pTempGlasses_.getStorePrice();
				}
				
				// The button text colour is rewritten on every event: white when the cash balance
				// covers the total, red when it does not.
				if(PlayerManager.shared.iCash_ >= iTotalAccPrice)
				{
					pBuyBtnStyle_.guiStyle.normal.textColor = new Color(1, 1, 1, 1);
				}
				else
				{
					pBuyBtnStyle_.guiStyle.normal.textColor = new Color(220/255.0f, 22/255.0f, 22/255.0f, 1);
				}
				
				// A click with enough cash opens the confirmation window; the actual payment
				// happens in buyAccs, called from that window.
				if(GUI.Button(pBuyBtnStyle_.rect, iTotalAccPrice.ToString("###,##0"), pBuyBtnStyle_.guiStyle))
				{
					SFXManager.shared.play(SFXKey.eButtonClick);
					if(PlayerManager.shared.iCash_ >= iTotalAccPrice)
					{
						askBuyAcc();
					}
					else
					{
						bShowNeedCash_ = true;
					}
				}
				
				// Reverts only the slot of the accessory type currently shown.
				if(GUI.Button(pRemoveBtnStyle_.rect, string.Empty, pRemoveBtnStyle_.guiStyle))
				{
					SFXManager.shared.play(SFXKey.eButtonClick);
					backAcc(pCurrAcc_.iType_);
				}
				
				// change acc
				if(GUI.Button(GUIManager.GetRectAResize(-77, -70, 65, 78, Anchor.eMC), string.Empty, pPrevBtnStyle_.guiStyle))
				{
					SFXManager.shared.play(SFXKey.eButtonClick);
					prevAcc(pCurrAcc_);
				}
				
				if(GUI.Button(GUIManager.GetRectAResize(374, -70, 65, 78, Anchor.eMC), string.Empty, pNextBtnStyle_.guiStyle))
				{
					SFXManager.shared.play(SFXKey.eButtonClick);
					nextAcc(pCurrAcc_);
				}
				
				// Draws the preview render texture and the current fish's name.
				OnGUICustomizeFishesSCRView();
				
				UISprite.Draw(rArrowUp_, 10, 5, 1, 5, texArrowUp_);
				// Up adds 8 to every preview fish's y, which moves the current fish from 8 to 16.
				// That is past 13, so UpdateFishPositions swaps to the next fish in the list.
				if( GUI.Button(rArrowUp_, string.Empty, pEmpty_) )
				{
					UpdateFishPositions(new Vector2(0, iObjGap_ * 0.8f));
				}
				
				UISprite.Draw(rArrowDown_, 10, 5, 1, 5, texArrowDown_);
				if( GUI.Button(rArrowDown_, string.Empty, pEmpty_) )
				{
					// Down moves the current fish from 8 to 0, below 3, so the previous fish
					// becomes current.
					UpdateFishPositions(new Vector2(0, -iObjGap_ * 0.8f));
				}
				
				break;
			
			case ShopPhase.eInventoryAll:
				
			case ShopPhase.eInventoryFish:
				
			case ShopPhase.eInventoryDeco:
				
				// While PlayerManager shows its move-to-main-tank popup, the inventory grid is not
				// drawn at all.
				if(PlayerManager.shared.bPopMoveToMainTank_) break;
				
				int iCount2 = 0;
				
				iCount2 = iCount2 + ((pInventoryFishList_!=null)?(pInventoryFishList_.Count):0);
				iCount2 = iCount2 + ((pInventoryDecoList_!=null)?(pInventoryDecoList_.Count):0);

				// Rounding (count + 0.1)/2 rounds halves up: 5 items give Round(2.55) = 3 columns,
				// and 4 items give Round(2.05) = 2.
				int iRow = (int)Mathf.Round((iCount2+0.1f)/2);
				vTotalSize					= new Vector2( iRow, 2 );
				UIView.BeginScrollView( cScrollViewRect, 
				                        ref vScrollPos_, 
				                        GUIManager.GetRectAResize(0, 0, vTotalSize.x * (vButtonSize.x+10), 400, Anchor.eUL),
				                        !bTakeInput_ );
				
				// One running index covers the fish first and the deco after them, so deco cells
				// continue in the columns after the last fish.
				int iFishIndex = 0;
				
				foreach(FishInfo pFI in pInventoryFishList_)
				{
					if( !isItemVisible(iFishIndex, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iFishIndex++;
						continue;
					}
					
					// button to buy
					if( GUI.Button( GUIManager.GetRectAResize( iFishIndex/2 * (vButtonSize.x+10), 
				                                   (vButtonSize.y+10) * (iFishIndex%2), 
				                                   vButtonSize.x, 
				                                   vButtonSize.y,
				                                   Anchor.eUL), 
				                (pFI.bIsPresentCoin_)?string.Empty:pFI.sName_, pFishBtnStyle_.guiStyle )  && bTakeInput_ && InteractionManager.GetTouchCount()==1 && !InteractionManager.IsTouchMoved() )
					{
						// Present coin entries store the coin amount as text in sName_. Clicking
						// one grants the coins and queues the entry for removal instead of opening
						// a fish detail.
						if( !pFI.bIsPresentCoin_ )
						{
							PlayerManager.shared.showInventoryFishDetail(pFI);
						}
						else
						{
							PlayerManager.shared.getCoin(Int32.Parse(pFI.sName_));
							ShopManager.shared.removePresentFishes(pFI);
						}
						
						SFXManager.shared.play(SFXKey.eButtonClick);
					}
					
					// image to show
					if(pFI.pData_.pImage_ == null) {
						print("image is null");
					}
					
					if(pFI.bIsPresentCoin_)
					{
						GUI.DrawTexture( GUIManager.GetRectAResize(56 + iFishIndex/2 * (vButtonSize.x+10),
						                                           (vButtonSize.y+10) * (iFishIndex%2),
						                                           180,
						                                           114,
						                                           Anchor.eUL),
						                 ShopManager.shared.pPresentCoin_);
						
						GUI.Box( GUIManager.GetRectAResize(84 + iFishIndex/2 * (vButtonSize.x+10),
						                                   124 + (vButtonSize.y+10) * (iFishIndex%2),
						                                   56,
						                                   54,
						                                   Anchor.eUL),
						         String.Empty, pCoinImage_.guiStyle);
						
						// Int32.Parse throws if a present coin entry's name is not an integer.
						int iCoin = Int32.Parse(pFI.sName_);
						
						GUI.Label(GUIManager.GetRectAResize(145 + iFishIndex/2 * (vButtonSize.x+10),
						                                    137 + (vButtonSize.y+10) * (iFishIndex%2),
						                                    vButtonSize.x, 
						                                    20,
						                                    Anchor.eUL),
						          iCoin.ToString("###,##0"),
						          pFishCanBuyPriceStyle_.guiStyle);
					}
					else
					{
						GUI.DrawTexture( GUIManager.GetRectAResize(56 + iFishIndex/2 * (vButtonSize.x+10),
						                                           (vButtonSize.y+10) * (iFishIndex%2),
						                                           180,
						                                           114,
						                                           Anchor.eUL),
						                 pFI.pData_.pImage_);
					}
					
					iFishIndex++;
				}
				
				// Entries queued during the loop are removed only after it ends, because removing
				// from an ArrayList inside its own foreach makes the enumerator throw
				// InvalidOperationException.
				if(pRemoveFish_.Count > 0)
				{
					foreach(FishInfo pFI in pRemoveFish_)
					{
						pInventoryFishList_.Remove(pFI);
					}
					
					pRemoveFish_.Clear();
				}
				
				foreach(DecoInfo pDI in pInventoryDecoList_)
				{							
					if( !isItemVisible(iFishIndex, vScrollPos_, fButtonWidth, cScrollViewRect) )
					{
						iFishIndex++;
						continue;
					}
					
					// button to buy
					if( GUI.Button( GUIManager.GetRectAResize( iFishIndex/2 * (vButtonSize.x+10), 
				                                   (vButtonSize.y+10) * (iFishIndex%2), 
				                                   vButtonSize.x, 
				                                   vButtonSize.y,
					                               Anchor.eUL), 
				                pDI.pData_.sName_, 
				                pDecoBtnStyle_.guiStyle ) && bTakeInput_ && InteractionManager.GetTouchCount()==1 && !InteractionManager.IsTouchMoved() )
					{
						DecoManager.shared.showInventoryDecoDetail(pDI);
						SFXManager.shared.play(SFXKey.eButtonClick);
					}
					
					// image to show
					GUI.DrawTexture( GUIManager.GetRectAResize(3 + iFishIndex/2 * (vButtonSize.x+10),
					                                           2 + (vButtonSize.y+10) * (iFishIndex%2),
					                                           180,
					                                           114,
					                                           Anchor.eUL),
					                 pDI.pData_.pImage_);
					
					// back image
					UIStyle pTempStyle;
					
					// Four description backgrounds: Aroma kinds versus all others, each with or
					// without a bonus target.
					if(pDI.pData_.sKind_.Contains("Aroma"))
					{
						if( pDI.pData_.sBonusTarget_ == "none" )
						{
							pTempStyle	= pDecoDescStyleA_;
						}
						else					
						{
							pTempStyle	= pDecoDescStyleAB_;
						}
					}
					else
					{
						if( pDI.pData_.sBonusTarget_ == "none" )
						{
							pTempStyle	= pDecoDescStyleN_;
						}
						else					
						{
							pTempStyle	= pDecoDescStyleNB_;
						}
					}
					
					GUI.Box( GUIManager.GetRectAResize(185 + iFishIndex/2 * (vButtonSize.x+10),
					                                   0 + (vButtonSize.y+10) * (iFishIndex%2),
					                                   107, 
					                                   187,
					                                   Anchor.eUL),
					         String.Empty, pTempStyle.guiStyle);
					
					GUI.Label(GUIManager.GetRectAResize(209 + iFishIndex/2 * (vButtonSize.x+10),
					                                    24 + (vButtonSize.y+10) * (iFishIndex%2),
					                                    50, 20,
					                                    Anchor.eUL),
					          pDI.pData_.iCoinReward_.ToString("###,##0"), 
					          pTextWhite16ML_.guiStyle);
					
					GUI.Label(GUIManager.GetRectAResize(265 + iFishIndex/2 * (vButtonSize.x+10),
					                                    24 + (vButtonSize.y+10) * (iFishIndex%2),
					                                    50, 20,
					                                    Anchor.eUL),
					          pDI.pData_.iExpReward_.ToString("###,##0"), 
					          pTextWhite16ML_.guiStyle);
					
					GUI.Label(GUIManager.GetRectAResize(185 + iFishIndex/2 * (vButtonSize.x+10),
					                                    74 + (vButtonSize.y+10) * (iFishIndex%2),
					                                    107, 20,
					                                    Anchor.eUL),
					          TimeManager.shared.getTimeToString(pDI.pData_.fCleanPeriod_), 
					          pTextWhite16MC_.guiStyle);
					
					// target
					if( pDI.pData_.sBonusTarget_ != "none" )
					{
						// The bonus text is the localized target plus one line each for positive
						// coin and exp bonuses, for example the target, then "coin +50", then "exp
						// +20".
						string sBonusString = pDI.pData_.getTargetLocalString();
						if( pDI.pData_.iCoinBonus_ > 0 )
						{
							sBonusString = sBonusString + "\n" + GUIManager.GetText("coin") + " +" + pDI.pData_.iCoinBonus_.ToString("###,##0");
						}
						
						if( pDI.pData_.iExpBonus_ > 0 )
						{
							sBonusString = sBonusString + "\n" + GUIManager.GetText("exp") + " +" + pDI.pData_.iExpBonus_.ToString("###,##0");
						}
						
						GUI.Label(GUIManager.GetRectAResize(185 + iFishIndex/2 * (vButtonSize.x+10),
						                                    129 + (vButtonSize.y+10) * (iFishIndex%2),
						                                    107, 57,
						                                    Anchor.eUL),
						          sBonusString, 
						          pTextWhite16MC_.guiStyle);
					}
					
					iFishIndex++;
				}
				
				// Deco removals are likewise applied only after their loop has finished.
				if(pRemoveDeco_.Count > 0)
				{
					foreach(DecoInfo pDI in pRemoveDeco_)
					{
						pInventoryDecoList_.Remove(pDI);
					}
					
					pRemoveDeco_.Clear();
				}
				
				GUI.EndScrollView();
				
				// A rebuild requested during this event runs after EndScrollView, when nothing is
				// iterating the inventory lists any more.
				if(bNeedToUpdateItemList_)
				{
					setItems(iShopPhase_);
				}
				break;
			}
			
			// Popups are drawn after the page so they sit on top of it. Several flags can be up at
			// once, and each opens its own window.
			if( bShowFullAlert_ )
			{
				GUI.Window(WindowID.eFullAlert, pBackground_.rect, showAlert, string.Empty, 
				           pBackground_.guiStyle);
			}
			
			if( bShowBuyAccWindow_ )
			{
				GUI.Window(WindowID.eBuyAcc, pBackground_.rect, showBuyAccWindow, string.Empty, 
				           pBackground_.guiStyle);
				// Returning here skips the later popups and the child views for this event while
				// the accessory purchase window is open.
				return;
			}
			
			if( bShowNeedCash_ )
			{
				GUI.Window(WindowID.eNeedCash, pBackground_.rect, showNeedCash, string.Empty, 
				           pBackground_.guiStyle);
			}
			
			if( bShowNoFishInThisTank_ )
			{
				GUI.Window(WindowID.eEmptyTank, pBackground_.rect, showNoFishInThisTank, string.Empty, 
				           pBackground_.guiStyle);
			}
			
			if( bShowBuyFoodWindow_ )
			{
				GUI.Window(WindowID.eBuyFood, pBackground_.rect, showBuyFoodWindow, string.Empty, 
				           pBackground_.guiStyle);
			}
			
			if( bShowBuyHeartWindow_ )
			{
				GUI.Window(WindowID.eBuyHeart, pBackground_.rect, showBuyHeartWindow, string.Empty, 
				           pBackground_.guiStyle);
			}
			if( bGiftIsOKPopup_ )
			{						
				GUI.Window(WindowID.eGiftPopup, pBackground_.rect, showPostGiftWindow, string.Empty, 
				           pBackground_.guiStyle);
			}
			
			// The gift result window uses the same window id as the gift confirmation window.
			if( bGiftSuccessPopup_ )
			{						
				GUI.Window(WindowID.eGiftPopup, pBackground_.rect, showPostGiftSuccessWindow, string.Empty, 
				           pBackground_.guiStyle);
			}
		}
		
		// Child views are drawn even when bShowShop_ is false.
		foreach(UIView pView in pChildViews_)
		{
			pView.Draw();
		}
	}
	
	/// <summary>
	/// Horizontal culling test for grid item i. The column's left edge fX = (i/2)*(cell
	/// width+10)*fR_ must lie between one column width left of the scroll offset and the view's
	/// right edge. With fR_ 1, no scroll and an 854-wide view, columns start at 0, 302, 604 and
	/// 906, so items 0 to 5 are drawn and items from 6 on are skipped.
	/// </summary>
	private bool isItemVisible(int i
							  ,Vector2 vScrollPos
							  ,float fButtonWidth
							  ,Rect cScrollViewRect)
	{
		//set left
		fX					= i/2 * (vButtonSize.x+10) * GUIManager.fR_;
		fStart				= vScrollPos.x - fButtonWidth;
		fEnd				= vScrollPos.x + cScrollViewRect.width;
		
		if(fX < fStart || fX > fEnd)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Draws one fish cell at grid index i and handles its click. Affordability compares the store
	/// price with cash or with coins, depending on bCash_. A click opens the fish detail only when
	/// level, pop level, availability, money and quest state all allow it, and opens the tank-full
	/// alert when bCanAddFish is false.
	/// </summary>
	private void drawFishItem(FishData pF, int i, bool bCanAddFish)
	{
		// Unavailable fish are not drawn at all, which leaves their cell empty.
		if( !pF.bAvailable_ ) {return;}
			
		bool bCanBuy			= false;
		
		if( pF.bCash_ && PlayerManager.shared.iCash_ >= pF.getStorePrice() )
		{
			bCanBuy = true;
		}
		else if( !pF.bCash_ && PlayerManager.shared.iCoin_ >= pF.getStorePrice() )
		{
			bCanBuy = true;
		}
		
		// hack for quest
		string sQuest = "shop_fish_" + pF.iID_.ToString("000");
		// When this item is the quest's current target, its button rect is converted to screen
		// space for the quest arrow: content position minus the scroll offset, plus the view's
		// origin.
		if ( QuestManager.shared.isCurrentQuestButton(sQuest) )
		{
			QuestManager.shared.rArrowRectRef_ = GUIManager.GetRectAResize(i/2*(vButtonSize.x+10)-vScrollPos_.x, (vButtonSize.y+10)*(i%2)-vScrollPos_.y, 
												vButtonSize.x, vButtonSize.y, Anchor.eUL);
			QuestManager.shared.rArrowRectRef_.x += cScrollViewRect.x;
			QuestManager.shared.rArrowRectRef_.y += cScrollViewRect.y;
		}
		
		// button to show item detail
		if( GUI.Button( GUIManager.GetRectAResize( i/2 * (vButtonSize.x+10), 
					                               (vButtonSize.y+10) * (i%2), 
					                               vButtonSize.x, 
					                               vButtonSize.y,
						  						   Anchor.eUL), 
					    pF.sName_, pFishBtnStyle_.guiStyle ) && bTakeInput_ && InteractionManager.GetTouchCount()==1 && !InteractionManager.IsTouchMoved() )
		{
			if( PlayerManager.shared.iLevel_ >= pF.iMinPlayerLevel_ &&  PlayerManager.shared.iPopLevel_ >= pF.iMinPopLevel_ && pF.bAvailable_ && bCanBuy && 
			   	QuestManager.shared.actableGUI(sQuest))
			{
				if( bCanAddFish )
				{
					PlayerManager.shared.showFishDetail(pF.sKind_);
					
					// Kinds containing "Baby" get a different purchase sound.
					if(pF.sKind_.Contains("Baby"))
					{
						SFXManager.shared.play(SFXKey.eBuyLittleFish);
					}
					else
					{
						SFXManager.shared.play(SFXKey.eClickFish_03);
					}
				}
				else
				{
					bShowFullAlert_ = true;
					SFXManager.shared.play(SFXKey.eInactiveButton);
				}
			}
			else
			{
				SFXManager.shared.play(SFXKey.eInactiveButton);				
			}
		}
		
		// image to show
		if(pF.pImage_ != null)
		{
			GUI.DrawTexture( GUIManager.GetRectAResize(56 + i/2 * (vButtonSize.x+10),
			                                           (vButtonSize.y+10) * (i%2),
			                                           180,
			                                           114,
				                                       Anchor.eUL),
			                 pF.pImage_);
		}
		
		// new box
		if(pF.bIsNew_ == true)
		{
			GUI.DrawTexture(GUIManager.GetRectAResize(0, 0, 52, 52, Anchor.eUL), pItemNew_);
		}
		
		if(pF.bCash_)
		{
			GUI.Box( GUIManager.GetRectAResize(72 + i/2 * (vButtonSize.x+10),
			                                   144 + (vButtonSize.y+10) * (i%2),
			                                   68,
			                                   54,
				                               Anchor.eUL),
			         String.Empty, pCashImage_.guiStyle);
		}
		else
		{
			GUI.Box( GUIManager.GetRectAResize(84 + i/2 * (vButtonSize.x+10),
			                                   144 + (vButtonSize.y+10) * (i%2),
			                                   56,
			                                   54,
				                               Anchor.eUL),
			         String.Empty, pCoinImage_.guiStyle);
		}
		
		// price
		GUI.Label(GUIManager.GetRectAResize(145 + i/2 * (vButtonSize.x+10),
		                                    157 + (vButtonSize.y+10) * (i%2),
		                                    vButtonSize.x, 
											20,
		                                    Anchor.eUL),
		          pF.getStorePrice().ToString("###,##0"),
		          (bCanBuy)?((pF.bCash_)?pFishCanBuyCashPriceStyle_.guiStyle:pFishCanBuyPriceStyle_.guiStyle):pFishCannotBuyPriceStyle_.guiStyle);
		
		// The lock text names every unmet requirement. For example, level 3 against a minimum of 5
		// and pop level 1 against 2 gives "Lv 5 / Pop Lv 2".
		if(PlayerManager.shared.iLevel_ < pF.iMinPlayerLevel_ ||
			PlayerManager.shared.iPopLevel_ < pF.iMinPopLevel_ ||
			!pF.bAvailable_ )
		{
			string sLock = string.Empty;
			if(PlayerManager.shared.iLevel_ < pF.iMinPlayerLevel_)
			{
				sLock = sLock + "Lv " + pF.iMinPlayerLevel_.ToString();
			}
			
			if(PlayerManager.shared.iPopLevel_ < pF.iMinPopLevel_)
			{
				if(PlayerManager.shared.iLevel_ < pF.iMinPlayerLevel_)
				{
					sLock = sLock + " / ";
				}
				sLock = sLock + "Pop Lv " + pF.iMinPopLevel_.ToString();
			}
			
			GUI.Label( GUIManager.GetRectAResize( 70 + i/2 * (vButtonSize.x+10),
					                              (vButtonSize.y+10) * (i%2),
					                              152,
					                              114,
					                              Anchor.eUL),
			           sLock, pLockStyle_.guiStyle);
		}

		// 세일
		if(pF.iSalePrice_ != 0)
		{
			// The sale badge text is rotated around a pivot next to the badge, and the saved
			// matrix is restored afterwards so the rotation does not carry over to the next cell.
			GUI.Box(GUIManager.GetRectAResize(230 + i/2 * (vButtonSize.x+10), 
				                              127 + (vButtonSize.y+10) * (i%2), 
											  67, 67, Anchor.eUL), String.Empty,
				    pSaleIconImage_.guiStyle);
			
			Matrix4x4 backupMatrix = GUI.matrix;
			Vector2 vPivot = new 
				   Vector2(GUIManager.GetX2(255 + (i/2 * (vButtonSize.x+10))), 
				           GUIManager.GetY2(160 + ((vButtonSize.y+10) * (i%2))));
			GUIUtility.RotateAroundPivot(-40, vPivot);
			
			// 숫자
			GUI.Label(GUIManager.GetRectAResize(247 + i/2 * (vButtonSize.x+10), 
				                            	157 + (vButtonSize.y+10) * (i%2), 
				                            	55, 30, Anchor.eUL), pF.iSalePrice_.ToString() + "%",
				      pFontColorW_.guiStyle);
			
			// 오프
			GUI.Label(GUIManager.GetRectAResize(255 + i/2 * (vButtonSize.x+10), 
				                            	175 + (vButtonSize.y+10) * (i%2), 
				                            	50, 30, Anchor.eUL), "off",
				      	      	      pFontColorOffW_.guiStyle);
			
			GUI.matrix = backupMatrix;
		}
		
	}
	
	/// <summary>
	/// Deco version of drawFishItem. It checks affordability, places the quest arrow under a
	/// shop_deco_ or shop_etc_ id, and on a valid click opens the deco detail or, on the gift page,
	/// the gift popup. It also draws the rewards, clean period and bonus panel on the right side of
	/// the cell.
	/// </summary>
	private void drawDecoItem(DecoData pD, int i, bool bCanAddDeco)
	{
		
		if( !pD.bAvailable_ ) {return;}
		
		UIStyle pTempStyle;

			
		bool bCanBuy			= false;
		
		if( pD.bCash_ && PlayerManager.shared.iCash_ >= pD.getStorePrice() )
		{
			bCanBuy = true;
		}
		else if( !pD.bCash_ && PlayerManager.shared.iCoin_ >= pD.getStorePrice() )
		{
			bCanBuy = true;
		}

		// hack for quest
		string sQuest = "shop_deco_" + pD.iID_.ToString("000");
		// Etc decorations use their own quest id prefix. Both prefixes pad the numeric id to three
		// digits, so 7 becomes 007.
		if( pD.iType_ == DecoType.eEtc )
		{
			sQuest = "shop_etc_" + pD.iID_.ToString("000");
		}
		
		if ( QuestManager.shared.isCurrentQuestButton(sQuest) )
		{
			QuestManager.shared.rArrowRectRef_ = GUIManager.GetRectAResize(i/2*(vButtonSize.x+10)-vScrollPos_.x, (vButtonSize.y+10)*(i%2)-vScrollPos_.y, 
												vButtonSize.x, vButtonSize.y, Anchor.eUL);
			QuestManager.shared.rArrowRectRef_.x += cScrollViewRect.x;
			QuestManager.shared.rArrowRectRef_.y += cScrollViewRect.y;
		}
		
		// button to show item detail
		if( GUI.Button( GUIManager.GetRectAResize( i/2 * (vButtonSize.x+10), 
					                               (vButtonSize.y+10) * (i%2), 
					                               vButtonSize.x, 
					                               vButtonSize.y,
						  						   Anchor.eUL), 
					    pD.sName_, pDecoBtnStyle_.guiStyle ) && bTakeInput_ && InteractionManager.GetTouchCount()==1 && !InteractionManager.IsTouchMoved() )
		{
			if( PlayerManager.shared.iLevel_ >= pD.iMinPlayerLevel_ && pD.bAvailable_ && bCanBuy &&
			   	QuestManager.shared.actableGUI(sQuest))
			{
				// Background and sand items skip the bCanAddDeco capacity check.
				if( pD.iType_ == DecoType.eBG || pD.iType_ == DecoType.eSand ) // sandbottom
				{					
					if(!shared.bIsGiftShop_)
					{
						PlayerManager.shared.showDecoDetail(pD.sKind_);
					}
					else
					{
						if(bCanBuy)
						{
							showGiftPopup(GiftState.eDeco, pD.sKind_, pD.sName_, pD.getStorePrice());
						}
					}
					return;
				}
				
				if( bCanAddDeco )
				{
					if(!shared.bIsGiftShop_)
					{
						PlayerManager.shared.showDecoDetail(pD.sKind_);	
					}
					else
					{
						if(bCanBuy)
						{
							showGiftPopup(GiftState.eDeco, pD.sKind_, pD.sName_, pD.getStorePrice());
						}
					}
					return;
				}
				else
				{
					bShowFullAlert_ = true;
				}
			}
			else
			{
				SFXManager.shared.play(SFXKey.eInactiveButton);
			}
		}
		
		// image to show
		if(pD.pImage_ != null)
		{
			GUI.DrawTexture( GUIManager.GetRectAResize(3 + i/2 * (vButtonSize.x+10),
			                                           2 + (vButtonSize.y+10) * (i%2),
			                                           180,
			                                           114,
				                                       Anchor.eUL),
			                 pD.pImage_);
		}
		
		// new box
		if(pD.bIsNew_)
		{
			GUI.DrawTexture(GUIManager.GetRectAResize(0, 0, 52, 52, Anchor.eUL), pItemNew_);
		}
		
		// is cash?
		if(pD.bCash_)
		{
			GUI.Box( GUIManager.GetRectAResize(4 + i/2 * (vButtonSize.x+10),
			                                   144 + (vButtonSize.y+10) * (i%2),
			                                   68,
			                                   54,
				                               Anchor.eUL),
			         String.Empty, pCashImage_.guiStyle);
		}
		else
		{
			GUI.Box( GUIManager.GetRectAResize(16 + i/2 * (vButtonSize.x+10),
			                                   144 + (vButtonSize.y+10) * (i%2),
			                                   56,
			                                   54,
				                               Anchor.eUL),
			         String.Empty, pCoinImage_.guiStyle);
		}
		
		// back image
		if(pD.sKind_.Contains("Aroma"))
		{
			if( pD.sBonusTarget_ == "none" )
			{
				pTempStyle	= pDecoDescStyleA_;
			}
			else					
			{
				pTempStyle	= pDecoDescStyleAB_;
			}
		}
		else
		{
			if( pD.sBonusTarget_ == "none" )
			{
				pTempStyle	= pDecoDescStyleN_;
			}
			else					
			{
				pTempStyle	= pDecoDescStyleNB_;
			}
		}
		
		GUI.Box( GUIManager.GetRectAResize(185 + i/2 * (vButtonSize.x+10),
		                                   0 + (vButtonSize.y+10) * (i%2),
		                                   107, 
		                                   187,
		                                   Anchor.eUL),
		         String.Empty, pTempStyle.guiStyle);
		
		GUI.Label(GUIManager.GetRectAResize(209 + i/2 * (vButtonSize.x+10),
		                                    24 + (vButtonSize.y+10) * (i%2),
		                                    50, 20,
		                                    Anchor.eUL),
		          pD.iCoinReward_.ToString("###,##0"), 
		          pTextWhite16ML_.guiStyle);

		GUI.Label(GUIManager.GetRectAResize(265 + i/2 * (vButtonSize.x+10),
		                                    24 + (vButtonSize.y+10) * (i%2),
		                                    50, 20,
		                                    Anchor.eUL),
		          pD.iExpReward_.ToString("###,##0"), 
		          pTextWhite16ML_.guiStyle);
										
		GUI.Label(GUIManager.GetRectAResize(185 + i/2 * (vButtonSize.x+10),
		                                    74 + (vButtonSize.y+10) * (i%2),
		                                    107, 20,
		                                    Anchor.eUL),
		          TimeManager.shared.getTimeToString(pD.fCleanPeriod_), 
		          pTextWhite16MC_.guiStyle);

		// target
		string sBonusString;
		
		if( pD.sBonusTarget_ != "none" )
		{
			sBonusString = pD.getTargetLocalString();
			if( pD.iCoinBonus_ > 0 )
			{
				sBonusString += "\n" + GUIManager.GetText("coin") + " " + 
				pD.iCoinBonus_.ToString("###,##0");
			}
			
			if( pD.iExpBonus_ > 0 )
			{
				sBonusString += "\n" + GUIManager.GetText("exp") + " " + 
				pD.iExpBonus_.ToString("###,##0");
			}
			
			GUI.Label(GUIManager.GetRectAResize(185 + i/2 * (vButtonSize.x+10),
			                                    129 + (vButtonSize.y+10) * (i%2),
			                                    107, 57,
			                                    Anchor.eUL),
			          sBonusString, 
			          pTextWhite16MC_.guiStyle);
		}

		// price
		GUI.Label(GUIManager.GetRectAResize(77 + i/2 * (vButtonSize.x+10),
		                                    157 + (vButtonSize.y+10) * (i%2),
		                                    vButtonSize.x, 
											20,
		                                    Anchor.eUL),
		          pD.getStorePrice().ToString("###,##0"),
		          (bCanBuy)?((pD.bCash_)?pFishCanBuyCashPriceStyle_.guiStyle:pFishCanBuyPriceStyle_.guiStyle):pFishCannotBuyPriceStyle_.guiStyle);
		
		// The lock label appears only when the player level is too low, and pop level is added to
		// it when that requirement is also unmet.
		if(PlayerManager.shared.iLevel_ < pD.iMinPlayerLevel_ ||
			!pD.bAvailable_)
		{
			sBonusString = string.Empty;
			if(PlayerManager.shared.iLevel_ < pD.iMinPlayerLevel_)
			{
				sBonusString = sBonusString + "Lv " + pD.iMinPlayerLevel_.ToString();
			}
			
			if(PlayerManager.shared.iPopLevel_ < pD.iMinPopLevel_)
			{
				if(PlayerManager.shared.iLevel_ < pD.iMinPlayerLevel_)
				{
					sBonusString = sBonusString + " / ";
				}
				sBonusString = sBonusString + "Pop Lv " + pD.iMinPopLevel_.ToString();
			}
			
			GUI.Label( GUIManager.GetRectAResize( 17 + i/2 * (vButtonSize.x+10),
			                                      2 + (vButtonSize.y+10) * (i%2),
					                              152,
					                              114,
					                              Anchor.eUL),
			           sBonusString, pLockStyle_.guiStyle);
		}
		
		// 세일
		if(pD.iSalePrice_ != 0)
		{
			GUI.Box(GUIManager.GetRectAResize(130 + i/2 * (vButtonSize.x+10), 
				                              67 + (vButtonSize.y+10) * (i%2), 
											  67, 67, Anchor.eUL), String.Empty,
				    pSaleIconImage_.guiStyle);
			
			Matrix4x4 backupMatrix = GUI.matrix;
			Vector2 vPivot = new 
				   Vector2(GUIManager.GetX2(155 + (i/2 * (vButtonSize.x+10))), 
				           GUIManager.GetY2(100 + ((vButtonSize.y+10) * (i%2))));
			GUIUtility.RotateAroundPivot(-40, vPivot);
			
			// 숫자
			GUI.Label(GUIManager.GetRectAResize(147 + i/2 * (vButtonSize.x+10), 
				                            	97 + (vButtonSize.y+10) * (i%2), 
				                            	55, 30, Anchor.eUL), pD.iSalePrice_.ToString() + "%",
				      pFontColorW_.guiStyle);
			
			// 오프
			GUI.Label(GUIManager.GetRectAResize(155 + i/2 * (vButtonSize.x+10), 
				                            	115 + (vButtonSize.y+10) * (i%2), 
				                            	50, 30, Anchor.eUL), "off",
				      	      	      pFontColorOffW_.guiStyle);
			
			GUI.matrix = backupMatrix;
		}
	}
	
	/// <summary>
	/// Draws one food cell, whose button shows the name and pack count, for example "name (x10)"
	/// when iInitCount_ is 10. Food has no level lock and no capacity check. A valid click either
	/// arms the buy-food popup or, on the gift page, opens the gift popup.
	/// </summary>
	private void drawFoodItem(FoodData pF, int i)
	{
			
		bool bCanBuy			= false;
		
		if( pF.bCash_ && PlayerManager.shared.iCash_ >= pF.getStorePrice() )
		{
			bCanBuy = true;
		}
		else if( !pF.bCash_ && PlayerManager.shared.iCoin_ >= pF.getStorePrice() )
		{
			bCanBuy = true;
		}

		// hack for quest
		string sQuest = "shop_food_" + pF.iID_.ToString();
		// Food quest ids use the plain numeric id without padding.
		if ( QuestManager.shared.isCurrentQuestButton(sQuest) )
		{
			QuestManager.shared.rArrowRectRef_ = GUIManager.GetRectAResize(i/2*(vButtonSize.x+10)-vScrollPos_.x, (vButtonSize.y+10)*(i%2)-vScrollPos_.y, 
												vButtonSize.x, vButtonSize.y, Anchor.eUL);
			QuestManager.shared.rArrowRectRef_.x += cScrollViewRect.x;
			QuestManager.shared.rArrowRectRef_.y += cScrollViewRect.y;
		}
		
		// button to buy
		if( GUI.Button( GUIManager.GetRectAResize( i/2 * (vButtonSize.x+10),
						                           (vButtonSize.y+10) * (i%2),
						                           vButtonSize.x,
						                           vButtonSize.y,
						                           Anchor.eUL), pF.sName_ + " (x" + pF.iInitCount_.ToString() + ")", pFishBtnStyle_.guiStyle ) && bTakeInput_ && InteractionManager.GetTouchCount()==1 && !InteractionManager.IsTouchMoved() )
		{
			if( pF.bAvailable_ && bCanBuy && QuestManager.shared.actableGUI(sQuest) )
			{
				if(!shared.bIsGiftShop_)
				{
					pFoodForBuying_ = pF;
					bShowBuyFoodWindow_ = true;
					SFXManager.shared.play(SFXKey.eButtonClick);
				}
				else
				{
					if(bCanBuy)
					{
						showGiftPopup(GiftState.eFood, pF.sKind_, pF.sName_, pF.getStorePrice());
					}
				}
			}
			else
			{
				SFXManager.shared.play(SFXKey.eInactiveButton);
			}
		}
		
		// image to show
		if(pF.pImage_ != null)
		{
			GUI.DrawTexture( GUIManager.GetRectAResize(56 + i/2 * (vButtonSize.x+10),
			                                           (vButtonSize.y+10) * (i%2),
			                                           180,
			                                           114,
				                                       Anchor.eUL),
			                 pF.pImage_ );		
		}
		
		// new box
		if(pF.bIsNew_)
		{
			GUI.DrawTexture(GUIManager.GetRectAResize(0, 0, 52, 52, Anchor.eUL), pItemNew_);
		}
		
		// is cash?
		if(pF.bCash_)
		{
			GUI.Box( GUIManager.GetRectAResize(72 + i/2 * (vButtonSize.x+10),
			                                   144 + (vButtonSize.y+10) * (i%2),
			                                   68,
			                                   54,
				                               Anchor.eUL),
			         String.Empty, pCashImage_.guiStyle);
		}
		else
		{
			GUI.Box( GUIManager.GetRectAResize(84 + i/2 * (vButtonSize.x+10),
			                                   144 + (vButtonSize.y+10) * (i%2),
			                                   56,
			                                   54,
				                               Anchor.eUL),
			         String.Empty, pCoinImage_.guiStyle);
		}
		
		// price
		GUI.Label(GUIManager.GetRectAResize(145 + i/2 * (vButtonSize.x+10),
		                                    157 + (vButtonSize.y+10) * (i%2),
		                                    vButtonSize.x, 
											20,
		                                    Anchor.eUL),
		          pF.getStorePrice().ToString("###,##0"),
		          (bCanBuy)?((pF.bCash_)?pFishCanBuyCashPriceStyle_.guiStyle:pFishCanBuyPriceStyle_.guiStyle):pFishCannotBuyPriceStyle_.guiStyle );
		
		// 세일
		if(pF.iSalePrice_ != 0)
		{
			GUI.Box(GUIManager.GetRectAResize(230 + i/2 * (vButtonSize.x+10), 
				                              127 + (vButtonSize.y+10) * (i%2), 
											  67, 67, Anchor.eUL), String.Empty,
				    pSaleIconImage_.guiStyle);
			
			Matrix4x4 backupMatrix = GUI.matrix;
			Vector2 vPivot = new 
				   Vector2(GUIManager.GetX2(255 + (i/2 * (vButtonSize.x+10))), 
				           GUIManager.GetY2(160 + ((vButtonSize.y+10) * (i%2))));
			GUIUtility.RotateAroundPivot(-40, vPivot);
			
			// 숫자
			GUI.Label(GUIManager.GetRectAResize(247 + i/2 * (vButtonSize.x+10), 
				                            	157 + (vButtonSize.y+10) * (i%2), 
				                            	55, 30, Anchor.eUL), pF.iSalePrice_.ToString() + "%",
				      pFontColorW_.guiStyle);
			
			// 오프
			GUI.Label(GUIManager.GetRectAResize(255 + i/2 * (vButtonSize.x+10), 
				                            	175 + (vButtonSize.y+10) * (i%2), 
				                            	50, 30, Anchor.eUL), "off",
				      	      	      pFontColorOffW_.guiStyle);
			
			GUI.matrix = backupMatrix;
		}
	}
	
	/// <summary>
	/// Window body for the tank-full alert; its close button only clears bShowFullAlert_.
	/// </summary>
	public void showAlert(int iID)
	{
		GUI.depth = 0;
		GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		
		GUI.Label(GUIManager.GetRectAResize(-221, -25, 400, 25, Anchor.eMC), 
		          GUIManager.GetText("tank_is_full_02"), pDescStyle_.guiStyle);
		
		GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), 
		          GUIManager.GetText("buy_or_upgrade_tank"), pDescStyle_.guiStyle);
		
		if(GUI.Button(GUIManager.GetRectAResize(-116, 126, 181, 94, Anchor.eMC),string.Empty, pCloseBtnStyle_.guiStyle))
		{
			SFXManager.shared.play(SFXKey.eButtonClick);
			bShowFullAlert_ = false;
		}
	}

	public void showNeedCash(int iID)
	{
		GUI.depth = 0;
		GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		
		GUI.Label(GUIManager.GetRectAResize(-221, -5, 400, 25, Anchor.eMC), 
		          GUIManager.GetText("need_ring_title"), pDescStyle_.guiStyle);
		
		if(GUI.Button(GUIManager.GetRectAResize(-116, 126, 181, 94, Anchor.eMC),string.Empty, pCloseBtnStyle_.guiStyle))
		{
			SFXManager.shared.play(SFXKey.eButtonClick);
			bShowNeedCash_ = false;
		}
	}
	
	/// <summary>
	/// Lists each pending accessory with its currency icon and price, one 30-pixel row per filled
	/// slot in eye, head, mouth, glasses order. With no picks it shows a message and a close
	/// button; otherwise Buy calls buyAccs, and both Buy and Cancel close the window.
	/// </summary>
	public void showBuyAccWindow(int iID)
	{
		GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		
		GUI.Label(GUIManager.GetRectAResize(-221, -65, 400, 30, Anchor.eMC), 
		          GUIManager.GetText("buy_price_list"), pDescStyle_.guiStyle);
		
		int iGap = 30;
		
		int i = 0;
		
		if( pTempEye_ != null)
		{
			// The row y is 295 + i*30 - 320, so the first row sits at -25 and the second at 5
			// relative to the screen center.
			GUI.Label(GUIManager.GetRectAResize(-191, (295 + (i * iGap))-320, 140, 30, Anchor.eMC), 
			          pTempEye_.sName_, pDescStyle_.guiStyle);
			
			GUI.Box(GUIManager.GetRectAResize(-47, (293 + (i * iGap))-320, 32, 32, Anchor.eMC), 
			          string.Empty, (pTempEye_.bCash_)?pCashImage_.guiStyle:pCoinImage_.guiStyle);
			
			if( pTempEye_.bCash_)
			{
				 GUI.Label(GUIManager.GetRectAResize(-7, (295 + (i * iGap))-320, 150, 30, Anchor.eMC),
				          pTempEye_.getStorePrice().ToString("###,##0"), pFishCanBuyCashPriceStyle_.guiStyle);			
			}
			else
			{
				GUI.Label(GUIManager.GetRectAResize(-7, (295 + (i * iGap))-320, 150, 30, Anchor.eMC), 
				          pTempEye_.getStorePrice().ToString("###,##0"), pFishCanBuyPriceStyle_.guiStyle);				
			}
			
			i = i + 1;
		}
		
		if( pTempHead_ != null)
		{
			GUI.Label(GUIManager.GetRectAResize(-191, (295 + (i * iGap))-320, 140, 30, Anchor.eMC), 
			          pTempHead_.sName_, pDescStyle_.guiStyle);
			
			GUI.Box(GUIManager.GetRectAResize(-47, (293 + (i * iGap))-320, 32, 32, Anchor.eMC), 
			        string.Empty, (pTempHead_.bCash_)?pCashImage_.guiStyle:pCoinImage_.guiStyle);
			
			if( pTempHead_.bCash_)
			{
				 GUI.Label(GUIManager.GetRectAResize(-7, (295 + (i * iGap))-320, 150, 30, Anchor.eMC),
				          pTempHead_.getStorePrice().ToString("###,##0"), pFishCanBuyCashPriceStyle_.guiStyle);			
			}
			else
			{
				GUI.Label(GUIManager.GetRectAResize(-7, (295 + (i * iGap))-320, 150, 30, Anchor.eMC), 
				          pTempHead_.getStorePrice().ToString("###,##0"), pFishCanBuyPriceStyle_.guiStyle);				
			}
			
			i = i + 1;
		}
		
		if( pTempMouth_ != null)
		{
			GUI.Label(GUIManager.GetRectAResize(-191, (295 + (i * iGap))-320, 140, 30, Anchor.eMC), 
			          pTempMouth_.sName_, pDescStyle_.guiStyle);
			
			GUI.Box(GUIManager.GetRectAResize(-47, (293 + (i * iGap))-320, 32, 32, Anchor.eMC), 
			         string.Empty, (pTempMouth_.bCash_)?pCashImage_.guiStyle:pCoinImage_.guiStyle);
			
			if( pTempMouth_.bCash_)
			{
				 GUI.Label(GUIManager.GetRectAResize(-7, (295 + (i * iGap))-320, 150, 30, Anchor.eMC),
				          pTempMouth_.getStorePrice().ToString("###,##0"), pFishCanBuyCashPriceStyle_.guiStyle);			
			}
			else
			{
				GUI.Label(GUIManager.GetRectAResize(-7, (295 + (i * iGap))-320, 150, 30, Anchor.eMC), 
				          pTempMouth_.getStorePrice().ToString("###,##0"), pFishCanBuyPriceStyle_.guiStyle);				
			}
			
			i = i + 1;
		}
		
		if( pTempGlasses_ != null)
		{
			GUI.Label(GUIManager.GetRectAResize(-191, (295 + (i * iGap))-320, 140, 30, Anchor.eMC), 
			          pTempGlasses_.sName_, pDescStyle_.guiStyle);
			
			GUI.Box(GUIManager.GetRectAResize(-47, (293 + (i * iGap))-320, 32, 32, Anchor.eMC), 
			       string.Empty, (pTempGlasses_.bCash_)?pCashImage_.guiStyle:pCoinImage_.guiStyle);
			
			if( pTempGlasses_.bCash_)
			{
				 GUI.Label(GUIManager.GetRectAResize(-7, (295 + (i * iGap))-320, 150, 30, Anchor.eMC),
				          pTempGlasses_.getStorePrice().ToString("###,##0"), pFishCanBuyCashPriceStyle_.guiStyle);			
			}
			else
			{
				GUI.Label(GUIManager.GetRectAResize(-7, (295 + (i * iGap))-320, 150, 30, Anchor.eMC), 
				          pTempGlasses_.getStorePrice().ToString("###,##0"), pFishCanBuyPriceStyle_.guiStyle);				
			}
			
			i = i + 1;
		}

		if( i == 0)
		{
			GUI.Label(GUIManager.GetRectAResize(-221, 15, 400, 30, Anchor.eMC), 
		          GUIManager.GetText("selected_accessories_null"), pDescStyle_.guiStyle);
			
			if(GUI.Button(GUIManager.GetRectAResize(-116, 126, 181, 94, Anchor.eMC),string.Empty, pCloseBtnStyle_.guiStyle))
			{
				SFXManager.shared.play(SFXKey.eButtonClick);
				bShowBuyAccWindow_ = false;
			}
		}
		else
		{		
			if(GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC),string.Empty, pBuySBtnStyle_.guiStyle))
			{
				SFXManager.shared.play(SFXKey.eButtonClick);
				
				buyAccs();
				bShowBuyAccWindow_ = false;
			}
			
			if(GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC),string.Empty, pCancelBtnStyle_.guiStyle))
			{
				SFXManager.shared.play(SFXKey.eButtonClick);
				bShowBuyAccWindow_ = false;
			}
		}		
	}
	
	public void showNoFishInThisTank(int iID)
	{
		GUI.depth = 0;
		GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		
		GUI.Label(GUIManager.GetRectAResize(-221, -25, 400, 25, Anchor.eMC), 
		          GUIManager.GetText("embellish_no_fish"), pDescStyle_.guiStyle);
		
		GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), 
		          GUIManager.GetText("fish_new_buy"), pDescStyle_.guiStyle);
		
		if(GUI.Button(GUIManager.GetRectAResize(-116, 126, 181, 94, Anchor.eMC),string.Empty, pCloseBtnStyle_.guiStyle))
		{
			SFXManager.shared.play(SFXKey.eButtonClick);
			bShowNoFishInThisTank_ = false;
		}
	}
	
	/// <summary>
	/// Confirms sending a gift to PlayerManager's current friend. Cancel clears the gift message;
	/// Post asks PlayerManager to send the gift and shows a loading indicator.
	/// </summary>
	public void showPostGiftWindow(int iID)
	{
		GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		
		GUI.Label(GUIManager.GetRectAResize(-221, -25, 400, 25, Anchor.eMC), 
		          "'" + PlayerManager.shared.sFriendNickname_ + "' " + GUIManager.GetText("gift_post_text01"), pDescStyle_.guiStyle);
		
		GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), 
		          GUIManager.GetText("gift_post_text02"), pDescStyle_.guiStyle);
		
		if(GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC),string.Empty, pCancelBtnStyle_.guiStyle))
		{
			SFXManager.shared.play(SFXKey.eButtonClick);
			PlayerManager.shared.sGiftMessage_ = string.Empty;
			bGiftIsOKPopup_ = false;			
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC),string.Empty, pGiftPostBtn_.guiStyle))
		{
			SFXManager.shared.play(SFXKey.ePay);
			PlayerManager.shared.updateGiftPost();
			bGiftIsOKPopup_ = false;
			
			// Show Loading Effect
			Plugin.AddIndicatorView();
		}
	}
	
	/// <summary>
	/// Receives the outcome of a gift send. On success, the stored gift price is deducted through
	/// getCash with a negative amount and then zeroed so it cannot be charged twice; in either case
	/// the result popup is raised.
	/// </summary>
	public void giftSuccessPopup(bool result)
	{
		bGiftResult_ = result;
		
		if(bGiftResult_)
		{
			PlayerManager.shared.getCash(-PlayerManager.shared.iGiftBuyPrice_);
			PlayerManager.shared.iGiftBuyPrice_ = 0;
		}
		
		bGiftSuccessPopup_ = true;
	}
	
	/// <summary>
	/// Shows the success or failure title and text, chosen by bGiftResult_.
	/// </summary>
	public void showPostGiftSuccessWindow(int iID)
	{
		GUI.Box(GUIManager.GetRectAResize(-242, -85, 442, 253, Anchor.eMC),string.Empty, pSubWindowStyle_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-225, -75, 407, 95, Anchor.eMC), string.Empty, pGiftSuccessTitleBG_.guiStyle);

		
		if(bGiftResult_)
		{
			GUI.Label(GUIManager.GetRectAResize(-98, -50, 162, 31, Anchor.eMC), string.Empty, pGiftSuccessTitleText_.guiStyle);
			
			GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), 
			          GUIManager.GetText("gift_post_success"), pDescStyle_.guiStyle);
		}
		else
		{
			GUI.Label(GUIManager.GetRectAResize(-70, -50, 106, 31, Anchor.eMC), string.Empty, pGiftFailTitleText_.guiStyle);
			
			GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), 
			          GUIManager.GetText("gift_post_fail"), pDescStyle_.guiStyle);
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(-109, 116, 181, 94, Anchor.eMC),string.Empty, pCloseBtnStyle_.guiStyle))
		{
			SFXManager.shared.play(SFXKey.eButtonClick);
			bGiftSuccessPopup_ = false;
		}
	}
	
	/// <summary>
	/// Confirms a food purchase. If no food is armed, the window closes itself; Buy is gated by the
	/// quest id shop_food_buy and calls PlayerManager.buyFood.
	/// </summary>
	public void showBuyFoodWindow(int iID)
	{
		if( pFoodForBuying_ == null )
		{
			bShowBuyFoodWindow_ = false;
			return;
		}
		
		GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		
		GUI.DrawTexture(		
			GUIManager.GetRectAResize(-66, -55, 90, 57, Anchor.eMC), pFoodForBuying_.pImage_);
		
		string sText;
		
		sText = GUIManager.GetText("is_buy_item", pFoodForBuying_.sName_);
	
		GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), 
		          sText, pDescStyle_.guiStyle);
	
		GUI.Label(GUIManager.GetRectAResize(24, -25, 100, 25, Anchor.eMC), 
		          "( x" + pFoodForBuying_.iInitCount_ .ToString() + ")", pTankFishInfoStyle_.guiStyle);
		
		if(GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC),string.Empty, pBuySBtnStyle_.guiStyle) && QuestManager.shared.actableGUI("shop_food_buy") )
		{
			SFXManager.shared.play(SFXKey.ePay);
			PlayerManager.shared.buyFood(pFoodForBuying_);
			
			// hack for next quest
			// check tutorial
			bShowBuyFoodWindow_ = false;
			// If the player owns exactly one food entry after the purchase, the shop closes and
			// the food menu opens.
			if( PlayerManager.shared.pFoodInfos_.Count == 1 )
			{
				hide();
				MenuManager.shared.showFoods();
			}
		}
		
		// Cancel is gated by the quest id shop_fish_cancel, the same id the heart window uses.
		if(GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC),string.Empty, pCancelBtnStyle_.guiStyle) && QuestManager.shared.actableGUI("shop_fish_cancel"))
		{
			SFXManager.shared.play(SFXKey.eButtonClick);
			bShowBuyFoodWindow_ = false;
		}
	}
	
	/// <summary>
	/// Confirms buying a heart pack with in-game cash. Buy passes the tier negated and the amount
	/// to updatePlayerInfos, logs the purchase and closes the whole shop.
	/// </summary>
	public void showBuyHeartWindow(int iID)
	{
		if( pHeartForBuying_ == null )
		{
			bShowBuyHeartWindow_ = false;
			return;
		}
		
		GUI.Box(pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle);
		
		GUI.DrawTexture(		
			GUIManager.GetRectAResize(-66, -55, 90, 57, Anchor.eMC), pHeartForBuying_.pImage_ );
		
		GUI.Label(GUIManager.GetRectAResize(-221, 35, 400, 25, Anchor.eMC), 
		          GUIManager.GetText("is_buy_item", pHeartForBuying_.sName_), pDescStyle_.guiStyle);
		
		if(GUI.Button(GUIManager.GetRectAResize(-201, 116, 181, 94, Anchor.eMC),string.Empty, pBuySBtnStyle_.guiStyle))
		{
			SFXManager.shared.play(SFXKey.eButtonClick);
			
			// A pack with an amount of exactly one sets PlayerManager's bHeartForFull_ before the
			// update.
			if(pHeartForBuying_.iAmount_ == 1)
			{
				PlayerManager.shared.bHeartForFull_= true;
			}
			
			PlayerManager.shared.updatePlayerInfos(0, -pHeartForBuying_.iTier_, 0, pHeartForBuying_.iAmount_);
			bShowBuyHeartWindow_ = false;
			
			J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, pHeartForBuying_.sContentID_, PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, pHeartForBuying_.iTier_);
			
			hide();
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(-16, 116, 181, 94, Anchor.eMC),string.Empty, pCancelBtnStyle_.guiStyle) && QuestManager.shared.actableGUI("shop_fish_cancel"))
		{
			SFXManager.shared.play(SFXKey.eButtonClick);
			bShowBuyHeartWindow_ = false;
		}
	}
	
	
/***************************************************************************
	CUSTOMIZE Begin!
****************************************************************************/
	public void backAcc(AccType iType)
	{
		// Drops the pending pick for one slot and sends that slot's update message to the preview
		// fish, so pCurrentFish_ must exist when this runs.
		if( iType == AccType.eEye )
		{
			pCurrentFish_.SendMessage("updateEye");
			pTempEye_ = null;
		}
		else if( iType == AccType.eHead )
		{
			pCurrentFish_.SendMessage("updateHeadAccessory");
			pTempHead_ = null;
		}
		else if( iType == AccType.eMouth )
		{
			pCurrentFish_.SendMessage("updateMouthAccessory");
			pTempMouth_ = null;
		}
		else if( iType == AccType.eGlasses )
		{
			pCurrentFish_.SendMessage("updateGlassesAccessory");
			pTempGlasses_ = null;
		}
	}
	
	public void askBuyAcc()
	{
		bShowBuyAccWindow_ = true;
	}
	
	/// <summary>
	/// Commits all pending picks to the current FishInfo and logs one purchase per picked slot with
	/// its price. It then refreshes both the preview fish and the matching fish in the tank, and
	/// charges the summed price.
	/// </summary>
	public void buyAccs()
	{
		int iTotalAccPrice = 0;
		
		if( pTempEye_ != null )
		{
			pCurrentFishInfo_.sEye_ = pTempEye_.sKind_;
			iTotalAccPrice = iTotalAccPrice + pTempEye_.getStorePrice();
			
			J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, pTempEye_.sContentID_, 
			                            PlayerManager.shared.iLevel_, 
			                            FishManager.shared.getTotalFishCount(), 
			                            PlayerManager.shared.iCoin_, 
			                            PlayerManager.shared.iCash_, 
			                            pTempEye_.getStorePrice() );
		}
		
		if( pTempHead_ != null )
		{
			pCurrentFishInfo_.sAccHead_ = pTempHead_.sKind_;
			iTotalAccPrice = iTotalAccPrice + pTempHead_.getStorePrice();
			
			J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, pTempHead_.sContentID_, 
			                            PlayerManager.shared.iLevel_, 
			                            FishManager.shared.getTotalFishCount(), 
			                            PlayerManager.shared.iCoin_, 
			                            PlayerManager.shared.iCash_, 
			                            pTempHead_.getStorePrice() );
		}
		
		if( pTempMouth_ != null )
		{
			pCurrentFishInfo_.sAccMouth_ = pTempMouth_.sKind_;
			iTotalAccPrice = iTotalAccPrice + pTempMouth_.getStorePrice();
			
			J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, pTempMouth_.sContentID_, 
			                            PlayerManager.shared.iLevel_, 
			                            FishManager.shared.getTotalFishCount(), 
			                            PlayerManager.shared.iCoin_, 
			                            PlayerManager.shared.iCash_, 
			                            pTempMouth_.getStorePrice() );
		}
		
		if( pTempGlasses_ != null )
		{
			pCurrentFishInfo_.sAccGlasses_ = pTempGlasses_.sKind_;
			iTotalAccPrice = iTotalAccPrice + pTempGlasses_.getStorePrice();
						
			J9LogManager.shared.sendLog(J9LogType.eJ9LogBuyWithCash, pTempGlasses_.sContentID_, 
			                            PlayerManager.shared.iLevel_, 
			                            FishManager.shared.getTotalFishCount(), 
			                            PlayerManager.shared.iCoin_, 
			                            PlayerManager.shared.iCash_, 
			                            pTempGlasses_.getStorePrice() );
		}
		
		// customize Fish Buy!!!
		pCurrentFish_.SendMessage("updateEye");
		pCurrentFish_.SendMessage("updateHeadAccessory");
		pCurrentFish_.SendMessage("updateMouthAccessory");
		pCurrentFish_.SendMessage("updateGlassesAccessory");
		
		// The tank fish is looked up by the FishInfo id. FishManager.updateFish and the cash
		// charge run only when that fish is found.
		GameObject pFish = FishManager.shared.getFishOfID(pCurrentFishInfo_.sID_);
		
		if( pFish != null )
		{
			pFish.SendMessage("updateEye");
			pFish.SendMessage("updateHeadAccessory");
			pFish.SendMessage("updateMouthAccessory");
			pFish.SendMessage("updateGlassesAccessory");
			
			FishManager.shared.updateFish(pCurrentFishInfo_);
			PlayerManager.shared.getCash(-iTotalAccPrice);
			SFXManager.shared.play(SFXKey.eAccessory_02);
		}
		else
		{
			print("there is no fish : " + pCurrentFishInfo_.sID_);
		}
		
		// Pending picks are cleared afterwards, so the total on the buy button drops to zero.
		backTempAll();
	}
	
	/// <summary>
	/// Clears all four pending picks, then sends the revert for every slot to the preview fish.
	/// </summary>
	public void backTempAll()
	{
		pTempEye_ 		= null;
		pTempHead_ 		= null;
		pTempMouth_ 	= null;
		pTempGlasses_ 	= null;
		
		backAcc(AccType.eEye);
		backAcc(AccType.eGlasses);
		backAcc(AccType.eHead);
		backAcc(AccType.eMouth);
	}
	
	/// <summary>
	/// Previews one accessory on the current fish. A "none" entry, or the kind the fish already
	/// wears, reverts that slot; anything else is sent to the fish and stored as the pending pick,
	/// so re-selecting the worn item costs nothing.
	/// </summary>
	public void applyAcc(AccData pAcc)
	{
		if( pAcc.sKind_ == "none" )
		{
			backAcc(pAcc.iType_);
			return;
		}
		
		if( pAcc.iType_ == AccType.eEye )
		{
			if( pAcc.sKind_ != pCurrentFishInfo_.sEye_ )
			{
				pCurrentFish_.SendMessage("applyEye", pAcc);
				pTempEye_ = pAcc;
			}
			else
			{
				backAcc(pAcc.iType_);
			}
		}
		else if( pAcc.iType_ == AccType.eHead )
		{
			if( pAcc.sKind_ != pCurrentFishInfo_.sAccHead_ )
			{
				pCurrentFish_.SendMessage("applyHeadAccessory", pAcc);	
				pTempHead_ = pAcc;
			}
			else
			{
				backAcc(pAcc.iType_);
			}
		}
		else if( pAcc.iType_ == AccType.eMouth )
		{
			if( pAcc.sKind_ != pCurrentFishInfo_.sAccMouth_ )
			{
				pCurrentFish_.SendMessage("applyMouthAccessory", pAcc);
				pTempMouth_ = pAcc;
			}	
			else
			{
				backAcc(pAcc.iType_);
			}
		}
		else if( pAcc.iType_ == AccType.eGlasses )
		{
			if( pAcc.sKind_ != pCurrentFishInfo_.sAccGlasses_ )
			{
				pCurrentFish_.SendMessage("applyGalssesAccessory", pAcc);
				pTempGlasses_ = pAcc;
			}
			else
			{
				backAcc(pAcc.iType_);
			}
		}
	}
 
	/// <summary>
	/// Steps to the neighbouring accessory of the same type through FishManager and previews it at
	/// once; nextAcc does the same in the other direction.
	/// </summary>
	public void prevAcc(AccData pAcc)
	{
		pCurrAcc_ = FishManager.GetPrevAccOfType(pAcc);
		applyAcc(pCurrAcc_);
	}
	
	public void nextAcc(AccData pAcc)
	{
		pCurrAcc_ = FishManager.GetNextAccOfType(pAcc);
		applyAcc(pCurrAcc_);
	}

	/// <summary>
	/// Called from setItems when a customize phase starts. It resets the touch area and pending
	/// picks, collects customizable fish from the current tank, puts iCurr_ back to 0 if the list
	/// has shrunk, builds the three preview fish and enables scrolling.
	/// </summary>
	private void InitCustomizeData()
	{
		rMainRect_					= GUIManager.GetRectAResize(40, 162, 350, 270, Anchor.eUL);
		
		pTempEye_ 		= null;
		pTempHead_ 		= null;
		pTempMouth_ 	= null;
		pTempGlasses_ 	= null;
		
		GetCustomizeFishInfos();
		if(iCurr_ >= pCustomizeFishInfos_.Count) iCurr_ = 0;
		InitCustomizeObjects();
		
		bScrollInitialized_			= true;
	}
	
	private void GetCustomizeFishInfos()
	{
		pCustomizeFishInfos_.Clear();
		
		ArrayList pFishInfos = FishManager.shared.getFishInfosInTankWithID(TankManager.shared.sCurrTank_);
		foreach(FishInfo pFishInfo in pFishInfos)
		{
			if( pFishInfo.pData_.sKind_.Contains("Baby") ) continue;
			
			pCustomizeFishInfos_.Add(pFishInfo);
		}
	}
	
	/// <summary>
	/// Builds the previous, current and next preview fish around iCurr_, wrapping at both ends.
	/// With 4 fish and iCurr_ 0, slot 0 shows entry 3 at y 18, slot 1 entry 0 at y 8 and slot 2
	/// entry 1 at y -2; with a single fish, all three slots show that same entry.
	/// </summary>
	private void InitCustomizeObjects()
	{
		DestroyAllCustomizeObjects();
		// With no customizable fish, no preview objects are built.
		if( pCustomizeFishInfos_.Count == 0 ) return;
		
		duplicateFish(ref pCustomizeFishes_[1], (FishInfo)pCustomizeFishInfos_[iCurr_], new Vector3(100, 8, 0), Vector3.right);
		pCurrentFishInfo_ = ((FishInfo)pCustomizeFishInfos_[iCurr_]);
		pCurrentFish_ = pCustomizeFishes_[1];
		
		// front
		int iFront = iCurr_-1;
		if(iFront < 0) iFront = pCustomizeFishInfos_.Count - 1;
		
		duplicateFish(ref pCustomizeFishes_[0], (FishInfo)pCustomizeFishInfos_[iFront], new Vector3(100, 8 + iObjGap_, 0), Vector3.right);
		
		// back
		int iBack = iCurr_+1;
		if(iBack >= pCustomizeFishInfos_.Count) iBack = 0;
		
		duplicateFish(ref pCustomizeFishes_[2], (FishInfo)pCustomizeFishInfos_[iBack], new Vector3(100, 8 - iObjGap_, 0), Vector3.right);
	}
	
	/// <summary>
	/// Destroys the three preview objects, nulls their slots and turns off customize scrolling.
	/// </summary>
	private void DestroyAllCustomizeObjects()
	{
		for(int i = 0; i < 3 ; i++)
		{
			if( pCustomizeFishes_[i] == null ) continue;
			
			GameObject.Destroy( pCustomizeFishes_[i] );
			pCustomizeFishes_[i] = null;
		}
		
		bScrollInitialized_ = false;
	}
	
	/// <summary>
	/// Creates one preview fish: it destroys any object already in the slot and instantiates the
	/// prefab Fish/&lt;sBody_&gt; at vPosition facing vDirection. The new fish is named after the
	/// kind, linked to its FishInfo through FishStat and prepared with two messages. The slot is
	/// passed by ref, so the array element itself is replaced.
	/// </summary>
	private void duplicateFish(ref GameObject pFish, FishInfo pFishInfo, Vector3 vPosition, Vector3 vDirection)
	{
		// destory before object, if there is;
		if(pFish != null)
		{
			GameObject.Destroy(pFish);
			pFish = null;
		}
		
		GameObject pPrefab = (GameObject) DataManager.GetResource("Fish/" + pFishInfo.pData_.sBody_, typeof(GameObject));
		pFish = (GameObject)(Instantiate(pPrefab, vPosition, Quaternion.LookRotation(vDirection)));
		pFish.name = pFishInfo.pData_.sKind_;
		FishStat pStat = pFish.GetComponentInChildren<FishStat>();
		pStat.pFishInfo_ = pFishInfo;
		pFish.SendMessage("setChangeMaterialForRenderTexture");
		pFish.SendMessage("setShowState");
	}
	
	/// <summary>
	/// Rotates the three slots by one fish. Scrolling down discards the lower fish, moves the
	/// current fish to slot 2 and the upper fish to slot 1, decrements iCurr_ with wrap and builds
	/// a new upper fish one gap above; scrolling up mirrors this. For example, with 4 fish and
	/// iCurr_ 0, scrolling down makes iCurr_ 3 and builds entry 2 in slot 0.
	/// </summary>
	private void UpdateScrollingFishes(bool bScrollDown)
	{
		if( pCustomizeFishInfos_.Count == 0 ) return;
		
		FishInfo pPreFishInfo = pCurrentFishInfo_;
		if( bScrollDown )
		{
			if( pCustomizeFishes_[2] != null ) GameObject.Destroy(pCustomizeFishes_[2]);
			pCustomizeFishes_[2] = pCustomizeFishes_[1];
			pCustomizeFishes_[1] = pCustomizeFishes_[0];
			pCustomizeFishes_[0] = null;
			
			iCurr_--;
			if(iCurr_ < 0) iCurr_ = pCustomizeFishInfos_.Count - 1;
			
			int iBack = iCurr_ - 1;
			if(iBack < 0) iBack = pCustomizeFishInfos_.Count - 1;
			// The new fish is placed relative to the current fish's actual position, so the
			// one-gap spacing holds even in the middle of a drag.
			Vector3 vCurrFishPos = pCustomizeFishes_[1].transform.position;
			duplicateFish(ref pCustomizeFishes_[0], (FishInfo)pCustomizeFishInfos_[iBack], new Vector3(vCurrFishPos.x, vCurrFishPos.y + iObjGap_, vCurrFishPos.z), Vector3.right);
		}
		else
		{
			if( pCustomizeFishes_[0] != null ) GameObject.Destroy(pCustomizeFishes_[0]);
			pCustomizeFishes_[0] = pCustomizeFishes_[1];
			pCustomizeFishes_[1] = pCustomizeFishes_[2];
			pCustomizeFishes_[2] = null;
			
			iCurr_++;
			if(iCurr_ >= pCustomizeFishInfos_.Count) iCurr_ = 0;
			
			int iBack = iCurr_ + 1;
			if(iBack >= pCustomizeFishInfos_.Count) iBack = 0;
			Vector3 vCurrFishPos = pCustomizeFishes_[1].transform.position;
			duplicateFish(ref pCustomizeFishes_[2], (FishInfo)pCustomizeFishInfos_[iBack], new Vector3(vCurrFishPos.x, vCurrFishPos.y - iObjGap_, vCurrFishPos.z), Vector3.right);
		}
		
		if( pCurrentFishInfo_ != pPreFishInfo )	backTempAll();
		
		// The current FishInfo and object are read again after the shift, so later accessory
		// actions target the new middle fish.
		pCurrentFishInfo_ = (FishInfo)pCustomizeFishInfos_[iCurr_];
		pCurrentFish_ = pCustomizeFishes_[1];
	}
	
	/// <summary>
	/// Per-frame touch handling for the preview fish, active only on customize pages once
	/// initialized. A drag inside rMainRect_ rotates the fish when it is mostly horizontal and
	/// scrolls all three when it is mostly vertical. After release, the fish coast on the swipe
	/// speed and then ease the current fish back to the center.
	/// </summary>
	private void UpdateCustomizeFishesSCRView()
	{
		if(iShopPhase_ != ShopPhase.eCustomizeEye && 
		   iShopPhase_ != ShopPhase.eCustomizeMouth &&
		   iShopPhase_ != ShopPhase.eCustomizeGlasses &&
		   iShopPhase_ != ShopPhase.eCustomizeHead)
		{
			return;
		}
		
		if( !bScrollInitialized_ ) return;
		
		// touch phase : began
		if(InteractionManager.GetTouchCount()>0 && InteractionManager.GetTouchPhase(0) == TouchPhase.Began)
		{
			bScrollTouched_ = true; // here is a panel that can be scrolled;
			vTotalScrolledPos_ = Vector2.zero;
			vSwapSpeed_ = Vector2.zero;
		}
		// touch phase : moved
		else if(InteractionManager.GetTouchCount()>0 && InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)
		{	
			Vector2 vPos = (Vector2)(InteractionManager.GetTouchPosition(0));
			// Touch y is measured from the bottom of the screen while GUI rects start at the top,
			// so y is flipped before testing rMainRect_.
			vPos.y = Screen.height - vPos.y;
			
			if(rMainRect_.Contains(vPos))
			{
				Vector2 vDeltaPos = (Vector2)(InteractionManager.GetTouchDeltaPosition(0));
				
				if(Mathf.Abs(vDeltaPos.x) > Mathf.Abs(vDeltaPos.y))
				{
					pCurrentFish_.SendMessage("rotate", -vDeltaPos.x);
				}
				else
				{
					// Deltas under one pixel are ignored, and the rest are scaled to world units.
					// For example, a 20-pixel drag on a 640-pixel-high screen moves the fish by 1.
					if(vDeltaPos.magnitude < 1.0f) vDeltaPos = Vector2.zero;
					
					vDeltaPos *= 32.0f/Screen.height;
					
					UpdateFishPositions(vDeltaPos);
					vTotalScrolledPos_ += vDeltaPos;
				}
			}
		}
		// touch phase : ended
		else if(InteractionManager.GetTouchCount()>0 && InteractionManager.GetTouchPhase(0) == TouchPhase.Ended)
		{
			bScrollTouched_ = false;
			// The release speed is quartered before the fish start coasting.
			vSwapSpeed_ = (InteractionManager.GetSwapSpeed())/4;
		}	
	
		// touch ended? or began?
		if(!bScrollTouched_) 
		{
			// need to be stablized
			if(vSwapSpeed_.y > 100)
			{
				// Coasting loses 300 speed per second and moves by a tenth of the speed per
				// second. At a speed of 400 and a 0.02 s frame, the speed drops to 394 and the
				// fish move 0.788.
				vSwapSpeed_.y = vSwapSpeed_.y - Time.deltaTime * 300;
				Vector2 vDelta = vSwapSpeed_ * Time.deltaTime * 0.1f;
				UpdateFishPositions(vDelta);	
			}
			else if( vSwapSpeed_.y < -100 )
			{
				vSwapSpeed_.y = vSwapSpeed_.y + Time.deltaTime * 300;
				Vector2 vDelta = vSwapSpeed_ * Time.deltaTime * 0.1f;
				UpdateFishPositions(vDelta);				
			}
			else
			{
				vTotalScrolledPos_ = Vector2.zero;
				// Within ±100, the fish ease toward the center at ten times the remaining distance
				// per second: 3 units off with a 0.016 s frame gives a move of 0.48.
				Vector2 vDelta = new Vector2(0, iScrollCenter_ - (pCustomizeFishes_[1].transform.position.y)) * Time.deltaTime * 10;
				UpdateFishPositions(vDelta);
			}
		}
	}
	
	/// <summary>
	/// Moves all three preview fish vertically by vDelta.y, then swaps slots when the current fish
	/// drifts more than half a gap from the center. Below 3 selects the previous fish and above 13
	/// the next one; pending picks are reverted on the old fish before each swap.
	/// </summary>
	private void UpdateFishPositions(Vector2 vDelta)
	{
		// update fish position
		for(int i = 0; i < 3; i++)
		{
			Vector3 vPos = pCustomizeFishes_[i].transform.position;
			pCustomizeFishes_[i].transform.position = new Vector3(vPos.x, vPos.y + vDelta.y, vPos.z); 
		}
		
		// check curr fish position
		if(pCustomizeFishes_[1].transform.position.y < iScrollCenter_ - iObjGap_ * 0.5f )
		{
			// backTempAll runs first, so its revert messages go to the fish that is still in slot
			// 1.
			backTempAll();
			UpdateScrollingFishes(true);
			SFXManager.shared.play(SFXKey.eSplash_01);
		}
		
		if(pCustomizeFishes_[1].transform.position.y > iScrollCenter_ + iObjGap_ * 0.5f )
		{
			backTempAll();
			UpdateScrollingFishes(false);	
			SFXManager.shared.play(SFXKey.eSplash_01);
		}
		
		// Refreshes the public position copies after any swap.
		fCustY_ = pCustomizeFishes_[1].transform.position.y;
		fCustYCenter_ = iScrollCenter_;
		fCustGap_ = iObjGap_;
	}
	
	/// <summary>
	/// Draws the preview render texture inside rMainRect_ and labels it with the fish's own name
	/// followed by its species name, for example "Sunny(Guppy)".
	/// </summary>
	private void OnGUICustomizeFishesSCRView()
	{
		if(iShopPhase_ != ShopPhase.eCustomizeEye && 
		   iShopPhase_ != ShopPhase.eCustomizeMouth &&
		   iShopPhase_ != ShopPhase.eCustomizeGlasses &&
		   iShopPhase_ != ShopPhase.eCustomizeHead)
		{
			return;
		}
		
		if( !bScrollInitialized_ ) return;

		GUI.depth = 1;
		GUI.BeginGroup(rMainRect_);
		// The offsets (350-512)/2 = -81 and (270-512)/2 = -121 center the 512x512 texture in the
		// group, which clips its edges.
		GUI.DrawTexture( GUIManager.GetRectAResize(-81, -121, 512, 512, Anchor.eUL),
		                 rtexCustomize_ );
		GUI.EndGroup();

		// fish info	
		string sText = pCurrentFishInfo_.sName_ + "(" + pCurrentFishInfo_.pData_.sName_ + ")";
		
		GUI.Label(GUIManager.GetRectAResize(-443, -189, 350, 30, Anchor.eMC), sText, pTankFishInfoStyle_.guiStyle);
	}
	
	/// <summary>
	/// Queues a present coin entry for removal from the inventory list at the end of the inventory
	/// draw, and tells FishManager to remove its present entries.
	/// </summary>
	public void removePresentFishes(FishInfo pPresentCoin)
	{
		pRemoveFish_.Add(pPresentCoin);
		FishManager.shared.removePresentFishes();
	}
	
	/// <summary>
	/// Removals are queued rather than applied at once; OnGUI applies them only after its loops
	/// over the inventory lists have finished.
	/// </summary>
	public void removeInventoryFishList(FishInfo pFI)
	{
		pRemoveFish_.Add(pFI);
	}
	
	public void removeInventoryDecoList(DecoInfo pDI)
	{
		pRemoveDeco_.Add(pDI);
	}
	
	/// <summary>
	/// Pending inventory removals, drained by the inventory page right after each of its loops.
	/// </summary>
	public ArrayList pRemoveFish_ 	= new ArrayList();
	public ArrayList pRemoveDeco_ 	= new ArrayList();
	
	/// <summary>
	/// Asks the inventory page to rebuild its lists at the end of its next draw instead of
	/// immediately.
	/// </summary>
	public void setNeedToUpdateItemList()
	{
		bNeedToUpdateItemList_ = true;
	}	
}
