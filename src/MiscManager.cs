/*
 * Shows collectible reward icons for coins, experience, hearts and happiness. MiscManager keeps
 * the live MiscInfo items, advances them in Update, removes those whose update returns true, and
 * draws them in OnGUI. Each MiscInfo starts at a world position projected to the screen and drifts
 * toward a random point at the bottom edge. A click, or a moving touch over the icon, collects it:
 * the icon grows and fades and a rising "+amount" label shows for one second. Items that are never
 * touched expire after ten seconds.
 */
using UnityEngine;
using System.Collections;

public class MiscManager : InteractionResponder
{
	public UIStyle pText_;
	
	public GUIStyle pCoin_;
	public GUIStyle pCoin1_;
	public GUIStyle pCoin2_;
	public GUIStyle pStar_;
	public GUIStyle pStar1_;
	public GUIStyle pStar2_;
	public GUIStyle pHeart_;
	public GUIStyle pSmile_;
		
	/// <summary>
	/// Filled by AddMisc; removed one by one when update returns true, or all at once after
	/// clearAllMisc.
	/// </summary>
	private ArrayList pMiscs_ = new ArrayList ();
	
	private bool bClearAllMisc_;
	
	private void Awake ()
	{
		MiscManager.shared = this;
	}
	
	private void Start ()
	{
		this.pText_ = GUIManager.shared.getUIStyle("s_nanum20WhiteMC");
		this.pText_.load();
	}
	
	public override bool touched ()
	{			
		return false;
	}
	
	public int iCount;
	public MiscInfo pTemp;
	private void Update ()
	{
		this.iCount = pMiscs_.Count;
		if(this.iCount > 0) {
			pTemp = pMiscs_[0] as MiscInfo;
		}
		// Iterating over a copy lets items be removed from the live list inside the loop.
		ArrayList pTemps = new ArrayList(pMiscs_);
		foreach ( MiscInfo pFish in pTemps )
		{				
 			if (pFish.update ())
			{				
				pMiscs_.Remove(pFish);
			}
		}

		// Clearing waits for Update instead of happening in clearAllMisc, so the list never
		// changes while OnGUI is enumerating it.
		if(bClearAllMisc_)
		{
			pMiscs_.Clear();
			bClearAllMisc_ = false;
		}
	}
	
	private void OnGUI ()
	{
		
		foreach ( MiscInfo pFish in pMiscs_ )
		{
			pFish.draw ();
		}
	}

	public void AddMisc(MiscInfo pMisc) {
		this.pMiscs_.Add(pMisc);
	}
	
	public void clearAllMisc()
	{
		bClearAllMisc_ = true;
	}
	
	/// <summary>
	/// Counts above 20 get the third style, 11 to 20 the second and the rest the base one; a coin
	/// count of 15 gives pCoin1_. Any other type falls back to pCoin_.
	/// </summary>
	public GUIStyle getMiscStyle(MiscType iType, int iCount)
	{
		if(iType == MiscType.Coin)
		{
			if(iCount > 20)
			{
				return pCoin2_;	
			}
			else if(iCount > 10)
			{
				return pCoin1_;	
			}
			else
			{
				return pCoin_;	
			}
		}
		else if(iType == MiscType.Star)
		{
			if(iCount > 20)
			{
				return pStar2_;	
			}
			else if(iCount > 10)
			{
				return pStar1_;	
			}
			else
			{
				return pStar_;	
			}
		}
		else if(iType == MiscType.Heart)
		{
			return pHeart_;	
		}
		else if(iType == MiscType.Smile)
		{
			return pSmile_;	
		}
		
		return pCoin_;
	}
	
	public static MiscManager shared = null;
}

/// <summary>
/// One floating reward icon with its drift, its collection animation and its label.
/// </summary>
[System.Serializable]

