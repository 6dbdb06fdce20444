using UnityEngine;

/// <summary>
/// Nine screen anchor points, then the whole screen and no anchor.
/// </summary>
public enum Anchor : int
{
	eUL, eUC, eUR,
	eML, eMC, eMR,
	eDL, eDC, eDR,
	eFull,
	eNone
}
