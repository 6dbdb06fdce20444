/*
 * Runs the game's account login and sign-up flow as a Unity component. OnGUI draws the login,
 * terms, sign-up, guest-account and error popups, each chosen by a boolean flag, and its buttons
 * call setState to post a form to a server page. Update calls process every frame. process polls
 * the single pending WWW request through isRequestDone, which resends it on failure via setState,
 * then reads the reply text and moves to the next state. A successful game-server login stores the
 * returned key and nickname in PlayerPrefs. When the server's sequence number differs from the
 * saved one, it first replays queued requests from a per-nickname request.xml file through
 * pRequests_ before marking the login finished.
 */
using System;
using System.Xml;
using System.Security;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;


public class LoginManager : MonoBehaviour {

	/// <summary>
	/// Account kinds. The chosen one is kept both in iUserFirstLogin_ and in the "UserFirstLogin"
	/// pref, and it picks which server page setState posts to.
	/// </summary>
	public const int	iEmailUser_ = 100;
	public const int	iRandomUser_ = 200;

	/// <summary>
	/// Set in Awake and cleared in release, so other components reach the login state through this
	/// reference.
	/// </summary>
	public static LoginManager shared = null;

	/// <summary>
	/// Maps text ids to localized strings; filled once by loadText and read through GetText.
	/// </summary>
	public Dictionary<string, string>	pTextDic_ = new Dictionary<string, string>();

	/// <summary>
	/// Counts consecutive setState calls with the same state. Entering a new state resets it to 0,
	/// and each repeat adds 1. The call after it reaches 4 returns false, so one state's request is
	/// sent at most five times.
	/// </summary>
	private int	iTryCount_ = 0;
	/// <summary>
	/// The one outstanding server request. Each sending branch of setState replaces it, and process
	/// reads its text once isRequestDone reports success.
	/// </summary>
	private WWW pRequest_ = null;
	/// <summary>
	/// Requests rebuilt from request.xml in the eRequestUpLoad state. Update removes the front one
	/// once its isOK reports true.
	/// </summary>
	public LoginLinkedQueue	pRequests_ = new LoginLinkedQueue();
	/// <summary>
	/// Seconds since the current state's request was sent. It grows in process, is reset on a state
	/// change or a timeout, and isRequestDone treats more than 5 seconds as a timeout.
	/// </summary>
	private float				fRequestTime_ = 0.0f;
	private bool				bBannedPlayer_ = false;

	/// <summary>
	/// Read once in the eUserMainPopup state to decide whether the login popup shows, then cleared
	/// until the login-fail popup sets it again.
	/// </summary>
	public bool bLoginCheckShow_ = true;
	public bool bCreateIDCheckShow_ = true;
	public bool bLoginState_ = false;

	public bool	bScrollViewPopup_ = false;
	public bool bScrollViewRandomIDPopup_ = false;
	public bool	bNewCreateID_ = false;
	public bool	bUserMainPopup_ = false;
	public bool	bRandomIDCheckedFail_ = false;
	public bool	bTermsPopup_ = false;
	public bool	bUserLoginFail_ = false;
	public bool	bUserNewCreateID_ = false;
	public bool	bLoginComplete_ = false;
	/// <summary>
	/// 0 when no account kind is stored, otherwise iEmailUser_ or iRandomUser_. UserFirstLogin
	/// reloads it from prefs.
	/// </summary>
	public int	iUserFirstLogin_ = 0;

	public bool	bGenderMan_ = false;
	public bool	bGenderWomen_ = false;

	public bool bUserCreateIDSuccess_ = false;
	public bool	bUserLoginState_ = false;
	public bool	bRequestUpdateFail;

	public eLoginState	iLoginState_ = eLoginState.eStandby;

	/// <summary>
	/// Bound to the text fields of both the login popup and the sign-up form. The sign-up path
	/// clears them so the two forms do not share typed values.
	/// </summary>
	public string	sNewCreateID_ = string.Empty;
	public string	sNewCreatePassword_ = string.Empty;
	public string	sNewNickName_ = string.Empty;

	public GUIStyle	pNanumGothic16_ = null;
	public GUIStyle	pNanumGothic20_ = null;
	public GUIStyle	pNanumGothic20Center_ = null;
	public GUIStyle	pNanumBrush36_ = null;
	public GUIStyle	pNanumBrush36Right_ = null;
	public GUIStyle	pNanumBrush36Red_ = null;
	public GUIStyle	pNanumBrush36Gray_ = null;
	public GUIStyle	pNanumBrush48_ = null;
	public GUIStyle	pNanumBrush48Center_ = null;

	public GUIStyle	pLoginBackground_;
	public GUIStyle	pLoginOKButton_ = null;
	public GUIStyle	pCreateNewIDButton_ = null;
	public GUIStyle	pCreateNewRandomIDButton_ = null;
	public GUIStyle	pCancelButton_ = null;
	public GUIStyle	pTermsBackground_ = null;
	public GUIStyle	pTermsText_ = null;
	public GUIStyle	pCompleteBackground_ = null;
	public GUIStyle	pStar01_ = null;
	public GUIStyle	pStar02_ = null;
	public GUIStyle pIsChecked_ = null;
	public GUIStyle	pTermsPopup_ = null;
	public GUIStyle	pTermsPopupTitle_ = null;
	public GUIStyle	pPopupOKButton_ = null;
	public GUIStyle	pNewIDBackground_ = null;
	public GUIStyle	pRandomIDBackgroung_ = null;
	public bool		bCreateIDPopupFail_ = false;
	/// <summary>
	/// Vertical offset, in the layout units of GUIManager.GetRectAResize, of the red star that
	/// marks the field in error.
	/// </summary>
	public int		iStarY_ = 0;
	/// <summary>
	/// 0 for none, 1 for the "man" box, 2 for the "woman" box. Sent as the "gender" field when an
	/// account is created.
	/// </summary>
	public int		iGenderCheck_ = 0;
	/// <summary>
	/// Terms-acceptance checkbox, 0 or 1. Both the sign-up and guest paths reset it to 0 before
	/// showing the terms.
	/// </summary>
	public int		iChecked_ = 0;

	/// <summary>
	/// Content rectangle of the terms scroll view, built in Start from the two measured text
	/// blocks.
	/// </summary>
	public Rect	rTermsRect;
	public Rect	rTermsRect01_;
	public Rect	rTermsRect02_;

	public Vector2 scrollPosition = Vector2.zero;

	private string	sPlayerNickname_ = string.Empty;
	public string	sPlayerEmailID_ = string.Empty;
	public string	sPlayerPassword_ = string.Empty;
	/// <summary>
	/// Key from the game-server login reply. The upload replay writes it over the old key in each
	/// stored request.
	/// </summary>
	private string	sJ9Key_ = string.Empty;

	/// <summary>
	/// Placeholder that Login overwrites with Plugin.GetUDID before any request is sent.
	/// </summary>
	private string	sUDID_ = "123456789012345678901234567890elranor";
	private string	sDeviceKeyForPush_ = string.Empty;
	/// <summary>
	/// Sent as "ostype" with every request. Start sets it to "2" on Android; other platforms keep
	/// "1".
	/// </summary>
	private string	sOSType_ = "1";

	/// <summary>
	/// True while queued requests are being replayed. Update sets bRequestUpLoadComplete_ when the
	/// queue has drained or 20 seconds have passed, and process then ends the login.
	/// </summary>
	public bool bRequestUpLoad;
	public bool bRequestUpLoadComplete_;

	public string sErrorMessage_ = string.Empty;

	/// <summary>
	/// Mask character for the password field; Start sets it to '*'.
	/// </summary>
	private char[]	cChar = new char[1];

	/// <summary>
	/// The server's sequence value as text and the saved one as a number. iSequence_ starts from
	/// the "SequenceCount" pref, and the value 100000 makes process adopt the server's number
	/// directly.
	/// </summary>
	public string	sSequence_ = "100000";
	public static int	iSequence_ = 100000;

#region request upload indicator view
	public bool	bDrawIndicatorView;
	/// <summary>
	/// Seconds the replay queue has stayed empty. After more than 1 second Update marks the upload
	/// complete.
	/// </summary>
	public float fTime;	
	public GUIStyle pIndicatorBGStyle_;
	public Texture2D	pIndicator_;
	/// <summary>
	/// Total seconds the current upload has run, capped at 20 by Update.
	/// </summary>
	private float	fUpdateTime_ = 0.0f;
#endregion

#region drawIndicatorDialog Variable
	/// <summary>
	/// Spinner step counter kept between 0 and 12 by drawIndicatorDialog.
	/// </summary>
	public float angle;
	/// <summary>
	/// Both values use the screen size at the time the component is created, not the size at draw
	/// time.
	/// </summary>
	Vector2 pivot = new Vector2(Screen.width / 2,Screen.height / 2);
	Rect cDialogRect = new Rect (Screen.width*0.5f-30, Screen.height*0.5f-30, 60, 60);
#endregion
 
