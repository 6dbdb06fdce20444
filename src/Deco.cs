/*
 * Decorations in a tank become dirty once their DecoInfo's cleaning time passes the clean period
 * in their data. Each frame the components copy the DecoInfo position onto the transform and tint
 * the material: it pulses while selected and turns dark green while dirty. Deco.Draw shows a clean
 * bubble over a dirty decoration that canTap allows, and a press on it calls tap. tap resets the
 * cleaning time, pays rewards through AddMisc and records the clean with the managers. Aroma shows
 * no bubble and is handed to DecoManager for removal once due, Diver bobs up and down, and Plant
 * only brightens while selected.
 */
using UnityEngine;

public class Aroma : Deco
{
	public Aroma()
	{	}
	
	void Awake()
	{	
		useGUILayout = false;
	}

	void Start()
	{
		// Flags this component as an aroma before init runs; the bubble rectangles are not
		// rescaled here because Aroma never draws a bubble.
		bAroma_ = true;
		
		pTransform_ = transform;

		init();

		checkNeedToRemove();
	}
	
	public void checkNeedToRemove()
	{
		// Only an overrun is reported: the excess over the period goes to FishManager for this
		// tank, so a cleaning time of 130 with a period of 100 reports 30.
		if (pDecoInfo_.fCleaningTime_ > pDecoInfo_.pData_.fCleanPeriod_)
		{
			float fDiff = pDecoInfo_.fCleaningTime_ - pDecoInfo_.pData_.fCleanPeriod_;
			FishManager.shared.setAromaElapsedTime( pDecoInfo_.sTank_, fDiff);
		}
	}

    public override void setSelected(bool bSelected)
    {
        bSelected_ = bSelected;

        if (bSelected_ == false)
        {
            // Deselecting restores the resting tint, dark green if dirty or else the colour
            // captured in init.
            pDeco_.renderer.material.color = bNeedToClean_ ? pDirtyColor_ : cNormalColor_;
        }
    }
	
	public override bool canTap()
	{
		return false;
	}

	public override void Draw()
	{
	}

    // Update is called once per frame
    void Update()
    {
		// Once the period is exceeded, the aroma is handed to DecoManager for removal, and every
		// later Update returns at once without moving or tinting it.
		if (bNeedToClean_ == false)
		{
			bNeedToClean_ = pDecoInfo_.fCleaningTime_ > pDecoInfo_.pData_.fCleanPeriod_;
			if (bNeedToClean_)
			{
				DecoManager.shared.removeAroma(gameObject);
				return;
			}
		}
		else
		{
			return;
		}
		
		pTransform_.position = pDecoInfo_.vPos_;
		
        if (bSelected_ == true)
        {
			Color	cSelectColor_ = bNeedToClean_ ? pDirtyColor_ : cNormalColor_;
            // Same selection pulse as Deco.Update, worked through there.
            cSelectColor_.g = (cNormalColor_.g *(Mathf.Cos(Time.time *10.0f)*0.25f+0.75f));
            cSelectColor_.r = (1.0f - cSelectColor_.g);
            cSelectColor_.b = (1.0f - cSelectColor_.g);

            pMaterial_.color = new Color( cSelectColor_.r, cSelectColor_.g, cSelectColor_.b, 1.0f );
        }
        else
        {
            if (PlayerManager.shared.bVisitFriend_ == true)
            {
                if (PlayerManager.shared.bVisitUFO_ == true || PlayerManager.shared.iCheckCount_ >= 5)
                {
                    pMaterial_.color = cNormalColor_;
                }
                else
                {
                    pMaterial_.color = bNeedToClean_ ? pDirtyColor_ : cNormalColor_;
                }
            }
            else
            {
                pMaterial_.color = bNeedToClean_ ? pDirtyColor_ : cNormalColor_;
            }
        }
	}
}

public class Deco : SelectableObject
{
    /// <summary>
    /// Shared per-decoration state read every frame: position, accumulated cleaning time and the
    /// data with the clean period and rewards.
    /// </summary>
    public DecoInfo		pDecoInfo_;

	/// <summary>
	/// Child object whose renderer is tinted, chosen by type in init.
	/// </summary>
	protected GameObject	pDeco_;
	protected bool			bNeedToClean_ = false;

	protected GameObject	pSpeechBubble_;
	
