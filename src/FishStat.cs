/*
 * Drives the status bubble over one fish and the rewards for pressing it. Draw checks canTapAngry,
 * canTap and canFeed in that order and draws only the first bubble that applies. A press on its
 * invisible button runs calm, tap or feed. These handlers change the shared FishInfo record, pass
 * it to FishManager.updateFish, and pay out through AddMisc, which scales coin and star rewards
 * and spawns a pickup effect. All three handlers first check and set InteractionManager's
 * bBalloonTouched_ flag, so only one press is acted on while that flag stays set.
 */
using UnityEngine;

public class FishStat : MonoBehaviour
{
	/// <summary>
	/// Every method dereferences this record without a null check, so it must be assigned before
	/// Draw or any handler runs.
	/// </summary>
	public FishInfo pFishInfo_ = null;
	Transform pTransform_ = null;

	/// <summary>
	/// Press area for the bubble in unresized units, 10 units wider on each side and taller than
	/// the drawn bubble below, so a slightly off-target touch still counts.
	/// </summary>
	Rect cBubbleTouchRect_ = new Rect(-41f, -49f, 83f, 98f);
	/// <summary>
	/// Drawn bubble area in unresized units. x runs from -31 with width 63, so it is centred on the
	/// fish horizontally.
	/// </summary>
	Rect cBubbleRect_ = new Rect(-31f, -39f, 63f, 78f);
	
	void Awake()
	{
	}
	
	void Start()
	{
		pTransform_ = transform;

		// Adding Screen.height here lets Draw turn bottom-origin screen y into top-origin GUI y by
		// plain subtraction.
		cBubbleRect_ = GUIManager.GetRectAResize(cBubbleRect_, Anchor.eUL);
		cBubbleRect_.y += Screen.height;

		cBubbleTouchRect_ = GUIManager.GetRectAResize(cBubbleTouchRect_, Anchor.eUL);
		cBubbleTouchRect_.y += Screen.height;
	}

	public void feed()
	{
		// Set by whichever of feed, tap or calm runs first, so a second bubble press is ignored
		// while the flag is set.
		if(InteractionManager.shared.bBalloonTouched_) return;
		InteractionManager.shared.bBalloonTouched_ = true;

		// A fed fish cannot be fed again until tap collects its satiety reward, which clears
		// bFed_.
		if(pFishInfo_.bFed_ == false && QuestManager.shared.actableGUI("feed"))
		{
			FoodInfo pFood = PlayerManager.shared.getCurrFood();
			// CalmFood is kept for calm(). Any other held food can be used to feed.
			if(pFood != null && pFood.pData_.sBase_ != "CalmFood")
			{
				// The first press only opens the food menu. Food is used only when the menu is
				// already in its food state.
				if(MenuManager.shared.iState_ != MenuState.eFood)
				{
					MenuManager.shared.showFoods();
				}
				else
				{
					PlayerManager.shared.useCurrFood();
					
					// Feeding restarts the satiety, happy and hunger timers, so canTap turns false
					// until they build up again.
					pFishInfo_.fCurrSatiety_ = 0f;
					pFishInfo_.fCurrHappyTime_ = 0f;
                    pFishInfo_.fHungryTime_ = 0f;
					pFishInfo_.bFed_ = true;
					pFishInfo_.setFood(pFood.pData_);
					FishManager.shared.updateFish(pFishInfo_);

					SFXManager.shared.play(SFXKey.eFood);
					SFXManager.shared.play(SFXKey.eHappy_02);
					pFishInfo_.bFullGrowth_ = false;
					FishMove pFishMove = (FishMove)GetComponent("FishMove");
					pFishMove.feed(pFood.pData_.sBase_);
					AddMisc(MiscType.Star, 1);
					StatManager.shared.updateValueWithName("fish_feed", 1);

					// The pending notification is cleared only after the tutorial and only when
					// this fish has an alarm set.
					if(QuestManager.shared.bTutorialComplete_ && pFishInfo_.bAlarm_)
						Plugin.RemoveNotification(pFishInfo_.getIntID());
				}
			}
			else
			{
				SFXManager.shared.play(SFXKey.eInactiveButton);
				MenuManager.shared.showFoods();
			}
		}
		else
		{
			SFXManager.shared.play(SFXKey.eInactiveButton);
		}
	}
	
