using UnityEngine;
using System.Collections.Generic;
using System.Xml;



public class ChangeAccountManager : MonoBehaviour {

		
	private WWW pRequest_;
	
	public void ChangeNickname(string sName, string sNewName)
	{
		
		sJ9Key = PlayerManager.shared.sJ9Key_;
		
		WWWForm pForm = new WWWForm();
		pForm.AddField("j9key", J9Crypt.EncryptAES(sJ9Key));
		pForm.AddField("usernick", J9Crypt.EncryptAES(sName));
		pForm.AddField("newusernick", J9Crypt.EncryptAES(sNewName));
		
		pRequest_ = new WWW(LoadingManager.sServerURL_ + "ChangeUsernick.aspx", pForm);

		Plugin.AddIndicatorView();
		bUpdataStartNick_ = true;
	}
	
	public void ChangeNicknameProcess()
	{
		if(isRequestDone() == true) 
		{
			if(pRequest_.text.Contains("OK"))
			{
				Plugin.RemoveIndicatorView();
				bNicknameChangeFail_ = false;
				bNicknameChangeSuccess_ = true;
				PlayerManager.shared.setNickname(sNewNickName_);
				bUpdataStartNick_ = false;

			}
			else
			{
				Debug.Log("Change Nickname Fail");
				Plugin.RemoveIndicatorView();
				bUpdataStartNick_ = false;
				bNicknameChangeFail_ = true;
			}
		}
	}
	
	public bool bPlaying_;
	public bool bUpdataStart_;

	public bool bLogOutPopup_;
	public bool bAccountSyncPopup_;
	public bool bUpdataStartNick_;

	public void ChangeAccount()
	{
        if (Application.platform == RuntimePlatform.Android)
        {
            sOSType_ = "1";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sOSType_ = "2";
        }

		sDevicekey_ = PlayerPrefs.GetString("devicekey");
		sDeviceID_ = Plugin.GetUDID();
		
		sJ9Key = PlayerManager.shared.sJ9Key_;
		
#if UNITY_EDITOR
		sDevicekey_ = "1111";
        sOSType_ = "1";
#endif
		
		WWWForm pForm = new WWWForm();
		pForm.AddField("enctype", J9Crypt.EncryptAES("j9enc"));
		pForm.AddField("j9key", 		J9Crypt.EncryptAES(sJ9Key)); 
		pForm.AddField("id", 			J9Crypt.EncryptAES(sID_)); 
		pForm.AddField("pwd", 			J9Crypt.EncryptAES(sPassWord_)); 
		pForm.AddField("usernick", 		J9Crypt.EncryptAES(sNickname_));
		pForm.AddField("gender", 		J9Crypt.EncryptAES(iGender_.ToString()));
		pForm.AddField("ostype", 		J9Crypt.EncryptAES(sOSType_));
		pForm.AddField("devicekey", 	J9Crypt.EncryptAES(sDevicekey_));
		pForm.AddField("deviceid", 		J9Crypt.EncryptAES(sDeviceID_));

		pRequest_ = new WWW(LoadingManager.sServerURL_ + "ChangeAccountType.aspx", pForm);
		Plugin.AddIndicatorView();
		bUpdataStart_ = true;
	}
	
