/*
 * Moves one fish inside a box-shaped swim area as a per-frame state machine built on SimpleVehicle
 * steering. Update runs the current FishMoveState, and setState resets that state's counters,
 * target and speed cap through the set…State helpers. On their own, the states cycle move → stay →
 * find → move, while eat and hold return to stay. Public calls such as feed, hold, unhold,
 * moveAlone and the tank moves switch state from outside. Following a leader overrides every state
 * except show and eat. The food object this fish chases is owned here and destroyed when replaced,
 * eaten or when the fish is destroyed.
 */
using UnityEngine;

public class FishMove : SimpleVehicle
{
    /// <summary>
    /// Written by setState, but setKissState, setShowState and setEatState assign it directly and
    /// bypass setState's per-state setup.
    /// </summary>
    public FishMoveState iState_ = FishMoveState.eMove;
    private Transform pStart_;
    private Transform pEnd_;
    public Animation[] pAnis_;
    /// <summary>
    /// Copied corners of the swim box; later code treats vStart_ as the per-axis minimum and vEnd_
    /// as the maximum, clamping targets 1 unit inside them.
    /// </summary>
    private Vector3 vStart_;
    private Vector3 vEnd_;
    /// <summary>
    /// Rotation endpoints shared by find (turn), stay (levelling), show (rotate/setRotation).
    /// </summary>
    private Quaternion qStart_;
    private Quaternion qEnd_;
    /// <summary>
    /// Find turns left after the current one; with a count of N from setState the fish makes N+1
    /// turns before returning to move.
    /// </summary>
    private int iRemainFindCount_;
    private float fRemainFindTime_;
    /// <summary>
    /// Seconds into the current turn, capped at 0.5 so the eased turn ends.
    /// </summary>
    private float fDeltaFindTime_;
    /// <summary>
    /// Extra move legs left after the current one.
    /// </summary>
    private int iRemainMoveCount_;
    public float fRemainStayTime_;
    /// <summary>
    /// Stay length, used to turn the remaining time into a 1→0 ratio; always at least 2 so the
    /// ratio never divides by zero.
    /// </summary>
    private float fTotalStayTime_;
    /// <summary>
    /// Speed when stay began, the basis for stay's deceleration.
    /// </summary>
    private float fStartSpeed_;
    private float fOwnMoveSpeed_;
    private float fOwnAnimSpeed_;
    private FishInfo pFishInfo_;
	
	/// <summary>
	/// Food instance this fish chases; it sinks 1 unit per second in Update.
	/// </summary>
	public GameObject pTargetFood_;
	public float fHoldTime_;

	/// <summary>
	/// Seek target shared by move, peck, eat and leader-following.
	/// </summary>
	private Vector3 vTarget_ = Vector3.zero;
	/// <summary>
	/// Distance to the previous target, measured in setPeckingState before a new target is picked.
	/// </summary>
	public float fCurDistance2;
	/// <summary>
	/// True when that distance was under 3, false otherwise.
	/// </summary>
	public bool bBite_;

	void Awake()
	{
        pTransform_ = transform;
        // FishStat must sit on the same object; its fish info supplies body, growth, leader and
        // tank data.
        FishStat pFishState = (FishStat)GetComponent("FishStat");
        pFishInfo_ = pFishState.pFishInfo_;

        setOwnSpeed();

		useGUILayout = false;
		
		// Scene objects named "Start" and "End" must exist; only their positions at this moment
		// are kept.
		GameObject pStart = GameObject.Find("Start");
        pStart_ = pStart.transform;
		vStart_ = pStart_.position;
		
		GameObject pEnd = GameObject.Find("End");
        pEnd_ = pEnd.transform;
		vEnd_ = pEnd_.position;

        // Copies the child Animation components into a typed array that setAnimSpeed walks.
        Component[] pAnimations = GetComponentsInChildren<Animation>();
        pAnis_ = new Animation[pAnimations.Length];
        for (int i = 0; i < pAnimations.Length; i++) {
            pAnis_[i] = (Animation)pAnimations[i];
        }

        for (int i = 0; i < pAnis_.Length; i++)
		{
            Animation pAnimation = pAnis_[i];
            // Each Animation needs a state named after its object plus "@move"; this raw 0.5 is
            // later replaced by setAnimSpeed values scaled by fOwnAnimSpeed_.
            pAnimation[pAnimation.name + "@move"].speed = 0.5f;
		}
		
        Init();

		// Entering eMove picks the first target, leg count and speed cap.
		setState(FishMoveState.eMove);
	}
    
