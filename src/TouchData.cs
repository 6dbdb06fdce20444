/*
 * Holds one touch sample: screen position and its delta time.
 */
using UnityEngine;

public class TouchData {

	public Vector2 vPosition_ = Vector2.zero;
	public float fDeltaTime_;
	
	public TouchData(Vector2 vT, float fDT)
	{
		vPosition_ = vT;
		fDeltaTime_ = fDT;
	}
}