	protected Color			pDirtyColor_ = new Color(0.1f, 0.3f, 0.1f, 1f);
    /// <summary>
    /// Bubble rectangles in reference units, centred on the anchor point; the touch area is 10
    /// units larger on every side than the drawn bubble.
    /// </summary>
    protected Rect cBubbleRect_ = new Rect(-30f, -36f, 60f, 72f);
    protected Rect cBubbleTouchRect_ = new Rect(-40f, -46f, 80f, 92f);

    /// <summary>
    /// Optional texture that init puts on the decoration's material.
    /// </summary>
    public Texture2D pTexure_;

	protected Transform		pTransform_;
	
	/// <summary>
	/// Material of pDeco_, cached by init and tinted by Update.
	/// </summary>
	protected Material		pMaterial_;
	
	public bool				bAroma_ = false; // for verify aroma
	
	public Deco()
	{	}
	
	void Awake()
	{	
		useGUILayout = false;
	}

	void Start()
	{
		bAroma_ = false;
	
		pTransform_ = transform;

        // The rectangles are rescaled from the upper-left anchor, then shifted by the screen
        // height. Draw subtracts the bubble's screen y, which Unity counts from the bottom, and so
        // gets a GUI y counted from the top.
        cBubbleRect_ = GUIManager.GetRectAResize(cBubbleRect_, Anchor.eUL);
        cBubbleRect_.y += Screen.height;
        cBubbleTouchRect_ = GUIManager.GetRectAResize(cBubbleTouchRect_, Anchor.eUL);
        cBubbleTouchRect_.y += Screen.height;

		init();
	}
	
	public override void init()
	{
		// The tinted child depends on type: plants use plant/1, corals use plant/1 when present
		// and plant otherwise, and every other type uses deco.
		if (pDecoInfo_.pData_.iType_ == DecoType.ePlant)
		{
			pDeco_ = pTransform_.Find("plant/1").gameObject;
		}
		else if (pDecoInfo_.pData_.iType_ == DecoType.eCoral)
		{
			if (pTransform_.Find("plant/1") != null)
			{
				pDeco_ = pTransform_.Find("plant/1").gameObject;
			}
			else
			{
				pDeco_ = pTransform_.Find("plant").gameObject;
			}
		}
		else
		{
			pDeco_ = pTransform_.Find("deco").gameObject;
		}
		
		// The material's starting colour becomes the normal tint, read before any texture swap.
		cNormalColor_ = pDeco_.renderer.material.color;

        if (pTexure_ != null)
        {
            pDeco_.renderer.material.mainTexture = pTexure_;
        }
		
		Animation[] animations = GetComponentsInChildren<Animation>();
        for (int i = 0; i < animations.Length; i++) // 해초 흔들리는 애니메이션의 속도를 느리게
        {
            Animation a = animations[i];
            // Assumes each child Animation has a state named move.
            a["move"].speed = 0.3f;
        }
		
		pMaterial_ = pDeco_.renderer.material;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Dirtiness is recomputed each frame from the shared DecoInfo, so raising fCleaningTime_
		// elsewhere is enough to make the decoration dirty.
		bNeedToClean_ = pDecoInfo_.fCleaningTime_ > pDecoInfo_.pData_.fCleanPeriod_;
        pTransform_.position = pDecoInfo_.vPos_;

        if (bSelected_ == true)
        {
            Color cSelectColor_ = bNeedToClean_ ? pDirtyColor_ : cNormalColor_;
            // The pulse scales the normal green by cos(10t)*0.25+0.75, so it swings between 0.5
            // and 1.0 of it. Red and blue take the complement: a green of 0.8 gives 0.2 for both.
            cSelectColor_.g = (cNormalColor_.g *(Mathf.Cos(Time.time *10.0f)*0.25f+0.75f));
            cSelectColor_.r = (1.0f - cSelectColor_.g);
            cSelectColor_.b = (1.0f - cSelectColor_.g);

            pMaterial_.color = new Color( cSelectColor_.r, cSelectColor_.g, cSelectColor_.b, 1.0f );
        }
        else
        {
            if (PlayerManager.shared.bVisitFriend_ == true)
            {
                // On a friend's tank, dirt stops showing once the visit is a UFO visit or five
                // checks have been made.
                if (PlayerManager.shared.bVisitUFO_ == true || PlayerManager.shared.iCheckCount_ >= 5)
                {
                    pMaterial_.color = cNormalColor_;
                }
                else
                {
                    pMaterial_.color = bNeedToClean_ ? pDirtyColor_ : cNormalColor_;
                }
            }
            else
            {
                pMaterial_.color = bNeedToClean_ ? pDirtyColor_ : cNormalColor_;
            }
        }
	}

