/*
 * Measures and shows the frame rate in the upper-left corner when LoadingManager.iTarget is eDEV.
 * Update averages frames over each updateInterval and sets the text and colour that OnGUI draws.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
	private Color pColor_;
	private string sFPS_;
	private Rect cRect_;
	
	public GUIStyle pStyle_;
	
	public float updateInterval = 1f;
	public float accum;
	public int frames;
	public float timeleft;
	
	void Start()
	{
		cRect_ = GUIManager.GetRectAResize(0, 0, 120, 20, Anchor.eUL);
						
		pStyle_ = new GUIStyle();
		
		pStyle_.font = GUIManager.GetFont("Nanum");						
		pStyle_.fontSize = GUIManager.GetFontSize(20f);		
		
		pStyle_.alignment = TextAnchor.UpperLeft;
				
		timeleft = updateInterval;
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime ;
		accum += Time.deltaTime/Time.timeScale ;
		++frames ;
	
		if( timeleft <= 0.0 && accum > 0f)
		{
			// E.g. 45 frames in 0.9 unscaled seconds gives 50.00 FPS, drawn green; under 10 is
			// red, and 10 to under 30 is yellow.
			float fps = frames/accum;
			
			sFPS_ = string.Format("{0:F2} FPS", fps);	
		
			if(fps >= 30)pColor_ = Color.green;
			else if(fps < 10) pColor_ = Color.red;
			else pColor_ = Color.yellow;
			
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
	}
	
	void OnGUI()
	{
		if(LoadingManager.iTarget == TARGET.eDEV)
		{
			GUI.depth = 0;
			GUI.color = pColor_;
			GUI.Label(cRect_, sFPS_, pStyle_);
			GUI.color = Color.white;
		}
	}
}
