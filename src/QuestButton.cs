/*
 * A button that can pulse in brightness while bNotice_ is set, and that sends its action through
 * SendMessage directly instead of calling sendAction.
 */
using UnityEngine;

public class QuestButton : UIButton {

	public bool bNotice_;
	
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

		if(bNotice_)
		{
			// The sine runs from -1 to 1, so brightness ranges from 0.4 to 1.4 and repeats about
			// every 1.26 seconds; alpha pulses with it.
			float fColor = (Mathf.Sin(Time.realtimeSinceStartup * 5.0f) + 1.8f)/2.0f;
			GUI.color = new Color(fColor, fColor, fColor, fColor);			
		}
		else
			GUI.color = cCurrColor_;
	
        GUI.depth = iGUIDepth_;	
		
		// GUI.Button is evaluated first, so the button is drawn every frame even when the later
		// conditions block input.
		if (GUI.Button(cCurrRect_, string.Empty, pStyle_) && bTakeInput_ && QuestManager.shared.actableGUI(sButtonName_) && !bHidden_)
        {
			
            InteractionManager.shared.setGUIGetInput();
            cCurrColor_ = new Color(0.2f, 0.5f, 1.0f, 1.0f);
            // As press feedback, the rect grows to 1.2 times cShownRect_ and shifts by 10% of it,
            // so a width of 100 at x 50 becomes a width of 120 at x 40.
            cCurrRect_ = new Rect(cCurrRect_.x - cShownRect_.width * 0.1f, cCurrRect_.y - cShownRect_.height * 0.1f,
                                  cShownRect_.width * 1.2f, cShownRect_.height * 1.2f);
			
			if(pDelegate_!=null && pAction_!=null)
			{
				pDelegate_.SendMessage(pAction_);
			}
			
			SFXManager.shared.play(SFXKey.eButtonClick);
			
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
	
	/// <summary>
	/// Private, so code outside the class can reach it only by name through Unity's SendMessage.
	/// </summary>
	private void enableNotice()
	{
		bNotice_ = true;
	}
	
	private void disableNotice()
	{
		bNotice_ = false;
	}
}
