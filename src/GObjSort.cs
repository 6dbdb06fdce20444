/*
 * Two comparers for ArrayList sorting. GObjSort puts higher z first. FishDataSort puts new fish
 * first, then discounted ones, then lower iMinPlayerLevel_, and at equal level cash fish before
 * non-cash fish.
 */
using UnityEngine;
using System.Collections;

public class GObjSort : IComparer {
	int IComparer.Compare(object objA, object objB) {
		GameObject pA = (GameObject)objA;
		GameObject pB = (GameObject)objB;
		
		int iAns = 0;
		
		if(pA.transform.position.z > pB.transform.position.z) {
			iAns = -1;
		}
		else if(pA.transform.position.z < pB.transform.position.z) {
			iAns = 1;
		}
		
		return iAns;
	}
}

public class FishDataSort : IComparer {
	int IComparer.Compare(object pDataA, object pDataB) {
		FishData pA = (FishData)pDataA;
		FishData pB = (FishData)pDataB;
		
		int iAns = 0;
		
		if((!pA.bIsNew_) && (pB.bIsNew_)) {
			return 1;
		}
		if((pA.bIsNew_) && (!pB.bIsNew_)) {
			return -1;
		}
		
		if((!pA.bDiscount_) && (pB.bDiscount_)) {
			return 1;
		}
		if((pA.bDiscount_) && (!pB.bDiscount_)) {
			return -1;
		}
		
		// Both flags match by here; a tie on level and cash returns 0.
		if(pA.iMinPlayerLevel_ > pB.iMinPlayerLevel_) {
			iAns = 1;
		}
		else if(pA.iMinPlayerLevel_ < pB.iMinPlayerLevel_) {
			iAns = -1;
		}
		else {
			if((!pA.bCash_) && (pB.bCash_)) {
				iAns = 1;
			}
			else if((pA.bCash_) && (!pB.bCash_)) {
				iAns = -1;
			}
		}
		
		return iAns;
	}
}