public class MiscInfo
{
	public MiscType iType_;
	public Rect cEnd_;
	public Rect cCurr_;
	public int iCount_;
	public GUIStyle pMiscStyle_;
	public bool bTouched_;
	
	/// <summary>
	/// fAccelY_ rises by 3 per second; fTimer_ is the remaining lifetime, set to 1 on collection,
	/// and also fades the label.
	/// </summary>
	private float fAccelY_ = -1f;
	private float fTimer_ = 10f;
	private float fAlpha_ = 1f;
	
	private string sStr_ = string.Empty;
	
	public MiscInfo(MiscType iType, Vector3 vPos, int iCount)
	{
		iType_ = iType;
		
		this.iCount_ = iCount;
		
		this.pMiscStyle_ = MiscManager.shared.getMiscStyle(this.iType_, this.iCount_);
		
		Vector3 pVec = Camera.main.WorldToScreenPoint(vPos);
		
		if(iType_ == MiscType.Coin)
		{
			if(iCount > 20)
			{
				this.cCurr_ = GUIManager.GetRectAResize(-28f, -28f, 56f, 56f, Anchor.eUL);
			}
			else if(iCount > 10)
			{
				this.cCurr_ = GUIManager.GetRectAResize(-31f, -28f, 63f, 57f, Anchor.eUL);
			}
			else
			{
				this.cCurr_ = GUIManager.GetRectAResize(-32f, -32f, 64f, 65f, Anchor.eUL);
			}
		}
		else if(iType_ == MiscType.Star)
		{
			if(iCount > 20)
			{
				this.cCurr_ = GUIManager.GetRectAResize(-28f, -28f, 56f, 56f, Anchor.eUL);
			}
			else if(iCount > 10)
			{
				this.cCurr_ = GUIManager.GetRectAResize(-33f, -28f, 67f, 57f, Anchor.eUL);
			}
			else
			{
				this.cCurr_ = GUIManager.GetRectAResize(-33f, -32f, 67f, 65f, Anchor.eUL);
			}
		}
		else if(iType_ == MiscType.Heart)
		{
			this.cCurr_ = GUIManager.GetRectAResize(-28f, -28f, 56f, 56f, Anchor.eUL);
		}
		else if(iType_ == MiscType.Smile)
		{
			this.cCurr_ = GUIManager.GetRectAResize(-28f, -28f, 56f, 56f, Anchor.eUL);
		}
		
		
		// Screen points count y from the bottom while GUI rects count from the top, so y becomes
		// offset + Screen.height - pVec.y; with an offset of -28, a height of 640 and pVec.y 200,
		// y is 412.
		this.cCurr_.y += Screen.height;
		
		this.cCurr_.x += pVec.x;
		this.cCurr_.y -= pVec.y;
		
		this.cEnd_ = this.cCurr_;
		
		// The target x lies somewhere in the middle half of the screen, and the target y puts the
		// icon flush with the bottom edge.
		this.cEnd_.x = Random.Range(Screen.width * 0.25f, Screen.width * 0.75f);
		this.cEnd_.y = Screen.height - cEnd_.height;
		
		// The format adds group separators, so 1500 reads "+1,500" under a comma-grouping culture.
		this.sStr_ = "+" + iCount_.ToString("###,##0");
		if(this.iType_ == MiscType.Coin)
		{
			if(this.iCount_ > 1)
			{
				this.sStr_ += " Coins";
			}
			else
			{
				this.sStr_ += " Coin";
			}
		}
		

		
		if(this.iType_ == MiscType.Star)
		{
			if(this.iCount_ > 1)
			{
				this.sStr_ += " Exps";
			}
			else
			{
				this.sStr_ += " Exp";
			}
		}
		

		
		if(this.iType_ == MiscType.Heart)
		{
			if(this.iCount_ > 1)
			{
				this.sStr_ += " Hearts";
			}
			else
			{
				this.sStr_ += " Heart";
			}
		}
		
		if(this.iType_ == MiscType.Smile)
		{
			this.sStr_ += "% Happiness";
		}
	}
	