	public void tap()
	{
		if(InteractionManager.shared.bBalloonTouched_) return;
		InteractionManager.shared.bBalloonTouched_ = true;
		
		// bCollection stays true only if neither threshold below is reached. If a threshold is
		// reached but the quest check blocks it, no sound plays.
		bool bCollection = true;
		bool bHeart = false;
		bool bSmile = false;
		bool bMission = false;
		
		if(pFishInfo_.fCurrHappyTime_ >= pFishInfo_.pData_.fHappyPeriod_)
		{
			print("happy");
			if(PlayerManager.shared.bVisitFriend_ == false)
			{
				if(QuestManager.shared.actableGUI("fish_happy"))
				{
					pFishInfo_.fCurrHappyTime_ = 0f;
					// Happiness is capped at 100. For example, 95 plus a reward of 10 and a deco
					// bonus of 2 gives 107, which is clamped to 100.
					pFishInfo_.fCurrHappiness_ += pFishInfo_.pData_.fHappyReward_ + DecoManager.shared.getHappyBonus(pFishInfo_.pData_.sKind_);
					if(pFishInfo_.fCurrHappiness_ > 100f)
					{
						pFishInfo_.fCurrHappiness_ = 100f;
					}
					
					FishManager.shared.updateFish(pFishInfo_);
					// Smile pickups only spawn an effect; AddMisc adds no score for them.
					AddMisc(MiscType.Smile, (int)pFishInfo_.pData_.fHappyReward_);
					bSmile = true;
					StatManager.shared.updateValueWithName("fish_happy", 1);
					SFXManager.shared.play(SFXKey.eHappy_01);
				}
			}
			else if(PlayerManager.shared.bVisitUFO_ == false && pFishInfo_.bFriendChecked_ == false)
			{
				pFishInfo_.bFriendChecked_ = true;
				FishManager.shared.checkFishHappiness(pFishInfo_);
				PlayerManager.shared.checkFriendObj();
				AddMisc(MiscType.Smile, 1);
				AddMisc(MiscType.Star, 2);
				PlayerManager.shared.getPop(1);

				SFXManager.shared.play(SFXKey.eHappy_01);

				// These flags stop the satiety branch below from giving pop and running
				// checkFriendObj a second time in the same tap.
				bHeart = true;
				bMission = true;
			}
			
			bCollection = false;
		}
		
		if(pFishInfo_.fCurrSatiety_ >= pFishInfo_.pData_.fSatietyTime_)
		{
			print("tap");
			if(PlayerManager.shared.bVisitFriend_ == false)
			{
				if(QuestManager.shared.actableGUI("fish_satiety"))
				{
					// Kinds whose name contains "Baby" never age here.
					if(pFishInfo_.pData_.sKind_.Contains("Baby") == false)
					{
						// iOldAge holds the age before the increment. With a max of 5, age 4
						// becomes 5 and congratulates. Age 5 becomes 6, is clamped back to 5,
						// equals iOldAge, and does not congratulate again.
						int iOldAge = pFishInfo_.iCurrAge_++;
						if(pFishInfo_.iCurrAge_ >= pFishInfo_.pData_.iMaxAge_)
						{
							pFishInfo_.iCurrAge_ = pFishInfo_.pData_.iMaxAge_;
							if(iOldAge != pFishInfo_.iCurrAge_) FishManager.shared.showCongratulation(pFishInfo_);
						}
					}
					
					FishMove pFishMove = (FishMove)GetComponent("FishMove");
					pFishMove.setOwnAnimSpeed();

					FishLook pFishLook = (FishLook)GetComponent("FishLook");
					pFishLook.resetScaleByAge();

					pFishInfo_.fCurrSatiety_ = 0f;
					pFishInfo_.fCurrHappyTime_ = 0f;
					pFishInfo_.bFed_ = false;
					FishManager.shared.updateFish(pFishInfo_);
					
					AddMisc(MiscType.Coin, pFishInfo_.pData_.iCoinReward_, true);
					AddMisc(MiscType.Heart, pFishInfo_.pData_.iHeartReward_, true);
					// If the happy reward was also collected in this tap, the extra star goes into
					// the scaled tap reward and bSmile is cleared, so the check after this branch
					// skips it.
					if(bSmile)
					{
						AddMisc(MiscType.Star, pFishInfo_.pData_.iExpReward_ + 1, true);
						bSmile = false;
					}
					else AddMisc(MiscType.Star, pFishInfo_.pData_.iExpReward_, true);

					StatManager.shared.updateValueWithName("fish_satiety", 1);

					SFXManager.shared.play(SFXKey.eCollect_01);
				}
			}
			else if(PlayerManager.shared.bVisitUFO_ == false)
			{
				pFishInfo_.bFriendChecked_ = true;
				FishManager.shared.checkFishSatiety(pFishInfo_);
				AddMisc(MiscType.Star, 2);
				AddMisc(MiscType.Coin, 1);
				AddMisc(MiscType.Heart, 1);
				if(!bHeart) PlayerManager.shared.getPop(1);
				if(!bMission) PlayerManager.shared.checkFriendObj();

				SFXManager.shared.play(SFXKey.eCollect_01);
			}
			
			bCollection = false;
		}

		// Still true only when a happy reward was collected without a satiety collection, so that
		// case gets its bonus star here, unscaled.
		if(bSmile == true)
			AddMisc(MiscType.Star, 1);

		if(bCollection == true) SFXManager.shared.play(SFXKey.eInactiveButton);
	}
	
