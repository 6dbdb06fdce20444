/*
 * Draws one food item as a UIButton: the texture named by sBtnImg_ from GUI resources and, as a
 * bottom-aligned label, the count in pInfo_. sendAction forwards a click to pDelegate_ as the
 * message pAction_, passing the button.
 */
using UnityEngine;

public class FoodBtn : UIButton {	
	public FoodInfo pInfo_;
	public int iFoodID_;
	public string sBtnImg_;
	public Texture2D pFoodTex_;
	public Rect cFoodTexOffset_;
	public bool bInitialized_;
	
	public string sTitle_ = string.Empty;	
	
	void Awake()
	{
		useGUILayout = false;
	}
	
	void Start () 
	{
		init();
	}
	
	public override void init()
	{						
		base.init();
		
		//get btn texture
		if(sBtnImg_ != null && sBtnImg_ != string.Empty)
		{
			pFoodTex_ = (Texture2D)DataManager.GetResource("GUI/" + sBtnImg_, typeof(Texture2D));
		}
		
		//set bool
		bInitialized_ = true;
		
		//init rect
		cFoodTexOffset_ = GUIManager.GetRect(cFoodTexOffset_);
		// pInfo_ and its pData_ must be set before init runs; food ID 3, for example, names the
		// button "food_3".
		sButtonName_ = "food_" + pInfo_.pData_.iID_;
		
		if(pStyle_ == null)		pStyle_ = new GUIStyle();
	
		pStyle_.font = GUIManager.GetFont("Nanum");						
		pStyle_.fontSize = GUIManager.GetFontSize(20f);		
		pStyle_.alignment = TextAnchor.LowerCenter;
		pStyle_.normal.textColor = Color.white;
		pStyle_.padding = new RectOffset(0, 0, 0, (int)GUIManager.GetY(20f));		  	
		
		//show 
		show();
	}
	
	void Update () 
	{		
		update();
				
	}
	
	public override void Draw()
	{
		base.Draw();
		
		// The count is drawn with group separators, e.g. 12345 as 12,345 where the culture groups
		// with commas, and 0 as "0".
		GUI.Label(UIView.AddRect(cCurrRect_, cFoodTexOffset_), pInfo_.iCount_.ToString("###,##0"), pStyle_);
		GUI.DrawTexture(cCurrRect_ , pFoodTex_);
	}
		
	public override void sendAction()
	{
		if(pDelegate_ != null && pAction_ != null)
		{
			pDelegate_.SendMessage(pAction_, this);
		}
	}
	
	public override void hide()
	{
		base.hide();
	}
	
	public override void show()
	{
		base.show();
	}
}
