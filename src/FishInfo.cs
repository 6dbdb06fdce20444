/*
 * Tracks one owned fish's live state on top of its shared FishData: age, satiety, happy time,
 * happiness, tanks, food, accessories, anger and alarm. updateFishInfo runs each frame; it
 * advances satiety and happy time only while the fish is fed, then feeds a hunger timer through
 * checkAngry. The price, growth and breeding checks read pData_, so it must be set first. Alarm
 * flags live in PlayerPrefs under the fish ID.
 */
using UnityEngine;
using System;

[System.Serializable]
public class FishInfo {

	public FishData pData_ = null;
	public string sID_	= String.Empty;
	public string sName_ = null;
	public string sBody_ = null;
	public string sEye_ = null;
	public string sTex_ = null;
	public int iCurrAge_ = 0;
	public float fCurrSatiety_ = 0.0f;
	public bool bFed_ = false;
	public float fCurrHappyTime_ = 0;
	public float fCurrHappiness_ = 0;
	public float fHappyCheckTime_;
	public string sMainTank_ = null;
	public string sBreedTank_ = null;
	public string sPartenerID_ = null;
	private FoodData pFood_ = null;

	public bool bFriendChecked_ = false;
	public string sAccHead_ = null;
	public string sAccGlasses_ = null;
	public string sAccMouth_ = null;

	public bool bFullGrowth_ = false;

	// for Navigation
	public GameObject pFollower_ = null;
	public GameObject pLeader_ = null;

	private FishInfo pBaby_ = null;

	// for angry
	public float fHungryTime_ = 0;
	public bool bAngry_ = false;
	/// <summary>
	/// Shared by all fish: 172800 seconds, the hunger time after which checkAngry makes a fish
	/// angry.
	/// </summary>
	public static float fAngryTime_ = 48 * 60 * 60;

	public bool bAlarm_ = false;
	public bool bIsPresentCoin_ = false;
    public bool bInventoryMoveAngry = false;
	
    #region getter & setter etc
	/// <summary>
	/// Joins the second-to-last underscore part, from its seventh character on, with the last part;
	/// "abcdef12" and "3" give 123. Fewer than two parts, or a result that does not parse, gives 0.
	/// </summary>
	public int getIntID() {
		int iRst = 0;

		string[] arrInfo = sID_.Split('_');

		if(arrInfo.Length < 2)
			return iRst;

		string sColTemp = arrInfo[arrInfo.Length-1];
		string sSizeTemp = arrInfo[arrInfo.Length-2];

		string sIDTemp = sSizeTemp.Substring(6) + sColTemp;

		if(int.TryParse(sIDTemp, out iRst)) {
			return iRst;
		}

		return iRst;
	}
	
	/// <summary>
	/// True only for an untouched fish (age at most 1, no satiety, happy time or happiness) whose
	/// ID has no underscore or starts with another member number.
	/// </summary>
	public bool isPresentBabyFish() {
		string[] arrInfo = sID_.Split('_');
		
		if(iCurrAge_ > 1)
			return false;
		
		if(fCurrSatiety_ > 0)
			return false;

		if(fCurrHappyTime_ > 0)
			return false;

		if(fCurrHappiness_ > 0)
			return false;
		
		if(arrInfo.Length <= 1) {
			return true;
		}

		if(arrInfo[0] != PlayerManager.shared.sMemberNo_)
			return true;
		
		return false;
	}

	public string getFishNameBase64() {
		byte[] stringByte = System.Text.Encoding.UTF8.GetBytes(sName_);
		return System.Convert.ToBase64String(stringByte);
	}
	
	/// <summary>
	/// Satiety grows by deltaTime times the food's growth speed, so dividing by that speed turns it
	/// back into seconds.
	/// </summary>
	public string getFedTimeJson() {
		if(bFed_) {
			float fLiaisonTime = 1.0f;
			
			if(pFood_ != null) {
				fLiaisonTime *= pFood_.fGrowthSpeed_;
			}
			
			return TimeManager.shared.getDateTimeFromTimeSpan(fCurrSatiety_ / fLiaisonTime);
		}
		
		return TimeManager.shared.getNoneDateTime();
	}

