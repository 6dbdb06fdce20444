/*
 * A UIButton that shows sTitle_ as its label and also shows its child views whenever it is shown.
 * A press goes through the same steps as in UIButton.
 */
using UnityEngine;

public class UITextButton : UIButton {
	
	public string sTitle_ = string.Empty;
	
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

		if (GUI.Button(cCurrRect_, sTitle_, pStyle_) && bTakeInput_ && QuestManager.shared.actableGUI(sButtonName_) && !bHidden_)
        {
            InteractionManager.shared.setGUIGetInput();
            cCurrColor_ = new Color(0.2f, 0.5f, 1.0f, 1.0f);
            cCurrRect_ = new Rect(cCurrRect_.x - cShownRect_.width * 0.1f, cCurrRect_.y - cShownRect_.height * 0.1f,
                                  cShownRect_.width * 1.2f, cShownRect_.height * 1.2f);
			
			sendAction ();
			
			SFXManager.shared.play(SFXKey.eButtonClick);
			
			// Unlike UIButton, this check does not test sButtonName_, so a button without a name
			// still records under "button_menu_" followed by its empty or null name.
			if(GUIManager.IsNullString(sStatName_))
			{
				string sStatName = "button_menu_"+sButtonName_;
				StatManager.shared.updateValueWithName(sStatName,1);	
			}
			else
			{
				StatManager.shared.updateValueWithName(sStatName_,iStatValue_);	
			}
		}
		
		foreach(UIView cCurrView in pChildViews_)
        {
            cCurrView.Draw();
        }

    }
	
	public override void show ()
	{
		base.show ();
		
		// The child views are shown only after the button's own show has run.
		showChildViews ();
	}
}
