/*
 * Manages the aquarium tanks in the scene. It parses tank records and price tables from XML, keeps
 * the displayed set in pTanks_ and, while a friend's tanks are shown, a backup of the player's own
 * tanks in pMyTanks_. It applies the chosen tank's background and sand textures, then asks the
 * fish and decoration managers to reload. It also draws the tank-swap popup with IMGUI, runs buy
 * and upgrade flows that spend coins, cash or friend counts and queue server requests, and prunes
 * breeding-tank fish lists. Most queries read pMyTanks_ when PlayerManager.shared.bVisitFriend_ is
 * set and pTanks_ otherwise, so backUpMyTanks must run before loadFriendTankList replaces pTanks_.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

///
/// <summary>
/// 수조 단일 객체.(여러개여도..)
/// </summary>
public class TankManager : UIButton {	
	
	/// <summary>
	/// Singleton reference assigned in Awake; the rest of the file and other managers reach this
	/// component through it, so it is null until Awake runs.
	/// </summary>
	public static TankManager shared = null;
	
	/// <summary>
	/// Scene object whose renderer material receives the tank background texture in setTankBG and
	/// the quality-dependent shader and tint in setQuality.
	/// </summary>
	public GameObject	pBG_ 				= null; //가드
	/// <summary>
	/// Scene object whose material receives the sand texture, its tiling scale, and the
	/// quality-dependent shader and tint.
	/// </summary>
	public GameObject	pSand_ 				= null; //모래
	
	/// <summary>
	/// ID of the tank currently displayed, used as a key into pTanks_; while a friend's tanks are
	/// loaded it names one of the friend's tanks.
	/// </summary>
	public string		sCurrTank_;//단일 수조 변수.
	/// <summary>
	/// The player's own current tank ID, captured by backUpMyTanks so that friend visits can still
	/// resolve the player's own tank through pMyTanks_.
	/// </summary>
	public string 		sMyCurrTank_;
	
	//남의 수조 리스트
	private Dictionary< string, TankInfo > 	pTanks_			= new Dictionary< string, TankInfo >();
	//내 수조 리스트
	private Dictionary< string, TankInfo > 	pMyTanks_ 		= new Dictionary< string, TankInfo >();
	
	//수조 리스트
	public ArrayList pTankList_						= new ArrayList();
	
	/// <summary>
	/// Scroll offset of the tank-swap list, shared by reference between UIView.UpdateScroll in
	/// Update and UIView.BeginScrollView in OnGUI.
	/// </summary>
	public Vector2 				vScrollPos_				= Vector2.zero;
 	/// <summary>
 	/// Shows the swap popup while true: OnGUI draws it, Update advances its scrolling;
 	/// showTankSwapView sets it and closeTankSwapView clears it.
 	/// </summary>
 	public bool					bViewTankList_			= false;
	public bool 				bSwapTank_ 				= false;
	/// <summary>
	/// Visible viewport of the tank-swap scroll list, computed once at field initialisation
	/// relative to the middle-centre anchor.
	/// </summary>
	private Rect 				rTankScrollViewRect_ 	= GUIManager.GetRectAResize( -440.0f, -195.0f, 866.0f, 308.0f, Anchor.eMC );
	public float 				fTempPos_ 				= 0.0f;
	/// <summary>
	/// Scroll velocity carried between frames by UIView.UpdateScroll; initScroll resets it together
	/// with the scroll position.
	/// </summary>
	private Vector2 			vTankScrollAccel_		= Vector2.zero;
	public bool					bIsAccelOn_				= false;
	
	//수조 선택으로 바뀜.맑은날 . 501/700 설렘 . 501/400 냉소 . 001/400 불안 . 601/800 우울 . 601/999 홱.
	//어떤 수조인지 선택한 수조 표시
	public string				sSelectedTank_				= null;
	
	//자신이 가진 수조 갯수 -> 인자로 대체.
	public int					iMaxTankCount_				= 3;
	
	/// <summary>
	/// Purchase price rows of TankPrice, one per reachable tank count, filled by initPrices and
	/// searched by iNext_ in getTankPriceCountOf.
	/// </summary>
	public ArrayList			pTankPrices_				= new ArrayList();
	
	//업그레이드 요금.
	public ArrayList			pTankUpgradePrices_			= new ArrayList();
	
	//구매 선택함, 클릭하면 돌아감
	public bool 				bBuyTankSelected_ 			= false;
	/// <summary>
	/// While this or the ring window flag is set, takeInput returns false, so the swap list ignores
	/// taps until the confirmation window closes.
	/// </summary>
	public bool					bAskBuyTankWithCoinWindow_	= false;
	/// <summary>
	/// Opens the cash confirmation window in OnGUI; set by the cash button in drawBuyTankUI and
	/// cleared by either button inside the window.
	/// </summary>
	public bool					bAskBuyTankWithRingWindow_	= false;
	
	//뷰에서 텍스역할.
	public UIStyle pCurrCountStyle_;
	/// <summary>
	/// The UIStyle fields below are looked up once in initGUIs and then loaded and released in bulk
	/// by loadGUIs and releaseGUIs; any field added here must be added to all three methods.
	/// </summary>
	public UIStyle pMaxCountStyle_;
	public UIStyle pCurrTankNameStyle_;
	public UIStyle pOtherTankNameStyle_;
	public UIStyle pBuyTankTextStyle_;
	public UIStyle pCannotBuyTankTextStyle_;
	public UIStyle pBGStyle_;
	public UIStyle pTankSelectedImage_;
	public UIStyle pTankTitleStyle_;
	public UIStyle pTankUpgradeImage_;
	
	public UIStyle pBuyTankWindowStyle_;
	public UIStyle pBuyTankBtnStyle_;
	public UIStyle pBuyBtnStyle_;
	public UIStyle pCancelBtnStyle_;
	public UIStyle pTankSizeLarge_;
	public UIStyle pTankSizeMedium_;
	public UIStyle pTankSizeSmall_;
	public UIStyle pFriendTex_;
	public UIStyle pCoinTex_;
	public UIStyle pCashTex_;
	public UITextButton pFriendCountTap_;
	public UIStyle pSelectedLabel_;
	public UIStyle pCurrTankLabel_;
	public UIStyle pNanum16WhiteML_;
	public UIStyle pNanum20WhiteLC_;
	public UIStyle pNanum20WhiteMC_;
	public UIStyle pNanum20RedMC_;
	public UIStyle pBackground_;
	public UIStyle pBuyTankBtn_;
	
	/// <summary>
	/// Grid overlay drawn behind the tank cards in the swap popup.
	/// </summary>
	public UIStyle pGridImg_;
	
	//새로 구매할려는 수조정보
	public TankInfo				pNewTankInfo_ = null;
	
	//쉐이더들
	public Shader[]				pSandShaders_ = new Shader[3];
	/// <summary>
	/// Shader slots are indexed by the quality level passed to setQuality, so only indices 0 to 2
	/// are valid.
	/// </summary>
	public Shader[]				pBGShaders_ = new Shader[3];
	
	/// <summary>
	/// Runs before any Start, so shared is available to other components' Start methods; shader
	/// lookups happen here once instead of per quality change.
	/// </summary>
	void Awake() {
		shared = this;
		
		// Slots 1 and 2 use the same sand shader; only slot 0 differs.
		pSandShaders_[0] = Shader.Find("VertexLit");
		pSandShaders_[1] = Shader.Find("iPhone/Transparent/sand");
		pSandShaders_[2] = Shader.Find("iPhone/Transparent/sand");
		
		pBGShaders_[0] = Shader.Find("VertexLit");
		pBGShaders_[1] = Shader.Find("VertexLit");
		pBGShaders_[2] = Shader.Find("Diffuse");
	}
	
	/// <summary>
	/// initGUIs needs GUIManager.shared; initPrices must run before any price lookup or max-count
	/// check, because iMaxTankCount_ is derived there.
	/// </summary>
	void Start () {
		init();
		initGUIs();
		initPrices();
	}
	
	//GUI 초기화.
	public void initGUIs() {
		// Styles are only fetched here; their resources are loaded by loadGUIs when the swap popup
		// opens and freed by releaseGUIs when it closes.
		pCurrCountStyle_				= GUIManager.shared.getUIStyle( "s_nanum20BlueMR" );
		pMaxCountStyle_					= GUIManager.shared.getUIStyle( "s_nanum20WhiteML" );	
		pCurrTankNameStyle_				= GUIManager.shared.getUIStyle( "s_nanum20YellowLC" );	
		pOtherTankNameStyle_			= GUIManager.shared.getUIStyle( "s_nanum20WhiteLC" );	
		pBuyTankTextStyle_				= GUIManager.shared.getUIStyle( "s_nanum20WhiteMC" );
		pCannotBuyTankTextStyle_		= GUIManager.shared.getUIStyle( "s_nanum20RedMC" );
		pBGStyle_						= GUIManager.shared.getUIStyle( "s_pop_bg" );
		pTankTitleStyle_				= GUIManager.shared.getUIStyle( "s_tank_title" );
		pBuyTankWindowStyle_			= GUIManager.shared.getUIStyle( "s_pop_bg_sc2" );
		pBuyTankBtnStyle_				= GUIManager.shared.getUIStyle( "s_buytankBtn" );
		pBuyBtnStyle_					= GUIManager.shared.getUIStyle( "s_btn_buy" );
		pCancelBtnStyle_				= GUIManager.shared.getUIStyle( "s_btn_cancel" );
		pTankSizeLarge_					= GUIManager.shared.getUIStyle( "s_tanksize_large" );
		pTankSizeMedium_				= GUIManager.shared.getUIStyle( "s_tanksize_medium" );
		pTankSizeSmall_					= GUIManager.shared.getUIStyle( "s_tanksize_small" );
		pFriendTex_						= GUIManager.shared.getUIStyle( "s_friend" );
		pCoinTex_						= GUIManager.shared.getUIStyle( "s_coin" );
		pCashTex_						= GUIManager.shared.getUIStyle( "s_ring" );
		pSelectedLabel_					= GUIManager.shared.getUIStyle( "s_selectedtank_label" );
		pCurrTankLabel_					= GUIManager.shared.getUIStyle( "s_currtank_label" );
		pNanum16WhiteML_				= GUIManager.shared.getUIStyle( "s_nanum16WhiteML" );
		pNanum20WhiteLC_				= GUIManager.shared.getUIStyle( "s_nanum20WhiteLC" );
		pNanum20WhiteMC_				= GUIManager.shared.getUIStyle( "s_nanum20WhiteMC" );
		pNanum20RedMC_					= GUIManager.shared.getUIStyle( "s_nanum20RedMC" );
		pTankUpgradeImage_ 				= GUIManager.shared.getUIStyle( "s_tank_upgrade_image" );
		pBackground_					= GUIManager.shared.getUIStyle( "s_background" );
		pTankSelectedImage_				= GUIManager.shared.getUIStyle( "s_tank_choice" );
		pGridImg_						= GUIManager.shared.getUIStyle( "breed_texGrid_" );
		pBuyTankBtn_					= GUIManager.shared.getUIStyle( "s_btn_buytank" );
	}
		
	/// <summary>
	/// Reads two XML price tables from player prefs. XmlDocument.LoadXml throws on an empty or
	/// malformed string, and int.Parse throws if any of next, coin, friends or cash is missing or
	/// non-numeric.
	/// </summary>
	public void initPrices() {
		string sDatas			= LoadingManager.GetPlayerPrefString( "tankPriceData" );
		XmlDocument pDoc		= new XmlDocument();
		pDoc.LoadXml( sDatas );
		XmlNode pRoot 			= pDoc[ "TankPrices" ];
		
		// Each child element becomes one TankPrice in document order; duplicate next values are
		// kept, but lookups return only the first match.
		foreach( XmlNode pChild in pRoot ) {
			TankPrice pTP		= new TankPrice();
			pTP.iNext_			= int.Parse( pChild.Attributes[ "next" ].Value );
			pTP.iCoin_			= int.Parse( pChild.Attributes[ "coin" ].Value );
			pTP.iFriend_		= int.Parse( pChild.Attributes[ "friends" ].Value );
			pTP.iCash_			= int.Parse( pChild.Attributes[ "cash" ].Value );
			pTankPrices_.Add( pTP );
		}
		
		//자신이 가진 수조 갯수 -> 인자로 대체. (최대갯수)
		iMaxTankCount_ = pTankPrices_.Count + 1;
		
		// The upgrade table uses the same attribute layout, but its next attribute is matched
		// against a target tank level rather than a tank count.
		sDatas 					= LoadingManager.GetPlayerPrefString( "tankUpgradePriceData" );
		pDoc					= new XmlDocument();
		pDoc.LoadXml( sDatas );
		XmlNode pUPRoot 		= pDoc[ "TankUpgradePrices" ];
		
		foreach( XmlNode pChild in pUPRoot ) {
			TankPrice pTP		= new TankPrice();
			pTP.iNext_			= int.Parse( pChild.Attributes[ "next" ].Value );
			pTP.iCoin_			= int.Parse( pChild.Attributes[ "coin" ].Value );
			pTP.iFriend_		= int.Parse( pChild.Attributes[ "friends" ].Value );
			pTP.iCash_			= int.Parse( pChild.Attributes[ "cash" ].Value );
			pTankUpgradePrices_.Add( pTP );
		}
	}
	
	//load and release GUI
	public void loadGUIs() {
		// Must be called before the popup draws; showTankSwapView calls it and closeTankSwapView
		// calls releaseGUIs to undo it.
		pCurrCountStyle_.load();
		pMaxCountStyle_.load();
		pCurrTankNameStyle_.load();
		pOtherTankNameStyle_.load();
		pBuyTankTextStyle_.load();
		pCannotBuyTankTextStyle_.load();
		pBGStyle_.load();
		pTankTitleStyle_.load();
		pBuyTankWindowStyle_.load();
		pBuyTankBtnStyle_.load();
		pBuyBtnStyle_.load();
		pCancelBtnStyle_.load();
		pTankSizeLarge_.load();
		pTankSizeMedium_.load();
		pTankSizeSmall_.load();
		pFriendTex_.load();
		pCoinTex_.load();
		pCashTex_.load();
		pSelectedLabel_.load();
		pCurrTankLabel_.load();
		pNanum16WhiteML_.load();
		pNanum20WhiteLC_.load();
		pNanum20WhiteMC_.load();
		pNanum20RedMC_.load();
		pTankUpgradeImage_.load();
		pBackground_.load();
		pTankSelectedImage_.load();
		pGridImg_.load();
		pBuyTankBtn_.load();
	}
	
	/// <summary>
	/// Every style loaded by loadGUIs is released here in the same order, so the two lists must
	/// stay in step.
	/// </summary>
	public void releaseGUIs() {
		pCurrCountStyle_.release();
		pMaxCountStyle_.release();
		pCurrTankNameStyle_.release();
		pOtherTankNameStyle_.release();
		pBuyTankTextStyle_.release();
		pCannotBuyTankTextStyle_.release();
		pBGStyle_.release();
		pTankTitleStyle_.release();
		pBuyTankWindowStyle_.release();
		pBuyTankBtnStyle_.release();
		pBuyBtnStyle_.release();
		pCancelBtnStyle_.release();
		pTankSizeLarge_.release();
		pTankSizeMedium_.release();
		pTankSizeSmall_.release();
		pFriendTex_.release();
		pCoinTex_.release();
		pCashTex_.release();
		pSelectedLabel_.release();
		pCurrTankLabel_.release();
		pNanum16WhiteML_.release();
		pNanum20WhiteLC_.release();
		pNanum20WhiteMC_.release();
		pNanum20RedMC_.release();
		pTankUpgradeImage_.release();
		pBackground_.release();
		pTankSelectedImage_.release();
		pGridImg_.release();
		pBuyTankBtn_.release();
	}
	
	
	/// <summary>
	/// iQuality indexes the shader arrays directly, so values outside 0 to 2 throw
	/// IndexOutOfRangeException before any colour is set.
	/// </summary>
	public void setQuality( int iQuality ) {
		pSand_.renderer.material.shader = pSandShaders_[ iQuality ];
		pBG_.renderer.material.shader = pBGShaders_[ iQuality ];
		
		// Each quality level pairs its shader with its own grey tint for background and sand; at
		// level 1 the background is darker than the sand.
		if( iQuality == 0 ) {
			pBG_.renderer.material.color = new Color( 0.54901963f, 0.54901963f, 0.54901963f, 1.0f );
			pSand_.renderer.material.color = new Color( 0.54901963f, 0.54901963f, 0.54901963f, 1.0f );
		} else if( iQuality == 1 ) {
			pBG_.renderer.material.color = new Color( 0.39215687f, 0.39215687f, 0.39215687f, 1.0f );
			pSand_.renderer.material.color = new Color( 0.5882353f, 0.5882353f, 0.5882353f, 1.0f );	
		} else if( iQuality == 2 ) {
			pBG_.renderer.material.color = new Color( 0.5882353f, 0.5882353f, 0.5882353f, 1.0f );
			pSand_.renderer.material.color = new Color( 0.5882353f, 0.5882353f, 0.5882353f, 1.0f );	
		}
	}
	
	
	
	//수조 XML데이터를 로딩함.
	public void loadTankList() {
		// Reads the player's tanks from the shared document DataManager.pDoc_; the nested element
		// indexers return null if either element is absent.
		XmlNode pRoot 		= DataManager.pDoc_[ "J9Aqua" ][ "Tanks" ];
		
		//현재 보유한 수조 목록 초기화
		pTanks_.Clear();
		
		int i = 0;
		// Each child element yields one TankInfo. Missing name, id, level, bg, sand, breeding or
		// breedtime attributes throw, because their .Value is read unchecked.
		foreach( XmlNode pChild in pRoot.ChildNodes ) {
			TankInfo pTank		= new TankInfo();
			pTank.sName_		= pChild.Attributes[ "name" ].Value;
			// Newlines are removed, then the words for breeding and tank are swapped between
			// English and Korean in whichever direction matches GUIManager.iLan_, so stored names
			// display in the active language.
			pTank.sName_		= pTank.sName_.Replace( "\n", string.Empty );
			if( GUIManager.iLan_ == Language.eEn ) {
				pTank.sName_ = pTank.sName_.Replace( "교배", "Breeding" );
				pTank.sName_ = pTank.sName_.Replace( "수조", "Tank" );
			} else {
				pTank.sName_ = pTank.sName_.Replace( "Breeding", "교배");
				pTank.sName_ = pTank.sName_.Replace( "Tank", "수조");	
			}
			pTank.sID_			= pChild.Attributes[ "id" ].Value;
			pTank.iLevel_		= int.Parse( pChild.Attributes[ "level" ].Value );
			pTank.sBG_			= pChild.Attributes[ "bg" ].Value;
			pTank.sSand_		= pChild.Attributes[ "sand" ].Value;	
			pTank.bBreeding_	= bool.Parse( pChild.Attributes[ "breeding" ].Value );
			// A breedtime whose first eight characters equal this fixed prefix counts as never
			// started and gets zero elapsed time; anything else is converted to an elapsed span by
			// TimeManager. A breedtime shorter than eight characters makes Substring throw.
			if( pChild.Attributes[ "breedtime" ].Value.Substring( 0, 8 ) == "20000101" ) {
				pTank.fElapsedBreedingTime_ = 0.0f;
			} else {
				pTank.fElapsedBreedingTime_ = TimeManager.shared.getTimeSpanFromTime( pChild.Attributes[ "breedtime" ].Value );
			}
			
			// On duplicate IDs the first record wins and later ones are silently dropped.
			if( !pTanks_.ContainsKey( pTank.sID_ ) ) {
				pTanks_.Add( pTank.sID_, pTank );
			}
			
			// Only the first record in document order can become the default, and only when the
			// player has none yet.
			if( i == 0 && GUIManager.IsNullString( PlayerManager.shared.sDefaultTank_ ) ) {
				//기본 수조가 없는 경우...(다른 사람위주)
				PlayerManager.shared.sDefaultTank_ = pTank.sID_;
			}
			
			i++;
		}
	}
	
	//마이 수조.
	public void backUpMyTanks() {
		// Copies the current dictionary into a new one, so clearing pTanks_ later in
		// loadFriendTankList leaves this backup intact; the TankInfo objects themselves are shared
		// by both dictionaries. Must run before friend data is loaded, while pTanks_ still holds
		// the player's own tanks.
		pMyTanks_.Clear();
		pMyTanks_ = null;
		pMyTanks_ = new Dictionary< string, TankInfo >( pTanks_ );
		
		sMyCurrTank_ = sCurrTank_;
	}
	
	//친구수조 리스트.
	public void loadFriendTankList() {
		// With no friend info stored, nothing happens and pTanks_ keeps its previous contents.
		string pFriendInfo = LoadingManager.GetPlayerPrefString( "friendInfo" );
		
		if( pFriendInfo != null && pFriendInfo != string.Empty ) {
			
			//친구 목록을 불러옴.
			XmlDocument pDoc	= new XmlDocument();
			pDoc.LoadXml( pFriendInfo );
			// Same parsing rules as loadTankList, but the default tank is never touched, since
			// these are a friend's tanks.
			XmlNode pRoot 		= pDoc[ "J9Aqua" ][ "Tanks" ];
			
			//현재 보유한 수조 목록 초기화
			pTanks_.Clear();
			
			foreach( XmlNode pChild in pRoot.ChildNodes ) {
				TankInfo pTank		= new TankInfo();
				pTank.sName_		= pChild.Attributes[ "name" ].Value;
				pTank.sName_		= pTank.sName_.Replace( "\n", string.Empty );
				if( GUIManager.iLan_ == Language.eEn ) {
					pTank.sName_ = pTank.sName_.Replace( "교배", "Breeding" );
					pTank.sName_ = pTank.sName_.Replace( "수조", "Tank" );
				} else {
					pTank.sName_ = pTank.sName_.Replace( "Breeding", "교배");
					pTank.sName_ = pTank.sName_.Replace( "Tank", "수조");	
				}
				pTank.sID_			= pChild.Attributes[ "id" ].Value;
				pTank.iLevel_		= int.Parse( pChild.Attributes[ "level" ].Value );
				pTank.sBG_			= pChild.Attributes[ "bg" ].Value;
				pTank.sSand_		= pChild.Attributes[ "sand" ].Value;	
				pTank.bBreeding_	= bool.Parse( pChild.Attributes[ "breeding" ].Value );
				if( pChild.Attributes[ "breedtime" ].Value.Substring( 0, 8 ) == "20000101" ) {
					pTank.fElapsedBreedingTime_ = 0.0f;
				} else {
					pTank.fElapsedBreedingTime_ = TimeManager.shared.getTimeSpanFromTime( pChild.Attributes[ "breedtime" ].Value );
				}
				
				if( !pTanks_.ContainsKey( pTank.sID_ ) ) {
					//이미 있다면 추가하지 않음.(대부분 눈알일듯.)
					pTanks_.Add( pTank.sID_, pTank );
				}
			}
			
			// When the friend has no tanks, two placeholder entries are added, one normal and one
			// breeding, so the display code that expects at least one tank still finds something
			// to show. Their level, background and sand are left at TankInfo defaults.
			if( pTanks_.Count == 0 ) {
				//친구가 수조가 없는경우.(임시)
				print( "no tanks" );
				
				TankInfo pTank		= new TankInfo();
				pTank.sID_ 			= "temptank_01";
				pTank.bBreeding_ 	= false;
				if( GUIManager.iLan_ == Language.eEn ) {
					pTank.sName_ 		= "Tank 1";
				} else {
					pTank.sName_ 		= "수조 1";
				}
				pTanks_.Add( pTank.sID_, pTank );
				
				TankInfo pBreedTank	= new TankInfo();
				pBreedTank.sID_ 		= "tempbreedtank_01";
				pBreedTank.bBreeding_ 	= true;
				if( GUIManager.iLan_ == Language.eEn ) {
					pBreedTank.sName_		= "Breeding Tank 1";
				} else {
					pBreedTank.sName_		= "교배수조 1";
				}
				pTanks_.Add( pBreedTank.sID_, pBreedTank );
			}
		}//if( pFriendInfo != null && pFriendInfo != string.Empty )
	}
	
	//처음로딩되는 메인수조.
	public void loadDefaultTank() {
		// Starts from the player's saved default tank; setTank falls back to the first available
		// tank if that ID is not in pTanks_.
		sCurrTank_ = PlayerManager.shared.sDefaultTank_;
		setTank( sCurrTank_ );
	}
	
	//수조를 현재 수조로 설정하게 됨.
	public void setTank( string sTank ) {
		// Order matters here: misc objects are cleared first, then visuals are set, then fishes
		// and decorations for sCurrTank_ are reloaded, so sCurrTank_ must be assigned before the
		// reload calls.
		if( pTanks_.ContainsKey( sTank ) ) {
			MiscManager.shared.clearAllMisc();
			
			sCurrTank_ = sTank;

			TankInfo pConfig = pTanks_[ sTank ];
			setTankBG( pConfig.sBG_ );
			setTankSand( pConfig.sSand_ );
			
			//물고기들 재로딩.
			FishManager.shared.loadFishesOf( sCurrTank_ );
			//물고기들 재로딩.
			DecoManager.shared.loadDecosOf( sCurrTank_ );
		} else {
			//기본 태그가 없는 경우. 처음에 아무생각없이 하다보니 이렇게 되었는데, 이런 경우가 없지..타도 되려나..
			foreach( KeyValuePair< string, TankInfo > kv in pTanks_ ) {
				sCurrTank_ = kv.Key;
				break;
			}
			
			PlayerManager.shared.sDefaultTank_ = sCurrTank_;
			PlayerManager.shared.updatePlayerInfo();
			
			print( sCurrTank_ );
			
			foreach( TankInfo pTI in pTanks_.Values ) {
				print( pTI.sID_ );	
			}
			print( pTanks_.Values.Count );
			
			TankInfo pConfig = pTanks_[ sCurrTank_ ];
			setTankBG( pConfig.sBG_ );
			setTankSand( pConfig.sSand_ );
			
			//물고기들 재로딩.
			FishManager.shared.loadFishesOf( sCurrTank_ );
			//물고기들 재로딩.
			DecoManager.shared.loadDecosOf( sCurrTank_ );
		}
	}
	
	//해당 수조가 있는지 판별
	public bool isExistingTank( string sTankID ) {
		// Linear scan over keys; it answers the same question as ContainsKey on the displayed set.
		foreach( string sID in pTanks_.Keys ) {
			if( sID == sTankID ) return true;
		}
		return false;
	}

	
	//현재 수조 정보를 가져옴
	public TankInfo getMyCurrTankInfo() {
		// While visiting a friend, this resolves the player's own current tank from the backup
		// instead of the displayed friend tank.
		Dictionary< string, TankInfo > pTL 	= null;
		string sTL							= null;
		
		if( PlayerManager.shared.bVisitFriend_ ) {
			pTL 	= pMyTanks_;
			sTL		= sMyCurrTank_;
		} else {
			sTL 	= sCurrTank_;
			pTL 	= pTanks_;
		}
		
		// Falls back to the first entry in enumeration order when the ID is stale, and returns
		// null only if the chosen dictionary is empty.
		if( pTL.ContainsKey( sTL ) ) {
			return pTL[ sTL ];
		} else {
			TankInfo pTI = null;
			foreach( TankInfo pInfo in pTL.Values ) {
				pTI 		= pInfo;
				break;
			}
			return pTI;
		}
	}
	
	
	/// <summary>
	/// Same fallback as getMyCurrTankInfo, but always against the displayed set pTanks_, whether
	/// those are the player's or a friend's tanks.
	/// </summary>
	public TankInfo getCurrTankInfo() {
		if( pTanks_.ContainsKey( sCurrTank_ ) ) {
			return pTanks_[ sCurrTank_ ];
		} else {
			TankInfo pTI = null;
			foreach( TankInfo pInfo in pTanks_.Values ) {
				pTI = pInfo;
				break;
			}
			return pTI;
		}
	}
	
	//해당 수조 정보를 가져옴.
	public TankInfo getTankInfo( string sID ) {
		// Returns null and logs when the ID is absent, so callers must check the result before
		// use.
		Dictionary< string, TankInfo > pTL 	= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL = pMyTanks_;
		else
			pTL = pTanks_;
		
		if( pTL.ContainsKey( sID ) ) {
			return pTL[ sID ];
		} else {
			Debug.Log( "invalid tank ID : " + sID );
			return null;
		}
	}

	/// <summary>
	/// Reads the displayed set directly; an unknown ID throws KeyNotFoundException.
	/// </summary>
	public string getTankName( string sTankID ) {
		return( pTanks_[ sTankID ].sName_ );	
	}
	
	/// <summary>
	/// Returns an ID, not a display name: the player's own current tank ID while visiting,
	/// otherwise the displayed one.
	/// </summary>
	public string getMyCurrTankName() {
		if( PlayerManager.shared.bVisitFriend_ ) {
			return sMyCurrTank_;
		} else {
			return sCurrTank_;
		}
	}
	
	//현재 수조의 이름.(UI 표시 Deco, Fish)
	public string getCurrTankName() {
		// Returns the literal "none" when no tanks are loaded. Otherwise it may also reassign
		// sCurrTank_ to the first tank when the stored ID is stale, so calling it can change
		// state.
		if( pTanks_ == null || pTanks_.Count == 0 ) return "none";
			
		if( !pTanks_.ContainsKey( sCurrTank_ ) ) {
			//기본 태그가 없는 경우
			foreach( TankInfo pTI in pTanks_.Values ) {
				sCurrTank_ = pTI.sID_;
				break;
			}
		}
		
		return pTanks_[ sCurrTank_ ].sName_;
	}
	
	/// <summary>
	/// Splits the display name on spaces and returns the second word only when there are exactly
	/// two. For example "Tank 3" gives "3", while "Breeding Tank 1" has three words and is returned
	/// whole.
	/// </summary>
	public string getCurrTankNo() {
		string sName = getCurrTankName();
		char[] delimiterChars = {' '};
		string[] words = sName.Split(delimiterChars);
		if (words.Length == 2)
			return (words[1]);
		else
			return sName;
	}
	
	//해당 수조가 노말수조인지 판별
	public bool isExistingNormalTank( string sID ) {
		// Null or empty IDs are rejected before the list is built. getMainTanks follows the
		// friend-visit switch, so while visiting this checks the player's own tanks.
		if( GUIManager.IsNullString( sID ) == true ) return false;
		
		ArrayList arrList = getMainTanks();
		foreach( TankInfo pInfo in arrList ) {
			if( pInfo.sID_ == sID ) return true;	
		}
		return false;
	}
	
	//해당 수조가 교배수조인지 판별
	public bool isExistingBreedTank( string sID ) {
		// Same as isExistingNormalTank but against breeding tanks from getBreedTanks.
		if( GUIManager.IsNullString( sID ) == true ) return false;
		
		ArrayList arrList = getBreedTanks();
		foreach( TankInfo pInfo in arrList ) {
			if( pInfo.sID_ == sID ) return true;	
		}
		return false;
	}
	
	
	
	//편집하는 부분
	public void applyTankBG( string sBGTexName ) {
		// Only the displayed tank's in-memory background name changes; no server request is made
		// here.
		setTankBG( sBGTexName );
		
		pTanks_[ sCurrTank_ ].sBG_ = sBGTexName;
	}
	
	/// <summary>
	/// Moves background ownership: the deco that was the current background is detached by setting
	/// its tank to "none" and saved, then the new deco is bound to the player's own current tank
	/// and saved, and only then is the texture applied.
	/// </summary>
	public void changeTankBG( DecoInfo pBG  ) {
		DecoInfo pDecoInfo						=  DecoManager.shared.getCurrBGInfo();
		pDecoInfo.sTank_						= "none";
		DecoManager.shared.updateDeco( pDecoInfo );
		
		pBG.sTank_												= getMyCurrTankInfo().sID_;
		DecoManager.shared.updateDeco( pBG );
	
		setTankBG( pBG.sKind_ );
		// Writes to pTanks_ under sCurrTank_, which throws if the current ID is not in the
		// displayed set.
		pTanks_[ sCurrTank_ ].sBG_ = pBG.sKind_; //edit ui에서 배경변경을 위한 임시 데이터
	}
	
	public void applyTankSand( string sSandTexName ) {
		setTankSand( sSandTexName );
		
		pTanks_[ sCurrTank_ ].sSand_ = sSandTexName;
	}
		
	//욕실(Tank) 모래 변경 (Edit UI)
	public void changeTankSand( DecoInfo pSand ) {
		// Same ownership handover as changeTankBG, applied to the current sand deco.
		DecoInfo pDecoInfo						=  DecoManager.shared.getCurrSandInfo();
		pDecoInfo.sTank_						=  "none";
		DecoManager.shared.updateDeco( pDecoInfo );
		
		pSand.sTank_											= getMyCurrTankInfo().sID_;
		DecoManager.shared.updateDeco( pSand );
		
		setTankSand( pSand.sKind_ );
		pTanks_[ sCurrTank_ ].sSand_ = pSand.sKind_; //edit ui에서 모래변경을 위한 임시 데이터
	}
	
	//수조 배경 변경사용
	public void setTankBG( string sBGTexName ) {
		
		// Model names are normalised by DecoData.ParseModelName before building the resource path
		// under the background folder.
		string sTexName 			= DecoData.ParseModelName( sBGTexName );
		Texture2D pTexture 			= (Texture2D)DataManager.GetResource( "Tank/BG/" + sTexName, typeof( Texture2D ) );
		if( pTexture != null )
			pBG_.renderer.material.mainTexture 	= pTexture;
		else {
			print( sBGTexName );
			pTexture 								= (Texture2D)DataManager.GetResource( "Tank/BG/Blue", typeof( Texture2D ) );
			pBG_.renderer.material.mainTexture 		= pTexture;
			updateTank(); //비정상 처리 (벽지를 블루로 바꾸기때문에 데이터도 업데이트시킴)
		}
	}
	
	//수조 모래구 사용
	public void setTankSand( string sSandTexName ) {
		// Same lookup pattern as setTankBG, under the sand folder.
		string sTexName 			= DecoData.ParseModelName( sSandTexName );
		Texture2D pTexture 			= (Texture2D)DataManager.GetResource( "Tank/Sand/" + sTexName, typeof( Texture2D ) );
		
		if( pTexture != null) {
			pSand_.renderer.material.mainTexture 	= pTexture;
			// The tiling scale comes from the sand's deco data, looked up by the raw unparsed
			// name; this lookup is made only when the texture was found.
			DecoData pData								= DecoManager.GetSandDataWithName( sSandTexName );
			pSand_.renderer.material.mainTextureScale = pData.vScale_;
		} else {
			// Falls back to the BrightSugar sand and sends the current tank record through
			// updateTank; the tiling scale is left as it was.
			pTexture 									= (Texture2D)DataManager.GetResource( "Tank/Sand/BrightSugar", typeof( Texture2D ) );
			pSand_.renderer.material.mainTexture 		= pTexture;
			updateTank(); //비정상 처리 (설탕으로 바꾸기때문에 데이터도 업데이트시킴)
		}
	}
	
	
	
	
	//입력받기.
	public bool takeInput() {
		// Input is refused while either purchase confirmation window is open, so the list behind
		// it cannot be tapped.
		if( bAskBuyTankWithCoinWindow_ || bAskBuyTankWithRingWindow_ ) return false;	
	
		return true;
	}
	
	
	void Update () {
		// bTakeInput_ is refreshed every frame here and read by OnGUI when deciding whether scroll
		// and button clicks count.
		bTakeInput_ = takeInput();
		
		//남의 수조인지 아닌지 판별!
		if( PlayerManager.shared.bVisitFriend_ ) {
			foreach( TankInfo pTank in pMyTanks_.Values ) {
				pTank.update();
			}
		} else {
			foreach( TankInfo pTank in pTanks_.Values ) {
				pTank.update();
			}
		}
		
		// Scroll inertia is only simulated while the swap popup is open.
		if( bSwapTank_ ) {
			UIView.UpdateScroll( rTankScrollViewRect_, ref vScrollPos_, ref vTankScrollAccel_, false );
		}
	}
	
	/// <summary>
	/// Returns the swap list to its start and stops any scroll inertia.
	/// </summary>
	void initScroll() {
		vScrollPos_				= Vector2.zero;
		vTankScrollAccel_		= Vector2.zero;
	}
	
	/// <summary>
	/// Applies a pause duration to each tank in whichever set Update would tick, using the same
	/// visit switch.
	/// </summary>
	public void updatePauseTime( float fTime ) {
		//남의 수조인지 아닌지 판별!
		if( PlayerManager.shared.bVisitFriend_ ) {
			foreach( TankInfo pTank in pMyTanks_.Values ) {
				pTank.updatePauseTime( fTime );
			}
		} else {
			foreach( TankInfo pTank in pTanks_.Values ) {
				pTank.updatePauseTime( fTime );
			}
		}
	}
	
	////////////바뀌는 수조에 관련한 뷰
	void OnGUI() {		
		// Depth 3 draws this GUI behind layers with lower depth; the purchase windows below lower
		// it to 1 for the same reason.
		GUI.depth = 3;	
		
		if( bSwapTank_ ) {
			GUI.skin = GUIManager.shared.pSkin_;
			
			Vector2 vTankUISize = new Vector2( 276.0f, 191.0f );
			
			GUI.Box( pBGStyle_.rect, string.Empty, pBGStyle_.guiStyle );
			
			GUI.Box( pTankTitleStyle_.rect, string.Empty, pTankTitleStyle_.guiStyle );
			
			GUI.Box( pGridImg_.rect, string.Empty, pGridImg_.guiStyle );
			
			// The scroll content gets one extra slot for the buy card when the player is on their
			// own tanks and has fewer normal tanks than iMaxTankCount_.
			int iCount = pTankList_.Count;
			if( !PlayerManager.shared.bVisitFriend_ && getNormalTankCount() < iMaxTankCount_ ) {
				iCount++;	
			}
			
			//스크롤 크기를 가져오는것이 문제!
			if( bTakeInput_ ) {
				// Content width is iCount times 286 (card width 276 plus a 10 gap). For example 2
				// tanks plus the buy slot give 858. The last argument passes whether input is
				// currently accepted.
				UIView.BeginScrollView( rTankScrollViewRect_, ref vScrollPos_, GUIManager.GetRectAResize( 0.0f, 0.0f, iCount * ( vTankUISize.x + 10.0f ), 290.0f, Anchor.eUL ), true );
			}
			else {
				UIView.BeginScrollView( rTankScrollViewRect_, ref vScrollPos_, GUIManager.GetRectAResize( 0.0f, 0.0f, iCount * ( vTankUISize.x + 10.0f ), 290.0f, Anchor.eUL ), false );
			}
			
			//만약 수조 미만인 경우 새로운 수조를 츠가할 수 있다.
			int x = 0;
			// The buy card sits at x 7 and pushes the tank cards one slot right, so the first tank
			// is drawn at x 286.
			if( !PlayerManager.shared.bVisitFriend_ && getNormalTankCount() < iMaxTankCount_ ) {
				
				// The button is drawn even when input is blocked; the click only counts when
				// bTakeInput_ is also true.
				if( GUI.Button( GUIManager.GetRectAResize( 7.0f, 52.0f, vTankUISize.x, vTankUISize.y, Anchor.eUL ), 
					string.Empty, pBuyTankBtnStyle_.guiStyle ) && bTakeInput_ ) {
					// Selecting the buy card clears the tank selection and closes any pending
					// confirmation window before refreshing the upgrade buttons.
					sSelectedTank_ = null;
					
					//구매 버튼 클릭시.
					bBuyTankSelected_ 				= true;
					bAskBuyTankWithCoinWindow_ 		= false;
					bAskBuyTankWithRingWindow_ 		= false;
					
					updateUpgradeBtn();
				}
				
				x 										= 286;
			}
			
			// Card art is chosen from the tank's size string; any value other than Large or Medium
			// uses the small art.
			GUIStyle pTankSizeStyle;
			foreach( TankInfo pTI in pTankList_ ) {
				
				if( pTI.sSize_ == "Large" ) {
					pTankSizeStyle							= pTankSizeLarge_.guiStyle;
				} else if( pTI.sSize_ == "Medium" ) {
					pTankSizeStyle							= pTankSizeMedium_.guiStyle;
				} else {
					pTankSizeStyle							= pTankSizeSmall_.guiStyle;
				}
				
				// Taps that were part of a drag are ignored through
				// InteractionManager.IsTouchMoved, so scrolling the list does not select a card.
				if( GUI.Button( GUIManager.GetRectAResize( x, 52.0f, vTankUISize.x, vTankUISize.y, Anchor.eUL ), string.Empty, pTankSizeStyle ) 
					&& bTakeInput_ && !InteractionManager.IsTouchMoved() ) {
					
					bBuyTankSelected_ = false;
					
					// Two-tap selection: the first tap marks the card as selected, and a second
					// tap on the same card switches to it (if it is not already current) and
					// closes the popup.
					if( sSelectedTank_ == pTI.sID_ ) {
						if( pTI.sID_ != sCurrTank_ ) {
							setTank( pTI.sID_ );			
							PlayerManager.shared.updatePlayerInfo();
							SFXManager.shared.play( SFXKey.eTouch );
						}
						closeTankSwapView();
					} else {
						sSelectedTank_ = pTI.sID_;
						SFXManager.shared.play( SFXKey.eTouch );
						updateUpgradeBtn();
					}
				}
				// The selected label and frame are drawn after the button so they appear on top of
				// the card art.
				if( sSelectedTank_ == pTI.sID_ ) {
					GUI.Box( GUIManager.GetRectAResize( x + 196, 15.0f, 80.0f, 33.0f, Anchor.eUL ), 
						string.Empty, pSelectedLabel_.guiStyle );
					GUI.Box( GUIManager.GetRectAResize( x, 52.0f, 276, 191.0f, Anchor.eUL ), string.Empty, pTankSelectedImage_.guiStyle );
				}
				if( pTI.sID_ == sCurrTank_ ) {
					GUI.Box( GUIManager.GetRectAResize( x, 15.0f, 80.0f, 33.0f, Anchor.eUL ), 
						string.Empty, pCurrTankLabel_.guiStyle );
				}
				
				//Deco, Fish
				string sFishCount = ( FishManager.shared.getFishCountOf( pTI.sID_, PlayerManager.shared.bVisitFriend_ ) ).ToString() + " / " + 
					( shared.getMaxFishCountOf( pTI.sID_, PlayerManager.shared.bVisitFriend_ ) ).ToString();
				// Counts are taken with the friend-visit flag, so while visiting they come from
				// the friend's data and the friend-specific maximums.
				GUI.Label( GUIManager.GetRectAResize( 200 + x, 147, 100, 20, Anchor.eUL ), sFishCount, pNanum16WhiteML_.guiStyle );
				
				string sDecoCount = ( DecoManager.shared.getDecoCountOf( pTI.sID_, PlayerManager.shared.bVisitFriend_ ) ).ToString() + " / " + 
					( shared.getMaxDecoCountOf( pTI.sID_, PlayerManager.shared.bVisitFriend_ ) ).ToString();	
				GUI.Label( GUIManager.GetRectAResize( 200 + x, 181, 100, 20, Anchor.eUL ), sDecoCount, pNanum16WhiteML_.guiStyle );
				
				// x advances by one card width plus gap after each card, keeping cards laid out
				// left to right in pTankList_ order.
				GUI.Label( GUIManager.GetRectAResize( 130 + x, 112, 100, 25, Anchor.eUL ), pTI.sName_, pNanum20WhiteLC_.guiStyle );
				
				x 								+= 286;
			}
			
			// Below the list, the purchase panel shows when the buy card is selected and there is
			// room; otherwise a selected own tank shows its upgrade panel.
			GUI.EndScrollView();
			
			if( bBuyTankSelected_ && !PlayerManager.shared.bVisitFriend_ && getNormalTankCount() < iMaxTankCount_ ) {
				drawBuyTankUI();
			} else if( !GUIManager.IsNullString( sSelectedTank_ ) && !PlayerManager.shared.bVisitFriend_  ) {
				
				// Indexes the displayed set directly with the selected ID; an ID not in pTanks_
				// throws KeyNotFoundException here.
				TankInfo pTI						= pTanks_[ sSelectedTank_ ];
				// Levels 1 and 2 can be upgraded; the price row for level plus one is shown, with
				// each amount in red when the player cannot afford it. Tanks at level 3 or above
				// show the purchase panel instead if there is room.
				if( pTI.iLevel_ <= 2 ) {
					GUI.Box( pTankUpgradeImage_.rect, string.Empty, pTankUpgradeImage_.guiStyle );
					
					TankPrice pTP						= getTankUpgradePriceTo( pTI.iLevel_ + 1 );
					
					int iFriendNum						= ( int )FriendManager.shared.getFriendCount();
					if( iFriendNum >= pTP.iFriend_ ) {
						GUI.Label( GUIManager.GetRectAResize( 294 - 526, 181, 40, 20, Anchor.eMC ), ( ( int )( pTP.iFriend_ ) ).ToString(), pNanum20WhiteMC_.guiStyle );
					} else {
						GUI.Label( GUIManager.GetRectAResize( 294 - 526, 181, 40, 20, Anchor.eMC ), ( ( int )( pTP.iFriend_ ) ).ToString(), pNanum20RedMC_.guiStyle );
					}
					
					if( PlayerManager.shared.iCoin_ >= pTP.iCoin_ ) {
						GUI.Label( GUIManager.GetRectAResize( 384 - 526, 181, 80, 20, Anchor.eMC ), ( ( int )( pTP.iCoin_ ) ).ToString( "###,##0" ), pNanum20WhiteMC_.guiStyle );
					} else {
						GUI.Label( GUIManager.GetRectAResize( 384 - 526, 181, 80, 20, Anchor.eMC ), ( ( int )( pTP.iCoin_ ) ).ToString( "###,##0" ), pNanum20RedMC_.guiStyle );
					}
					
					
					if( PlayerManager.shared.iCash_ >= pTP.iCash_ ) {
						GUI.Label( GUIManager.GetRectAResize( 189, 181, 40, 20, Anchor.eMC ), ( ( int )( pTP.iCash_ ) ).ToString( "###,##0" ), pNanum20WhiteMC_.guiStyle );
					} else {
						GUI.Label( GUIManager.GetRectAResize( 189, 181, 40, 20, Anchor.eMC ), ( ( int )( pTP.iCash_ ) ).ToString( "###,##0" ), pNanum20RedMC_.guiStyle );
					}
				} else {
					if( getNormalTankCount() < iMaxTankCount_ ) {
						drawBuyTankUI();
					}
				}
			}
			
			// Child views such as the upgrade buttons are drawn after the panels so they sit on
			// top.
			foreach( UIView pView in pChildViews_ ) {
				pView.Draw();
			}
			
			// Confirmation windows share window ID 0; the two flags are expected not to be set at
			// the same time.
			GUI.depth = 1;
			
			if( bAskBuyTankWithCoinWindow_ ) {
				GUI.Window( 0, pBackground_.rect, askBuyTankWindowWithCoin, string.Empty, pBackground_.guiStyle );
			}
			
			if( bAskBuyTankWithRingWindow_ ) {
				GUI.Window( 0, pBackground_.rect, askBuyTankWindowWithRing, string.Empty, pBackground_.guiStyle );
			}
		}
	}
	
	/// <summary>
	/// Price lookup uses the count the player would have after buying. With 2 normal tanks, the row
	/// whose next value is 3 is used, falling back to the first row if none matches.
	/// </summary>
	public void drawBuyTankUI() {
		TankPrice pTP						= getTankPriceCountOf( getNormalTankCount() + 1 );
		GUI.Box( pTankUpgradeImage_.rect, string.Empty, pTankUpgradeImage_.guiStyle );
					
		//남은 + 아쿠아리움 갯수 하나 올릴 돈..?
		int iFriendNum						= ( int )FriendManager.shared.getFriendCount();
		// Each price label turns red when the player has less than the required friends, coins or
		// cash respectively.
		if( iFriendNum >= pTP.iFriend_ ) {
			GUI.Label( GUIManager.GetRectAResize( 294 - 526, 181, 40, 20, Anchor.eMC ), ( ( int )( pTP.iFriend_ ) ).ToString(), pNanum20WhiteMC_.guiStyle );
		} else {
			GUI.Label( GUIManager.GetRectAResize( 294 - 526, 181, 40, 20, Anchor.eMC ), ( ( int )( pTP.iFriend_ ) ).ToString(), pNanum20RedMC_.guiStyle );
		}
		
		if( PlayerManager.shared.iCoin_ >= pTP.iCoin_ ) {
			GUI.Label( GUIManager.GetRectAResize( 384 - 526, 181, 80, 20, Anchor.eMC ), ( ( int )( pTP.iCoin_ ) ).ToString( "###,##0" ), pNanum20WhiteMC_.guiStyle );
		} else {
			GUI.Label( GUIManager.GetRectAResize( 384 - 526, 181, 80, 20, Anchor.eMC ), ( ( int )( pTP.iCoin_ ) ).ToString( "###,##0" ), pNanum20RedMC_.guiStyle );
		}
		
		
		if( PlayerManager.shared.iCash_ >= pTP.iCash_ ) {
			GUI.Label( GUIManager.GetRectAResize( 189, 181, 40, 20, Anchor.eMC ), ( ( int )( pTP.iCash_ ) ).ToString( "###,##0" ), pNanum20WhiteMC_.guiStyle );
		} else {
			GUI.Label( GUIManager.GetRectAResize( 189, 181, 40, 20, Anchor.eMC ), ( ( int )( pTP.iCash_ ) ).ToString( "###,##0" ), pNanum20RedMC_.guiStyle );
		}
		
		
		//현금
		if( iFriendNum >= pTP.iFriend_ && PlayerManager.shared.iCoin_ >= pTP.iCoin_ ) {
			GUI.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		} else {
			GUI.color = new Color( 1.0f, 1.0f, 1.0f, 0.5f );	
		}
		
		if( GUI.Button( GUIManager.GetRectAResize( -446, 120, 181, 94, Anchor.eMC ), string.Empty, pBuyTankBtn_.guiStyle ) ) {
			if( iFriendNum >= pTP.iFriend_ && PlayerManager.shared.iCoin_ >= pTP.iCoin_ ) {
				bAskBuyTankWithCoinWindow_ 		= true;
			}
		}
		// The cash button needs only enough cash.
		if( PlayerManager.shared.iCash_ >= pTP.iCash_ ) {
			GUI.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		} else {
			GUI.color = new Color( 1.0f, 1.0f, 1.0f, 0.5f );
		}
		if( GUI.Button( GUIManager.GetRectAResize( 259, 120, 181, 94, Anchor.eMC ), string.Empty, pBuyTankBtn_.guiStyle ) ) {
			if( PlayerManager.shared.iCash_ >= pTP.iCash_ ) {
				bAskBuyTankWithRingWindow_ 		= true;
			}
		}
		
		// GUI.color is global IMGUI state, so it is reset to opaque here; otherwise later controls
		// would inherit the half-transparent tint.
		GUI.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
	}
	
	/// <summary>
	/// Both upgrade buttons are shown first and then hidden or dimmed. Visiting, no selection, a
	/// level above 2, or the buy card being selected hide both; otherwise each button is shown if
	/// affordable or dimmed with disableTransparentChildView if not.
	/// </summary>
	public void updateUpgradeBtn() {
		showChildView( "UpgradeL" );
		showChildView( "UpgradeR" );
		
		if( PlayerManager.shared.bVisitFriend_ ) {
			hideChildView( "UpgradeL" );
			hideChildView( "UpgradeR" );
			return;
		}
		
		if( GUIManager.IsNullString( sSelectedTank_ ) ) {
			print( "selectedtank is null" );
			hideChildView( "UpgradeL" );
			hideChildView( "UpgradeR" );
			return;
		}
		
		// A selection that is not in pTanks_ only logs and leaves both buttons in the shown state
		// set at the top.
		if( pTanks_.ContainsKey( sSelectedTank_ ) ) {
			TankInfo pTI						= pTanks_[ sSelectedTank_ ];
			if( pTI.iLevel_ > 2 || bBuyTankSelected_ ) {
				print( "hide upgrade" );
				hideChildView( "UpgradeL" );
				hideChildView( "UpgradeR" );
			} else {
				print( "show upgrade" );
				TankPrice pTP						= getTankUpgradePriceTo( pTI.iLevel_ + 1 );
				
				int iFriendNum						= ( int )FriendManager.shared.getFriendCount();
				if( iFriendNum >= pTP.iFriend_ && PlayerManager.shared.iCoin_ >= pTP.iCoin_ ) {
					showChildView( "UpgradeL" );
				} else {
					disableTransparentChildView( "UpgradeL" );
				}
				
				if( PlayerManager.shared.iCash_ >= pTP.iCash_ ) {
					showChildView( "UpgradeR" );
				} else {
					disableTransparentChildView( "UpgradeR" );
				}
			}
		} else {
			print( "no tank : " + sSelectedTank_ );
		}
	}
	
	
	//수조 구매하기
	public void askBuyTankWindowWithCoin( int iID ) {
		
		// Window callback invoked by GUI.Window; iID is the window ID and is not used.
		GUI.depth = 1;
		
		GUI.Box( pBuyTankWindowStyle_.rect, string.Empty, pBuyTankWindowStyle_.guiStyle );
		
		GUI.Label( GUIManager.GetRectAResize( -221, -55, 400, 25, Anchor.eMC ), GUIManager.GetText( "ask_buytank" ),
			pNanum20WhiteMC_.guiStyle );		
		
		// Recomputes the price each frame from the current normal tank count, so it matches the
		// row shown in drawBuyTankUI.
		TankPrice pTP						= getTankPriceCountOf( getNormalTankCount() + 1 );
		GUI.Box( GUIManager.GetRectAResize( -105, 5, 51, 56, Anchor.eMC ), string.Empty, pFriendTex_.guiStyle );
		int iFriendNum  					= ( int )FriendManager.shared.getFriendCount();
		GUI.Label( GUIManager.GetRectAResize( -110, 55, 66, 25, Anchor.eMC ), 
			( ( int )( pTP.iFriend_ ) ).ToString( "###,##0" ), ( iFriendNum >= pTP.iFriend_ ) ? pBuyTankTextStyle_.guiStyle : pCannotBuyTankTextStyle_.guiStyle );
		
		GUI.Box( GUIManager.GetRectAResize( 25, 5, 56, 54, Anchor.eMC ), string.Empty, pCoinTex_.guiStyle );
		GUI.Label( GUIManager.GetRectAResize( -5, 55, 104, 25, Anchor.eMC ), 
			( ( int )( pTP.iCoin_ ) ).ToString( "###,##0" ), ( PlayerManager.shared.iCoin_ >= pTP.iCoin_ ) ? pBuyTankTextStyle_.guiStyle : pCannotBuyTankTextStyle_.guiStyle );
		
		// The buy button exists only while the player can afford both the friend count and the
		// coin price; cancel is always available.
		if( ( iFriendNum >= pTP.iFriend_ ) && ( PlayerManager.shared.iCoin_ >= pTP.iCoin_ ) ) {
			if( GUI.Button( GUIManager.GetRectAResize( -204, 118, 181, 94, Anchor.eMC ), string.Empty, pBuyBtnStyle_.guiStyle ) ) {
				bAskBuyTankWithCoinWindow_ 	= false;
				pNewTankInfo_ 				= new TankInfo();
				// Names the new tank with the localised tank word and the next number, for example
				// 2 existing normal tanks give a name ending in 3.
				pNewTankInfo_.sName_  		= GUIManager.GetText( "tank_name" ) + " " + ( getNormalTankCount() + 1 ).ToString();
				//추가,,누르면 없어지면서 추가, 한개씩만 구입하기때문에 올 Update 할 필요는 없을듯..ㅡㅡ
				PlayerManager.shared.getCoin( -pTP.iCoin_ );
				buyTank();				
				StatManager.shared.updateValueWithName("tank_buy", 1);
				string sSequence = "3_5_" + shared.getNormalTankCount() + "_1";
				J9LogManager.shared.sendLog( J9LogType.eJ9LogBuyWithCoin, sSequence, PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, pTP.iCoin_, null, null, null ); 
			}
		}
		if( GUI.Button( GUIManager.GetRectAResize( -16, 118, 181, 94, Anchor.eMC ), string.Empty, pCancelBtnStyle_.guiStyle ) ) {
			bAskBuyTankWithCoinWindow_ 			= false;
		}
	}
	
	
	//수조 구매하기
	public void askBuyTankWindowWithRing( int iID ) {
		
		// Cash-priced counterpart of askBuyTankWindowWithCoin; only the cash amount is checked and
		// shown.
		GUI.depth = 1;
		
		GUI.Box( pBuyTankWindowStyle_.rect, string.Empty, pBuyTankWindowStyle_.guiStyle );
		
		GUI.Label( GUIManager.GetRectAResize( -221, -55, 400, 25, Anchor.eMC ), GUIManager.GetText( "ask_buytank" ), 
			pNanum20WhiteMC_.guiStyle );		
		
		TankPrice pTP						= getTankPriceCountOf( getNormalTankCount() + 1 );
		
		GUI.Box( GUIManager.GetRectAResize( -50, 5, 68, 54, Anchor.eMC ), string.Empty, pCashTex_.guiStyle );						
		GUI.Label( GUIManager.GetRectAResize( -70, 55, 102, 25, Anchor.eMC ),
			( ( int )( pTP.iCash_ ) ).ToString( "###,##0" ), ( PlayerManager.shared.iCash_ >= pTP.iCash_ ) ? pBuyTankTextStyle_.guiStyle : pCannotBuyTankTextStyle_.guiStyle );
		
		if( PlayerManager.shared.iCash_ >= pTP.iCash_ ) {
			if( GUI.Button( GUIManager.GetRectAResize( -204, 118, 181, 94, Anchor.eMC ), string.Empty, pBuyBtnStyle_.guiStyle ) ) {
				
				// Closes the window before buying so the next frame no longer draws it.
				bAskBuyTankWithRingWindow_ 		= false;
				pNewTankInfo_ 					= new TankInfo();
				pNewTankInfo_.sName_  			= GUIManager.GetText( "tank_name" ) + " " + ( getNormalTankCount() + 1 ).ToString();
				
				//추가,,누르면 없어지면서 추가, 한개씩만 구입하기때문에 올 Update 할 필요는 없을듯..ㅡㅡ
				PlayerManager.shared.getCash( -pTP.iCash_ );
				buyTank();				
				StatManager.shared.updateValueWithName("tank_buy", 1);
				string sSequence = "3_5_" + shared.getNormalTankCount() + "_1";
				J9LogManager.shared.sendLog( J9LogType.eJ9LogBuyWithCash, sSequence, PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, pTP.iCash_, null, null, null );
			}
		}
		if( GUI.Button( GUIManager.GetRectAResize( -16, 118, 181, 94, Anchor.eMC ), string.Empty, pCancelBtnStyle_.guiStyle ) ) {
			bAskBuyTankWithRingWindow_ 			= false;
		}
	}
	
	//일반 수조 갯수
	public int getNormalTankCount() {
		// Always counts non-breeding tanks in the displayed set pTanks_, whether or not a friend
		// is being visited.
		int iCount 							= 0;
		foreach( TankInfo pInfo in pTanks_.Values ) {
			if( !pInfo.bBreeding_ ) iCount++;
		}
		return iCount;
	}
	
	//교배 수조 갯수
	public int getBreedTankCount() {
		// Counts breeding tanks in the player's own tanks while visiting, otherwise in the
		// displayed set.
		Dictionary< string, TankInfo > pTL 	= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL = pMyTanks_;
		else
			pTL = pTanks_;
		
		int iCount 							= 0;
		foreach( TankInfo pInfo in pTL.Values ) {
			if( pInfo.bBreeding_ ) iCount++;
		}
		return iCount;
	}
	
	//수조 구매하기
	public void buyTank() {
		// Precondition: pNewTankInfo_ has been filled by a caller. The tank gets a fresh ID from
		// PlayerManager; Dictionary.Add throws if that ID already exists.
		Dictionary< string, TankInfo > pTL 	= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL = pMyTanks_;
		else
			pTL = pTanks_;
		
		pNewTankInfo_.sID_ 					= PlayerManager.shared.getNewID( "Tank" );
		
		// The in-memory add happens before the server request is queued, so the UI reflects the
		// purchase immediately.
		pTL.Add( pNewTankInfo_.sID_, pNewTankInfo_ );
		
		//DB에 추가해줌.
		addNewTank( pNewTankInfo_ );
		
		// Rebuilds the sorted normal-tank list the swap popup draws.
		pTankList_							= getMainTanks();
	}
	
	
	//새로운 수조를 구매함.
	public void buyBreedTank() {
		
		// Breeding tanks are numbered from the current breeding-tank count plus one and flagged
		// before buyTank assigns the ID and sends them.
		pNewTankInfo_ 					= new TankInfo();
		pNewTankInfo_.sName_  			= GUIManager.GetText( "breedtank_name" ) + " " + ( getBreedTankCount() + 1 ).ToString();
		pNewTankInfo_.bBreeding_		= true;
		
		buyTank();
	}
	
	///////////수조 변경하는파트.
	//
	//수조를 변경하는 버튼 클릭 시. 친구수조 구경할때와 유저수조일 경우 구분.
	public void showTankSwapView() {
		// Styles must be loaded before the first OnGUI pass sets bSwapTank_ effects; the player's
		// own current tank is preselected.
		loadGUIs();
		//팝업창 처리!
		sSelectedTank_ 					= getMyCurrTankInfo().sID_;
		
		showChildViews();
		
		if( !PlayerManager.shared.bVisitFriend_ ) {
			// The friend count tab appears only for the player's own view.
			pFriendCountTap_.sTitle_		= FriendManager.shared.getFriendCount().ToString( "###,##0" );	
			pFriendCountTap_.show();
		} else {
			pFriendCountTap_.hide();	
		}

		//수조 변경 UI에서는 우측->기본으로 변경
		MenuManager.shared.setState( MenuState.eDisabled );
		
		// Passing true makes the list come from the displayed set pTanks_, so a friend's tanks are
		// listed while visiting.
		pTankList_ 						= getMainTanks( true );
		
		bBuyTankSelected_ 				= false;
		bSwapTank_ 						= true;
		updateUpgradeBtn();
	}
	
	//수조를 변경하는 버튼 가깜.
	public void closeTankSwapView() {
		// Clears both confirmation flags after releasing styles, so no window draws with released
		// resources on a later frame.
		bSwapTank_ 		= false;
		
		releaseGUIs();
		
		bAskBuyTankWithCoinWindow_ 		= false;
		bAskBuyTankWithRingWindow_		= false;
		
		hideChildViews();
		
		pFriendCountTap_.hide();
		
		// Restores the HUD that matches the current mode, then returns the menu to standby and
		// input to fish tapping.
		if( !PlayerManager.shared.bVisitFriend_ ) {
			PlayerManager.shared.showHeart( true );
			PlayerManager.shared.showPlayerInfo( true );
		} else {
			PlayerManager.shared.showPlayerInfo( true );
			PlayerManager.shared.showTankInfo( false );
			
			FriendManager.shared.showChildView( "FriendTap" );
		}
		
		MenuManager.shared.setState( MenuState.eStandby );
		InteractionManager.shared.setState( GamePhase.TapFish );
	}
	
	/////////물고기 가감 가능 여부
	public bool canAddFishToCurrTank() {
		// While visiting, the check is made against the player's own current tank rather than the
		// friend's.
		string sTL 		= null;
		if( PlayerManager.shared.bVisitFriend_ ) {
			sTL			= sMyCurrTank_;
		} else {
			sTL			= sCurrTank_;
		}
		
		// True only while the fish count is strictly below the level-based limit, for example 7
		// fish in a level 1 tank (limit 8) allows one more.
		if( FishManager.shared.getFishCountOf( sTL ) < getMaxFishCountOf( sTL ) ) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Same strict comparison for a given tank ID.
	/// </summary>
	public bool canAddFish( string sID ) {
		if( FishManager.shared.getFishCountOf( sID ) < getMaxFishCountOf( sID ) )
			return true;
		return false;
	}
	
	//가구 넣기 가능 여부
	public bool canAddDecoToCurrTank() {
		string sTL 		= null;
		if( PlayerManager.shared.bVisitFriend_ ) {
			sTL			= sMyCurrTank_;
		} else {
			sTL			= sCurrTank_;
		}
		
		// Decoration limit is 10 for every tank, so this is true while fewer than 10 decorations
		// are placed.
		if( DecoManager.shared.getDecoCountOf( sTL ) < getMaxDecoCountOf( sTL ) ) {
			return true;
		} else {	
			return false;
		}
	}
	
	public bool canAddDeco( string sID ) {
		if( DecoManager.shared.getDecoCountOf( sID ) < getMaxDecoCountOf( sID ) ) 
			return true;
		return false;
	}
	
	//탱크의 최대 수조 갯수
	public int getMaxFishCount() {
		string sTL 		= null;
		if( PlayerManager.shared.bVisitFriend_ ) {
			sTL			= sMyCurrTank_;
		} else {
			sTL			= sCurrTank_;
		}
		return getMaxFishCountOf( sTL );
	}
	
	public int getMaxDecoCount() {
		string sTL 		= null;
		if( PlayerManager.shared.bVisitFriend_ ) {
			sTL			= sMyCurrTank_;
		} else {
			sTL			= sCurrTank_;
		}
		return getMaxDecoCountOf( sTL );
	}
	
	/// <summary>
	/// Level 1 allows 8 fish, level 2 allows 12, and any other level, including 0 or above 3,
	/// allows 15. An unknown ID also yields 8.
	/// </summary>
	public int getMaxFishCountOf( string sID ) {
		Dictionary< string, TankInfo > pTL 	= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL = pMyTanks_;
		else
			pTL = pTanks_;
		
		if( !pTL.ContainsKey( sID ) ) {
			//error?
			return 8;
		}
		
		if( pTL[ sID ].iLevel_ == 1 ) {
			return 8;
		} else if( pTL[ sID ].iLevel_ == 2 ) {
			return 12;
		} else {
			return 15;
		}
	}
	
	/// <summary>
	/// bFriend routes to the friend variant, which reads the displayed set pTanks_ instead of
	/// following the visit switch.
	/// </summary>
	public int getMaxFishCountOf( string sID, bool bFriend ) {
		if( bFriend ) {
			return getFriendsMaxFishCountOf( sID );	
		}
		return getMaxFishCountOf( sID );
	}
	
	/// <summary>
	/// Returns 10 for any ID.
	/// </summary>
	public int getMaxDecoCountOf( string sID ) {
		// 기본 5, 2레벨 8, 3레벨이후 10개로 가변하다가 10개로 통일.
		return 10;
	}
	
	public int getMaxDecoCountOf( string sID, bool bFriend ) {
		if( bFriend ) {
			return getFriendsMaxDecoCountOf( sID );	
		}
		return getMaxDecoCountOf( sID );
	}
	
	///금액 처리?
	public int getFriendsMaxFishCountOf( string sID ) {
		// Same level tiers as getMaxFishCountOf, but always against the displayed set, where a
		// friend's tanks are held while visiting.
		if( !pTanks_.ContainsKey( sID ) ) {
			//error?
			return 8;
		}
		
		if( pTanks_[ sID ].iLevel_ == 1 ) {
			return 8;
		} else if( pTanks_[ sID ].iLevel_ == 2 ) {
			return 12;
		} else {
			return 15;
		}
	}
	
	public int getFriendsMaxDecoCountOf( string sID ) {
		// 기본 5, 2레벨 8, 3레벨이후 10개로 가변하다가 10개로 통일.
		return 10;
	}
	
	//수조 강화
	
	// 아쿠아리움 강화 with 5 coins
	public void upgradeTankWithCoinFriend() {
		
		//선택하지 않은경우는 리턴함.
		if( GUIManager.IsNullString( sSelectedTank_ ) ) return;

		// Uses the player's own tanks while visiting. An unknown selected ID throws
		// KeyNotFoundException at the indexer.
		Dictionary< string, TankInfo > pTL 		= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL 								= pMyTanks_;
		else
			pTL 								= pTanks_;
		
		// Looks up the price for the next level, for example level 2 for a level 1 tank; the first
		// row is used when no row matches.
		TankPrice pTP 							= getTankUpgradePriceTo( pTL[ sSelectedTank_ ].iLevel_ + 1 );
		
		// friends 부분 추가
		if( PlayerManager.shared.iCoin_ >= pTP.iCoin_ && 
			FriendManager.shared.getFriendCount() >= pTP.iFriend_ ) {
			TankInfo pTI 							= pTL[ sSelectedTank_ ];
			++pTI.iLevel_;

			PlayerManager.shared.getCoin( -pTP.iCoin_ );
			
			updateTank( pTI );
			
			if(pTI.sSize_== "Medium") {
				StatManager.shared.updateValueWithName("tank_upgrade_m", 1);
			} else if(pTI.sSize_== "Large") {
				StatManager.shared.updateValueWithName("tank_upgrade_l", 1);
			}
			
			// Log number is the highest digit from 1 to 5 found in the tank name, defaulting to 5.
			// For example "Tank 12" contains both 1 and 2, so 2 is used.
			string sNo = "5";
			for( int i = 1; i <= 5; i++ ) {
				if( pTI.sName_.Contains( i.ToString() ) )
					sNo = i.ToString();
			}
			string sSequence = "3_5_" + sNo + pTI.iLevel_.ToString();
			
			J9LogManager.shared.sendLog( J9LogType.eJ9LogBuyWithCoin, sSequence, PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, pTP.iCoin_, null, null, null ); 
		}
		
		// Refreshes the upgrade buttons whether or not the upgrade happened, so affordability
		// reflects the new balance and level.
		updateUpgradeBtn();
	}
	
	// 아쿠아리움 강화 with 50 / 100 coins
	public void upgradeTankWithCash() {
		//선택하지 않은경우는 리턴함.
		if( GUIManager.IsNullString( sSelectedTank_ ) ) return;

		Dictionary< string, TankInfo > pTL 		= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL 								= pMyTanks_;
		else
			pTL 								= pTanks_;
		
		// Same flow as the coin upgrade, but only cash is checked and spent.
		TankPrice pTP 							= getTankUpgradePriceTo( pTL[ sSelectedTank_ ].iLevel_ + 1 );
		
		if( PlayerManager.shared.iCash_ >= pTP.iCash_ ) {
			TankInfo pTI 						= pTL[ sSelectedTank_ ];
			++pTI.iLevel_;

			PlayerManager.shared.getCash( -pTP.iCash_ );
			
			updateTank( pTI );
			
			if( pTI.sSize_ == "Medium" ) {
				StatManager.shared.updateValueWithName("tank_upgrade_m", 1);
			} else if( pTI.sSize_ == "Large" ) {
				StatManager.shared.updateValueWithName("tank_upgrade_l", 1);
			}
			
			string sNo = "5";
			for( int i = 1; i <= 5; i++ ) {
				if( pTI.sName_.Contains( i.ToString() ) )
					sNo = i.ToString();
			}
			// For a tank named "Tank 2" now at level 3 this gives 3_5_2_3.
			string sSequence = "3_5_" + sNo + "_" + pTI.iLevel_.ToString();
			J9LogManager.shared.sendLog( J9LogType.eJ9LogBuyWithCash, sSequence, PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, pTP.iCash_, null, null, null );
		}
		
		updateUpgradeBtn();
	}
	
	// 교배수조 강화 with 100000 coins	
	public void upgradeBreedTankWithCoin( string sID, int iCoin ) {
		// The cost is supplied by the caller and this method checks neither balance nor level cap;
		// it raises the level, deducts the coins and sends the tank.
		Dictionary< string, TankInfo > pTL 		= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL 								= pMyTanks_;
		else
			pTL 								= pTanks_;
		
		TankInfo pTI 							= pTL[ sID ];
		++pTI.iLevel_;

		PlayerManager.shared.getCoin( -iCoin );
		
		updateTank( pTI );
		
		// Breeding tanks search digits 1 to 3 in the name, defaulting to 3.
		string sNo = "3";
		for( int i = 1; i <= 3; i++ ) {
			if( pTI.sName_.Contains( i.ToString() ) )
				sNo = i.ToString();
		}
		string sSequence = "4_4_" + sNo + pTI.iLevel_.ToString();
		J9LogManager.shared.sendLog( J9LogType.eJ9LogBuyWithCoin, sSequence, PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, iCoin, null, null, null );
	}
	
	// 교배수조 강화 with 10 cash 
	public void upgradeBreedTankWithCash( string sID, int iCash ) {
		// Cash counterpart of upgradeBreedTankWithCoin with the same caller-supplied cost and no
		// balance check here.
		Dictionary< string, TankInfo > pTL 		= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL 								= pMyTanks_;
		else
			pTL 								= pTanks_;
		
		TankInfo pTI 							= pTL[ sID ];
		++pTI.iLevel_;

		PlayerManager.shared.getCash( -iCash );
		
		updateTank( pTI );

		string sNo = "3";
		for( int i = 1; i <= 3; i++ ) {
			if( pTI.sName_.Contains( i.ToString() ) )
				sNo = i.ToString();
		}
		string sSequence = "3_6_" + sNo + pTI.iLevel_.ToString();
		J9LogManager.shared.sendLog( J9LogType.eJ9LogBuyWithCash, sSequence, PlayerManager.shared.iLevel_, FishManager.shared.getTotalFishCount(), PlayerManager.shared.iCoin_, PlayerManager.shared.iCash_, iCash, null, null, null );
	}
	
	///수조의 강화 요금 계산
	public TankPrice getTankUpgradePriceTo( int iLevel ) {
		// Returns the first row whose next value equals the target level. When none matches, it
		// falls back to the first row, and an empty table throws ArgumentOutOfRangeException.
		foreach( TankPrice pTP in pTankUpgradePrices_ ) {
			if( pTP.iNext_ == iLevel ) {
				return pTP;
			}
		}
		
		//error
		return( TankPrice )pTankUpgradePrices_[ 0 ];
	}
	
	//수조의 구매 요금 계산
	public TankPrice getTankPriceCountOf( int iNextCount ) {
		// Same lookup and fallback for purchase prices, keyed by the resulting tank count.
		foreach( TankPrice pTP in pTankPrices_ ) {
			if( pTP.iNext_ == iNextCount ) {
				return pTP;
			}
		}
		
		//error
		return( TankPrice )pTankPrices_[ 0 ];
	}
	
	////DB 통신용.
	
	//수조 추가함.
	public void addNewTank( TankInfo pTank ) {
		// Queues an AddTank request carrying the tank fields both as form fields and as a query
		// string. Breed time is sent as 0 for a new tank.
		string sURL									= "AddTank.aspx";
		WWWForm pForm								= new WWWForm();
		pForm.AddField( "j9key", 					PlayerManager.shared.sJ9Key_ );
		pForm.AddField( "id", 						pTank.sID_ );
		pForm.AddField( "name", 					pTank.sName_ );
		pForm.AddField( "level", 					pTank.iLevel_ );
		pForm.AddField( "bg", 						pTank.sBG_ );
		pForm.AddField( "sand", 					pTank.sSand_ );
		// bool.ToString yields True or False, so ToLower sends true or false.
		pForm.AddField( "breed", 					pTank.bBreeding_.ToString().ToLower() );
		pForm.AddField( "breedtime", 				"0" );
		
		string sQueue = "?j9key="   	+ PlayerManager.shared.sJ9Key_ +
										"&id=" 			+ pTank.sID_ +
										"&name=" 		+ pTank.sName_ +
										"&level=" 		+ pTank.iLevel_ +
										"&bg=" 			+ pTank.sBG_ +
										"&sand=" 		+ pTank.sSand_ +
										"&breed=" 		+ pTank.bBreeding_.ToString().ToLower() +
										"&breedtime="	+ "0";
		// The shared request sequence counter is advanced before each request is queued.
		LoginManager.iSequence_++;
		RequestManager.shared.addRequest( sURL, pForm, sQueue );
	}
	
	//수조 정보를 수정함.
	public void updateTank() {
		// Sends the player's own current tank, resolved through getMyCurrTankInfo, so it uses the
		// backup while visiting. A null result throws at the first field read.
		Debug.Log( "updateTank 1" );
		TankInfo pTI								= getMyCurrTankInfo();
		string sURL									= "UpdateTank.aspx";
		WWWForm pForm								= new WWWForm();
		pForm.AddField( "j9key", 					PlayerManager.shared.sJ9Key_ );
		pForm.AddField( "id", 						pTI.sID_ );
		pForm.AddField( "name", 					pTI.sName_ );
		pForm.AddField( "level", 					pTI.iLevel_ );
		pForm.AddField( "bg", 						pTI.sBG_ );
		pForm.AddField( "sand", 					pTI.sSand_ );
		pForm.AddField( "breed", 					pTI.bBreeding_.ToString().ToLower() );
		pForm.AddField( "breedtime", 				pTI.getBreedTimeStr() );
		
		string sQueue = "?j9key="   		+ PlayerManager.shared.sJ9Key_ +
										"&id=" 			+ pTI.sID_ +
										"&name=" 		+ pTI.sName_ +
										"&level=" 		+ pTI.iLevel_ +
										"&bg=" 			+ pTI.sBG_ +
										"&sand=" 		+ pTI.sSand_ +
										"&breed=" 		+ pTI.bBreeding_.ToString().ToLower() +
										"&breedtime="	+ pTI.getBreedTimeStr();
		LoginManager.iSequence_++;
		RequestManager.shared.addRequest( sURL, pForm, sQueue );
	}
	
	//수조 정보를 수정함.
	public void updateTank( TankInfo pTankInfo ) {
		// Same request as the parameterless overload, but for a given tank, including its current
		// breed time string.
		Debug.Log( "updateTank 2" );
		TankInfo pTI								= pTankInfo;
		string sURL									= "UpdateTank.aspx";
		WWWForm pForm								= new WWWForm();
		pForm.AddField( "j9key", 					PlayerManager.shared.sJ9Key_ );
		pForm.AddField( "id", 						pTI.sID_ );
		pForm.AddField( "name", 					pTI.sName_ );
		pForm.AddField( "level", 					pTI.iLevel_ );
		pForm.AddField( "bg", 						pTI.sBG_ );
		pForm.AddField( "sand", 					pTI.sSand_ );
		pForm.AddField( "breed", 					pTI.bBreeding_.ToString().ToLower() );
		pForm.AddField( "breedtime", 				pTI.getBreedTimeStr() );

		string sQueue = "?j9key="   		+ PlayerManager.shared.sJ9Key_ +
										"&id=" 			+ pTI.sID_ +
										"&name=" 		+ pTI.sName_ +
										"&level=" 		+ pTI.iLevel_ +
										"&bg=" 			+ pTI.sBG_ +
										"&sand=" 		+ pTI.sSand_ +
										"&breed=" 		+ pTI.bBreeding_.ToString().ToLower() +
										"&breedtime="	+ pTI.getBreedTimeStr();
		LoginManager.iSequence_++;
		RequestManager.shared.addRequest( sURL, pForm, sQueue );
	}
	
	/////////////////교배..단계 계산 관련
	//교배수조상태.
	public BreedingTankPhase getBreedTankPhase( string sID ) {
		//대상 물고기
		ArrayList arrFishInfos = FishManager.shared.getFishInfosInBreedTank( sID );
		
		// Phase depends only on the fish count: 0 is empty, exactly 2 is breeding, and any other
		// count (1, 3 or more) is treated as the child phase.
		if( arrFishInfos.Count == 0 ) {
			return BreedingTankPhase.eEmpty;	
		} else if( arrFishInfos.Count == 2 ) {
			return BreedingTankPhase.eBreed;	
		} else{
			//count == 1 or count == 3
			return BreedingTankPhase.eChild;	
		}
	}
	
	/// <summary>
	/// Normalises a breeding tank's fish list in place and returns the same list. Fish aged 1 or
	/// less count as babies. Adults that must go are deleted when their ID contains friend_
	/// (borrowed fish), otherwise sent back by clearing their breed tank.
	/// </summary>
	public ArrayList checkBreedingTank( ArrayList arrFishInfos ) {
		// A single baby stays; a single adult is released, leaving an empty list.
		if( arrFishInfos.Count == 1 ) {
			FishInfo pFI = ( FishInfo )arrFishInfos[ 0 ];
			if( pFI.iCurrAge_ <= 1 ) {
				return arrFishInfos;	
			} else {
				resetBreedtank( pFI );
				arrFishInfos.Remove( pFI );
				return arrFishInfos;
			}
		} else if( arrFishInfos.Count == 2 ) {
			int iBabyCount = 0;
			foreach( FishInfo pFI in arrFishInfos ) {
				if( pFI.iCurrAge_ <= 1 ) {
					iBabyCount++;	
				}
			}
			// Two fish: two adults stay as a breeding pair; one baby and one adult keep the baby;
			// two babies keep only the first.
			if( iBabyCount == 0 ) {
				return arrFishInfos;	
			} else if( iBabyCount == 1 ) {
				// Removal iterates a copy, because changing an ArrayList while enumerating it
				// makes the enumerator throw InvalidOperationException.
				ArrayList arrTemp = new ArrayList( arrFishInfos );
				foreach( FishInfo pFI in arrTemp ) {
					if( pFI.iCurrAge_ > 1 ) {
						if( pFI.sID_.Contains( "friend_" ) ) {
							removeFishInfo( pFI );
							arrFishInfos.Remove( pFI );
						} else {
							resetBreedtank( pFI );
							arrFishInfos.Remove( pFI );
						}
					}
				}
				return arrFishInfos;
			} else if( iBabyCount >= 2 ) {
				FishInfo pFI = ( FishInfo )arrFishInfos[ 1 ];
				removeFishInfo( pFI );
				arrFishInfos.RemoveAt( 1 );
				return arrFishInfos;
			}
		} else if( arrFishInfos.Count >= 3 ) {
			
			// Three or more fish: babies and the player's own fish (IDs without friend_) are
			// counted first to pick a rule.
			int iBabyCount = 0;
			int	iUserBreedFishRemainCount = 0;
			foreach( FishInfo pFI in arrFishInfos ) {
				if( pFI.iCurrAge_ <= 1 ) {
					iBabyCount++;	
				}
				if( !pFI.sID_.Contains( "friend_" ) ) {
					iUserBreedFishRemainCount++;
				}
			}
			
			if( iBabyCount == 0 ) { // 새끼 없음: 어른 세마리
				ArrayList arrTemp = new ArrayList( arrFishInfos );
				// Only borrowed fish and no babies: every fish is deleted and the list ends empty.
				if( iUserBreedFishRemainCount == 0 ) { // 친구것으로 강제교배인 상태
					foreach( FishInfo pFI in arrTemp ) {
						removeFishInfo( pFI );
						arrFishInfos.Remove( pFI );
					}
					return arrFishInfos;
				} else if( iUserBreedFishRemainCount == 1 ) {
					int iCount = 0;
					foreach( FishInfo pFI in arrTemp ) {
						if( pFI.sID_.Contains( "friend_" ) ) {
							iCount++;
							if( iCount > 1 ) {
								removeFishInfo( pFI );
		            			arrFishInfos.Remove( pFI );		
							}
						}
					}
					return arrFishInfos;
				} else {
					int iCount = 0;
					foreach( FishInfo pFI in arrTemp ) {
						if( pFI.sID_.Contains( "friend_" ) ) {
							removeFishInfo( pFI );
	            			arrFishInfos.Remove( pFI );					
						} else {
							iCount++;	
							if( iCount > 2 ) {
								resetBreedtank( pFI );
								arrFishInfos.Remove( pFI );
							}
						}
					}
					return arrFishInfos;
				}
			} else if( iBabyCount == 1 ) { // 새끼 하나.
				ArrayList arrTemp = new ArrayList( arrFishInfos );
				foreach( FishInfo pFI in arrTemp ) {
					if( pFI.iCurrAge_ > 1 ) {
						if( pFI.sID_.Contains( "friend_" ) ) {
							removeFishInfo( pFI );
							arrFishInfos.Remove( pFI );
						} else{
							resetBreedtank( pFI );
							arrFishInfos.Remove( pFI );
						}
					}
				}
				return arrFishInfos;
			} else if( iBabyCount >= 2 ) { // 새끼 둘 이상~
				ArrayList arrTemp = new ArrayList( arrFishInfos );
				int iCount = 0;
				foreach( FishInfo pFI in arrTemp ) {
					if( pFI.iCurrAge_ > 1 ) {
						if( pFI.sID_.Contains( "friend_" ) ) {
							removeFishInfo( pFI );
							arrFishInfos.Remove( pFI );
						} else{
							resetBreedtank( pFI );
							arrFishInfos.Remove( pFI );
						}
					} else {
						iCount++;	
						if( iCount > 1 ) {
							removeFishInfo( pFI );
							arrFishInfos.Remove( pFI );
						}
					}
				}
				return arrFishInfos;
			}
		}
		
		return arrFishInfos;
	}
	
	
	/// <summary>
	/// Removes the fish from both the scene and the fish data held by FishManager.
	/// </summary>
	private void removeFishInfo( FishInfo pFI ) {
		FishManager.shared.removeFish( pFI );
		FishManager.shared.removeFishInfo( pFI );	
	}
	
	/// <summary>
	/// Clears the fish's breeding assignment and sends the updated fish.
	/// </summary>
	private void resetBreedtank( FishInfo pFI ) {
		pFI.sBreedTank_ = "none";
		FishManager.shared.updateFish( pFI );
	}
	
	//교배수조.들...
	public ArrayList getBreedTanks() {
		// Returns breeding tanks from the player's own tanks while visiting, sorted with
		// TankInfoSort.
		Dictionary< string, TankInfo > pTL 	= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL = pMyTanks_;
		else
			pTL = pTanks_;
		
		ArrayList pBTanks					= new ArrayList();
		
		foreach( TankInfo pTank in pTL.Values ) {
			if( pTank.bBreeding_ ) {
				pBTanks.Add( pTank );	
			}	
		}
		pBTanks.Sort( new TankInfoSort() );
		return pBTanks;
	}
	
	//메인수조들..
	public ArrayList getMainTanks() {
		// Normal tanks from the player's own tanks while visiting, otherwise from the displayed
		// set, sorted with TankInfoSort.
		Dictionary< string, TankInfo > pTL 	= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL = pMyTanks_;
		else
			pTL = pTanks_;
		
		ArrayList pMTanks					= new ArrayList();
		
		foreach( TankInfo pTank in pTL.Values ) {
			if( !pTank.bBreeding_ ) {
				pMTanks.Add( pTank );	
			}	
		}
		pMTanks.Sort( new TankInfoSort() );
		return pMTanks;
	}
	
	//메인수조들.. (^)
	public ArrayList getMainTanks( bool bFriend ) {
		// true always reads the displayed set, which holds the friend's tanks during a visit;
		// false defers to the visit-aware overload.
		if( bFriend ) {
			ArrayList pMTanks					= new ArrayList();
			foreach( TankInfo pTank in pTanks_.Values ) {
				if( !pTank.bBreeding_ ) {
					pMTanks.Add( pTank );	
				}	
			}
			pMTanks.Sort( new TankInfoSort() );
			return pMTanks;
		} else {
			return getMainTanks();
		}
	}
	
	//메인 수조들... 교배가능한 물고기 있는 지
	public ArrayList getMainTanksHaveBreedableFishes() {
		// Keeps only normal tanks that still hold at least one breedable fish not already
		// selected.
		Dictionary< string, TankInfo > pTL 	= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL = pMyTanks_;
		else
			pTL = pTanks_;
		
		ArrayList pMTanks					= new ArrayList();
		
		foreach( TankInfo pTank in pTL.Values ) {
			if( !pTank.bBreeding_ && FishManager.shared.getBreedableFishExceptSelectedCountOf( pTank.sID_ ) > 0 ) {
				pMTanks.Add( pTank );	
			}	
		}
		pMTanks.Sort( new TankInfoSort() );
		return pMTanks;
	}
	
	//메인수조들.. 물고기추가가 가능한 수조.
	public ArrayList getCanAddFishTanks() {
		// Keeps normal tanks that are below their fish limit, judged by canAddFish.
		Dictionary< string, TankInfo > pTL 	= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL = pMyTanks_;
		else
			pTL = pTanks_;
		
		ArrayList pMTanks					= new ArrayList();
		
		foreach( TankInfo pTank in pTL.Values ) {
			if( !pTank.bBreeding_ && canAddFish( pTank.sID_ ) ) {
				pMTanks.Add( pTank );	
			}	
		}
		
		pMTanks.Sort( new TankInfoSort() );
		return pMTanks;
	}
	
	//가구추가가 가능한 수조.
	public ArrayList getCanAddDecoTanks() {
		// Keeps normal tanks that are below the decoration limit of 10.
		Dictionary< string, TankInfo > pTL 	= null;
		if( PlayerManager.shared.bVisitFriend_ ) 
			pTL = pMyTanks_;
		else
			pTL = pTanks_;
		
		ArrayList pMTanks					= new ArrayList();
		
		foreach( TankInfo pTank in pTL.Values ) {
			if( !pTank.bBreeding_ && canAddDeco( pTank.sID_ ) ) {
				pMTanks.Add( pTank );	
			}	
		}
		
		pMTanks.Sort( new TankInfoSort() );
		return pMTanks;
	}
	
	//통계 최대 수조 갯수
	public void updateStatMaxFullValue() {
		// Each of the three stats is set at most once per call, from the first tank that meets its
		// condition; the loop stops early once all three are set.
		bool bUpdateM 			= false;
		bool bUpdateL 			= false;
		bool bUpdateNew 		= false;
		
		foreach( TankInfo pTI in pTanks_.Values ) {
			int iFishCount 								= FishManager.shared.getFishCountOf( pTI.sID_ );
			int iDecoCount 								= DecoManager.shared.getDecoCountOf( pTI.sID_ );
			// The larger of fish and decoration counts is used. For example 8 fish and 3
			// decorations in a level 1 tank give 8, which sets fish_m and records 8 on the tank.
			int iMaxCount 								= ( iFishCount > iDecoCount ) ? iFishCount : iDecoCount;

			if( !bUpdateM && iMaxCount == 8 && pTI.iBefObjectCount_ != 10 && pTI.iLevel_ == 1) {
				bUpdateM	= true;
				pTI.iBefObjectCount_ 					= iMaxCount;
				StatManager.shared.setStatValue( "fish_m", iMaxCount );
			}
			
			if( !bUpdateL && iMaxCount == 12 && pTI.iBefObjectCount_ != 10 && pTI.iLevel_ == 2) {
				bUpdateL	= true;
				pTI.iBefObjectCount_ 					= iMaxCount;
				StatManager.shared.setStatValue( "fish_l", iMaxCount );
			}
			
			//Fish_max 갯수 추가 15인 경우 : 수조 맥스인 경우에만.
			//현재 수조 갯수보다 적은 경우에도 통과하지 못함.
			if( !bUpdateNew && iMaxCount == 15 && pTI.iBefObjectCount_ != 10 && 
				( pTI.iLevel_ == 3 ) && pTanks_.Count < iMaxTankCount_ ) { //수조 레벨3이나 수조 갯수 X
				
				bUpdateNew 								= true;
				pTI.iBefObjectCount_ 					= iMaxCount;
				StatManager.shared.setStatValue( "fish_new", iMaxCount );
			}
			
			if( bUpdateM && bUpdateL && bUpdateNew) 
				break; //다음것의 갯수를 더 비교하지 않음.
		}
	}
	
	
	///교배관련. 시작.
	public void startBreed( TankInfo pT ) {
		// Elapsed time is reset before the duration is computed, then the tank is sent so the
		// server gets the new breed time.
		pT.fElapsedBreedingTime_			= 0.0f;
		getBreedingTime( pT );
		updateTank( pT );
	}
	
	/// <summary>
	/// Needs at least two fish in the breeding tank; with fewer, the ArrayList index throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public void getBreedingTime( TankInfo pT ) {
		ArrayList arrFishInfos				= FishManager.shared.getFishInfosInBreedTank( pT.sID_ );
		FishInfo pFI1						= ( FishInfo )arrFishInfos[ 0 ];
		FishInfo pFI2						= ( FishInfo )arrFishInfos[ 1 ];
		
		float fPrice1						= pFI1.pData_.iStorePrice_;
		float fPrice2						= pFI2.pData_.iStorePrice_;
		
		float fTime1 						= 0f;
		float fTime2 						= 0f;
		
		// The fish with the higher store price gets two-thirds weight and the other one-third; on
		// equal prices the second fish gets the larger weight.
		if( fPrice1 > fPrice2 ) {
			fTime1							= pFI1.pData_.fBreedTime_;
			fTime2							= pFI2.pData_.fBreedTime_;
		} else {
			fTime2							= pFI1.pData_.fBreedTime_;
			fTime1							= pFI2.pData_.fBreedTime_;
		}
		
		float fWeight1 						= 0.6666667f;
		float fWeight2 						= 0.33333334f;
		// For example a pricier fish with time 30 and a cheaper one with 60 give 30 × 2/3 + 60 ×
		// 1/3 = 40, rounded to a whole number.
		pT.fBreedingTime_ 					= ( int )Mathf.Round(fTime1 * fWeight1 + fTime2 * fWeight2);
	}
}