    void Start ()
    {
        // Start re-reads the fish info and speeds after every Awake has run.
        pTransform_ = transform;
        FishStat pFishState = (FishStat)GetComponent("FishStat");
        pFishInfo_ = pFishState.pFishInfo_;

        setOwnSpeed();
    }

	void Update ()
    {
        // Leader-following takes priority over every state except show and eat.
        if (pFishInfo_.pLeader_ != null && iState_ != FishMoveState.eShow && iState_ != FishMoveState.eEat) {
            float distanceToLeader = (pFishInfo_.pLeader_.transform.position - transform.position).magnitude;
            // Target sits 1.5 units behind the leader, then a further 1.5/distance back; at
            // distance 3 that is 0.5 more, so 2 units behind.
            vTarget_ = pFishInfo_.pLeader_.transform.position - (pFishInfo_.pLeader_.transform.forward * 1.5f);
            vTarget_ -= pFishInfo_.pLeader_.transform.forward * 1.5f / distanceToLeader;
            Vector3 force = SteerForSeek(vTarget_);
            ApplySteeringForce(force, Time.deltaTime);

            setAnimSpeed(fSpeed_ / 2.5f);
            // Returning here also skips the out-of-box check and food sinking below.
            return;
        }

		switch (iState_)
		{
		case FishMoveState.eFind:


			// Grows at 1.5 per second, so the turn finishes in a third of a second; sin eases it,
			// e.g. at 0.25 the delta is sin 45° ≈ 0.707.
			fDeltaFindTime_ += Time.deltaTime * 1.5f;
			fDeltaFindTime_ = fDeltaFindTime_ > 0.5f? 0.5f: fDeltaFindTime_;
			float fDelta = Mathf.Sin(fDeltaFindTime_ / 0.5f * 90f * Mathf.Deg2Rad);
            pTransform_.rotation = Quaternion.Slerp(qStart_, qEnd_, fDelta);
			// Multiplied each frame, so the slowdown depends on frame rate.
			fSpeed_ *= 0.9999f;
			
            // Find moves straight along the facing direction rather than through steering.
            Vector3 currPos = pTransform_.position + (pTransform_.forward * fSpeed_ * Time.deltaTime);
            if (SSUtil.IsIn(pTransform_.position, vStart_, vEnd_))
            {
                pTransform_.position = currPos;
            }
            pTransform_.position = currPos;

            // Divided by 5 here rather than 2.5, so find animates at half the rate of move at the
            // same speed.
            setAnimSpeed(fSpeed_ / 5f);
			
			fRemainFindTime_ -= Time.deltaTime;
			if (fRemainFindTime_ < 0.0f)
			{
				// With count 1 the fish turns, decrements to 0 and turns again, then decrements to
				// -1 and returns to move: two turns.
				iRemainFindCount_--;
				if (iRemainFindCount_ < 0)
					setState(FishMoveState.eMove);
				else
					setFindState();
			}
			break;
		case FishMoveState.eMove:
			
			Vector3 steeringForce = SteerForSeek(vTarget_);
			// The multiplier boosts steering only while its timer runs; moveToFast starts it at
			// 50.
			ApplySteeringForce(steeringForce *  fCurrSpeedMulti_, Time.deltaTime);

            setAnimSpeed(fSpeed_ / 2.5f);
			
			// Within 1 unit counts as arrival; a leg count of 0–2 from setState gives 1–3 legs
			// before stay.
			if (Vector3.Distance(pTransform_.position, vTarget_) < 1.0f)
			{
				iRemainMoveCount_--;
                if (iRemainMoveCount_ < 0)
					setState(FishMoveState.eStay);
				else
					setMoveState();
			}
			
			if (fCurrSpeedMultiTime_ < fSpeedMultiTime_)
			{
				fCurrSpeedMultiTime_ += Time.deltaTime;
				// Linear fade from the start multiplier to 1; after moveToFast, 1.5 s in gives
				// Lerp(50, 1, 0.5) = 25.5.
				fCurrSpeedMulti_ = Mathf.Lerp(fSpeedMulti_, 1.0f, fCurrSpeedMultiTime_ / fSpeedMultiTime_);
			}
			else
			{
				fCurrSpeedMulti_ = 1.0f;
			}
			break;
		case FishMoveState.eEat:

			// Eat needs pTargetFood_ set; feed creates it and enters eat together.
			vTarget_ = pTargetFood_.transform.position;
			Vector3 dir = vTarget_ - transform.position;
			dir.Normalize();
			// Aim 3 units past the food along the approach, then 5 more on the larger signed axis
			// of x and y; for dir (0.6, 0.8, 0) y gains 4.
			vTarget_ += dir * 3;
			if (dir.x > dir.y)
				vTarget_.x += dir.x * 5;
			else
				vTarget_.y += dir.y * 5;

			Vector3 steeringForce2 = SteerForSeek(vTarget_);
			ApplySteeringForce(steeringForce2, Time.deltaTime);
            
			// The fish also drifts down 0.5 units per second while chasing.
			transform.position -= new Vector3(0, 0.5f, 0) * Time.deltaTime;
			
			setAnimSpeed(fSpeed_ / 2.5f);
			
			// Arrival is judged against the food itself, not the offset target.
			if (Vector3.Distance(pTransform_.position, pTargetFood_.transform.position) < 0.5f)
			{
				SFXManager.shared.play(SFXKey.eEat_1);
				cleanFood();
				setState(FishMoveState.eStay);
			}
			break;
		case FishMoveState.eStay:
			
			// Drops by 1/200 of the start speed per frame until at most 1/10 of it; from 10 that
			// is 0.05 per frame for about 180 frames.
			if (fSpeed_ > fStartSpeed_ / 10.0f)
			{
				fSpeed_ -= fStartSpeed_ / 200.0f;
			}
				
			Vector3 currPos2 = pTransform_.position + (pTransform_.forward * fSpeed_ * Time.deltaTime);
			if (SSUtil.IsIn(pTransform_.position, vStart_, vEnd_))
			{
				pTransform_.position = currPos2;
			}
			pTransform_.position = currPos2;

			fRemainStayTime_ -= Time.deltaTime;

			// Ratio falls from 1 to 0, so rotation moves from the heading at entry (qStart_) to
			// the one built in setStayState (qEnd_).
			float fDelta3 = fRemainStayTime_ / fTotalStayTime_;
            pTransform_.rotation = Quaternion.Slerp(qEnd_, qStart_, fDelta3);
			if (fRemainStayTime_ < 0.0f)
			{
				setState(FishMoveState.eFind);
			}
			
			break;
		// Holding does not move the fish, but the out-of-box check below still applies.
		case FishMoveState.eHold:
			fHoldTime_ -= Time.deltaTime;
			if (fHoldTime_ < 0)
			{
				setState(FishMoveState.eStay);
			}
			break;
		case FishMoveState.eShow:
            // Eases toward qEnd_ every frame, so rotate and setRotation take effect here.
            pTransform_.rotation = Quaternion.Slerp(pTransform_.rotation, qEnd_, Time.deltaTime * 10);
			break;
		case FishMoveState.eKiss:
			FishStat pFishStat = (FishStat)GetComponent("FishStat");
			// The mouth bone is searched under four paths in this order, and one of them must
			// exist for the offset below.
			Transform pChild1 = pTransform_.Find(pFishStat.pFishInfo_.pData_.sBody_ + "/main1/head1/head2/mouth2/mouth2end");
			if (pChild1 == null)
			{
				pChild1 = pTransform_.Find(pFishStat.pFishInfo_.pData_.sBody_ + "/main1/head1/head2/mouth2");
			}
			
			if (pChild1 == null)
			{
				pChild1 = pTransform_.Find(pFishStat.pFishInfo_.pData_.sBody_ + "/main1/head1/mouth2/mouth2end");
			}
			
			if (pChild1 == null)
			{
				pChild1 = pTransform_.Find(pFishStat.pFishInfo_.pData_.sBody_ + "/main1/head1/mouth2");
			}
			
			Vector3 kissTargetOffset = pChild1.position - pTransform_.position;
			
			// Oscillates between 0 and 0.5 on unscaled real time, with a period of about 1.57 s.
			float ff = (Mathf.Sin(Time.realtimeSinceStartup * 4) + 1.0f) * 0.25f;
			
			// Near the low point of the wave a kiss particle is spawned at the fixed meeting
			// point.
			if (ff > -0.0001f && ff < 0.0001f)
			{
				GameObject pKissParticle = (GameObject)DataManager.GetResource("Breed/kiss_particle", typeof(GameObject));
                GameObject pChildObj = (GameObject)GameObject.Instantiate(pKissParticle, new Vector3(-200,8,0), Quaternion.LookRotation(Vector3.forward));
				
				if (pChildObj == null)
					return;
			}
			
			Vector3 offset = -pTransform_.forward * ff;
			Vector3 center = new Vector3(-200,8,0);
            // Places the fish so its mouth sits at center minus ff along its forward, moving the
            // mouth 0–0.5 units back and forth.
            pTransform_.position = center - (kissTargetOffset - offset);
			break;
			
		case FishMoveState.ePeck:
			
			// Peck has no arrival check; it lasts until another state is set or the fish leaves
			// the box.
			Vector3 steering = SteerForSeek(vTarget_);
			ApplySteeringForce(steering, Time.deltaTime);

            setAnimSpeed(fSpeed_ / 2.5f);

            break;
		}
		
		// Any other state that ends up outside the box is reset to move; while outside, this
		// repeats each frame and picks a fresh target each time.
		if (iState_ != FishMoveState.eShow && 
		    iState_ != FishMoveState.eKiss && 
		    iState_ != FishMoveState.eEat && 
		    SSUtil.IsIn(pTransform_.position, vStart_, vEnd_) == false)
		{
			setState(FishMoveState.eMove);
		}
		
		// Food sinks whatever state the fish is in.
		if (pTargetFood_)
		{
			pTargetFood_.transform.position -= new Vector3(0, 1f, 0) * Time.deltaTime;
		}
	}
	
