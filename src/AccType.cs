/*
 * Four kinds, eEye through eMouth, with int values 0 to 3.
 */
using UnityEngine;

public enum AccType : int
{
	eEye,
	eHead,
	eGlasses,
	eMouth,
}
