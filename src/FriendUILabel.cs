/*
 * Draws a player info block of three text labels, each positioned and sized by GUIManager.fR_.
 * Start adjusts the three styles once, and Draw reads the nickname and level from
 * PlayerManager.shared on every call.
 */
using UnityEngine;

public class FriendUILabel : UIView {

	public GUIStyle pNanum25ID_;
	public GUIStyle pNanum20Level_;
	public GUIStyle pNanum20Text_;
	
	void Awake ()
    {
		
	}
	
	// Use this for initialization
	void Start ()
    {
		init ();
		
		GUIManager.AdjustGUIStyle(ref pNanum25ID_);
		GUIManager.AdjustGUIStyle(ref pNanum20Level_);
		GUIManager.AdjustGUIStyle(ref pNanum20Text_);
    }

	// Update is called once per frame
	void Update () 
	{
		update ();
    }

	public override void Draw ()
    {
        // A nearly transparent view is skipped, so a faded-out label makes no GUI calls.
        if (cCurrColor_.a < 0.1f)
            return;
		
		GUI.color = cCurrColor_;
		GUI.depth = iGUIDepth_;	
		
		GUI.Label(new Rect(cCurrRect_.x, cCurrRect_.y, GUIManager.fR_*300.0f, GUIManager.fR_*33.0f), "ID "+PlayerManager.shared.sPlayerNickname_, pNanum25ID_);
		GUI.Label(new Rect(cCurrRect_.x, cCurrRect_.y+GUIManager.fR_*32.0f, GUIManager.fR_*50.0f, GUIManager.fR_*33.0f), "LV"+PlayerManager.shared.iLevel_, pNanum20Level_);
		GUI.Label(new Rect(cCurrRect_.x+GUIManager.fR_*60.0f, cCurrRect_.y+GUIManager.fR_*32.0f, GUIManager.fR_*300.0f, GUIManager.fR_*33.0f), GUIManager.GetText("friend_label_text"), pNanum20Text_);
	}
}
