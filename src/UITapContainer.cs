/*
 * Groups tab buttons: it draws no button of its own, only its child views, and turns on pDefault_
 * before showing them so a tab starts selected.
 */
using UnityEngine;

public class UITapContainer : UIButton {
	
	public UITapButton pDefault_;
	
	void Awake ()
    {
		useGUILayout = false;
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

        foreach(UIView cCurrView in pChildViews_)
        {
            cCurrView.Draw();
        }
    }

    public override void showChildViews ()
    {
        if(pDefault_ != null)
        {
            // setOn also switches off the default tab's siblings.
            pDefault_.setOn();
        }
        
		base.showChildViews ();
	}
}