	public void calm()
	{
		if(InteractionManager.shared.bBalloonTouched_) return;
		InteractionManager.shared.bBalloonTouched_ = true;
		
		if(pFishInfo_.bAngry_)
		{
			print("calm");
			if(PlayerManager.shared.bVisitFriend_ == false)
			{
				FoodInfo pFood = PlayerManager.shared.getCurrFood();
				// At home, calming consumes held CalmFood. Any other food plays the refusal sound
				// and opens the food menu.
				if(pFood != null && pFood.pData_.sBase_ == "CalmFood")
				{
					PlayerManager.shared.useCurrFood();
					pFishInfo_.setNotAngry();
					FishManager.shared.updateFish(pFishInfo_);
					FishMove pFishMove = (FishMove)GetComponent("FishMove");
					pFishMove.feed(pFood.pData_.sBase_);					
					AddMisc(MiscType.Star, pFishInfo_.pData_.iExpReward_);					
				}
				else
				{
					SFXManager.shared.play(SFXKey.eInactiveButton);
					MenuManager.shared.showFoods();
				}			
			}
			else if(PlayerManager.shared.bVisitUFO_ == false && pFishInfo_.bFriendChecked_ == false)
			{
				pFishInfo_.bFriendChecked_ = true;
				pFishInfo_.setNotAngry();
				AddMisc(MiscType.Coin, 1);
				AddMisc(MiscType.Star, 5);
				PlayerManager.shared.getPop(1);
				FishManager.shared.checkFishAngry(pFishInfo_);
				PlayerManager.shared.checkFriendObj();
			}
		}		
		else
		{
			SFXManager.shared.play(SFXKey.eInactiveButton);
		}
	}
	
	public bool canFeed()
	{
		// A fed fish shows no feed bubble unless it is angry; Draw still checks the angry bubble
		// before this one.
		if(pFishInfo_.bFed_ && !pFishInfo_.bAngry_) return false;
		if(InteractionManager.shared.iPhase_ == GamePhase.Shop					||
		   InteractionManager.shared.iPhase_ == GamePhase.FishCam				||
		   InteractionManager.shared.iPhase_ == GamePhase.FishInfo				||
		   InteractionManager.shared.iPhase_ == GamePhase.FishInfoSelected		||
		   InteractionManager.shared.iPhase_ == GamePhase.BreedingTank			||
		   InteractionManager.shared.iPhase_ == GamePhase.SwapTank				||
		   InteractionManager.shared.iPhase_ == GamePhase.EditDeco				||
		   QuestManager.shared.bIsShowingQuestWindow_ == true					||
		   HistoryManager.shared.bShowHistory_ == true) return false;
		
		if(PlayerManager.shared.bVisitFriend_) return false;
		return true;
	}
	
