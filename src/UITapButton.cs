/*
 * A tab button grouped with the tab buttons that share its parent. Turning one on sends its
 * action, switches the others off and shows its on image. When the language is English, images are
 * swapped for English versions the first time they are used. Hiding a tab also turns it off.
 */
using UnityEngine;
using System.Collections;

public class UITapButton : UIButton {
	
	public ArrayList pSiblings_;
	
	public Texture2D pOnImage_;
	public Texture2D pOffImage_;	
	public bool bOn_ = false;
	public bool bNew_;
	public bool bDiscount_;

	public Color pActivatedColor_ = new Color(1f, 0.5f, 0.4f, 1f);
	
	void Awake ()
    {
		useGUILayout = false;
    }
	
	// Use this for initialization
	void Start ()
    {
		init ();
        
		pSiblings_ = new ArrayList();
        
		// Siblings are every other child of the same parent that has a UITapButton.
		foreach(Transform cCurrChild in transform.parent)
        {
            UITapButton pTemp;
            pTemp = cCurrChild.GetComponent<UITapButton>();
            // This button is left out of its own list, so setOn does not switch itself off.
            if(pTemp != null && pTemp != this)
                pSiblings_.Add (pTemp);
        }
    }

	// Update is called once per frame
	void Update () 
	{
		update();
		        
    }
	
	public override void Draw () 
	{
		if(cCurrColor_.a < 0.1f)
        {
            return;
        }
		
		GUI.color = cCurrColor_;
        GUI.depth = iGUIDepth_;
		
		if(GUI.Button(cCurrRect_, string.Empty, pStyle_) && bTakeInput_ && QuestManager.shared.actableGUI(sButtonName_) && !bHidden_ && bEnabled_)
		{
			InteractionManager.shared.setGUIGetInput();
			// Tapping a tab that is already on does nothing, so its action is not sent again.
			if(!bOn_)
			{
				setOn ();
				SFXManager.shared.play(SFXKey.eButtonClick);
			}
		}
		
		
		// A new badge takes precedence over a discount badge.
		if(bNew_)
		{
			GUI.DrawTexture(cCurrRect_, ShopManager.shared.pTapBtnNew_);
		}
		else if(bDiscount_)
		{
			GUI.DrawTexture(cCurrRect_, ShopManager.shared.pTapBtnDiscount_);	
		}
				
		foreach(UIView cCurrView in pChildViews_)
        {
            cCurrView.Draw();
        }
	}
	 
	public virtual void setOn ()
	{
        bOn_ = true;
		
		if(pDelegate_!=null && pAction_!=null)
		{
			pDelegate_.SendMessage(pAction_);
		}
		
        // Siblings are switched off after the action is sent, which leaves only this tab on.
        foreach(UITapButton cCurrSibling in pSiblings_)
        {
            cCurrSibling.setOff ();
        }
		
		// Loads "English/eng_" plus the image name unless the name already starts with "eng", so
		// each image is swapped only once.
		if(GUIManager.iLan_==Language.eEn && pOnImage_.name.Substring(0,3) != "eng")
		{
			string sPath = "English/eng_"+pOnImage_.name;
			pOnImage_ = (Texture2D)Resources.Load (sPath);
		}
		
		pStyle_.normal.background = pOnImage_;
	}
	
	public virtual void setOff ()
	{
		bOn_ = false;
		
		if(GUIManager.iLan_==Language.eEn && pOffImage_.name.Substring(0,3) != "eng")
		{
			string sPath = "English/eng_"+pOffImage_.name;
			pOffImage_ = (Texture2D)Resources.Load (sPath);
		}
			
		pStyle_.normal.background = pOffImage_;
	}
	
	public override void hide ()
	{
		setOff ();
		
		base.hide ();
	}
}