	public void ChangeAccountProcess()
	{
		if(isRequestDone() == true) 
		{
			print (pRequest_.text);
			if (pRequest_.text.Contains("OK")) 
			{		
				Plugin.RemoveIndicatorView();
				bUpdataStart_ = false;
				bUserCreateIDSuccess_ = true;
				bCreateIDPopupFail_ = false;
				Plugin.RemoveIndicatorView();
			} 

			else 
			{    
						
					bCreateIDPopupFail_ = true;
					
					if(pRequest_.text.Contains("Need acctid"))
					{
						sErrorMessage_ = "error 1001";
						iStarY_ = -420;
					}
					else if(pRequest_.text.Contains("Need pwd"))
					{
						sErrorMessage_ = "error 1002";
						iStarY_ = -420;
					}
					else if(pRequest_.text.Contains("Need usernick"))
					{
						sErrorMessage_ = "error 1003";
						iStarY_ = -420;
					}
					else if(pRequest_.text.Contains("Need gender"))
					{
						sErrorMessage_ = "error 1004";
						iStarY_ = -420;
					}
					else if(pRequest_.text.Contains("Need DeviceID"))
					{
						sErrorMessage_ = "error 1005";
						iStarY_ = -420;
					}
					else if(pRequest_.text.Contains("Need enctype"))
					{
						sErrorMessage_ = "error 1006";
						iStarY_ = -420;
					}
					else if(pRequest_.text.Contains("Invalid enctype"))
					{
						sErrorMessage_ = "error 1007";
						iStarY_ = -420;
					}
					else if(pRequest_.text.Contains("Invalid Device ID"))
					{	
						sErrorMessage_ = "error 1008";
						iStarY_ = -420;
						
					}
					else if(pRequest_.text.Contains("Invalid account id"))
					{
						sErrorMessage_ = GetText("create_id_fail");
						iStarY_ = -135;
					}
					else if(pRequest_.text.Contains("Invalid Password"))
					{					
						sErrorMessage_ = GetText("invalid_password");
						iStarY_ = -100;
					}
					else if(pRequest_.text.Contains("Invalid ostype"))
					{
						sErrorMessage_ = "error 1009";
						iStarY_ = -420;
					}
					else if(pRequest_.text.Contains("Account already exist"))
					{					
						sErrorMessage_ = GetText("create_new_id_fail");
						iStarY_ = -135;
						
					}
					else if(pRequest_.text.Contains("DB Error"))
					{					
						sErrorMessage_ = "error 1010";
						iStarY_ = -420;
						
					}
					else if(pRequest_.text.Contains("Account not exist"))
					{					
						sErrorMessage_ = GetText("id_does_not_exist");
						
					}
					else
					{
						
						sErrorMessage_ = "error 1011";					
						iStarY_ = -420;
					}
					
					Debug.Log(pRequest_.text);
					bUpdataStart_ = false;
				Plugin.RemoveIndicatorView();
			}
		} 
	}
	
	 public static ChangeAccountManager shared = null;
	 
	 void Awake() {
	 	
		shared = this;
	 }
	 
	 void Start(){
		
	 	this.loadText();
	 	this.initGUIStyles();
	 }
	 
	void initGUIStyles(){
		
		pNanumBrush48Center_ = new GUIStyle();		
		pNanumBrush48Center_.font = GUIManager.GetFont("NanumBrush");
		pNanumBrush48Center_.fontSize = GUIManager.GetFontSize(48);
		pNanumBrush48Center_.alignment = TextAnchor.MiddleCenter;
		
		pNanumBrush36Right_ = new GUIStyle();
		
		pNanumBrush36Right_.font = GUIManager.GetFont("NanumBrush");
		pNanumBrush36Right_.fontSize = GUIManager.GetFontSize(36f);
		pNanumBrush36Right_.alignment = TextAnchor.MiddleRight;
		
		pNanumGothic20_ = new GUIStyle();
		
		pNanumGothic20_.font = GUIManager.GetFont("Nanum");
		pNanumGothic20_.fontSize = GUIManager.GetFontSize(20f);
		pNanumGothic20_.alignment = TextAnchor.MiddleLeft;
		pNanumGothic20_.wordWrap = true;
		
		pNanumBrush36Gray_ = new GUIStyle();
		
		pNanumBrush36Gray_.font = GUIManager.GetFont("NanumBrush");
		pNanumBrush36Gray_.fontSize = GUIManager.GetFontSize(36f);
		pNanumBrush36Gray_.alignment = TextAnchor.MiddleLeft;
		pNanumBrush36Gray_.normal.textColor = new Color(130f/255f, 130f/255f, 130f/255f, 255f/255f);
		
		
		
		pNanumBrush36Red_ = new GUIStyle();
		
		pNanumBrush36Red_.font = GUIManager.GetFont("NanumBrush");
		pNanumBrush36Red_.fontSize = GUIManager.GetFontSize(36f);
		pNanumBrush36Red_.alignment = TextAnchor.MiddleCenter;
		pNanumBrush36Red_.normal.textColor = new Color(220f/255f, 000f/255f, 000f/255f, 255f/255f);
	}
	

	 void Update () {
		
		if (RequestManager.shared.pRequests_.isEmpty ()) {
			if (bUpdataStart_) {
				this.ChangeAccountProcess (); 
			}
			
			if(bUpdataStartNick_){
				this.ChangeNicknameProcess();
			}
		}
	 }
	 
