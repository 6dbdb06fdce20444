/*
 * Singleton MonoBehaviour that owns the UI's shared text, styles, textures and screen scaling.
 * Awake registers the instance, settles the language, computes the scale factors, and loads
 * localized text and style and texture definitions from XML resources; GetText and getUIStyle
 * depend on that having run. The static helpers map coordinates designed for a 960x640 layout onto
 * the real screen. They either stretch each axis with fX_ and fY_, or scale uniformly with fR_,
 * optionally measured from one of the screen anchors. Further helpers parse comma-separated
 * values, draw gauge bars, and draw a loading indicator that Update rotates.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Xml;


public class GUIManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; null until this component has woken.
	/// </summary>
	public static GUIManager				shared			= null;
    /// <summary>
    /// Maps text ids to strings in the current language, filled by loadText; it is static, so
    /// GetText works without an instance.
    /// </summary>
    public static Dictionary<string,string>        pTextDic_       = new Dictionary<string,string>();
    /// <summary>
    /// Filled lazily by LoadFonts on the first GetFont call.
    /// </summary>
    public static Dictionary<string,Font>	        pFonts_	        = new Dictionary<string,Font>();

	public static bool		bFontLoaded_	= false;

	public	Texture2D									pIndicator_;
	public	GUISkin										pSkin_;
    /// <summary>
    /// Holds every style and texture under one shared id namespace, alongside the type-specific
    /// maps below.
    /// </summary>
    public  Dictionary<string,UIBase>                   pUIs_           = new Dictionary<string, UIBase>();
    public  Dictionary<string,UIStyle>                  pUIStyles_      = new Dictionary<string, UIStyle>();
    public  Dictionary<string,UITexture>                pUITextures_    = new Dictionary<string, UITexture>();
	
	/// <summary>
	/// Placeholder values that Awake overwrites with the real screen size.
	/// </summary>
	public	int		iScreenSizeWidth = 960;
	public	int		iScreenSizeHeight = 640;

	/// <summary>
	/// Rotation of the loading indicator in degrees, advanced by Update.
	/// </summary>
	public	float			fAngle_;
	public	float			fTimer_;

	/// <summary>
	/// Per-axis scale from the 960x640 design size. For example, on a 1920x1080 screen fX_ = 2.0
	/// and fY_ = 1.6875. InitRatio recomputes these values.
	/// </summary>
	public static float		fX_	= Screen.width	/ 960.0f;
	public static float		fY_	= Screen.height	/ 640.0f;

	public static float		fW_	= Screen.width;
	public static float		fH_	= Screen.height;

	/// <summary>
	/// Uniform scale taken as the smaller axis factor, so scaled content keeps its aspect ratio and
	/// fits the screen; it is 1.6875 in the 1920x1080 example.
	/// </summary>
	public static float		fR_	= Mathf.Min( fX_, fY_ );

	public	Vector2		vScreen_;

	public	static	Language	iLan_	= Language.eKr;	

	void Awake() {

		shared			= this;

        //__NEW_LANGUAGE__ 13/07/2011s
        if( !PlayerPrefs.HasKey("language") )
        {
            Debug.Log("Init Language");
            // Runs only when no language key is saved. When the key exists, Awake does not read
            // it, so iLan_ holds whatever was last assigned to the static field.
            InitLanguage();
        }
        //__NEW_LANGUAGE__
		
		base.useGUILayout	= false;
		
		iScreenSizeWidth	= Screen.width;
		iScreenSizeHeight	= Screen.height;
		
		// Must run before the scrollbar adjustments below, because GetX2 and GetY2 multiply by
		// fR_.
		InitRatio();

		// loadText picks the kr or en column from iLan_, so the language must be settled before
		// this call.
		loadText();
		loadUIInfos();
		
		// pSkin_ must be assigned before Awake, or these calls throw NullReferenceException.
		adjustHScrollbar( pSkin_.horizontalScrollbar );
		adjustHScrollbar( pSkin_.horizontalScrollbarThumb );
		adjustVScrollbar( pSkin_.verticalScrollbar );
		adjustVScrollbar( pSkin_.verticalScrollbarThumb );
	}

	public void	adjustHScrollbar( GUIStyle pStyle )
	{
		// A fixedWidth of 0 lets the bar take its rect's width. The height is 10 design units
		// times fR_, truncated, so 16 px at fR_ 1.6875. The overflow pair extends the background
		// 10 units above the rect and pulls it 10 units in at the bottom, shifting it up without
		// changing its size.
		pStyle.fixedWidth	= 0;
		pStyle.fixedHeight	= (int) GetY2( 10.0f );
		
		pStyle.overflow.left	= 0;
		pStyle.overflow.right	= 0;
		pStyle.overflow.top		= (int) GetY2( 10.0f );
		pStyle.overflow.bottom	= (int) GetY2( -10.0f );
	}
	
	public void	adjustVScrollbar( GUIStyle pStyle )
	{
		// The vertical counterpart: a scaled fixed width, and an overflow pair that shifts the
		// drawn background left by 10 scaled units.
		pStyle.fixedWidth	= (int) GetX2( 10.0f );
		pStyle.fixedHeight	= 0;
		
		pStyle.overflow.left	= (int) GetX2( 10.0f );
		pStyle.overflow.right	= (int) GetX2( -10.0f );
		pStyle.overflow.top		= 0;
		pStyle.overflow.bottom	= 0;
	}

	/// <summary>
	/// Recomputes the static scale factors from the current Screen size; Awake and Start both call
	/// it.
	/// </summary>
	public static void		InitRatio()
	{
		fX_	= Screen.width	/ 960.0f;
		fY_	= Screen.height	/ 640.0f;

		fW_	= Screen.width;
		fH_	= Screen.height;

		fR_	= Mathf.Min( fX_, fY_ );
	}

	/// <summary>
	/// Reads id and path pairs from the fonts node of Data/guiInfos and loads each Font from
	/// Resources. bFontLoaded_ makes it run once. A repeated id makes Dictionary.Add throw before
	/// the flag is set.
	/// </summary>
	public static void LoadFonts()
	{
		if(bFontLoaded_)
			return;
		//load xml 
        TextAsset fileXml = (TextAsset)Resources.Load("Data/guiInfos");
        XmlDocument pXml    = new XmlDocument();
        pXml.LoadXml(fileXml.text);

        XmlNode pFonts  = pXml["J9Aqua"]["fonts"];
        foreach (XmlNode pItem in pFonts)
        {
            string sID      = XMLManager.sGetAttribute( pItem, "id", null );
            string sPath    = XMLManager.sGetAttribute( pItem, "path", null );
            
            pFonts_.Add( sID, (Font)Resources.Load( sPath, typeof(Font) ) as Font );
        }
		bFontLoaded_ = true;
	}
	
	/// <summary>
	/// A saved value of 0 or 1 is cast to Language; any other saved value keeps Korean. With no
	/// saved key, the Tstore build forces Korean, and other builds use Korean only for a Korean
	/// device and English otherwise. The result is always written back, so later launches find the
	/// key.
	/// </summary>
	public static void InitLanguage()
	{
        iLan_          = Language.eKr;    //default is korean
        if (PlayerPrefs.HasKey("language"))
        {
            int iLang   = PlayerPrefs.GetInt("language");
            if (iLang >= 0 && iLang < 2)
                iLan_   = (Language)iLang;
        }
        else
        {
	        if (PlayerManager.pAndroidPublish_ == AndroidPublish.Tstore)
	        {
	           	iLan_ = Language.eKr;
	        }
	        else
	        {
                SystemLanguage pSys = Application.systemLanguage;

                if (pSys == SystemLanguage.Korean)
                {
		            iLan_ = Language.eKr;
		        }
		        else
		        {
		            iLan_ = Language.eEn;
		        }
	        }
		}
		PlayerPrefs.SetInt("language", (int)iLan_);
	}
	
    //[]__NEW_LANGUAGE__ 13/07/2011
    public  void    setLanauge( Language iLan )
    {
        // Only the field and PlayerPrefs change. pTextDic_ keeps the old language's strings until
        // cleanup and loadText run again; loadText uses Add, so calling it without clearing first
        // throws on the first id.
        iLan_   = iLan;
        PlayerPrefs.SetInt("language", (int)iLan_);
    }
    //[]__NEW_LANGUAGE__
    
	void Start () {
		InitRatio();
	}
	
	/// <summary>
	/// Empties the text, style, texture and combined UI maps; pFonts_ and bFontLoaded_ are left as
	/// they are.
	/// </summary>
	public	void		cleanup()
	{
        pTextDic_.Clear();
        pUIStyles_.Clear();
        pUITextures_.Clear();
        pUIs_.Clear();
    }
    
    /// <summary>
    /// Debug report: counts and prints styles that have a background or font set, and textures that
    /// are currently loaded.
    /// </summary>
    public  void        checkGUI()
    {
        int iStyleRef   = 0;
        int iTexRef     = 0;
        foreach( UIStyle pStyle in pUIStyles_.Values )
        {
            if( pStyle.guiStyle.normal.background != null
                || pStyle.guiStyle.font != null )
            {
                print("active style : " + pStyle.sID_ );
                iStyleRef++;
            }
        }
        
        foreach( UITexture pTex in pUITextures_.Values )
        {
            if( pTex.texture != null )
            {
                print("active texture : " + pTex.sID_ );
                iTexRef++;
            }
        }
        
        print("style count : " + iStyleRef );
        print("tex count : " + iTexRef );
    }
    
    /// <summary>
    /// Each item under the language node supplies its id attribute as the key and its kr or en
    /// attribute as the value. Any language other than Korean reads en. A missing attribute throws
    /// NullReferenceException.
    /// </summary>
    public  void        loadText()
    {
        TextAsset fileXml	= (TextAsset) Resources.Load("data/language");
		XmlDocument	pXml	= new XmlDocument();
		pXml.LoadXml( fileXml.text );
        
        string  sLanguage   = "en";
        if( iLan_ == Language.eKr )
            sLanguage   = "kr";
        
        XmlNode        pTexts  = pXml["J9Aqua"]["language"];
        foreach( XmlNode pItem in pTexts )
        {
            pTextDic_.Add( (string) pItem.Attributes["id"].Value, (string) pItem.Attributes[sLanguage].Value );
        }
    }
	
	public	static	string	GetText( string sKey )
	{
        if (pTextDic_.ContainsKey(sKey))
        {
            string  str = pTextDic_[sKey];

            str         = str.Replace("[@n]", "\n");

            return  str;
        }
		else
            return "no text for key : " + sKey;
	}

	/// <summary>
	/// Content longer than length is cut before drawing, so extra typed characters are dropped on
	/// the next GUI pass. The field rect is anchored and scaled by fR_.
	/// </summary>
	public	static	string	GetTextField( int x, int y, int w, int h, Anchor anchor, string content, int length, GUIStyle style )
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer && Event.current.Equals(Event.KeyboardEvent("return")))
		{
			Debug.Log("Start Change Nick Name!");
		}
		
		if(content.Length > length)
		{
			content = content.Substring(0, length);
		}
		
		return GUI.TextField( GetRectAResize(x, y, w, h, anchor), content, style);
	}

	public	static	string	GetTextField( Rect rect, string content, int length, GUIStyle style )
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer && Event.current.Equals(Event.KeyboardEvent("return")))
		{
			Event.KeyboardEvent("Done");
		}
		
		if(content.Length > length)
		{
			content = content.Substring(0, length);
		}
		
		return GUI.TextField( rect, content, style);
	}

	public	static	string	GetPasswordField( int x, int y, int w, int h, Anchor anchor, string content, int length, GUIStyle style, char[] cChar )
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer && Event.current.Equals(Event.KeyboardEvent("return")))
		{
			Event.KeyboardEvent("Done");
		}
		
		if(content.Length > length)
		{
			content = content.Substring(0, length);
		}
		
		// Only cChar[0] is used as the mask character, so an empty array throws
		// IndexOutOfRangeException.
		return GUI.PasswordField( GetRectAResize(x, y, w, h, anchor), content, cChar[0], style);
	}

	public	static	string	GetText( string sKey, string sReplace )
	{
		string	sText	= GetText( sKey );

		return sText.Replace( "[@0]", sReplace );
	}
	
	public	static	string	GetText( string sKey, string sReplace1, string sReplace2 )
	{
		string	sText	= GetText( sKey );
		sText = sText.Replace( "[@0]", sReplace1 );
		sText = sText.Replace( "[@1]", sReplace2 );
		
		return sText;
	}
	
	public	static	string	GetText( string sKey, ArrayList pTexts )
	{
		string	sText	= GetText( sKey );

		for ( int i = 0; i < pTexts.Count; i ++ )
		{
			sText = sText.Replace( "[@" + i + "]", (string) pTexts[i] );	
		}

		return sText;
	}

	/// <summary>
	/// Creates a UIStyle for each node under styles and a UITexture for each node under textures,
	/// and registers each in its own map and in pUIs_. A repeated id is printed, but the following
	/// Add still throws ArgumentException, so ids must be unique across both lists.
	/// </summary>
	public	void	loadUIInfos()
	{
        TextAsset fileXml	= (TextAsset) Resources.Load("Data/guiInfos");
		XmlDocument	pXml	= new XmlDocument();
		pXml.LoadXml( fileXml.text );
		
        XmlNode pStyles  = pXml["J9Aqua"]["styles"];

        foreach( XmlNode pItem in pStyles)
        {
            UIStyle     pStyle  = new UIStyle(pItem);
            pUIStyles_.Add( pStyle.sID_, pStyle );

            if( pUIs_.ContainsKey(pStyle.sID_) )
            {
                print("already exist key : " + pStyle.sID_ );
            }
            
            pUIs_.Add( pStyle.sID_, (UIBase)pStyle );
        }
        
        XmlNode pTextures   = pXml["J9Aqua"]["textures"];
        
		foreach( XmlNode pItem in pTextures )
		{
		  	UITexture   pTex     = new UITexture(pItem);
            pUITextures_.Add( pTex.sID_, pTex );
            
            if( pUIs_.ContainsKey(pTex.sID_) )
            {
                print("already exist key : " + pTex.sID_ );
            }
            
            pUIs_.Add( pTex.sID_, (UIBase)pTex );
		}
	}

	/// <summary>
	/// About every 0.1 s the angle steps by 30 degrees and wraps past 360, for example from 390 to
	/// 30. The timer resets to 0, so time beyond the threshold is dropped.
	/// </summary>
	void		Update()
	{
		fTimer_	+= Time.deltaTime;

		if ( fTimer_ > 0.1f )
		{
			fTimer_ = 0.0f;
			fAngle_	+= 30.0f;

			if ( fAngle_ > 360.0f ) fAngle_ -= 360.0f;
		}
	}
	
	/// <summary>
	/// Scales fontSize and padding by fR_ and contentOffset per axis, starting from the style's
	/// current values, so applying it twice to one style compounds the scale.
	/// </summary>
	public	static	void		AdjustGUIStyle( ref GUIStyle pStyle )
	{
		pStyle.fontSize			= GetFontSize( pStyle.fontSize );
		pStyle.padding			= GetRectOffset( pStyle.padding );
		pStyle.contentOffset	= GetPosition( pStyle.contentOffset );
	}

	public	static	Rect		GetRect( Rect cRect )
	{
		return GetRect( cRect.x, cRect.y, cRect.width, cRect.height );
	}
	
	/// <summary>
	/// eFull ignores cRect and covers the whole screen. eNone stretches each axis with no anchor.
	/// Every other anchor scales uniformly by fR_ and measures the offset from the anchor point.
	/// </summary>
	public	static	Rect		GetRect( Rect cRect, Anchor iAnchor )
	{
		Vector2	vAnchor	= GetAnchorPosition( iAnchor );

		if(iAnchor == Anchor.eFull)
			return new Rect( 0,	0, Screen.width, Screen.height );
		else if(iAnchor == Anchor.eNone)
			return GetRect(cRect);
		else
			return new Rect( vAnchor.x + cRect.x * fR_, vAnchor.y + cRect.y * fR_, cRect.width * fR_, cRect.height * fR_ );
	}

	/// <summary>
	/// Stretches each axis separately, so a 100x100 design square becomes 200x168.75 on a 1920x1080
	/// screen.
	/// </summary>
	public	static	Rect		GetRect( float x, float y, float width, float height )
	{
		return new Rect( x * fX_, y * fY_, width * fX_, height * fY_ );
	}

	public	static	Rect		GetRectF( float x, float y, float width, float height )
	{
		return GetRect( x, y, width, height );
	}
	
	/// <summary>
	/// Offsets from the anchor in raw pixels; neither position nor size is scaled.
	/// </summary>
	public	static	Rect		GetRectA( float x, float y, float width, float height, Anchor iAnchor )
	{
		Vector2 vAnchor	= GetAnchorPosition( iAnchor );
		
		return new Rect( vAnchor.x + x, vAnchor.y + y, width, height );
	}
	
	public	static	Rect		GetRectAResize( float x, float y, float width, float height, Anchor iAnchor )
	{
		Vector2	vAnchor	= GetAnchorPosition( iAnchor );

		// Example on 1920x1080 with eMC, x = -50 and width 100: x = 960 - 84.375 = 875.625, and
		// width = 168.75.
		return new Rect( vAnchor.x + x * fR_, vAnchor.y + y * fR_, width * fR_, height * fR_ );
	}
	
	public	static	Rect		GetRectAResize( Rect cRect, Anchor iAnchor )
	{
		Vector2	vAnchor	= GetAnchorPosition( iAnchor );

		return new Rect( vAnchor.x + cRect.x * fR_, vAnchor.y + cRect.y * fR_, cRect.width * fR_, cRect.height * fR_ );
	}

	public	static	Rect		GetRectAScrollView( float x, float y, float width, float height, Anchor iAnchor )
	{
		Vector2	vAnchor	= GetAnchorPosition( iAnchor );
		
		// Position and width scale by fR_, but height is passed through unscaled.
		return new Rect( vAnchor.x + x * fR_, vAnchor.y + y * fR_, width * fR_, height );
	}

	/// <summary>
	/// Depends on Anchor's declaration order: values up to eUR form the top row, values up to eMR
	/// the middle row, and all later values the bottom row. Columns are matched by name, and any
	/// anchor that is not left or center goes to the right edge. It reads fW_ and fH_, which
	/// InitRatio sets.
	/// </summary>
	public	static	Vector2		GetAnchorPosition( Anchor iAnchor )
	{
		Vector2	vAnchor	= Vector2.zero;

		if ( iAnchor <= Anchor.eUR )			vAnchor.y = 0;
		else if ( iAnchor <= Anchor.eMR )	vAnchor.y = fH_ * .5f;
		else vAnchor.y = fH_;

		if ( iAnchor == Anchor.eUL || iAnchor == Anchor.eML || iAnchor == Anchor.eDL ) vAnchor.x = 0;
		else if ( iAnchor == Anchor.eUC || iAnchor == Anchor.eMC || iAnchor == Anchor.eDC ) vAnchor.x = fW_ * .5f;
		else vAnchor.x = fW_;

		return vAnchor;
	}

	/// <summary>
	/// Performs the same per-axis stretch as GetRect(float, float, float, float).
	/// </summary>
	public	static	Rect		GetRectLockRatio( float x, float y, float width, float height )
	{
		return new Rect(x * fX_, y * fY_, width * fX_, height * fY_);
	}

	public	static	Vector2		GetPosition( Vector2 vPos )
	{
		return GetPosition( vPos.x, vPos.y );
	}
	
	public	static	Vector2		GetPosition( float x, float y )
	{
		return new Vector2( x * fX_, y * fY_ );
	}
	
	public	static	Vector2		GetPosition2( Vector2 vPos )
	{
		return GetPosition2( vPos.x, vPos.y );
	}
	
	/// <summary>
	/// Scales both coordinates uniformly by fR_, unlike GetPosition, which stretches each axis.
	/// </summary>
	public	static	Vector2		GetPosition2( float x, float y )
	{
		return new Vector2( x * fR_, y * fR_ );
	}

	public	static	float		GetX( float fX )
	{
		return fX * fX_;
	}
	
	public	static	float		GetY( float fY )
	{
		return fY * fY_;
	}
	
	public	static	float		GetX2( float fX )
	{
		return fX * fR_;
	}

	public	static	float		GetY2( float fY )
	{
		return fY * fR_;
	}
	
	/// <summary>
	/// Returns the anchor's x plus an offset scaled by fR_; GetY3 does the same on the y axis.
	/// </summary>
	public	static	float		GetX3( float x, Anchor iAnchor )
	{
		Vector2	vAnchor	= GetAnchorPosition( iAnchor );

		return vAnchor.x + x * fR_;
	}
	
	public	static	float		GetY3( float y, Anchor iAnchor )
	{
		Vector2	vAnchor	= GetAnchorPosition( iAnchor );

		return vAnchor.y + y * fR_;
	}
	
	/// <summary>
	/// Truncates toward zero: size 20 at fR_ 1.6875 gives 33.
	/// </summary>
	public	static	int			GetFontSize( float fSize )
	{
		return (int) ( fSize * fR_ );
	}
	
	public	static	RectOffset	GetRectOffset( RectOffset cRectOffset )
	{
		return GetRectOffset( cRectOffset.left, cRectOffset.right, cRectOffset.top, cRectOffset.bottom );
	}
	
	public	static	RectOffset	GetRectOffset( int left, int right, int top, int bottom )
	{
		return new RectOffset((int) ( left * fR_ ), (int) ( right * fR_ ), (int) ( top * fR_ ), (int) ( bottom * fR_ ) );
	}
	
	/// <summary>
	/// Both overloads produce the same fR_-scaled offset as GetRectOffset.
	/// </summary>
	public	static	RectOffset	GetRectOffsetA( RectOffset cRectOffset )
	{
		return GetRectOffset( cRectOffset.left, cRectOffset.right, cRectOffset.top, cRectOffset.bottom );
	}
	
	public	static	RectOffset	GetRectOffsetA( int left, int right, int top, int bottom )
	{
		return new RectOffset( (int) ( left * fR_ ), (int) ( right * fR_ ), (int) ( top * fR_ ), (int) ( bottom * fR_ ) );
	}
	
	/// <summary>
	/// fWidth is clamped to the range 0 to 1, and both the gauge width and the texture's u range
	/// are cut to that fraction, so the left part of the image shows unstretched. For example, 0.25
	/// on a 200 px gauge draws 50 px from the left quarter of the image. The drawing order is
	/// background, then gauge, then label.
	/// </summary>
	public	static	void		DrawBarLeft( Rect cBGRect, GUIStyle pBGTex, Rect cGaugeRect, GUIStyle pGaugeTex, string sStr, GUIStyle pTextStyle, float fWidth )
	{
		fWidth	= Mathf.Clamp01( fWidth );

		if ( pBGTex != null ) GUI.Box( cBGRect, string.Empty, pBGTex );
		
		if ( pGaugeTex != null && pGaugeTex.normal.background != null )
		{
			cGaugeRect.width	*= fWidth;
			GUI.DrawTextureWithTexCoords( cGaugeRect, pGaugeTex.normal.background, new Rect( 0, 0, fWidth, 1 ) );
		}

		GUI.Label( cBGRect, sStr, pTextStyle );
	}
	
	public	static	void		DrawBarLeft( Rect cBGRect, GUIStyle pBGTex, Rect cGaugeRect, GUIStyle pGaugeTex, float fWidth )
	{
		fWidth	= Mathf.Clamp01( fWidth );

		if ( pBGTex != null ) GUI.Box( cBGRect, string.Empty, pBGTex );
		
		if ( pGaugeTex != null && pGaugeTex.normal.background != null )
		{
			cGaugeRect.width	*= fWidth;
			GUI.DrawTextureWithTexCoords( cGaugeRect, pGaugeTex.normal.background, new Rect( 0, 0, fWidth, 1 ) );
		}
	}

	/// <summary>
	/// Fills from the bottom: the rect's top moves down by the empty fraction, and v spans 0 to
	/// fHeight, the lower part of the texture. For example, 0.3 on a 100 px rect gives y + 70 and a
	/// height of 30. The background box is drawn after the gauge, on top of it.
	/// </summary>
	public	static	void		DrawBarDown( Rect cBGRect, GUIStyle pBGTex, Rect cGaugeRect, GUIStyle pGaugeTex, float fHeight )
	{
		fHeight	= Mathf.Clamp01( fHeight );

		if ( pGaugeTex != null && pGaugeTex.normal.background != null )
		{
			cGaugeRect.y		+= cGaugeRect.height * ( 1 - fHeight );
			cGaugeRect.height	*= fHeight;
			GUI.DrawTextureWithTexCoords( cGaugeRect, pGaugeTex.normal.background, new Rect( 0, 0, 1, fHeight ) );
		}

		if ( pBGTex != null ) GUI.Box( cBGRect, string.Empty, pBGTex );
	}

	public	void	drawIndicator( Rect cRect )
	{
		// Saves the GUI matrix so it can be restored after the rotation; otherwise every later GUI
		// call would draw rotated.
		Matrix4x4	cMat	= GUI.matrix;
		
		// Forces a square from the shorter side, so the image spins around its own centre without
		// distortion.
		cRect.width		= Mathf.Min( cRect.width, cRect.height );
		cRect.height	= cRect.width;

		GUIUtility.RotateAroundPivot( fAngle_, new Vector2( cRect.x + cRect.width * .5f, cRect.y + cRect.height * .5f ) );
		GUI.DrawTexture( cRect, pIndicator_ );

		GUI.matrix		= cMat;

	}

	/// <summary>
	/// fAlpha is not clamped, so values outside the range 0 to 1 extrapolate beyond the two rects.
	/// </summary>
	public	static	Rect	LerpRect( Rect cStart, Rect cDest, float fAlpha )
	{
		return new Rect( cStart.x + ( cDest.x - cStart.x ) * fAlpha,
							cStart.y + ( cDest.y - cStart.y ) * fAlpha,
							cStart.width + ( cDest.width - cStart.width ) * fAlpha,
							cStart.height + ( cDest.height - cStart.height ) * fAlpha );
	}

	/// <summary>
	/// Matches the exact enum member name, case-sensitively, for example "eMC"; any unmatched
	/// string yields eUL.
	/// </summary>
	public	static	Anchor		ParseAnchor( string sAnchor )
	{
		for ( Anchor i = Anchor.eUL ; i < Anchor.eMax ; i ++ )
		{
			if ( sAnchor == i.ToString() )
				return i;
		}

		return Anchor.eUL;
	}

	/// <summary>
	/// Expects four comma-separated integers in left, right, top, bottom order. Fewer than four
	/// throws IndexOutOfRangeException, and any extra values are ignored.
	/// </summary>
	public	static	RectOffset	ParseRectOffset( string sValue )
	{
		string[]	sValues	= sValue.Split( new char[] { ',' } );
		
		if ( sValues.Length != 4 )
		{ }
		
		return new RectOffset( int.Parse( sValues[ 0 ] ), int.Parse( sValues[ 1 ] ), int.Parse( sValues[ 2 ] ), int.Parse( sValues[ 3 ] ) );
	}
	
	/// <summary>
	/// Expects x, y, width, height as whole numbers; a value like "10.5" makes int.Parse throw
	/// FormatException.
	/// </summary>
	public	static	Rect		ParseRect( string sValue )
	{
		string[]	sValues	= sValue.Split( new char[] { ',' } );
		
		if ( sValues.Length != 4 )
		{ }
		
		return new Rect( int.Parse( sValues[ 0 ] ), int.Parse( sValues[ 1 ] ), int.Parse( sValues[ 2 ] ), int.Parse( sValues[ 3 ] ) );
	}
	
	/// <summary>
	/// Two-letter codes give the row (u, m, l) and then the column (l, c, r); any unknown code
	/// yields MiddleCenter.
	/// </summary>
	public	static	TextAnchor	ParseAlignment( string sValue )
	{
		if ( sValue == "mc" )
			return TextAnchor.MiddleCenter;
		else if ( sValue == "ml" )
			return TextAnchor.MiddleLeft;
		else if ( sValue == "mr" )
			return TextAnchor.MiddleRight;
		else if ( sValue == "lc" )
			return TextAnchor.LowerCenter;
		else if ( sValue == "ll" )
			return TextAnchor.LowerLeft;
		else if ( sValue == "lr" )
			return TextAnchor.LowerRight;
		else if ( sValue == "uc" )
			return TextAnchor.UpperCenter;
		else if ( sValue == "ul" )
			return TextAnchor.UpperLeft;
		else if ( sValue == "ur" )
			return TextAnchor.UpperRight;
		else
			return TextAnchor.MiddleCenter;
	}

	/// <summary>
	/// Takes four components on a 0 to 255 scale and divides each by 255, so "255,0,0,255" is
	/// opaque red. Alpha is required.
	/// </summary>
	public	static	Color		ParseColor( string sColors )
	{
		string[]	sParsedColors	= sColors.Split( new char[] { ',' } );

		return new Color( float.Parse( sParsedColors[0] ) / 255, float.Parse( sParsedColors[1] ) / 255, float.Parse( sParsedColors[2] ) / 255, float.Parse( sParsedColors[3] ) / 255 );
	}
	
	public	static	Vector3		ParseV3( string sVector3 )
	{
		string[]	sParsedVectors	= sVector3.Split( new char[] { ',' } );

		return new Vector3( float.Parse( sParsedVectors[0] ), float.Parse( sParsedVectors[1] ), float.Parse( sParsedVectors[2] ) );
	}
	
	/// <summary>
	/// Declared to return Vector3, so the parsed Vector2 is converted with z = 0.
	/// </summary>
	public	static	Vector3		ParseV2( string sVector2 )
	{
		string[]	sParsedVectors	= sVector2.Split( new char[] { ',' } );

		return new Vector2( float.Parse( sParsedVectors[0] ), float.Parse( sParsedVectors[1] ) );
	}
	
	public	static	string	V3ToString( Vector3 vV3 )
	{
		return vV3.x.ToString( "0.000" ) + "," + vV3.y.ToString( "0.000" ) + "," + vV3.z.ToString( "0.000" );
	}
	
	/// <summary>
	/// Writes components on a 0 to 1 scale with three decimals, while ParseColor divides by 255, so
	/// this output is not in ParseColor's input format.
	/// </summary>
	public	static	string	ColorToString( Color cColor )
	{
		return cColor.r.ToString( "0.000" ) + "," + cColor.g.ToString( "0.000" ) + "," + cColor.b.ToString( "0.000" ) + "," + cColor.a.ToString( "0.000" );
	}
	
	public	static	bool	IsNullString( string sStr )
	{
		// The literal "none" counts as empty too, which FriendInfo relies on for its image hash.
		return ( sStr == null || sStr == string.Empty || sStr == "none" );
	}
	
	/// <summary>
	/// Loads the font table on first use; an unknown id logs a message and returns null.
	/// </summary>
	public	static	Font	GetFont( string sFont )
	{
        if (!bFontLoaded_)
            LoadFonts();
		if(pFonts_.ContainsKey(sFont))
		{
			return pFonts_[sFont];
		}
        
        Debug.Log("No Font : " + sFont);
		return null;
	}
	
    /// <summary>
    /// A missing id is printed, then the indexer throws KeyNotFoundException; getUITexture behaves
    /// the same way.
    /// </summary>
    public  UIStyle     getUIStyle( string sID )
    {
        if( !pUIStyles_.ContainsKey( sID ) )
        {
            print("no uistyle : " + sID );
        }
        return pUIStyles_[sID];
    }
    
    public  UITexture   getUITexture( string sID )
    {
        if( !pUITextures_.ContainsKey( sID ) )
        {
            print("no uitexture : " + sID );
        }
        return pUITextures_[sID];
    }
}