	/// <summary>
	/// Publishes the instance and resets the state before any Start runs, so other components can
	/// use shared from their own Start.
	/// </summary>
	void Awake()
	{
		shared = this;
		iLoginState_ = eLoginState.eStandby;
	}

	/// <summary>
	/// Restores the saved sequence and builds every GUIStyle from GUIManager fonts and sizes and
	/// from textures under Resources/login/png. It then loads the texts and measures the terms
	/// blocks for the scroll view.
	/// </summary>
	void Start() {
		iSequence_ = PlayerPrefs.GetInt ("SequenceCount", 100000);

		cChar[0]	=	'*';

		pNanumGothic16_	=	new GUIStyle();
		pNanumGothic16_.font	=	GUIManager.GetFont("Nanum");
		pNanumGothic16_.fontSize = GUIManager.GetFontSize(16);
		pNanumGothic16_.alignment = TextAnchor.UpperLeft;

		pNanumGothic20_	=	new GUIStyle();
		pNanumGothic20_.font	=	GUIManager.GetFont("Nanum");
		pNanumGothic20_.fontSize = GUIManager.GetFontSize(20);
		pNanumGothic20_.alignment = TextAnchor.UpperLeft;
		pNanumGothic20_.wordWrap = true;

		pNanumGothic20Center_ = new GUIStyle();
		pNanumGothic20Center_.font = GUIManager.GetFont("Nanum");
		pNanumGothic20Center_.fontSize = GUIManager.GetFontSize(20);
		pNanumGothic20Center_.alignment = TextAnchor.MiddleCenter;

		pNanumBrush36_	=	new GUIStyle();
		pNanumBrush36_.font	=	GUIManager.GetFont("NanumBrush");
		pNanumBrush36_.fontSize = GUIManager.GetFontSize(36);
		pNanumBrush36_.alignment = TextAnchor.UpperLeft;

		pNanumBrush36_	=	new GUIStyle();
		pNanumBrush36_.font	=	GUIManager.GetFont("NanumBrush");
		pNanumBrush36_.fontSize = GUIManager.GetFontSize(36);
		pNanumBrush36_.alignment = TextAnchor.UpperLeft;

		pNanumBrush36Right_	=	new GUIStyle();
		pNanumBrush36Right_.font	=	GUIManager.GetFont("NanumBrush");
		pNanumBrush36Right_.fontSize = GUIManager.GetFontSize(36);
		pNanumBrush36Right_.alignment = TextAnchor.UpperRight;

		pNanumBrush36Red_	=	new GUIStyle();
		pNanumBrush36Red_.font	=	GUIManager.GetFont("NanumBrush");
		pNanumBrush36Red_.fontSize = GUIManager.GetFontSize(36);
		pNanumBrush36Red_.alignment = TextAnchor.MiddleCenter;
		pNanumBrush36Red_.normal.textColor = new Color(220.0f / 255.0f, 1.0f, 1.0f, 1.0f);
		
		pNanumBrush36Gray_	=	new GUIStyle();
		pNanumBrush36Gray_.font	=	GUIManager.GetFont("NanumBrush");
		pNanumBrush36Gray_.fontSize = GUIManager.GetFontSize(36);
		pNanumBrush36Gray_.alignment = TextAnchor.UpperLeft;
		pNanumBrush36Gray_.normal.textColor = new Color(130.0f / 255.0f, 130.0f / 255.0f, 130.0f / 255.0f, 1.0f);

		pNanumBrush48_	=	new GUIStyle();
		pNanumBrush48_.font	=	GUIManager.GetFont("NanumBrush");
		pNanumBrush48_.fontSize = GUIManager.GetFontSize(48);
		pNanumBrush48_.alignment = TextAnchor.UpperLeft;

		pNanumBrush48Center_	=	new GUIStyle();
		pNanumBrush48Center_.font	=	GUIManager.GetFont("NanumBrush");
		pNanumBrush48Center_.fontSize = GUIManager.GetFontSize(48);
		pNanumBrush48Center_.alignment = TextAnchor.MiddleCenter;

		pLoginBackground_	=	new GUIStyle();
		pLoginBackground_.normal.background =	(Texture2D)Resources.Load("login/png/login_welcome_704x464");

		pLoginOKButton_		=	new GUIStyle();
		pLoginOKButton_.normal.background =	(Texture2D)Resources.Load("login/png/button_ok_218x76");

		pCreateNewIDButton_	=	new GUIStyle();
		pCreateNewIDButton_.normal.background =	(Texture2D)Resources.Load("login/png/button_signup_218x76");

		pCreateNewRandomIDButton_ = new GUIStyle ();
		pCreateNewRandomIDButton_.normal.background = (Texture2D)Resources.Load ("login/png/button_guestlogin_text_442x106");

		pCancelButton_		=	new GUIStyle();
		pCancelButton_.normal.background =	(Texture2D)Resources.Load("login/png/button_cancel_218x76_y");

		pTermsBackground_	=	new GUIStyle();
		pTermsBackground_.normal.background =	(Texture2D)Resources.Load("login/png/signup_tos_920x608");

		pTermsText_			=	new GUIStyle();
		pTermsText_.font	=	GUIManager.GetFont("Nanum");
		pTermsText_.fontSize = GUIManager.GetFontSize(16);
		pTermsText_.alignment = TextAnchor.UpperLeft;
		pTermsText_.richText = true;
		pTermsText_.wordWrap = true;

		pCompleteBackground_ = new GUIStyle();
		pCompleteBackground_.normal.background =	(Texture2D)Resources.Load("login/png/complete_682x448");

		pStar01_ = new GUIStyle();
		pStar01_.normal.background = (Texture2D)Resources.Load ("login/png/popup_star_1_58x58");

		pStar02_ = new GUIStyle ();
		pStar02_.normal.background = (Texture2D)Resources.Load ("login/png/popup_star_2_58x58");

		pIsChecked_ = new GUIStyle ();
		pIsChecked_.normal.background = (Texture2D)Resources.Load ("login/png/check_46x40");

		pTermsPopup_ = new GUIStyle ();
		pTermsPopup_.normal.background = (Texture2D)Resources.Load ("login/png/popup_560x360");

		pTermsPopupTitle_ = new GUIStyle ();
		pTermsPopupTitle_.normal.background = (Texture2D)Resources.Load ("login/png/popup_!_88x66");

		pPopupOKButton_ 	= new GUIStyle ();
		pPopupOKButton_.normal.background = (Texture2D)Resources.Load ("login/png/button_ok_218x76_w");

		pNewIDBackground_ = new GUIStyle ();
		pNewIDBackground_.normal.background = (Texture2D)Resources.Load ("login/png/signup_sign_920x608");

		pRandomIDBackgroung_ = new GUIStyle ();
		pRandomIDBackgroung_.normal.background = (Texture2D)Resources.Load ("login/png/button_guestlogin_442x106");

		// Must come before the GetText calls below, which would otherwise return the "no text for
		// key" fallback and be measured at the wrong height.
		loadText();

		// Only the width of this rectangle is used, as the wrap width for measuring the terms
		// text.
		Rect rect01 = GUIManager.GetRectAResize(0.0f, 0.0f, 702.0f, 20.0f, Anchor.eUL);

		string	sText = GetText("terms_01");
		float	fHeight = pTermsText_.CalcHeight(new GUIContent(sText), rect01.width);
		rTermsRect01_ = GUIManager.GetRectAScrollView(0.0f, 0.0f, 702.0f, fHeight, Anchor.eUL);

		sText = GetText("terms_02");
		fHeight = pTermsText_.CalcHeight(new GUIContent(sText), rect01.width);
		rTermsRect02_ = GUIManager.GetRectAScrollView(0.0f, 0.0f, 702.0f, fHeight, Anchor.eUL);
		// Places the second terms block directly under the first so the two labels stack inside
		// one scroll view.
		rTermsRect02_.y = rTermsRect01_.y + rTermsRect01_.height;

		// Scroll content covering both blocks. For example, heights of 900 and 400 give a content
		// height of 1300 for the 313-high view.
		rTermsRect = new Rect(rTermsRect01_.x, rTermsRect01_.y, rTermsRect01_.width, rTermsRect01_.height + rTermsRect02_.height);

		if (Application.platform == RuntimePlatform.Android)
		{
			sOSType_ = "2";
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The push device key is read only on iOS and only if a "devicekey" pref exists;
			// otherwise it stays empty.
			if (PlayerPrefs.HasKey("devicekey"))
			{
				sDeviceKeyForPush_ = PlayerPrefs.GetString("devicekey");
			}
		}
	}

