/*
 * Builds GUI styles and textures from XML nodes and runs an in-game help window on top of them.
 * UIStyle and UITexture read their settings in their constructors and fetch assets only when
 * loadResources is called. They drop those assets in unloadResources, so a style can be kept
 * without holding its texture or font. HelpManager keeps a fixed table of help pages, each a
 * HelpData with a button rect, a content rect and an image name. Start must run before Draw so the
 * table and the three styles exist. showWindow loads the styles and turns on drawing and
 * scrolling, and hideWindow releases them and asks for unused assets to be unloaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;


/// <summary>
/// GUI 초기화 관련 데이터입니다.
///  - 폰트 데이터 ( ID, 사이즈 )
///  - 윈도우 데이터 ( ID, 사이즈 )
///  - 리소스 데이터
/// </summary>

[System.Serializable]
public class  UIStyle : UIBase
{
	/// <summary>
	/// Resource id handed to GUIManager.shared.getUITexture in loadResources; null when the node
	/// has no texture attribute, which skips texture loading.
	/// </summary>
	string sTexture_;
	string sFont_;
	int iFontSize_;
	public Rect rect;
	public Anchor eAnchor_;

	/// 로딩되는 리소스
	public UITexture pTexture_;
	public GUIStyle guiStyle;
	
	public UIStyle (XmlNode pData)
	{
		// The id attribute is required: a missing attribute makes the indexer return null and
		// reading Value throws.
		sID_ = pData.Attributes["id"].Value;
			
		if (pData.Attributes["texture"] != null)
		{
			sTexture_ = pData.Attributes["texture"].Value;
		}
		else
		{
			sTexture_ = null;
		}
			
		// The font value is expected as name_size, and "none" or no attribute means the default
		// font at size 20.
		if (pData.Attributes["font"] != null && pData.Attributes["font"].Value != "none")
		{
			string sFull = pData.Attributes["font"].Value;
			
			// For example "title_24" splits into "title" and "24"; the size 24 is then mapped
			// through GUIManager.GetFontSize and the name is kept for loadResources.
			string[] sTemp = sFull.Split('_');
			// A value with no underscore, more than one underscore, or a non-numeric size is only
			// logged. sFont_ stays null and iFontSize_ ends at 0, because TryParse writes 0 on
			// failure or was never called.
			if (sTemp.Length != 2 || !int.TryParse (sTemp[1], out iFontSize_))
			{
				Debug.Log ("font error : " + sFull);
				
			}
			else
			{
				sFont_ = sTemp[0];
				iFontSize_ = GUIManager.GetFontSize(iFontSize_);

			}
		}
		else
		{
			sFont_ = null;
			iFontSize_ = 20;
		}
		
		// The style is created here rather than in loadResources, so fontSize, alignment, colour
		// and padding are set once and survive unload and reload.
		guiStyle = new GUIStyle();
		guiStyle.fontSize = iFontSize_;
		
		if (pData.Attributes["alignment"] != null)
		{
			guiStyle.alignment = GUIManager.ParseAlignment(pData.Attributes["alignment"].Value);
		}
		
		if (pData.Attributes["textcolor"] != null)
		{
			guiStyle.normal.textColor = GUIManager.ParseColor(pData.Attributes["textcolor"].Value);
		}
		
		// Anchor must be read before rect, because GetRect below positions the rectangle with
		// eAnchor_. Only the ten exact names are recognised; any other value leaves eAnchor_ at
		// its default.
		if (pData.Attributes["anchor"] != null )
		{
			string sAnchor = pData.Attributes["anchor"].Value;
			
			if (sAnchor == "eUL")
			{
				eAnchor_ = Anchor.eUL;
			}
			else if (sAnchor == "eUC")
			{
				eAnchor_ = Anchor.eUC;
			}
			else if (sAnchor == "eUR")
			{
				eAnchor_ = Anchor.eUR;
			}
			else if (sAnchor == "eML")
			{
				eAnchor_ = Anchor.eML;
			}
			else if (sAnchor == "eMC")
			{
				eAnchor_ = Anchor.eMC;
			}
			else if (sAnchor == "eMR")
			{
				eAnchor_ = Anchor.eMR;
			}
			else if (sAnchor == "eDL")
			{
				eAnchor_ = Anchor.eDL;
			}
			else if (sAnchor == "eDC")
			{
				eAnchor_ = Anchor.eDC;
			}
			else if (sAnchor == "eDR")
			{
				eAnchor_ = Anchor.eDR;
			}
			else if (sAnchor == "eFull")
			{
				eAnchor_ = Anchor.eFull;
			}
			
		}
		
		if (pData.Attributes["padding"] != null)
		{
			guiStyle.padding = GUIManager.GetRectOffset(GUIManager.ParseRectOffset(pData.Attributes["padding"].Value));
		}
		
		
		// Without a rect attribute the field stays an empty Rect.
		if (pData.Attributes["rect"] != null)
		{
			rect = GUIManager.GetRect(GUIManager.ParseRect (pData.Attributes["rect"].Value), eAnchor_);
		}
	}
	
	public override void loadResources()
	{
		// Checking background avoids loading twice when loadResources is called again without an
		// unload in between.
		if (!GUIManager.IsNullString(sTexture_) && guiStyle.normal.background == null)
		{
			pTexture_ = GUIManager.shared.getUITexture(sTexture_);
			pTexture_.load();
			guiStyle.normal.background = pTexture_.texture;
		}
		
		/// 기본폰트가 아닌지 확인하고 로딩합니다
		if (!GUIManager.IsNullString(sFont_) && guiStyle.font == null)
		{		
			guiStyle.font = GUIManager.GetFont(sFont_);
		}
	}
	
	public override void unloadResources()
	{
		// The background marks that a texture was loaded, so pTexture_ is released only in that
		// case. Both are cleared together so the next load runs again.
		if (guiStyle.normal.background != null)
		{
			pTexture_.release();
			pTexture_ = null;
			guiStyle.normal.background = null;
		}
	
		if (guiStyle.font != null)
		{
		
			// Only the reference is dropped; loadResources asks GUIManager.GetFont again next
			// time.
			guiStyle.font = null;
		}
	}
}

[System.Serializable]
public class UITexture : UIBase
{
	string sTexture_;
	public Texture2D texture;
	public Rect rect;
	
	public UITexture (XmlNode pData)
	{
		sID_ = pData.Attributes["id"].Value;
		
		// The English path is used only when the language is English and the node has path_en;
		// otherwise path is required.
		if (GUIManager.iLan_ == Language.eEn && pData.Attributes["path_en"] != null)
		{
			sTexture_ = pData.Attributes["path_en"].Value;
		}
		else
		{
			sTexture_ = pData.Attributes["path"].Value;
		}
		
		if (pData.Attributes["rect"] != null)
		{
			// Unlike UIStyle, this rect is made without an anchor.
			rect = GUIManager.GetRect(GUIManager.ParseRect (pData.Attributes["rect"].Value));
		}
	}
	
	public override void loadResources()
	{
		if (!GUIManager.IsNullString(sTexture_) && texture == null)
		{
			// Loaded lazily, and only once until unloadResources clears the reference.
			texture = (Texture2D)DataManager.GetResource(sTexture_, typeof(Texture2D));
		}
	}
	
	public override void unloadResources()
	{
		if (texture != null)
		{
		
			texture = null;
		}
	}
}

[System.Serializable]
public class HelpManager
{
	private Dictionary<string, HelpData> dicHelpDatas_;
	private HelpData pCurrHelpData_;

	
	private UIStyle texWindowBG_;
	private UIStyle texAlpha_;

	private UIStyle gsbCloseHelp_;
	
	public float fTempPos_;
	public bool bIsAccelOn_;
	
	private bool bIsShowWindow_;
	
	public Texture2D pTemp_;
	
	///#####레이아웃
	
	//// 템플릿 창
	private Rect rWindowRect_ 		= new Rect(0.0f, 0.0f, (float)Screen.width, (float)Screen.height);
	/// <summary>
	/// Like rWindowRect_ above, this and rSCRRect_ are recomputed in Start with the same arguments,
	/// and those values replace these.
	/// </summary>
	private Rect rBGRect_ 			= GUIManager.GetRectAResize(-369.0f, -200.0f, 699.0f, 390.0f, Anchor.eMC);
	private Rect rSCRRect_ 			= GUIManager.GetRectAResize( 17.0f, 20.0f, 672.0f, 301.0f, Anchor.eUL);
	

	/// 스크롤 변수
	public Vector2 vScrollPos_ = new Vector2(0.0f, 0.0f);
	private Vector2 vHelpScrollAccel_ = Vector2.zero;
	
	public HelpManager()
	{
	
	}

	///싱글턴 매니저
	public static HelpManager shared = null;
	
	/// <summary>
	/// Must run before any other code reads HelpManager.shared.
	/// </summary>
	public void Awake()
	{
		shared = this;
	}
	
	public void Start ()
	{
		rWindowRect_ 		= new Rect(0.0f, 0.0f, (float)Screen.width, (float)Screen.height);
		rBGRect_ 			= GUIManager.GetRectAResize(-369.0f, -200.0f, 699.0f, 390.0f, Anchor.eMC);
		rSCRRect_ 			= GUIManager.GetRectAResize( 17.0f, 20.0f, 672.0f, 301.0f, Anchor.eUL);
		
		// The page table must exist before Draw, and initGUIs fetches the styles that loadGUIs
		// later loads.
		getHelpDatas();
		initGUIs();
	}
	
	
	public void Update ()
	{
		if (bIsShowWindow_)
		{
			// Scroll input is handled only while the window is shown, using the same rect as the
			// scroll view in windowHelp.
			UIView.UpdateScroll(rSCRRect_, ref vScrollPos_, ref vHelpScrollAccel_, false);
		}
	}
	
	/// 스크롤위치 초기화
	private void initScroll()
	{
		vScrollPos_ = Vector2.zero;
		vHelpScrollAccel_ = Vector2.zero;
	}
	
	public void Draw ()
	{
		
		if (bIsShowWindow_)
		{
			// Window id 0 covers the whole screen with the transparent style, so windowHelp can
			// also place page buttons anywhere on screen.
			GUI.Window(0, rWindowRect_, windowHelp, string.Empty, texAlpha_.guiStyle);
		}

	}
		
	/// 도움말 머리 해쉬테이블에 데이터 입력하기
	private void getHelpDatas()
	{
		dicHelpDatas_ = new Dictionary<string, HelpData>();
		
		// Each key must be unique because Add throws on a duplicate. The first rect is the page's
		// button and the second its content area. Entries built with true are shown in a scroll
		// view whose content rect starts at 0,0.
		dicHelpDatas_.Add ("intro", new HelpData(
			GUIManager.GetRectAResize(-100.0f, -100.0f,   1.0f, 	1.0f, Anchor.eUL),
			GUIManager.GetRectAResize( 100.0f,   70.0f, 553.0f,   189.0f, Anchor.eUL),
			
			"help_intro"
			));
		dicHelpDatas_.Add ("coin", new HelpData(
			GUIManager.GetRectAResize(   0.0f,    0.0f, 180.0f,  51.0f, Anchor.eUL),
			GUIManager.GetRectAResize(  30.0f,   20.0f, 524.0f, 292.0f, Anchor.eUL),
			
			"help_txt_coin"
			));
		dicHelpDatas_.Add ("fishinfo", new HelpData(
			GUIManager.GetRectAResize(-138.0f, -119.0f, 132.0f,  92.0f, Anchor.eDC),
			GUIManager.GetRectAResize(   0.0f,    0.0f, 661.0f, 777.0f, Anchor.eUL),
			
			true, "help_txt_fishinfo_661x777"
			));		
		dicHelpDatas_.Add ("food", new HelpData(
			GUIManager.GetRectAResize(-126.0f, -111.0f, 110.0f, 110.0f, Anchor.eDR),
			GUIManager.GetRectAResize(  10.0f,   10.0f, 627.0f, 284.0f, Anchor.eUL),
			
			"help_txt_food_627x284"
			));		
		dicHelpDatas_.Add ("friend", new HelpData(
			GUIManager.GetRectAResize( 12.0f, -146.0f, 83.0f, 119.0f, Anchor.eDC),
			GUIManager.GetRectAResize( 10.0f,   10.0f, 637.0f, 293.0f, Anchor.eUL),
			
			"help_txt_friends_637x293"
			));	
		dicHelpDatas_.Add ("heart", new HelpData(
			GUIManager.GetRectAResize(322.0f,   0.0f, 192.0f,  51.0f, Anchor.eUL),
			GUIManager.GetRectAResize( 10.0f,  10.0f, 625.0f, 303.0f, Anchor.eUL),
			
			"help_txt_heart_625x303"
			));	
		dicHelpDatas_.Add ("menu", new HelpData(
			GUIManager.GetRectAResize(  9.0f, -105.0f, 94.0f,  94.0f, Anchor.eDL),
			GUIManager.GetRectAResize( 17.0f,   25.0f, 528.0f, 276.0f, Anchor.eUL),
			
			"help_txt_foot_view_528x277"
			));	
		dicHelpDatas_.Add ("news", new HelpData(
			GUIManager.GetRectAResize( 10.0f, -130.0f, 100.0f, 95.0f, Anchor.eML),
			GUIManager.GetRectAResize( 10.0f,   10.0f, 568.0f, 210.0f, Anchor.eUL),
			
			"help_txt_news_568x210"
			));	
		dicHelpDatas_.Add ("pin", new HelpData(
			GUIManager.GetRectAResize(-263.0f,   0.0f, 263.0f, 109.0f, Anchor.eUR),
			GUIManager.GetRectAResize(  20.0f,  10.0f, 644.0f, 290.0f, Anchor.eUL),
			
			"help_txt_pin_644x290"
			));	
		dicHelpDatas_.Add ("quest", new HelpData(
			GUIManager.GetRectAResize( 10.0f, -237.0f, 102.0f, 94.0f, Anchor.eML),
			GUIManager.GetRectAResize( 24.0f,   29.0f, 640.0f, 316.0f, Anchor.eUL),
			
			"help_txt_quest_640x316"
			));	
		dicHelpDatas_.Add ("ring", new HelpData(
			GUIManager.GetRectAResize(185.0f,   0.0f, 133.0f,  51.0f, Anchor.eUL),
			GUIManager.GetRectAResize( 24.0f,  29.0f, 647.0f, 294.0f, Anchor.eUL),
			
			"help_txt_ring"
			));	
		dicHelpDatas_.Add ("shop", new HelpData(
			GUIManager.GetRectAResize(118.0f, -140.0f, 109.0f, 113.0f, Anchor.eDC),
			GUIManager.GetRectAResize( 17.0f,   20.0f, 572.0f, 204.0f, Anchor.eUL),
			
			"help_txt_shop_577x205"
			));
		dicHelpDatas_.Add ("tank", new HelpData(
			GUIManager.GetRectAResize(-238.0f, -127.0f, 101.0f,  97.0f, Anchor.eDC),
			GUIManager.GetRectAResize(   0.0f,    0.0f, 631.0f, 290.0f, Anchor.eUL),
			
			true, "help_txt_tank_631x290"
			));
		dicHelpDatas_.Add ("book", new HelpData(
			GUIManager.GetRectAResize(-118.0f, -171.0f, 116.0f, 136.0f, Anchor.eMR),
			GUIManager.GetRectAResize(   0.0f,    0.0f, 580.0f, 521.0f, Anchor.eUL),
			
			true, "help_txt_book_580x521"
			));

		// intro is the page shown first, so its image is loaded up front.
		pCurrHelpData_ = dicHelpDatas_["intro"];
		pCurrHelpData_.loadImage();		
	}
	
	public void initGUIs()
	{
		texWindowBG_ = GUIManager.shared.getUIStyle("help_texWindowBG_");
		texAlpha_ = GUIManager.shared.getUIStyle("help_texAlpha_");

		gsbCloseHelp_ = GUIManager.shared.getUIStyle("help_gsbCloseHelp_");
	}
	
	private void loadGUIs()
	{
		texWindowBG_.load();
		texAlpha_.load();

		gsbCloseHelp_.load();
		
	}
		
	private void releaseGUIs()
	{
		texWindowBG_.release();
		texAlpha_.release();

		gsbCloseHelp_.release();
	}
	
	/// 도움말 창 그리기
	private void windowHelp(int iWindowID)
	{
		GUI.skin = GUIManager.shared.pSkin_;
		
		// Everything up to EndGroup is drawn relative to the background rect, including the close
		// button.
		GUI.BeginGroup(rBGRect_);
		
		GUI.Box(texWindowBG_.rect, string.Empty, texWindowBG_.guiStyle);
		


		if (pCurrHelpData_.bIsSCRView_)
		{
			UIView.BeginScrollView(rSCRRect_, ref vScrollPos_, pCurrHelpData_.rContentRect_, true);

			// pTemp_ is drawn at half opacity behind the content, with its y shifted by the
			// background rect's y.
			Rect rect = rSCRRect_;
			rect.y += rBGRect_.y;
			GUI.color = new Color(1.0f,1.0f,1.0f,0.5f);
			GUI.DrawTexture(rect, pTemp_);
			
			GUI.color = Color.white;
			GUI.DrawTexture(pCurrHelpData_.rContentRect_, pCurrHelpData_.pImage_);
			
			GUI.EndScrollView();
		}
		else
		{
			GUI.DrawTexture(pCurrHelpData_.rContentRect_, pCurrHelpData_.pImage_);
		}

		
		
		if (GUI.Button(gsbCloseHelp_.rect, string.Empty, gsbCloseHelp_.guiStyle))
		{
			hideWindow();
		}
		
		GUI.EndGroup();
		
		
		// The page buttons are drawn after EndGroup, so their rects are in full-window
		// coordinates. On a click the old image is unloaded before the new one loads and the
		// scroll resets to the top. break then stops any further buttons from being checked this
		// frame.
		foreach (HelpData pData in dicHelpDatas_.Values )
		{
			if (GUI.Button (pData.rBtnRect_, string.Empty, texAlpha_.guiStyle))
			{
				pCurrHelpData_.unloadImage();
				pCurrHelpData_ = pData;
				pCurrHelpData_.loadImage();
				
				vScrollPos_ = Vector3.zero;
				break;
			}	
		}
		
	}
	
	/// 도움말 창 보이기
	public void showWindow()
	{
		// Sets the menu state and shows player info before the styles are loaded for the next
		// Draw.
		MenuManager.shared.setState(MenuState.eHelp);
		
		PlayerManager.shared.showPlayerInfo(true);
	
		bIsShowWindow_ = true;
		loadGUIs();
	}
	
	/// 도움말 창 숨기기
	public void hideWindow()
	{
		MenuManager.shared.setState(MenuState.eStandby);
		PlayerManager.shared.showPlayerInfo(false);
		// Closing returns to the settings window and plays the click sound before the styles are
		// released.
		SettingManager.shared.showWindow();
		
		SFXManager.shared.play(SFXKey.eButtonClick);
		bIsShowWindow_ = false;
		releaseGUIs();
		
		/// 가비지 컬렉팅 요청
		AquaringManager.UnloadUnusedResources();
	}
	
	public bool isOpened()
	{
		return bIsShowWindow_;
	}
}


/// 도움말 데이터 클래스
public class HelpData : ItemData
{
	/// 버튼영역
	public Rect rBtnRect_;
	
	/// 보여줄 영역
	public Rect rContentRect_;
	
	public bool bIsSCRView_;
	
	public HelpData(Rect rBtnRect, Rect rContentRect, string sImageName)
	{
		rBtnRect_ = rBtnRect;
		rContentRect_ = rContentRect;
		sImageName_ = sImageName;
	}
	
	public HelpData(Rect rBtnRect, Rect rContentRect, bool bIsSCRView, string sImageName)
	{
		rBtnRect_ = rBtnRect;
		rContentRect_ = rContentRect;
		sImageName_ = sImageName;
		bIsSCRView_ = bIsSCRView;
	}
	
	public override void loadImage()
	{
		// Unity object truthiness makes this false once an image is loaded, so repeat calls do
		// nothing. For example help_txt_coin loads from GUI/help/help_txt_coin, or from
		// English/eng_help_txt_coin when the language is English.
		if (!pImage_)
		{
			if (GUIManager.iLan_ == Language.eEn)
			{
				pImage_ = (Texture2D)DataManager.GetResource("English/eng_"  + sImageName_, typeof(Texture2D));
			}
			else
			{
				pImage_ = (Texture2D)DataManager.GetResource ("GUI/help/" + sImageName_, typeof(Texture2D));
			}
		}
	}
}
