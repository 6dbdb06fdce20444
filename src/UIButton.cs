/*
 * A base GUI button. On an accepted press Draw gives visual feedback, calls sendAction, plays a
 * click and records a stat, and it then draws the child views. Subclasses override Draw or
 * sendAction.
 */
using UnityEngine;

public class UIButton : UIView {
	
	public GameObject pDelegate_;
	public string pAction_;
	public string sButtonName_;
    public string sStatName_ = "none";
    public int iStatValue_ = 1;
	
	void Awake ()
    {
    }
	
	// Use this for initialization
	void Start ()
    {
		init ();
    }

	// Update is called once per frame
	void Update ()
    {
		update ();
    }
	
	public override void Draw ()
    {
        if (cCurrColor_.a < 0.1f)
            return;

		GUI.color = cCurrColor_;
        GUI.depth = iGUIDepth_;	
		
		// A press counts only when the quest system allows this button by name and the button is
		// not hidden, yet the button is still drawn.
		if (GUI.Button(cCurrRect_, string.Empty, pStyle_) && bTakeInput_ && QuestManager.shared.actableGUI(sButtonName_) && !bHidden_)
        {
            InteractionManager.shared.setGUIGetInput();
            cCurrColor_ = new Color(0.2f, 0.5f, 1.0f, 1.0f);
            cCurrRect_ = new Rect(cCurrRect_.x - cShownRect_.width * 0.1f, cCurrRect_.y - cShownRect_.height * 0.1f,
                                  cShownRect_.width * 1.2f, cShownRect_.height * 1.2f);
			
			sendAction ();
			
			SFXManager.shared.play(SFXKey.eButtonClick);
			
			// When there is no stat name, a named button records 1 under "button_menu_" plus its
			// name; otherwise it records iStatValue_ under sStatName_.
			if(GUIManager.IsNullString(sStatName_) && !GUIManager.IsNullString(sButtonName_))
			{
				string sStatName = "button_menu_"+sButtonName_;
				StatManager.shared.updateValueWithName(sStatName,1);	
			}
			else
			{
				StatManager.shared.updateValueWithName(sStatName_,iStatValue_);	
			}
		}
		
		// Once the tutorial is complete, a 20 by 20 badge marks the top-left corner.
		if(bBlink_ && QuestManager.shared.bTutorialComplete_)
		{
			GUI.DrawTexture(new Rect(cCurrRect_.x,cCurrRect_.y,GUIManager.GetX(20.0f),GUIManager.GetY(20.0f)), MenuManager.shared.pNewTex_);
		}
		
		foreach(UIView cCurrView in pChildViews_)
        {
            cCurrView.Draw();
        }

    }
	
	public virtual void sendAction ()
	{
		// Calls the method named pAction_ on the delegate object through a Unity message.
		if(pDelegate_!=null && pAction_!=null)
		{
			pDelegate_.SendMessage(pAction_);
		}
	}
}
