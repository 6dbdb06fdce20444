/*
 * Holds a fish species' shop, growth, reward, breeding and treasure settings. loadImage fetches
 * its texture once, from a folder named after the body. calcBreedData derives the breeding cost
 * and time from the store price. The price helpers apply the discount and the cash conversion.
 */
using UnityEngine;
using System;

[System.Serializable]
public class FishData : ItemData {
	public int		iID_ 				;
	public string	sKind_ 				;

	public string	sBody_ 				;
	public string	sEye_ 				;
	public string	sTex_ 				;
	
	public int		iMinPlayerLevel_ 	= 0;
	public int		iMinPopLevel_ 		= 0;
	
	public float	fSatietyTime_		;
	public int		iMaxAge_			;
	public float	fHappyPeriod_		;
	public float	fHappyReward_		;
	
	public bool		bCash_				;
	public int		iStorePrice_		;
	public float	fSalePriceA_		;
	public float	fSalePriceB_		;
	public int		iBuyEXP_			;
	public int		iSaleEXP_			;
	public int		iCoinReward_		;
	public int		iHeartReward_		;
	public int		iExpReward_			;
	
	public bool		bBreedable_			;
	public int		iBreedHeart_		;
	public float	fBreedTime_			;
	public float	fRapidCost_			;
	public int		iReduceBreedHeart_	= 0;

	public FishTresure iTreasure_ 		= FishTresure.eNone;
	public int		iTreasureExp_ 		= 0;
	public int		iTreasureCoin_		= 0;
	public int		iTreasureRing_		= 0;
	
	public bool		bGotTreasure_ 		= false;

	public bool		bDiscount_;
	public int		iDiscountPrice_;
	public int		iSalePrice_;
	
	public FishData() {
	}
	
	public override void loadImage() {
		if(!pImage_) {
			pImage_ = (Texture2D)DataManager.GetResource("Shop/Fish/" + sBody_ + "/" + sImageName_, typeof(Texture2D));
		}
	}
	
	public void calcBreedData() {
		
		// Integer division truncates the price first. For price 5: 5 / 5 = 1, and sqrt(1) * 3 = 3
		// hearts. Then 3^1.3 * 100 = 417.12 rounds up to 418, which is raised to the next multiple
		// of 60, 420. Finally 420 / 500 * 1.1 = 0.924 gives iReduceBreedHeart_ 1.
		iBreedHeart_ = Mathf.CeilToInt(Mathf.Pow((float)(iStorePrice_ / 5), 0.5f) * 3);
		
		int iTemp = Mathf.CeilToInt(Mathf.Pow(iBreedHeart_, 1.3f) * 100);
		
		int remainder = iTemp % 60;
		iTemp -= remainder;
		
		if(remainder > 0) 
			remainder = 60;
		
		fBreedTime_ = iTemp + remainder;
		
		iReduceBreedHeart_ = Mathf.CeilToInt(fBreedTime_ / 500 * 1.1f);
	}
	
	public int getCompleteBreedHeartWithTankInfo(TankInfo pTankInfo) {
		// Remaining breed time over 100, rounded up; 420 - 150 = 270 gives 3.
		int iResult = Mathf.CeilToInt((fBreedTime_ - pTankInfo.fElapsedBreedingTime_) / 100);

		return iResult;
	}
	

	
	public static FishTresure ParseTresure(string sTresure) {
		if(sTresure == "exp") {
			return FishTresure.eExp;
		}
		else if(sTresure == "coin") {
			return FishTresure.eCoin;
		}
		else if(sTresure == "ring") {
			return FishTresure.eRing;
		}
		else if(sTresure == "random") {
			return FishTresure.eRandom;
		}
		
		// Any other string, including null, gives eNone.
		return FishTresure.eNone;
	}
	
	public int getMaxSalePrice() {
		float fResult = (float)iStorePrice_;
		if(bCash_)
			fResult = Mathf.Pow((float)iStorePrice_, 1.1f) * 70.0f;
		return Mathf.RoundToInt(Mathf.Pow(fResult, 0.9f) * 3);
	}
	
	public int getStorePrice() {
		if(bDiscount_)
			return iDiscountPrice_;
		
		return iStorePrice_;
	}
};
