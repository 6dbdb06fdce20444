using UnityEngine;
using System;

/// <summary>
/// Food info.
/// </summary>
[Serializable]
public class FoodInfo
{
	public FoodData pData_;
	public string sID_;
	public int iCount_;

	/// <summary>
	/// Initializes a new instance of the <see cref="FoodInfo"/> class.
	/// </summary>
	/// <param name="pData">P data.</param>
	public FoodInfo(FoodData pData, FoodData pBase)
	{
		// pData_ holds pBase, while the ID and starting count come from pData, so the stored data
		// and the counts can come from two different records.
		pData_ = pBase;
		
		sID_ = PlayerManager.shared.getNewID(pData.sBase_);
		iCount_ = pData.iInitCount_;
	}
}
