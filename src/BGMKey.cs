using UnityEngine;

public enum BGMKey : int
{
	ePlay = 0,
	eShop = 1,
	eBreedingList = 2,
	/// <summary>
	/// eBGMMAX counts the entries, so keep it last.
	/// </summary>
	eBGMMAX,
}
public enum BreedingTankPhase
{
	eEmpty,
	eBreed,
	eChild,
	eBuy,
}
public enum BreedingWindowPhase
{
	eBreedingMainWindow,
	eSelfMatingWindow,        //의도하지 않은 교배요청인 경우
	eNone,
}
