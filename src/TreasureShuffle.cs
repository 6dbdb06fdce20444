using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreasureShuffle : System.Collections.IComparer {
	public TreasureShuffle() {

	}

	/* PRIVATE FUNCTION - MONO
	===========================================================*/
	int IComparer.Compare( object pDataA, object pDataB ) {
		// Integer Random.Range excludes the upper bound, so each comparison returns -1 or 0, never
		// 1.
		return Random.Range(-1, 1);
	}
}