	public void setState(FishMoveState iState)
	{
		iState_ = iState;
		switch(iState_)
		{
		case FishMoveState.eFind:
			// Yields 1 to 8 turns.
			iRemainFindCount_ = Mathf.RoundToInt(Random.Range(1.0f, 8.0f));
			setFindState();
			break;
		case FishMoveState.eMove:
			// Rounds 0–2 to 0, 1 or 2, about 25/50/25 percent.
			iRemainMoveCount_ = (int)Mathf.Round(Random.Range(0f, 2.0f));
			setMoveState();
			break;
		case FishMoveState.eStay:
			setStayState();
			break;
		case FishMoveState.eHold:
			setHoldState();
			break;
		case FishMoveState.eShow:
			break;
			
		case FishMoveState.ePeck:
			setPeckingState();
			break;
		}
	}

	private void setFindState()
	{
        float fRandomSelect = Mathf.Round(Random.Range(0f, 100f));
        fRandomSelect = 0;
        if (fRandomSelect >= 0f && fRandomSelect < 90f)
        {
            // 60% turn 10–45°, 30% 45–90°, 10% 90–120°, each with a speed band taken from the
            // fish's own move speed.
            float fRandomFind = Random.Range(0f, 100f);

            Vector3 vRandomVecter = Vector3.zero;
            if (fRandomFind >= 0f && fRandomFind < 60f)
            {
                vRandomVecter = SSUtil.RandomVectorPlaneY(pTransform_.forward, 10f, 45f);
                fSpeed_ = Random.Range(fOwnMoveSpeed_ * 0.02f, fOwnMoveSpeed_ * 0.08f);
            }
            else if (fRandomFind >= 60f && fRandomFind < 90f)
            {
                vRandomVecter = SSUtil.RandomVectorPlaneY(pTransform_.forward, 45f, 90f);
                fSpeed_ = Random.Range(fOwnMoveSpeed_ * 0.04f, fOwnMoveSpeed_ * 0.16f);
            }
            else
            {
                vRandomVecter = SSUtil.RandomVectorPlaneY(pTransform_.forward, 90f, 120f);
                fSpeed_ = Random.Range(fOwnMoveSpeed_ * 0.08f, fOwnMoveSpeed_ * 0.02f);
            }

            // Update eases from the current rotation to this heading.
            qStart_ = pTransform_.rotation;
            qEnd_ = Quaternion.LookRotation(vRandomVecter);
        }
		
        // Each turn lasts a whole 1 to 4 seconds.
        fRemainFindTime_ = Mathf.Round(Random.Range(1.0f, 4.5f));
		fDeltaFindTime_ = 0.0f;
	}