	public bool canTap()
	{
		bool bSatiety = pFishInfo_.fCurrSatiety_ >= pFishInfo_.pData_.fSatietyTime_;
		bool bHappy = pFishInfo_.fCurrHappyTime_ >= pFishInfo_.pData_.fHappyPeriod_;
		
		if(bSatiety == false && bHappy == false) return false;
		if(InteractionManager.shared.iPhase_ == GamePhase.Shop					||
		   InteractionManager.shared.iPhase_ == GamePhase.FishCam				||
		   InteractionManager.shared.iPhase_ == GamePhase.FishInfo				||
		   InteractionManager.shared.iPhase_ == GamePhase.FishInfoSelected		||
		   InteractionManager.shared.iPhase_ == GamePhase.BreedingTank			||
		   InteractionManager.shared.iPhase_ == GamePhase.SwapTank				||
		   InteractionManager.shared.iPhase_ == GamePhase.EditDeco				||
		   QuestManager.shared.bIsShowingQuestWindow_ == true					||
		   HistoryManager.shared.bShowHistory_ == true) return false;
		   
		if(PlayerManager.shared.bVisitFriend_)
		{
			// On a friend's tank, tapping is blocked once this fish was checked, after 5 checks,
			// when the owner is not a friend, or during a UFO visit.
			if(pFishInfo_.bFriendChecked_ == true 
				|| PlayerManager.shared.iCheckCount_ >= 5 
				|| !PlayerManager.shared.bIsFriend_ 
				|| PlayerManager.shared.bVisitUFO_) return false;
		}
		
		return true;
	}
	
	public bool canTapAngry()
	{
		if(pFishInfo_.bAngry_ == false) return false;
		if(InteractionManager.shared.iPhase_ == GamePhase.Shop					||
		   InteractionManager.shared.iPhase_ == GamePhase.FishCam				||
		   InteractionManager.shared.iPhase_ == GamePhase.FishInfo				||
		   InteractionManager.shared.iPhase_ == GamePhase.FishInfoSelected		||
		   InteractionManager.shared.iPhase_ == GamePhase.BreedingTank			||
		   InteractionManager.shared.iPhase_ == GamePhase.SwapTank				||
		   InteractionManager.shared.iPhase_ == GamePhase.EditDeco				||
		   QuestManager.shared.bIsShowingQuestWindow_ == true					||
		   HistoryManager.shared.bShowHistory_ == true) return false;
		
		if(PlayerManager.shared.bVisitFriend_)
		{
			if(pFishInfo_.bFriendChecked_ == true 
				|| PlayerManager.shared.iCheckCount_ >= 5 
				|| !PlayerManager.shared.bIsFriend_ 
				|| PlayerManager.shared.bVisitUFO_) return false;
		}
		
		return true;
	}
	
