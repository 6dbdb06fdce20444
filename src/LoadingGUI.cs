/*
 * Runs a startup sequence of two logo screens and then a loading screen, driven by iState_. Update
 * advances a per-state timer and computes a brightness fade, and OnGUI draws the current state's
 * textures in that colour. setState moves between states and resets the timer, and entering
 * eLoading hands control to LoadingManager.shared. updatePercentage eases the gauge toward
 * LoadingManager's reported percentage.
 */
using UnityEngine;

public class LoadingGUI : MonoBehaviour {

	public static LoadingGUI shared;
	
	public LoadingSceneState iState_;
	
	public float fTime_ = 0.5f;
	
	public Color cColor_;
	
	public float fTimer_;
		
	public string sMessage_ = string.Empty;
	
	public GUIStyle pTextStyle_;
	public GUIStyle pGauge_;
	
	private float fLogoTime_ = 3.0f;
	
	public float fCurrPercentage_;
	public float fTargetPercentage_;
	
	public Texture2D pElranorBG_;
	public Texture2D pElranorLogo_;
	
	public Texture2D pBraraTecBG_;
	public Texture2D pBraraTecLogo_;
	
	public Texture2D pLoadingBG_;
	
	void Awake ()
	{
		// Assigned in Awake so other scripts can reach the instance from their own Start.
		shared = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		fTimer_ = 0.0f;
		
		fTime_ = fLogoTime_;
			
		cColor_ = new Color(0.0f,0.0f,0.0f,1.0f);
		
		initGUIStyles ();
	
		// Scale factors are measured against a 960x640 reference, and fR_ takes the smaller one:
		// 1920x1080 gives fX_ 2, fY_ 1.6875 and fR_ 1.6875, so layouts keep their aspect.
		GUIManager.fX_ = Screen.width/960.0f;
		GUIManager.fY_ = Screen.height/640.0f;
		GUIManager.fW_ = Screen.width;
		GUIManager.fH_ = Screen.height;
		GUIManager.fR_ = Mathf.Min(GUIManager.fX_, GUIManager.fY_);
		
		pElranorBG_ = (Texture2D)Resources.Load ("GUI/logo/j9logobg", typeof(Texture2D));
    	pElranorLogo_ = (Texture2D)Resources.Load ("GUI/logo/j9logo", typeof(Texture2D));
		
		pBraraTecBG_ = (Texture2D)Resources.Load ("GUI/logo/ufologobg", typeof(Texture2D));
    	pBraraTecLogo_ = (Texture2D)Resources.Load ("GUI/logo/ufologo", typeof(Texture2D));
		
		pLoadingBG_ = (Texture2D)Resources.Load ("GUI/logo/AquaringTitle_960x640", typeof(Texture2D));
		
    }
	
	void initGUIStyles ()
	{
        pTextStyle_ = new GUIStyle();
        pTextStyle_.font = GUIManager.GetFont("Nanum");
        pTextStyle_.fontSize = GUIManager.GetFontSize(20.0f);
		pTextStyle_.alignment = TextAnchor.MiddleCenter;
		pTextStyle_.normal.textColor = Color.white;
		
		pGauge_				= new GUIStyle();
		pGauge_.normal.background = (Texture2D)Resources.Load("GUI/logo/AquaringTitle_LoadingBar_960x640");
		
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		// Recomputed every frame so that a change of screen size is picked up.
		GUIManager.fX_ = Screen.width/960.0f;
		GUIManager.fY_ = Screen.height/640.0f;
		GUIManager.fW_ = Screen.width;
		GUIManager.fH_ = Screen.height;
		GUIManager.fR_ = Mathf.Min(GUIManager.fX_, GUIManager.fY_);
		
		switch(iState_)
		{
		case LoadingSceneState.eStandby:
			break;
		case LoadingSceneState.eElranor:
		{	float fAlpha = 1.0f;
			// Brightness ramps up over the first 30% of fTime_ and down over the last 30%. With
			// fTime_ 3, a timer of 0.45 gives 0.5 and a timer of 2.55 also gives 0.5.
			if(fTimer_ < fTime_ * 0.3f)
			{
				fAlpha = fTimer_ / (fTime_ * 0.3f);
			}
			else if(fTimer_ > fTime_ * 0.7f)
			{
				fAlpha = (fTime_ - fTimer_) / (fTime_ * 0.3f);
			}
			
			// The fade darkens toward black through the RGB channels, while alpha stays 1.
			cColor_ = new Color(fAlpha,fAlpha,fAlpha,1.0f);
			
			fTimer_ += Time.deltaTime;
			
			if(fTimer_ > fTime_)
			{
				setState(LoadingSceneState.eBraraTec);
			}
			break;
		}
		case LoadingSceneState.eBraraTec:
		{	float fAlpha = 1.0f;
			if(fTimer_ < fTime_ * 0.3f)
			{
				fAlpha = fTimer_ / (fTime_ * 0.3f);
			}
			else if(fTimer_ > fTime_ * 0.7f)
			{
				fAlpha = (fTime_ - fTimer_) / (fTime_ * 0.3f);
			}
			
			cColor_ = new Color(fAlpha,fAlpha,fAlpha,1.0f);
			
			fTimer_ += Time.deltaTime;
			
			if(fTimer_ > fTime_)
			{
				setState(LoadingSceneState.eLoading);
			}
			break;
		}
		case LoadingSceneState.eLoading:
		{	float fAlpha = 1.0f;
			// The loading screen only fades in and then holds at full brightness, and Update never
			// moves on from this state.
			if(fTimer_ < fTime_ * 0.3f)
			{
				fAlpha = fTimer_ / (fTime_ * 0.3f);
			}
			
			cColor_ = new Color(fAlpha,fAlpha,fAlpha,1.0f);
			
			fTimer_ += Time.deltaTime;
			break;
		}
		default:
			break;
		}
    }
	
