/*
 * Runs the profile-picture chooser. Start restores the saved choice from the "UserPhoto"
 * PlayerPrefs key, fetches every UI style from GUIManager and loads it. While
 * bShowChoiceImagePopup_ is set, OnGUI draws a popup in which thumbnail clicks only change a
 * pending choice; OK commits it, saves it, gives FriendManager the matching style and queues an
 * UpdateIcon request, and Cancel reverts it. The gallery button starts a Java crop activity, and a
 * path given to OnImage is loaded into a texture (read directly on iPhone, through a WWW coroutine
 * on Android), shown as the custom picture and uploaded as base64 PNG.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class ImageCropManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one other code reaches.
    /// </summary>
    public static ImageCropManager shared = null;
    public bool bShowChoiceImagePopup_ = false;
	/// <summary>
	/// ePhotoImage_ is the committed choice; ePhotoImageTemp_ is the pending pick inside the popup
	/// until OK or Cancel.
	/// </summary>
	public PhotoImage ePhotoImage_;
	public PhotoImage ePhotoImageTemp_;
	public bool bVisibleCheckBox_ = false;
	/// <summary>
	/// Horizontal offset from screen centre of the check overlay, always equal to the x of the
	/// thumbnail it marks.
	/// </summary>
	public float fCheckBoxPosition_;
	public int iPhotoState_;
	public Texture2D pMyTextuer_;
	/// <summary>
	/// Base64 PNG of the most recent custom image; every UpdateIcon request here sends it as the
	/// "image" field.
	/// </summary>
	private string sBase64_ = string.Empty;

	public UIStyle pImage01_;
	public UIStyle pImage02_;
	public UIStyle pImage03_;
	public UIStyle pImage04_;
	public UIStyle pImage05_;
	public UIStyle pImage06_;
	/// <summary>
	/// Its normal background is replaced by the loaded custom texture in OnImage and
	/// ImageAndroidCoroutine.
	/// </summary>
	public UIStyle pCustomImage_;
	private UIStyle pPopupBG_;
	private UIStyle pTItleText_;
	private UIStyle pTitleBG_;
	private UIStyle pGalleryBtn_;
	private UIStyle pBtnOK_;
	private UIStyle pBtnCancel_;
	private UIStyle pCheck_;
	public Texture2D pTempImage_;
	/// <summary>
	/// When true, the first thumbnail slot shows the custom picture instead of Img01.
	/// </summary>
	public bool bCustomImageVisible_ = false;
	/// <summary>
	/// Set when the gallery is opened and cleared only at the end of the Android coroutine.
	/// </summary>
	public bool bOnProcess_ = false;

	void Awake()
	{
		shared = this;
	}

	void Start()
	{
		init();
	}

	/// <summary>
	/// 초기화
	/// </summary>
	private void init()
	{
	
		// Falls back to 0 when nothing was saved, which means no picture chosen.
		iPhotoState_ = PlayerPrefs.GetInt("UserPhoto", 0);
		
		if(iPhotoState_ == 0)
		{
			ePhotoImage_ = PhotoImage.None;
			bVisibleCheckBox_ = false;
		}
		else
		{
			bVisibleCheckBox_ = true;
			// Slot offsets step by 101 starting at -292; state 3 gives -292 + 2*101 = -90, the x
			// of the third thumbnail button.
			if(iPhotoState_ == 1)
			{
				ePhotoImage_ = PhotoImage.Img01;
				fCheckBoxPosition_ = -292;
			}
			else if(iPhotoState_ == 2)
			{
				ePhotoImage_ = PhotoImage.Img02;
				fCheckBoxPosition_ = -191;
			}
			else if(iPhotoState_ == 3)
			{
				ePhotoImage_ = PhotoImage.Img03;
				fCheckBoxPosition_ = -90;
			}
			else if(iPhotoState_ == 4)
			{
				ePhotoImage_ = PhotoImage.Img04;
				fCheckBoxPosition_ = 11;
			}
			else if(iPhotoState_ == 5)
			{
				ePhotoImage_ = PhotoImage.Img05;
				fCheckBoxPosition_ = 112;
			}
			else if(iPhotoState_ == 6)
			{
				ePhotoImage_ = PhotoImage.Img06;
				fCheckBoxPosition_ = 213;
			}
			else if(iPhotoState_ == 7)
			{
				// 7 is the value OnImage stores for an uploaded custom picture.
				bVisibleCheckBox_ = false;  //커스텀 이미지는 체크박스 사라짐
				ePhotoImage_ = PhotoImage.CustomCrop;
				// Only queues a GetIconImage request; the reply is handled elsewhere under
				// IMAGE_CROP_RETURN_TYPE.
				getCustomImage();
				bCustomImageVisible_ = true;
			}
		}
		
		
		// The styles have to be fetched before load() below, which calls load on each of them.
		pImage01_ = GUIManager.shared.getUIStyle("s_select_image_01");
		pImage02_ = GUIManager.shared.getUIStyle("s_select_image_02");
		pImage03_ = GUIManager.shared.getUIStyle("s_select_image_03");
		pImage04_ = GUIManager.shared.getUIStyle("s_select_image_04");
		pImage05_ = GUIManager.shared.getUIStyle("s_select_image_05");
		pImage06_ = GUIManager.shared.getUIStyle("s_select_image_06");
		pPopupBG_ = GUIManager.shared.getUIStyle("s_pop_bg_sc");
		pTItleText_ = GUIManager.shared.getUIStyle("s_select_image_title_text");
		pTitleBG_ = GUIManager.shared.getUIStyle("s_gift_title_bg");
		pGalleryBtn_ = GUIManager.shared.getUIStyle("s_gallery_button");
		pBtnOK_ = GUIManager.shared.getUIStyle("s_btn_ok");
		pBtnCancel_ = GUIManager.shared.getUIStyle("s_btn_cancel");
		pCheck_ = GUIManager.shared.getUIStyle("s_check_image");

		FriendManager.shared.setPlayerImage();
		load();
	}
	
	/// <summary>
	/// Derives check visibility from the committed choice, not the pending one, then moves the
	/// check to match.
	/// </summary>
	public void IsChecked()		//체크 상태에 따라 checkbox visible결정
	{
		if(ePhotoImage_ == PhotoImage.None)
		{
			bVisibleCheckBox_ = false;
		}
		else
		{
			bVisibleCheckBox_ = true;
		}
		setCheckPosition();
	}
	
	public void setCheckPosition()    //현재 이미지에 따라 checkbox 위치 결정
	{
		if(ePhotoImage_ == PhotoImage.Img01)
		{
			fCheckBoxPosition_ = -292;
		}
		else if(ePhotoImage_ == PhotoImage.Img02)
		{
			fCheckBoxPosition_ = -191;
		}
		else if(ePhotoImage_ == PhotoImage.Img03)
		{
			fCheckBoxPosition_ = -90;
		}
		else if(ePhotoImage_ == PhotoImage.Img04)
		{
			fCheckBoxPosition_ = 11;
		}
		else if(ePhotoImage_ == PhotoImage.Img05)
		{
			fCheckBoxPosition_ = 112;
		}
		else if(ePhotoImage_ == PhotoImage.Img06)
		{
			fCheckBoxPosition_ = 213;
		}
		else if(ePhotoImage_ == PhotoImage.CustomCrop)
		{
			// The custom picture takes the first slot, so it shares Img01's x and switches that
			// slot to the custom style.
			fCheckBoxPosition_ = -292;
			bCustomImageVisible_ = true;
		}
	}
	
	/// <summary>
	/// 리소스 로드
	/// </summary>
	private void load()
	{
		// release() below frees exactly this list, so a style added here should be added there
		// too.
		pImage01_.load();
		pImage02_.load();
		pImage03_.load();
		pImage04_.load();
		pImage05_.load();
		pImage06_.load();
		pPopupBG_.load();
		pTItleText_.load();
		pTitleBG_.load();
		pGalleryBtn_.load();
		pBtnOK_.load();
		pBtnCancel_.load();
		pCheck_.load();
		
	}
	
	/// <summary>
	/// 리소스 해제
	/// </summary>
	private void release()
	{
		pImage01_.release();
		pImage02_.release();
		pImage03_.release();
		pImage04_.release();
		pImage05_.release();
		pImage06_.release();
		pPopupBG_.release();
		pTItleText_.release();
		pTitleBG_.release();
		pGalleryBtn_.release();
		pBtnOK_.release();
		pBtnCancel_.release();
		pCheck_.release();
	}
	
	/// <summary>
	/// 어플리케이션 종료될때
	/// </summary>
	private void OnApplicationQuit()
	{
		// Counterpart of the load() call at the end of init.
		release();
	}
	
	private void OnGUI()
	{
		if(bShowChoiceImagePopup_)
		{
			// A full-screen, unstyled window; the visible popup is built from rectangles anchored
			// at screen centre inside it.
			GUI.Window(0,new Rect(0,0,Screen.width,Screen.height), windowChoiceImage, string.Empty, GUIStyle.none);
		}
	}
	private void windowChoiceImage(int iWindowID)
    {
		// Each rectangle is an offset and size relative to the screen centre (Anchor.eMC), scaled
		// by GetRectAResize.
		GUI.Box(GUIManager.GetRectAResize(-311, -194, 622, 378, Anchor.eMC), string.Empty, pPopupBG_.guiStyle);
		GUI.Box(GUIManager.GetRectAResize(-303, -192, 607, 95, Anchor.eMC), string.Empty, pTitleBG_.guiStyle);
		GUI.Label(GUIManager.GetRectAResize(-61, -164, 122, 31, Anchor.eMC), string.Empty, pTItleText_.guiStyle);  
		// Only one of Img01 or the custom picture can be offered in the first slot.
		if(bCustomImageVisible_ == false)
		{
			// Thumbnail clicks change only the pending choice and the check mark; nothing is saved
			// until OK.
			if(GUI.Button(GUIManager.GetRectAResize(-292, -85, 82, 82, Anchor.eMC), string.Empty, pImage01_.guiStyle))
			{
				ePhotoImageTemp_ = PhotoImage.Img01;
				bVisibleCheckBox_ = true;
				fCheckBoxPosition_ = -292;
			}	
		}
		else
		{	
			if(GUI.Button(GUIManager.GetRectAResize(-292, -85, 82, 82, Anchor.eMC), string.Empty, pCustomImage_.guiStyle))
			{
				ePhotoImageTemp_ = PhotoImage.CustomCrop;
				bVisibleCheckBox_ = true;
				fCheckBoxPosition_ = -292;
			}
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(-191, -85, 82, 82, Anchor.eMC), string.Empty, pImage02_.guiStyle))
		{
			ePhotoImageTemp_ = PhotoImage.Img02;
			bVisibleCheckBox_ = true;			
			fCheckBoxPosition_ = -191;
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(-90, -85, 82, 82, Anchor.eMC), string.Empty, pImage03_.guiStyle))
		{
			ePhotoImageTemp_ = PhotoImage.Img03;
			bVisibleCheckBox_ = true;			
			fCheckBoxPosition_ = -90;
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(11, -85, 82, 82, Anchor.eMC), string.Empty, pImage04_.guiStyle))
		{
			ePhotoImageTemp_ = PhotoImage.Img04;
			bVisibleCheckBox_ = true;
			fCheckBoxPosition_ = 11;
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(112, -85, 82, 82, Anchor.eMC), string.Empty, pImage05_.guiStyle))
		{
			ePhotoImageTemp_ = PhotoImage.Img05;
			bVisibleCheckBox_ = true;
			fCheckBoxPosition_ = 112;
		}
			
		if(GUI.Button(GUIManager.GetRectAResize(213, -85, 82, 82, Anchor.eMC), string.Empty, pImage06_.guiStyle))
		{
			ePhotoImageTemp_ = PhotoImage.Img06;
			bVisibleCheckBox_ = true;
			fCheckBoxPosition_ = 213;
		}
		
		// The check overlay has the same size and vertical offset as the thumbnails, so it sits on
		// the chosen one.
		if(bVisibleCheckBox_ == true)
		{
			GUI.Box(GUIManager.GetRectAResize(fCheckBoxPosition_, -85, 82, 82, Anchor.eMC), string.Empty, pCheck_.guiStyle);
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(-282, 40, 564, 80, Anchor.eMC), string.Empty, pGalleryBtn_.guiStyle))    //갤러리 이미지 켜짐
		{
			// Stays set until ImageAndroidCoroutine finishes; OnImageFail does not clear it.
			bOnProcess_ = true;
			
			// 처음 액티비티가 뜰때는 인자를 넘겨줄 수 없다.
			AndroidJavaClass jc = new AndroidJavaClass("com.elranor.library.cropimage.CropActivity");
			jc.CallStatic("CropFromAlbum");			
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(-190, 145, 181, 94, Anchor.eMC), string.Empty, pBtnOK_.guiStyle))
		{
			// With no click since opening, the pending value is whatever Cancel or an earlier pick
			// left there.
			ePhotoImage_ = ePhotoImageTemp_;
	
			// Saves the enum's integer value, not the 1–7 states init translates.
			PlayerPrefs.SetInt("UserPhoto", (int)ePhotoImage_);    //유저가 선택한  이미지를 playerprefs에 저장
			
			if (ePhotoImage_ == PhotoImage.Img01)
				FriendManager.shared.pImage_.pStyle_ = pImage01_.guiStyle;
			else if(ePhotoImage_ == PhotoImage.Img02)
				FriendManager.shared.pImage_.pStyle_ = pImage02_.guiStyle;
			else if(ePhotoImage_ == PhotoImage.Img03)
				FriendManager.shared.pImage_.pStyle_ = pImage03_.guiStyle;
			else if(ePhotoImage_ == PhotoImage.Img04)
				FriendManager.shared.pImage_.pStyle_ = pImage04_.guiStyle;
			else if(ePhotoImage_ == PhotoImage.Img05)
				FriendManager.shared.pImage_.pStyle_ = pImage05_.guiStyle;
			else if(ePhotoImage_ == PhotoImage.Img06)
				FriendManager.shared.pImage_.pStyle_ = pImage06_.guiStyle;
			else if(ePhotoImage_ == PhotoImage.CustomCrop)
			{
				FriendManager.shared.pImage_.pStyle_ = pCustomImage_.guiStyle;
				bCustomImageVisible_ = true;
			}  //커스텀 이미지 선택시
			
			// Overrides the flag set in the chain above, so the custom slot stays visible only
			// while the custom picture is committed.
			if(ePhotoImage_ == PhotoImage.CustomCrop)
			{
				bCustomImageVisible_ = true;
			}
			else
			{
				bCustomImageVisible_ = false;
			}
				
			// Built-in pictures are reported to the server here; custom uploads are sent from
			// OnImage instead.
			if(ePhotoImage_ != PhotoImage.CustomCrop)
			{
				setCustomImageClient(ePhotoImage_, (int)ePhotoImage_);
			}
			bShowChoiceImagePopup_ = false;
			// Primary back-button rect if the width left beside the friend panel fits the button,
			// else secondary; screen 1280, panel 1000, button 200 gives 280 >= 200, so primary.
			if(Screen.width - FriendManager.shared.cShownRect_.width >= MenuManager.shared.pBackBtn_.cShownRect_.width)
			{
				MenuManager.shared.pBackBtn_.setPrimaryRect();
			}
			else
			{
				MenuManager.shared.pBackBtn_.setSecondaryRect();
			}
			FriendManager.shared.showWithoutLoading();
		}
		
		if(GUI.Button(GUIManager.GetRectAResize(9, 145, 181, 94, Anchor.eMC), string.Empty, pBtnCancel_.guiStyle))
		{
			// Throws away the pending pick so the next opening starts from the committed choice.
			ePhotoImageTemp_ = ePhotoImage_;
			bShowChoiceImagePopup_ = false;
			
			if(Screen.width - FriendManager.shared.cShownRect_.width >= MenuManager.shared.pBackBtn_.cShownRect_.width)
			{
				MenuManager.shared.pBackBtn_.setPrimaryRect();
			}
			else
			{
				MenuManager.shared.pBackBtn_.setSecondaryRect();
			}
			FriendManager.shared.showWithoutLoading();
			
			// With a committed picture the check keeps the position of the last click, even if
			// that was cancelled.
			if(ePhotoImage_ == PhotoImage.None)
			{
				bVisibleCheckBox_ = false;
			}
		}
	}
	
	/// <summary>
	/// Only logs; bOnProcess_ is left as it was.
	/// </summary>
	private void OnImageFail(string sNull)
	{
		Debug.Log("Cancel Crop Image");
	}
	
	/// <summary>
	/// Any platform other than iPhone and Android just sets the custom-visible flag and does
	/// nothing else.
	/// </summary>
	public void OnImage(string sPath)
	{
		bCustomImageVisible_ = true;			// 커스텀 이미지 보이도록 
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			byte[] bt = File.ReadAllBytes(sPath);
			// LoadImage resizes the texture to the decoded image, so 82x82 is only its starting
			// size.
			Texture2D pTexture = new Texture2D(82, 82);
			pTexture.LoadImage(bt);
			pCustomImage_.guiStyle.normal.background = pTexture;
			FriendManager.shared.pImage_.pStyle_ = pCustomImage_.guiStyle;
			
			// Re-encoding means the upload is PNG whatever format the source file had.
			byte[] byt = pTexture.EncodeToPNG();
			sBase64_ = System.Convert.ToBase64String(byt); 
			
			ePhotoImageTemp_ = PhotoImage.CustomCrop;
			ePhotoImage_ = PhotoImage.CustomCrop;
			
			PlayerPrefs.SetInt("UserPhoto", 7); //커스텀 이미지는 PhotoImage.CustomCrop이 8로 되어 있으나 실제 서버는 7값을 저장하기때문에 7로 
			
			string sURL = "UpdateIcon.aspx";
			WWWForm pForm = new WWWForm();
			// The hash is nickname, underscore and current time string, so each upload gets a new
			// one.
			string sHash = PlayerManager.shared.sPlayerNickname_ + "_" + TimeManager.shared.getCurrTimeString();
			pForm.AddField("j9key", PlayerManager.shared.sJ9Key_);
			pForm.AddField("imagehash", sHash);
			pForm.AddField("image", sBase64_);
			// The same three values are also built into a query string handed to addRequest with
			// the form.
			string sArgument = "?j9key=" + PlayerManager.shared.sJ9Key_ + "&imagehash=" + sHash + "&image=" + sBase64_;
			// Each request in this class increments LoginManager.iSequence_ right before queuing
			// it.
			LoginManager.iSequence_++;
			RequestManager.shared.addRequest(sURL, pForm, sArgument);						// UpdateIcon을 넘겨서 
			print ("got image");
		}	
		else if(Application.platform == RuntimePlatform.Android)
		{
			OnImageAndroid(sPath);
		}
	}
	//server및 그외의 문제를 방지 안드로이드의 갤러리 이미지는 아래로 파싱
	private void OnImageAndroid(string sPath)
	{
		WWW pWWW = new WWW("file://" + sPath);
		
		StartCoroutine(ImageAndroidCoroutine(pWWW));//코루틴으로 묶인 함수는 WWW가 다 될때까지 있지않고 바로 빠져나선다. STARTCOROUTINE을 해주게 되면 코루틴으로 있던 코드에 들어왔다 나갔다 할수 있게 도와준다.
	}
	
	public IEnumerator ImageAndroidCoroutine(WWW pWWW)
	{
		// Resumes only after the WWW load finishes, since ImageRequestDone polls once per frame.
		yield return StartCoroutine(ImageRequestDone(pWWW));//기다림
		
		Texture2D pTexture = new Texture2D(82, 82);
		
		pWWW.LoadImageIntoTexture(pTexture);
		
		pCustomImage_.guiStyle.normal.background = pTexture;	
		FriendManager.shared.pImage_.pStyle_ = pCustomImage_.guiStyle;
		
		byte[] byt = pTexture.EncodeToPNG();
		sBase64_ = System.Convert.ToBase64String(byt); 
		
		ePhotoImageTemp_ = PhotoImage.CustomCrop;
		ePhotoImage_ = PhotoImage.CustomCrop;
		
		PlayerPrefs.SetInt("UserPhoto", 7);  //커스텀 이미지는 PhotoImage.CustomCrop이 8로 되어 있으나 실제 서버는 7값을 저장하기때문에 7로 
		
		string sURL = "UpdateIcon.aspx";
		WWWForm pForm = new WWWForm();
		string sHash = PlayerManager.shared.sPlayerNickname_ + "_" + TimeManager.shared.getCurrTimeString();
		pForm.AddField("j9key", PlayerManager.shared.sJ9Key_);
		pForm.AddField("imagehash", sHash);
		
		pForm.AddField("image", sBase64_);
		
		
		string sArgument = "?j9key=" + PlayerManager.shared.sJ9Key_ + "&imagehash=" + sHash + "&image=" + sBase64_;
		LoginManager.iSequence_++;
		RequestManager.shared.addRequest(sURL, pForm, sArgument);
		
		print ("got image");
		
		// Only the Android path clears the busy flag.
		bOnProcess_ = false;
	}
	//완료되면 EXE
	public IEnumerator ImageRequestDone(WWW pWWW)
	{
		// Yielding 0 pauses until the next frame, so the loop checks isDone once per frame.
		while(!pWWW.isDone)
		{
			yield return 0;
		}
	}
	
	/// <summary>
	/// 서버에게 이미지해쉬 보내기
	/// </summary>
	/// <param name="iHash">이미지 해쉬</param>
	private void setCustomImageClient(PhotoImage ePhotoImage, int iHash) //이미지 해쉬를 서버에 보내주고 적용
	{
		// Repeats the save OK already did, so a caller that skips OK still persists the choice.
		PlayerPrefs.SetInt("UserPhoto", (int)ePhotoImage);   //유저가 선택한  이미지를 playerprefs에 저장
		string sURL = "UpdateIcon.aspx";
		WWWForm pForm = new WWWForm();
		// Built-in pictures send their numeric enum value as the hash, not a nickname-and-time
		// string.
		string sHash = iHash.ToString();
		pForm.AddField("j9key", PlayerManager.shared.sJ9Key_);
		pForm.AddField("imagehash", sHash);
		
		pForm.AddField("image", sBase64_);
		
		
		string sArgument = "?j9key=" + PlayerManager.shared.sJ9Key_ + "&imagehash=" + sHash + "&image=" + sBase64_;
		
		LoginManager.iSequence_++;
		RequestManager.shared.addRequest(sURL, pForm, sArgument);
	}

	/// <summary>
	/// 커스텀 이미지 정보 요청
	/// </summary>
	private void getCustomImage()
	{
		
		string sURL = "GetIconImage.aspx";
		// Uses the hash kept under "IconImageHash" in PlayerPrefs; this method does not write it.
		string sImageHash = PlayerPrefs.GetString("IconImageHash");
		
		WWWForm pForm = new WWWForm();
		pForm.AddField("j9key", PlayerManager.shared.sJ9Key_);
		pForm.AddField("imagehash", sImageHash);
		string sArgument = "?j9key=" + PlayerManager.shared.sJ9Key_ + "&imagehash=" + sImageHash;
		Debug.Log("###### : " + sImageHash);
		LoginManager.iSequence_++;
		// The fourth argument gives the reply a return type that the plain UpdateIcon calls do not
		// pass.
		RequestManager.shared.addRequest(sURL, pForm, sArgument, Cons.IMAGE_CROP_RETURN_TYPE);
	}
}
