using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreasureShuffle : System.Collections.IComparer {
	private Dictionary<object, float> pKeys_ = new Dictionary<object, float>();

	public TreasureShuffle() {

	}

	/* PRIVATE FUNCTION - MONO
	===========================================================*/
	int IComparer.Compare( object pDataA, object pDataB ) {
		// Each item gets one random key, so comparisons stay consistent for the whole sort.
		return getKey(pDataA).CompareTo(getKey(pDataB));
	}

	private float getKey( object pData ) {
		float fKey;
		if (!pKeys_.TryGetValue(pData, out fKey)) {
			fKey = Random.value;
			pKeys_[pData] = fKey;
		}
		return fKey;
	}
}
