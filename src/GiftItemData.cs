/*
 * Serializable gift entry with a ring price, gift ID, amount and a visibility flag that starts
 * true.
 */
using System;
using UnityEngine;

/// <summary>
/// Gift item data.
/// </summary>
[Serializable]
public class GiftItemData : ItemData
{
	public int iID_;
	public int iPriceRing_;
	public string sGiftID_;
	public int iAmount_;
	public bool bVisible_ = true;
	
	public string sDese_ = string.Empty;
	
	public GiftItemData()
	{
		
	}
}
