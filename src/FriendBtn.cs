/*
 * A UIButton for one friend-list slot, filled by setInfo. Member numbers "0" and "1" are special
 * slots with a fixed picture that call visitRandom or addFriend. Any other member calls
 * visitFriend and shows a loading indicator until its photo arrives, plus level badges. The
 * button's own GameObject is the message target, so clicks reach these public methods by name.
 */
using UnityEngine;

public class FriendBtn : UIButton
{
	/// <summary>
	/// Static, so every friend button shares one social-scene object; addFriend creates it when
	/// none exists and Update destroys it.
	/// </summary>
	public static GameObject SocialSceneObject;
	public FriendInfo pInfo_;

	public FriendBtn()
	{		
	}
	
	private void Awake()
	{		
	}

	private void Start()
	{
		init();
	}

	private void Update()
	{
		this.update();
		// Checked every frame even for hidden or disabled buttons, so the object goes as soon as
		// flag_close is set.
		if(SocialScene.shared != null)
			if(SocialScene.shared.flag_close)
				UnityEngine.Object.Destroy(SocialSceneObject);
	}

	public override void update()
	{
		base.update();
		if (!base.bEnabled_ || base.bHidden_ || this.pInfo_ == null)
		{
			return;
		}
		// Special slots have a fixed picture, so they never poll for a photo.
		if (this.pInfo_.sMemberNo_ == "0" || this.pInfo_.sMemberNo_ == "1")
		{
			return;
		}
		if (!base.bHidden_ && this.pInfo_ != null && !this.pInfo_.bGotPhoto_)
		{
			this.pInfo_.update();
		}
	}

	public override void Draw()
	{
		base.Draw();
		if (this.pInfo_ != null && !this.pInfo_.bGotPhoto_)
		{
			// The indicator uses the same rect as the photo below, so the photo replaces it in
			// place once bGotPhoto_ turns true.
			GUIManager.shared.drawIndicator(UIView.AddRect(this.cCurrRect_, GUIManager.GetRectAResize(29, 0, -58, -59, Anchor.eUL)));
		}
		else if (this.pInfo_ != null && this.pInfo_.bGotPhoto_)
		{
			GUI.DrawTexture(UIView.AddRect(this.cCurrRect_, GUIManager.GetRectAResize(29, 0, -58, -59, Anchor.eUL)), this.pInfo_.pPhoto_);
		}
		if (this.pInfo_ != null)
		{
			GUI.Label(this.cCurrRect_, this.pInfo_.sNickname_, FriendManager.shared.pNameStyle_.guiStyle);
		}
		if (this.pInfo_ != null && this.pInfo_.sMemberNo_ != "0" && this.pInfo_.sMemberNo_ != "1")
		{
			if (this.pInfo_.iAction_ >= 5)
			{
				GUI.DrawTexture(UIView.AddRect(this.cCurrRect_, GUIManager.GetRectAResize(16, 80, -32, -77, Anchor.eUL)), FriendManager.shared.pLevelBG2_);
			}
			else
			{
				GUI.DrawTexture(UIView.AddRect(this.cCurrRect_, GUIManager.GetRectAResize(16, 80, -32, -77, Anchor.eUL)), FriendManager.shared.pLevelBG_);
			}
			// For member number "1000014" the two level labels show fixed "10" and "20" instead of
			// iPopLevel_ and iLevel_.
			if(this.pInfo_.sMemberNo_ != "1000014")
			{
				GUI.Label(UIView.AddRect(this.cCurrRect_, GUIManager.GetRectAResize(25, 92, -103, -104, Anchor.eUL)), this.pInfo_.iPopLevel_.ToString(), FriendManager.shared.pLevelStyle_.guiStyle);
				GUI.Label(UIView.AddRect(this.cCurrRect_, GUIManager.GetRectAResize(74, 92, -103, -104, Anchor.eUL)), this.pInfo_.iLevel_.ToString(), FriendManager.shared.pLevelStyle_.guiStyle);
			}
			else
			{
				GUI.Label(UIView.AddRect(this.cCurrRect_, GUIManager.GetRectAResize(25, 92, -103, -104, Anchor.eUL)), "10", FriendManager.shared.pLevelStyle_.guiStyle);
				GUI.Label(UIView.AddRect(this.cCurrRect_, GUIManager.GetRectAResize(74, 92, -103, -104, Anchor.eUL)), "20", FriendManager.shared.pLevelStyle_.guiStyle);
			}
			if (this.pInfo_.bNew_)
			{
				GUI.DrawTexture(UIView.AddRect(this.cCurrRect_, GUIManager.GetRectAResize(0, 0, -99, -100, Anchor.eUL)), FriendManager.shared.pNewTex_);
			}
		}
	}

	public void setInfo(FriendInfo pInfo)
	{
		// A null pInfo disables the button and clears pInfo_; every other case enables it and
		// makes this GameObject the receiver of pAction_.
		this.bEnabled_ = true;

		if (pInfo == null)
		{
			this.bEnabled_ = false;
			this.pInfo_ = null;
		}
		else if (pInfo.sMemberNo_ == "0")
		{
			this.pInfo_ = pInfo;
			this.pInfo_.pPhoto_ = FriendManager.shared.pRandomFriendImg_;
			this.pDelegate_ = base.gameObject;
			this.pAction_ = "visitRandom";
			this.pInfo_.bGotPhoto_ = true;
		}
		else if (pInfo.sMemberNo_ == "1")
		{
			this.pInfo_ = pInfo;
			this.pInfo_.pPhoto_ = FriendManager.shared.pAddFriendImg_;
			this.pDelegate_ = base.gameObject;
			this.pAction_ = "addFriend";
			this.pInfo_.bGotPhoto_ = true;
		}
		else
		{
			this.pInfo_ = pInfo;
			// An already fetched photo is kept; otherwise the default picture goes into pPhoto_,
			// but Draw shows the indicator until bGotPhoto_ is set.
			if (!this.pInfo_.bGotPhoto_)
			{
				this.pInfo_.pPhoto_ = FriendManager.shared.pDefaultFriendImg_;
			}
			this.pDelegate_ = base.gameObject;
			this.pAction_ = "visitFriend";
		}
	}

	public void visitFriend()
	{
		// bVisitingFriend_ blocks further visits from any button until it is cleared.
		if (!PlayerManager.shared.bVisitingFriend_)
		{
				PlayerManager.shared.loadFriendTank(this.pInfo_);
				PlayerManager.shared.bVisitingFriend_ = true;
		}
	}

	public void visitRandom()
	{
		FriendManager.shared.requestRandomFriend();
	}

	public void addFriend()
	{
		if(SocialSceneObject == null)
		{
			SocialSceneObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Friend Main Object"));
		}
		
			// The scene setup runs only if SocialScene.shared is set at this point; it copies
			// stored player prefs into the scene and hides the friend list and menu.
			if(SocialScene.shared != null)
		{
			SocialScene.shared.flag_close = false;
			SocialScene.shared.setJ9Key(LoadingManager.GetPlayerPrefString("J9Key"));
			SocialScene.shared.setUserEmail(LoadingManager.GetPlayerPrefString("PlayerEmaiiID"));
			SocialScene.shared.setUserName(LoadingManager.GetPlayerPrefString("PlayerNickname"));
			FriendManager.shared.hide();
			MenuManager.shared.bMenuDraw_ = false ;
		}
	}
}
