/*
 * Holds one accessory's shop data, loads its texture once on demand from the accessory resource
 * folder, and gives the discount price when a discount is set.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AccData : ItemData {
	public int iID_;
	public AccType iType_;
	public string sKind_;
	
	public bool bCash_;
	public int iStorePrice_;
	public bool bDiscount_;
	public int iDiscountPrice_;
	public int iSalePrice_;
	
	
	public AccData() {
	}
	
	public override void loadImage() {
		if(!pImage_) {
			pImage_ = (Texture2D)DataManager.GetResource("Shop/Acc/" + sImageName_, typeof(Texture2D));
		}
	}
	
	public int getStorePrice() {
		if(bDiscount_)
			return iDiscountPrice_;
		
		return iStorePrice_;
	}
};
