/*
 * Menu button that registers itself as the shared instance and, after UIButton setup, names itself
 * "fish".
 */
using UnityEngine;

public class FishInfoBtn : UIButton {
	
	public static FishInfoBtn shared;
	void Awake()
	{
		shared = this;
		useGUILayout = false;
	}
	
	void Start () 
	{
		init();
		
		sButtonName_ = "fish";
		sStatName_ = "button_menu_fish";
		iStatValue_ = 1;
	}
	
	void Update () 
	{
		update();
	}
}
