/*
 * Holds a shop food item's prices and bonus multipliers. getStorePrice returns iDiscountPrice_
 * while bDiscount_ is set (store 100, discount 80 gives 80), and loadImage loads the texture from
 * the Shop resource folder only while pImage_ is unset.
 */
using UnityEngine;
using System;

/// <summary>
/// Food data.
/// </summary>
[Serializable]
public class FoodData : ItemData 
{
	public string sBase_;
	public string sKind_;
	public int 	iID_;
	public int 	iInitCount_;
	public bool bCash_;
	public int 	iStorePrice_;
	
	public bool bDiscount_;
	public int 	iDiscountPrice_;
	public int	iSalePrice_;
	public float fExpBonus_ = 1.0f;
	public float fGrowthSpeed_ = 1.0f;
	public float fCoinBonus_ = 1.0f;
	
	public string sIconName_ = string.Empty;

	public FoodData()
	{
	}
	
	public int getStorePrice()
	{
		if(bDiscount_)
		{
			return iDiscountPrice_;			
		}		
		return iStorePrice_;
	}
	
	public override void loadImage ()
	{
		if(!pImage_)
		{
			pImage_ = (Texture2D)DataManager.GetResource("Shop/" + sImageName_, typeof(Texture2D));
		}
	}
}
