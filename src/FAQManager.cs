/*
 * Shows a full-screen FAQ window built from an XML string stored under "faqData", with questions
 * that expand into answers inside a scrolling list. Awake publishes the instance through shared.
 * Start parses the entries, fetches the styles and sizes the scroll rects. showWindow disables the
 * menu and loads the textures; Draw then opens a GUI window whose callback lays out every entry
 * from top to bottom each frame. hideWindow releases the textures, unloads unused resources and
 * returns to the settings window.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

[System.Serializable]
public class FAQManager
{
	
	private UIStyle texWindowBG_;
	private UIStyle texWindowTitle_;
	private UIStyle texWindowBGTitle_;

	private UIStyle texWindowSubURect_;
	private UIStyle texWindowSubMRect_;
	private UIStyle texWindowSubLRect_;
	
	private UIStyle gsbCloseFAQ_;

	private UIStyle gslML20_;
	private UIStyle gslTitleML20_;
	
	public float fTempPos_ = 0f;
	public bool bIsAccelOn_ = false;

	private Rect rScrollRect_;
	private Rect rListRect_;	
	
	public Vector2 vScrollPos_ = new Vector2(0, 0);
	private Vector2 vFAQScrollAccel_ = Vector2.zero;
	
	private bool bIsShowWindow_ = false;
	
	/// <summary>
	/// Margins scale from a 960-pixel-wide reference and are truncated. On a 1920-wide screen they
	/// are 10 pixels between a title and its answer and 20 between entries. Screen.width is read
	/// when the object is constructed.
	/// </summary>
	private float fMarginBetweenTitleAndDetail_ = (int)(5*(Screen.width/960f));
	private float fMarginBetweenFaqAndFaq_ = (int)(10 * (Screen.width / 960f));
	
	
	/// <summary>
	/// Holds FAQ objects in document order. Whether an entry is open is stored on the FAQ itself.
	/// </summary>
	private ArrayList arrFAQs_ = new ArrayList();

	public static FAQManager shared = null;
	
	public void Awake(){
		shared = this;
	}

	public void Start ()
	{
		getDataFromXML();
		initGUIs();		
		// The viewport is anchored middle-centre. The content rect starts at 240 high, and
		// windowFAQ recomputes its height on every draw.
		rScrollRect_ = GUIManager.GetRectAResize(-360f, -127f, 690f, 246f, Anchor.eMC);
		rListRect_ = GUIManager.GetRectAResize(5f,0,670f,240f,Anchor.eUL);
	}

	public void Update ()
	{
		if ( bIsShowWindow_ ) {
			// Scroll momentum only advances while the window is open. vScrollPos_ is the same
			// offset that windowFAQ passes to BeginScrollView.
			UIView.UpdateScroll(rScrollRect_, ref vScrollPos_ , ref vFAQScrollAccel_ , false);
		}
	}
	
	private void initScroll()
	{
		vScrollPos_ = Vector2.zero;
		fTempPos_ = 0f;
		bIsAccelOn_ = false;
	}
	
    public void Draw()
    {	
		if(bIsShowWindow_){	
			GUI.Window(0, new Rect(0, 0, Screen.width, Screen.height),
				windowFAQ, string.Empty, GUIStyle.none);
		}
	}
	
	
    private void getDataFromXML()
    {
        string strXmlFAQs = LoadingManager.GetPlayerPrefString("faqData");
        
        // When the stored string is null or empty, nothing is parsed and the list stays empty.
        if (!(strXmlFAQs == null || strXmlFAQs == string.Empty)) {
            
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, the parser does not fetch external DTDs or entities named in the
			// stored XML.
			xmlDoc.XmlResolver = null;
	        xmlDoc.LoadXml(strXmlFAQs);
            
	        XmlNode faqsNode = xmlDoc["FAQs"];
			
	        foreach (XmlNode faqNode in faqsNode.ChildNodes)
	        {
				// In English mode, an entry uses question_eng and answer_eng when both exist and
				// falls back to question and answer otherwise. Other languages always read
				// question and answer.
				if( GUIManager.iLan_ == Language.eEn ){
					if( faqNode.Attributes["question_eng"] != null && faqNode.Attributes["answer_eng"] != null ){
						arrFAQs_.Add(new FAQ (faqNode.Attributes["question_eng"].Value, faqNode.Attributes["answer_eng"].Value));	
					}else{
		            	arrFAQs_.Add(new FAQ (faqNode.Attributes["question"].Value, faqNode.Attributes["answer"].Value));					
					}
				}else{
		            	arrFAQs_.Add(new FAQ (faqNode.Attributes["question"].Value, faqNode.Attributes["answer"].Value));
				}

	        }
		}
    }
	
	public void initGUIs()
	{
		texWindowBG_ = GUIManager.shared.getUIStyle("faq_texWindowBG_");
		texWindowTitle_ = GUIManager.shared.getUIStyle("faq_texWindowTitle_");
		texWindowBGTitle_ = GUIManager.shared.getUIStyle("faq_texWindowBGTitle_");
		
		texWindowSubURect_ = GUIManager.shared.getUIStyle("faq_texWindowSubURect_");
		texWindowSubMRect_ = GUIManager.shared.getUIStyle("faq_texWindowSubMRect_");
		texWindowSubLRect_ = GUIManager.shared.getUIStyle("faq_texWindowSubLRect_");	
		
		// Moves all four entry rects right by 30 reference units, converted through GetX2.
		int arrangeX = 30;
		texWindowBGTitle_	.rect.x += (int)GUIManager.GetX2(arrangeX);
		texWindowSubURect_	.rect.x += (int)GUIManager.GetX2(arrangeX);
		texWindowSubMRect_	.rect.x += (int)GUIManager.GetX2(arrangeX);
		texWindowSubLRect_	.rect.x += (int)GUIManager.GetX2(arrangeX);
		
		
		gsbCloseFAQ_ = GUIManager.shared.getUIStyle("faq_gsbCloseFAQ_");

		gslML20_ = GUIManager.shared.getUIStyle("faq_gslDescML20_");
		gslTitleML20_ = GUIManager.shared.getUIStyle("faq_gslML20_");
		// Word wrap makes CalcHeight in windowFAQ return the wrapped height of an answer at the
		// box width.
		gslML20_.guiStyle.wordWrap = true;
		
	}
	
	/// <summary>
	/// Paired with releaseGUIs through showWindow and hideWindow, so the styles are loaded only
	/// while the window is open.
	/// </summary>
	private void loadGUIs()
	{
		texWindowBG_		.load();
		texWindowTitle_		.load();
		texWindowBGTitle_	.load();
		texWindowSubURect_	.load();
		texWindowSubMRect_	.load();
		texWindowSubLRect_	.load();
		
		gsbCloseFAQ_	.load();
		
		gslML20_		.load();
		gslTitleML20_	.load();
	}
	
	private void releaseGUIs()
	{
		texWindowBG_	.release();
		texWindowTitle_	.release();
		texWindowBGTitle_.release();
		texWindowSubURect_	.release();
		texWindowSubMRect_	.release();
		texWindowSubLRect_	.release();
		
		gsbCloseFAQ_	.release();
		
		gslML20_		.release();
		gslTitleML20_	.release();		
	}
	
	private void windowFAQ(int iWindowID)
    {		
		GUI.skin = GUIManager.shared.pSkin_;
						
		GUI.Box(texWindowBG_.rect,string.Empty, texWindowBG_.guiStyle);
		GUI.Box(texWindowTitle_.rect,string.Empty,  texWindowTitle_.guiStyle);

		
		// Close Button
		if (GUI.Button(gsbCloseFAQ_.rect, string.Empty, gsbCloseFAQ_.guiStyle))
			hideWindow();

		
		
		UIView.BeginScrollView(rScrollRect_ , ref vScrollPos_,  rListRect_ , true  );
		
		
		foreach(FAQ faq in arrFAQs_){

			// A tap only toggles the entry if the touch did not move, so dragging the list does
			// not open or close entries.
			if( GUI.Button( texWindowBGTitle_.rect , string.Empty , texWindowBGTitle_.guiStyle) && InteractionManager.IsTouchMoved() == false  ){
				faq.bVisible_ = ! faq.bVisible_ ;
			}
							
			GUI.Label(texWindowBGTitle_.rect, faq.sQuestion_, gslTitleML20_.guiStyle);
				
				
			if ( faq.bVisible_ ) {
				// An open answer is drawn as a top cap, a middle sized to the wrapped answer and a
				// bottom cap. For example, title y 0 height 40 and margin 5 put the cap at 45.
				// With a cap height of 10 the middle starts at 55, and an answer height of 60 puts
				// the bottom cap at 115. A bottom height of 10 and a gap of 10 move the next title
				// to 135.
				texWindowSubURect_.rect.y = texWindowBGTitle_.rect.y + texWindowBGTitle_.rect.height + fMarginBetweenTitleAndDetail_;
				
				GUI.Box(texWindowSubURect_.rect, string.Empty, texWindowSubURect_.guiStyle);

				texWindowSubMRect_	.rect.y = texWindowSubURect_.rect.y + texWindowSubURect_.rect.height;
				texWindowSubMRect_	.rect.height = (int)gslML20_.guiStyle.CalcHeight( new GUIContent( faq.sAnswer_) , texWindowSubMRect_.rect.width );
				
				GUI.Box(texWindowSubMRect_.rect, string.Empty, texWindowSubMRect_.guiStyle);
				GUI.Label(texWindowSubMRect_.rect, faq.sAnswer_, gslML20_.guiStyle);
				
				texWindowSubLRect_	.rect.y = texWindowSubMRect_.rect.y + texWindowSubMRect_.rect.height;

				
				GUI.Box(texWindowSubLRect_.rect, string.Empty, texWindowSubLRect_.guiStyle);
				
				texWindowBGTitle_.rect.y = texWindowSubLRect_.rect.y + texWindowSubLRect_.rect.height + fMarginBetweenFaqAndFaq_;
			} else {
				// A closed entry only advances the cursor past its title, for example 0 + 40 + 10
				// = 50.
				texWindowBGTitle_.rect.y = texWindowBGTitle_.rect.y + texWindowBGTitle_.rect.height + fMarginBetweenFaqAndFaq_;
			}	
		}
		// The final cursor becomes the content height, so the scroll range grows as entries open.
		rListRect_.height = texWindowBGTitle_.rect.y ;
		
		// Resets the shared cursor so the next frame's layout starts at the top again.
		texWindowBGTitle_.rect.y = 0f;
		GUI.EndScrollView();
		
	}
	
    public void showWindow()
    {
		// The menu stays disabled while the FAQ is open, and hideWindow sets it back to standby.
		MenuManager.shared.setState(MenuState.eDisabled);
		bIsShowWindow_ = true;
		
		loadGUIs();
	}
	
    public void hideWindow()
	{
		MenuManager.shared.setState(MenuState.eStandby);
		SettingManager.shared.showWindow();
		
		SFXManager.shared.play(SFXKey.eButtonClick);
		
		bIsShowWindow_ = false;
		
		releaseGUIs();
		AquaringManager.UnloadUnusedResources();
    }

	public bool isOpened()
	{
		return bIsShowWindow_;
    }
    	
	
	

}

/// <summary>
/// One question and answer pair. bVisible_ starts false, so every entry opens collapsed.
/// </summary>
public class FAQ
{
	public string sQuestion_;
	public string sAnswer_;	
	public bool bVisible_;
	
	public FAQ(string sQuestion , string sAnswer)
	{
		sQuestion_ = sQuestion;
		sAnswer_ = sAnswer;
		bVisible_ = false;
	}
}
