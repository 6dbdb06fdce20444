/*
 * Records one decoration the player owns: its shop data, tank and position. It also counts seconds
 * since its last cleaning, which gives the time left before cleaning is due and the resale price.
 */
using UnityEngine;

// 유저에게 저장되는 우정구 관련 정보
[System.Serializable]
public class DecoInfo
{
	public DecoData pData_;

	public string sID_;							// 우정구 인벤토리의 고유 ID

	public string sKind_ = "PearlGrass";		// 우정구 종류
	public string sModel_ = "PearlGrass";
	
	public Vector3 vPos_;						// 우정구 포지션

	public string sTank_;						// 우정구가 어느 수조에 있는지	
	public float fCleaningTime_;				// 특정극 경과 시간
	
	public int getIntID()
	{
		return NotificationID.iCleanDeco;
	}
	

	public DecoInfo(DecoData pData)
	{
		pData_ = pData;
		sKind_ = pData.sKind_;

		sID_ = PlayerManager.shared.getNewID(sKind_);
		vPos_ = Vector3.zero;
		
		sTank_ = TankManager.shared.sCurrTank_;
		fCleaningTime_ = TimeManager.shared.getTimeSpanFromTime(TimeManager.shared.getCurrTimeString());
		
		bFriendChecked_ = false;
	}
	


	public void update()
	{
		// Background and sand decorations never gather cleaning time.
		if(pData_.iType_ != DecoType.eBG && pData_.iType_ != DecoType.eSand) {
			fCleaningTime_ += Time.deltaTime;
		}
	}

	public float getCleanCheckTime()
	{
		// The result is clamped at 0. With a period of 3600, elapsed 4000 gives 0 and elapsed 1000
		// gives 2600.
		if(pData_.fCleanPeriod_ < fCleaningTime_)
		{
			return 0f;
		}
		return pData_.fCleanPeriod_ - fCleaningTime_;
	}
	
	public int getSalePrice()
	{
		// Coin items resell for half the store price using integer division, so 15 gives 7. Cash
		// items use price^1.1 * 70, truncated.
		if(!pData_.bCash_)
		{
			return pData_.iStorePrice_ / 2;
		}
		return (int)(Mathf.Pow(pData_.iStorePrice_, 1.1f) * 70f);
	}

	public bool bFriendChecked_;

}
