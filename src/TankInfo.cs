/*
 * Holds one tank's serialised state and advances its breeding timer. update adds frame time and
 * updatePauseTime adds a given interval, both only while the tank breeds and TankManager reports
 * the breed phase. When elapsed time reaches the target, both zero the timer and save the tank
 * through TankManager. They then ask BreedingManager to make the offspring and show a notice.
 * TankInfoSort orders tanks by the number at the end of their names.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class TankInfo
{
	public string	sID_;
	public bool		bBreeding_;
	public int		iBefObjectCount_;
	public float	fBreedingTime_;
	public float	fElapsedBreedingTime_;
	public string	sName_ = "수조";
	public int		iLevel_ = 1;
	public string	sBG_ = "Blue";
	public string	sSand_ = "BrightSugar";

	public TankInfo()
	{	}

	public string sSize_
	{
		get
		{
			// Level 1 is Small, 2 is Medium, and any other level, including 0 or negative values,
			// is Large.
			if (iLevel_ == 1)
			{
				return "Small";
			}
			if (iLevel_ == 2)
			{
				return "Medium";
			}
			return "Large";
		}
	}

	public float fBreedingPercentage_
	{
		get
		{
			// Capped at 100: 90 elapsed of 60 seconds computes 150 and returns 100.
			float fPercent = fElapsedBreedingTime_ / fBreedingTime_ * 100.0f;
			if (fPercent >= 100.0f)
			{
				fPercent = 100.0f;
			}
			return fPercent;
		}
	}

	public float fRemainBreedingTime_
	{
		get
		{
			float fRemain = fBreedingTime_ - fElapsedBreedingTime_;
			if (fRemain <= 0.0f)
			{
				fRemain = 0.0f;
			}
			return fRemain;
		}
	}

	public float fRemainBreedingTimeHeart_
	{
		get
		{
			// Unlike fRemainBreedingTime_, this ignores elapsed time and returns the whole
			// breeding time, floored at zero.
			float fRemain = fBreedingTime_;
			if (fRemain <= 0.0f)
			{
				fRemain = 0.0f;
			}
			return fRemain;
		}
	}

	public void completeBreeding()
	{
		fElapsedBreedingTime_ = fBreedingTime_;
	}

	public void initBreedingTime()
	{
		fBreedingTime_ = 0.0f;
		fElapsedBreedingTime_ = 0.0f;
		TankManager.shared.updateTank(this);
	}

	public string getBreedTimeStr()
	{
		return TimeManager.shared.getTimeFromTimeSpan(fElapsedBreedingTime_);
	}

	public int getIntID()
	{
		int iRet = 0;
		// Reads the part after the last underscore, so tank_3 gives 3, and a last part that is no
		// integer gives 0.
		string[] sTokens = sID_.Split('_');
		if (sTokens.Length < 1)
		{
			return iRet;
		}
		string sLast = sTokens[sTokens.Length - 1];
		if (int.TryParse(sLast, out iRet))
		{
			return iRet;
		}
		return iRet;
	}

	public void update()
	{
		if (bBreeding_ == true && TankManager.shared.getBreedTankPhase(sID_) == BreedingTankPhase.eBreed)
		{
			float fSpeed = 1.0f;
			// Before the tutorial is complete, breeding time does not advance.
			if (QuestManager.shared.bTutorialComplete_ == false)
			{
				fSpeed = 0.0f;
			}

			TankManager.shared.getBreedingTime(this);
			fElapsedBreedingTime_ += Time.deltaTime * fSpeed;

			if (fElapsedBreedingTime_ >= fBreedingTime_)
			{
				Debug.Log("########## Tank Manager Breed Complete Check Update ###############");
				fElapsedBreedingTime_ = 0.0f;
				fBreedingTime_ = 0.0f;
				TankManager.shared.updateTank(this);
				BreedingManager.shared.MakeChilds(this);
				BreedingManager.shared.showNotificationPopup(this);
			}
		}
	}

	public void updatePauseTime(float fTime)
	{
		if (bBreeding_ == true && TankManager.shared.getBreedTankPhase(sID_) == BreedingTankPhase.eBreed)
		{
			float fSpeed = 1.0f;
			if (QuestManager.shared.bTutorialComplete_ == false)
			{
				fSpeed = 0.0f;
			}

			TankManager.shared.getBreedingTime(this);
			fElapsedBreedingTime_ += fTime * fSpeed;

			if (fElapsedBreedingTime_ >= fBreedingTime_)
			{
				fElapsedBreedingTime_ = 0.0f;
				fBreedingTime_ = 0.0f;
				TankManager.shared.updateTank(this);
				BreedingManager.shared.MakeChilds(this);
				BreedingManager.shared.showNotificationPopup(this);
			}
		}
	}
}

public class TankInfoSort : IComparer
{
	public TankInfoSort()
	{	}

	int IComparer.Compare(object pDataA, object pDataB)
	{
		TankInfo pTankA = (TankInfo)pDataA;
		TankInfo pTankB = (TankInfo)pDataB;

		int iRet = 0;

		string[] sTokensA = pTankA.sName_.Split(' ');
		string[] sTokensB = pTankB.sName_.Split(' ');

		// A name whose last space-separated token is no integer sorts as 99999, after numbered
		// tanks; equal numbers compare as 0.
		int iNumA = 99999;
		int iNumB = 99999;

		if (int.TryParse(sTokensA[sTokensA.Length - 1], out iNumA) == false)
		{
			iNumA = 99999;
		}
		if (int.TryParse(sTokensB[sTokensB.Length - 1], out iNumB) == false)
		{
			iNumB = 99999;
		}

		if (iNumA > iNumB)
		{
			iRet = 1;
		}
		else if (iNumA < iNumB)
		{
			iRet = -1;
		}

		return iRet;
	}
}