	 public  GUIStyle pNewIDBackground_;
	 public  GUIStyle pNanumBrush48Center_;
	 public  GUIStyle pNanumBrush36Right_;
	 public  GUIStyle pNanumGothic20_;
	 
	 public  GUIStyle pNanumBrush36Gray_;
	 public  GUIStyle pNanumBrush36Red_;
	 
	 public 	GUIStyle pIsChecked_;
	 public 	GUIStyle pIsDontChecked_;
	 public     GUIStyle pLoginOKButton_;
	 public     GUIStyle pCancelButton_;
	 public  GUIStyle pCompleteBackground_;
	 
	 public GUIStyle pStar01_;
	 public GUIStyle pStar02_;
	 
	 public GUIStyle pPopupOKButton_;
	 
	 
	 public GUIStyle pNicknameLabel_;
	 
	 public Dictionary<string,string> pTextDic_ = new Dictionary<string,string>();
	 
	 void OnGUI(){
		
		if(bPlaying_){
			GUI.Window (10, new Rect(0,0,Screen.width,Screen.height), CreateWindow, string.Empty, GUIStyle.none);
		}
		
		if(bLogOutPopup_){
			GUI.Window (11, new Rect(0,0,Screen.width,Screen.height), CreateWindowLogout, string.Empty, GUIStyle.none);
		}
		
		if(bAccountSyncPopup_){
			GUI.Window (12, new Rect(0,0,Screen.width,Screen.height), CreateWindowSync, string.Empty, GUIStyle.none);
		}
		
		if (bChangeNickname) {	
			GUI.Window (13, new Rect (0, 0, Screen.width, Screen.height), ChangeNickNamePopup, string.Empty, GUIStyle.none);	
		}
	 }

	public string sNewNickName_ = string.Empty;

	public bool bCreateIDPopupFail_;
	public bool bUserCreateIDSuccess_;

	public string sErrorMessage_;
	
	public bool bChangeNickname;
	public bool bNicknameChangeFail_;
	public bool bNicknameChangeSuccess_;
	public bool bNetworkFailPopup_;
	
	public float fRequestTime_ = 0;
	public int iStarY_ = 0;

	public void ChangeNickNamePopup(int id)
	{
		GUI.Box(GUIManager.GetRectAResize(-341, -224, 682, 448, Anchor.eMC), string.Empty, pCompleteBackground_);
		GUI.Label (GUIManager.GetRectAResize (-280, -209, 560, 73, Anchor.eMC), GetText("change_nickname_title"), pNanumBrush48Center_);
		
		
		
		GUI.Box(GUIManager.GetRectAResize(-183, -209, 58, 58, Anchor.eMC), string.Empty, pStar01_);
		
		
		GUI.Box(GUIManager.GetRectAResize(125, -209, 58, 58, Anchor.eMC), string.Empty, pStar02_);
		
		if(bNicknameChangeSuccess_ == false)
		{
			
			GUI.Label (GUIManager.GetRectAResize (-290, -183, 600, 200, Anchor.eMC), GetText("change_nickname_text"), pNanumBrush48Center_);
		
			
			int length = 0;
	
			foreach(char c in sNewNickName_){
				if(StringUtil.IsHangeul(c) || StringUtil.IsChosung(c.ToString()) || StringUtil.IsJungsung(c.ToString()) || StringUtil.IsJongsung(c.ToString())){
					length += 2;
				}else{
					length += 1;
				}
			}
			GUI.Label (GUIManager.GetRectAResize (175, -64, 120, 53, Anchor.eMC), "(" + length + "/16)", pNanumGothic20_);
			
			GUI.Box(GUIManager.GetRectAResize(-245, -17, 483, 60, Anchor.eMC), string.Empty, pNicknameLabel_);
			
			sNewNickName_ = GUIManager.GetTextField (-235, -07, 462, 53, Anchor.eMC, sNewNickName_, 16, pNanumGothic20_);
		
			if (GUI.Button (GUIManager.GetRectAResize (-230, 67, 218, 76, Anchor.eMC), string.Empty, pPopupOKButton_)) 
			{
				
				if(ProgressManager.sharde.NameFilter(sNewNickName_) == true && length >= 4 && length <= 16)
					ChangeNickname(LoadingManager.GetPlayerPrefString("PlayerNickname"), sNewNickName_);
				else if(sNewNickName_ == string.Empty || length < 4 )
					bNicknameChangeFail_ = true;
				else
					bNicknameChangeFail_ = true;
				
			}
			
			if (GUI.Button (GUIManager.GetRectAResize (10, 67, 218, 76, Anchor.eMC), string.Empty, pCancelButton_))
			{	
				sNewNickName_ = string.Empty;
				bNicknameChangeFail_ = false;
				bChangeNickname = false;
				
				SettingManager.shared.bIsShowWindow_ = true; 
				
			}
		}
		else
		{
			GUI.Label (GUIManager.GetRectAResize (-290, -153, 600, 200, Anchor.eMC), GetText("change_nickname_complete"), pNanumBrush48Center_);
		
		
			if (GUI.Button (GUIManager.GetRectAResize (-90, 67, 218, 76, Anchor.eMC), string.Empty, pPopupOKButton_)) 
			{
				sNewNickName_ = string.Empty;
				bNicknameChangeFail_ = false;
				bNicknameChangeSuccess_ = false;	
				bChangeNickname = false;
				
				SettingManager.shared.bIsShowWindow_ = true; 
				
			}
		}		
		
		if(bNicknameChangeFail_ == true)
		{
			sErrorMessage_ = GetText("change_nickname_fail");
			GUI.Label (GUIManager.GetRectAResize (-205, 47, 400, 30, Anchor.eMC), sErrorMessage_, pNanumBrush36Red_);
		}


	}
	