	void OnGUI ()
	{
		GUI.depth = 5;
		GUI.color = cColor_;
		
		switch(iState_)
		{
		case LoadingSceneState.eStandby:

			break;
		case LoadingSceneState.eElranor:
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), pElranorBG_);
			GUI.DrawTexture(GUIManager.GetRectAResize(-150, -150, 300, 300, Anchor.eMC), pElranorLogo_);
			break;
		case LoadingSceneState.eBraraTec:
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), pBraraTecBG_);
			GUI.DrawTexture(GUIManager.GetRectAResize(-200, -60, 400, 120, Anchor.eMC), pBraraTecLogo_);
			break;
		case LoadingSceneState.eLoading:
			
			Rect BGMarea = new Rect(0,0,Screen.width,Screen.height);
			GUI.DrawTexture(BGMarea, pLoadingBG_);
			
		    // The gauge shows the eased percentage while a LoadingManager exists and a full bar
		    // otherwise. The 0.01 factor turns a value such as 50 into 0.5.
		    if(pGauge_!=null && LoadingManager.shared!=null)
		    {
		        GUIManager.DrawBarLeft(new Rect(0,0,0,0),null,GUIManager.GetRect(100,564,764,31),pGauge_,fCurrPercentage_*0.01f);
		    }
			else if(pGauge_!=null)
			{
				GUIManager.DrawBarLeft(new Rect(0,0,0,0),null,GUIManager.GetRect(100,564,764,31),pGauge_,1.0f);
			}
			
		    if(pTextStyle_!=null)
		    {
		        GUI.Label (GUIManager.GetRect(205.0f, 564.0f, 550, 35), sMessage_, pTextStyle_);
		    }
			
			break;
		}
		
		// White is restored so that later GUI drawing is not tinted by the fade.
		GUI.color = Color.white;
		
	}
	
	public void updatePercentage()
	{
		if(LoadingManager.shared != null)
		{
			sMessage_ = LoadingManager.GetTipString();
			fTargetPercentage_ = LoadingManager.shared.fPercentage_;
		}
		
		
		// Each call closes a deltaTime fraction of the remaining gap. Going from 0 toward 100 with
		// deltaTime 0.02, the value moves to 2, then 3.96, and slows as it nears the target.
		fCurrPercentage_ += (fTargetPercentage_ - fCurrPercentage_)*Time.deltaTime*1.0f;
	}
	
	public void setState(LoadingSceneState iState)
	{
		iState_ = iState;
		// Each state restarts its timer, and every state gets the same fLogoTime_ duration.
		fTimer_ = 0.0f;
		
		switch(iState_)
		{
		case LoadingSceneState.eStandby:
			fTime_ = fLogoTime_;
			
			break;
		case LoadingSceneState.eElranor:
			fTime_ = fLogoTime_;
			break;
		case LoadingSceneState.eBraraTec:
			fTime_ = fLogoTime_;
			break;
		case LoadingSceneState.eLoading:
			fTime_ = fLogoTime_;
			// Entering the loading screen starts LoadingManager at its network check and marks the
			// logos as finished.
			LoadingManager.shared.setState(eLoadingState.eCheckNetwork);
			LoadingManager.shared.bLogoEnd_ = true;
			break;
		}
	}
}
