/*
 * A button base that passes touch checks and hiding on to a list of child responders, with empty
 * touch hooks for subclasses to override.
 */
using UnityEngine;
using System.Collections;

public class InteractionResponder : UIButton {
	protected ArrayList pChildren_;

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
		
	}
    
	public virtual bool touched()
    {
		bool bResult = false;
		// Every child is asked, even after one reports a touch, so each child's touched runs on
		// every call.
		foreach(InteractionResponder cCurrView in pChildren_)
		{
			if(cCurrView.touched())
				bResult = true;
		}
		return bResult;
	}
	
	public virtual void setEnable(bool bEnabled)
    {
		bEnabled_ = bEnabled;
	}
	
	public override void hide()
    {
        bHidden_ = true;
        // Hiding cascades to children and skips destroyed ones, while show below changes only this
        // view.
        foreach(InteractionResponder cCurrView in pChildren_)
		{
			if(cCurrView) cCurrView.hide();
		}
	}
	
	public override void show()
    {
		bHidden_ = false;
	}
    
    
	public virtual void touchEnded()
	{
		
	}
    
	public virtual void touchBegan()
	{
		
	}
}
