/*
 * Runs a friend and gift screen on Unity's immediate-mode GUI, where menu_ is a state machine that
 * chooses what OnGUI draws and what Update waits for. OnGUI starts server calls through
 * Social_RequestManager and keeps the handle in pRequest_. Update polls that handle each frame,
 * matching the is...RequestDo_ flags against menu_ to tell which reply has arrived. LoadFriends
 * turns a reply into userInfo_ lists or cSearchResult_, sorts them, sets the next menu and calls
 * initView. initView, upScrolling and downScrolling keep a window of about ten source rows in
 * userInfo_'s view list, which the list views draw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Per-screen state lives in instance fields, but the friend lists sit in the static userInfo_.
/// They therefore persist beyond any one instance of this component, and Awake publishes the
/// current instance through the static shared field.
/// </summary>
public class SocialScene : MonoBehaviour {
	/// <summary>
	/// Start rebuilds pLabel_, the Nanum2 labels, pLabelL_, pLabelM_, both text-field styles,
	/// pFindBar_, pTextFieldEMail_, pSearchBar_, pSearchButton_ and pBackBtn_, replacing whatever
	/// was assigned beforehand. pPopupBox_, pSearchBox_, pErrorMark_, pStarShape_, pOKButton_,
	/// pCancelButton_ and pUIBackGroundBox_ are never constructed here, so they must already be set
	/// up when OnGUI first draws them.
	/// </summary>
	public GUIStyle pLabel_;
	public GUIStyle	pLabelNanum2_;
	public GUIStyle	pLabelMNanum2_;
	public GUIStyle pLabelL_;
	public GUIStyle pLabelM_;
	public GUIStyle pTextFieldWhite_;
	public GUIStyle pTextFieldBlack_;
	public GUIStyle pFindBar_;
	public GUIStyle	pTextFieldEMail_;
	public GUIStyle pOKButton_;
	public GUIStyle pCancelButton_;
	public GUIStyle pStarShape_;
	public GUIStyle	pErrorMark_;
	public GUIStyle pPopupBox_;
	public GUIStyle pSearchBar_;
	public GUIStyle pSearchButton_;
	public GUIStyle pSearchBox_;
	public GUIStyle pUIBackGroundBox_;
	public GUIStyle pInfoBox_;
	public GUIStyle pBackBtn_;

	/// <summary>
	/// pBackground_ is a plain texture that OnGUI tints and stretches over the whole screen.
	/// pWindow1_ and pWindow2_ are the window frames for the first and second list tab.
	/// </summary>
	public Texture2D	pBackground_;
	public Texture2D	pWindow1_;
	public Texture2D	pWindow2_;

	/// <summary>
	/// Within this class it is only assigned, set to -1 when the connection-failure popup's retry
	/// button is pressed.
	/// </summary>
	public float	fTime_;
	public XmlDocument pRoot_;
	/// <summary>
	/// Handle of the most recent server request. Every makeRequest call overwrites it, so Update's
	/// polling and LoadFriends always read the reply of the latest request, whatever action started
	/// it.
	/// </summary>
	public WWW			pRequest_;

	/// <summary>
	/// Texts assigned from outside this class. Of these, only cTimeOutError_ and cTimeOutError2_
	/// are read here, joined with a line break in the timeout and connection-failure popups.
	/// </summary>
	public string cFriend;
	public string cAddFriend;
	public string cDeleteFriend;
	public string cFineFriend;
	public string cFindWithNick;
	public string cFindWithEmail;
	public string cMailString1_;
	public string cMailString2_;
	public string cSuccessAdding_;
	public string cNoMailError_;
	public string cDuplicatedMailError_;
	public string cYouMailError_;
	public string cAddFollower_;
	public string cNoNickError_;
	public string cFindString_;
	public string cTimeOutError_;
	public string cTimeOutError2_;
	public string cDear;
	public string cMyNick;
	public string cNowFriend;
	public string cAddMeFriend;

	/// <summary>
	/// Start sets these to 695 by 535. The width sets the list rows' left indent as iScreenSizeW_ /
	/// 22 (695 / 22 ≈ 31.6, the literal used in the nickname-search view) and the wrap point of the
	/// field scroll in Update.
	/// </summary>
	public float			iScreenSizeW_;
	public float			iScreenSizeH_;
	/// <summary>
	/// These initial values are replaced in Start, which sets both paddings to 100.
	/// </summary>
	public float			iPadding_W = 160;
	public float			iPadding_H = 100;
	/// <summary>
	/// Viewport shared by every scroll view on this screen. Its height is the threshold
	/// downScrolling compares the scroll offset against.
	/// </summary>
	public Rect				rScrollRect;
	public string			sCurrMapFileName_;

	/// <summary>
	/// One scroll offset shared by all list views, so switching views keeps the previous offset.
	/// Only the nickname-search button resets it to zero.
	/// </summary>
	Vector2		vMapViewMiniMapScrollPosition = Vector2.zero;
	/// <summary>
	/// Advanced by Update while the find and e-mail menus are shown; it is not read while drawing
	/// in this class.
	/// </summary>
	Vector2		vPersonalFieldScrollPosition = Vector2.zero;
	/// <summary>
	/// true shows the player's friend list and false the list of people who added the player. The
	/// flag selects the source list in initView and in both scrolling methods, and the avatar
	/// lookup in the list view.
	/// </summary>
	bool		ViewFriendListmode = true;
	/// <summary>
	/// true shows received gifts and false sent gifts in the gift view.
	/// </summary>
	public bool	GiftFriendListmode = true;

	public static SocialScene shared = null;
	/// <summary>
	/// Holds the player's own id, name and e-mail together with the friend list, the added-me list
	/// and the visible window list that the list views draw.
	/// </summary>
	public static Friend_Database userInfo_ = new Friend_Database();
	
	/// <summary>
	/// Session key passed to every makeRequest call; setJ9Key replaces it for all later requests.
	/// </summary>
	string sJ9Key_ = "YOUR_SESSION_KEY";

	string cUserTypedEmail_ = string.Empty;
	/// <summary>
	/// Text typed into the nickname search box. sortSearchResult also reads it to pull exact name
	/// matches to the top, so it must still hold the searched text when a search reply is parsed.
	/// </summary>
	string cUserTypedName_ = string.Empty;
	public GUIStyle textboxStyle_;
	public bool				flag_close = true;

	/// <summary>
	/// menu_ selects the current view. menuTemp_ remembers the last state other than ConnectFail,
	/// so the connection-failure popup knows which state to retry or fall back to.
	/// </summary>
	public Menu			menu_;
	public Menu			menuTemp_;
	/// <summary>
	/// Starts true so that Update picks up the reply to the friend request sent in Start.
	/// </summary>
	public bool			isFriendInfoRequestDo_ = true;
	public List<Friend_Database> cSearchResult_;
	/// <summary>
	/// Each of these flags ties pRequest_ to one action, and Update acts on a finished request only
	/// when the flag and menu_ agree. The connection-failure popup's retry button sets the flag
	/// that matches the state it returns to.
	/// </summary>
	public bool				isAddRequestDo_ = false;
	/// <summary>
	/// Set after an e-mail add succeeds. When it is set, the friend-management button fetches
	/// FriendInfo again instead of redrawing the cached list, then clears it.
	/// </summary>
	public bool				isListChanged_ = false;
	public bool				isDeleteRequestDo_ = false;
	public bool				isFriendAddMeInfoRequestDo_ = false;
	public bool				isAddFollowerRequestDo_ = false;
	public bool				isSearchRequestDo_ = false;
	public bool				isAddSearchRequestDo_ = false;

	/// <summary>
	/// DestroyAll destroys whichever of these is non-null and clears the reference, so calling it
	/// twice is harmless.
	/// </summary>
	GameObject	FriendListPlane_1;
	GameObject	FriendFindPlane_1;
	GameObject	FriendSearchPlane_1;
	GameObject	FriendPopUp_1;

	/// <summary>
	/// Bounds of the visible window within the current source list: Min is the source index of the
	/// first visible row and Max is one past the last. With 25 friends, initView leaves Min = 0 and
	/// Max = 10.
	/// </summary>
	int			cScrollMemberCountMax_;
	int			cScrollMemberCountMin_;

	Resolution	resolution;

	/// <summary>
	/// All of these are computed once in Start through GUIManager.GetRectAResize with a
	/// middle-centre anchor, so they reflect the screen as it was at that moment.
	/// </summary>
	public Rect cRectAddFriend_;
	public Rect cRectNowFriendList_;
	public Rect cRectGiftList_;
	public Rect cRectAddMeFriendList_;
	public Rect	cRectPopupBG_;
	public Rect	cRectSearchBar_;
	public Rect	cRectSearchButton_;
	public Rect	cRectSearchText_;
	public Rect cRectPopupMark_;
	public Rect cRect2PopupBtn1_;
	public Rect cRect2PopupBtn2_;
	public Rect cRectPopupText_;
	public Rect cRect1PopupBtn_;
	public Rect cManagementFriend_;

	Texture2D pIconSearch_;
	Texture2D pIconEmail_;
	Texture2D pIconKakao_;

	/// <summary>
	/// Filtered copies of HistoryManager's received and sent gift lists, holding only entries whose
	/// bThanks_ is false; initReceivedGiftList rebuilds them.
	/// </summary>
	public List<GiftItemList>	pReceivedGiftList = new List<GiftItemList>();
	public List<GiftItemList> 	pSendGiftList = new List<GiftItemList>();
	/// <summary>
	/// Awake runs before any Start in the scene, so the shared reference is already set when other
	/// components start.
	/// </summary>
	void Awake() {
		shared = this;
	}
	
	/// <summary>
	/// Builds the GUI styles with font sizes scaled through GUIManager.GetX, loads textures from
	/// Resources, sends the first friend request, precomputes the layout rectangles and copies the
	/// gift history. A texture path that Resources.Load cannot find yields null, and the style then
	/// draws without a background.
	/// </summary>
	void Start () {
		pLabel_ = new GUIStyle();
		pLabel_.font = GUIManager.GetFont("Nanum");
		pLabel_.fontSize = (int)GUIManager.GetX(28);
		pLabel_.normal.textColor = Color.black;
		pLabel_.alignment = TextAnchor.MiddleCenter;
		
		pLabelNanum2_ = new GUIStyle();
		pLabelNanum2_.font = GUIManager.GetFont("Nanum2");
		pLabelNanum2_.fontSize = (int)GUIManager.GetX(28);
		pLabelNanum2_.normal.textColor = Color.black;
		pLabelNanum2_.alignment = TextAnchor.MiddleCenter;
		// Word wrap lets long localized messages with a nickname fit inside the popup text
		// rectangle.
		pLabelNanum2_.wordWrap = true;

		pLabelMNanum2_ = new GUIStyle();
		pLabelMNanum2_.font = GUIManager.GetFont("Nanum2");
		pLabelMNanum2_.fontSize = (int)GUIManager.GetX(24);
		pLabelMNanum2_.normal.textColor = Color.black;
		pLabelMNanum2_.alignment = TextAnchor.MiddleCenter;
		pLabelMNanum2_.wordWrap = true;

		pLabelL_ = new GUIStyle();
		pLabelL_.font = GUIManager.GetFont("Nanum");
		pLabelL_.fontSize = (int)GUIManager.GetX(36);
		pLabelL_.normal.textColor = Color.black;
		pLabelL_.alignment = TextAnchor.MiddleCenter;

		pLabelM_ = new GUIStyle();
		pLabelM_.font = GUIManager.GetFont("Nanum");
		pLabelM_.fontSize = (int)GUIManager.GetX(32);
		pLabelM_.normal.textColor = Color.black;
		pLabelM_.alignment = TextAnchor.MiddleCenter;

		pTextFieldWhite_ = new GUIStyle();	
		pTextFieldWhite_.font = GUIManager.GetFont("NanumBrush");
		pTextFieldWhite_.fontSize = (int)GUIManager.GetX(40);
		pTextFieldWhite_.normal.textColor = Color.white;
		pTextFieldWhite_.alignment = TextAnchor.MiddleCenter;
		
		pTextFieldBlack_ = new GUIStyle();
		pTextFieldBlack_.font = GUIManager.GetFont("NanumBrush");
		pTextFieldBlack_.fontSize = (int)GUIManager.GetX(36);
		pTextFieldBlack_.normal.textColor = Color.black;
		pTextFieldBlack_.alignment = TextAnchor.MiddleCenter;

		pFindBar_ = new GUIStyle();
		pFindBar_.font = GUIManager.GetFont("Nanum");
		pFindBar_.fontSize = (int)GUIManager.GetX(32);
		pFindBar_.normal.textColor = Color.black;
		pFindBar_.alignment = TextAnchor.MiddleLeft;
		// The left padding that makes room for the icon is set later, in OnGUI, each time the find
		// menu is drawn.
		pFindBar_.normal.background = (Texture2D)Resources.Load ("login/png/friends_find_bar_872x96");
		
		pTextFieldEMail_ = new GUIStyle();
		pTextFieldEMail_.normal.background = (Texture2D)Resources.Load("login/png/popup__email_528x68");
		pTextFieldEMail_.font = GUIManager.GetFont("Nanum");
		pTextFieldEMail_.normal.textColor = Color.black;
		pTextFieldEMail_.alignment = TextAnchor.MiddleLeft;
		pTextFieldEMail_.fontSize = (int)GUIManager.GetX(24);
		// The left padding keeps typed text off the edge of the field's background image.
		pTextFieldEMail_.padding = new RectOffset((int)GUIManager.GetX(10), 0, 0, 0);
		
		pSearchBar_ = new GUIStyle();
		pSearchBar_.font = GUIManager.GetFont("Nanum");
		pSearchBar_.fontSize = (int)GUIManager.GetX(22);
		pSearchBar_.normal.textColor = Color.black;
		pSearchBar_.alignment = TextAnchor.MiddleLeft;

		pSearchButton_ = new GUIStyle();
		pSearchButton_.normal.background = (Texture2D)Resources.Load ("login/png/button_search_100x42");
		pSearchButton_.font = GUIManager.GetFont("Nanum");
		// A dark grey, 70 of 255 on each channel, for the search button's label.
		pSearchButton_.normal.textColor = new Color(70.0f / 255.0f, 70.0f / 255.0f, 70.0f / 255.0f, 1);
		pSearchButton_.alignment = TextAnchor.MiddleCenter;
		pSearchButton_.fontSize = (int)GUIManager.GetX(20);

		pWindow1_ = (Texture2D)Resources.Load ("login/png/friends_window_list_1_960x640");
		pWindow2_ = (Texture2D)Resources.Load ("login/png/friends_window_list_2_960x640");

		pBackBtn_ = new GUIStyle();
		pBackBtn_.normal.background = (Texture2D)Resources.Load ("login/png/friend_window_close_90_80");

		pBackground_ = (Texture2D)Resources.Load("login/white");
		// The first request has no parameter. Update catches its reply through
		// isFriendInfoRequestDo_, and LoadFriends loads it as the friend list when menu_ is
		// Menu.Wait and as the gift view otherwise.
		pRequest_ = Social_RequestManager.shared.makeRequest(LoadingManager.sServerURL_, sJ9Key_, "FriendInfo.aspx", string.Empty, string.Empty);

		//Search
		cSearchResult_ = new List<Friend_Database>();

		//BG
		pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_list_1_960x640");

		//Friend List
		iScreenSizeW_ = 695;
		iScreenSizeH_ = 535;
		iPadding_W = 100;
		iPadding_H = 100;
		// Viewport of every list; at 85 units per row it shows only part of a ten-row window,
		// which gives the scroll methods room to slide.
		rScrollRect = GUIManager.GetRectAResize(-465.0f, -130.0f, 1280.0f, 415.0f, Anchor.eMC);

		cManagementFriend_ = GUIManager.GetRectAResize(-480, -300, 355, 45, Anchor.eMC);
		cRectAddFriend_ = GUIManager.GetRectAResize(-165.0f, -300.0f, 275, 45, Anchor.eMC);
		cRectGiftList_ = GUIManager.GetRectAResize(150f, -300f, 275, 45, Anchor.eMC);
		cRectNowFriendList_ = GUIManager.GetRectAResize(-480.0f, -230.0f, 480, 45, Anchor.eMC);
		cRectAddMeFriendList_ = GUIManager.GetRectAResize(0.0f, -230.0f, 480, 45, Anchor.eMC);
		cRectSearchBar_ = GUIManager.GetRectAResize(-430, -207, 835, 55, Anchor.eMC);
		cRectSearchButton_ = GUIManager.GetRectAResize(308, -200, 88, 40, Anchor.eMC);
		cRectSearchText_ = GUIManager.GetRectAResize(-320, -207, 570, 55, Anchor.eMC);
		// The popup rectangles share one layout. The two-button popups use cRect2PopupBtn1_ and
		// cRect2PopupBtn2_ side by side, and single-button popups use the centred cRect1PopupBtn_.
		cRectPopupBG_ = GUIManager.GetRectAResize(-275f, -177f, 550, 354, Anchor.eMC);
		cRectPopupMark_ = GUIManager.GetRectAResize(-40f, -160f, 82.0f, 71.0f, Anchor.eMC);
		cRectPopupText_ = GUIManager.GetRectAResize(-205f, -73f, 410, 95, Anchor.eMC);
		cRect2PopupBtn1_ = GUIManager.GetRectAResize(-265f, 60f, 260, 75, Anchor.eMC);
		cRect2PopupBtn2_ = GUIManager.GetRectAResize(5f, 60f, 260, 75, Anchor.eMC);
		cRect1PopupBtn_ = GUIManager.GetRectAResize(-130f, 60f, 260, 75, Anchor.eMC);


		pIconSearch_ = (Texture2D)Resources.Load("login/png/icon_find_112x90");
		pIconEmail_ = (Texture2D)Resources.Load("login/png/icon_email_112x90");
		pIconKakao_ = (Texture2D)Resources.Load("GUI/UI/kakao_icon");

		// These run before initReceivedGiftList, which copies from HistoryManager's lists and
		// closes the screen if the received list is null.
		HistoryManager.shared.checkGiftItemList();
		PlayerManager.shared.updateGiftPostList();
		initReceivedGiftList();
	}

	/// <summary>
	/// Rebuilds the visible window from the start of the current source list, taking at most 10
	/// entries. Search states use cSearchResult_; otherwise ViewFriendListmode chooses the friend
	/// or added-me list. With 4 search results, a becomes 4, so 4 rows are added and Max = 4. With
	/// 25 friends, a stays 10 and Max = 10. The scroll offset is left unchanged.
	/// </summary>
	void initView(bool bWillResetScroll = false) {
		// Clearing first makes the window always start at source index 0, matching
		// cScrollMemberCountMin_ = 0 below.
		userInfo_.getUserViewFriendList().Clear();

		//initial Max_Count & Min_Count
		cScrollMemberCountMax_ = 0;

		int a = 10;
		if (menu_ == Menu.SearchWait || menu_ == Menu.SearchFriend || menu_ == Menu.AddResult || menu_ == Menu.AddResultWait) {
			if (cSearchResult_.Count < 10) {
				a = cSearchResult_.Count;
			}
			for (int i = 0; i < a; i++) {
				userInfo_.addUserViewFriendListLast(cSearchResult_[i]);
				cScrollMemberCountMax_++;
			}
			cScrollMemberCountMin_ = 0;
		} else {
			if (ViewFriendListmode)
			{
				if (userInfo_.getUserFriendList().Count < 10) {
					a = userInfo_.getUserFriendList().Count;
				}
				for (int i = 0; i < a; i++) {
					userInfo_.addUserViewFriendListLast(userInfo_.getUserFriendList()[i]);
					cScrollMemberCountMax_++;
				}
				cScrollMemberCountMin_ = 0;
			} else if (!ViewFriendListmode) {
				if (userInfo_.getUserFriendAddMeList().Count < 10) {
					a = userInfo_.getUserFriendAddMeList().Count;
				}
				for (int i = 0; i < a; i++) {
					userInfo_.addUserViewFriendListLast(userInfo_.getUserFriendAddMeList()[i]);
					cScrollMemberCountMax_++;
				}
				cScrollMemberCountMin_ = 0;
			}
		}
	}

	/// <summary>
	/// Only the first matching branch of the chain runs in a frame, so its order sets the priority
	/// between pending requests. Request branches do nothing until isRequestDone reports the handle
	/// finished, so a slow reply just keeps the branch waiting frame after frame.
	/// </summary>
	void Update() {
		//check response
		if (isAddRequestDo_ && menu_ == Menu.FindWithEmail) {
			// An add-by-e-mail request that finishes leads to the success popup here; the typed
			// address is cleared, and the list is marked as changed so the next visit to friend
			// management fetches it again.
			if (Social_RequestManager.shared.isRequestDone(pRequest_)) {
				menu_ = Menu.AddByMailSuc;
				cUserTypedEmail_ = string.Empty;
				isListChanged_ = true;
				isAddRequestDo_ = false;
			}
		}  else if (isFriendInfoRequestDo_) {
			// The same FriendInfo reply feeds two views: it becomes the friend list when the
			// request was sent from Menu.Wait, and the gift view in any other state.
			if (Social_RequestManager.shared.isRequestDone(pRequest_)) {
				if (menu_ == Menu.Wait){
                	LoadFriends("friend");
				} else {
					LoadFriends("gift");
				}
			}
		} else if (isFriendAddMeInfoRequestDo_ && menu_ == Menu.AddMeWait) {
			if (Social_RequestManager.shared.isRequestDone(pRequest_)) {
                LoadFriends("follow");
			}
		} else if (isSearchRequestDo_ && menu_ == Menu.SearchWait) {
			if (Social_RequestManager.shared.isRequestDone(pRequest_)) {
				LoadFriends("search");
			}
		} else if (FriendListUI.shared.isDeleteRequestDo_ && menu_ == Menu.ViewList) {
			menu_ = Menu.DeleteFriend;
		} else if (menu_ == Menu.DeleteFriend && isDeleteRequestDo_) {
			if (Social_RequestManager.shared.isRequestDone(pRequest_)) {
				// deleteID_ is used as an index into the visible window list, so it must be read
				// before initView clears that list.
				userInfo_.deleteUserFriendList(userInfo_.getUserViewFriendList()[FriendListUI.shared.deleteID_]);
				menu_ = Menu.ViewList;
				initView();
			}
		} else if (FriendListUI.shared.isAddFollowerRequestDo_ && menu_ == Menu.ViewList) {
			menu_ = Menu.AddFollowerToFriend;
		} else if (menu_ == Menu.AddFollowerToFriend && isAddFollowerRequestDo_) {
			if (Social_RequestManager.shared.isRequestDone(pRequest_)) {
				// The same visible row is read twice, to add it to friends and to remove it from
				// the added-me list. It is then re-sorted, and both reads must happen before
				// initView rebuilds the window.
				userInfo_.addUserFriendList(userInfo_.getUserViewFriendList()[FriendListUI.shared.followID_]);
				userInfo_.deleteUserFriendAddMeList(userInfo_.getUserViewFriendList()[FriendListUI.shared.followID_]);
				sortFriendList();
				menu_ = Menu.ViewList;
				initView();
			}
		} else if (menu_ == Menu.SearchFriend && FriendListUI.shared.isAddSearchRequestDo_) {
			menu_ = Menu.AddResult;
		} else if (menu_ == Menu.AddResult && isAddSearchRequestDo_) {
			if (Social_RequestManager.shared.isRequestDone(pRequest_)) {
				// After the add request finishes, the chosen row joins the friend list and the
				// matching search entry is flagged so its row shows the new friendship. Both lists
				// are then re-sorted.
				userInfo_.addUserFriendList(userInfo_.getUserViewFriendList ()[FriendListUI.shared.searchID_]);
				for(int i = 0 ; i < cSearchResult_.Count ; i++) {
					if (cSearchResult_[i].getUserID() == userInfo_.getUserViewFriendList()[FriendListUI.shared.searchID_].getUserID()) {
						cSearchResult_[i].setIsYourFriend(true);
						break;
					}
				}
				sortFriendList();
				sortSearchResult();
				menu_ = Menu.SearchFriend;
			}
		}


		// Scrolls the field horizontally by 4 per frame while a find or e-mail menu is shown. It
		// wraps to 0 once x passes (int)(695 * 1.2) = 834, so one cycle takes 209 frames.
		if (menu_ == Menu.FindFriend || menu_ == Menu.FindWithEmail || menu_ == Menu.AddByMailSuc || menu_ == Menu.AddByMailFailNoMail || menu_ == Menu.AddByMailFailItIsYou || menu_ == Menu.AddByMailFailDuplicated) {
			vPersonalFieldScrollPosition.x += 4.0f;
			if (vPersonalFieldScrollPosition.x > (int)(iScreenSizeW_ * 1.2f))
				vPersonalFieldScrollPosition.x = 0;
		}

		// A visit request raised by the row UI closes the whole friend screen.
		if(FriendListUI.shared.isVisitRequestDo_) {
			DestroyAll();
		}
	}

	/// <summary>
	/// Destroys the plane objects and sets flag_close. Unless menu is true, it also turns
	/// MenuManager's menu drawing back on and shows its standby menus. The list view passes true
	/// when a row reports a click, so the screen closes without bringing those menus back.
	/// </summary>
	public void DestroyAll(bool menu = false) {
		if(FriendPopUp_1 != null) {
			Destroy(FriendPopUp_1);
			FriendPopUp_1 = null;
		}
		
		if(FriendListPlane_1 != null) {
			Destroy(FriendListPlane_1);
			FriendListPlane_1 = null;
		}

		if(FriendFindPlane_1 != null) {
			Destroy(FriendFindPlane_1);
			FriendFindPlane_1 = null;
		}
		
		if(FriendSearchPlane_1 != null) {
			Destroy(FriendSearchPlane_1);
			FriendSearchPlane_1 = null;
		}
		
		flag_close = true;
		if(!menu) {
			MenuManager.shared.bMenuDraw_ = true;
			MenuManager.shared.showStandbyMenus();
		}
	}

	/// <summary>
	/// Draws, in order, a tinted full-screen background, the window frame chosen by menu_, the
	/// close button, the tab bar and then the blocks for the current menu_. A block that changes
	/// menu_ can cause a later block in the same call to draw the new state at once.
	/// </summary>
	void OnGUI() {
		// Negative depth places this GUI in front of GUI drawn at higher depth values.
		GUI.depth = -10;
		Color pPrevColor = GUI.color;
		// Multiplies the white texture by a warm beige (240, 212, 172) and then restores the
		// previous colour, so later draws are not tinted.
		GUI.color = new Color(240.0f/255.0f, 212.0f/255.0f, 172.0f/255.0f, 1.0f);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), pBackground_);
		GUI.color = pPrevColor;

		GUI.depth = -10;

		switch(menu_) {
		case Menu.Wait:
		case Menu.AddMeWait:
		case Menu.ViewList:
		case Menu.DeleteFriend:
		case Menu.AddFollowerToFriend:

			// Window frame 1 or 2 is shown to mark which list tab is active.
			if(ViewFriendListmode)
			{
				pUIBackGroundBox_.normal.background = (Texture2D)pWindow1_;
			}
			else
			{
				pUIBackGroundBox_.normal.background = (Texture2D)pWindow2_;
			}
			break;

		case Menu.FindFriend:
		case Menu.FindWithEmail:
		case Menu.FindWithName:
		case Menu.AddByMailSuc:
		case Menu.AddByMailFailNoMail:
		case Menu.AddByMailFailDuplicated:
		case Menu.AddByMailFailItIsYou:
		case Menu.AddByNameSuc:
		case Menu.AddByNameFailNoName:
		case Menu.SearchFriend:
		case Menu.SearchWait:
		case Menu.SearchFail:
		case Menu.SearchFailByTimeout:
		case Menu.AddResult:
		case Menu.AddResultWait:

			// The add-friend frame is loaded through Resources.Load each time one of these states
			// is drawn.
			pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_add_960x640");
			break;

		default:
			break;
		}
		
		GUI.Box(GUIManager.GetRectAResize(-480, -320, 960, 640, Anchor.eMC), string.Empty, pUIBackGroundBox_);
		//back button

		if(GUI.Button(GUIManager.GetRectAResize(-90, 0, 90, 80, Anchor.eUR), string.Empty, pBackBtn_)) {
			if(menu_ == Menu.Wait || menu_ == Menu.ViewList || menu_ == Menu.ReceivedGiftList || menu_ == Menu.SendGIftList) {
				DestroyAll();
			} else if(menu_ == Menu.FindFriend) {
				menu_ = Menu.ViewList;
				initView();
			} else if(menu_ == Menu.SearchFriend) {
				menu_ = Menu.FindFriend;
			} else if(menu_ == Menu.FindWithEmail) {
				menu_ = Menu.FindFriend;
			}

		}
		//GUI Base
		if(menu_ == Menu.FindFriend || menu_ == Menu.AddFollowerToFriend || menu_ == Menu.Wait || menu_ == Menu.AddMeWait || menu_ == Menu.FindWithEmail || menu_ == Menu.FindWithName || menu_ == Menu.AddByMailSuc || menu_ == Menu.AddByMailFailNoMail || menu_ == Menu.DeleteFriend || menu_ == Menu.SearchFail || menu_ == Menu.SearchFailByTimeout || menu_ == Menu.SearchWait || menu_ == Menu.AddResult || menu_ == Menu.AddResultWait || menu_ == Menu.ConnectFail || menu_ == Menu.AddByMailFailItIsYou || menu_ == Menu.AddByMailFailDuplicated) {
			if(menu_ != Menu.ConnectFail) {
				menuTemp_ = menu_;
			}
			// The management tab only acts from the find menu. It reuses the cached list when
			// nothing changed; otherwise it sends FriendInfo again and waits in Menu.Wait, where
			// Update loads the reply as the friend list.
			if(GUI.Button(cManagementFriend_, GUIManager.GetText("friend_module_management_friend"), pTextFieldBlack_)) {
				ViewFriendListmode = true;
				//refresh Friendlist
				if(menu_ == Menu.FindFriend) {
					if(isListChanged_ == false) {
						menu_ = Menu.ViewList;
						initView();
					} else {
						pRequest_ = Social_RequestManager.shared.makeRequest(LoadingManager.sServerURL_, sJ9Key_, "FriendInfo.aspx", string.Empty, string.Empty);
						menu_ = Menu.Wait;
						isListChanged_ = false;
					}
				}
			}
			// GiftFriendListmode is set to true right before it is tested, so entering the gift
			// view always opens the received tab with frame 1.
			if(GUI.Button(cRectGiftList_, GUIManager.GetText("gift_confirm"), pTextFieldBlack_)) {
				GiftFriendListmode = true;
				menu_ = Menu.ReceivedGiftList;
				if(GiftFriendListmode)
				{
					pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_list_1_960x640");
				}
				else
				{
					pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_list_2_960x640");
				}
			}
			// Drawn as a box rather than a button, because these states are already inside the
			// add-friend flow.
			GUI.Box(cRectAddFriend_, GUIManager.GetText("friend_module_add_friends"), pTextFieldBlack_);
		}

		//SearchWait
		if(menu_ == Menu.SearchWait) {
			GUI.Box(cRectSearchBar_, string.Empty, pSearchBox_);
			GUI.Box(cRectSearchButton_, GUIManager.GetText("friend_module_search"), pSearchButton_);
			GUI.Label(cRectSearchText_, cUserTypedName_, pSearchBar_);
		}
		
		//FIND FRIEND : Select Searching Menu
		if (menu_ == Menu.FindFriend){
    		menuTemp_ = menu_;
			
			pFindBar_.padding.left = (int)GUIManager.GetX2(110);
			float iTempPaddingY = -200f;
			float iStep = 20.0f + 120.0f;
			if(GUIManager.iLan_ != Language.eEn) {
				if (GUI.Button(GUIManager.GetRectAResize(-430f, iTempPaddingY, 750, 105, Anchor.eMC), GUIManager.GetText("friend_module_kakao"), pFindBar_)) {
					// Sends an invitation through the messaging plugin, with the player's nickname
					// filled into the localized text.
					KakaoPlugin.SendKakaoMessage("My Little Fish", GUIManager.GetText("friend_module_invitation_kakao",PlayerManager.shared.sPlayerNickname_), "http://itunes.apple.com/app/mylittlefish/id547890906?mt=8", "market://details?id=com.dorvoto.mylittlefish", "mylittlefish://");
				}
				GUI.DrawTexture(GUIManager.GetRectAResize(-405, iTempPaddingY + 15f, 75, 75, Anchor.eMC), pIconKakao_);
			}
			iTempPaddingY += iStep;
			if (GUI.Button(GUIManager.GetRectAResize(-430f, iTempPaddingY, 750, 105, Anchor.eMC), GUIManager.GetText("friend_module_search_nickname"), pFindBar_)) {
				// Entering nickname search resets the scroll and empties the visible list, so rows
				// from the previous view are not drawn before a search runs.
				vMapViewMiniMapScrollPosition = new Vector2(0,0);
				menu_ = Menu.SearchFriend;
				userInfo_.getUserViewFriendList().Clear();
			}
			GUI.DrawTexture(GUIManager.GetRectAResize(	-410f, iTempPaddingY + 15f, 94, 75, Anchor.eMC), pIconSearch_);

			iTempPaddingY += iStep;
			if (GUI.Button(GUIManager.GetRectAResize(-430f, iTempPaddingY, 750, 105, Anchor.eMC), GUIManager.GetText("friend_module_search_email"), pFindBar_)) {
				menu_ = Menu.FindWithEmail;
			}
			
			GUI.DrawTexture(GUIManager.GetRectAResize(	-410f, iTempPaddingY + 15f, 94, 75, Anchor.eMC), pIconEmail_);
		}

		//SEARCH FRIEND BY NICKNAME
		if (menu_ == Menu.SearchFriend) {
			menuTemp_ = menu_;
			float iTempPaddingX_ = 31.6f;

			GUI.Box(cRectSearchBar_, string.Empty, pSearchBox_);
			cUserTypedName_ = GUI.TextField(cRectSearchText_, cUserTypedName_, pSearchBar_);
			if(GUI.Button(cRectSearchButton_, GUIManager.GetText("friend_module_search"), pSearchButton_)) {
				// Names shorter than 2 characters show the failure popup without any request.
				// Longer names send SearchFriendWithUsernick with a usernick parameter and wait in
				// SearchWait.
				if(cUserTypedName_.Length < 2) {
					menu_ = Menu.SearchFail;
				} else {
					menu_ = Menu.SearchWait;
					pRequest_ = Social_RequestManager.shared.makeRequest(LoadingManager.sServerURL_, sJ9Key_, "SearchFriendWithUsernick.aspx", "usernick", cUserTypedName_);
				}
			}

			// Each row takes 85 units of content height: a 70-unit row plus a 15-unit gap.
			vMapViewMiniMapScrollPosition = GUI.BeginScrollView(rScrollRect, 
			                                                    vMapViewMiniMapScrollPosition, 
			                                                    GUIManager.GetRectAResize(0,
			                                                                              0,
			                                                                              640,
			                                                                              userInfo_.getUserViewFriendList().Count * 85, Anchor.eUL));
			// Dragging a finger adds its vertical movement to the shared scroll offset.
			if(InteractionManager.GetTouchCount() != 0 && (menu_ == Menu.SearchFriend && InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)) {
				vMapViewMiniMapScrollPosition.y += InteractionManager.GetTouchDeltaPosition(0).y;
			}

			// Both methods check the scroll offset against their own edge, so at most one of them
			// shifts the window in a frame.
			upScrolling();
			downScrolling();

			int a = userInfo_.getUserViewFriendList().Count;
			Texture2D pTempTexture = FriendManager.shared.pDefaultFriendImg_;
			// Rows are drawn only when the search produced results, using avatars looked up by id
			// among the search avatars.
			if (cSearchResult_.Count != 0) {
				for(int i = 0; i < a; i++) {
					pTempTexture = getSearchTexture(userInfo_.getUserViewFriendList()[i].getUserID());
					FriendListUI.shared.makeListMember(
						iTempPaddingX_, 
						85 * i, 
						800,
						70, 
						userInfo_.getUserViewFriendList()[i].getUserID(), 
						userInfo_.getUserViewFriendList()[i].getUserName(), 
						userInfo_.getUserViewFriendList()[i].getUserLevel(), 
						pTempTexture,
						ViewFriendListmode,
						i,
						userInfo_.getUserViewFriendList()[i].getIsYourFriend(),
						true,
						userInfo_.getUserViewFriendList()[i].getUserEmail(),
						false
						);
				}
			}
			GUI.EndScrollView();

			// This view is not in the shared tab-bar state list, so the tab buttons are drawn
			// here. Leaving through management also clears the typed name.
			if(GUI.Button(cManagementFriend_, GUIManager.GetText("friend_module_management_friend"), pTextFieldBlack_)) {
				ViewFriendListmode = true;
				if(isListChanged_ == false) {
					menu_ = Menu.ViewList;
					cUserTypedName_ = string.Empty;
					initView();
				} else {
					pRequest_ = Social_RequestManager.shared.makeRequest(LoadingManager.sServerURL_, sJ9Key_, "FriendInfo.aspx", string.Empty, string.Empty);
					menu_ = Menu.Wait;
					isListChanged_ = false;
					cUserTypedName_ = string.Empty;
				}
			}
			if(GUI.Button(cRectGiftList_, GUIManager.GetText("gift_confirm"), pTextFieldBlack_)) {
				GiftFriendListmode = true;
				menu_ = Menu.ReceivedGiftList;
				if(GiftFriendListmode)
				{
					pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_list_1_960x640");
				}
				else
				{
					pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_list_2_960x640");
				}
			}
			if(GUI.Button(cRectAddFriend_, GUIManager.GetText("friend_module_add_friends"), pTextFieldBlack_)) {
				menu_ = Menu.FindFriend;
			}
		}

		//SEARCH FAIL
		if (menu_ == Menu.SearchFail || menu_ == Menu.SearchFailByTimeout) {
			menuTemp_ = menu_;
			if(pRequest_ != null) pRequest_.Dispose();

			vMapViewMiniMapScrollPosition = GUI.BeginScrollView(rScrollRect, 
			                                                    vMapViewMiniMapScrollPosition, 
			                                                    GUIManager.GetRectAResize(0,
			                                                                              0,
			                                                                              640,
			                                                                              userInfo_.getUserViewFriendList().Count * 85, Anchor.eUL));
			int a = userInfo_.getUserViewFriendList().Count;
			Texture2D pTempTexture = FriendManager.shared.pDefaultFriendImg_;
			if (cSearchResult_.Count != 0) {
				for(int i = 0; i < a; i++) {
					pTempTexture = getTexture(userInfo_.getUserViewFriendList()[i].getUserID());
					FriendListUI.shared.makeListMember(
						0, 
						85 * i, 
						800,
						70, 
						userInfo_.getUserViewFriendList()[i].getUserID(), 
						userInfo_.getUserViewFriendList()[i].getUserName(), 
						userInfo_.getUserViewFriendList()[i].getUserLevel(), 
						pTempTexture,
						ViewFriendListmode,
						i,
						userInfo_.getUserViewFriendList()[i].getIsYourFriend(),
						true,
						userInfo_.getUserViewFriendList()[i].getUserEmail(),
						true
						);
				}
			}
			GUI.EndScrollView();

			string sTempText = GUIManager.GetText("friend_module_does_nickname");
			// A timeout shows the two timeout texts on separate lines instead of the not-found
			// message.
			if(menu_ == Menu.SearchFailByTimeout) {
				sTempText = cTimeOutError_ + "\n" + cTimeOutError2_;
			}
			GUI.Box(cRectSearchBar_, string.Empty, pSearchBox_);
			GUI.Button(cRectSearchButton_, GUIManager.GetText("friend_module_search"), pSearchButton_);
			GUI.Box(cRectPopupBG_, string.Empty, pPopupBox_);
			GUI.Box(cRectPopupText_, sTempText, pLabel_);
			GUI.Box(cRectPopupMark_, string.Empty, pErrorMark_);
			if(GUI.Button(cRect1PopupBtn_, string.Empty, pOKButton_)) {
				menu_ = Menu.SearchFriend;
			}
		}

		// Confirmation popup for adding the search row at searchID_, drawn over the result list.
		if(menu_ == Menu.AddResult) {
			menuTemp_ = menu_;
			
			float iTempPaddingY = 0;
			float iTempPaddingX_ = iScreenSizeW_ / 22.0f;
			int iMaxIteration = userInfo_.getUserViewFriendList().Count;
			GUI.Box(cRectSearchBar_, string.Empty, pSearchBox_);
			GUI.Box(cRectSearchButton_, GUIManager.GetText("friend_module_search"), pSearchButton_);
			
			vMapViewMiniMapScrollPosition = GUI.BeginScrollView(rScrollRect, 
			                                                    vMapViewMiniMapScrollPosition, 
			                                                    GUIManager.GetRectAResize(0,
			                                                                              0,
			                                                                              640,
			                                                                              userInfo_.getUserViewFriendList().Count * 85, Anchor.eUL));
			
			Texture2D pTempTexture = FriendManager.shared.pDefaultFriendImg_;

			if (cSearchResult_.Count != 0) {
				for(int i = 0; i < iMaxIteration; i++) {
					pTempTexture = getTexture(userInfo_.getUserViewFriendList()[i].getUserID());
					FriendListUI.shared.makeListMember(
						iTempPaddingX_, 
						iTempPaddingY + 85 * i, 
						800,
						70, 
						userInfo_.getUserViewFriendList()[i].getUserID(), 
						userInfo_.getUserViewFriendList()[i].getUserName(), 
						userInfo_.getUserViewFriendList()[i].getUserLevel(), 
						pTempTexture,
						ViewFriendListmode,
						i,
						userInfo_.getUserViewFriendList()[i].getIsYourFriend(),
						true,
						userInfo_.getUserViewFriendList()[i].getUserEmail(),
						true
						);
				}
			}
			GUI.EndScrollView();
			
			GUI.Box(cRectPopupBG_, string.Empty, pPopupBox_);
			
			GUI.Box(cRectPopupMark_, string.Empty, pErrorMark_);
			// name here is the component's inherited name property, so this assignment also
			// renames the GameObject.
			name = userInfo_.getUserViewFriendList()[FriendListUI.shared.searchID_].getUserName();
			GUI.Box(cRectPopupText_, GUIManager.GetText("friend_module_add_friend", name), pLabelNanum2_);
			if(GUI.Button(cRect2PopupBtn1_, string.Empty, pOKButton_)) {
				// OK sends AddFriendWithAccountID with the chosen user's id and increments
				// LoginManager.iSequence_, while the state stays AddResult for Update to finish.
				pRequest_ = Social_RequestManager.shared.makeRequest(LoadingManager.sServerURL_, sJ9Key_, "AddFriendWithAccountID.aspx", "userid", userInfo_.getUserViewFriendList()[FriendListUI.shared.searchID_].getUserID());
				LoginManager.iSequence_++;
            }
			// Clearing the row UI's flag stops Update from switching straight back to AddResult on
			// the next frame.
			if(GUI.Button(cRect2PopupBtn2_, string.Empty, pCancelButton_)) {
				FriendListUI.shared.isAddSearchRequestDo_ = false;
				menu_ = Menu.SearchFriend;
			}
		}

		//SEARCH FRIEND BY EMAIL : main
		if (menu_ == Menu.FindWithEmail) {
			menuTemp_ = menu_;
			
			GUI.Box(cRectPopupBG_, string.Empty, pPopupBox_);

			GUI.Box(GUIManager.GetRectAResize(-200, -125, 400, 80, Anchor.eMC), GUIManager.GetText("friend_module_enter_friends1")+"\n"+GUIManager.GetText("friend_module_enter_friends2"), pLabelMNanum2_);
			if (cUserTypedEmail_ != string.Empty) {
				if(cUserTypedEmail_.Length > 2)
					cUserTypedEmail_.Remove(cUserTypedEmail_.Length - 2, 2);
			}
			TouchScreenKeyboard.area.Set(10, 10, 100, 100);

			cUserTypedEmail_ = GUI.TextField(GUIManager.GetRectAResize(-200f, -15, 400, 50, Anchor.eMC), cUserTypedEmail_, pTextFieldEMail_);

			//popup_ok_and_cancel_bt Buttons
			if(GUI.Button(cRect2PopupBtn1_, string.Empty, pOKButton_)) {
				// A non-empty address sends AddFriendWithEmail with an email parameter and sets
				// isAddRequestDo_. Update pairs that flag with Menu.FindWithEmail, so the state
				// must stay FindWithEmail until the reply arrives.
				if (cUserTypedEmail_ != string.Empty) {
					
					pRequest_ = Social_RequestManager.shared.makeRequest(LoadingManager.sServerURL_, sJ9Key_, "AddFriendWithEmail.aspx", "email", cUserTypedEmail_);
					LoginManager.iSequence_++;
					isAddRequestDo_ = true;
				} else {
					cUserTypedEmail_ = string.Empty;
					menu_ = Menu.FindFriend;
				}
			} else if(GUI.Button(cRect2PopupBtn2_, string.Empty, pCancelButton_)) {
				cUserTypedEmail_ = string.Empty;
				menu_ = Menu.FindFriend;
			}
		}
		
		//AddByMailSuc
		else if (menu_ == Menu.AddByMailSuc) {
			
			menuTemp_ = menu_;
			// The finished request is disposed on each frame the success popup is shown.
			if(pRequest_ != null) pRequest_.Dispose();
			GUI.Box(cRectPopupBG_, string.Empty, pPopupBox_);
			if(GUI.Button(cRect1PopupBtn_, string.Empty, pOKButton_)) menu_ = Menu.FindFriend;
			GUI.Box(GUIManager.GetRectAResize(-150, -80, 300, 40, Anchor.eMC), GUIManager.GetText("friend_module_complete_friend"), pLabelMNanum2_);
			GUI.Box(GUIManager.GetRectAResize(-210, -90, 60, 60, Anchor.eMC), string.Empty, pStarShape_);
			GUI.Box(GUIManager.GetRectAResize( 150, -90, 60, 60, Anchor.eMC), string.Empty, pStarShape_);

			
			//AddByMailFail : can handle the 3 menus when is return error message
		} else if (menu_ == Menu.AddByMailFailNoMail || menu_ == Menu.AddByMailFailDuplicated || menu_ == Menu.AddByMailFailItIsYou) {
			menuTemp_ = menu_;
			if(pRequest_ != null) pRequest_.Dispose();
			
			GUI.Box(cRectPopupBG_, string.Empty, pPopupBox_);
			GUI.Box(cRectPopupMark_, string.Empty, pErrorMark_);
			string sTempMse = string.Empty;
			if(menu_ == Menu.AddByMailFailNoMail) {
				sTempMse = GUIManager.GetText("friend_module_not_taken_email");
			} else if(menu_ == Menu.AddByMailFailDuplicated) {
				sTempMse = GUIManager.GetText("friend_module_already_friend");
			} else if(menu_ == Menu.AddByMailFailItIsYou) {
				sTempMse = GUIManager.GetText("friend_module_not_email");
			}
			GUI.Box(cRectPopupText_, sTempMse, pLabelNanum2_);
			
			if(GUI.Button(cRect1PopupBtn_, string.Empty, pOKButton_)) {
				menu_ = Menu.FindWithEmail;
				cUserTypedEmail_ = string.Empty;
			}
		} 
		
		//FRIENDLIST
		else if (menu_ == Menu.Wait) {
			menuTemp_ = menu_;

			GUI.Box(cRectNowFriendList_, GUIManager.GetText("friend_module_friend_list"), pTextFieldWhite_);
			// pTextFieldBlack_ is shared by other buttons, so its colour is set to grey only for
			// this one draw and then put back to black.
			pTextFieldBlack_.normal.textColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);
			GUI.Box(cRectAddMeFriendList_, GUIManager.GetText("friend_module_added_me_friend"), pTextFieldBlack_);
			pTextFieldBlack_.normal.textColor = Color.black;
		} else if(menu_ == Menu.AddMeWait) {
			menuTemp_ = menu_;
			pTextFieldBlack_.normal.textColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);
			GUI.Box(cRectNowFriendList_, GUIManager.GetText("friend_module_friend_list"), pTextFieldBlack_);
			pTextFieldBlack_.normal.textColor = Color.black;
			GUI.Box(cRectAddMeFriendList_, GUIManager.GetText("friend_module_added_me_friend"), pTextFieldWhite_);
		} else if(menu_ == Menu.DeleteFriend || menu_ == Menu.AddFollowerToFriend) {
			float iTempPaddingY = 0;
			float iTempPaddingYStep = 85;
			float iTempPaddingX_ = iScreenSizeW_ / 22.0f;
			vMapViewMiniMapScrollPosition = GUI.BeginScrollView(rScrollRect, vMapViewMiniMapScrollPosition, GUIManager.GetRectAResize(0,0,640,userInfo_.getUserViewFriendList().Count * 85, Anchor.eUL));
			int a = userInfo_.getUserViewFriendList().Count;
			Debug.Log(ViewFriendListmode.ToString());
			Texture2D pTempTexture = FriendManager.shared.pDefaultFriendImg_;
			for(int i = 0; i < a; i++) {
				pTempTexture = getTexture(userInfo_.getUserViewFriendList()[i].getUserID());
				FriendListUI.shared.makeListMember(
					iTempPaddingX_, 
					iTempPaddingY + iTempPaddingYStep * i, 
					800,
					70, 
					userInfo_.getUserViewFriendList()[i].getUserID(), 
					userInfo_.getUserViewFriendList()[i].getUserName(), 
					userInfo_.getUserViewFriendList()[i].getUserLevel(), 
					pTempTexture, 
					ViewFriendListmode,
					i,
					userInfo_.getUserViewFriendList()[i].getIsPlayingThisGame(),
					false,
					"",
					true
					);
			}
			GUI.EndScrollView();
			
			if(menu_ == Menu.DeleteFriend)
			{
				GUI.Box(cRectNowFriendList_, GUIManager.GetText("friend_module_friend_list"), pTextFieldWhite_);
				pTextFieldBlack_.normal.textColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);
				GUI.Box(cRectAddMeFriendList_, GUIManager.GetText("friend_module_added_me_friend"), pTextFieldBlack_);
				pTextFieldBlack_.normal.textColor = Color.black;
			}
			else if(menu_ == Menu.AddFollowerToFriend)
			{
				GUI.Box(cRectNowFriendList_, GUIManager.GetText("friend_module_friend_list"), pTextFieldBlack_);
				pTextFieldBlack_.normal.textColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);
				GUI.Box(cRectAddMeFriendList_, GUIManager.GetText("friend_module_added_me_friend"), pTextFieldWhite_);
				pTextFieldBlack_.normal.textColor = Color.black;
			}
			
			GUI.Box(cRectPopupBG_, string.Empty, pPopupBox_);
			GUI.Box(cRectPopupMark_, string.Empty, pErrorMark_);
			string sTempNick = string.Empty;
			if(menu_ == Menu.DeleteFriend) {
				sTempNick = userInfo_.getUserViewFriendList()[FriendListUI.shared.deleteID_].getUserName();
			} else if(menu_ == Menu.AddFollowerToFriend) {
				sTempNick = userInfo_.getUserViewFriendList()[FriendListUI.shared.followID_].getUserName();
			}
			
			if(menu_ == Menu.DeleteFriend) {
				GUI.Box(cRectPopupText_, GUIManager.GetText("friend_module_remeve_friend", sTempNick), pLabelMNanum2_);
			} else if(menu_ == Menu.AddFollowerToFriend) {
				GUI.Box(cRectPopupText_, GUIManager.GetText("friend_module_add_friend", sTempNick), pLabelMNanum2_);
			}
			
			if(GUI.Button(cRect2PopupBtn1_, string.Empty, pOKButton_)) {
				// Delete sends RemoveFriend with a friendid parameter and accept sends
				// AddFriendWithAccountID with a userid parameter; each also increments
				// LoginManager.iSequence_.
				if(!isDeleteRequestDo_ && menu_ == Menu.DeleteFriend) {
					LoginManager.iSequence_++;
					pRequest_ = Social_RequestManager.shared.makeRequest(LoadingManager.sServerURL_, sJ9Key_, "RemoveFriend.aspx", "friendid", userInfo_.getUserViewFriendList()[FriendListUI.shared.deleteID_].getUserID());
	            } else if(menu_ == Menu.AddFollowerToFriend) {
					LoginManager.iSequence_++;
					pRequest_ = Social_RequestManager.shared.makeRequest(LoadingManager.sServerURL_, sJ9Key_, "AddFriendWithAccountID.aspx", "userid", userInfo_.getUserViewFriendList()[FriendListUI.shared.followID_].getUserID());
				}
	            
	        } else if(GUI.Button(cRect2PopupBtn2_, string.Empty, pCancelButton_)) {
				if(menu_ == Menu.DeleteFriend) {
					FriendListUI.shared.isDeleteRequestDo_ = false;
					menu_ = Menu.ViewList;
					initView();
				} else if(menu_ == Menu.AddFollowerToFriend) {
					FriendListUI.shared.isAddFollowerRequestDo_ = false;
					menu_ = Menu.ViewList;
					initView();
				}
			}
		}
		//View List
		else if (menu_ == Menu.ViewList) {
			menuTemp_ = menu_;
			
			float iTempPaddingY = 0;
			float iTempPaddingYStep = 85;
			float iTempPaddingX_ = iScreenSizeW_ / 22.0f;
			vMapViewMiniMapScrollPosition = GUI.BeginScrollView(rScrollRect, 
			                                                    vMapViewMiniMapScrollPosition, 
			                                                    GUIManager.GetRectAResize(0,
			                                                                          0,
			                                                                          640,
			                                                                          userInfo_.getUserViewFriendList().Count * 85, Anchor.eUL));
			if(InteractionManager.GetTouchCount() != 0 && (menu_ == Menu.ViewList && InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)) {
				vMapViewMiniMapScrollPosition.y += InteractionManager.GetTouchDeltaPosition(0).y;
		    }
			
			downScrolling();
			upScrolling();
			
			int a = userInfo_.getUserViewFriendList().Count;
			Texture2D pTempTexture = FriendManager.shared.pDefaultFriendImg_;
			for(int i = 0; i < a; i++) {
				// Friends and followers keep their avatars in separate caches, so the lookup
				// follows the active tab.
				if(ViewFriendListmode)
				{
					pTempTexture = getTexture(userInfo_.getUserViewFriendList()[i].getUserID());
				}
				else if(!ViewFriendListmode)
				{
					pTempTexture = getFollowerTexture(userInfo_.getUserViewFriendList()[i].getUserID());
				}
				// A row reporting true closes the screen's planes through DestroyAll(true),
				// leaving MenuManager's standby menus hidden.
				bool temp = FriendListUI.shared.makeListMember(iTempPaddingX_, 
				                                               iTempPaddingY + iTempPaddingYStep * i, 
				                                               800,
				                                               70, 
				                                               userInfo_.getUserViewFriendList()[i].getUserID(), 
				                                               userInfo_.getUserViewFriendList()[i].getUserName(), 
				                                               userInfo_.getUserViewFriendList()[i].getUserLevel(), 
				                                               pTempTexture,
				                                               ViewFriendListmode,
				                                               i,
				                                               userInfo_.getUserViewFriendList()[i].getIsPlayingThisGame(),
				                                               false,
				                                               userInfo_.getUserEmail(),
				                                               false
				                                               );
				if(temp == true) {
					DestroyAll(true);
				}
			}
			
			GUI.EndScrollView();

			// Management is the current view, so it is drawn as an inactive box.
			GUI.Box(cManagementFriend_, GUIManager.GetText("friend_module_management_friend"), pTextFieldBlack_);
			if(GUI.Button(cRectAddFriend_, GUIManager.GetText("friend_module_add_friends"), pTextFieldBlack_)) {
				menu_ = Menu.FindFriend;
			}
			if(GUI.Button(cRectGiftList_, GUIManager.GetText("gift_confirm"), pTextFieldBlack_)) {
				GiftFriendListmode = true;
				menu_ = Menu.ReceivedGiftList;
				if(GiftFriendListmode)
				{
					pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_list_1_960x640");
				}
				else
				{
					pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_list_2_960x640");
				}
			}
			
			if(ViewFriendListmode)
			{
				if(GUI.Button(cRectNowFriendList_, GUIManager.GetText("friend_module_friend_list"), pTextFieldWhite_)) {
					ViewFriendListmode = true;
				}
				
				pTextFieldBlack_.normal.textColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);
				// Switching to the added-me tab sends FollowerInfo and waits in AddMeWait; Update
				// then loads the reply as the follow list.
				if(GUI.Button(cRectAddMeFriendList_, GUIManager.GetText("friend_module_added_me_friend"), pTextFieldBlack_)) {
					ViewFriendListmode = false;
					
					pRequest_ = Social_RequestManager.shared.makeRequest(LoadingManager.sServerURL_, sJ9Key_, "FollowerInfo.aspx", string.Empty, string.Empty);
					menu_ = Menu.AddMeWait;
					menuTemp_ = menu_;
				}
				pTextFieldBlack_.normal.textColor = Color.black;
			}
			else
			{
				pTextFieldBlack_.normal.textColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);
				// Switching back to friends needs no request: the window is rebuilt from the
				// cached friend list.
				if(GUI.Button(cRectNowFriendList_, GUIManager.GetText("friend_module_friend_list"), pTextFieldBlack_)) {
					ViewFriendListmode = true;
					initView();
				}
				pTextFieldBlack_.normal.textColor = Color.black;
				if(GUI.Button(cRectAddMeFriendList_, GUIManager.GetText("friend_module_added_me_friend"), pTextFieldWhite_)) {
					ViewFriendListmode = false;
				}
			}
		}
		// ReceivedGiftList
		else if (menu_ == Menu.ReceivedGiftList) {
			menuTemp_ = menu_;
			int iMaxIteration = 0;
			if(GiftFriendListmode) {
				iMaxIteration = pReceivedGiftList.Count;
			}
			else {
				iMaxIteration = pSendGiftList.Count;
			}
			vMapViewMiniMapScrollPosition = GUI.BeginScrollView(rScrollRect, 
			                                                    vMapViewMiniMapScrollPosition, 
			                                                    GUIManager.GetRectAResize(0,
			                                                                          0,
			                                                                          640,
			                                                                          iMaxIteration * 85, Anchor.eUL));
			// Adds the touch drag to the scroll offset while the gift menu is shown.
			if(InteractionManager.GetTouchCount() != 0 && (menu_ == Menu.ReceivedGiftList && InteractionManager.GetTouchPhase(0) == TouchPhase.Moved)) {
				vMapViewMiniMapScrollPosition.y += InteractionManager.GetTouchDeltaPosition(0).y;
		    }
			float iTempPaddingX_ = iScreenSizeW_ / 22.0f;
			if(GiftFriendListmode) {
				for(int i = 0; i < iMaxIteration; i++) {
					// sData_ must be text that DateTime.Parse accepts, or the exception ends this
					// OnGUI call.
					bool temp = FriendListUI.shared.makeGiftMember(
						iTempPaddingX_, 
						85 * i, 
						800,
						70, 
						pReceivedGiftList[i].iInstanceID_, 
						pReceivedGiftList[i].sSenderName_, 
						System.DateTime.Parse(pReceivedGiftList[i].sData_),
						pReceivedGiftList[i].sItemID_, 
						(Texture)Resources.Load("login/profil_icon1"),
						GiftFriendListmode,
						i,
						pReceivedGiftList[i].bRemoveGiftList_
					);
					// These rows come from the filtered list, so the entry itself is removed from
					// the full history list. Returning at once skips the rest of this frame's drawing.
					if(temp) {
						HistoryManager.pGiftRequest_.Remove(pReceivedGiftList[i]);
						GUI.EndScrollView();
						return;
					}
				}
			}
			else {
				for(int i = 0; i < iMaxIteration; i++) {
					// Sent gifts show the recipient's nickname, looked up by id.
					bool temp = FriendListUI.shared.makeGiftMember(
						iTempPaddingX_, 
						85 * i, 
						800,
						70, 
						pSendGiftList[i].iInstanceID_, 
						userInfo_.getNickNameByID(pSendGiftList[i].iReceipient_), 
						System.DateTime.Parse(pSendGiftList[i].sData_),
						pSendGiftList[i].sItemID_,
						(Texture)Resources.Load("login/profil_icon1"),
						GiftFriendListmode,
						i,	
						pSendGiftList[i].bRemoveGiftList_
					);
					if(temp) {
						HistoryManager.pSendGiftRequest_.Remove(pSendGiftList[i]);
						GUI.EndScrollView();
						return;
					}
				}
			}
			GUI.EndScrollView();

			// From the gift view, management always fetches FriendInfo again; because menu_
			// becomes Wait, Update loads the reply as the friend list.
			if(GUI.Button(cManagementFriend_, GUIManager.GetText("friend_module_management_friend"), pTextFieldBlack_)) {
				pRequest_ = Social_RequestManager.shared.makeRequest(LoadingManager.sServerURL_, sJ9Key_, "FriendInfo.aspx", string.Empty, string.Empty);
				menu_ = Menu.Wait;
				isListChanged_ = false;
				cUserTypedName_ = string.Empty;
			}
			
			if(GUI.Button(cRectAddFriend_, GUIManager.GetText("friend_module_add_friends"), pTextFieldBlack_)) {
				menu_ = Menu.FindFriend;
			}
			if(GUI.Button(cRectGiftList_, GUIManager.GetText("gift_confirm"), pTextFieldBlack_)) {
			}
			
			if(GiftFriendListmode)
			{
				// The tab buttons below switch between received and sent gifts, changing the frame
				// so it marks the active tab.
				if(GUI.Button(cRectNowFriendList_, GUIManager.GetText("gift_received"), pTextFieldWhite_)) {
					GiftFriendListmode = true;
				}
				
				pTextFieldBlack_.normal.textColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);
				if(GUI.Button(cRectAddMeFriendList_, GUIManager.GetText("gift_sent"), pTextFieldBlack_)) {
					GiftFriendListmode = false;
					if(GiftFriendListmode)
					{
						pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_list_1_960x640");
					}
					else
					{
						pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_list_2_960x640");
					}
				}
				pTextFieldBlack_.normal.textColor = Color.black;
			}
			else
			{
				pTextFieldBlack_.normal.textColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);
				if(GUI.Button(cRectNowFriendList_, GUIManager.GetText("gift_received"), pTextFieldBlack_)) {
					GiftFriendListmode = true;
					if(GiftFriendListmode)
					{
						pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_list_1_960x640");
					}
					else
					{
						pUIBackGroundBox_.normal.background = (Texture2D)Resources.Load ("login/png/friends_window_list_2_960x640");
					}
				}
				pTextFieldBlack_.normal.textColor = Color.black;
				if(GUI.Button(cRectAddMeFriendList_, GUIManager.GetText("gift_sent"), pTextFieldWhite_)) {
					GiftFriendListmode = false;
				}
			}
			if(GUI.Button(GUIManager.GetRectAResize(400, -320, 80, 80, Anchor.eMC), string.Empty, GUIStyle.none)) {
				if(menu_ == Menu.Wait || menu_ == Menu.ViewList) {
					DestroyAll();
				} else if(menu_ == Menu.FindFriend) {
					menu_ = Menu.ViewList;
					initView();
				} else if(menu_ == Menu.SearchFriend) {
					menu_ = Menu.FindFriend;
				} else if(menu_ == Menu.FindWithEmail) {
					menu_ = Menu.FindFriend;
				}
			}
		}

		//POPUP
		if(menu_ == Menu.ConnectFail) {
			string sTempText = string.Empty;
			sTempText = cTimeOutError_ + "\n" + cTimeOutError2_;
			
			// After a failure during search, the search bar is redrawn under the popup, so the
			// screen keeps the search layout.
			if(menuTemp_ == Menu.SearchFail || menuTemp_ == Menu.SearchFailByTimeout || menuTemp_ == Menu.SearchFriend || menuTemp_ == Menu.SearchWait) {
				GUI.Box(cRectSearchBar_, string.Empty, pSearchBox_);
				GUI.Box(cRectSearchButton_, GUIManager.GetText("friend_module_search"), pSearchButton_);
			}
			GUI.Box(cRectPopupBG_, string.Empty, pPopupBox_);
			GUI.Box(cRectPopupText_, sTempText, pLabelMNanum2_);
			GUI.Box(cRectPopupMark_, string.Empty, pErrorMark_);
			// Retry returns to the saved state and sets the flag that lets Update resume polling
			// for it. A failed nickname search resumes in SearchWait rather than SearchFriend.
			if(GUI.Button(cRect2PopupBtn1_, string.Empty, pOKButton_)) {
				menu_ = menuTemp_;
				fTime_ = -1;
				if(menuTemp_ == Menu.Wait) { 
					isFriendInfoRequestDo_ = true;
	            } else if(menuTemp_ == Menu.FindWithEmail) { 
					isAddRequestDo_ = true;
	            } else if(menuTemp_ == Menu.SearchFriend) { 
					isSearchRequestDo_ = true;
					menu_ = Menu.SearchWait;
	            } else if(menuTemp_ == Menu.AddMeWait) { 
					isFriendAddMeInfoRequestDo_ = true;
	            } else if(menuTemp_ == Menu.DeleteFriend) { 
					isDeleteRequestDo_ = true;
	            } else if(menuTemp_ == Menu.AddFollowerToFriend) { 
					isAddFollowerRequestDo_ = true;
	            } else if(menuTemp_ == Menu.AddResult) {
					isAddSearchRequestDo_ = true;
				}
	        } else if(GUI.Button(cRect2PopupBtn2_, string.Empty, pCancelButton_)) {
				menu_ = menuTemp_;

				if(menuTemp_ == Menu.AddMeWait) {
					menu_ = Menu.ViewList;
					ViewFriendListmode = true;
					initView();
				} else if(menuTemp_ == Menu.DeleteFriend) {
					menu_ = Menu.ViewList;
					initView();
				} else if(menuTemp_ == Menu.AddFollowerToFriend) {
					menu_ = Menu.ViewList;
					ViewFriendListmode = false;
					initView();
				} else if(menuTemp_ == Menu.AddResult) {
					menu_ = Menu.SearchFriend;
				}
	        }
		}

		// The depth is reset after drawing.
		GUI.depth = 0;
	}

	/// <summary>
	/// Replaces spaces with %20 and leaves every other character unchanged, so "a b" becomes
	/// "a%20b".
	/// </summary>
	public string ToHtmlURL(string sURL)
	{
		return sURL.Replace(" ", "%20");
	}

	/// <summary>
	/// Rebuilds both gift copies, keeping entries whose bThanks_ is false; each element must be a
	/// GiftItemList or the cast throws. A null received history closes the screen and returns
	/// before the sent list is rebuilt, which leaves that list empty only if it already was.
	/// </summary>
	public void initReceivedGiftList() {
		pReceivedGiftList.Clear();
		if(HistoryManager.pGiftRequest_ == null) {
			DestroyAll();
			return;
		}
		for(int i = 0; i < HistoryManager.pGiftRequest_.Count; i++) {
			if(((GiftItemList)HistoryManager.pGiftRequest_[i]).bThanks_ == false) {
				pReceivedGiftList.Add((GiftItemList)HistoryManager.pGiftRequest_[i]);
			}
		}
		pSendGiftList.Clear();
		for(int i = 0; i < HistoryManager.pSendGiftRequest_.Count; i++) {
			if(((GiftItemList)HistoryManager.pSendGiftRequest_[i]).bThanks_ == false) {
				pSendGiftList.Add((GiftItemList)HistoryManager.pSendGiftRequest_[i]);
			}
		}
	}

	
	/// <summary>
	/// When the scroll offset reaches the viewport height, appends the next source entry, drops the
	/// front entry once the window holds 10 or more, and pulls the offset back to 9/10 of the
	/// height so it does not fire again at once. With 25 friends and window 0..10: index 10 is
	/// appended, the window reaches 11 and the front is dropped, giving Min = 1 and Max = 11.
	/// </summary>
	public void downScrolling() {
		if (vMapViewMiniMapScrollPosition.y >= rScrollRect.height) {
			List<Friend_Database> p = new List<Friend_Database>();
			if (menu_ == Menu.SearchWait || menu_ == Menu.SearchFriend || menu_ == Menu.AddResult || menu_ == Menu.AddResultWait) {
				p = cSearchResult_;
			} else if (ViewFriendListmode) {
				p = userInfo_.getUserFriendList();
			} else if (!ViewFriendListmode) {
				p = userInfo_.getUserFriendAddMeList();
			}
			// Nothing happens when the window already ends at the last source entry.
			if (cScrollMemberCountMax_ < p.Count){
				// k caps the step at one entry and never beyond the end of the source list.
				int k = cScrollMemberCountMax_ + 1;
				if(p.Count < k) k = p.Count;
				for(int i = cScrollMemberCountMax_; i < k; i++) {
					userInfo_.addUserViewFriendListLast(p[i]);
					cScrollMemberCountMax_++;
				}
			
				if (userInfo_.getUserViewFriendList().Count >= 10) {
					int eTemp = cScrollMemberCountMin_;
					for(int i = eTemp; i < eTemp + 1; i++) {
						userInfo_.deleteUserFriendListFront();
						cScrollMemberCountMin_++;
					}
				}
				vMapViewMiniMapScrollPosition.y = rScrollRect.height / 10 * 9;
			}
		}
	}
	/// <summary>
	/// When the scroll offset drops below the viewport's y plus 10 and the window does not start at
	/// index 0, prepends the previous source entry, drops the last entry once the window holds 10
	/// or more, and sets the offset just past the threshold. From Min = 1 and Max = 11: index 0 is
	/// prepended and the last entry dropped, giving Min = 0 and Max = 10.
	/// </summary>
	public void upScrolling() {
		if (vMapViewMiniMapScrollPosition.y < rScrollRect.y + 10) {
			List<Friend_Database> p = new List<Friend_Database>();
			if (menu_ == Menu.SearchWait || menu_ == Menu.SearchFriend || menu_ == Menu.AddResult || menu_ == Menu.AddResultWait) {
				p = cSearchResult_;
			} else if (ViewFriendListmode) {
				p = userInfo_.getUserFriendList();
			} else if (!ViewFriendListmode) {
				p = userInfo_.getUserFriendAddMeList();
			}
			if (cScrollMemberCountMin_ != 0) {
				int k = cScrollMemberCountMin_ - 1;
				if(k < -1) k = -1;
				for(int i = cScrollMemberCountMin_; i > k; i--) {
					// Skips the insert if the source list has become shorter than the window's
					// start; Min still decreases by one.
					if(i - 1 != -1 && p.Count > i - 1) {
						userInfo_.addUserViewFriendListFront(p[i - 1]);
					}
					cScrollMemberCountMin_--;
				}
				
				if (userInfo_.getUserViewFriendList().Count >= 10) {
					int eTemp = cScrollMemberCountMax_;
					for(int i = eTemp; i < eTemp + 1; i++) {
						userInfo_.deleteUserFriendListLast();
						cScrollMemberCountMax_--;
					}
				}
				vMapViewMiniMapScrollPosition.y = rScrollRect.y + 11;
			}
		}
	}

	public void setJ9Key(string j9key)
	{
		sJ9Key_ = j9key;
	}
	
	public string getJ9Key()
	{
		return sJ9Key_;
	}

	public void setUserID(string userID)
	{
		userInfo_.setUserID(userID);
	}
	
	public string getUserID()
	{
		return userInfo_.getUserID();
	}

	/// <summary>
	/// The argument is stored as the user name.
	/// </summary>
	public void setUserName(string userID)
	{
		userInfo_.setUserName(userID);
	}
	
	public string getUserName()
	{
		return userInfo_.getUserName();
	}

	public string getUserEmail()
	{
		return userInfo_.getUserEmail();
	}

	public void setUserEmail(string email)
	{
		userInfo_.setUserEmail(email);
	}

	/// <summary>
	/// Kind "friend", "gift" or "follow" parses pRequest_.text as XML and fills the friend or
	/// added-me list; "search" parses it as JSON into cSearchResult_. Afterwards it sorts, sets
	/// menu_ for the kind and calls initView, so the window always restarts at the top of the new
	/// data.
	/// </summary>
	void LoadFriends(string Kind){
		XmlDocument xmlDoc = new XmlDocument();

		if(Kind != "search")
			xmlDoc.LoadXml(pRequest_.text);

		// A "gift" reply replaces the friend list too, because it comes from the same FriendInfo
		// request.
		if(Kind == "friend" || Kind == "gift")
			userInfo_.getUserFriendList().Clear();

		if(Kind == "search")
			cSearchResult_.Clear();

		if(Kind == "follow") {
			userInfo_.getUserFriendAddMeList().Clear();
		}
		
		if(Kind != "search") {
			// Expects a J9Aqua root holding a Friends element. If either is missing the indexer
			// yields null and the loop throws.
			foreach (XmlNode b in xmlDoc["J9Aqua"]["Friends"].ChildNodes) {
				
				Friend_Database temp2 = new Friend_Database();
				
				// Child nodes without an id attribute are skipped. Once id is present, usernick
				// and level are required, and level must parse as an integer.
				if(b.Attributes["id"] == null)
				{
					continue;
				}
				temp2.setUserID(b.Attributes["id"].Value);
				temp2.setUserName(b.Attributes["usernick"].Value);
				temp2.setUserLevel(System.Int32.Parse(b.Attributes["level"].Value));

				if ( b.Attributes["iconimagehash"] != null ) {
					temp2.sImageHash_ = b.Attributes["iconimagehash"].Value;
				}

				if(Kind == "friend" || Kind == "gift") {
					userInfo_.addUserFriendList(temp2);
				} 
				else if(Kind == "follow") {
					userInfo_.addUserFriendAddMeList(temp2);
				}
		 	}
			// This runs for every XML kind whenever the added-me list is non-empty, not only for
			// follow replies.
			if(userInfo_.cUserFriendAddMeList_.Count != 0)
			{
				Social_RequestManager.shared.getFollowerList();
			}
		} else {
			Hashtable hash = (Hashtable)Procurios.Public.JSON.JsonDecode(pRequest_.text);
			// Expects an object with a Friends array whose items carry usernick, id, level and
			// email, with iconimagehash optional.
			ArrayList a1 = (ArrayList)hash["Friends"];
			foreach(Hashtable a in a1) {
				Debug.Log(a.ToString());
				Friend_Database temp = new Friend_Database();
				temp.setUserName(a["usernick"].ToString());
				temp.setUserID(a["id"].ToString());
				// The cast assumes the decoder delivers numbers as double; the fraction is cut
				// off, so 12.0 becomes 12.
				temp.setUserLevel((int)((double)a["level"]));
				temp.setUserEmail(a["email"].ToString());
				
				if ( a["iconimagehash"] != null ) {
					temp.sImageHash_ = a["iconimagehash"].ToString();
				}

				// Each result is compared against the current friend list by id, so results that
				// are already friends are flagged.
				for(int i = 0; i < userInfo_.getUserFriendList().Count; i++) {
					if(temp.getUserID() == userInfo_.getUserFriendList()[i].getUserID()) {
						temp.setIsYourFriend(true);
					}
				}
				cSearchResult_.Add(temp);
			}
			if(cSearchResult_.Count != 0)
			{
				Social_RequestManager.shared.getSearchList();
			}
		}

		// Friend and follow replies return to ViewList, gift replies open the gift view and search
		// replies return to nickname search.
		if(Kind == "friend")
		{
			menu_ = Menu.ViewList;
			sortFriendList();
		}
		else if(Kind == "gift")
		{
			menu_ = Menu.ReceivedGiftList;
		}
		else if(Kind == "search")
		{
			menu_ = Menu.SearchFriend;
			sortSearchResult();
		}
		else if(Kind == "follow")
		{
			menu_ = Menu.ViewList;
			sortFollowList();
		}
		initView();
	}

	/// <summary>
	/// Orders friends by level from highest down, then orders by name, ascending, each run of equal
	/// level that starts where the level changes from the previous entry. If all levels are equal,
	/// the whole list is ordered by name instead. Example levels [5, 5, 3, 3, 3]: the run at index
	/// 2 has level 3, the inner scan reaches index 4 without a change, and because that is the last
	/// index and matches the entry before it, the end becomes 5, so indexes 2 to 4 are ordered by
	/// name.
	/// </summary>
	private void sortFriendList() {
		Debug.Log("!!!!!!!sorting!!!!!!!!!");
		int isNoSameLevel = 0;
		if(userInfo_.getUserFriendList().Count > 1) {
			for(int i = 1; i < userInfo_.getUserFriendList().Count; i++) {
				if(userInfo_.getUserFriendList()[i].getUserLevel() != userInfo_.getUserFriendList()[i - 1].getUserLevel()) {
					isNoSameLevel = 1;
					break;
				}
			}
		}
		// For each i, any later entry with a higher level is swapped in, so position i ends up
		// holding the highest remaining level.
		for(int i = 0; i < userInfo_.getUserFriendList().Count; i++) {
			for(int j = i; j < userInfo_.getUserFriendList().Count; j++) {
				if(userInfo_.getUserFriendList()[i].getUserLevel() < userInfo_.getUserFriendList()[j].getUserLevel()) {
					Friend_Database temp = userInfo_.getUserFriendList()[i];
					userInfo_.getUserFriendList()[i] = userInfo_.getUserFriendList()[j];
					userInfo_.getUserFriendList()[j] = temp;
				}
			}
		}
		int sameNum = 0;
		int sameFistIndex = 0;
		int sameLastIndex = 0;
		if(isNoSameLevel > 0) {
			for(int i = 0; i < userInfo_.getUserFriendList().Count; i++) {
				sameFistIndex = i;
				if(i > 0 && userInfo_.getUserFriendList()[i].getUserLevel() != userInfo_.getUserFriendList()[i - 1].getUserLevel()) {
					sameFistIndex = i;
					sameNum = userInfo_.getUserFriendList()[i].getUserLevel();
					// sameLastIndex stops on the first entry with a different level, making it the
					// exclusive end of the run. A run that reaches the list end leaves it on the
					// last index instead, which the check below extends to Count.
					for(int j = sameFistIndex; j < userInfo_.getUserFriendList().Count; j++) {
						sameLastIndex = j;
						if(userInfo_.getUserFriendList()[j].getUserLevel() != sameNum) {
							break;
						}
					}
					if(sameLastIndex == userInfo_.getUserFriendList().Count - 1 && userInfo_.getUserFriendList()[sameLastIndex - 1].getUserLevel() == userInfo_.getUserFriendList()[sameLastIndex].getUserLevel()) {
						sameLastIndex = userInfo_.getUserFriendList().Count;
					}
					for(int j = sameFistIndex; j < sameLastIndex; j++) {
						// Comparing every pair in the run and swapping when j's name sorts before
						// k's leaves the run in ascending name order.
						for(int k = sameFistIndex; k < sameLastIndex; k++) {
							if(userInfo_.getUserFriendList()[j].getUserName().CompareTo(userInfo_.getUserFriendList()[k].getUserName()) < 0) {
								Friend_Database temp = userInfo_.getUserFriendList()[j];
								userInfo_.getUserFriendList()[j] = userInfo_.getUserFriendList()[k];
								userInfo_.getUserFriendList()[k] = temp;
							}
						}
					}
				}
			}
		} else {
			for(int i = 0; i < userInfo_.getUserFriendList().Count; i++) {
				for(int j = 0; j < userInfo_.getUserFriendList().Count; j++) {
					if(userInfo_.getUserFriendList()[i].getUserName().CompareTo(userInfo_.getUserFriendList()[j].getUserName()) < 0) {
						Friend_Database temp = userInfo_.getUserFriendList()[i];
						userInfo_.getUserFriendList()[i] = userInfo_.getUserFriendList()[j];
						userInfo_.getUserFriendList()[j] = temp;
					}
				}
			}
		}
	}

	/// <summary>
	/// Drops added-me entries whose id matches a friend's id, then applies the same level-then-name
	/// ordering as sortFriendList to the remaining added-me list.
	/// </summary>
	private void sortFollowList() {
		//remove same index
		int iTempCount = userInfo_.getUserFriendList().Count;
		int isNoSameLevel = 0;
		for(int i = 0; i < iTempCount; i++) {
			for(int j = 0; j < userInfo_.getUserFriendAddMeList().Count; j++) {
				if(userInfo_.getUserFriendList()[i].getUserID() == userInfo_.getUserFriendAddMeList()[j].getUserID()) {
					userInfo_.getUserFriendAddMeList().RemoveAt(j);
				}
			}
		}
		
		// This check runs after the removal, so it only looks at the entries that remain.
		if(userInfo_.getUserFriendAddMeList().Count > 1) {
			for(int i = 1; i < userInfo_.getUserFriendAddMeList().Count; i++) {
				if(userInfo_.getUserFriendAddMeList()[i].getUserLevel() != userInfo_.getUserFriendAddMeList()[i - 1].getUserLevel()) {
					isNoSameLevel = 1;
					break;
				}
			}
		}

		//sort
		for(int i = 0; i < userInfo_.getUserFriendAddMeList().Count; i++) {
			for(int j = 0; j < userInfo_.getUserFriendAddMeList().Count; j++) {
				if(userInfo_.getUserFriendAddMeList()[i].getUserLevel() > userInfo_.getUserFriendAddMeList()[j].getUserLevel()) {
					Friend_Database temp = userInfo_.getUserFriendAddMeList()[i];
					userInfo_.getUserFriendAddMeList()[i] = userInfo_.getUserFriendAddMeList()[j];
					userInfo_.getUserFriendAddMeList()[j] = temp;
				}
			}
		}

		int sameNum = 0;
		int sameFistIndex = 0;
		int sameLastIndex = 0;
		if(isNoSameLevel > 0) {
			for(int i = 0; i < userInfo_.getUserFriendAddMeList().Count; i++) {
				sameFistIndex = i;
				if(i > 0 && userInfo_.getUserFriendAddMeList()[i].getUserLevel() != userInfo_.getUserFriendAddMeList()[i - 1].getUserLevel()) {
					sameFistIndex = i;
					sameNum = userInfo_.getUserFriendAddMeList()[i].getUserLevel();
					for(int j = sameFistIndex; j < userInfo_.getUserFriendAddMeList().Count; j++) {
						sameLastIndex = j;
						if(userInfo_.getUserFriendAddMeList()[j].getUserLevel() != sameNum) {
							break;
						}
					}
					if(sameLastIndex == userInfo_.getUserFriendAddMeList().Count - 1 && userInfo_.getUserFriendAddMeList()[sameLastIndex - 1].getUserLevel() == userInfo_.getUserFriendAddMeList()[sameLastIndex].getUserLevel()) {
						sameLastIndex = userInfo_.getUserFriendAddMeList().Count;
					}
					for(int j = sameFistIndex; j < sameLastIndex; j++) {
						for(int k = sameFistIndex; k < sameLastIndex; k++) {
							if(userInfo_.getUserFriendAddMeList()[j].getUserName().CompareTo(userInfo_.getUserFriendAddMeList()[k].getUserName()) < 0) {
								Friend_Database temp = userInfo_.getUserFriendAddMeList()[j];
								userInfo_.getUserFriendAddMeList()[j] = userInfo_.getUserFriendAddMeList()[k];
								userInfo_.getUserFriendAddMeList()[k] = temp;
							}
						}
					}
				}
			}
		} else {
			for(int i = 0, listCount = userInfo_.getUserFriendAddMeList().Count; i < listCount; i++) {
				for(int j = 0; j < listCount; j++) {
					if(userInfo_.getUserFriendAddMeList()[i].getUserName().CompareTo(userInfo_.getUserFriendAddMeList()[j].getUserName()) < 0) {
						Friend_Database temp = userInfo_.getUserFriendAddMeList()[i];
						userInfo_.getUserFriendAddMeList()[i] = userInfo_.getUserFriendAddMeList()[j];
						userInfo_.getUserFriendAddMeList()[j] = temp;
					}
				}
			}
		}
	}
	/// <summary>
	/// Moves results whose name equals the typed text exactly, case included, to the front, ordered
	/// from highest level down; the rest follow in ascending name order. Example: exact matches at
	/// levels 3, 7 and 5 are sorted to 3, 5, 7 and then each inserted at index 0, giving 7, 5, 3
	/// ahead of the others.
	/// </summary>
	private void sortSearchResult() {
		List<Friend_Database> tempSearchList = new List<Friend_Database>();
		// Iterating backwards lets RemoveAt run without shifting entries that have not been
		// visited yet.
		for(int i = cSearchResult_.Count - 1; i >= 0; i--) {
			if(cSearchResult_[i].getUserName() == cUserTypedName_) {
				tempSearchList.Add(cSearchResult_[i]);
				cSearchResult_.RemoveAt(i);
			}
		}
		
		for(int i = 0; i < cSearchResult_.Count; i++) {
			for(int j = 0; j < cSearchResult_.Count; j++) {
				if(cSearchResult_[i].getUserName().CompareTo(cSearchResult_[j].getUserName()) <= 0) {
					Friend_Database temp = cSearchResult_[i];
					cSearchResult_[i] = cSearchResult_[j];
					cSearchResult_[j] = temp;
				}
			}
		}

		for(int i = 0; i < tempSearchList.Count; i++) {
			for(int j = 0; j < tempSearchList.Count; j++) {
				if(tempSearchList[i].getUserLevel() < tempSearchList[j].getUserLevel()) {
					Friend_Database temp = tempSearchList[i];
					tempSearchList[i] = tempSearchList[j];
					tempSearchList[j] = temp;
				}
			}
		}
		
		for(int i = 0; i < tempSearchList.Count; i++) {
			cSearchResult_.Insert(0, tempSearchList[i]);
		}
	}

	/// <summary>
	/// Linear scan of the cached photos by member number. It returns the default friend image when
	/// no entry matches or the cache is empty.
	/// </summary>
	public Texture2D getTexture(string sID) {
		Texture2D pTemp = FriendManager.shared.pDefaultFriendImg_;
		foreach(FriendInfo a in Social_RequestManager.pArray_) {
			if(a.sMemberNo_ == sID) {
				pTemp = a.pPhoto_;
				return pTemp;
			}
			pTemp = FriendManager.shared.pDefaultFriendImg_;
		}
		return pTemp;
	}
	
	/// <summary>
	/// Looks up follower avatars in the follower cache by id, falling back to the default friend
	/// image when no entry matches.
	/// </summary>
	public Texture2D getFollowerTexture(string sID) {
		Texture2D pTemp = FriendManager.shared.pDefaultFriendImg_;
		foreach(Friend_Database a in Social_RequestManager.pFollower_) {
			if(a.getUserID() == sID) {
				pTemp = a.pTexture;
				return pTemp;
			}
			pTemp = FriendManager.shared.pDefaultFriendImg_;
		}
		return pTemp;
	}

	/// <summary>
	/// Looks up search-result avatars in the search cache by id, falling back to the default friend
	/// image when no entry matches.
	/// </summary>
	public Texture2D getSearchTexture(string sID) {
		Texture2D pTemp = FriendManager.shared.pDefaultFriendImg_;
		foreach(Friend_Database a in Social_RequestManager.pSearch_) {
			if(a.getUserID() == sID) {
				pTemp = a.pTexture;
				return pTemp;
			}
			pTemp = FriendManager.shared.pDefaultFriendImg_;
		}
		return pTemp;
	}
}