	/// <summary>
	/// Ignored during kiss, show and eat, like moveTo and moveToFast.
	/// </summary>
	private void setPecking(Vector3 vTarget) {
		if (iState_ == FishMoveState.eKiss ||
		    iState_ == FishMoveState.eShow ||
		    iState_ == FishMoveState.eEat) {
			return;
		}

		// setState runs setPeckingState first, which measures against the old target and picks its
		// own; the caller's point must be written after it.
		setState(FishMoveState.ePeck);
		
		this.vTarget_ = vTarget;
		vTarget_.x = Mathf.Clamp(vTarget_.x, vStart_.x + 1.0f, vEnd_.x - 1.0f);
		vTarget_.y = Mathf.Clamp(vTarget_.y, vStart_.y + 1.0f, vEnd_.y - 1.0f);
		vTarget_.z = Mathf.Clamp(vTarget_.z, vStart_.z + 1.0f, vEnd_.z - 1.0f);
		
        // Cap of 5–10× own speed, with the steering multiplier left neutral at 1.
        fMaxSpeed_ = Random.Range(fOwnMoveSpeed_ * 5f, fOwnMoveSpeed_ * 10f);
		fSpeedMultiTime_ = 3.0f;
		fCurrSpeedMultiTime_ = 3.0f;
		
		fCurrSpeedMulti_ = fSpeedMulti_ = 1f;
	}

