/*
 * Runs a paged fish collection book in which each page is one body type. The page's fish sit on a
 * 5-by-4 grid of color and pattern cells, and each cell is drawn as the fish image, a shadow
 * silhouette or a treasure box depending on whether the player, or a visited friend, owns that
 * fish. Update builds the per-body fish lists once loading completes. showWindow then picks the
 * current page, fills the "can get" list and loads the styles, after which OnGUI draws whichever
 * windows and popups have their flags set. Page turns unload the old page's fish images before
 * loading the new page's, and the treasure and new-fish popups grant coin, ring or experience
 * through PlayerManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FishListManager : MonoBehaviour
{
	/// <summary>
	/// Fish data lists keyed by body name in arrFishBodyList_ spelling ("Goldfish", not
	/// "GoldFish"). It stays null until getFishDatas builds it, and that null check is what makes
	/// the build happen only once.
	/// </summary>
	private Dictionary<string, ArrayList> dicFishDatas_;
	/// <summary>
	/// Fish data of the page being shown. prevPage and nextPage briefly point it at the old page so
	/// that page's images can be unloaded.
	/// </summary>
	private ArrayList arrFishDatas_;
	/// <summary>
	/// Kind strings without the body (color plus pattern, e.g. "BluePolkaDots") whose grid cells
	/// get the texCanGet_ badge. The owner branch of getBeShowingData can add duplicates, which
	/// Contains tolerates.
	/// </summary>
	private ArrayList arrCanGetList_ = new ArrayList();
	
	/// <summary>
	/// The trailing null is never read: initRects stops at index 4 and getPattern stops at Length -
	/// 1.
	/// </summary>
	private readonly string[] sColors_ = {"Red", "White", "Green", "Black", "Blue", null};
	/// <summary>
	/// The empty first pattern makes a plain fish's key just its color, e.g. "Red".
	/// </summary>
	private readonly string[] sPatterns_ = {"", "Frill", "Beach", "PolkaDots", null};
	
	/// <summary>
	/// Body names in page order; iPage_ indexes this list and sBodies_ in step.
	/// </summary>
	private ArrayList arrFishBodyList_;
	
	private string sFishBody_ = "";
	private string[] sBodies_;
	/// <summary>
	/// Grid cell rectangles keyed by color plus pattern. A fish whose kind minus body is not one of
	/// these 20 keys makes the lookup in windowFishList throw.
	/// </summary>
	private Dictionary<string, Rect> dicRects_;
	/// <summary>
	/// Shadow texture per body, drawn for fish that are not owned.
	/// </summary>
	private Dictionary<string, Texture2D> dicTextures_;
	
	/// <summary>
	/// IDs of fish the visited friend owns. Only true is ever stored, so presence alone means
	/// owned.
	/// </summary>
	private Dictionary<int, bool> dicFriendHaveFish_ = new Dictionary<int, bool>();
	
	/// <summary>
	/// Current page, an index into arrFishBodyList_ and sBodies_.
	/// </summary>
	private int iPage_;
	
	public UIStyle texWindowBG_ ;
	private UIStyle pPopupBG_ ;
	private UIStyle texWindowTitle_ ;
	private UIStyle texGuidBG_ ;
	private UIStyle texCanGet_ ;
	
	private UIStyle gsbGoToGuide_ ; // goto guide button
	private UIStyle gsbPrevArrow_ ;
	private UIStyle gsbNextArrow_ ;
	private UIStyle gsbCloseFishList_ ;
	private UIStyle gslMC32_ ;
	private UIStyle pBtnTip_ ;
	
	private UIStyle pBtnTresure_ ;
	public Texture2D pRoulette_ ;
	
	private UIStyle pBackground_ ;
	private UIStyle pTipWindow_ ;
	private UIStyle pBtnClose_ ;
	private UIStyle pBtnOK_ ;
	
	private UIStyle pTresureTitle_ ;
	private UIStyle[] pTresure_ ;
	private UIStyle pTresureCoin_ ;
	private UIStyle pTresureRing_ ;
	private UIStyle pTresureExp_ ;
	
	public UIStyle pNewFishTitle_ ;
	public UIStyle pNewFishKind_ ;
	public UIStyle pCongratulation_ ;
	
	/// <summary>
	/// Slot picked in the treasure popup. Slots are 0 to 4, so 5 means nothing has been picked yet.
	/// </summary>
	private int iSelected_ = 5;
	
	/// <summary>
	/// The five TreasureInfo entries shown after a pick, with the awarded one at index iSelected_.
	/// </summary>
	private ArrayList pTreasures_ = new ArrayList();
	
	//각각의 상태
	public bool bIsShowWindow_;
	private bool bShowTipPopup_;
	public bool bGotNewFishPopup_;
	private bool bShowTresurePopup_;
	public FishData pNewFish_;
	private FishData pTresureFish_;
	
	/// <summary>
	/// Reassigned with the same values in initGUIs.
	/// </summary>
	public Rect cRewardRect_ = GUIManager.GetRectAResize(-70, -10, 145, 145, Anchor.eMC);
	
	private bool bShowFishDataDetail_;
	private FishData pFishDatailData_;
	
	public UIStyle pFishKind_;
	public UIStyle pCoin_;
	public UIStyle pNanum20WhiteML_;
	public UIStyle pNanum20WhiteMLCenter_;
	
	public Rect cCoinRect_;
	
	public Rect cMaxSellPriceRect_;
	public Rect cMaxSellPriceTextRect_;
	
	public Rect cOnlyBreedingTextRect_;
	
	public Rect cPopupRect_;
	public Rect cKindRect_;
	
	public Rect cBuyCoinRect_;
	
	public Rect cStoreBuyPriceRect_;
	public Rect cStoreBuyPriceTextRect_;
	
	public Rect cFishImageRect_;
	
	/// <summary>
	/// Singleton set in Awake.
	/// </summary>
	public static FishListManager shared = null;
	
	/// <summary>
	/// Cleared when the detail popup opens for a fish whose image was already loaded, so
	/// hideFishDataDetail leaves that image to the page grid.
	/// </summary>
	bool bNeedToUnload_ = true;
	
	void Awake()
	{
		shared = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		// initGUIs only fetches the styles; loadGUIs loads them later, when a window or popup
		// opens.
		initRects();
		initGUIs();
	}
	
	void Update()
	{
		// Runs every frame, but getFishDatas does its work only once.
		getFishDatas();
	}
	
	void OnGUI()
	{
		GUI.depth = 0;
		
		// Each flag opens its own window id over the full pBackground_.rect, so popups can sit on
		// top of the open book.
		if( bIsShowWindow_ ) {
			GUI.Window( WindowID.eFishList, pBackground_.rect, windowFishList, "", GUIStyle.none );
		}
		
		if( bShowTipPopup_ ) {
			GUI.Window( WindowID.eFishListTip, pBackground_.rect, tipPopupPopup, "", pBackground_.guiStyle );
		}
		
		if( bShowTresurePopup_ ) {
			GUI.Window( WindowID.eFishTresure, pBackground_.rect, fishTresurePopup, "", pBackground_.guiStyle );
		}
		
		if( bGotNewFishPopup_ ) {
			GUI.Window( WindowID.eGotNewFish, pBackground_.rect, gotNewFishPopup, "", pBackground_.guiStyle );
		}
		
		if( bShowFishDataDetail_ ) {
			GUI.Window( WindowID.eFishDataDetail, pBackground_.rect, showFishDataDetailPopup, "", pBackground_.guiStyle );
		}
	}
	
	private void initRects()
	{
		dicRects_ = new Dictionary<string, Rect>();
		
		// Here i is the color index and j the pattern index. Trace: i=0, j=0 gives key "Red" at x
		// = 182 - 2 - 480 = -300 and y = 210 - 11 - 320 = -121. i=1, j=1 gives "WhiteFrill" at
		// (-163, -18), so cells are 137 apart horizontally and 103 apart vertically.
		for( int i = 0 ; i < 5 ; ++i )
		{
			for( int j = 0 ; j < 4 ; ++j )
			{
				dicRects_.Add( sColors_[i] + sPatterns_[j], GUIManager.GetRectAResize(182 + 137 * i - 2 - 480, 210 + 103 * j - 11 - 320, 120, 76, Anchor.eMC) );
			}
		}
	}
	
	private void getFishDatas()
	{
		// Waits until stats have loaded and FishManager has fish data. The dicFishDatas_ null
		// check stops a rebuild on later frames.
		if( StatManager.shared.bIsLoadingCompleted_ && dicFishDatas_ == null && FishManager.pFishDatas_ != null )
		{
			arrFishBodyList_ = new ArrayList();
			arrFishBodyList_.Add("Goldfish");
			arrFishBodyList_.Add("Guppy");
			arrFishBodyList_.Add("Goby");
			arrFishBodyList_.Add("Butterfly");
			arrFishBodyList_.Add("Clown");
			arrFishBodyList_.Add("BlackAngel");
			arrFishBodyList_.Add("Tang");
			
			dicFishDatas_ = new Dictionary<string, ArrayList>();
			dicTextures_ = new Dictionary<string, Texture2D>();
			
			foreach( string sBody in arrFishBodyList_ )
			{
				// The shadow texture path uses this class's body spelling, e.g.
				// "GUI/fishlist/shadow_Goldfish".
				dicTextures_.Add( sBody, (Texture2D)DataManager.GetResource( "GUI/fishlist/shadow_" + sBody, typeof(Texture2D) ) );
				
				string sKeyBody = sBody;
				// FishManager is queried with "GoldFish", while this class's keys and texture
				// paths use "Goldfish".
				if( sKeyBody == "Goldfish" ) sKeyBody = "GoldFish";
				
				dicFishDatas_.Add( sBody, FishManager.GetFishDatasOfBody(sKeyBody) );
			}
		}
	}
	
	//==================================== GUI
	public void initGUIs()
	{
		// The order must match arrFishBodyList_, because windowFishList shows sBodies_[iPage_] as
		// the page title.
		sBodies_ = new string[7];
		sBodies_[0] = GUIManager.GetText( "fish_goldfish" ) ;
		sBodies_[1] = GUIManager.GetText( "fish_guppy" ) ;
		sBodies_[2] = GUIManager.GetText( "fish_goby" ) ;
		sBodies_[3] = GUIManager.GetText( "fish_butterfly" ) ;
		sBodies_[4] = GUIManager.GetText( "fish_clown" ) ;
		sBodies_[5] = GUIManager.GetText( "fish_angel" ) ;
		sBodies_[6] = GUIManager.GetText( "fish_tang" ) ;
		
		texWindowBG_ = GUIManager.shared.getUIStyle( "flist_texWindowBG_" );
		pPopupBG_ = GUIManager.shared.getUIStyle("s_info_bg_2");
		texWindowTitle_ = GUIManager.shared.getUIStyle("s_fishlist_title");
		texGuidBG_ = GUIManager.shared.getUIStyle( "flist_texGuidBG_" );
		texCanGet_ = GUIManager.shared.getUIStyle( "flist_texCanGet_" );
		
		gsbGoToGuide_ = GUIManager.shared.getUIStyle( "flist_gsbGoToGuide_" );
		gsbPrevArrow_ = GUIManager.shared.getUIStyle("s_btn_left");
		gsbNextArrow_ = GUIManager.shared.getUIStyle("s_btn_right");
		
		gsbCloseFishList_ = GUIManager.shared.getUIStyle("s_btn_pop_close");
		
		gslMC32_ = GUIManager.shared.getUIStyle( "flist_gslMC32_" );
		// Word wrap lets a long localized body name fit inside the title label.
		gslMC32_.guiStyle.wordWrap = true;
		
		pBtnTip_ = GUIManager.shared.getUIStyle("s_btn_tip");
		
		pBackground_ = GUIManager.shared.getUIStyle("s_background");
		pTipWindow_ = GUIManager.shared.getUIStyle("s_tip_window");
		
		pBtnClose_ = GUIManager.shared.getUIStyle("s_btn_close");
		pBtnTresure_ = GUIManager.shared.getUIStyle("s_btn_tresure");
		
		pTresureTitle_ = GUIManager.shared.getUIStyle("s_tresure_title");
		pTresure_ = new UIStyle[5];
		pTresure_[0] = GUIManager.shared.getUIStyle("s_tresure_01");
		pTresure_[1] = GUIManager.shared.getUIStyle("s_tresure_02");
		pTresure_[2] = GUIManager.shared.getUIStyle("s_tresure_03");
		pTresure_[3] = GUIManager.shared.getUIStyle("s_tresure_04");
		pTresure_[4] = GUIManager.shared.getUIStyle("s_tresure_05");
		pTresureCoin_ = GUIManager.shared.getUIStyle("s_tresure_coin");
		pTresureRing_ = GUIManager.shared.getUIStyle("s_tresure_ring");
		pTresureExp_ = GUIManager.shared.getUIStyle("s_tresure_exp");
		pBtnOK_ = GUIManager.shared.getUIStyle("s_btn_ok");
		
		pNewFishTitle_ = GUIManager.shared.getUIStyle("s_newfish_title");
		pNewFishKind_ = GUIManager.shared.getUIStyle("s_newfish_kind");
		pCongratulation_ = GUIManager.shared.getUIStyle("s_newfish_congratulation");
		
		pFishKind_ = GUIManager.shared.getUIStyle("s_fishnameFishinfoMC");
		pNanum20WhiteML_ = GUIManager.shared.getUIStyle("s_nanum20WhiteML");
		pNanum20WhiteMLCenter_ = GUIManager.shared.getUIStyle("s_nanum20WhiteMLCenter");
		
		pCoin_ = GUIManager.shared.getUIStyle("s_coin");
		
		cPopupRect_ = GUIManager.GetRectAResize(-242, -155, 484, 310, Anchor.eMC);
		cKindRect_ = GUIManager.GetRectAResize( -200, -150, 407, 95, Anchor.eMC) ;
		
		cBuyCoinRect_ = GUIManager.GetRectAResize( 32, -40, 56, 54, Anchor.eMC) ;
		
		cStoreBuyPriceRect_ = GUIManager.GetRectAResize( 95, -25, 100, 22, Anchor.eMC) ;
		cStoreBuyPriceTextRect_ = GUIManager.GetRectAResize( -35, -65, 230, 22, Anchor.eMC) ;
		
		cOnlyBreedingTextRect_ = GUIManager.GetRectAResize( -35, -40, 230, 22, Anchor.eMC) ;
		
		cCoinRect_ = GUIManager.GetRectAResize( 32, 60, 56, 54, Anchor.eMC) ;
		
		cMaxSellPriceRect_ = GUIManager.GetRectAResize( 95, 75, 100, 22, Anchor.eMC) ;
		cMaxSellPriceTextRect_ = GUIManager.GetRectAResize( -35, 35, 230, 22, Anchor.eMC) ;
		
		cFishImageRect_ = GUIManager.GetRectAResize( -200, -30, 180, 114, Anchor.eMC) ;
		
		cRewardRect_ = GUIManager.GetRectAResize(-70, -10, 145, 145, Anchor.eMC);
	}
	
	/// <summary>
	/// Mirrors releaseGUIs member for member; a style added to one list must be added to the other.
	/// </summary>
	private void loadGUIs()
	{
		//배경
		texWindowBG_.load() ;
		
		pPopupBG_.load();
		
		//타이틀
		texWindowTitle_.load() ;
		
		//해금 조건 설명
		texGuidBG_.load() ;
		texCanGet_.load();
		
		//해금하러 가기 버튼
		gsbGoToGuide_.load() ;
		
		//화살표 버튼
		gsbPrevArrow_.load() ;
		gsbNextArrow_.load() ;
		
		//도감 닫는 버튼
		gsbCloseFishList_.load() ;
		
		//어류 종류
		gslMC32_.load() ;
		
		//팁 버튼
		pBtnTip_.load() ;
		
		pBackground_.load();
		pTipWindow_.load();
		
		pBtnClose_.load();
		pBtnTresure_.load();
		
		pTresureTitle_.load();
		for( int i = 0 ; i < 5 ; ++i) pTresure_[i].load();
		pTresureCoin_.load();
		pTresureRing_.load();
		pTresureExp_.load();
		
		pBtnOK_.load();
		
		pNewFishTitle_.load();
		pNewFishKind_.load();
		pCongratulation_.load();
		
		pFishKind_.load();
		pNanum20WhiteML_.load();
		pNanum20WhiteMLCenter_.load();
		
		pCoin_.load();
	}
	
	private void releaseGUIs()
	{
		//배경
		texWindowBG_.release() ;
		
		pPopupBG_.release();
		
		//타이틀
		texWindowTitle_.release() ;
		
		//해금 조건 설명
		texGuidBG_.release() ;
		texCanGet_.release();
		
		//해금하러 가기 버튼
		gsbGoToGuide_.release() ;
		
		//화살표 버튼
		gsbPrevArrow_.release() ;
		gsbNextArrow_.release() ;
		
		//도감 닫는 버튼
		gsbCloseFishList_.release() ;
		
		//어류 종류
		gslMC32_.release() ;
		
		//팁 버튼
		pBtnTip_.release() ;
		
		pBackground_.release();
		pTipWindow_.release();
		
		pBtnClose_.release();
		pBtnTresure_.release();
		
		pTresureTitle_.release();
		for( int i = 0 ; i < 5 ; ++i) pTresure_[i].release();
		pTresureCoin_.release();
		pTresureRing_.release();
		pTresureExp_.release();
		
		pBtnOK_.release();
		
		pNewFishTitle_.release();
		pNewFishKind_.release();
		pCongratulation_.release();
		
		pFishKind_.release();
		pNanum20WhiteML_.release();
		pNanum20WhiteMLCenter_.release();
		
		pCoin_.release();
	}
	
	//==================================== 윈도우
	private void windowFishList(int iWindowID)
	{		
		GUI.Box( texWindowBG_.rect, "", texWindowBG_.guiStyle ) ;
		
		GUI.Box( texWindowTitle_.rect, "", texWindowTitle_.guiStyle ) ;
		
		GUI.Box( texGuidBG_.rect, "", texGuidBG_.guiStyle ) ;
		
		// The previous arrow is greyed on the first page but still drawn as a button, so the click
		// is ignored below instead.
		if( iPage_ == 0 ) {
			GUI.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);	
		}
		else {
			GUI.color = Color.white;
		}
		
		if( GUI.Button( gsbPrevArrow_.rect, "", gsbPrevArrow_.guiStyle ) ) {
			// The page only turns when not on the first page and QuestManager.shared.actableGUI
			// allows the "breedingbook_prev" key.
			if( iPage_ != 0 )
				if( QuestManager.shared.actableGUI( "breedingbook_prev" ) ) {
					prevPage();
					
					SFXManager.shared.play( SFXKey.eButtonClick );
				}
		}
		
		// The next arrow is greyed on the last page, and the click check below skips nextPage
		// there.
		if( iPage_ == arrFishBodyList_.Count - 1 ) {
			GUI.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);	
		}
		else {
			GUI.color = Color.white;	
		}
		
		if( GUI.Button( gsbNextArrow_.rect, "", gsbNextArrow_.guiStyle ) ) {
			if( iPage_ != arrFishBodyList_.Count - 1 )
				if( QuestManager.shared.actableGUI( "breedingbook_next" ) ) {
					nextPage();
		
					SFXManager.shared.play( SFXKey.eButtonClick );
				}
		}
		
		GUI.color = Color.white;
		
		if( GUI.Button( gsbCloseFishList_.rect, "", gsbCloseFishList_.guiStyle ) ) {
				if( QuestManager.shared.actableGUI( "breedingbook_close" ) ) {
					hideWindow() ;
				}
		}
		
		if( GUI.Button( pBtnTip_.rect, "", pBtnTip_.guiStyle ) ) {
			showTipPopup();
		}
		
		GUI.Label( gslMC32_.rect, sBodies_[iPage_], gslMC32_.guiStyle ) ;
		
		//도감 내용
		foreach( FishData pFData in arrFishDatas_ )
		{
			// FishData spells the body "GoldFish", but sKind_ and dicTextures_ use "Goldfish".
			string sKeyBody = pFData.sBody_;
			if( sKeyBody == "GoldFish" ) sKeyBody = "Goldfish";
			
			// Removes the body from the kind, leaving the grid key, e.g. "GoldfishRedFrill"
			// becomes "RedFrill".
			string sKind = pFData.sKind_.Replace( sKeyBody, "" );
			
			Rect rect = dicRects_[sKind];
			
			// Stat key padded to three digits, e.g. ID 7 gives "fish_get_007". A nonzero value
			// means the player has obtained this fish.
			string sKey = "fish_get_" + pFData.iID_.ToString("000");
			
			// While visiting a friend, ownership comes from dicFriendHaveFish_ instead of the
			// player's stats.
			if( PlayerManager.shared.bVisitFriend_ )
			{
				if( dicFriendHaveFish_.ContainsKey(pFData.iID_) &&  dicFriendHaveFish_[pFData.iID_] ) {
					GUI.DrawTexture( rect, pFData.pImage_ );
				}
				else {
					GUI.DrawTexture( rect, dicTextures_[sKeyBody] );
					
					if( arrCanGetList_.Contains(sKind) )
					{
						GUI.BeginGroup( rect );
						GUI.Box( texCanGet_.rect, "", texCanGet_.guiStyle );
						GUI.EndGroup();
					}
				}
			}
			else
			{
				if( StatManager.shared.getStatValue( sKey ) != 0 )
				{
					// An owned random-treasure fish whose treasure is unclaimed shows a roulette
					// sprite and a clickable treasure button instead of its image.
					if( pFData.iTreasure_ == FishTresure.eRandom && !pFData.bGotTreasure_ )
					{
						// The offsets are relative to the cell, so the cell's x and y are added to
						// position them inside it.
						Rect rectRoulette = GUIManager.GetRectAResize( 8, -40, 104, 115, Anchor.eUL);
						rectRoulette.x += rect.x;
						rectRoulette.y += rect.y;
						
						UISprite.Draw(rectRoulette, 4, 2, 1, 2, pRoulette_);
						
						Rect rectTresure = GUIManager.GetRectAResize( 30, 10, 61, 55, Anchor.eUL);
						rectTresure.x += rect.x;
						rectTresure.y += rect.y;
						
						if( GUI.Button(rectTresure, "", pBtnTresure_.guiStyle) )
						{
							showTresurePopup(pFData);
						}
					}
					else
					{
						GUI.DrawTexture( rect, pFData.pImage_ );
					}
				}
				else
				{
					// An unowned random-treasure fish shows a treasure box that is not clickable;
					// other unowned fish show the body shadow.
					if( pFData.iTreasure_ == FishTresure.eRandom )
					{
						Rect rectTresure = GUIManager.GetRectAResize( 30, 10, 61, 55, Anchor.eUL);
						rectTresure.x += rect.x;
						rectTresure.y += rect.y;
						
						GUI.Box(rectTresure, "", pBtnTresure_.guiStyle);
					}
					else
					{
						GUI.DrawTexture( rect, dicTextures_[sKeyBody] );
					}
					
					if( arrCanGetList_.Contains(sKind) )
					{
						GUI.BeginGroup( rect );
						GUI.Box( texCanGet_.rect, "", texCanGet_.guiStyle );
						GUI.EndGroup();
					}
				}
			}
			
			// An invisible button covers the whole cell and opens the detail popup, except while
			// the treasure popup is open.
			if( GUI.Button( rect, "", GUIStyle.none) )
			{
				if( !bShowTresurePopup_ )
				{
					showFishDataDetail(pFData);
				}
			}
		}
	}
	
	private void tipPopupPopup(int iID)
	{	
		GUI.Box( pTipWindow_.rect, "", pTipWindow_.guiStyle ) ;
		
		if( GUI.Button( GUIManager.GetRectAResize( -90, 160, 181, 94, Anchor.eMC), "", pBtnClose_.guiStyle ) )
		{
			hideTipPopup() ;
		}
	}
	
	private void fishTresurePopup(int iID)
	{
		GUI.Box( pPopupBG_.rect, "", pPopupBG_.guiStyle ) ;
		
		GUI.Box( pTresureTitle_.rect, "", pTresureTitle_.guiStyle ) ;
		
		for( int i = 0 ; i < 5 ; ++i )
		{
			// Before a pick, all five slots are buttons. After the pick, each slot shows its entry
			// from pTreasures_.
			if( iSelected_ < 5 )
			{
				TreasureInfo cInfo = (TreasureInfo)pTreasures_[i];
				
				Rect rect = GUIManager.GetRectAResize( -489, -336, 145, 145, Anchor.eMC);
				rect.x += pTresure_[i].rect.x;
				rect.y += pTresure_[i].rect.y;
				
				Debug.Log( i + "   /   " + pTresure_[i].rect.x );
				
				// The awarded slot is drawn at full color and the other four are greyed.
				if( i == iSelected_ )
					GUI.color = new Color( 1, 1, 1, 1);
				else
					GUI.color = new Color( 0.5f, 0.5f, 0.5f, 1 );
				
				if( cInfo.iType_ == FishTresure.eCoin )
				{
					// The format adds thousands separators and keeps at least one digit, e.g.
					// 12345 becomes "12,345" and 0 becomes "0".
					GUI.Box( pTresure_[i].rect, cInfo.iAmount_.ToString("###,##0"), pTresureCoin_.guiStyle );
				}
				else if( cInfo.iType_ == FishTresure.eRing )
				{
					GUI.Box( pTresure_[i].rect, cInfo.iAmount_.ToString("###,##0"), pTresureRing_.guiStyle );
				}
				else if( cInfo.iType_ == FishTresure.eExp )
				{
					GUI.Box( pTresure_[i].rect, cInfo.iAmount_.ToString("###,##0"), pTresureExp_.guiStyle );
				}
			}
			else if( GUI.Button( pTresure_[i].rect, "", pTresure_[i].guiStyle ) ) 
			{
				selectTresure(i);
			}
		}
		
		GUI.color = new Color( 1, 1, 1, 1 );
		
		// Both buttons call hideTresurePopup. Closing without a pick leaves bGotTreasure_ false,
		// so the treasure button stays on the book page.
		if( iSelected_ < 5 )
		{
			if( GUI.Button( GUIManager.GetRectAResize( -90, 160, 181, 94, Anchor.eMC), "", pBtnOK_.guiStyle ) )
			{
				hideTresurePopup();
			}
		}
		else
		{
			if( GUI.Button( GUIManager.GetRectAResize( -90, 160, 181, 94, Anchor.eMC), "", pBtnClose_.guiStyle ) )
			{
				hideTresurePopup();
			}
		}
	}
	
	private void gotNewFishPopup(int iID)
	{
		GUI.Box( pPopupBG_.rect, "", pPopupBG_.guiStyle ) ;
		
		GUI.Box( pNewFishTitle_.rect, "", pNewFishTitle_.guiStyle );
		
		// The kind label is drawn only when the fish has a name.
		if( !string.IsNullOrEmpty(pNewFish_.sName_) )
			GUI.Box( pNewFishKind_.rect, pNewFish_.sName_, pNewFishKind_.guiStyle );
		
		GUI.Box( pCongratulation_.rect , "", pCongratulation_.guiStyle );
		
		// Fixed rewards were already granted in showGotNewFishPopup; this only displays the
		// amount.
		if( pNewFish_.iTreasure_ == FishTresure.eCoin )
		{
			GUI.Box( cRewardRect_, pNewFish_.iTreasureCoin_.ToString("###,##0"), pTresureCoin_.guiStyle );
		}
		else if( pNewFish_.iTreasure_ == FishTresure.eRing )
		{
			GUI.Box( cRewardRect_, pNewFish_.iTreasureRing_.ToString("###,##0"), pTresureRing_.guiStyle );
		}
		else if( pNewFish_.iTreasure_ == FishTresure.eExp )
		{
			GUI.Box( cRewardRect_, pNewFish_.iTreasureExp_.ToString("###,##0"), pTresureExp_.guiStyle );
		}
		else if( pNewFish_.iTreasure_ == FishTresure.eRandom )
		{
			Rect rectTresure = GUIManager.GetRectAResize( -43, 15, 91, 82, Anchor.eMC );
			
			GUI.Box( rectTresure, "", pBtnTresure_.guiStyle );
		}
		
		if( GUI.Button(GUIManager.GetRectAResize( -90, 160, 181, 94, Anchor.eMC), "", pBtnOK_.guiStyle ) ) {
			// A random reward is not granted here; OK hands the fish to the treasure popup, where
			// the reward is picked.
			if( pNewFish_.iTreasure_ == FishTresure.eRandom )
			{
				showTresurePopup( pNewFish_ );
			}
			
			hideGotNewFishPopup() ;
		}
	}
	
	private void showFishDataDetailPopup(int iID)
	{
		GUI.Box( cPopupRect_, "", pPopupBG_.guiStyle ) ;
		
		GUI.DrawTexture( cFishImageRect_, pFishDatailData_.pImage_ );
		
		GUI.Box( cKindRect_, pFishDatailData_.sName_, pFishKind_.guiStyle );
		
		// bAvailable_ chooses between the store buy price and the "only by breeding" text. The max
		// sell price below is always shown.
		if( pFishDatailData_.bAvailable_ )
		{
			GUI.Box( cBuyCoinRect_, "", pCoin_.guiStyle );
			
			GUI.Box( cStoreBuyPriceRect_, pFishDatailData_.getStorePrice().ToString(), pNanum20WhiteML_.guiStyle );
			GUI.Box( cStoreBuyPriceTextRect_, GUIManager.GetText("store_buy_price"), pNanum20WhiteMLCenter_.guiStyle );
		}
		else
		{
			GUI.Box( cOnlyBreedingTextRect_, GUIManager.GetText("only_by_breeding"), pNanum20WhiteMLCenter_.guiStyle );
		}
		
		GUI.Box( cCoinRect_, "", pCoin_.guiStyle );
		
		GUI.Box( cMaxSellPriceRect_, pFishDatailData_.getMaxSalePrice().ToString(), pNanum20WhiteML_.guiStyle );
		GUI.Box( cMaxSellPriceTextRect_, GUIManager.GetText("max_sell_price"), pNanum20WhiteMLCenter_.guiStyle );
		
		if( GUI.Button( GUIManager.GetRectAResize( -90, 130, 181, 94, Anchor.eMC), "", pBtnClose_.guiStyle ) )
		{
			hideFishDataDetail();
		}
	}
	
	void prevPage()
	{
		// Clamps at 0 and returns without work if the page did not change.
		int iPrev = iPage_;
		iPage_ = iPage_ - 1;
		iPage_ = iPage_ < 0 ? 0 : iPage_;
		
		if( iPrev == iPage_ ) return;
		
		// Cleared first because getBeShowingData only appends.
		arrCanGetList_.Clear();
		
		// Points at the page being left so its images are unloaded before the new page loads its
		// own.
		arrFishDatas_ = dicFishDatas_[arrFishBodyList_[iPrev] as string];
		
		foreach( FishData pFData in arrFishDatas_ )
		{
			pFData.unloadImage();
		}
		
		// Resets arrFishDatas_ to the new page, reloads its owned images and rebuilds the badge
		// list.
		getBeShowingData();

		AquaringManager.UnloadUnusedResources();
	}

	void nextPage()
	{
		int iPrev = iPage_;
		iPage_ = iPage_ + 1;
		// windowFishList calls this only below the last page, so iPage_ stays a valid index.
		iPage_ = iPage_ > arrFishBodyList_.Count ? arrFishBodyList_.Count : iPage_;
		
		if( iPrev == iPage_ ) return;
		
		arrCanGetList_.Clear();
		
		arrFishDatas_ = dicFishDatas_[arrFishBodyList_[iPrev] as string];
		
		foreach( FishData pFData in arrFishDatas_ )
		{
			pFData.unloadImage();
		}
		
		getBeShowingData();
		
		AquaringManager.UnloadUnusedResources();
	}
	
	private void getBeShowingData()
	{
		// The friend branch marks what the friend owns and what could come from pairing a friend's
		// fish with one of the player's.
		if( PlayerManager.shared.bVisitFriend_ )
		{
			sFishBody_ = arrFishBodyList_[iPage_] as string;
			arrFishDatas_ = dicFishDatas_[sFishBody_];
			
			ArrayList arrFishInfos = FishManager.shared.getFishInfos();
			
			ArrayList arrFriendFishInfos = FishManager.shared.getFriendFishInfos();
			
			// If the friend has no fish, this returns with arrFishDatas_ set and the badge list
			// empty.
			if( arrFriendFishInfos == null || arrFriendFishInfos.Count == 0 ) return ;
			
			foreach( FishData pFData in arrFishDatas_ )
			{
				foreach( FishInfo pFInfo in arrFriendFishInfos )
				{
					if( pFData.iID_ == pFInfo.pData_.iID_ )
					{
						string sKindExceptBody = getKindExceptBody(pFData);
						string sPattern = getPattern(sKindExceptBody);
						// The color is the kind with the pattern removed, e.g. "GreenBeach" gives
						// pattern "Beach" and color "Green". A plain kind like "Green" has pattern
						// "" and stays whole.
						string sColor = sPattern != string.Empty ? sKindExceptBody.Replace(sPattern, "") : sKindExceptBody;
						
						if( !arrCanGetList_.Contains(sKindExceptBody) ) {
							arrCanGetList_.Add(sKindExceptBody);
						}
						
						pFData.loadImage();
						
						// The player's fish are taken from every body, not just the current page,
						// because badge keys ignore the body.
						foreach( FishInfo pMyFInfo in arrFishInfos )
						{
							string sMyKind = getKindExceptBody(pMyFInfo.pData_);
							string sMyPattern = getPattern(sMyKind);
							string sMyColor = sMyPattern != string.Empty ? sMyKind.Replace(sMyPattern, "") : sMyKind;
							
							if( !arrCanGetList_.Contains(sMyKind) ) {
								arrCanGetList_.Add(sMyKind);
							}
							
							// Crossed combinations: a friend "RedFrill" and a player "BlueBeach"
							// add "BlueBeach", "RedBeach" and "BlueFrill".
							string sMustColor = sColor + sMyPattern;
							if( !arrCanGetList_.Contains(sMustColor) ) {
								arrCanGetList_.Add(sMustColor);
							}
							
							string sMustPattern = sMyColor + sPattern;
							if( !arrCanGetList_.Contains(sMustPattern) ) {
								arrCanGetList_.Add(sMustPattern);
							}
						}
					}
				}
			}
		}
		else
		{
			sFishBody_ = arrFishBodyList_[iPage_] as string;
			arrFishDatas_ = dicFishDatas_[sFishBody_];
			
			foreach( FishData pFData in arrFishDatas_ )
			{
				string sKey = "fish_get_" + pFData.iID_.ToString("000");
				// The owner branch repeats the crossing for each fish the player has obtained on
				// this page, pairing it with every fish the player currently has.
				if( StatManager.shared.getStatValue( sKey ) != 0 )
				{
					pFData.loadImage();
					
					string sKindExceptBody = getKindExceptBody(pFData);
					string sPattern = getPattern(sKindExceptBody);
					string sColor = sPattern != string.Empty ? sKindExceptBody.Replace(sPattern, "") : sKindExceptBody;
					
					// Added without a Contains check; duplicates do not change the Contains
					// lookups in windowFishList.
					arrCanGetList_.Add(sKindExceptBody);
					
					ArrayList arrFishInfos = FishManager.shared.getFishInfos();
					
					foreach( FishInfo pMyFInfo in arrFishInfos )
					{
						string sMyKind = getKindExceptBody(pMyFInfo.pData_);
						string sMyPattern = getPattern(sMyKind);
						string sMyColor = sMyPattern != string.Empty ? sMyKind.Replace(sMyPattern, "") : sMyKind;
						
						if( !arrCanGetList_.Contains(sMyKind) ) {
							arrCanGetList_.Add(sMyKind);
						}
						
						string sMustColor = sColor + sMyPattern;
						if( !arrCanGetList_.Contains(sMustColor) ) {
							arrCanGetList_.Add(sMustColor);
						}
						
						string sMustPattern = sMyColor + sPattern;
						if( !arrCanGetList_.Contains(sMustPattern) ) {
							arrCanGetList_.Add(sMustPattern);
						}
					}
				}
			}
		}
	}
	
	private string getKindExceptBody(FishData pFData)
	{
		// Maps "GoldFish" to "Goldfish" so Replace matches the spelling used in sKind_.
		string sKeyBody = pFData.sBody_;
		if( sKeyBody == "GoldFish" ) sKeyBody = "Goldfish";	
		
		return pFData.sKind_.Replace( sKeyBody, "" );
	}
	
	private string getPattern(string sKindExceptBody)
	{
		string sKind = sKindExceptBody;
		
		// Length - 1 skips the trailing null. Removing every color name leaves the pattern, e.g.
		// "BlackPolkaDots" gives "PolkaDots" and "White" gives "". This relies on no pattern name
		// containing a color name.
		for( int i = 0 ; i < sColors_.Length - 1 ; ++i )
		{
			sKind = sKind.Replace( sColors_[i], "" );	
		}
		
		return sKind;
	}
	
	void selectTresure(int i)
	{
		// The clicked slot only decides where the award is displayed; the award itself is chosen
		// by the random roll below.
		iSelected_ = i;
		
		// Marking the treasure claimed makes the book page draw the fish image instead of the
		// treasure button.
		pTresureFish_.bGotTreasure_ = true;
		
		TreasureInfo selected;
		
		TreasureInfo coin = new TreasureInfo( FishTresure.eCoin, pTresureFish_.iTreasureCoin_ );
		TreasureInfo ring = new TreasureInfo( FishTresure.eRing, pTresureFish_.iTreasureRing_ );
		TreasureInfo exp = new TreasureInfo( FishTresure.eExp, pTresureFish_.iTreasureExp_ );
		
		// The two special prizes are five times a base amount.
		TreasureInfo ringSP = new TreasureInfo( FishTresure.eRing, pTresureFish_.iTreasureRing_ * 5 );
		TreasureInfo otherSP;
		
		// The integer Random.Range excludes its upper bound, so this returns 0 or 1, an even split
		// between a coin and an experience special.
		if( Random.Range(0,2) == 0 )
		{
			otherSP = new TreasureInfo( FishTresure.eCoin, pTresureFish_.iTreasureCoin_ * 5 );
		}
		else
		{
			otherSP = new TreasureInfo( FishTresure.eExp, pTresureFish_.iTreasureExp_ * 5 );
		}
		
		pTreasures_.Clear();
		
		// This gives 0 to 98, 99 values in all: ring special 3/99, other special 7/99, coin 30/99,
		// ring 30/99 and exp 29/99.
		int iRand11 = Random.Range(0, 99);
		
		if( iRand11 < 3 )
		{
			//ring sp
			selected = ringSP;
			
			pTreasures_.Add( coin );
			pTreasures_.Add( ring );
			pTreasures_.Add( exp );
			pTreasures_.Add( otherSP );
		}
		else if( iRand11 < 10 )
		{
			//other sp
			selected = otherSP;
			
			pTreasures_.Add( coin );
			pTreasures_.Add( ring );
			pTreasures_.Add( exp );
			pTreasures_.Add( ringSP );
		}
		else if( iRand11 < 40 )
		{
			//coin
			selected = coin;
			
			pTreasures_.Add( ring );
			pTreasures_.Add( exp );
			pTreasures_.Add( ringSP );
			pTreasures_.Add( otherSP );
		}
		else if( iRand11 < 70 )
		{
			//ring
			selected = ring;
			
			pTreasures_.Add( coin );
			pTreasures_.Add( exp );
			pTreasures_.Add( ringSP );
			pTreasures_.Add( otherSP );
		}
		else
		{
			//exp
			selected = exp;
			
			pTreasures_.Add( coin );
			pTreasures_.Add( ring );
			pTreasures_.Add( ringSP );
			pTreasures_.Add( otherSP );
		}
		
		foreach( TreasureInfo cInfo in pTreasures_ )
		{
			Debug.Log( cInfo.iType_.ToString() + " : " + cInfo.iAmount_.ToString() );
		}
		
		Debug.Log( "selected " + selected.iType_.ToString() + " : " + selected.iAmount_.ToString() );
		
		// The four remaining prizes are ordered by the TreasureShuffle comparer. The award is then
		// inserted at the clicked slot, which is valid for any of 0 to 4 because the list holds
		// four entries.
		pTreasures_.Sort( new TreasureShuffle() );
		pTreasures_.Insert( iSelected_, selected );
		
		foreach( TreasureInfo cInfo in pTreasures_ )
		{
			Debug.Log( cInfo.iType_.ToString() + " : " + cInfo.iAmount_.ToString() );
		}
		
		Debug.Log( "selected " + selected.iType_.ToString() + " : " + selected.iAmount_.ToString() );
		
		// Rings are paid through getCash, coins through getCoin and experience through getExp.
		if( selected.iType_ == FishTresure.eCoin )
		{
			PlayerManager.shared.getCoin( selected.iAmount_ );
		}
		else if( selected.iType_ == FishTresure.eRing )
		{
			PlayerManager.shared.getCash( selected.iAmount_ );
		}
		else if( selected.iType_ == FishTresure.eExp )
		{
			PlayerManager.shared.getExp( selected.iAmount_ );
		}
		
		QuestManager.shared.showRewardEffect();
	}
	
	//==================================== public
	public void showWindow()
	{
		// Hides the player info and disables the menu while the book is open; hideWindow restores
		// both.
		PlayerManager.shared.showPlayerInfo( false );
		
		MenuManager.shared.setState( MenuState.eDisabled );
		
		// Rebuilds the set of fish IDs the friend owns, skipping duplicate IDs.
		if( PlayerManager.shared.bVisitFriend_ ) {
			dicFriendHaveFish_.Clear();
			
			ArrayList arrFriendFishInfos = FishManager.shared.getFriendFishInfos();
			
			foreach( FishInfo pFishInfo in arrFriendFishInfos )
			{
				if( !dicFriendHaveFish_.ContainsKey( pFishInfo.pData_.iID_ ) )
				{
					dicFriendHaveFish_.Add( pFishInfo.pData_.iID_, true );
				}
			}
		}
		
		// This needs dicFishDatas_, so it fails if called before getFishDatas has run once loading
		// completes.
		arrFishDatas_ = dicFishDatas_[arrFishBodyList_[iPage_] as string];
		
		getBeShowingData();
		
		Debug.Log("Fish Book");
		
		bIsShowWindow_ = true;
		
		loadGUIs();		
		
		// Reports the "breedingbook" stat with value 1 each time the book opens.
		StatManager.shared.updateValueWithName("breedingbook", 1) ;
	}
	
	public void hideWindow()
	{
		// The menu and player info are restored only when the breeding tank is not showing.
		if( !BreedingManager.shared.bShowBreedTank_ )
		{
			if( FishManager.shared.bShowFishInfo_ )
			{
				MenuManager.shared.setState( MenuState.eDisabled );
			}
			else
			{
				MenuManager.shared.setState( MenuState.eStandby );
			}
			
			if( PlayerManager.shared.bVisitFriend_ ) {
				PlayerManager.shared.showPlayerInfo( true );
				PlayerManager.shared.showTankInfo( false );
				FriendManager.shared.showChildView( "FriendTap" ) ;
			}
			else {
				PlayerManager.shared.showPlayerInfo( true );
			}
		}
		
		// Unloads the current page's images; showFishDataDetail may already have marked one to
		// stay loaded.
		foreach( FishData pFData in arrFishDatas_ )
		{
			pFData.unloadImage();
		}
		
		SFXManager.shared.play( SFXKey.eButtonClick );
		
		bIsShowWindow_ = false ;
		
		// Closing the book also closes any open popup. The treasure and new-fish hides call
		// releaseGUIs themselves.
		if( bShowTipPopup_ ) {
			hideTipPopup();
		}
		
		if( bShowTresurePopup_ ) {
			hideTresurePopup();
		}
		
		if( bGotNewFishPopup_ ) {
			hideGotNewFishPopup();
		}
		
		if( bShowFishDataDetail_ ) {
			hideFishDataDetail();
		}
		
		releaseGUIs();
		
		AquaringManager.UnloadUnusedResources();
	}
	
	//==================================== Popup
	public void showTipPopup()
	{
		bShowTipPopup_ = true ;
	}
	
	public void hideTipPopup()
	{
		bShowTipPopup_ = false ;
	}
	
	public void showGotNewFishPopup(FishData pNewFish)
	{
		// Loads the styles because this popup can open while the book itself is closed.
		loadGUIs();
		
		pNewFish_ = pNewFish;
		
		// Fixed rewards are paid as soon as the popup opens. A random treasure is paid later
		// through the treasure popup.
		if( pNewFish_.iTreasure_ == FishTresure.eCoin )
		{
			PlayerManager.shared.getCoin( pNewFish_.iTreasureCoin_ );
		}
		else if( pNewFish_.iTreasure_ == FishTresure.eRing )
		{
			PlayerManager.shared.getCash( pNewFish_.iTreasureRing_ );
		}
		else if( pNewFish_.iTreasure_ == FishTresure.eExp )
		{
			PlayerManager.shared.getExp( pNewFish_.iTreasureExp_ );
		}
		
		bGotNewFishPopup_ = true ;
		
		QuestManager.shared.showRewardEffect();
	}
	
	public void hideGotNewFishPopup()
	{
		bGotNewFishPopup_ = false ;
		
		releaseGUIs();
	}
	
	public void showTresurePopup(FishData pFData)
	{
		loadGUIs() ;
		
		pTresureFish_ = pFData;
		
		// Resets to the "nothing picked" sentinel so all five slots show as buttons again.
		iSelected_ = 5;
		
		bShowTresurePopup_ = true;
	}
	
	public void hideTresurePopup()
	{
		bShowTresurePopup_ = false;
		
		releaseGUIs();
	}
	
	
	public void showFishDataDetail(FishData pFishData)
	{
		pFishDatailData_ = pFishData;
		
		// The Unity object test is true when the image is already loaded, which means the page
		// grid is using it.
		if( pFishData.pImage_ )
		{
			bNeedToUnload_ = false;
		}
		
		pFishDatailData_.loadImage();
		
		bShowFishDataDetail_ = true;
	}
	
	public void hideFishDataDetail()
	{
		bShowFishDataDetail_ = false;
		
		// Unloads only an image this popup loaded itself.
		if( bNeedToUnload_ )
		{
			pFishDatailData_.unloadImage();
		}
	}
	
	public bool isOpened() { return bIsShowWindow_ ; }
}