	public void CreateWindowLogout(int id)
	{
		GUI.Box(GUIManager.GetRectAResize(-341, -224, 682, 448, Anchor.eMC), string.Empty, pCompleteBackground_);
		GUI.Label (GUIManager.GetRectAResize (-280, -199, 560, 73, Anchor.eMC), GetText("setting_logout_title"), pNanumBrush48Center_);
		
		GUI.Box(GUIManager.GetRectAResize(-178, -199, 58, 58, Anchor.eMC), string.Empty, pStar01_);
		GUI.Box(GUIManager.GetRectAResize(120, -199, 58, 58, Anchor.eMC), string.Empty, pStar02_);
		
		GUI.Label (GUIManager.GetRectAResize (-290, -139, 600, 250, Anchor.eMC), GetText("setting_logout_text"), pNanumBrush48Center_);
		
		if (GUI.Button (GUIManager.GetRectAResize (-230, 67, 218, 76, Anchor.eMC), string.Empty, pPopupOKButton_)) 
		{
			bLogOutPopup_ = false;
			PlayerPrefs.DeleteKey("UserFirstLogin");
			PlayerPrefs.SetInt("isLogOut", 1);
			GUIManager.shared.cleanup();
			Application.LoadLevel("Loading");
            AquaringManager.UnloadUnusedResources();
		}
		
		if (GUI.Button (GUIManager.GetRectAResize (10, 67, 218, 76, Anchor.eMC), string.Empty, pCancelButton_))
		{
			bLogOutPopup_ = false;
			
			SettingManager.shared.bIsShowWindow_ = true;
		}
	}
	
	public void CreateWindowSync(int id)
	{
		GUI.Box(GUIManager.GetRectAResize(-341, -224, 682, 448, Anchor.eMC), string.Empty, pCompleteBackground_);
		GUI.Label (GUIManager.GetRectAResize (-280, -199, 560, 73, Anchor.eMC), GetText("setting_change_account_title"), pNanumBrush48Center_);
		
		GUI.Box(GUIManager.GetRectAResize(-178, -199, 58, 58, Anchor.eMC), string.Empty, pStar01_);
		GUI.Box(GUIManager.GetRectAResize(120, -199, 58, 58, Anchor.eMC), string.Empty, pStar02_);
		
		GUI.Label (GUIManager.GetRectAResize (-290, -139, 600, 250, Anchor.eMC), GetText("setting_change_account_text"), pNanumBrush48Center_);
		
		if (GUI.Button (GUIManager.GetRectAResize (-230, 67, 218, 76, Anchor.eMC), string.Empty, pPopupOKButton_)) 
		{
			bAccountSyncPopup_ = false;
			bPlaying_ = true;
		}
		
		if (GUI.Button (GUIManager.GetRectAResize (10, 67, 218, 76, Anchor.eMC), string.Empty, pCancelButton_))
		{
			bAccountSyncPopup_ = false;
			SettingManager.shared.bIsShowWindow_ = true;
		}
	}
	
	public bool bIsSidoOpen = false;
	public bool bIsGungOpen = false;
	
