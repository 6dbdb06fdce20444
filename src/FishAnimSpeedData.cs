/*
 * Pairs a percent range with an animation speed; the text "20 50" is stored as 0.2 to 0.5.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct FishAnimSpeedData {
	
	public float fBeginValue_;
	public float fEndValue_;
	public float fAnimSpeed_;
	
	public FishAnimSpeedData(string sRange, float fAnimSpeed) {
		string[] arrRange = sRange.Split(' ');
		
		fBeginValue_ = (float)float.Parse(arrRange[0]) / 100.0f;
		fEndValue_ = (float)float.Parse(arrRange[1]) / 100.0f;
		fAnimSpeed_ = fAnimSpeed;
	}
}