	public string getFedTime() {
		if(bFed_) {
			float fLiaisonTime = 1.0f;
			
			if(pFood_ != null) {
				fLiaisonTime *= pFood_.fGrowthSpeed_;
			}

			return TimeManager.shared.getTimeFromTimeSpan(fCurrSatiety_ / fLiaisonTime);
		}
		
		return TimeManager.shared.getNoneTime();
	}
	
	public string getHappyTimeJson() {
		if(bFed_) {
			return TimeManager.shared.getDateTimeFromTimeSpan(fCurrHappyTime_);
		}

		return TimeManager.shared.getNoneDateTime();
	}

	public string getHappyTime() {
		if(bFed_) {
			return TimeManager.shared.getTimeFromTimeSpan(fCurrHappyTime_);
		}
		
		return TimeManager.shared.getNoneTime();
	}
	
	public string getHungryTimeJson() {
		return TimeManager.shared.getDateTimeFromTimeSpan(fHungryTime_);
	}

	public string getHungryTime() {
		return TimeManager.shared.getTimeFromTimeSpan(fHungryTime_);
	}
	
	public string getFoodName() {						
		if((pFood_ != null) && (!GUIManager.IsNullString(pFood_.sKind_))) {
			return pFood_.sKind_;
		}
		
		return "none";
	}
	
	/// <summary>
	/// The base is the store price, or price^1.1 * 70 for cash fish, times 0.1 + age share * 0.6 +
	/// happiness * 0.6. Price 100, age 5 of 10 and happiness 50 give 70, halved when angry. Baby
	/// kinds use 1 / iMaxAge_ * 0.6 for the first two terms.
	/// </summary>
	public int getSalePrice() {
		float fResult = (float)pData_.iStorePrice_;
		if(pData_.bCash_)
			fResult = Mathf.Pow((float)pData_.iStorePrice_, 1.1f) * 70.0f;

		if(pData_.sKind_.Contains("Baby"))
			return Mathf.RoundToInt(fResult * (1.0f / pData_.iMaxAge_ * 0.6f + getHappiness() * 0.6f) * (bAngry_? 0.5f : 1.0f));
		return Mathf.RoundToInt(fResult * (0.1f + ((float)iCurrAge_ / (float)pData_.iMaxAge_) * 0.6f + getHappiness() * 0.6f) * (bAngry_? 0.5f : 1.0f));
	}
	
	/// <summary>
	/// The same formula at full age and happiness: factor 1.3, or 1.2 for Baby kinds, so price 100
	/// gives 130.
	/// </summary>
	public int getSalePriceMax() {
		float fResult = (float)pData_.iStorePrice_;
		if(pData_.bCash_)
			fResult = Mathf.Pow((float)pData_.iStorePrice_, 1.1f) * 70.0f;

		if(pData_.sKind_.Contains("Baby"))
			return Mathf.RoundToInt(fResult * (1 * 0.6f + 1 * 0.6f) * (bAngry_? 0.5f : 1.0f));

		return Mathf.RoundToInt(fResult * (0.1f + 1 * 0.6f + 1 * 0.6f) * (bAngry_? 0.5f : 1.0f));
	}
	
	public int getMaxSalePrice() {
		return getSalePriceMax();
	}
	
	/// <summary>
	/// Max age 1 counts as grown even at age 0.
	/// </summary>
	public float getGrowth() {
		if(pData_.iMaxAge_ == 1) {
			return 1;
		}
		return Mathf.Min(1, (float)iCurrAge_ / (float)pData_.iMaxAge_);
	}
	
	public float getSatiety() {
		return fCurrSatiety_ / pData_.fSatietyTime_;
	}
	
	public float getSatietyCheckTime() {
		
		if(pData_.fSatietyTime_ < fCurrSatiety_)
			return 0.0f;
		
		return pData_.fSatietyTime_ - fCurrSatiety_;
	}
	
	public float getHappyTimeToFloat() {
		return fCurrHappyTime_ / pData_.fHappyPeriod_;
	}
	
	public float getHappiness() {
		return fCurrHappiness_ / 100;
	}
	