	 public string sID_;
	 public string sPassWord_;
	 public string sNickname_;
	 public int iGender_;
	 public string sOSType_;
	 public string sDevicekey_;
	 public string sDeviceID_;
	 public string sJ9Key;
	
	
	 public void CreateWindow(int id){
		
		GUI.Box(GUIManager.GetRectAResize(-460, -282, 920, 608, Anchor.eMC), string.Empty, pNewIDBackground_);
		
		GUI.Label (GUIManager.GetRectAResize (-280, -238, 560, 73, Anchor.eMC), GetText("setting_change_account_title"), pNanumBrush48Center_);
		
		GUI.Label (GUIManager.GetRectAResize (-412, -130, 180, 53, Anchor.eMC), "e-mail", pNanumBrush36Right_);
		GUI.Label (GUIManager.GetRectAResize (-412, -038, 180, 53, Anchor.eMC), "password", pNanumBrush36Right_);
		GUI.Label (GUIManager.GetRectAResize (-412, +054, 180, 53, Anchor.eMC), "nick name", pNanumBrush36Right_);
		GUI.Label (GUIManager.GetRectAResize (-412, +136, 180, 53, Anchor.eMC), "gender", pNanumBrush36Right_);
		
		GUI.Label (GUIManager.GetRectAResize (-162, +136, 120, 53, Anchor.eMC), "man", pNanumBrush36Right_);
		GUI.Label (GUIManager.GetRectAResize (+138, +136, 120, 53, Anchor.eMC), "woman", pNanumBrush36Right_);
		
		//ID 칸
		sID_ = GUIManager.GetTextField (-202, -140, 450, 53, Anchor.eMC, sID_, 50, pNanumGothic20_);
		//비밀번호 칸
		sPassWord_ = GUIManager.GetTextField (-202, -048, 450, 53, Anchor.eMC, sPassWord_, 25, pNanumGothic20_);
		//닉네임 칸
		sNickname_ = GUIManager.GetTextField (-202, +044, 450, 53, Anchor.eMC, sNickname_, 16, pNanumGothic20_);
			
		//인풋 라벨.
		if(sID_ == string.Empty)
			GUI.Label (GUIManager.GetRectAResize (-182, -140, 300, 53, Anchor.eMC), "e-mail", pNanumBrush36Gray_);
		
		if(sPassWord_ == string.Empty)
			GUI.Label (GUIManager.GetRectAResize (-182, -048, 300, 53, Anchor.eMC), GetText("password_hint"), pNanumBrush36Gray_);
		
		if(sNickname_ == string.Empty)
			GUI.Label (GUIManager.GetRectAResize (-182, +044, 300, 53, Anchor.eMC), GetText("nickname_hint"), pNanumBrush36Gray_);
		
		
		
		
		
		int length = 0;
	
		foreach(char c in sNickname_){
			if(StringUtil.IsHangeul(c) || StringUtil.IsChosung(c.ToString()) || StringUtil.IsJungsung(c.ToString()) || StringUtil.IsJongsung(c.ToString())){
				length += 2;
			}else{
				length += 1;
			}
		}
		GUI.Label (GUIManager.GetRectAResize (+228, +96, 120, 53, Anchor.eMC), "(" + length + "/16)", pNanumGothic20_);
		
		
		if(GUI.Button(GUIManager.GetRectAResize(-157, +111, 66, 60, Anchor.eMC),string.Empty, (iGender_ == 1) ? pIsChecked_ : pIsDontChecked_))
		{
			if(iGender_ == 1){
				return;
			}else{
				iGender_ = 1;
			}
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(+91, +111, 66, 60, Anchor.eMC),string.Empty, (iGender_ == 2) ? pIsChecked_ : pIsDontChecked_))
		{
			if(iGender_ == 2){
				return;
			}else{
				iGender_ = 2;
			}
		}
		
		
		