	/// <summary>
	/// Android only: calls a static Java method to show the native busy dialog.
	/// removeIndicatorDialog closes it.
	/// </summary>
	public void showIndicatorDialog()
	{
		AndroidJavaClass cls = new AndroidJavaClass("com.elranor.indicatordialog.IndicatorDialogActivity");
		cls.CallStatic("showIndicatorDialog");
	}

	public void removeIndicatorDialog()
	{
		AndroidJavaClass cls = new AndroidJavaClass("com.elranor.indicatordialog.IndicatorDialogActivity");
		cls.CallStatic("closeIndicatorDialog");
	}

	/// <summary>
	/// Takes the field by ref so the caller's field itself becomes null, after the font and
	/// background texture references are dropped.
	/// </summary>
	public void releaseGUIStyle(ref GUIStyle pStyle)
	{
		pStyle.font	=	null;
		pStyle.normal.background	=	null;
		pStyle	=	null;
	}

	/// <summary>
	/// Empties the text table, disposes any pending request, nulls every style created in Start,
	/// and clears shared. The component should not draw after this, since OnGUI uses those styles.
	/// </summary>
	public void release()
	{
		pTextDic_.Clear();

		if (pRequest_ != null)
		{
			pRequest_.Dispose();
		}
		pRequest_ = null;

		releaseGUIStyle(ref pNanumGothic16_);
		releaseGUIStyle(ref pNanumGothic20_);
		releaseGUIStyle(ref pNanumGothic20Center_);

		releaseGUIStyle(ref pNanumBrush36_);
		releaseGUIStyle(ref pNanumBrush36Right_);
		releaseGUIStyle(ref pNanumBrush36Red_);
		releaseGUIStyle(ref pNanumBrush36Gray_);

		releaseGUIStyle(ref pNanumBrush48_);
		releaseGUIStyle(ref pNanumBrush48Center_);

		releaseGUIStyle(ref pLoginBackground_);
		releaseGUIStyle(ref pLoginOKButton_);
		releaseGUIStyle(ref pCreateNewIDButton_);
		releaseGUIStyle(ref pCreateNewRandomIDButton_);
		releaseGUIStyle(ref pCancelButton_);

		releaseGUIStyle(ref pTermsBackground_);
		releaseGUIStyle(ref pTermsText_);

		releaseGUIStyle(ref pCompleteBackground_);
		releaseGUIStyle(ref pStar01_);
		releaseGUIStyle(ref pStar02_);
		releaseGUIStyle(ref pIsChecked_);
		releaseGUIStyle(ref pTermsPopup_);
		releaseGUIStyle(ref pTermsPopupTitle_);
		releaseGUIStyle(ref pPopupOKButton_);

		releaseGUIStyle(ref pNewIDBackground_);
		releaseGUIStyle(ref pRandomIDBackgroung_);

		shared	=	null;
	}