	private void moveToFast(Vector3 vTarget)
	{
        if (iState_ == FishMoveState.eKiss || iState_ == FishMoveState.eShow || iState_ == FishMoveState.eEat)
        {
            return;
        }

		setState(FishMoveState.eMove);
		
		this.vTarget_ = vTarget;
		vTarget_.x = Mathf.Clamp(vTarget_.x, vStart_.x + 1.0f, vEnd_.x - 1.0f);
		vTarget_.y = Mathf.Clamp(vTarget_.y, vStart_.y + 1.0f, vEnd_.y - 1.0f);
		vTarget_.z = Mathf.Clamp(vTarget_.z, vStart_.z + 1.0f, vEnd_.z - 1.0f);
		
        fMaxSpeed_ = Random.Range(fOwnMoveSpeed_ * 5f, fOwnMoveSpeed_ * 10f);
		fSpeedMultiTime_ = 3.0f;
		// Timer at 0 and multiplier 50 start the boosted fade in Update's move case.
		fCurrSpeedMultiTime_ = 0f;
		
		fCurrSpeedMulti_ = fSpeedMulti_ = 50f;
	}

	private void moveTo(Vector3 vTarget)
	{
        if (iState_ == FishMoveState.eKiss || iState_ == FishMoveState.eShow || iState_ == FishMoveState.eEat)
        {
            return;
        }

		setState(FishMoveState.eMove);
		
		this.vTarget_ = vTarget;
		vTarget_.x = Mathf.Clamp(vTarget_.x, vStart_.x + 1.0f, vEnd_.x - 1.0f);
		vTarget_.y = Mathf.Clamp(vTarget_.y, vStart_.y + 1.0f, vEnd_.y - 1.0f);
		vTarget_.z = Mathf.Clamp(vTarget_.z, vStart_.z + 1.0f, vEnd_.z - 1.0f);
		
        fMaxSpeed_ = Random.Range(fOwnMoveSpeed_ * 5f, fOwnMoveSpeed_ * 10f);
		fSpeedMultiTime_ = 3.0f;
		// Timer already at its end, so move runs at multiplier 1 from the start.
		fCurrSpeedMultiTime_ = 3.0f;
		
		fCurrSpeedMulti_ = fSpeedMulti_ = 1f;
	}
	