	public bool isMaxAge() {
		return iCurrAge_ == pData_.iMaxAge_;
	}
	
	public bool isBreedable() {
		// Needs a breedable species at exact max age, no breed tank (null or "none") and no anger.
		return (pData_.bBreedable_) && (isMaxAge()) && ((sBreedTank_ == null) || (sBreedTank_ == "none")) && (!bAngry_);
	}
	
	public bool isSellable() {
		// Baby bodies always sell; other fish sell only outside a breed tank ("none", empty or
		// null).
		if(sBody_.Contains("Baby"))
			return true;
		return ((sBreedTank_ == "none") || (sBreedTank_ == string.Empty) || (sBreedTank_ == null));
	}
	
	/// <summary>
	/// Takes the species that owns this texture; sBody_ and sEye_ are not updated.
	/// </summary>
	public void changeTextureTo(string sTex) {
		FishData pData = FishManager.GetFishDataOfTex(sTex);
		
		pData_ = pData;
		sTex_ = pData.sTex_;
	}
	#endregion
	
	/// <summary>
	/// Name and ID come from FishManager and PlayerManager, and the fish starts in the current tank
	/// with no breed tank, food or accessories. Satiety starts at 0, so bFullGrowth_ is set only if
	/// fSatietyTime_ is 0 or less.
	/// </summary>
	public FishInfo(FishData pData) {
		pData_ = pData;
		sName_ = FishManager.shared.getFishName();
		
		sID_ = PlayerManager.shared.getNewID(pData.sKind_);
		
		sBody_ = pData.sBody_;
		sEye_ = pData.sEye_;
		
		sTex_ = pData.sTex_;
		
		iCurrAge_ = 0;
		fCurrSatiety_ = 0.0f;
		bFed_ = false;
		fCurrHappyTime_ = 0.0f;
		fCurrHappiness_ = 0;
		sMainTank_ = TankManager.shared.sCurrTank_;
		sBreedTank_ = "none";
		
		pFood_ = null;
		
		bFriendChecked_ = false;
		
		sAccHead_ = "none";
		sAccGlasses_ = "none";
		sAccMouth_ = "none";
		
		fHungryTime_ = 0;
		bAngry_ = false;
		
		if(fCurrSatiety_ >= pData_.fSatietyTime_) {
			bFullGrowth_ = true;
		}

		bIsPresentCoin_ = false;
	}
	
	public void updateFishInfo() {
		float fTime = Time.deltaTime;
		
		if(bFed_) {
			fCurrSatiety_ += fTime * ((pFood_ == null) ? 1.0f : pFood_.fGrowthSpeed_);
			
			// Clamping to exactly the limit lets the equality test below see a full fish; the
			// sound plays on the first fill only, not during friend visits.
			if(fCurrSatiety_ > pData_.fSatietyTime_) {
				fCurrSatiety_ = pData_.fSatietyTime_;
				
				if((!bFullGrowth_) && (!PlayerManager.shared.bVisitFriend_))
					SFXManager.shared.play(SFXKey.eFullGrowth);
				
				bFullGrowth_ = true;
			}
			
			fCurrHappyTime_ += fTime * ((pFood_ == null) ? 1 : pFood_.fGrowthSpeed_);
			
			if(fCurrHappyTime_ > pData_.fHappyPeriod_) {
				fCurrHappyTime_ = pData_.fHappyPeriod_;
			}
		}
		
		// Hunger accrues only once satiety or happy time has reached its limit.
		if((bFed_ && fCurrSatiety_ == pData_.fSatietyTime_) || fCurrHappyTime_ == pData_.fHappyPeriod_) {
			checkAngry(Time.deltaTime);
		}
	}

	public void checkAngry(float fTime) {
		// No hunger accrues when DecoManager reports an aroma for the main tank, or when the fish
		// has no main tank.
		if(DecoManager.shared.doesExistAroma(sMainTank_))
			return;
		
		if(GUIManager.IsNullString(sMainTank_))
			return;
				
		fHungryTime_ += fTime;
		
		if(fHungryTime_ > fAngryTime_) {
			setAngry();
		}
	}
	
