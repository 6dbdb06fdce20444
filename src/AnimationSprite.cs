/*
 * Plays a sprite-sheet animation through the immediate-mode GUI: each AnimationFrame steps through
 * a list of cell indices over time, and AnimationSprite turns the current index into an offset
 * rect so that only that cell shows inside a clipping group. Start must run before Update, since
 * it initializes every frame list and picks the current one. The on-screen rect eases each frame
 * from its current position toward cEndRect_, which move sets between the start and destination
 * rects.
 */
using UnityEngine;

public class AnimationSprite : MonoBehaviour {

	public AnimationFrame[] pAnis_;
	public AnimationFrame pCurrAni_;
	private int iCurrAni_;
	
	public float fFrameTime_ = 0.1f;
 	
	public Rect cStartRect_;
    public Rect cEndRect_;
    public Rect cDestRect_;
    public Rect cCurrRect_;
    public Vector2 vSize_;
    public Vector2 vFrameNum_;
    public Texture2D pTex_;
    private Rect cDrawRect_;
    
    
    public bool bFlipped_ = false;
	 
	
	public int iR = 0, iC = 0;
	// Use this for initialization
	
	void Awake()
	{
	}
	void Start () {
		foreach(AnimationFrame ani in pAnis_){
			ani.init(fFrameTime_);
		}
		
		pCurrAni_ = pAnis_[iCurrAni_];
		
        cStartRect_ = GUIManager.GetRect(cStartRect_);
        cEndRect_ = GUIManager.GetRect(cEndRect_);
        cDestRect_ = GUIManager.GetRect(cDestRect_);
        cCurrRect_ = GUIManager.GetRect(cCurrRect_);
        cCurrRect_ = cStartRect_;
	}
	
	public void setAni(int i)
	{
		if(i< pAnis_.Length && iCurrAni_ != i){
			iCurrAni_ = i;
			if (pCurrAni_ != null) 
				pCurrAni_.init(fFrameTime_);
				
			pCurrAni_ = pAnis_[i];
			pCurrAni_.init(fFrameTime_);
		}
	}
	
	// Update is called once per frame
	void Update () {
        cCurrRect_ = UIView.TransRect(cCurrRect_, cEndRect_, Time.deltaTime);
		pCurrAni_.update();
		
		int i = pCurrAni_.currFrame;
		
		// Cells are read row by row: with 4 columns, frame 6 gives column iR = 2 and row iC = 1.
		iR = i % (int)vFrameNum_.x;
		iC = i/(int)vFrameNum_.x;

        if (bFlipped_ == true) {
            // A negative width mirrors the texture, so the x offset shifts one cell further right
            // to keep the same cell inside the group.
            cDrawRect_ = GUIManager.GetRectAResize(vSize_.x*(iR+1), -vSize_.y*iC, -pTex_.width, pTex_.height, Anchor.eUL);
        }
        else {
            cDrawRect_ = GUIManager.GetRectAResize(-vSize_.x*iR, -vSize_.y*iC, pTex_.width, pTex_.height, Anchor.eUL);
        }
	}

	void OnGUI()
	{	
		GUI.depth = 0;
		GUI.BeginGroup(cCurrRect_);	
		GUI.DrawTexture(cDrawRect_, pTex_);
		GUI.EndGroup();
	}
	
	public void move(float fPercentage)
	{
		// fPercentage runs 0 to 100; 50 sets the target halfway between start and destination.
		cEndRect_ = GUIManager.LerpRect(cStartRect_, cDestRect_, fPercentage * 0.01f);
	}

    public void release()
    {
        for (int i = 0; i < pAnis_.Length; i++) {
            pAnis_[i] = null;
        }
    }
}

[System.Serializable]
public class AnimationFrame
{
	
	public int[] pFrames_;
	public int currFrame;
	
	private float fCurrTime_;
	
	private int iIndex_;
	private float fFrameTime_ = 0.2f;
	
	public void update()
	{
		fCurrTime_ += Time.deltaTime;

		// Leftover time past the frame length is discarded rather than carried into the next
		// frame.
		if (fCurrTime_ > fFrameTime_) {
			fCurrTime_ = 0.0f;
			iIndex_ ++;
			if (iIndex_ >= pFrames_.Length) {  
				iIndex_ = 0;
			}
			
			currFrame = pFrames_[iIndex_];	
		}

	}
	
	public void init()
	{
		fCurrTime_ = 0.0f;
		iIndex_ = 0;
		if(iIndex_< pFrames_.Length)
			currFrame = pFrames_[iIndex_];
	}
	
	public void init(float fFrameTime){
		fCurrTime_ = 0.0f;
		fFrameTime_ = fFrameTime;
		iIndex_ = 0;
		if(iIndex_< pFrames_.Length)
			currFrame = pFrames_[iIndex_];
	}
	
}
