/*
 * Pairs a fish body name with its maximum movement speed.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct FishMoveSpeedData {
	public string sBody_;
	public float fMaxSpeed_;
	
	public FishMoveSpeedData(string sBody, float fMaxSpeed) {
		sBody_ = sBody;
		fMaxSpeed_ = fMaxSpeed;
	}
}