	public void Draw()
	{
		// The priority is angry, then collect, then feed, so only one bubble is drawn per fish per
		// pass.
		if(canTapAngry())
		{
			// 12 plus the whole part of z. Fish with a smaller z get a lower GUI depth, which
			// Unity draws on top.
			GUI.depth = 10 + (int)pTransform_.position.z + 2;

			// The anchor point is raised by 40% of the collider height above the fish's origin.
			// The rect y, minus screen y, minus half the height puts the bubble's bottom edge at
			// that anchor. With the unresized numbers, -39 - 39 puts the top 78 units above it.
			Vector3 vScreenPos = CameraManager.pCamera.WorldToScreenPoint(pTransform_.position + new Vector3(0f, collider.bounds.size.y * 0.4f, 0f));
			GUI.Box(new Rect(cBubbleRect_.x + vScreenPos.x, cBubbleRect_.y - vScreenPos.y - 0.5f * cBubbleRect_.height, cBubbleRect_.width, cBubbleRect_.height), string.Empty, FishManager.shared.pAngryBubbleStyle_);

			if(GUI.Button(new Rect(cBubbleTouchRect_.x + vScreenPos.x, cBubbleTouchRect_.y - vScreenPos.y - 0.5f * cBubbleTouchRect_.height, cBubbleTouchRect_.width, cBubbleTouchRect_.height), string.Empty, GUIStyle.none))
				calm();
		}
		else if(canTap())
		{
			bool bSatiety = pFishInfo_.fCurrSatiety_ >= pFishInfo_.pData_.fSatietyTime_;
			bool bHappy = pFishInfo_.fCurrHappyTime_ >= pFishInfo_.pData_.fHappyPeriod_;
			
			// The bubble style shows which rewards are ready: coin and smile, coin only, or smile
			// only. All three run tap.
			if(bSatiety && bHappy)
			{
				GUI.depth = 10 + (int)pTransform_.position.z + 2;

				Vector3 vScreenPos = CameraManager.pCamera.WorldToScreenPoint(pTransform_.position + new Vector3(0f, collider.bounds.size.y * 0.4f, 0f));
				GUI.Box(new Rect(cBubbleRect_.x + vScreenPos.x, cBubbleRect_.y - vScreenPos.y - 0.5f * cBubbleRect_.height, cBubbleRect_.width, cBubbleRect_.height), string.Empty, FishManager.shared.pCoinSmileBubbleStyle_);

				if(GUI.Button(new Rect(cBubbleTouchRect_.x + vScreenPos.x, cBubbleTouchRect_.y - vScreenPos.y - 0.5f * cBubbleTouchRect_.height, cBubbleTouchRect_.width, cBubbleTouchRect_.height), string.Empty, GUIStyle.none))
					tap();
			}
			else if(bSatiety)
			{
				GUI.depth = 10 + (int)pTransform_.position.z + 2;
				Vector3 vScreenPos = CameraManager.pCamera.WorldToScreenPoint(pTransform_.position + new Vector3(0f, collider.bounds.size.y * 0.4f, 0f));
				GUI.Box(new Rect(cBubbleRect_.x + vScreenPos.x, cBubbleRect_.y - vScreenPos.y - 0.5f * cBubbleRect_.height, cBubbleRect_.width, cBubbleRect_.height), string.Empty, FishManager.shared.pCoinBubbleStyle_);
				
				if(GUI.Button(new Rect(cBubbleTouchRect_.x + vScreenPos.x, cBubbleTouchRect_.y - vScreenPos.y - 0.5f * cBubbleTouchRect_.height, cBubbleTouchRect_.width, cBubbleTouchRect_.height), string.Empty, GUIStyle.none))
					tap();
			}
			else if(bHappy)
			{
				GUI.depth = 10 + (int)pTransform_.position.z + 2;
				Vector3 vScreenPos = CameraManager.pCamera.WorldToScreenPoint(pTransform_.position + new Vector3(0f, collider.bounds.size.y * 0.4f, 0f));
				GUI.Box(new Rect(cBubbleRect_.x + vScreenPos.x, cBubbleRect_.y - vScreenPos.y - 0.5f * cBubbleRect_.height, cBubbleRect_.width, cBubbleRect_.height), string.Empty, FishManager.shared.pSmileBubbleStyle_);
				
				if(GUI.Button(new Rect(cBubbleTouchRect_.x + vScreenPos.x, cBubbleTouchRect_.y - vScreenPos.y - 0.5f * cBubbleTouchRect_.height, cBubbleTouchRect_.width, cBubbleTouchRect_.height), string.Empty, GUIStyle.none))
					tap();
			}
		}
		else if(canFeed())
		{
			GUI.depth = 10 + (int)pTransform_.position.z + 2;

			Vector3 vScreenPos = CameraManager.pCamera.WorldToScreenPoint(pTransform_.position + new Vector3(0f, collider.bounds.size.y * 0.4f, 0f));
			GUI.Box(new Rect(cBubbleRect_.x + vScreenPos.x, cBubbleRect_.y - vScreenPos.y - 0.5f * cBubbleRect_.height, cBubbleRect_.width, cBubbleRect_.height), string.Empty, FishManager.shared.pFeedBubbleStyle_);

			if(GUI.Button(new Rect(cBubbleTouchRect_.x + vScreenPos.x, cBubbleTouchRect_.y - vScreenPos.y - 0.5f * cBubbleTouchRect_.height, cBubbleTouchRect_.width, cBubbleTouchRect_.height), string.Empty, GUIStyle.none))
				feed();
		}
	}

	void AddMisc(MiscType iType, int iCount)
	{
		AddMisc(iType, iCount, false);
	}