	/// <summary>
	/// Runs the state machine first, then advances any request replay. At most one finished request
	/// leaves the queue per frame. For example, three requests finishing together take three
	/// frames, then one more second of an empty queue before completion.
	/// </summary>
	void Update()
	{
		process();

		if (bRequestUpLoad)
		{
			fUpdateTime_ += Time.deltaTime;

			if (fUpdateTime_ > 20.0f)
			{
				bRequestUpLoad = false;
				bRequestUpLoadComplete_ = true;
			}

			if (!pRequests_.isEmpty())
			{
				if (pRequests_.getFront().getData().isOK())
				{
					pRequests_.dequeue();
				}
			}
			else
			{
				fTime += Time.deltaTime;
				if (fTime > 1.0f)
				{
					bRequestUpLoad = false;
					bRequestUpLoadComplete_ = true;
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the device id, then uses the stored account kind. If one exists, it loads the
	/// saved credentials and starts the id check and returns true. Otherwise it shows the login
	/// popup and returns false.
	/// </summary>
	public bool Login()
	{
		sUDID_ = Plugin.GetUDID();

		if (UserFirstLogin())
		{
			bUserMainPopup_ = false;
			SetUserInfo();
			setState(eLoginState.eCheckUserID);
			return true;
		}
		else
		{
			bUserMainPopup_ = true;
			return false;
		}
	}

	public bool LoginState()
	{
		return bUserLoginState_;
	}

	public bool CheckLogin()
	{
		return bLoginComplete_;
	}

	/// <summary>
	/// Each value goes through GetPlayerPrefString, so a missing pref yields an empty string.
	/// </summary>
	public void SetUserInfo()
	{
		sPlayerNickname_ = GetPlayerPrefString("PlayerNickname");
		sPlayerEmailID_ = GetPlayerPrefString("PlayerEmaiiID");
		sPlayerPassword_ = GetPlayerPrefString("PlayerPassword");
		sJ9Key_ = GetPlayerPrefString("J9Key");
	}

	public bool CheckbBannedPlayer()
	{
		return bBannedPlayer_;
	}

	/// <summary>
	/// Also reloads iUserFirstLogin_ from the "UserFirstLogin" pref as a side effect. Any non-zero
	/// stored value counts as a stored login.
	/// </summary>
	public bool UserFirstLogin()
	{
		iUserFirstLogin_ = PlayerPrefs.GetInt("UserFirstLogin", 0);
		if (iUserFirstLogin_ != 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public string GetID()
	{
		return GetPlayerPrefString("PlayerEmaiiID");
	}

	public string GetPassword()
	{
		return GetPlayerPrefString("PlayerPassword");
	}

	public string GetNickname()
	{
		return GetPlayerPrefString("PlayerNickname");
	}

	public string GetJ9key()
	{
		return GetPlayerPrefString("J9Key");
	}

	/// <summary>
	/// Every popup block checks its own flag, so several can draw in one pass. Blocks drawn later
	/// sit on top of earlier ones.
	/// </summary>
	void OnGUI() {
#region indicator view
		if (bDrawIndicatorView)
		{			
			drawIndicatorDialog();
		}
#endregion

		if (bUserMainPopup_)
		{
			GUI.Box(GUIManager.GetRectAResize(-352.0f, -282.0f, 704.0f, 464.0f, Anchor.eMC), "", pLoginBackground_);

			// Naming the field lets the focus check below hide the grey placeholder while the user
			// is typing.
			GUI.SetNextControlName("loginID");
			sNewCreateID_ = GUIManager.GetTextField(-252, -150, 500, 53, Anchor.eMC, sNewCreateID_, 50, pNanumGothic20_);

			if (GUI.GetNameOfFocusedControl() == "loginID")
			{
			}
			else if (sNewCreateID_ == string.Empty)
			{
				GUI.Label(GUIManager.GetRectAResize(-232.0f, -146.0f, 300.0f, 53.0f, Anchor.eMC), "e-mail", pNanumBrush36Gray_);
			}

			GUI.SetNextControlName("loginPassword");
			sNewCreatePassword_ 		= GUIManager.GetPasswordField(-252, -58, 500, 53, Anchor.eMC, sNewCreatePassword_, 25, pNanumGothic20_, cChar);

			if (GUI.GetNameOfFocusedControl() == "loginPassword")
			{
			}
			else if (sNewCreatePassword_ == string.Empty)
			{
				GUI.Label(GUIManager.GetRectAResize(-232.0f, -54.0f, 300.0f, 53.0f, Anchor.eMC), "password", pNanumBrush36Gray_);
			}

			// Stores the email account kind in prefs before the server answers. A later failure
			// leaves that pref set.
			if (GUI.Button(GUIManager.GetRectAResize(-280.0f, 40.0f, 218.0f, 76.0f, Anchor.eMC), "", pLoginOKButton_)) {
				sPlayerEmailID_ = sNewCreateID_;
				sPlayerPassword_ = sNewCreatePassword_;
				bUserMainPopup_ = false;
				iUserFirstLogin_ = iEmailUser_;

				PlayerPrefs.SetInt("UserFirstLogin", iEmailUser_);

				setState(eLoginState.eCheckUserID);
			}
			
			// Sign-up goes first to the terms view; the form opens only after the terms are
			// accepted.
			if (GUI.Button(GUIManager.GetRectAResize(50.0f, 40.0f, 218.0f, 76.0f, Anchor.eMC), "", pCreateNewIDButton_)) {
				bScrollViewPopup_ = true;
				bUserMainPopup_ = false;
				iChecked_ = 0;
			}

			GUI.Box (GUIManager.GetRectAResize (-220.0f, 170.0f, 442.0f, 106.0f, Anchor.eMC), "", pRandomIDBackgroung_);

			// The guest button shows the same terms view, but its flag leads to device-account
			// creation instead of the sign-up form.
			if (GUI.Button(GUIManager.GetRectAResize(-220.0f, 170.0f, 442.0f, 106.0f, Anchor.eMC), "", pCreateNewRandomIDButton_)) {
				bScrollViewRandomIDPopup_ = true;
				bUserMainPopup_ = false;
				iChecked_ = 0;
			}

		}

		if (bScrollViewPopup_)
		{
			GUI.Box(GUIManager.GetRectAResize(-460.0f, -282.0f, 920.0f, 608.0f, Anchor.eMC), "", pTermsBackground_);
			GUI.Label(GUIManager.GetRectAResize(-280.0f, -258.0f, 560.0f, 73.0f, Anchor.eMC), GetText("create_new_id"), pNanumBrush48Center_);
			scrollPosition = GUI.BeginScrollView(GUIManager.GetRectAResize(-351.0f, -165.0f, 722.0f, 313.0f, Anchor.eMC), scrollPosition, rTermsRect);
			GUI.Label(rTermsRect01_, GetText("terms_01"), pTermsText_);
			GUI.Label(rTermsRect02_, GetText("terms_02"), pTermsText_);

			// Dragging the first touch moves the terms view by the finger's vertical movement,
			// added on top of the scroll view's own handling.
			if(Input.touchCount != 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
				}	
			}
			GUI.EndScrollView();

			// The box and the caption button below toggle the same flag, so tapping either accepts
			// or un-accepts the terms.
			if (GUI.Button(GUIManager.GetRectAResize(-345.0f, 150.0f, 66.0f, 60.0f, Anchor.eMC), "", iChecked_ == 1 ? pIsChecked_ : GUIStyle.none))
			{
				if (iChecked_ == 0)
				{
					iChecked_ = 1;
				}
				else if (iChecked_ == 1)
				{
					iChecked_ = 0;
				}
			}

			if (GUI.Button(GUIManager.GetRectAResize(-280.0f, 165.0f, 500.0f, 60.0f, Anchor.eMC), GetText("terms_popup_text_one_line"), pNanumGothic20_))
			{
				if (iChecked_ == 0)
				{
					iChecked_ = 1;
				}
				else if (iChecked_ == 1)
				{
					iChecked_ = 0;
				}
			}

			// Without acceptance only the terms notice opens. With it the sign-up form opens with
			// cleared email and password fields and no error star.
			if (GUI.Button(GUIManager.GetRectAResize(-239.0f, 208.0f, 218.0f, 76.0f, Anchor.eMC), "", pLoginOKButton_))
			{
				if (iChecked_ == 0)
				{
					bTermsPopup_ = true;
				}
				else
				{
					bUserNewCreateID_ = true;
					bScrollViewPopup_ = false;

					sErrorMessage_ = string.Empty;
					iStarY_ = -100;

					sNewCreateID_ = string.Empty;
					sNewCreatePassword_ = string.Empty;
				}
			}

			if (GUI.Button(GUIManager.GetRectAResize(19.0f, 208.0f, 218.0f, 76.0f, Anchor.eMC), "", pCancelButton_))
			{
				bUserNewCreateID_ = false;
				bScrollViewPopup_ = false;
				bScrollViewRandomIDPopup_ = false;
				bUserMainPopup_ = true;
			}
		}

		if (bUserNewCreateID_)
		{
			GUI.Box(GUIManager.GetRectAResize(-460.0f, -282.0f, 920.0f, 608.0f, Anchor.eMC), "", pNewIDBackground_);
			GUI.Label(GUIManager.GetRectAResize(-280.0f, -237.0f, 560.0f, 73.0f, Anchor.eMC), GetText("create_new_id"), pNanumBrush48Center_);
			GUI.Label(GUIManager.GetRectAResize(-412.0f, -130.0f, 180.0f, 53.0f, Anchor.eMC), "e-mail", pNanumBrush36Right_);
			GUI.Label(GUIManager.GetRectAResize(-412.0f, -38.0f, 180.0f, 53.0f, Anchor.eMC), "password", pNanumBrush36Right_);
			GUI.Label(GUIManager.GetRectAResize(-412.0f, 54.0f, 180.0f, 53.0f, Anchor.eMC), "nick name", pNanumBrush36Right_);
			GUI.Label(GUIManager.GetRectAResize(-412.0f, 136.0f, 180.0f, 53.0f, Anchor.eMC), "gender", pNanumBrush36Right_);
			GUI.Label(GUIManager.GetRectAResize(-162.0f, 136.0f, 120.0f, 53.0f, Anchor.eMC), "man", pNanumBrush36Right_);
			GUI.Label(GUIManager.GetRectAResize( 138.0f, 136.0f, 120.0f, 53.0f, Anchor.eMC), "woman", pNanumBrush36Right_);
			sNewCreateID_ = GUIManager.GetTextField(-202, -140, 450, 53, Anchor.eMC, sNewCreateID_, 50, pNanumGothic20_);

			if (GUI.GetNameOfFocusedControl() == "loginID")
			{
			} 
			else if (sNewCreateID_ == string.Empty) {
				GUI.Label(GUIManager.GetRectAResize(-182.0f, -140.0f, 300.0f, 53.0f, Anchor.eMC), "e-mail", pNanumBrush36Gray_);
			}

			sNewCreatePassword_ = GUIManager.GetTextField(-202, -48, 450, 53, Anchor.eMC, sNewCreatePassword_, 25, pNanumGothic20_);

			if (GUI.GetNameOfFocusedControl() == "loginPassword")
			{
			}
			else if (sNewCreatePassword_ == string.Empty)
			{
				GUI.Label(GUIManager.GetRectAResize(-182.0f, -48.0f, 300.0f, 53.0f, Anchor.eMC), GetText("password_hint"), pNanumBrush36Gray_);
			}

			GUI.SetNextControlName("newNickname");
			sNewNickName_ = GUIManager.GetTextField(-202, 44, 450, 53, Anchor.eMC, sNewNickName_, 16, pNanumGothic20_);

			if (GUI.GetNameOfFocusedControl() == "newNickname")
			{
			}
			else if (sNewNickName_ == string.Empty)
			{
				GUI.Label(GUIManager.GetRectAResize(-182.0f, 44.0f, 300.0f, 53.0f, Anchor.eMC), GetText("nickname_hint"), pNanumBrush36Gray_);
			}

			// Counts Hangul syllables and jamo as 2 and other characters as 1. For example, "ab"
			// plus one Hangul syllable shows "(4/16)". The field itself limits the input to 16
			// characters.
			int iNickNameCount = 0;
			foreach(char	cChar in sNewNickName_)
			{
				if(StringUtil.IsHangeul(cChar)|| StringUtil.IsChosung(cChar.ToString()) || StringUtil.IsJungsung(cChar.ToString()) || StringUtil.IsJongsung(cChar.ToString()))
				{
					iNickNameCount += 2;
				}
				else
				{
					iNickNameCount += 1;
				}
			}
			GUI.Label(GUIManager.GetRectAResize(228.0f, 96.0f, 120.0f, 53.0f, Anchor.eMC), "(" + iNickNameCount + "/" + 16 + ")", pNanumGothic20_);

			// Pressing an already selected gender box returns from OnGUI at once, so the blocks
			// after this one are not drawn in that pass.
			if (GUI.Button(GUIManager.GetRectAResize(-157.0f, 111.0f, 66.0f, 60.0f, Anchor.eMC), "", iGenderCheck_ == 1 ? pIsChecked_ : GUIStyle.none))
			{
				if (iGenderCheck_ == 1)
				{
					return;
				}
				iGenderCheck_ = 1;
			}

			if (GUI.Button(GUIManager.GetRectAResize( 91.0f, 111.0f, 66.0f, 60.0f, Anchor.eMC), "", iGenderCheck_ == 2 ? pIsChecked_ : GUIStyle.none))
			{
				if (iGenderCheck_ == 2)
				{
					return;
				}
				iGenderCheck_ = 2;
			}

			// Checks run in order and only the first failure is reported. A password shorter than
			// 5 characters comes first; then the email must be non-empty and contain both "@" and
			// "."; then the nickname must be non-empty and pass ProgressManager.sharde.NameFilter.
			// For example, "ab@c" has no "." and gives create_id_fail.
			if (GUI.Button(GUIManager.GetRectAResize(-239.0f, 208.0f, 218.0f, 76.0f, Anchor.eMC), "", pLoginOKButton_))
			{
				bCreateIDCheckShow_ = true;
				if (sNewCreatePassword_.Length < 5)
				{
					bCreateIDPopupFail_ = true;
					sErrorMessage_ = GetText("password_fail");
					iStarY_ = -43;
				}
				else if (sNewCreateID_ == string.Empty || !sNewCreateID_.Contains("@") || !sNewCreateID_.Contains("."))
				{
					bCreateIDPopupFail_ = true;
					sErrorMessage_ = GetText("create_id_fail");
					iStarY_ = -135;
				}
				else if (sNewNickName_ == string.Empty)
				{
					bCreateIDPopupFail_ = true;
					sErrorMessage_ = GetText("nickname_fail");
					iStarY_ = 49;
				}
				else if (ProgressManager.sharde.NameFilter(sNewNickName_))
				{
					setState(eLoginState.eNewCreateID);
				}
				else
				{
					bCreateIDPopupFail_ = true;
					sErrorMessage_ = GetText("nickname_fail");
					iStarY_ = 49;
				}
			}

			if (GUI.Button(GUIManager.GetRectAResize(19.0f, 208.0f, 218.0f, 76.0f, Anchor.eMC), "", pCancelButton_))
			{
				bUserNewCreateID_ = false;
				bScrollViewPopup_ = false;
				bScrollViewRandomIDPopup_ = false;
				bUserMainPopup_ = true;

				sNewCreateID_ = string.Empty;
				sNewCreatePassword_ = string.Empty;
				sNewNickName_ = string.Empty;
			}

			// The star goes next to the failed field using iStarY_, and the message uses the red
			// style.
			if (bCreateIDPopupFail_)
			{
				GUI.Label(GUIManager.GetRectAResize( 310.0f, iStarY_, 53.0f, 53.0f, Anchor.eMC), "*", pNanumBrush36Red_);
				GUI.Label(GUIManager.GetRectAResize(-300.0f, 155.0f, 600.0f, 76.0f, Anchor.eMC), sErrorMessage_, pNanumBrush36Red_);
			}
		}

		// Shown after process receives an "OK" for account creation. Its button returns to the
		// login popup so the new account can sign in.
		if (bUserCreateIDSuccess_)
		{
			GUI.Box(GUIManager.GetRectAResize(-341.0f, -224.0f, 682.0f, 448.0f, Anchor.eMC), "", pCompleteBackground_);
			GUI.Label(GUIManager.GetRectAResize(-280.0f, -189.0f, 560.0f, 73.0f, Anchor.eMC), GetText("complete_id"), pNanumBrush48Center_);
			GUI.Box(GUIManager.GetRectAResize(-178.0f, -199.0f, 58.0f, 58.0f, Anchor.eMC), "", pStar01_);
			GUI.Box(GUIManager.GetRectAResize( 120.0f, -199.0f, 58.0f, 58.0f, Anchor.eMC), "", pStar02_);

			GUI.Label(GUIManager.GetRectAResize(-290.0f, -139.0f, 600.0f, 250.0f, Anchor.eMC), GetText("complete_text"), pNanumBrush48Center_);

			if (GUI.Button(GUIManager.GetRectAResize(-110.0f, 60.0f, 218.0f, 76.0f, Anchor.eMC), "", pPopupOKButton_))
			{
				bUserCreateIDSuccess_ = false;
				bUserMainPopup_ = true;
			}
		}

		if (bScrollViewRandomIDPopup_)
		{
			GUI.Box(GUIManager.GetRectAResize(-460.0f, -282.0f, 920.0f, 608.0f, Anchor.eMC), "", pTermsBackground_);
			GUI.Label(GUIManager.GetRectAResize(-280.0f, -258.0f, 560.0f, 73.0f, Anchor.eMC), GetText("create_new_id"), pNanumBrush48Center_);
			scrollPosition = GUI.BeginScrollView(GUIManager.GetRectAResize(-351.0f, -165.0f, 722.0f, 313.0f, Anchor.eMC), scrollPosition, rTermsRect);
			GUI.Label(rTermsRect01_, GetText("terms_01"), pTermsText_);
			GUI.Label(rTermsRect02_, GetText("terms_02"), pTermsText_);

			if(Input.touchCount != 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
				}	
			}
			GUI.EndScrollView();

			if (GUI.Button(GUIManager.GetRectAResize(-345.0f, 150.0f, 66.0f, 60.0f, Anchor.eMC), "", iChecked_ == 1 ? pIsChecked_ : GUIStyle.none))
			{
				if (iChecked_ == 0)
				{
					iChecked_ = 1;
				}
				else if (iChecked_ == 1)
				{
					iChecked_ = 0;
				}
			}

			if (GUI.Button(GUIManager.GetRectAResize(-280.0f, 165.0f, 500.0f, 60.0f, Anchor.eMC), GetText("terms_popup_text_one_line"), pNanumGothic20_))
			{
				if (iChecked_ == 0)
				{
					iChecked_ = 1;
				}
				else if (iChecked_ == 1)
				{
					iChecked_ = 0;
				}
			}

			// On acceptance it stores the guest account kind and deletes any saved email and
			// password before requesting a device account.
			if (GUI.Button(GUIManager.GetRectAResize(-239.0f, 208.0f, 218.0f, 76.0f, Anchor.eMC), "", pLoginOKButton_))
			{
				if (iChecked_ == 0)
				{
					bTermsPopup_ = true;
				}
				else
				{
					sErrorMessage_ = string.Empty;
					iStarY_ = -100;
					bScrollViewRandomIDPopup_ = false;

					iUserFirstLogin_ = iRandomUser_;

					PlayerPrefs.SetInt("UserFirstLogin", iRandomUser_);
					PlayerPrefs.DeleteKey("PlayerEmaiiID");
					PlayerPrefs.DeleteKey("PlayerPassword");

					setState(eLoginState.eNewCreateRandomID);
				}
			}

			if (GUI.Button(GUIManager.GetRectAResize(19.0f, 208.0f, 218.0f, 76.0f, Anchor.eMC), "", pCancelButton_))
			{
				bUserNewCreateID_ = false;
				bScrollViewPopup_ = false;
				bScrollViewRandomIDPopup_ = false;
				bUserMainPopup_ = true;
			}
		}

		// Modal notice shown when OK is pressed without accepting the terms; its button only
		// closes it.
		if (bTermsPopup_)
		{
			GUI.Box(GUIManager.GetRectAResize(-280.0f, -130.0f, 560.0f, 360.0f, Anchor.eMC), "", pTermsPopup_);

			GUI.Box(GUIManager.GetRectAResize(-44.0f, -120.0f, 88.0f, 66.0f, Anchor.eMC), "", pTermsPopupTitle_);
			GUI.Label(GUIManager.GetRectAResize(-210.0f, -30.0f, 420.0f, 100.0f, Anchor.eMC), GetText("terms_popup_text"), pNanumGothic20Center_);


			if (GUI.Button(GUIManager.GetRectAResize(-110.0f, 118.0f, 218.0f, 76.0f, Anchor.eMC), "", pPopupOKButton_))
			{
				bTermsPopup_ = false;
			}
		}

		// Shows the message chosen by showErrorPopup. Closing it returns to standby and re-arms
		// the one-time login popup check.
		if (bUserLoginFail_)
		{
			GUI.Box(GUIManager.GetRectAResize(-280.0f, -130.0f, 560.0f, 360.0f, Anchor.eMC), "", pTermsPopup_);
			
			GUI.Box(GUIManager.GetRectAResize(-44.0f, -120.0f, 88.0f, 66.0f, Anchor.eMC), "", pTermsPopupTitle_);
			GUI.Label(GUIManager.GetRectAResize(-210.0f, -30.0f, 420.0f, 100.0f, Anchor.eMC), sErrorMessage_, pNanumGothic20Center_);
			
			
			if (GUI.Button(GUIManager.GetRectAResize(-110.0f, 118.0f, 218.0f, 76.0f, Anchor.eMC), "", pPopupOKButton_))
			{
				bUserLoginFail_ = false;
				iLoginState_ = eLoginState.eStandby;
				bUserMainPopup_ = true;
				bLoginCheckShow_ = true;
			}
		}

		if (bRequestUpdateFail)
		{
			GUI.Box(GUIManager.GetRectAResize(-280.0f, -130.0f, 560.0f, 360.0f, Anchor.eMC), "", pTermsPopup_);
			
			GUI.Box(GUIManager.GetRectAResize(-44.0f, -120.0f, 88.0f, 66.0f, Anchor.eMC), "Login Fail", GUIStyle.none);
			GUI.Label(GUIManager.GetRectAResize(-210.0f, -30.0f, 420.0f, 100.0f, Anchor.eMC), "Login Fail", pNanumGothic20Center_);
		}
	}

	/// <summary>
	/// Sets the state and sends that state's request. Calling it again with the current state
	/// counts as a retry and resends. A false return means the retry limit was reached and nothing
	/// was sent. States without a case only change iLoginState_.
	/// </summary>
	public bool setState(eLoginState iState)
	{
		if (iLoginState_ == iState)
		{
			if (iTryCount_ > 3)
			{
				return false;
			}
			iTryCount_++;
		}
		else
		{
			iTryCount_ = 0;
			fRequestTime_ = 0.0f;
		}

		iLoginState_ = iState;
		print("curr state : " + iLoginState_.ToString());

		switch (iLoginState_)
		{
		// Guest accounts log in with the device id alone. Email accounts send the stored email and
		// password with the device id.
		case	eLoginState.eCheckUserID:
			if (iUserFirstLogin_ == iRandomUser_)
			{
				WWWForm	pForm	=	new WWWForm();
				// Every form value, including the constant first field, is passed through
				// J9Crypt.EncryptAES before posting.
				pForm.AddField("enctype", J9Crypt.EncryptAES("j9enc"));
				pForm.AddField("deviceid", J9Crypt.EncryptAES(sUDID_));
				pForm.AddField("ostype", J9Crypt.EncryptAES(sOSType_));
				pForm.AddField("devicekey", J9Crypt.EncryptAES(sDeviceKeyForPush_));
				
				pRequest_ = new WWW(LoadingManager.sServerURL_ + "J9AquaDeviceLogin.aspx", pForm);
			}
			else
			{
				WWWForm	pForm	=	new WWWForm();
				pForm.AddField("enctype", J9Crypt.EncryptAES("j9enc"));
				pForm.AddField("acctid", J9Crypt.EncryptAES(sPlayerEmailID_));
				pForm.AddField("pwd", J9Crypt.EncryptAES(sPlayerPassword_));
				pForm.AddField("ostype", J9Crypt.EncryptAES(sOSType_));
				pForm.AddField("deviceid", J9Crypt.EncryptAES(sUDID_));
				pForm.AddField("devicekey", J9Crypt.EncryptAES(sDeviceKeyForPush_));

				pRequest_ = new WWW(LoadingManager.sServerURL_ + "J9AquaLogin.aspx", pForm);
			}
			break;
		case	eLoginState.eUDIDLogin:
			break;
		case	eLoginState.eNewCreateID:
			WWWForm	pNewCreatePostForm	=	new WWWForm();
			pNewCreatePostForm.AddField("enctype", J9Crypt.EncryptAES("j9enc"));
			pNewCreatePostForm.AddField("acctid", J9Crypt.EncryptAES(sNewCreateID_));
			pNewCreatePostForm.AddField("pwd", J9Crypt.EncryptAES(sNewCreatePassword_));
			pNewCreatePostForm.AddField("usernick", J9Crypt.EncryptAES(sNewNickName_));
			pNewCreatePostForm.AddField("gender", J9Crypt.EncryptAES(iGenderCheck_.ToString()));
			pNewCreatePostForm.AddField("ostype", J9Crypt.EncryptAES(sOSType_));
			pNewCreatePostForm.AddField("devicekey", J9Crypt.EncryptAES(sDeviceKeyForPush_));
			pNewCreatePostForm.AddField("deviceid", J9Crypt.EncryptAES(sUDID_));
			
			pRequest_ = new WWW(LoadingManager.sServerURL_ + "CreateAccount.aspx", pNewCreatePostForm);

			break;
		case	eLoginState.eNewCreateRandomID:
			WWWForm	pNewRandomIDCreatePostForm	=	new WWWForm();
			pNewRandomIDCreatePostForm.AddField("enctype", J9Crypt.EncryptAES("j9enc"));
			pNewRandomIDCreatePostForm.AddField("deviceid", J9Crypt.EncryptAES(sUDID_));
			pNewRandomIDCreatePostForm.AddField("ostype", J9Crypt.EncryptAES(sOSType_));
			pNewRandomIDCreatePostForm.AddField("devicekey", J9Crypt.EncryptAES(sDeviceKeyForPush_));

			pRequest_ = new WWW (LoadingManager.sServerURL_ + "CreateDeviceAccount.aspx", pNewRandomIDCreatePostForm);
			break;
		// UserFirstLogin reloads the account kind from prefs first. If none is stored, this branch
		// sends nothing and pRequest_ still holds the previous request. The player id used is
		// saved as "MemberNo".
		case	eLoginState.eGameServerLogin:
			if (UserFirstLogin())
			{
				if (iUserFirstLogin_ == iEmailUser_)
				{
					WWWForm	pForm	=	new WWWForm();
					pForm.AddField("enctype", J9Crypt.EncryptAES("j9enc"));
					pForm.AddField("acctid", J9Crypt.EncryptAES(sPlayerEmailID_));
					pForm.AddField("pwd", J9Crypt.EncryptAES(sPlayerPassword_));
					pForm.AddField("ostype", J9Crypt.EncryptAES(sOSType_));
					pForm.AddField("deviceid", J9Crypt.EncryptAES(sUDID_));
					pForm.AddField("devicekey", J9Crypt.EncryptAES(sDeviceKeyForPush_));

					pRequest_ = new WWW(LoadingManager.sServerURL_ + "J9AquaLogin.aspx", pForm);

					LoadingManager.SetPlayerPrefString("MemberNo", sPlayerEmailID_);
				}
				else if (iUserFirstLogin_ == iRandomUser_)
				{
					WWWForm	pForm	=	new WWWForm();
					pForm.AddField("enctype", J9Crypt.EncryptAES("j9enc"));
					pForm.AddField("ostype", J9Crypt.EncryptAES(sOSType_));
					pForm.AddField("deviceid", J9Crypt.EncryptAES(sUDID_));
					pForm.AddField("devicekey", J9Crypt.EncryptAES(sDeviceKeyForPush_));

					pRequest_ = new WWW(LoadingManager.sServerURL_ + "J9AquaDeviceLogin.aspx", pForm);

					LoadingManager.SetPlayerPrefString("MemberNo", sUDID_);
				}
			}
			break;
		// Shows a busy indicator for the platform: the native plugin on iOS, a Java dialog on
		// Android, or drawIndicatorDialog elsewhere. It then rebuilds stored requests into
		// pRequests_.
		case	eLoginState.eRequestUpLoad:
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Plugin.AddIndicatorView();
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				showIndicatorDialog();
			}
			else
			{
				bDrawIndicatorView = true;
			}

			// The file name starts with the player's nickname, so each account keeps its own
			// request log.
			string	sFilePath = Application.persistentDataPath + "/" + sPlayerNickname_ + "request.xml";
			try
			{
				StreamReader	pStreamReader = new StreamReader(sFilePath);
				char[]	split={'&', '=', '?'};

				string	sText = System.IO.File.ReadAllText(sFilePath);
				string[]	array;
				// A leading "j9encrypted" line marks an encrypted body. It is removed, and the
				// rest is decrypted with J9Crypt.DecryptAES before being split into lines.
				if (sText.Contains("j9encrypted\n"))
				{
					sText = sText.Replace("j9encrypted\n", string.Empty);
					string	text2 = J9Crypt.DecryptAES(sText);
					array = text2.Split('\n');
				}
				else
				{
					array = sText.Split('\n');
				}
				string request_prev_data = "Temp";
				
				for (int i = 0; i < array.Length; i++)
				{
					// Lines are skipped if they target the login, friend, data, remove-fish or
					// gift pages, if they have no query, or if they repeat the last kept line.
					if (array [i].Contains ("FriendInfo.aspx") || array [i].Contains ("J9AquaDeviceLogin.aspx") || array [i].Contains ("J9AquaLogin.aspx") || array [i].Contains ("j9aquadata") || array [i].Contains ("RemoveFish.aspx") || array [i].Contains ("GiftItem.aspx"))
						continue;
					if (!array [i].Contains ("?"))
						continue;
					if (request_prev_data == array [i])
						continue;
					
					request_prev_data = array [i];
					// Takes the 32 characters that follow the first 6 of the query and replaces
					// every occurrence of them in the line with the current key. A query shorter
					// than 38 characters throws, which ends the whole parse in the catch below.
					string	delete_j9key_xml = array [i].Split ('?') [1].Substring (6, 32);
					string	change_j9key_data = array [i].Replace (delete_j9key_xml, sJ9Key_);
					
					string[]	get_url_request_data_spl = change_j9key_data.Split ('?');
					string	get_url = get_url_request_data_spl [0];
					string	request_data;
					if (change_j9key_data.Contains ("?"))
					{
						request_data = get_url_request_data_spl [1];
					}
					else
					{
						continue;
					}
					WWWForm	form = new WWWForm ();
					// Splitting on '&', '=' and '?' gives alternating keys and values, and a field
					// is added only once both are present. For example, "a=1&b=2&c" adds a=1 and
					// b=2 and drops c.
					string[]	get_WWWForm = request_data.Split (split);
					string	key = "";
					string	data = "";
					int	add_count = 0;
					for (int j = 0; j < get_WWWForm.Length; j++)
					{
						float	division_number = j % 2;
						if (division_number == 0)
						{
							key = get_WWWForm [j];
							data = "";
							add_count++;
						}
						else
						{
							data = get_WWWForm [j];
							add_count++;
						}
						if (add_count == 2)
						{
							form.AddField (key, data);
							add_count = 0;
						}
					}
					
					// Each rebuilt request is wrapped in a queue node. Update removes it after it
					// reports isOK.
					LoginNode pData = new LoginNode (new LoginRequest (get_url, form));
					pRequests_.enqueue (pData);
					form = null;
				}
				pStreamReader.Close ();
			}
			catch (Exception	e)
			{
				print (e);
			}
			finally
			{
				// Restarts both upload timers and raises bRequestUpLoad, which Update watches.
				fUpdateTime_ = 0.0f;
				fTime = 0.0f;
				bRequestUpLoadComplete_ = false;
				bRequestUpLoad = true;
			}

			break;
		default:
			break;
		}
		return true;
	}

	/// <summary>
	/// Returns true only when the request has finished without an error. On an error, or when it is
	/// still pending after more than 5 seconds, it resends through setState with the same state,
	/// and it shows the error popup once retries run out. In those cases it returns false, so
	/// process keeps waiting.
	/// </summary>
	private bool isRequestDone()
	{
		if (pRequest_ != null && pRequest_.isDone)
		{
			if(pRequest_.error == null)
			{
				return true;
			}
			print("error : " + pRequest_.error + " (" + pRequest_.url + ")");
			
			if(!setState(iLoginState_))
			{
				print("request failed(" + iTryCount_ + ") : " + pRequest_.url);
				showErrorPopup(pRequest_.error);
			}
			
		}else if(pRequest_ != null && !pRequest_.isDone && fRequestTime_ > 5.0f){
			
			print("Time out (" + fRequestTime_.ToString() + " sec) : " + pRequest_.url);
			
			fRequestTime_ = 0f;
			
			if(!setState(iLoginState_)){
				print("request failed(" + iTryCount_ + ") : " + pRequest_.url);
				showErrorPopup("Time out");
			}
		}
		
		return false;
	}

	/// <summary>
	/// Called from Update every frame. It advances the request timer, then handles the reply for
	/// the current state. Each handler calls setState to go to the next state.
	/// </summary>
	private void process()
	{
		if (pRequest_ != null)
		{
			fRequestTime_ += Time.deltaTime;
		}

		// Runs every frame while the push key is empty and writes a fixed value into the
		// "devicekey" pref. Start reads that pref only on iOS.
		if (String.IsNullOrEmpty(sDeviceKeyForPush_))
		{
			PlayerPrefs.SetString("devicekey", "1234567890");
		}

		switch (iLoginState_)
		{
		case	eLoginState.eUserMainPopup:
			if (bLoginCheckShow_)
			{
				if (!CheckLogin())
				{
					bUserMainPopup_ = true;
				}
				else
				{
					bUserMainPopup_ = false;
				}
				bLoginCheckShow_ = false;
			}
			break;
		// Any reply containing "OK" counts as success and must be XML, because LoadXml throws
		// otherwise. Success marks the login complete and moves on to the game-server login.
		case	eLoginState.eCheckUserID:
			if (isRequestDone())
			{
				if (pRequest_.text.Contains("OK"))
				{
					Debug.Log("login check OK");

					XmlDocument	pXml	=	new XmlDocument();
					pXml.LoadXml(pRequest_.text);

					if (iUserFirstLogin_ == iEmailUser_)
					{
						iUserFirstLogin_ = iEmailUser_;
					}
					else
					{
						iUserFirstLogin_ = iRandomUser_;
					}
					bLoginComplete_ = true;
					setState(eLoginState.eGameServerLogin);
				}
				else if(pRequest_.text.Contains("Cannot find the device"))
				{
					bUserMainPopup_ = true;
					setState(eLoginState.eStandby);
				}
				else
				{
					showErrorPopup(pRequest_.text);
				}
			}
			break;
		// Success swaps the form for the completion popup. Failures are matched by message text to
		// an error code or localized text and a star position. Either way the state returns to
		// standby.
		case	eLoginState.eNewCreateID:
			if (isRequestDone())
			{
				print(pRequest_.text);
				if (pRequest_.text.Contains("OK"))
				{
					bUserNewCreateID_ = false;
					bUserCreateIDSuccess_ = true;
				}
				else
				{
					bCreateIDPopupFail_ = true;
					if (pRequest_.text.Contains("Need acctid"))
					{
						sErrorMessage_ = "error 1001";
						iStarY_ = -100;
					}
					else if (pRequest_.text.Contains("Need pwd"))
					{
						sErrorMessage_ = "error 1002";
						iStarY_ = -100;
					}
					else if (pRequest_.text.Contains("Need usernick"))
					{
						sErrorMessage_ = "error 1003";
						iStarY_ = -100;
					}
					else if (pRequest_.text.Contains("Need gender"))
					{
						sErrorMessage_ = "error 1004";
						iStarY_ = -100;
					}
					else if (pRequest_.text.Contains("Need DeviceID"))
					{
						sErrorMessage_ = "error 1005";
						iStarY_ = -100;
					}
					else if (pRequest_.text.Contains("Need enctype"))
					{
						sErrorMessage_ = "error 1006";
						iStarY_ = -100;
					}
					else if (pRequest_.text.Contains("Invalid enctype"))
					{
						sErrorMessage_ = "error 1007";
						iStarY_ = -100;
					}
					else if (pRequest_.text.Contains("Invalid Device ID"))
					{
						sErrorMessage_ = "error 1008";
						iStarY_ = -100;
					}
					else if (pRequest_.text.Contains("Invalid account id"))
					{
						sErrorMessage_ = GetText("create_id_fail");
						iStarY_ = 185;
					}
					else if (pRequest_.text.Contains("Invalid password"))
					{
						sErrorMessage_ = GetText("password_fail");
						iStarY_ = 277;
					}
					else if (pRequest_.text.Contains("Invalid ostype"))
					{
						sErrorMessage_ = "error 1009";
						iStarY_ = -100;
					}
					else if (pRequest_.text.Contains("Account already exist"))
					{
						sErrorMessage_ = GetText("create_new_id_fail");
						iStarY_ = 185;
					}
					else if (pRequest_.text.Contains("DB Error"))
					{
						sErrorMessage_ = "error 1010";
						iStarY_ = -100;
					}
				}
				bCreateIDCheckShow_ = false;
				setState(eLoginState.eStandby);
			}
			break;
		case	eLoginState.eNewCreateRandomID:
			if (isRequestDone())
			{
				print (pRequest_.text);
				if (pRequest_.text.Contains ("OK"))
				{
					iUserFirstLogin_ = iRandomUser_;

					setState (eLoginState.eGameServerLogin);
				}
				else if (pRequest_.text.Contains ("Device already exist"))
				{
					iUserFirstLogin_ = iRandomUser_;

					setState (eLoginState.eGameServerLogin);
				}
				else
				{
					showErrorPopup(pRequest_.text);
				}
				bCreateIDCheckShow_ = false;
			}
			break;
		case	eLoginState.eGameServerLogin:
			if (isRequestDone())
			{
				// A ban only raises bBannedPlayer_, which callers read through CheckbBannedPlayer.
				if (pRequest_.text.Contains ("Banned Player")) 
				{
					bBannedPlayer_ = true;
				} 
				else if (pRequest_.text.Contains ("OK")) 
				{
					// On a reset, all prefs are wiped. For email accounts the email and password
					// are read first, and they are written back by the SetPlayerPrefString calls
					// below.
					if (LoadingManager.shared.bReset_ && iUserFirstLogin_ == iEmailUser_) 
					{
						sPlayerEmailID_ = GetID ();
						sPlayerPassword_ = GetPassword ();
						
						PlayerPrefs.DeleteAll ();
						J9LogManager.shared.setPlayerID (GetID ());
					} 
					else if (LoadingManager.shared.bReset_ && iUserFirstLogin_ == iRandomUser_)
					{
						PlayerPrefs.DeleteAll ();

						if (Application.platform == RuntimePlatform.IPhonePlayer)
						{
							J9LogManager.shared.setPlayerID (Plugin.GetUDID ());
						}
						else if (Application.platform == RuntimePlatform.Android)
						{
							J9LogManager.shared.setPlayerID (SystemInfo.deviceUniqueIdentifier);
						}
					}

					Plugin.RemoveAllNotifications();
					if (iUserFirstLogin_ == iEmailUser_)
					{
						if (GetID () == string.Empty || GetID () == null)
						{
							J9LogManager.shared.setPlayerID (sPlayerEmailID_);
						} 
						else 
						{
							J9LogManager.shared.setPlayerID (GetID ());
						}
					}
					else if (iUserFirstLogin_ == iRandomUser_)
					{
						if (Application.platform == RuntimePlatform.IPhonePlayer)
						{
							J9LogManager.shared.setPlayerID (Plugin.GetUDID());
						}
						else if (Application.platform == RuntimePlatform.Android)
						{
							J9LogManager.shared.setPlayerID (SystemInfo.deviceUniqueIdentifier);
						}
					}
					XmlDocument	pXml	=	new XmlDocument();
					pXml.LoadXml(pRequest_.text);
					
					// Reads the J9Aqua/Login element. A missing element, or a missing j9key or
					// usernick attribute, throws here.
					XmlNode	pNode	=	pXml["J9Aqua"]["Login"];
					
					sJ9Key_	=	pNode.Attributes["j9key"].Value;
					sPlayerNickname_ = pNode.Attributes["usernick"].Value;

					LoadingManager.SetPlayerPrefString("PlayerNickname", sPlayerNickname_);
					LoadingManager.SetPlayerPrefString("J9Key", sJ9Key_);
					LoadingManager.SetPlayerPrefString("PlayerEmaiiID", sPlayerEmailID_);
					LoadingManager.SetPlayerPrefString("PlayerPassword", sPlayerPassword_);

					if (pNode.Attributes["iconimagehash"] != null)
					{
						PlayerPrefs.SetString("IconImageHash", pNode.Attributes["iconimagehash"].Value);
					}

					// The server sequence defaults to 100000 when absent. If the saved value is
					// still 100000, the server's value is adopted. For example, saved 100005 and
					// server 100007, with "isLogOut" not 1, differ and start the request upload.
					// Equal values, or "isLogOut" set to 1, finish the login at once.
					int	iTempSequenceNumber = 0;

					if (pNode.Attributes["sequence"] != null)
					{
						sSequence_ = pNode.Attributes["sequence"].Value;
						iTempSequenceNumber = int.Parse(sSequence_);
					}
					else
					{
						iTempSequenceNumber = 100000;
					}

					if (iSequence_ == 100000)
					{
						iSequence_ = iTempSequenceNumber;
					}

					int	iLogOutCheck = 0;

					iLogOutCheck = PlayerPrefs.GetInt ("isLogOut", 0);

					if (iLogOutCheck == 1)
					{
						iSequence_ = iTempSequenceNumber;
						setState(eLoginState.eStandby);
						bUserLoginState_ = true;
					}
					else
					{
						if (iSequence_ != iTempSequenceNumber)
						{
							setState(eLoginState.eRequestUpLoad);
						}
						else
						{
							iSequence_ = iTempSequenceNumber;
							setState(eLoginState.eStandby);
							bUserLoginState_ = true;
						}
					}
				}
				else
				{
					showErrorPopup(pRequest_.text);
					print("unknown error");
					print(pRequest_.text);
					pRequest_.Dispose();
					pRequest_ = null;
				}
			}
			break;
		// Waits for Update to report the upload complete. It then removes the platform's
		// indicator, adopts the server sequence, and finishes the login.
		case	eLoginState.eRequestUpLoad:
			if (bRequestUpLoadComplete_)
			{
				if(Application.platform == RuntimePlatform.IPhonePlayer)
				{
					Plugin.RemoveIndicatorView();
				}
				else if(Application.platform == RuntimePlatform.Android)
				{
					removeIndicatorDialog();
				}
				else
				{
					bDrawIndicatorView = false;
				}
				// sSequence_ still holds "100000" if the server sent no sequence attribute, so
				// that value is adopted in that case.
				if (sSequence_ != string.Empty)
				{
					iSequence_ = int.Parse(sSequence_);
				}

				setState(eLoginState.eStandby);
				bUserLoginState_ = true;
			}
			break;
		// Handles a reply for the eReset state, which has no sending case in setState. An "OK"
		// goes on to the game-server login; anything else drops the request.
		case	eLoginState.eReset:
			if (isRequestDone())
			{
				if (pRequest_.text.Contains("OK"))
				{
					setState(eLoginState.eGameServerLogin);
				}
				else
				{
					print("unknown error");
					print(pRequest_.text);
					pRequest_.Dispose();
					pRequest_ = null;
				}
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Hides the login popup and shows the fail popup. The first matching server phrase picks the
	/// message, and an unknown reply gives "error 9999". The state then returns to standby.
	/// </summary>
	public void showErrorPopup(string sText)
	{
		bUserMainPopup_ = false;
		bUserLoginFail_ = true;
		if (sText.Contains("Need acctid"))
		{
			sErrorMessage_ = "error 1001";
		}
		else if (sText.Contains("Need pwd"))
		{
			sErrorMessage_ = "error 1002";
		}
		else if (sText.Contains("Need DeviceID"))
		{
			sErrorMessage_ = "error 1005";
		}
		else if (sText.Contains("Need enctype"))
		{
			sErrorMessage_ = "error 1006";
		}
		else if (sText.Contains("Invalid enctype"))
		{
			sErrorMessage_ = "error 1007";
		}
		else if (sText.Contains("Invalid Device ID"))
		{
			sErrorMessage_ = "error 1008";
		}
		else if (sText.Contains("Invalid ostype"))
		{
			sErrorMessage_ = "error 1009";
		}
		else if (sText.Contains("DB Error"))
		{
			sErrorMessage_ = "error 1010";
		}
		else if (sText.Contains("Need devicekey"))
		{
			sErrorMessage_ = "error 1011";
		}
		else if (sText.Contains("Failed to find account id"))
		{
			sErrorMessage_ = GetText("id_does_not_exist");
		}
		else if (sText.Contains("Cannot find the device"))
		{
			sErrorMessage_ = GetText("unregistered_deviceid");
		}
		else if (sText.Contains("Invalid Password"))
		{
			sErrorMessage_ = GetText("invalid_password");
		}
		else if (sText.Contains("Account not exist"))
		{
			sErrorMessage_ = GetText("id_does_not_exist");
		}

		else
		{
			sErrorMessage_ = "error 9999";
		}
		Debug.Log ("Error Message : " + sText);
		setState(eLoginState.eStandby);

	}

	/// <summary>
	/// Decodes a pref stored as Base64 of UTF-8 bytes. A missing key returns an empty string, and a
	/// value that is not valid Base64 throws.
	/// </summary>
	public static string	GetPlayerPrefString(string sKey)
	{
		string	sText = string.Empty;

		if (PlayerPrefs.HasKey(sKey))
		{
			string	sEncodedText = PlayerPrefs.GetString(sKey);
			UTF8Encoding	pEncoder = new UTF8Encoding();
			Decoder	pDecoder = pEncoder.GetDecoder();

			byte[]	pOutput = Convert.FromBase64String(sEncodedText);
			int	iCharCount = pDecoder.GetCharCount(pOutput, 0, pOutput.Length);
			char[] parsedChar = new char[iCharCount];
			pDecoder.GetChars(pOutput, 0, pOutput.Length, parsedChar, 0);

			sText = new string(parsedChar);
		}

		return sText;
	}

	/// <summary>
	/// Loads the Terms text asset, an XML with one child per string under J9Aqua/Terms. It reads
	/// the "en" attribute when the language is English and "kr" otherwise. A duplicate id, or a
	/// second call, throws from Dictionary.Add.
	/// </summary>
	public void loadText()
	{
		TextAsset pTextAsset = (TextAsset)Resources.Load("Terms");
		XmlDocument	pXmlDocument	=	new XmlDocument();
		pXmlDocument.LoadXml(pTextAsset.text);

		XmlNode	pTextsNode = pXmlDocument["J9Aqua"]["Terms"];

		string	sText = "kr";

		if (GUIManager.iLan_ == Language.eEn)
		{
			sText = "en";
		}

		foreach(XmlNode pNode in pTextsNode)
		{
			pTextDic_.Add(pNode.Attributes["id"].Value, pNode.Attributes[sText].Value);
		}
	}
	
	/// <summary>
	/// Missing keys return a visible placeholder naming the key instead of throwing.
	/// </summary>
	public string GetText(string sKey)
	{
		if (pTextDic_.ContainsKey(sKey))
		{
			return	pTextDic_[sKey];
		}

		return "no text for key : " + sKey;
	}

	#region drawIndicatorDialog during request receive,send
	/// <summary>
	/// Draws on top of other GUI and uses a full-screen button to take all clicks. angle grows 10
	/// per second and wraps at 12, and its whole part times 30 gives 12 fixed steps of rotation.
	/// For example, 7.9 gives 210 degrees. The saved matrix is restored so later GUI is not
	/// rotated.
	/// </summary>
	public void drawIndicatorDialog()
	{
		GUI.depth = -1000;
		
		if(GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, pIndicatorBGStyle_)){}
		
		angle += Time.deltaTime*10;
		if(angle > 12)
			angle -= 12;
		
		Matrix4x4  matrixBackUp = GUI.matrix;
		GUIUtility.RotateAroundPivot(30*(int)angle, pivot);  
		
		GUI.DrawTexture(cDialogRect, pIndicator_);
		
		GUI.matrix = matrixBackUp;
		
	}
	#endregion
}