    public override void setSelected(bool bSelected)
    {
        bSelected_ = bSelected;

        if (bSelected_ == false)
        {
            pMaterial_.color = bNeedToClean_ ? pDirtyColor_ : cNormalColor_;
        }
    }
	
	public virtual bool canTap()
	{
		// A bubble is offered only for a dirty decoration, and only outside the listed phases and
		// open windows. On a friend's tank it also needs all of these: the decoration is
		// unchecked, fewer than five checks were made, the owner is a friend and the visit is not
		// a UFO visit.
		if (bNeedToClean_ == false)
			return false;
		
		if (InteractionManager.shared.iPhase_ == GamePhase.EditDeco || InteractionManager.shared.iPhase_ == GamePhase.FeedFish || InteractionManager.shared.iPhase_ == GamePhase.Shop || InteractionManager.shared.iPhase_ == GamePhase.FishCam || InteractionManager.shared.iPhase_ == GamePhase.BreedingTank || InteractionManager.shared.iPhase_ == GamePhase.SwapTank || QuestManager.shared.bIsShowingQuestWindow_ == true || HistoryManager.shared.bShowHistory_ == true)
			return false;
		
		if (PlayerManager.shared.bVisitFriend_ == true)
		{
			if (pDecoInfo_.bFriendChecked_ == true || PlayerManager.shared.iCheckCount_ >= 5 || PlayerManager.shared.bIsFriend_ == false || PlayerManager.shared.bVisitUFO_ == true)
				return false;
		}

		return true;
	}
	
	public virtual void tap()
	{		
		// This method sets bBalloonTouched_ but never clears it, so later taps do nothing until
		// other code resets the flag.
		if (InteractionManager.shared.bBalloonTouched_ == true)
			return;
		
		InteractionManager.shared.bBalloonTouched_ = true;
				
        bNeedToClean_ = false;

        // Zeroing the shared cleaning time restarts the dirt timer, so the next Update computes
        // the decoration as clean.
        pDecoInfo_.fCleaningTime_ = 0.0f;
		
		if (PlayerManager.shared.bVisitFriend_ == true)
		{			
			// On a friend's tank the reward is fixed at 2 experience plus 1 popularity, and the
			// check goes through DecoManager.checkDeco rather than updateDeco.
			AddMisc(MiscType.Star, 2);
			
			PlayerManager.shared.getPop(1);
			
			DecoManager.shared.checkDeco(pDecoInfo_);

            PlayerManager.shared.checkFriendObj();
		}
		else
		{	
			AddMisc(MiscType.Coin, pDecoInfo_.pData_.iCoinReward_);
			AddMisc(MiscType.Star, pDecoInfo_.pData_.iExpReward_);
			
			DecoManager.shared.updateDeco(pDecoInfo_);
			
            // The stat name follows the decoration type; types outside the five listed add no
            // stat.
            DecoData cDecoData_ = DecoManager.GetDecoData(pDecoInfo_.sKind_);
            if (cDecoData_.iType_ == DecoType.ePlant)
            {
                StatManager.shared.updateValueWithName("plant_clean", 1);
            }
            else if (cDecoData_.iType_ == DecoType.eCoral)
            {
                StatManager.shared.updateValueWithName("coral_clean", 1);
            }
            else if (cDecoData_.iType_ == DecoType.eSand)
            {
                StatManager.shared.updateValueWithName("ground_clean", 1);
            }
            else if (cDecoData_.iType_ == DecoType.eBG)
            {
                StatManager.shared.updateValueWithName("back_clean", 1);
            }
            else if (cDecoData_.iType_ == DecoType.eEtc)
            {
                StatManager.shared.updateValueWithName("etc_clean", 1);
            }
		}
		
        SFXManager.shared.play(SFXKey.eCleanDeco);
	}
    