	void AddMisc(MiscType iType, int iCount, bool bIsTap)
	{
		float fCount = (float)iCount;
		float fFriendRate = 1.1f;
		
		// With a follower, the multiplier is 1.5 when the follower's kind contains this fish's
		// sBody_, otherwise 1.1. With no follower, the ternaries below use 1.
		if(pFishInfo_.pFollower_ != null) 
		{
			FishStat pFollowStat = (FishStat)pFishInfo_.pFollower_.GetComponent("FishStat");
			if(pFollowStat.pFishInfo_.pData_.sKind_.Contains(pFishInfo_.sBody_)) fFriendRate = 1.5f;
		}

		// Any reward, scaled or not, restarts the hunger timer.
		pFishInfo_.fHungryTime_ = 0f;

		switch(iType)
		{
		case MiscType.Coin:		
			if(bIsTap) 
			{
				// Only tap rewards are scaled. For example, a reward of 3 with rate 1.5 gives 4.5,
				// which truncates to 4. The deco bonus is then added, the sum is multiplied by the
				// food's coin bonus, and the result is truncated again when paid.
				fCount = (int)(fCount * (pFishInfo_.pFollower_ == null? 1 : fFriendRate));
				fCount += DecoManager.shared.getCoinBonus(pFishInfo_.pData_.sKind_);
				fCount *= pFishInfo_.getFood() == null ? 1f : pFishInfo_.getFood().fCoinBonus_;
			}
			
			PlayerManager.shared.getCoin((int)fCount);
			
			break;
		case MiscType.Heart:  	
			// Hearts are paid as given, with no scaling even when bIsTap is set.
			PlayerManager.shared.getHeart(iCount, false); break;
		case MiscType.Star:   	
			if(bIsTap) 
			{
				fCount = (int)(fCount * (pFishInfo_.pFollower_ == null? 1 : fFriendRate));
				fCount += DecoManager.shared.getCoinBonus(pFishInfo_.pData_.sKind_);
				fCount *= pFishInfo_.getFood() == null ? 1f : pFishInfo_.getFood().fExpBonus_;
			}
			
			PlayerManager.shared.getExp((int)fCount); 			
			
			break;
		case MiscType.Smile:  	
			break;
		}

		// The pickup effect is built from the unscaled iCount, not the paid amount.
		MiscInfo pMiscInfo = new MiscInfo(iType, pTransform_.position, iCount);
		MiscManager.shared.AddMisc(pMiscInfo);
	}

	public float getGrowth()
	{
		return pFishInfo_.getGrowth();
	}
	
	public float getSatiety()
	{
		return pFishInfo_.getSatiety();
	}

	public string getRemainSatietyTimeToString()
	{
		// Time left is fSatietyTime_ minus fCurrSatiety_. For example, 600 - 450 gives 150. The
		// value goes negative once the threshold has passed.
		float fTimeToSatiety = -(pFishInfo_.fCurrSatiety_ - pFishInfo_.pData_.fSatietyTime_);
		return TimeManager.shared.getTimeToString(fTimeToSatiety);
	}

	public float getHappyTime()
	{
		return pFishInfo_.getHappyTimeToFloat();
	}

	public float getHappiness()
	{
		return pFishInfo_.getHappiness();
	}

	/// <summary>
	/// Moves the age up one step and restarts both timers. Unlike tap, it does not call
	/// FishManager.updateFish or clear bFed_.
	/// </summary>
	public void applyOneGrowth()
	{
		if(pFishInfo_.iCurrAge_ < pFishInfo_.pData_.iMaxAge_)
		{
			++pFishInfo_.iCurrAge_;
			pFishInfo_.fCurrSatiety_ = 0f;
			pFishInfo_.fCurrHappyTime_ = 0f;
			
			if(pFishInfo_.iCurrAge_ == pFishInfo_.pData_.iMaxAge_) 
			{
				SFXManager.shared.play(SFXKey.eFullGrowth);
			}

			Plugin.RemoveNotification(pFishInfo_.getIntID());
		}
	}
	
	/// <summary>
	/// Jumps straight to max age and clears bFed_. It does not remove the notification the way
	/// applyOneGrowth does.
	/// </summary>
	public void applyFullGrowth()
	{
		if(pFishInfo_.iCurrAge_ < pFishInfo_.pData_.iMaxAge_)
		{
			pFishInfo_.iCurrAge_ = pFishInfo_.pData_.iMaxAge_;
			pFishInfo_.fCurrSatiety_ = 0f;
			pFishInfo_.fCurrHappyTime_ = 0f;
			pFishInfo_.bFed_ = false;
			SFXManager.shared.play(SFXKey.eFullGrowth);
		}
	}
}
