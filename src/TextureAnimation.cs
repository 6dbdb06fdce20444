/*
 * Plays a sprite-sheet animation: each updateAnimation call adds frame time, steps the frame index
 * every 0.1 seconds, and sets the material's offset and scale to show that one cell.
 */
using UnityEngine;

public class TextureAnimation : MonoBehaviour
{
	public float iIndex_;
	public float fTime_;
	public Vector2 vFrameNum_; // totalnum:row col 
	
	// Use this for initialization
	void Awake () 
	{
		useGUILayout = false;
	}
	void Start () 
	{
		
	}
	
	public void updateAnimation()
	{	//update index
		fTime_ += Time.deltaTime;
		if (fTime_>.1f) {//每0.1秒切换
			fTime_-=.1f;
			iIndex_++;
			if (iIndex_>=vFrameNum_.x*vFrameNum_.y) {
				iIndex_=0;
			}
		}

		//change offset&scale
		//offsetx将纹理移动到以offsetx为基准点的位置，开始显示
		//scalex每个shader只显示xscale的横向的这一小块
		Vector2 tScale = new Vector2(1/vFrameNum_.x,1/vFrameNum_.y);
		int row = (int)(iIndex_%vFrameNum_.x);
		// Column comes from the remainder and row from the quotient, so x counts columns.
		int line = (int)(iIndex_/vFrameNum_.x);
		
		// UV origin is bottom-left, so row 0 maps to the top; for x=4, y=2, index 5 gives column
		// 1, row 1, offset (0.25, 0).
		Vector2 Offset = new Vector2(row*tScale.x,1-(tScale.y)-line*tScale.y);//以左下角为起点offset 应该是左上角
		renderer.material.SetTextureOffset("_MainTex",Offset);
		renderer.material.SetTextureScale("_MainTex",tScale);
	}
	
}
