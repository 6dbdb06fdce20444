/*
 * Builds and runs a social history window: it reads visitor entries from the shared XML document
 * under J9Aqua/visitors, sorts them into friend activities and breeding or fish-present requests,
 * and draws them as tabs with Unity's immediate-mode GUI, next to friend requests parsed from a
 * server reply, gifts from the static pGiftRequest_ list and a notice texture. Update does the
 * per-frame work: it ticks the visible list, applies scroll inertia, raises news flags once
 * loading completes, and opens the gift window when other popups are closed. Dismissed activity
 * entries are batched into one JSON request that is sent three seconds after the last dismissal.
 * Start must run before Update or Draw, because it allocates bGotNews_ and looks up every style;
 * loadGUIs on showHistory and releaseGUIs on hideHistroy pair the texture loads.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections;

using Procurios.Public;


[Serializable]
public partial class HistoryManager {
	/// <summary>
	/// Set in Awake to the instance that is awakening; other managers reach the history window
	/// through this static field, so it must be assigned before any of them call in.
	/// </summary>
	public static HistoryManager shared;
	/// <summary>
	/// Selects which tab showHistoryWindow draws and which list Update ticks; the show* tab methods
	/// are what change it in this code.
	/// </summary>
	public HistoryState iState_;
	/// <summary>
	/// True between showHistory and hideHistroy; it gates both the window drawing in Draw and the
	/// per-entry update calls in Update.
	/// </summary>
	public bool bShowHistory_;
	public UIStyle pWindowStyle_;
	public UIStyle pHistoryTitleTex_;
    public UIStyle pBtnClose_;
    public UIStyle pNameStyle_;
    public UIStyle pDescStyle_;
    public UIStyle pActionBGStyle_;
    public UIStyle pRequestBGStyle_;
    public UIStyle pBreedBGStyle_;
    public UIStyle pRequestGiftBGStyle_;
    public UIStyle pBtnOK_;
    public UIStyle pBtnCancel_;
    public UIStyle pBtnVisit_;
    public UIStyle pBtnInventory_;
    public UIStyle pNoHistoryTex_;
    public UIStyle pNoBreedingRequestTex_;
    public UIStyle pNoFriendRequestTex_;

    public UIStyle pSubWindowStyle_;
    public UIStyle pNanum20WhiteML_;
    public UIStyle pOKButtonStyle_;
    public UIStyle pCloseButtonStyle_;

    /// <summary>
    /// Tab button styles in on/off pairs; the "On" style's rect positions the button in both
    /// states, and the "Off" style only changes its look when that tab is not selected.
    /// </summary>
    private UIStyle pNoticeOn_;
    private UIStyle pNoticeOff_;
    private UIStyle pFriendActivityOn_;
    private UIStyle pFriendActivityOff_;
    private UIStyle pFriendRequestOn_; 
    private UIStyle pFriendRequestOff_;
    private UIStyle pBreedRequestOn_;
    private UIStyle pBreedRequestOff_;

    /// <summary>
    /// Collects entries tapped during one GUI pass so they are removed after the foreach ends,
    /// because removing from an ArrayList while enumerating it throws InvalidOperationException;
    /// the gift tab reuses it for GiftItemList objects, which is why it is untyped.
    /// </summary>
    private ArrayList pRemovedList_ = new ArrayList();
    /// <summary>
    /// Rebuilt from the visitors XML by showHistory and holds at most one entry per visitor id,
    /// because AddFriendActivity skips repeats.
    /// </summary>
    public ArrayList pFriendActivities_ = new ArrayList();
    /// <summary>
    /// Filled only by parseFriends and not cleared by showHistory, so entries stay until accepted
    /// or denied in the friend request tab.
    /// </summary>
    public ArrayList pFriendRequests_ = new ArrayList();
    /// <summary>
    /// Holds breeding requests and fish presents together, one entry per pair of visitor id and
    /// type.
    /// </summary>
    public ArrayList pBreedRequests_ = new ArrayList();

    /// <summary>
    /// Content size of the notice scroll view; gotTexture replaces it with the texture's pixel
    /// size, so the initial 1024x768 only applies before a texture arrives.
    /// </summary>
    private Rect rNotice_ = new Rect( 0, 0, 1024, 768 );
    private Rect rScrollView_ = GUIManager.GetRectAResize( -432, -194, 874, 394, Anchor.eMC );

	/// <summary>
	/// Countdown for checkNews, so the menu news notice is re-evaluated once per second rather than
	/// every frame.
	/// </summary>
	public float fTimer_;
	public Texture texNotice_;

    private bool bFriendRequestNotiPopup_ = false;
    private bool bBreedingRequestNotiPopup_ = false;

    private bool bGotFishPresentNotiPopup_ = false;
    /// <summary>
    /// Set by checkFishPresentNoti when any visitor entry has type code 4; Update consumes it once
    /// player loading completes to decide whether the gift window should be queued.
    /// </summary>
    private bool bFishPresentNoti_ = false;

    /// <summary>
    /// Five per-tab news flags, allocated in Start; checkNews and Draw index them directly, so
    /// neither may run before Start.
    /// </summary>
    private bool[] bGotNews_;
    /// <summary>
    /// Makes checkHistory a one-shot that runs on the first Update after player loading completes.
    /// </summary>
    public bool bCheckHistory_ = false;

    /// <summary>
    /// Pending visitor-removal batch, or null when nothing is queued; its single key
    /// "UpdateVisitorInfo" refers to pSubJsonArr_, so adding to that list grows the batch without
    /// touching this table.
    /// </summary>
    public Hashtable pJson_;
    /// <summary>
    /// Shared list of {visitorid, objid} tables making up the batch; sendremoveHistory empties it
    /// after sending.
    /// </summary>
    public ArrayList pSubJsonArr_;
    /// <summary>
    /// Re-encoded from the whole batch on every removal, so when the timer fires it holds every
    /// entry queued so far.
    /// </summary>
    public string sJsonUpdateVisitorInfoData_ = string.Empty;
    public string sJsonCheckGiftData_ = string.Empty; 
    /// <summary>
    /// Debounce flag: each removal restarts fUpdateTimer_ at three seconds, so several quick
    /// dismissals go out as one request.
    /// </summary>
    public bool bNeedToUpdate_ = false;
    public float fUpdateTimer_ = 0;


    // for Gift
    public static ArrayList pGiftRequest_;
    public static ArrayList pSendGiftRequest_;
    public bool bShowGiftItemDetail_;

    private UIStyle pGiftRequestOn_;
    private UIStyle pGiftRequestOff_;
    public UIStyle pGetGiftItem_;
    public UIStyle pGiftFontStyle_;
    public UIStyle pGiftBGStyle_;
    public UIStyle pGiftPost_;
    public UIStyle pGiftDelete_;
    public UIStyle pGiftIcon_;
    public UIStyle pGiftNewIcon_;

    public UIStyle texWindowSubURect_;
    public UIStyle texWindowSubMRect_;
    public UIStyle texWindowSubLRect_;

    public UIStyle pNoGiftRequestTex_;
    public bool bNoGiftRequest_;

    /// <summary>
    /// Content rect of the gift scroll view; its height is rewritten at the end of every gift-tab
    /// draw, so each frame scrolls over the height measured in the previous frame.
    /// </summary>
    private Rect rGiftScrollView_;

    /// <summary>
    /// 1-based position among visible gifts of the row whose detail is open; iDetailTemp_ keeps the
    /// last tapped row so a second tap on the same row closes it.
    /// </summary>
    public int iDetail_;
    public int iDetailTemp_;
    public bool bGetGiftComplete_ = false;

    public bool bGiftIndicatorDialog_ = false;
    /// <summary>
    /// Copied from the gift whose post button was pressed.
    /// </summary>
    public int iSender_;
    /// <summary>
    /// Gift kept by tempDeletePostList so that DeletePostList can later take it out of
    /// pGiftRequest_ after the window has closed.
    /// </summary>
    public GiftItemList pDeletePost_;

    public float fTempPos_;
    public bool bIsAccelOn_ = false;
    /// <summary>
    /// Scroll velocity handed by reference to UIView.UpdateScroll every frame, together with
    /// vScrollPos_.
    /// </summary>
    private Vector2 vHistoryScrollAccel_ = Vector2.zero;
    /// <summary>
    /// Row count times 123 units, a 113-unit row plus a 10-unit gap; three entries give 369.
    /// </summary>
    private float fScrollViewHeight_;

    /// <summary>
    /// Written by getGiftItem: true for a decoration, false for food, a set, cash or hearts; when
    /// several tables match, the last matching branch decides.
    /// </summary>
    public bool bShowInventoryBtn_ = true;
    /// <summary>
    /// Shared by every tab; each show* tab method resets it so a newly selected tab starts at the
    /// top.
    /// </summary>
    public Vector2 vScrollPos_ = new Vector2( 0, 0 );

	/// <summary>
	/// Publishes this instance through the static shared field.
	/// </summary>
	public void Awake() {
		shared = this;
	}

	/// <summary>
	/// Allocates what the per-frame methods read, looks up all styles and checks for pending fish
	/// presents; an existing pGiftRequest_ is kept because the list is static.
	/// </summary>
	public void Start() {
		if (pGiftRequest_ == null) {
			pGiftRequest_ = new ArrayList ();
		}

		// One flag per tab; Draw and the show* methods use the fixed indexes 0 to 4.
		bGotNews_ = new bool [ 5 ];
		for ( int i = 0; i < 5; i++ ) {
			bGotNews_[ i ] = false;
		}

		rScrollView_ = GUIManager.GetRectAResize( -432, -194, 874, 394, Anchor.eMC );

		initGUIs();
		initGiftWindowGUI();
		// Reads DataManager.pDoc_, so the visitors XML must already be loaded here; it only sets a
		// flag that Update acts on later.
		checkFishPresentNoti();

		if (pSubJsonArr_ == null) {
			pSubJsonArr_ = new ArrayList ();
		}

		// Starting gift content rect; only its height changes afterwards.
		rGiftScrollView_ = GUIManager.GetRectAResize (0, 0, 864, 394, Anchor.eUL);
	}

    /// <summary>
    /// Looks up style objects by key from GUIManager.shared without loading textures, which
    /// loadGUIs does when the window opens; pBtnOK_ and pOKButtonStyle_ are fetched with the same
    /// key.
    /// </summary>
    public void initGUIs()
    {
        pWindowStyle_ = GUIManager.shared.getUIStyle("s_pop_bg");
		pHistoryTitleTex_ = GUIManager.shared.getUIStyle( "s_social_tit" );
        pBtnClose_ = GUIManager.shared.getUIStyle("s_btn_pop_close");
        pNameStyle_ = GUIManager.shared.getUIStyle("s_nanum20DGrayML");
        pDescStyle_ = GUIManager.shared.getUIStyle("s_nanum20DGrayML");
        pBtnOK_ = GUIManager.shared.getUIStyle("s_btn_ok");
        pBtnCancel_ = GUIManager.shared.getUIStyle("s_btn_cancel");
        pBtnVisit_ = GUIManager.shared.getUIStyle("s_btn_visit");
        pBtnInventory_ = GUIManager.shared.getUIStyle("s_btn_inventory");
        pNoHistoryTex_ = GUIManager.shared.getUIStyle("s_social_non_act");
        pNoBreedingRequestTex_ = GUIManager.shared.getUIStyle("s_social_non_breed");
        pNoFriendRequestTex_ = GUIManager.shared.getUIStyle("s_social_non_friend");

        pNoticeOn_ = GUIManager.shared.getUIStyle("s_notice_on");
        pNoticeOff_ = GUIManager.shared.getUIStyle("s_notice_off");
        pFriendActivityOn_ = GUIManager.shared.getUIStyle("s_friendactivity_on");
        pFriendActivityOff_ = GUIManager.shared.getUIStyle("s_friendactivity_off");
        pFriendRequestOn_ = GUIManager.shared.getUIStyle("s_friendrequest_on");
        pFriendRequestOff_ = GUIManager.shared.getUIStyle("s_friendrequest_off");
        pBreedRequestOn_ = GUIManager.shared.getUIStyle("s_breedrequest_on");
        pBreedRequestOff_ = GUIManager.shared.getUIStyle("s_breedrequest_off");

        pActionBGStyle_ = GUIManager.shared.getUIStyle("s_social_action_bg");
        pRequestBGStyle_ = GUIManager.shared.getUIStyle("s_social_request_bg");
		pRequestGiftBGStyle_ = GUIManager.shared.getUIStyle("s_gift_request_bg");
		pBreedBGStyle_ = GUIManager.shared.getUIStyle( "s_social_breed_bg" );

		pSubWindowStyle_ = GUIManager.shared.getUIStyle("s_pop_bg_sc2");
		pNanum20WhiteML_ = GUIManager.shared.getUIStyle("s_nanum20WhiteML");
		pOKButtonStyle_ = GUIManager.shared.getUIStyle("s_btn_ok");
		pCloseButtonStyle_ = GUIManager.shared.getUIStyle("s_btn_close");

        // for gift
		pNoGiftRequestTex_ = GUIManager.shared.getUIStyle("s_social_non_gift");

		pGiftRequestOn_ = GUIManager.shared.getUIStyle("s_gift_request_on");
		pGiftRequestOff_ = GUIManager.shared.getUIStyle("s_gift_request_off");

        pGiftPost_ = GUIManager.shared.getUIStyle("s_btn_gift_post");
        pGiftDelete_ = GUIManager.shared.getUIStyle("s_btn_gift_delete");
        pGetGiftItem_ = GUIManager.shared.getUIStyle("s_btn_gift_get");

        pGiftFontStyle_ = GUIManager.shared.getUIStyle("s_gift_nanum20DGrayML");
        pGiftBGStyle_ = GUIManager.shared.getUIStyle("s_social_gift_bg");
		pGiftIcon_ = GUIManager.shared.getUIStyle ("s_gift_icon");
		pGiftNewIcon_ = GUIManager.shared.getUIStyle ("s_gift_new_icon");

		texWindowSubURect_ = GUIManager.shared.getUIStyle ("quest_texWindowSubURect_");
		texWindowSubMRect_ = GUIManager.shared.getUIStyle ("quest_texWindowSubMRect_");
		texWindowSubLRect_ = GUIManager.shared.getUIStyle ("quest_texWindowSubLRect_");

        // Gift messages are drawn in a 500-unit-wide label, so wrapping lets long messages break
        // onto more lines instead of running past the box.
        pGiftFontStyle_.guiStyle.wordWrap = true;
    }

    /// <summary>
    /// Loads every style fetched in initGUIs except the four popup styles, which the popup show and
    /// hide methods load and release themselves; showHistory calls it, and releaseGUIs in
    /// hideHistroy undoes it.
    /// </summary>
    public void loadGUIs()
    {
        pWindowStyle_.load();
		pHistoryTitleTex_.load();
        pBtnClose_.load();
        pNameStyle_.load();
        pDescStyle_.load();
        pBtnOK_.load();
        pBtnCancel_.load();
        pBtnVisit_.load();
        pBtnInventory_.load();
        pNoHistoryTex_.load();
        pNoBreedingRequestTex_.load();
        pNoFriendRequestTex_.load();
        pNoticeOn_.load();
        pNoticeOff_.load();
        pFriendActivityOn_.load();
        pFriendActivityOff_.load();
        pFriendRequestOn_.load();
        pFriendRequestOff_.load();
        pBreedRequestOn_.load();
        pBreedRequestOff_.load();

        pActionBGStyle_.load();
        pRequestBGStyle_.load();
		pBreedBGStyle_.load();
        pRequestGiftBGStyle_.load();

        pGiftRequestOn_.load();
        pGiftRequestOff_.load();
        pNoGiftRequestTex_.load();
        pGiftPost_.load();
        pGiftDelete_.load();

        pGetGiftItem_.load();
        pGiftFontStyle_.load();
        pGiftBGStyle_.load();
       
        pGiftIcon_.load();
        pGiftNewIcon_.load();

		texWindowSubURect_.load ();
		texWindowSubMRect_.load ();
		texWindowSubLRect_.load ();
    }

    /// <summary>
    /// Releases the same set loadGUIs loads, so the two lists must be kept in step when a style is
    /// added.
    /// </summary>
    public void releaseGUIs()
    {
        pWindowStyle_.release();
		pHistoryTitleTex_.release();
        pBtnClose_.release();
        pNameStyle_.release();
        pDescStyle_.release();
        pBtnOK_.release();
        pBtnCancel_.release();
        pBtnVisit_.release();
        pBtnInventory_.release();
        pNoHistoryTex_.release();
        pNoBreedingRequestTex_.release();
        pNoFriendRequestTex_.release();
        pNoticeOn_.release();
        pNoticeOff_.release();
        pFriendActivityOn_.release();
        pFriendActivityOff_.release();
        pFriendRequestOn_.release();
        pFriendRequestOff_.release();
        pBreedRequestOn_.release();
        pBreedRequestOff_.release();
        pActionBGStyle_.release();
        pRequestBGStyle_.release();
		pBreedBGStyle_.release();
        pRequestGiftBGStyle_.release();

        pGiftRequestOn_.release();
        pGiftRequestOff_.release();
        pNoGiftRequestTex_.release();
        pGiftPost_.release();
        pGiftDelete_.release();

        pGetGiftItem_.release();
        pGiftFontStyle_.release();
        pGiftBGStyle_.release();
       
        pGiftIcon_.release();
        pGiftNewIcon_.release();


		texWindowSubURect_.release ();
		texWindowSubMRect_.release ();
		texWindowSubLRect_.release ();
    }

    /// <summary>
    /// Maps the numeric "amount" code to a HistoryType: 0 to 5 each have a member, any other number
    /// falls back to eCheckSatiety, and a non-numeric string makes int.Parse throw FormatException.
    /// "4", for example, gives eFishPresent.
    /// </summary>
    public static HistoryType ParseHistoryType( string sType )
    {
        int iType = int.Parse( sType );
        if ( iType == 0 )
        {
            return HistoryType.eCheckSatiety;
        }
        else if ( iType == 1 )
        {
            return HistoryType.eCheckHappiness;
        }
        else if ( iType == 2)
        {
            return HistoryType.eCheckDecoCleaning;
        }
        else if ( iType == 3)
        {
            return HistoryType.eBreedingRequest;
        }
		else if ( iType == 4)
		{
			return HistoryType.eFishPresent;
		}
		else if (iType == 5)
		{
			return HistoryType.eCheckAngry;
		}
        return HistoryType.eCheckSatiety;
    }

    /// <summary>
    /// Per-frame driver; also handles the one-shot history check, the deferred gift window, the
    /// news notice and the batched removal send.
    /// </summary>
    public void Update()
    {
        if ( bShowHistory_ )
        {
            // Only the visible tab's list is ticked; the final else covers eBreedRequest but also
            // the notice and gift tabs, which tick pBreedRequests_.
            if ( iState_ == HistoryState.eFriendActivity )
            {
                foreach ( FriendInfo pP in pFriendActivities_ )
                {
                    pP.update();
                }
            }
            else if ( iState_ == HistoryState.eFriendRequest )
            {
                foreach ( FriendInfo pP in pFriendRequests_ )
                {
                    pP.update();
                }
            }
            else 
            {
                foreach ( FriendInfo pP in pBreedRequests_ )
                {
                    pP.update();
                }
            }
        }

        // Runs even while the window is hidden, so scroll inertia keeps decaying in vScrollPos_
        // and vHistoryScrollAccel_.
        UIView.UpdateScroll( rScrollView_, ref vScrollPos_, ref vHistoryScrollAccel_, false );

        if ( !bCheckHistory_ && PlayerManager.shared.bIsLoadingCompleted_ == true )
        {
            bCheckHistory_ = true;
            checkHistory();
        }

        // doesExistPresentFish is true only when a type-4 entry's fish is in the inventory;
        // storing it in bGiftWindowWait_ defers the window rather than opening it now.
        if ( bFishPresentNoti_ && PlayerManager.shared.bIsLoadingCompleted_ == true )
        {
            bFishPresentNoti_ = false;
            bGiftWindowWait_ = doesExistPresentFish();
        }

        // The gift window waits until both the daily bonus window and the breeding notification
        // popup are closed.
        if (bGiftWindowWait_ && DailyBonusManager.shared != null)
        {
            if (!DailyBonusManager.shared.isOpened() && !BreedingManager.shared.getBeShowingNotificationPopup())
            {
                // Cleared before showGiftWindow, which returns at once while bGiftWindowWait_ is
                // still true.
                bGiftWindowWait_ = false;
                showGiftWindow();
            }
        }

        checkNews();

        // Debounced send: removals at t=0 and t=1 leave three seconds on the timer after the
        // second, so one request goes out near t=4.
        if ( bNeedToUpdate_ )
        {
            fUpdateTimer_ -= Time.deltaTime;
            if ( fUpdateTimer_ <= 0 )
            {
                sendremoveHistory();
                bNeedToUpdate_ = false;
                fUpdateTimer_ = 0;
            }
        }
    }

    /// <summary>
    /// Resets both scroll position and velocity, while the show* tab methods reset only the
    /// position.
    /// </summary>
    private void initScroll()
    {
        vScrollPos_ = Vector2.zero;
        vHistoryScrollAccel_ = Vector2.zero;
    }

    /// <summary>
    /// Once per second, sets the menu news notice. With any tab flag raised it is enabled if at
    /// least one gift is still listed and otherwise disabled unless the menu is blinking; with no
    /// flags raised it is disabled unless blinking.
    /// </summary>
    public void checkNews()
    {
        fTimer_ -= Time.deltaTime;
		if ( fTimer_ < 0 ) {
			fTimer_ = 1.0f;
			bool bGot = false;
			for ( int i = 0; i < 5; i++ ) {
				if ( bGotNews_[ i ] ) {
					bGot = true;
				}
			}
			if ( bGot ) {

                // bCheckNoGiftRequest returns true when gifts remain, so bNoGift is true in that
                // case.
                bool bNoGift = bCheckNoGiftRequest();
                if (bNoGift == false)
                {
                    if (MenuManager.shared.bIsBlink_ == false)
                    {
                        MenuManager.shared.disableNewsNotice();
                    }
                }
                else
                {
                    MenuManager.shared.enableNewsNotice();
                }
				
			}
			else {
				if ( MenuManager.shared.bIsBlink_ == false ) {
					MenuManager.shared.disableNewsNotice();
				}
			}
		}
    }

    /// <summary>
    /// Raises the flag at the integer value of iState; a value outside 0 to 4 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void gotNews( HistoryState iState )
    {
        bGotNews_[ (int)iState ] = true;
    }

    public void gotFriendRequest()
    {
    }

    public void gotBreedingRequest()
    {

    }

    public void gotFishPresent()
    {
        
    }

    /// <summary>
    /// Returns true at the first type-4 entry whose objid names a fish in the inventory, else
    /// false; it also clears bFishPresentNoti_ as a side effect.
    /// </summary>
    public bool doesExistPresentFish()
    {
        XmlNode pNode = DataManager.pDoc_[ "J9Aqua" ][ "visitors" ];
        bFishPresentNoti_ = false;
        foreach( XmlNode pN in pNode )
        {
            int iType = int.Parse( pN.Attributes[ "amount" ].Value );
            if ( iType == 4 )
            {
                if ( FishManager.shared.doesExistFishInInventory( pN.Attributes[ "objid" ].Value ) )
                {
                    return true;
                }
            }
        }
		return false;
    }

    /// <summary>
    /// Issues Unity GUI calls, so it belongs in the GUI pass. The history window and gift window
    /// can both draw, while the three notification popups are exclusive, with friend request first,
    /// then breeding, then fish present.
    /// </summary>
    public void Draw()
    {
        if ( bShowHistory_ )
        {
            showHistoryWindow();
        }

        if ( bShowGiftWindow_ )
        {
        	// pBackground_ comes from initGiftWindowGUI, which Start calls.
        	GUI.Window( WindowID.eGotGift, pBackground_.rect, windowGift, string.Empty, pBackground_.guiStyle );
        }

        if ( bFriendRequestNotiPopup_ )
        {
            GUI.Window( WindowID.eFriendRequest, pBackground_.rect, friendRequestPopup, string.Empty, pBackground_.guiStyle );
        }
        else if ( bBreedingRequestNotiPopup_ )
        {
            GUI.Window( WindowID.eBreedingRequest, pBackground_.rect, breedingRequestPopup, string.Empty, pBackground_.guiStyle );
        }
        else if ( bGotFishPresentNotiPopup_ )
        {
            GUI.Window( WindowID.eGotFishPresent, pBackground_.rect, gotFishPresentPopup, string.Empty, pBackground_.guiStyle );
        }
    }

    public void testGift( ArrayList arr )
    {
		Debug.Log ("Test Gift!!!!!!!!!!!!!!!!!!!!!!!!");
    }

    /// <summary>
    /// The key order within pJson_ is not guaranteed, because it is a Hashtable. The check is built
    /// in a fresh pJson_, and a pending visitor removal batch is put back once it is sent.
    /// </summary>
    public void checkGiftItemList()
    {
        // sendGiftItemList clears and nulls pJson_, so the pending removal batch is held aside
        // here and restored afterwards; the table cleared there is the temporary one built below.
        Hashtable pBatchJson = pJson_;
        pJson_ = new Hashtable();

        pJson_.Add( "iSubProtocol", 1 ); 
        pJson_.Add( "sJ9Key", PlayerManager.shared.sJ9Key_ );
        sJsonCheckGiftData_ = JSON.JsonEncode( pJson_ );
        
        sendGiftItemList();
        pJson_ = pBatchJson;
    }

    /// <summary>
    /// Queues GiftItem.aspx with the encoded token both as a form field and in the query string,
    /// after incrementing LoginManager.iSequence_. It then clears and nulls pJson_, so pJson_ must
    /// be non-null on entry or Clear throws NullReferenceException.
    /// </summary>
    public void sendGiftItemList()
    {
        string sUrl = "GiftItem.aspx";
        WWWForm pForm = new WWWForm();
        pForm.AddField( "sjsontoken", sJsonCheckGiftData_ );

        string sUrlParam = "?sjsontoken="+sJsonCheckGiftData_;
        LoginManager.iSequence_++;

        RequestManager.shared.addRequest( sUrl, pForm, sUrlParam, Cons.CHECK_GIFT_ITEM_LIST_RETURN_TYPE );
        pJson_.Clear();
        pJson_ = null;
    }

    /// <summary>
    /// Requests FriendInfo.aspx with the player's key; the reply is delivered to the method named
    /// "historyManagerParseFriends" on AquaringManager.shared's game object, and sData is not read.
    /// </summary>
    public void checkFollowerList( string sData )
    {
        Debug.Log("check follower list");
        string sUrl = "FriendInfo.aspx";

        WWWForm pForm = new WWWForm();
        pForm.AddField( "J9Key", PlayerManager.shared.sJ9Key_ );

        string sUrlParam = "?J9Key=" + PlayerManager.shared.sJ9Key_;
        RequestManager.shared.addRequest( sUrl, pForm, AquaringManager.shared.gameObject, "historyManagerParseFriends", sUrlParam );
    }
  
    /// <summary>
    /// Turns each child of J9Aqua/Friends into a FriendInfo and appends it to pFriendRequests_,
    /// skipping ids that are already friends, and raises the friend-request news flag if any were
    /// added. Malformed XML makes LoadXml throw XmlException.
    /// </summary>
    public void parseFriends( string sData )
    {
        XmlDocument pDoc = new XmlDocument();
        pDoc.LoadXml( sData );

        XmlNode pNode = pDoc[ "J9Aqua" ][ "Friends" ];

        bool bGot = false;
        foreach ( XmlNode pParameter in pNode )
        {
            FriendInfo pInfo = new FriendInfo();
            pInfo.sMemberNo_ = pParameter.Attributes[ "id" ].Value;
            if ( (pParameter.Attributes[ "iconimagehash" ]) != null )
			{
				pInfo.sImageHash_ = pParameter.Attributes[ "iconimagehash" ].Value;
			}

            // Existing friends are skipped after only id and image hash are read, so their
            // remaining attributes are never parsed.
            if ( FriendManager.shared.containsFriend( pInfo.sMemberNo_ ) )
            {
                continue;
            }

            pInfo.sNickname_ = pParameter.Attributes[ "usernick" ].Value;
            pInfo.iLevel_ = int.Parse( pParameter.Attributes[ "level" ].Value );
            if ( (pParameter.Attributes[ "poplevel" ]) != null )
			{
				pInfo.iPopLevel_ = int.Parse( pParameter.Attributes[ "poplevel" ].Value );
			}
            // No check against entries already in pFriendRequests_, so parsing the same reply
            // twice lists the same ids twice.
            pFriendRequests_.Add( pInfo );
            bGot = true;
        }

        if ( bGot )
        {
            gotNews( HistoryState.eFriendRequest );
        }
    }

    /// <summary>
    /// Opens the window: hides player info, disables the menu and fish mini info, rebuilds the
    /// activity and request lists from the visitors XML, loads styles, refreshes bNoGiftRequest_,
    /// then reselects the current tab.
    /// </summary>
    public void showHistory()
    {
        bShowHistory_ = true;
        PlayerManager.shared.showPlayerInfo( false );

        MenuManager.shared.setState(MenuState.eDisabled);

        FishManager.shared.hideMiniInfo(); 
        XmlNode pNode = DataManager.pDoc_[ "J9Aqua" ][ "visitors" ];
        pFriendActivities_.Clear();
        pBreedRequests_.Clear();
        foreach( XmlNode pN in pNode )
        {
            FriendInfo pInfo = new FriendInfo();
            pInfo.sMemberNo_ = pN.Attributes[ "visitorid" ].Value;
            pInfo.sNickname_ = pN.Attributes[ "visitornick" ].Value;
            pInfo.sVisitTime_ = pN.Attributes[ "visittime" ].Value;
            pInfo.sObjType_ = pN.Attributes[ "objtype" ].Value;
            pInfo.sObjID_ = pN.Attributes[ "objid" ].Value;
            pInfo.iType_ = ParseHistoryType( pN.Attributes[ "amount" ].Value );
            if ( (pN.Attributes[ "iconimagehash" ]) != null )
			{
				pInfo.sImageHash_ = pN.Attributes[ "iconimagehash" ].Value;
			}

            // Breeding requests and fish presents go to the request tab; the other four types
            // become activities, one per visitor.
            if ( pInfo.iType_ == HistoryType.eBreedingRequest || pInfo.iType_ == HistoryType.eFishPresent)
            {
                AddBreedingRequest( pInfo );
            }
            else
            {
                AddFriendActivity( pInfo );
            }
        }
        loadGUIs();
        checkNoGiftRequest();
        // Re-entering the tab through its show method clears its news flag and scroll; an iState_
        // matching none of these leaves both as they were.
        if ( iState_ == HistoryState.eFriendActivity )
        {
            showFriendActivity();
        }
        else if ( iState_ == HistoryState.eFriendRequest )
        {
            showFriendRequest();
        }
        else if ( iState_ == HistoryState.eBreedRequest )
        {
            showBreedRequest();
        }
        else if ( iState_ == HistoryState.eNotice )
        {
            showNotice();
        }
        else if ( iState_ == HistoryState.eGiftGetItem )
        {
            showGiftRequest();
        }
    }

    /// <summary>
    /// True when at least one gift is not flagged removed, the opposite of what checkNoGiftRequest
    /// stores; two gifts with one removed count 1 and give true.
    /// </summary>
    public bool bCheckNoGiftRequest()
    {
        int iNum = 0;
        foreach( GiftItemList pG in HistoryManager.pGiftRequest_ )
        {
            if( pG.bRemoveGiftList_ == false )
            {
                iNum++;
            }
        }

        if( iNum > 0 )
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Sets bNoGiftRequest_ true when the list is empty or every gift is flagged removed;
    /// showHistory calls it, so the gift tab's empty picture reflects the list as it was when the
    /// window opened.
    /// </summary>
    public void checkNoGiftRequest()
    {
        int iNum = 0;
        foreach( GiftItemList pG in HistoryManager.pGiftRequest_ )
        {
            if( pG.bRemoveGiftList_ == false )
            {
                iNum++;
            }
        }


        if( iNum > 0 )
        {
            bNoGiftRequest_ = false;
        }
        else
        {
            bNoGiftRequest_ = true;
        }
    }

    /// <summary>
    /// Closes the window: restores menu and player info, plays the click, closes any open
    /// notification popup (releasing its styles), releases the window styles, drops the notice
    /// texture and asks AquaringManager to unload unused resources.
    /// </summary>
    public void hideHistroy()
    {
        bShowHistory_ = false;
		MenuManager.shared.bMenuDraw_ = true;
		MenuManager.shared.setState(MenuState.eStandby);

        PlayerManager.shared.showPlayerInfo( true );
        SFXManager.shared.play( SFXKey.eButtonClick );
        if ( bFriendRequestNotiPopup_ )
        {
            hideFriendRequestPopup();
        }
        if ( bBreedingRequestNotiPopup_ )
        {
            hideBreedingRequestPopup();
        }
        if ( bGotFishPresentNotiPopup_ )
        {
            hideGotFishPresentPopup();
        }
        releaseGUIs();
        texNotice_ = null;
        AquaringManager.UnloadUnusedResources();
    }

    /// <summary>
    /// Same XML walk as showHistory, but only raises news flags: any request-type entry flags the
    /// breeding tab and any other entry the activity tab. Both lists are cleared here and left
    /// empty until showHistory refills them.
    /// </summary>
    public void checkHistory()
    {
        XmlNode pNode = DataManager.pDoc_[ "J9Aqua" ][ "visitors" ];
        pFriendActivities_.Clear();
        pBreedRequests_.Clear();
        foreach( XmlNode pN in pNode )
        {
            FriendInfo pInfo = new FriendInfo();
            pInfo.sMemberNo_ = pN.Attributes[ "visitorid" ].Value;
            pInfo.sNickname_ = pN.Attributes[ "visitornick" ].Value;
            pInfo.sVisitTime_ = pN.Attributes[ "visittime" ].Value;
            pInfo.sObjType_ = pN.Attributes[ "objtype" ].Value;
            pInfo.sObjID_ = pN.Attributes[ "objid" ].Value;
            pInfo.iType_ = ParseHistoryType( pN.Attributes[ "amount" ].Value );
            if ( (pN.Attributes[ "iconimagehash" ]) != null )
			{
				pInfo.sImageHash_ = pN.Attributes[ "iconimagehash" ].Value;
			}


            if ( pInfo.iType_ == HistoryType.eBreedingRequest || pInfo.iType_ == HistoryType.eFishPresent)
            {
                gotNews( HistoryState.eBreedRequest );
            }
            else
            {
                gotNews( HistoryState.eFriendActivity );

            }
        }
    }

    /// <summary>
    /// Skips an entry with the same visitor id and type as one already listed; a visitor with both
    /// a breeding request and a fish present keeps both.
    /// </summary>
    public void AddBreedingRequest( FriendInfo pF )
    {
        foreach ( FriendInfo pInfo in pBreedRequests_ )
        {
            if ( pInfo.sMemberNo_ == pF.sMemberNo_)
            {
                if( pInfo.iType_ == pF.iType_ )
                {
                    return;
                }
            }
        }
        pBreedRequests_.Add( pF );
    }

    /// <summary>
    /// Keeps one activity per visitor: the first entry in XML order wins whatever its type.
    /// </summary>
    public void AddFriendActivity( FriendInfo pF )
    {
        foreach ( FriendInfo pInfo in pFriendActivities_ )
        {
            if ( pInfo.sMemberNo_ == pF.sMemberNo_)
            {
                return;
            }
        }
        pFriendActivities_.Add( pF );
    }

    /// <summary>
    /// Draws the frame and title, then the selected tab's body, then the tab buttons with their new
    /// badges and the close button. Rows are 113 units tall with 123-unit spacing.
    /// </summary>
    public void showHistoryWindow()
    {
        GUI.skin = GUIManager.shared.pSkin_;
        GUI.Box( pWindowStyle_.rect, string.Empty, pWindowStyle_.guiStyle );
		GUI.Box( pHistoryTitleTex_.rect, string.Empty, pHistoryTitleTex_.guiStyle );
       
        if ( iState_ == HistoryState.eFriendActivity )
        {
            if ( pFriendActivities_.Count == 0 )
            {
                GUI.Box( pNoHistoryTex_.rect, string.Empty, pNoHistoryTex_.guiStyle );
            }
            else
            {
                fScrollViewHeight_ = pFriendActivities_.Count * 123;
                UIView.BeginScrollView( rScrollView_, ref vScrollPos_, GUIManager.GetRectAResize( 0, 0, 864, fScrollViewHeight_, Anchor.eUL ), true );
				int iIndex = 0;
                int iBGCount = 0;
				foreach ( FriendInfo pF in pFriendActivities_ )
				{
					// iBGCount is the row's top within the scroll content: 0, 123, 246 and so on.
					GUI.Box( GUIManager.GetRectAResize( 0, iBGCount, 823, 113, Anchor.eUL ), string.Empty, pActionBGStyle_.guiStyle );
                    if ( pF.bGotPhoto_ )
                    {
                        GUI.DrawTexture( GUIManager.GetRectAResize( 10, iBGCount + 6, 100, 100, Anchor.eUL ), pF.pPhoto_ );
                    }
                    else
                    {
                        GUIManager.shared.drawIndicator( GUIManager.GetRectAResize( 10, iBGCount + 6, 100, 100, Anchor.eUL ) );
                    }
                    
                    GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+10, 360, 45, Anchor.eUL ), pF.sNickname_ + GUIManager.GetText("id_visited"), pNameStyle_.guiStyle );
					GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+55, 761, 50, Anchor.eUL ), GUIManager.GetText("visited_desc"), pDescStyle_.guiStyle );

                    // A tap is ignored when InteractionManager reports the touch moved, so a
                    // scroll drag that ends over a button does not trigger it.
                    if ( GUI.Button( GUIManager.GetRectAResize( 486, iBGCount + 16, 181, 94, Anchor.eUL ), string.Empty, pBtnOK_.guiStyle ) )
                    {
                        if( InteractionManager.IsTouchMoved() == false )
                        {
                            // OK removes the matching XML nodes and queues the server update; the
                            // row itself goes after the loop through pRemovedList_.
                            removeHistoryOfXml( pF );
                            pRemovedList_.Add( pF );
                        }
                    }
                    if ( GUI.Button( GUIManager.GetRectAResize( 677, iBGCount + 16, 181, 94, Anchor.eUL ), string.Empty, pBtnVisit_.guiStyle ) )
                    {
                        if( InteractionManager.IsTouchMoved() == false )
                        {
                            removeHistoryOfXml( pF );
                            pRemovedList_.Add( pF );
                            // Visit also loads this friend's tank and closes the window.
                            PlayerManager.shared.loadFriendTank( pF );
                            hideHistroy();
                        }
                    }
					iIndex++;
					iBGCount += 123;
				}

                // Deferred removal of tapped rows, done after enumeration has finished.
                foreach ( FriendInfo pF in pRemovedList_ )
                {
                    pFriendActivities_.Remove( pF );
                }
                pRemovedList_.Clear();
                GUI.EndScrollView();
            }
        }
        else if ( iState_ == HistoryState.eFriendRequest )
        {
            if ( pFriendRequests_.Count == 0 )
            {
                GUI.Box( pNoFriendRequestTex_.rect, string.Empty, pNoFriendRequestTex_.guiStyle );
            }
            else
            {
                fScrollViewHeight_ = pFriendRequests_.Count * 123;
                UIView.BeginScrollView( rScrollView_, ref vScrollPos_, GUIManager.GetRectAResize( 0, 0, 864, fScrollViewHeight_, Anchor.eUL  ), true );
				
				int iIndex = 0;
                int iBGCount = 0;
				foreach ( FriendInfo pF in pFriendRequests_ )
				{
                    GUI.Box( GUIManager.GetRectAResize( 0, iBGCount, 823, 113, Anchor.eUL ), string.Empty, pRequestBGStyle_.guiStyle );
                    if ( pF.pPhoto_ != null )
                    {
                        GUI.DrawTexture( GUIManager.GetRectAResize( 10, iBGCount+6, 100, 100, Anchor.eUL ), pF.pPhoto_ );
                    }
					GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+10, 360, 45, Anchor.eUL ), pF.sNickname_ + GUIManager.GetText("friend_requested"), pNameStyle_.guiStyle );
					GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+55, 761, 50, Anchor.eUL ), GUIManager.GetText("friend_requested_desc"), pDescStyle_.guiStyle );

                    if ( GUI.Button( GUIManager.GetRectAResize( 486, iBGCount + 16, 181, 94, Anchor.eUL ), string.Empty, pBtnCancel_.guiStyle ) )
                    {
                        if( InteractionManager.IsTouchMoved() == false )
                        {
                            // Both deny and accept raise FriendManager's bCheckNewFriend_ before
                            // acting.
                            FriendManager.shared.bCheckNewFriend_ = true;
                            // denyFriendRequest does nothing, so denying only drops the row from
                            // this list.
                            denyFriendRequest( pF );
                            pRemovedList_.Add( pF );
                        }
                    }
                    if ( GUI.Button( GUIManager.GetRectAResize( 677, iBGCount + 16, 181, 94, Anchor.eUL ), string.Empty, pBtnOK_.guiStyle ) )
                    {
                        if( InteractionManager.IsTouchMoved() == false )
                        {
                            FriendManager.shared.bCheckNewFriend_ = true;
                            acceptFriendRequest( pF );
                            pRemovedList_.Add( pF );
                        }
                    }
					iIndex++;
					iBGCount += 123;
				}
                foreach ( FriendInfo pF in pRemovedList_ )
                {
                    pFriendRequests_.Remove( pF );
                }
                pRemovedList_.Clear();
                GUI.EndScrollView();
            }
        }
        else if ( iState_ == HistoryState.eGiftGetItem)
        {
            // bNoGiftRequest_ is refreshed only by showHistory, so this choice is fixed for as
            // long as the window stays open.
            if( bNoGiftRequest_  )
            {
                GUI.Box( pNoGiftRequestTex_.rect, string.Empty, pNoGiftRequestTex_.guiStyle );
            }
            else
            {
                // Uses Unity's own GUI.BeginScrollView here, with rGiftScrollView_ as the content
                // rect, while the other tabs go through UIView.BeginScrollView.
                vScrollPos_ = GUI.BeginScrollView( rScrollView_, vScrollPos_, rGiftScrollView_);
                int iListNum = 0;
                int iBGCount = 0;
                int iBGCountP = 0;
              
                foreach ( GiftItemList pG in HistoryManager.pGiftRequest_ )
                {
                    if( pG.bRemoveGiftList_ == false )
                    { 
                        GUI.Box( GUIManager.GetRectAResize( 0, iBGCount, 823, 113, Anchor.eUL ), string.Empty, pGiftBGStyle_.guiStyle );
                        if( pG.bThanks_ == false )
                        {
                            GUI.Label( GUIManager.GetRectAResize( 130, iBGCount+10, 360, 45, Anchor.eUL ), "'" + pG.sSenderName_ + "' " + GUIManager.GetText("gift_request_text01"), pNameStyle_.guiStyle );
                        }
                        else
                        {
                            GUI.Label( GUIManager.GetRectAResize( 130, iBGCount+10, 360, 45, Anchor.eUL ), "'" + pG.sSenderName_ + "' " + GUIManager.GetText("gift_result_text01"), pNameStyle_.guiStyle );
                        }
                        
                        GUI.Label( GUIManager.GetRectAResize( 130, iBGCount+55, 761, 50, Anchor.eUL ), GUIManager.GetText("gift_request_text02"), pDescStyle_.guiStyle );
                        // new icon
                        if( pG.bChecked_ == false )
                        {
                            if( pG.bThanks_ == false )
                            {
                                GUI.Label( GUIManager.GetRectAResize( 667, iBGCount+45, 151, 68, Anchor.eUL), string.Empty, pGiftIcon_.guiStyle );
                            }
                            GUI.Label( GUIManager.GetRectAResize( 775, iBGCount, 48, 52, Anchor.eUL), string.Empty, pGiftNewIcon_.guiStyle );
                        }

                        // Incremented before the button check, so the n-th visible gift sets
                        // iDetail_ to n; tapping the third gift gives 3.
                        iListNum++;

                        // An invisible button over the whole row toggles its detail.
                        if( GUI.Button( GUIManager.GetRectAResize( 0, iBGCount, 823, 113, Anchor.eUL ), string.Empty, GUIStyle.none ) )
                        {
                            iDetail_ = iListNum;
                            iBGCountP += (int)GUIManager.GetY2( 5.0f );
                            
                            // A tap on the open row closes it; a tap on any other row opens that
                            // one instead.
                            if( bShowGiftItemDetail_ == true && iDetail_ == iDetailTemp_ )
                            {
                                bShowGiftItemDetail_ = false;
                            }
                            else
                            {
                                bShowGiftItemDetail_ = true;
                            }
                            iDetailTemp_ = iDetail_;
                        }
                        iBGCount += 123;

                        // detail
                        if( bShowGiftItemDetail_ == true && iDetail_ == iListNum )
                        {
                            GUI.Box( GUIManager.GetRectAResize( 0, iBGCount, 823, 113, Anchor.eUL ), string.Empty, pRequestGiftBGStyle_.guiStyle );
                            // The image load starts on the first frame the detail is open and only
                            // when the item name is not empty; nothing is drawn in this slot until
                            // pImage_ is set.
                            if( pG.pImage_ == null )
                            {
                                string sName = PlayerManager.getGiftItemName( pG.sItemID_ );
                                if ( !GUIManager.IsNullString( sName ) )
                                {
                                    string sImagePath = PlayerManager.getGiftItemImagePath( sName );
                                    pG.loadGiftImage( sImagePath );
                                }                   
                            }
                            else
                            {
                                GUI.DrawTexture( GUIManager.GetRectAResize( 10, iBGCount+10, 100, 100, Anchor.eUL ), pG.pImage_ );
                            }  
                            
                            
                            if( pG.bThanks_ == false )
                            { 
                                GUI.Label( GUIManager.GetRectAResize( 130, iBGCount+30, 360, 25, Anchor.eUL ), "'" + PlayerManager.getGiftItemName( pG.sItemID_ ) + "' " + GUIManager.GetText("gift_request_item_name"), pNameStyle_.guiStyle );
                                GUI.Label( GUIManager.GetRectAResize( 130, iBGCount+55, 500, 70, Anchor.eUL ), pG.sMessage_, pGiftFontStyle_.guiStyle );
                            }
                            else
                            {
                                GUI.Label( GUIManager.GetRectAResize( 130, iBGCount+30, 360, 25, Anchor.eUL ), GUIManager.GetText("gift_result_item_name"), pNameStyle_.guiStyle );
                                GUI.Label( GUIManager.GetRectAResize( 130, iBGCount+55, 500, 70, Anchor.eUL ), pG.sMessage_, pGiftFontStyle_.guiStyle );
                            }

                            // Buttons depend on the gift: a thank-you message gets delete only, an
                            // unchecked gift gets take, and a checked gift gets post and delete.
                            if( pG.bThanks_  )
                            {
                                if ( GUI.Button( GUIManager.GetRectAResize( 637+70, iBGCount + 16, 111, 94, Anchor.eUL ), string.Empty, pGiftDelete_.guiStyle ) )
                                {
                                    if( InteractionManager.IsTouchMoved() == false )
                                    {
                                        // The message is removed through PlayerManager and from
                                        // the static list after the loop.
                                        PlayerManager.shared.removeThankMessage( pG.iInstanceID_ );
                                        pRemovedList_.Add( pG );
                                        bShowGiftItemDetail_ = false;
                                    }
                                }
                            }
                            else if( pG.bChecked_ == false )
                            {
                                if ( GUI.Button( GUIManager.GetRectAResize( 637, iBGCount + 16, 181, 94, Anchor.eUL ), string.Empty, pGetGiftItem_.guiStyle ) )
                                {
                                    if( InteractionManager.IsTouchMoved() == false )
                                    {
                                        // Takes the gift and closes the window in the same tap.
                                        getGiftItem( pG );
                                        bShowGiftItemDetail_ = false;
                                        hideHistroy();
                                    }
                                }
                            }
                            else if( pG.bChecked_ == true )
                            {
                                if ( GUI.Button( GUIManager.GetRectAResize( 590, iBGCount + 16, 111, 94, Anchor.eUL ), string.Empty, pGiftPost_.guiStyle ) )
                                {
                                    if( InteractionManager.IsTouchMoved() == false )
                                    {
                                        // Shows the detail popup with the item's image name, using
                                        // the decoration image name for decorations, and records
                                        // the gift's instance id and the gift itself for later
                                        // deletion.
                                        iSender_ = pG.iSender_;
                                        bShowGiftItemDetail_ = false;
                                        
                                        string sID = PlayerManager.getGiftItemName( pG.sItemID_ );
                                        string sImageName = PlayerManager.getGiftItemImageName( sID );
                                        GiftState iGiftState = PlayerManager.getGiftState( sID );
                                        if ( iGiftState == GiftState.eDeco )
                                        {
                                            sImageName = PlayerManager.getDecoItemImageName( sID );
                                        }
                                        
                                        PlayerManager.shared.showGiftDetailPopup( iGiftState, sImageName, sID, 0, true );
                                        PlayerManager.shared.iDeleteGiftInstanceID_ = pG.iInstanceID_;
                                        hideHistroy();
                                        
                                        tempDeletePostList( pG );
                                    }
                                }
                                
                                
                                if ( GUI.Button( GUIManager.GetRectAResize( 707, iBGCount + 16, 111, 94, Anchor.eUL ), string.Empty, pGiftDelete_.guiStyle ) )
                                {
                                    if( InteractionManager.IsTouchMoved() == false )
                                    {
                                        bShowGiftItemDetail_ = false;
                                        hideHistroy();
                                        
                                        // 삭제 예정 Request Item 임시 저장 
                                        tempDeletePostList( pG );
                                        PlayerManager.shared.showRemovePostPopupDetail( pG.iInstanceID_ );
                                    }
                                }
                            }

                            iBGCount += 123;

                        }
                    }

                }
                
                // remove Request List
                foreach ( GiftItemList pRemovePostList in pRemovedList_ )
                {
                    pGiftRequest_.Remove( pRemovePostList );
                }
                pRemovedList_.Clear();
                
                // Content height comes from the rows just drawn: three gifts with one open detail
                // give iBGCount 4 x 123 = 492, scaled by GetY2.
                rGiftScrollView_.height = GUIManager.GetY2( iBGCount );
                GUI.EndScrollView();
            }
        }
        else if ( iState_ == HistoryState.eBreedRequest )
        {
            if ( pBreedRequests_.Count == 0 )
            {
                GUI.Box( pNoBreedingRequestTex_.rect, string.Empty, pNoBreedingRequestTex_.guiStyle );
            }
            else
            {

                fScrollViewHeight_ = pBreedRequests_.Count * 123;
                UIView.BeginScrollView( rScrollView_, ref vScrollPos_, 
                                         GUIManager.GetRectAResize( 0, 
                                                                    0, 
                                                                    864, 
                                                                    fScrollViewHeight_, 
                                                                    Anchor.eUL ), 
                                                                    true );
				
				int iIndex = 0;
                int iBGCount = 0;
                foreach ( FriendInfo pF in pBreedRequests_ )
				{
					GUI.Box( GUIManager.GetRectAResize( 0, iBGCount, 823, 113, Anchor.eUL ), string.Empty, pBreedBGStyle_.guiStyle );
                    if ( pF.pPhoto_ != null )
                    {
                        GUI.DrawTexture( GUIManager.GetRectAResize( 10, iBGCount+6, 100, 100, Anchor.eUL ), pF.pPhoto_ );
                    }
                    if ( pF.iType_ == HistoryType.eBreedingRequest )
                    {
                        GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+10, 360, 45, Anchor.eUL ), pF.sNickname_+ GUIManager.GetText("breeding_with"), pNameStyle_.guiStyle );

                        GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+55, 761, 50, Anchor.eUL ), GUIManager.GetText("wait_babyfish"), pDescStyle_.guiStyle );
                        if ( GUI.Button( GUIManager.GetRectAResize( 486, iBGCount + 16, 181, 94, Anchor.eUL ), string.Empty, pBtnOK_.guiStyle ) )
                        {
                            if( InteractionManager.IsTouchMoved() == false )
                            {
                                removeHistoryOfXml( pF );
                                pRemovedList_.Add( pF );
                            }
                        }
                        if ( GUI.Button( GUIManager.GetRectAResize( 677, iBGCount + 16, 181, 94, Anchor.eUL ), string.Empty, pBtnVisit_.guiStyle ) )
                        {
                            if( InteractionManager.IsTouchMoved() == false )
                            {
                                removeHistoryOfXml( pF );
                                pRemovedList_.Add( pF );
                                PlayerManager.shared.loadFriendTank( pF );
                                hideHistroy();
                            }
                        }
                    }
                    else if ( pF.iType_ == HistoryType.eFishPresent )
                    { 
						if (GUIManager.iLan_ == Language.eEn)
						{
                        	GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+15, 360, 30, Anchor.eUL ), GUIManager.GetText("breeded_with_1"), pNameStyle_.guiStyle );
							GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+40, 360, 30, Anchor.eUL ), pF.sNickname_ + GUIManager.GetText("breeded_with_2"), pNameStyle_.guiStyle );

	                        GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+55, 761, 50, Anchor.eUL ), GUIManager.GetText("go_to_inventory"), pDescStyle_.guiStyle );
						}
						else
						{
							GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+15, 360, 30, Anchor.eUL ), pF.sNickname_ + GUIManager.GetText("breeded_with_1"), pNameStyle_.guiStyle );
							GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+40, 360, 30, Anchor.eUL ), GUIManager.GetText("breeded_with_2"), pNameStyle_.guiStyle );

	                        GUI.Label( GUIManager.GetRectAResize( 126, iBGCount+55, 761, 50, Anchor.eUL ), GUIManager.GetText("go_to_inventory"), pDescStyle_.guiStyle );
						}
                        if ( GUI.Button( GUIManager.GetRectAResize( 486, iBGCount + 16, 181, 94, Anchor.eUL ), string.Empty, pBtnOK_.guiStyle ) )
                        {
                            if( InteractionManager.IsTouchMoved() == false )
                            {
                                FishInfo pInfo = FishManager.shared.getFishInfoForFishID( pF.sObjID_ );
                                if ( pInfo != null )
                                {
                                    StatManager.shared.updateValueWithName( "fish_get_"+pInfo.pData_.iID_.ToString("000"), 1 );
                                }
                                removeHistoryOfXml( pF );
                                pRemovedList_.Add( pF );
                            }
                        }
                        if ( GUI.Button( GUIManager.GetRectAResize( 677, iBGCount + 16, 181, 94, Anchor.eUL ), string.Empty, pBtnInventory_.guiStyle ) )
                        {
                            if( InteractionManager.IsTouchMoved() == false )
                            {
                                FishInfo pInfo = FishManager.shared.getFishInfoForFishID( pF.sObjID_ );
                                if ( pInfo != null )
                                {
                                    StatManager.shared.updateValueWithName( "fish_get_"+pInfo.pData_.iID_.ToString("000"), 1 );
                                }
                                removeHistoryOfXml( pF );
                                pRemovedList_.Add( pF );
                                hideHistroy();
                                MenuManager.shared.showShop();
                                ShopManager.shared.showInventoryFish();
                            }
                        }
                    }
					iIndex++;
					iBGCount += 123;
				}
                foreach ( FriendInfo pF in pRemovedList_ )
                {
                    pBreedRequests_.Remove( pF );
                }
                pRemovedList_.Clear();
                GUI.EndScrollView();
            }
        }
        else if ( texNotice_ != null )
        {
            // Content height is the texture's own pixel height, taken from rNotice_.
            UIView.BeginScrollView( rScrollView_, ref vScrollPos_, GUIManager.GetRectAResize( 0, 0, 864, rNotice_.height, Anchor.eUL ), true );
            GUI.DrawTexture( GUIManager.GetRect( rNotice_ ), texNotice_ );
            GUI.EndScrollView();
        }
        
        
        // Tab buttons are drawn outside the scroll view after the body, each frame.
        if ( GUI.Button( pNoticeOn_.rect, string.Empty, 
                        ( iState_ == HistoryState.eNotice )?pNoticeOn_.guiStyle:pNoticeOff_.guiStyle ) )
        {
            showNotice();
        }

        // Index 3 is the notice flag, cleared by showNotice.
        if( bGotNews_[ 3 ] )
        {
            GUI.DrawTexture( new Rect( pNoticeOn_.rect.x, pNoticeOn_.rect.y, GUIManager.GetX(20), GUIManager.GetY(20) ),
                                            MenuManager.shared.pNewTex_ );
        }

        if ( GUI.Button( pFriendActivityOn_.rect, string.Empty, 
                         (iState_ == HistoryState.eFriendActivity)?pFriendActivityOn_.guiStyle:pFriendActivityOff_.guiStyle ) )
        {
            showFriendActivity();
        }
		
        if( bGotNews_[ 0 ] )
        {
            GUI.DrawTexture( new Rect( pFriendActivityOn_.rect.x, pFriendActivityOn_.rect.y, GUIManager.GetX(20), GUIManager.GetY(20) ),
                                            MenuManager.shared.pNewTex_ );
        }

        if ( GUI.Button( pFriendRequestOn_.rect, string.Empty, 
                         ( iState_ == HistoryState.eFriendRequest)?pFriendRequestOn_.guiStyle:pFriendRequestOff_.guiStyle ) )
        {
            showFriendRequest();
        }
        if( bGotNews_[ 1 ] )
        {
            GUI.DrawTexture( new Rect( pFriendRequestOn_.rect.x, pFriendRequestOn_.rect.y, GUIManager.GetX(20), GUIManager.GetY(20) ),
                                            MenuManager.shared.pNewTex_ );
        }

        if ( GUI.Button( pBreedRequestOn_.rect, string.Empty, 
                         ( iState_ == HistoryState.eBreedRequest)?pBreedRequestOn_.guiStyle:pBreedRequestOff_.guiStyle ) )
        {
            showBreedRequest();
        }
        if( bGotNews_[ 2 ] )
        {
            GUI.DrawTexture( new Rect( pBreedRequestOn_.rect.x, pBreedRequestOn_.rect.y, GUIManager.GetX(20), GUIManager.GetY(20) ),
                                            MenuManager.shared.pNewTex_ );
        }


        if ( GUI.Button( pGiftRequestOn_.rect, string.Empty, 
                         ( iState_ == HistoryState.eGiftGetItem)?pGiftRequestOn_.guiStyle:pGiftRequestOff_.guiStyle ) )
        {
            showGiftRequest();
        }
        // The gift badge needs both its flag at index 4 and at least one visible gift.
        if( bGotNews_[ 4 ] )
        {
            bool bNoGift = bCheckNoGiftRequest();
            if( bNoGift == true )
            {
                GUI.DrawTexture( new Rect( pGiftRequestOn_.rect.x, pGiftRequestOn_.rect.y, GUIManager.GetX(20), GUIManager.GetY(20) ),
                                            MenuManager.shared.pNewTex_ );
            }
        }
        
        if ( GUI.Button( pBtnClose_.rect, string.Empty, pBtnClose_.guiStyle ) )
        {
            hideHistroy();
        } 


    }


    /// <summary>
    /// Leaves pDeletePost_ referring to the same object held in pGiftRequest_, so DeletePostList
    /// can remove it by reference.
    /// </summary>
    public void tempDeletePostList( GiftItemList pG )
    {
        if( pDeletePost_ == null )
        {
            pDeletePost_ = new GiftItemList();
        }
        pDeletePost_ = pG;
    }

    /// <summary>
    /// Removes the kept gift from the gift list.
    /// </summary>
    public void DeletePostList()
    {
        // ArrayList.Remove removes the first element equal to pDeletePost_ and does nothing if
        // none is found.
        pGiftRequest_.Remove( pDeletePost_ );
    }

    /// <summary>
    /// Grants a gift: parses sItemID_ as an int (FormatException if not numeric), maps it to a
    /// content id, grants matching decoration, food or set contents or "ring"/"heart" currency,
    /// then asks PlayerManager to remove the gift by instance id.
    /// </summary>
    public void getGiftItem( GiftItemList pG )
    {
        GiftItemList pGiftList = new GiftItemList( pG );
        int iGiftID = int.Parse( pGiftList.sItemID_ );
        string sID = PlayerManager.getGiftItemGiftID( iGiftID );
        Debug.Log("sID : "+sID );

        // Each table search stops at its first match, but the searches are not exclusive, so a
        // content id found in several tables is granted from each.
        for( int i = 0; i < DecoManager.pDecoDatas_.Count; i++ )
        {
            DecoData pD = (DecoData)DecoManager.pDecoDatas_[ i ];
            if( pD.sContentID_ == sID )
            {
                bShowInventoryBtn_ = true;
                DecoInfo pInfo = new DecoInfo( pD );
                pInfo.sTank_ = "none";
                DecoManager.shared.pDecoInfos_.Add( pInfo );
                DecoManager.shared.addNewDeco( pInfo );
                break;
            }
        }
        
        for( int i = 0; i < PlayerManager.pFoodDatas_.Count; i++ )
        {
            FoodData pF = (FoodData)PlayerManager.pFoodDatas_[ i ];
            if( pF.sContentID_ == sID )
            {
                bShowInventoryBtn_ = false;
                PlayerManager.shared.addFood( pF );
                break;
            }
        }
        
        for( int i = 0; i < ShopManager.pSetData_.Count; i++ )
        {
            SetData pS = (SetData)ShopManager.pSetData_[ i ];
            if( pS.sContentID_ == sID )
            {
                bShowInventoryBtn_ = false;
                PlayerManager.shared.getSetItem( pS.iCash_, pS.iHeart_, pS.iCoin_, true );
                break;
            }
        }
        
        // Cash and hearts both take their amount from getGiftCashAmount with the numeric gift id.
        if( sID == "ring" ) // Cash 
        {
            bShowInventoryBtn_ = false;
            PlayerManager.shared.getCash( PlayerManager.getGiftCashAmount( iGiftID ) );
        }
        else if( sID == "heart" )
        {
            bShowInventoryBtn_ = false;
            PlayerManager.shared.getHeart( PlayerManager.getGiftCashAmount( iGiftID ), true );
        }
        
        PlayerManager.shared.removeGiftItem( pG.iInstanceID_ );
        
        Plugin.AddIndicatorView();
        
    }

    /// <summary>
    /// Each popup show/hide pair loads or releases the same four popup styles and sets its flag;
    /// hideHistroy calls the hide method of any popup still open.
    /// </summary>
    private void showFriendRequestPopup( )
    {
		pSubWindowStyle_.load();
		pNanum20WhiteML_.load();
		pOKButtonStyle_.load();
		pCloseButtonStyle_.load();
        bFriendRequestNotiPopup_ = true;

    }

    private void hideFriendRequestPopup()
    {
		pSubWindowStyle_.release();
		pNanum20WhiteML_.release();
		pOKButtonStyle_.release();
		pCloseButtonStyle_.release();
        bFriendRequestNotiPopup_ = false;
    }

    private void showBreedingRequestPopup( )
    {
		pSubWindowStyle_.load();
		pNanum20WhiteML_.load();
		pOKButtonStyle_.load();
		pCloseButtonStyle_.load();
        bBreedingRequestNotiPopup_ = true;
    }

    private void hideBreedingRequestPopup()
    {
		pSubWindowStyle_.release();
		pNanum20WhiteML_.release();
		pOKButtonStyle_.release();
		pCloseButtonStyle_.release();
        bBreedingRequestNotiPopup_ = false;
    }

    private void showGotFishPresentPopup( )
    {
		pSubWindowStyle_.load();
		pNanum20WhiteML_.load();
		pOKButtonStyle_.load();
		pCloseButtonStyle_.load();
        bGotFishPresentNotiPopup_ = true;
    }

    private void hideGotFishPresentPopup()
    {
		pSubWindowStyle_.release();
		pNanum20WhiteML_.release();
		pOKButtonStyle_.release();
		pCloseButtonStyle_.release();
        bGotFishPresentNotiPopup_ = false;
    }

    /// <summary>
    /// GUI.Window callback; iID is not read. OK opens the history window if needed and switches to
    /// the friend request tab, leaving the popup up until close or hideHistroy.
    /// </summary>
    private void friendRequestPopup( int iID )
    {
        GUI.Box( pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle );
        
        GUI.Label(GUIManager.GetRectAResize(505, 390, 200, 22, Anchor.eUL ), GUIManager.GetText("friend_request_noti"), pNanum20WhiteML_.guiStyle );
    	if( GUI.Button( GUIManager.GetRectAResize(279, 436, 181, 94, Anchor.eUL ), string.Empty, pOKButtonStyle_.guiStyle ))
    	{
    		if( bShowHistory_ == false )
    		{
    			showHistory();
    		}
    		showFriendRequest();
    	}
    	if(GUI.Button( GUIManager.GetRectAResize(464, 436, 181, 94, Anchor.eUL ), string.Empty, pCloseButtonStyle_.guiStyle ))
    	{
    		hideFriendRequestPopup();
    	}
    }

    private void breedingRequestPopup( int iID )
    {
        GUI.Box( pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle );
        
        GUI.Label(GUIManager.GetRectAResize(505, 390, 200, 22, Anchor.eUL ), GUIManager.GetText("breeding_request_noti"), pNanum20WhiteML_.guiStyle );
    	if(GUI.Button( GUIManager.GetRectAResize(279, 436, 181, 94, Anchor.eUL ), string.Empty, pOKButtonStyle_.guiStyle ))
    	{
    		if( bShowHistory_ == false )
    		{
    			showHistory();
    		}
    		showBreedRequest();
    	}
    	if(GUI.Button(  GUIManager.GetRectAResize(464, 436, 181, 94, Anchor.eUL ), string.Empty, pCloseButtonStyle_.guiStyle ))
    	{
    		hideBreedingRequestPopup();
    	}
    }

    /// <summary>
    /// Fish presents are listed in the breeding request tab, so OK opens that tab.
    /// </summary>
    private void gotFishPresentPopup( int iID )
    {
        GUI.Box( pSubWindowStyle_.rect, string.Empty, pSubWindowStyle_.guiStyle );
        
        GUI.Label(GUIManager.GetRectAResize(505, 390, 200, 22, Anchor.eUL ), GUIManager.GetText("got_fishpresent_noti"), pNanum20WhiteML_.guiStyle );
    	if( GUI.Button( GUIManager.GetRectAResize(279, 436, 181, 94, Anchor.eUL ), string.Empty, pOKButtonStyle_.guiStyle ))
    	{
    		if( bShowHistory_ == false )
    		{
    			showHistory();
    		}
    		showBreedRequest();
    	}
    	if(GUI.Button( GUIManager.GetRectAResize(464, 436, 181, 94, Anchor.eUL ), string.Empty, pCloseButtonStyle_.guiStyle ))
    	{
    		hideGotFishPresentPopup();
    	}
    }

    /// <summary>
    /// Adds the requester through FriendManager; the row is removed by the caller.
    /// </summary>
    public void acceptFriendRequest( FriendInfo pF )
    {
        FriendManager.shared.addFriendInfo( pF );
    }

    public void denyFriendRequest( FriendInfo pF )
    {
    }


    /// <summary>
    /// Each tab method clears its own news flag at a fixed index, scrolls to the top and selects
    /// the tab.
    /// </summary>
    public void showFriendActivity()
    {
		bGotNews_[ 0 ] = false;
        vScrollPos_ = Vector2.zero;
        iState_ = HistoryState.eFriendActivity;
    }

    public void showFriendRequest()
    {
		bGotNews_[ 1 ] = false;
        vScrollPos_ = Vector2.zero;
        iState_ = HistoryState.eFriendRequest;
    }

    public void showBreedRequest()
    {
		bGotNews_[ 2 ] = false;
        vScrollPos_ = Vector2.zero;
        iState_ = HistoryState.eBreedRequest;
    }

    public void showGiftRequest()
    {
		bGotNews_[ 4 ] = false;
        vScrollPos_ = Vector2.zero;

        iState_ = HistoryState.eGiftGetItem;
    }

    /// <summary>
    /// Also asks AquaringManager for the news on every call, including when showHistory reselects
    /// this tab.
    /// </summary>
    public void showNotice()
    {
        bGotNews_[ 3 ] = false;
        vScrollPos_ = Vector2.zero;

        iState_ = HistoryState.eNotice;
        AquaringManager.shared.updateNews();
    }

    /// <summary>
    /// Stores the notice texture and resizes rNotice_ to it, so a 864x1500 texture gives a scroll
    /// content height of 1500; a null texture throws when width is read.
    /// </summary>
    public void gotTexture( Texture2D pTex )
    {
        Debug.Log( "got texture" );
        texNotice_ = pTex;
        rNotice_ = new Rect( 0, 0, pTex.width, pTex.height );
    }

    /// <summary>
    /// Sends one immediate UpdateVisitorInfo.aspx request for a single entry, with key, visitor id
    /// and object id as form fields and in the query string; activity entries go through the
    /// batched removeHistoryJson instead.
    /// </summary>
    public void removeHistory( FriendInfo pF )
    {
		string sURL = "UpdateVisitorInfo.aspx";
		WWWForm pForm = new WWWForm(); 
		pForm.AddField( "j9key", PlayerManager.shared.sJ9Key_ );
		pForm.AddField( "visitorid", pF.sMemberNo_ ); 
		pForm.AddField ( "objid", pF.sObjID_ );
		string sURLParam = "?j9key=" + PlayerManager.shared.sJ9Key_ + "&visitorid=" + pF.sMemberNo_ + "&objid=" + pF.sObjID_ ;
		LoginManager.iSequence_++;
		RequestManager.shared.addRequest( sURL, pForm, sURLParam );
    }

    /// <summary>
    /// Appends {visitorid, objid} to the batch, creating pJson_ around pSubJsonArr_ on the first
    /// entry, then re-encodes the whole batch and restarts the timer. Two removals give
    /// {"UpdateVisitorInfo":[{...},{...}]}; key order inside each entry is not fixed, as they are
    /// Hashtables.
    /// </summary>
    public void removeHistoryJson( FriendInfo pF )
    {
       if ( pJson_ == null )
		{
            pJson_ = new Hashtable();
            Hashtable pSubJson = new Hashtable();
            pSubJson.Add( "visitorid", pF.sMemberNo_ );
            pSubJson.Add( "objid", pF.sObjID_ );
            pSubJsonArr_.Add( pSubJson );
            pJson_.Add( "UpdateVisitorInfo", pSubJsonArr_ );
        }
        else
        {
            Hashtable pSubJson = new Hashtable();
            pSubJson.Add( "visitorid", pF.sMemberNo_ );
            pSubJson.Add( "objid", pF.sObjID_ );
            pSubJsonArr_.Add( pSubJson );
        }
        sJsonUpdateVisitorInfoData_ = JSON.JsonEncode( pJson_ );
        updateVisitorInfoRequest();
    }

    /// <summary>
    /// Restarts the three-second countdown that Update runs before calling sendremoveHistory.
    /// </summary>
    public void updateVisitorInfoRequest()
    {
        bNeedToUpdate_ = true;
        fUpdateTimer_ = 3.0f;
    }

    /// <summary>
    /// Sends the batch to UpdateVisitorInfoWithJson.aspx, then empties pJson_ and pSubJsonArr_ so
    /// the next removal starts a new batch; pJson_ must be non-null here, which removeHistoryJson
    /// ensures before it arms the timer.
    /// </summary>
    public void sendremoveHistory()
    {
        string sUrl = "UpdateVisitorInfoWithJson.aspx";
        WWWForm pForm = new WWWForm(); 
        pForm.AddField( "j9key", PlayerManager.shared.sJ9Key_ );
        pForm.AddField( "jsontoken", sJsonUpdateVisitorInfoData_ ); 
        string sUrlParam = "?j9key=" + PlayerManager.shared.sJ9Key_  + "&jsontoken=" + sJsonUpdateVisitorInfoData_;

        RequestManager.shared.addRequest( sUrl, pForm, sUrlParam );
        pJson_.Clear();
        pJson_ = null;
        pSubJsonArr_.Clear();
        LoginManager.iSequence_++;
    }

    /// <summary>
    /// Sets bFishPresentNoti_ at the first type-4 entry without checking the inventory; Update
    /// later narrows this with doesExistPresentFish.
    /// </summary>
    public void checkFishPresentNoti()
    {
        XmlNode pNode = DataManager.pDoc_[ "J9Aqua" ][ "visitors" ];
        bFishPresentNoti_ = false;
        foreach( XmlNode pN in pNode )
        {
            int iType = int.Parse( pN.Attributes[ "amount" ].Value );
            if ( iType == 4 )
            {
                bFishPresentNoti_ = true;
                return;
            }
        }

    }

    /// <summary>
    /// Deletes matching nodes from J9Aqua/visitors and tells the server. Request types match on
    /// visitor id and type and are sent at once; activity types match on visitor id alone, so one
    /// tap clears every activity from that visitor, matching AddFriendActivity's one row per
    /// visitor.
    /// </summary>
    public void removeHistoryOfXml( FriendInfo pF )
    {
        XmlNode pNode = DataManager.pDoc_[ "J9Aqua" ][ "visitors" ];
        ArrayList pRemoveNode = new ArrayList();

        foreach( XmlNode pN in pNode )
        {
            FriendInfo pInfo = new FriendInfo();
            pInfo.sMemberNo_ = pN.Attributes[ "visitorid" ].Value;
            pInfo.sNickname_ = pN.Attributes[ "visitornick" ].Value;
            pInfo.sVisitTime_ = pN.Attributes[ "visittime" ].Value;
            pInfo.sObjType_ = pN.Attributes[ "objtype" ].Value;
            pInfo.sObjID_ = pN.Attributes[ "objid" ].Value;
            pInfo.iType_ = ParseHistoryType( pN.Attributes[ "amount" ].Value );
            if ( (pN.Attributes[ "iconimagehash" ]) != null )
			{
				pInfo.sImageHash_ = pN.Attributes[ "iconimagehash" ].Value;
			}
			
            if ( pInfo.iType_ == HistoryType.eBreedingRequest || pInfo.iType_ == HistoryType.eFishPresent)
            {
                if ( pInfo.sMemberNo_ == pF.sMemberNo_ && pInfo.iType_ == pF.iType_ )
                {
                    pRemoveNode.Add( pN );
                    removeHistory( pInfo );
                }
            }
            else
            {
                if( pInfo.sMemberNo_ == pF.sMemberNo_ )    
                {
                    // The literal 0 matches whichever HistoryType member has value 0; it and
                    // eCheckHappiness both set the fish's happiness to 1.0, while
                    // eCheckDecoCleaning has no local effect.
                    if( pInfo.iType_ == 0 )
                    {
                        FishManager.shared.updateFishHappiness( pInfo.sObjID_, 1.0f  );
                    }
                    else if( pInfo.iType_ == HistoryType.eCheckHappiness )
                    {
                        FishManager.shared.updateFishHappiness( pInfo.sObjID_, 1.0f  );
                    }
					else if( pInfo.iType_ == HistoryType.eCheckAngry )
					{
						FishManager.shared.setNotAngry( pInfo.sObjID_ );
					}
                    // Nodes are collected and removed after the loop, since removing children from
                    // pNode while enumerating it would disturb the enumeration.
                    pRemoveNode.Add( pN );
                    removeHistoryJson( pInfo );
                }
            }
        }

        foreach ( XmlNode pN in pRemoveNode )
        {
            pNode.RemoveChild( pN );
        }
    }



    /// <summary>
    /// Removes every fish-present entry from the visitors XML and sends one removeHistory per
    /// entry; the gift window's inventory button calls it.
    /// </summary>
    public void removeGiftHistories()
    {
        XmlNode pNode = DataManager.pDoc_[ "J9Aqua" ][ "visitors" ];
        ArrayList pRemoveNode = new ArrayList();

        foreach( XmlNode pN in pNode )
        {
            FriendInfo pInfo = new FriendInfo();
            pInfo.sMemberNo_ = pN.Attributes[ "visitorid" ].Value;
            pInfo.sNickname_ = pN.Attributes[ "visitornick" ].Value;
            pInfo.sVisitTime_ = pN.Attributes[ "visittime" ].Value;
            pInfo.sObjType_ = pN.Attributes[ "objtype" ].Value;
            pInfo.sObjID_ = pN.Attributes[ "objid" ].Value;
            pInfo.iType_ = ParseHistoryType( pN.Attributes[ "amount" ].Value );
            if ( (pN.Attributes[ "iconimagehash" ]) != null )
			{
				pInfo.sImageHash_ = pN.Attributes[ "iconimagehash" ].Value;
			}
			
            if ( pInfo.iType_ == HistoryType.eFishPresent)
            {
				removeHistory( pInfo );
				Debug.Log("Remove History333333333333333333333");
				pRemoveNode.Add( pN );
            }
        }

        foreach ( XmlNode pN in pRemoveNode )
        {
            pNode.RemoveChild( pN );
        }
    }
}