		if(GUI.Button(GUIManager.GetRectAResize(-239, 208, 218, 76, Anchor.eMC), string.Empty, pLoginOKButton_)){
			
			if(sPassWord_.Length < 5) {
				bCreateIDPopupFail_ = true;
				sErrorMessage_ = GetText("password_fail");					
				iStarY_ = -43;
			}else if(sID_ == string.Empty){
				bCreateIDPopupFail_ = true;
				sErrorMessage_ = GetText("create_id_fail");
				iStarY_ = -135;
			}else if(sNickname_ == string.Empty){
				
				bCreateIDPopupFail_ = true;
				sErrorMessage_ = GetText("nickname_fail");
				iStarY_ = 49;
			}else if(ProgressManager.sharde.NameFilter(sNickname_) ){			
				bCreateIDPopupFail_ = false;
				ChangeAccount();
			}else{
						bCreateIDPopupFail_ = true;
						sErrorMessage_ = GetText("nickname_fail");	
						iStarY_ = 49;
			}
		}
		if(GUI.Button(GUIManager.GetRectAResize(+19, 208, 218, 76, Anchor.eMC), string.Empty, pCancelButton_)){
			bPlaying_ = false;
			bUpdataStart_ = false;
			
			SettingManager.shared.bIsShowWindow_ = true;
			
			
		}
		
		if(bCreateIDPopupFail_){
			
			GUI.Label (GUIManager.GetRectAResize (+310, iStarY_, 053, 053, Anchor.eMC), "*", pNanumBrush36Red_);
			GUI.Label (GUIManager.GetRectAResize (-300, 155, 600, 76, Anchor.eMC), sErrorMessage_, pNanumBrush36Red_);
		}
		if(bUserCreateIDSuccess_){
			
		
			GUI.Box(GUIManager.GetRectAResize(-341, -224, 682, 448, Anchor.eMC), string.Empty, pCompleteBackground_);
		
			GUI.Label (GUIManager.GetRectAResize (-280, -189, 560, 73, Anchor.eMC), GetText("complete_id_change_account"), pNanumBrush48Center_);
		
			GUI.Box(GUIManager.GetRectAResize(-178, -199, 58, 58, Anchor.eMC), string.Empty, pStar01_);
			GUI.Box(GUIManager.GetRectAResize(120, -199, 58, 58, Anchor.eMC), string.Empty, pStar02_);
		
			GUI.Label (GUIManager.GetRectAResize (-290, -139, 600,250, Anchor.eMC), GetText("complete_text_change_account"), pNanumBrush48Center_);
		
			if (GUI.Button (GUIManager.GetRectAResize (-110, 60, 218, 76, Anchor.eMC), string.Empty, pPopupOKButton_)) 
			{
				PlayerPrefs.SetInt("UserFirstLogin", 100);
				SettingManager.shared.checkUserLogin();
				LoadingManager.SetPlayerPrefString("PlayerEmaiiID", sID_);
				LoadingManager.SetPlayerPrefString("PlayerPassword", sPassWord_);
				bUserCreateIDSuccess_ = false;	
				bPlaying_ = false;
				SettingManager.shared.bIsShowWindow_ = true;
			}
			
		}
	}
		
	 	private bool isRequestDone()
	{
		if(pRequest_ != null && pRequest_.isDone)
		{
			if(pRequest_.error == null)
			{			
				return true;
			}
			else
			{				
				print("error : "+pRequest_.error + " (" + pRequest_.url + ")");
				if(bUpdataStart_)
				{
					bCreateIDPopupFail_ = true;
					sErrorMessage_ = "error 1011";
					iStarY_ = -420;
				}
				if(bUpdataStartNick_)
					bNicknameChangeFail_ = true;
				bUpdataStart_ = false;
				bUpdataStartNick_ = false;
				Plugin.RemoveIndicatorView();
			}
		}
		else if(pRequest_ != null && !pRequest_.isDone && fRequestTime_ > 5f)
		{

			print("Time out (" + fRequestTime_.ToString() + " sec) : " + pRequest_.url);
			fRequestTime_ = 0;
		}
		
		return false;
	}
	 	
	 
	public void loadText() {

		TextAsset ta = (TextAsset)Resources.Load ("Terms");

		XmlDocument root = new XmlDocument();
		root.LoadXml (ta.text);

		XmlNode CellListViewNode = root ["J9Aqua"] ["Terms"];
		string sKey = "kr";
		if(GUIManager.iLan_ == Language.eEn)
			sKey = "en";

		foreach(XmlNode node in CellListViewNode) {

			pTextDic_.Add(node.Attributes["id"].Value,node.Attributes[sKey].Value);
		}

	}

	public string GetText(string sKey) {

		if (pTextDic_.ContainsKey (sKey)) {
			return pTextDic_ [sKey];
		} else {
			return "no text for key : " + sKey;
		}
	}

}
