/*
 * Keys 0 to 2 name tracks; eBGMMAX follows as 3, their count.
 */
using UnityEngine;

public enum BGMKey : int
{
	ePlay = 0,
	eShop = 1,
	eBreedingList = 2,
	eBGMMAX,
}