	private void setMoveState()
	{
        vTarget_ = SSUtil.CalculatePossibleTarget(pTransform_.position, pTransform_.forward, vStart_, vEnd_, 3.0f);
        float fDistance = Vector3.Distance(pTransform_.position, vTarget_);

        float limitNearDist = 10f;
        float limitFarDist = 25f;
        float fDefaultMoveSpeed = fOwnMoveSpeed_;

        // A breeding-tank fish (name set and not "none") uses shorter distance bands and 70% of
        // the speed.
        if (pFishInfo_.sBreedTank_ != null && pFishInfo_.sBreedTank_ != "none" && pFishInfo_.sBreedTank_ != string.Empty)
        {
            limitNearDist = 4f;
            limitFarDist = 9f;
            fDefaultMoveSpeed = fDefaultMoveSpeed * 0.7f;
        }

		// Near targets favour slow caps (80/10/10), middle ones medium (10/70/20), far ones fast
		// (5/15/80); e.g. own speed 10, main tank, 30 away, roll 50 gives a cap of 7.5–10.
		if (fDistance >= 0f && fDistance < limitNearDist)
		{
			float fRandomSelect = Random.Range(0f, 100f);
			if (fRandomSelect >= 0f && fRandomSelect < 80f)
			{
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.25f, fDefaultMoveSpeed * 0.5f); 
			}
			else if (fRandomSelect >= 80f && fRandomSelect < 90f)
			{
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.5f, fDefaultMoveSpeed * 0.75f); 
			}
			else
			{
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.75f, fDefaultMoveSpeed * 1f); 
			}
		}
		else if (fDistance >= limitNearDist && fDistance < limitFarDist)
		{
			float fRandomSelect = Random.Range(0f, 100f);
            if (fRandomSelect >= 0f && fRandomSelect < 10f)
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.25f, fDefaultMoveSpeed * 0.5f);
            }
            else if (fRandomSelect >= 10f && fRandomSelect < 80f)
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.5f, fDefaultMoveSpeed * 0.75f);
            }
            else
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.75f, fDefaultMoveSpeed * 1f);
            }
		}
		else
		{
			float fRandomSelect = Random.Range(0f, 100f);
            if (fRandomSelect >= 0f && fRandomSelect < 5f)
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.25f, fDefaultMoveSpeed * 0.5f);
            }
            else if (fRandomSelect >= 5f && fRandomSelect < 20f)
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.5f, fDefaultMoveSpeed * 0.75f);
            }
            else
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.75f, fDefaultMoveSpeed * 1f);
            }
		}
	}

	private void setStayState()
	{
        // Whole 2 to 4 seconds.
        fTotalStayTime_ = fRemainStayTime_ = Mathf.Round(Random.Range(2.0f, 4.5f));
		fStartSpeed_ = fSpeed_;
		setAnimSpeed(0.25f);
		
        qStart_ = pTransform_.rotation;
        // Level target heading built from forward through SSUtil.ProjVectorY; stay slerps toward
        // it.
        qEnd_ = Quaternion.LookRotation(SSUtil.ProjVectorY(pTransform_.forward));
	}

	private void setKissState()
	{
		// Only sets state and animation; Update's eKiss case does all positioning.
		iState_ = FishMoveState.eKiss;
		setAnimSpeed(1.0f);
	}
	
	private void setHoldState()
	{
		// A 0.2 s pause with fast animation, then stay.
		fHoldTime_ = 0.2f;
		setAnimSpeed(2f);
	}

	private void setShowState()
	{
		iState_ = FishMoveState.eShow;
		setAnimSpeed(0.4f);

        // Pins both rotation endpoints to the current rotation so show holds still until rotate
        // changes qEnd_.
        setRotation(pTransform_.localRotation);
	}	

	private void setEatState()
	{
        // Cap of 1.5–2× own speed while chasing food.
        fMaxSpeed_ = Random.Range(fOwnMoveSpeed_ * 1.5f, fOwnMoveSpeed_ * 2f);
		iState_ = FishMoveState.eEat;
	}

	private void setPeckingState()
	{
		// Measured before vTarget_ is replaced below.
		fCurDistance2 = Vector3.Distance(pTransform_.position, vTarget_);

		vTarget_ = SSUtil.CalculatePossibleTarget(pTransform_.position, pTransform_.forward, vStart_, vEnd_, 3.0f);

        float limitNearDist = 3f;
        float limitFarDist = 10f;

        float fDefaultMoveSpeed = fOwnMoveSpeed_;

        // Breed-tank bands equal the defaults here, so only the speed scale differs.
        if (pFishInfo_.sBreedTank_ != null && pFishInfo_.sBreedTank_ != "none" && pFishInfo_.sBreedTank_ != string.Empty)
        {
            limitNearDist = 3f;
            limitFarDist = 10f;
            fDefaultMoveSpeed = fDefaultMoveSpeed * 0.7f;
        }

		if (fCurDistance2 < limitNearDist)
        {
            if (!bBite_)
            {
                bBite_ = true;
            }

			float fRandomSelect = Random.Range(0f, 100f);
            if (fRandomSelect < 80f)
			{
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.25f, fDefaultMoveSpeed * 0.5f);
			}
            else if (fRandomSelect < 90f)
			{
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.5f, fDefaultMoveSpeed * 0.75f);
			}
			else
			{
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.75f, fDefaultMoveSpeed * 1f);
			}
        }
		else if (fCurDistance2 < limitFarDist)
		{
            if (bBite_)
            {
                bBite_ = false;
            }

            float fRandomSelect = Random.Range(0f, 100f);
            if (fRandomSelect >= 0f && fRandomSelect < 10f)
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.25f, fDefaultMoveSpeed * 0.5f);
            }
            else if (fRandomSelect >= 10f && fRandomSelect < 80f)
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.5f, fDefaultMoveSpeed * 0.75f);
            }
            else
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.75f, fDefaultMoveSpeed * 1f);
            }
		}
		else
		{
            if (bBite_)
            {
                bBite_ = false;
            }

            float fRandomSelect = Random.Range(0f, 100f);
            if (fRandomSelect >= 0f && fRandomSelect < 5f)
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.25f, fDefaultMoveSpeed * 0.5f);
            }
            else if (fRandomSelect >= 5f && fRandomSelect < 20f)
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.5f, fDefaultMoveSpeed * 0.75f);
            }
            else
            {
                fMaxSpeed_ = Random.Range(fDefaultMoveSpeed * 0.75f, fDefaultMoveSpeed * 1f);
            }
		}
	}

	public void feed(string sFoodBaseName)
	{
		// Integer Range gives 0–9; above 5 (40%) drops the food 5–8 units to the left, otherwise
		// 5–8 units to the right.
		float nForX = Random.Range(0, 10) > 5 ?  Random.Range(transform.position.x - 5, transform.position.x - 8) : Random.Range(transform.position.x + 5, transform.position.x + 8);
        // x gets ±2 jitter, y stays within 1 of vEnd_'s height, and z spans the box.
        Vector3 pos = new Vector3(Random.Range(nForX - 2, nForX + 2), Random.Range(vEnd_.y - 1, vEnd_.y + 1), Random.Range(vStart_.z, vEnd_.z));
        // Only one food per fish: any earlier one is destroyed first.
        if (pTargetFood_)
            cleanFood();
        GameObject pPrefabFood = (GameObject)DataManager.GetResource("Food/FoodObj", typeof(GameObject));
        pTargetFood_ = (GameObject)GameObject.Instantiate(pPrefabFood, pos, Quaternion.LookRotation(Vector3.up));

		MeshRenderer pGameObjectMesh = (MeshRenderer)pTargetFood_.GetComponent("MeshRenderer");
        Texture2D pTexutreImage = (Texture2D)DataManager.GetResource("Food/food_c_" + sFoodBaseName, typeof(Texture2D));
        pGameObjectMesh.materials[0].mainTexture = pTexutreImage;

        // Enters eat without the kiss/show checks that moveTo uses, so feeding overrides any
        // state.
        setEatState();
	}

	private void setAnimSpeed(float fAnimSpeed)
	{
		for(int i = 0; i < pAnis_.Length; i++)
		{
            Animation pAnimation = pAnis_[i];
            // The requested speed is scaled by growth; setAnimSpeed(fSpeed_/2.5) at speed 5 with
            // own 1.2 gives 2.4.
            pAnimation[pAnimation.name + "@move"].speed = fAnimSpeed * fOwnAnimSpeed_;
		}
	}
	
	public void rotate(float fRot)
	{
		// Turns qEnd_ by fRot degrees about its own up axis; show eases toward it.
		qEnd_ *= Quaternion.AngleAxis(fRot, Vector3.up);
	}
	
	public void setRotation(Quaternion qRot)
	{
		qStart_ = qRot;
		qEnd_ = qRot;
        pTransform_.localRotation = qRot;
	}
	
	public void hold()
	{
		setState(FishMoveState.eHold);
	}
	
	public void unhold()
	{
		// The move target is picked before the teleport, from the old position.
		setState(FishMoveState.eMove);
        pTransform_.position = new Vector3(0f, 25f, 0f);
	}

    public void MoveToCenter()
    {
    }

    public void MoveToLeft()
    {

    }

    public void MoveToRight()
    {

    }

    public void MoveToBreedTankPosition()
    {
        GameObject pStart = GameObject.Find("BTStart");
        // Moves the scene markers to fixed corners before copying them, so the box spans x
        // −209.6…−190.6, y 4.6…12, z 3…7.
        pStart.transform.position = new Vector3(-209.6f, 4.6f, 3f);
        pStart_ = pStart.transform;
        vStart_ = pStart_.position;

        GameObject pEnd = GameObject.Find("BTEnd");
        pEnd_ = pEnd.transform;
        pEnd.transform.position = new Vector3(-190.6f, 12f, 7f);
        vEnd_ = pEnd_.position;

        // Places the fish randomly inside the new box, then starts moving.
        pTransform_.position = new Vector3(Random.Range(vStart_.x, vEnd_.x), Random.Range(vStart_.y, vEnd_.y), Random.Range(vStart_.z, vEnd_.z));
        setState(FishMoveState.eMove);
    }

    /// <summary>
    /// Only resets the box; if the fish is outside it, Update's out-of-box check switches to move.
    /// </summary>
    public void MoveToMainTankPosition()
    {
        GameObject pStart = GameObject.Find("Start");
        pStart_ = pStart.transform;
        vStart_ = pStart_.position;

        GameObject pEnd = GameObject.Find("End");
        pEnd_ = pEnd.transform;
        vEnd_ = pEnd_.position;
    }

    public void setOwnAnimSpeed()
    {
        // Falls back to 1 without fish info; setOwnSpeed has no such fallback.
        if (pFishInfo_ != null)
        {
            fOwnAnimSpeed_ = FishManager.shared.getAnimSpeedWithGrowth(pFishInfo_.getGrowth());
        }
        else
        {
            fOwnAnimSpeed_ = 1f;
        }
    }

    public void moveAlone()
    {
        // Clearing the leader ends Update's follow branch.
        pFishInfo_.pLeader_ = null;
        setState(FishMoveState.eMove);
    }

    public void setOwnSpeed()
    {
        fOwnMoveSpeed_ = FishManager.shared.getMoveSpeedWithBody(pFishInfo_.sBody_);
        fOwnAnimSpeed_ = FishManager.shared.getAnimSpeedWithGrowth(pFishInfo_.getGrowth());
    }

    public void cleanFood()
    {
        Destroy(pTargetFood_);
        // Nulled so the implicit bool checks in Update and feed see no food.
        pTargetFood_ = null;
    }

    void OnDestroy()
    {
        // Keeps the food from outliving the fish.
        cleanFood();
    }
}