    public virtual void Draw()
    {
		if (canTap() == true)
		{			
			// Nearer decorations get a lower GUI depth and so draw over farther ones; a z of 5
			// gives a depth of 17.
			GUI.depth = 10+(int)(pTransform_.position.z)+2;
			
			Vector3 vBalloonPos_;
			// The bubble is anchored at the top of the collider, its bounds height above the
			// transform position.
			vBalloonPos_ = CameraManager.pCamera.WorldToScreenPoint(pTransform_.position + new Vector3(0, collider.bounds.size.y, 0));
			
            GUI.Box(new Rect(cBubbleRect_.x+vBalloonPos_.x, cBubbleRect_.y-vBalloonPos_.y, cBubbleRect_.width, cBubbleRect_.height), string.Empty, DecoManager.shared.pCleanBubbleStyle_);
            // The larger invisible button over the bubble takes the press, and tap runs only if
            // QuestManager allows deco_clean.
            if (GUI.Button(new Rect(cBubbleTouchRect_.x+vBalloonPos_.x, cBubbleTouchRect_.y-vBalloonPos_.y, cBubbleTouchRect_.width, cBubbleTouchRect_.height), string.Empty, GUIStyle.none))
            {
				if (QuestManager.shared.actableGUI("deco_clean"))
					tap();
            }
		}
    }

    //====================================================================
    // Misc
    //====================================================================
    public void AddMisc(MiscType iType, int iCount)
    {
        // Coin and Star credit the player; Heart and Smile credit nothing here but still spawn the
        // floating indicator below.
        switch (iType)
        {
            case MiscType.Coin:
                PlayerManager.shared.getCoin(iCount);
                break;
            case MiscType.Heart:
                break;
            case MiscType.Star:
                PlayerManager.shared.getExp(iCount);
                break;
            case MiscType.Smile:
                break;
        }

        MiscInfo cMiscInfo;
        // The floating indicator starts at half the collider height above the decoration.
        cMiscInfo = new MiscInfo(iType, pTransform_.position + new Vector3(0, collider.bounds.size.y * 0.5f, 0), iCount);
        MiscManager.shared.AddMisc(cMiscInfo);
    }
}

public class Diver : Deco
{
	public Diver()
	{	}
	
	void Awake()
	{	
		useGUILayout = false;
	}

	void Start()
	{
		pTransform_ = transform;

        cBubbleRect_ = GUIManager.GetRectAResize(cBubbleRect_, Anchor.eUL);
        cBubbleRect_.y += Screen.height;
        cBubbleTouchRect_ = GUIManager.GetRectAResize(cBubbleTouchRect_, Anchor.eUL);
        cBubbleTouchRect_.y += Screen.height;

		init();
	}

	// Update is called once per frame
	void Update ()
	{
        bNeedToClean_ = pDecoInfo_.fCleaningTime_ > pDecoInfo_.pData_.fCleanPeriod_;

		// The stored y is overwritten each frame and moves between 1 and 11, with a period of 4π,
		// about 12.6 seconds.
		pDecoInfo_.vPos_.y = (Mathf.Cos(Time.time*0.5f)+1)*5.0f+1;
		
        pTransform_.position = pDecoInfo_.vPos_;
		
        if (bSelected_ == true)
        {
            Color cSelectColor_ = bNeedToClean_ ? pDirtyColor_ : cNormalColor_;
            cSelectColor_.g = (cNormalColor_.g *(Mathf.Cos(Time.time *10.0f)*0.25f+0.75f));
            cSelectColor_.r = (1.0f - cSelectColor_.g);
            cSelectColor_.b = (1.0f - cSelectColor_.g);

            pDeco_.renderer.material.color = new Color( cSelectColor_.r, cSelectColor_.g, cSelectColor_.b, 1.0f );
        }
        else
        {
            if (PlayerManager.shared.bVisitFriend_ == true)
            {
                if(PlayerManager.shared.bVisitUFO_ == true || PlayerManager.shared.iCheckCount_ >= 5)
                {
                    pMaterial_.color = cNormalColor_;
                }
                else
                {
                    pMaterial_.color = bNeedToClean_ ? pDirtyColor_ : cNormalColor_;
                }
            }
            else
            {
                pMaterial_.color = bNeedToClean_ ? pDirtyColor_ : cNormalColor_;
            }
        }
	}
}

public class Plant : SelectableObject
{
    private GameObject pPlant_;

    public Plant()
    { }

    void Awake()
    {
        useGUILayout = false;
    }

    void Start()
    {
        // Expects a child with the same name as this GameObject.
        pPlant_ = transform.Find(name).gameObject;
        cNormalColor_ = pPlant_.renderer.material.color;
    }

    void Update()
    {
    }

    public override void setSelected(bool bSelected)
    {
        bSelected_ = bSelected;

        if (bSelected_ == true)
        {
            // Multiplying a Color doubles alpha as well as red, green and blue.
            pPlant_.renderer.material.color = cNormalColor_*2.0f;
        }
        else
        {
            pPlant_.renderer.material.color = cNormalColor_;
        }
    }
}