	public void setAngry() {
		// Skipped for a friend's fish that was already checked and during UFO visits; the scene
		// fish, if found, is sent setAngryEye.
		if((PlayerManager.shared.bVisitFriend_) && (bFriendChecked_))
			return;
		
		if(PlayerManager.shared.bVisitUFO_)
			return;
		
		bAngry_ = true;
		
		GameObject pFish = FishManager.shared.getFishOfID(sID_);
		
		if(pFish != null) {
			pFish.SendMessage("setAngryEye");
		}
	}
	
	public void setNotAngry() {
		fHungryTime_ = 0;
		bAngry_ = false;
		
		GameObject pFish = FishManager.shared.getFishOfID(sID_);
		
		if(pFish != null) {
			pFish.SendMessage("setNormalEye");
		}
	}
	
	public void setFood(FoodData pFood) {
		pFood_ = pFood;
	}
	
	public FoodData getFood() {
		return pFood_;
	}
	
	public void setBabyFish(FishInfo pBI) {
		pBaby_ = pBI;
	}
	
	public FishInfo getBabyFish() {
		return pBaby_;
	}

	/// <summary>
	/// Saves the flag, and when it is turned off cancels the notification keyed by getIntID.
	/// </summary>
	public void changeAlarm(bool bAlarm) {
		bAlarm_ = bAlarm;
		
		registerAlarm();
		
		if(bAlarm_ == false) {
			Plugin.RemoveNotification(getIntID());
		}
	}
	
	public void syncAlarm() {
		// An existing saved key restores the alarm state; otherwise the current state is saved.
		if(PlayerPrefs.HasKey(sID_ + "_alarm")) {
			bAlarm_ = (PlayerPrefs.GetInt(sID_ + "_alarm") == 1);
		} else {
			registerAlarm();
		}
	}
	
	public void registerAlarm() {
		PlayerPrefs.SetInt(sID_ + "_alarm", (bAlarm_)? 1 : 0);
	}
	
	public void removeAlarm() {
		if(PlayerPrefs.HasKey(sID_ + "_alarm")) {
			PlayerPrefs.DeleteKey(sID_ + "_alarm");
		}
	}

	public string getNotiName() {
		return "[" + pData_.sName_ + "-" + sName_ + "]";
	}

	/// <summary>
	/// Built through the constructor, so the copy gets a new sID_ from PlayerManager. The name is
	/// then overwritten, pData_ and pFood_ are shared references, and pBaby_, the navigation
	/// objects and bInventoryMoveAngry keep their defaults.
	/// </summary>
	public FishInfo copy()
	{
		FishInfo pNewInfo = new FishInfo(pData_);
		
		pNewInfo.pData_ = pData_;	      
        pNewInfo.sName_ = sName_;
        pNewInfo.sBody_ = sBody_;
        pNewInfo.sEye_ = sEye_;
        pNewInfo.sTex_ = sTex_;
        pNewInfo.iCurrAge_ = iCurrAge_;
        pNewInfo.fCurrSatiety_ = fCurrSatiety_;
        pNewInfo.bFed_ = bFed_;
        pNewInfo.fCurrHappyTime_ = fCurrHappyTime_;
        pNewInfo.fHappyCheckTime_ = fHappyCheckTime_;
        pNewInfo.fCurrHappiness_ = fCurrHappiness_;
        pNewInfo.sMainTank_ = sMainTank_;
        pNewInfo.sBreedTank_ = sBreedTank_;
        pNewInfo.sPartenerID_ = sPartenerID_;
        pNewInfo.pFood_ = pFood_;
        pNewInfo.bFriendChecked_ = bFriendChecked_;
        pNewInfo.sAccHead_ = sAccHead_;
        pNewInfo.sAccGlasses_ = sAccGlasses_;
        pNewInfo.sAccMouth_ = sAccMouth_;
		pNewInfo.bFullGrowth_ = bFullGrowth_;
		pNewInfo.fHungryTime_ = fHungryTime_;
		pNewInfo.bAngry_ = bAngry_;
		pNewInfo.bAlarm_ = bAlarm_;
        pNewInfo.bIsPresentCoin_ = bIsPresentCoin_;
		
		return pNewInfo;
	}
}