	public bool update ()
	{		
		if(bTouched_)
		{			
			// Width and height grow by 40 per second while x and y shift back by 20, so the icon
			// grows about its center; alpha eases toward zero at a rate of 2.
			cCurr_.x -= Time.deltaTime * 20f;
			cCurr_.y -= Time.deltaTime * 20f;
			cCurr_.width += Time.deltaTime * 40f;
			cCurr_.height += Time.deltaTime * 40f;
			this.fAlpha_ += (0f - this.fAlpha_) * Time.deltaTime * 2f;
			
		}
		else
		{
			this.fAccelY_ += Time.deltaTime * 3.0f;
			this.cCurr_.x += (this.cEnd_.x - this.cCurr_.x) * Time.deltaTime * 0.5f;
			// The y factor starts negative, so the icon first moves away from its target and turns
			// toward it once fAccelY_ passes zero after about a third of a second, then speeds up.
			this.cCurr_.y += (this.cEnd_.y - this.cCurr_.y) * Time.deltaTime * (this.fAccelY_) * 0.1f;
		}
		
		this.fTimer_ -= Time.deltaTime;
		
		// Expiry comes one second after collection, or after ten seconds untouched; marking the
		// item touched here does not stop its removal.
		if (this.fTimer_ < 0f)
		{
			this.bTouched_ = true;
			return (true);
		}
			
		return (false);
	}
	
	public void draw ()
	{		
		GUI.depth = 10;
		
		if(this.bTouched_)
		{
			GUI.color = new Color(1f, 1f, 1f, this.fAlpha_);			
			GUI.Box(this.cCurr_, string.Empty, this.pMiscStyle_);			
			
			// Alpha follows fTimer_, which falls from 1 to 0 after collection, so the label fades
			// as it rises up to 50 pixels scaled to a 640-high screen.
			GUI.color = new Color(1.0f, 1.0f, 1.0f, this.fTimer_);
			
			Rect cTemp = this.cCurr_;
			// The label is widened by 200 and moved left by 100, both scaled to a 960-wide screen,
			// so the text stays centered over the icon.
			cTemp.width += 200f * Screen.width / 960f;
			cTemp.x -= 100f * Screen.width / 960f;
			cTemp.y -= this.cCurr_.height * 0.5f + (1f - this.fTimer_) * 50f * Screen.height / 640f;
			
			GUI.color = new Color(1.0f, 1.0f, 1.0f, this.fTimer_);
			GUI.Label(cTemp, this.sStr_, MiscManager.shared.pText_.guiStyle);
			
			GUI.color = new Color(1f, 1f, 1f, 1f);
			
			GUI.color = Color.white;
		}
		else
		{
			if (GUI.Button (this.cCurr_, string.Empty, this.pMiscStyle_))
			{
				this.touched();
			}
		
			// A touch that is moving over the icon also collects it, so dragging across icons
			// picks them up.
			if(!(bTouched_) && !(InteractionManager.GetTouchCount() <= 0) && !(InteractionManager.GetTouchPhase(0) != TouchPhase.Moved))
			{
				Vector2 vPos = InteractionManager.GetTouchScreenPosition(0);
				
				if(this.cCurr_.Contains(vPos))
				{
					this.touched();
				}
			}

		}
	}
	
	public void touched ()
	{		
		PlayerManager.shared.touchMisc();
		
		this.bTouched_ = true;
		
		switch(this.iType_)
		{
		case MiscType.Coin:					
			break;
		case MiscType.Heart:			
			break;
		case MiscType.Star:
			break;
		case MiscType.Smile:
			break;
		}
		
		// Restarting the timer at one second sets the length of the collection animation and of
		// the label fade.
		this.fTimer_ = 1f;
		SFXManager.shared.play(SFXKey.eCollect_01);
	}
}
