using UnityEngine;

/// <summary>
/// Nine screen anchor points, then the whole screen and no anchor; eMax counts them.
/// </summary>
public enum Anchor : int
{
	eUL, eUC, eUR,
	eML, eMC, eMR,
	eDL, eDC, eDR,
	eFull,
	eNone,
	eMax	// count sentinel, keep last
}
