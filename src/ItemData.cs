/*
 * Shop item entries that carry a name, an availability flag and a texture loaded on demand through
 * DataManager.GetResource. Subclasses choose the resource folder and build price text from
 * localized strings. The base class loads from "Shop/" and always reports a price of "0". CashData
 * gives heart products a ring count and other products a tier label; SetData loads from
 * "Shop/Set/" and has no heart case.
 */
using UnityEngine;
using System.IO;				// StreamReader

public class ItemData
{
	public ItemType		iItemType_;
	public string		sName_;
	public bool			bAvailable_ = false;
	public string		sImageName_;
	public Texture2D	pImage_ = null;
	public string		sContentID_;
	public bool			bIsNew_ = false;

	public virtual void loadImage()
	{
		// Unity's object-to-bool check loads only when no live texture is held, so later calls
		// reuse the first one.
		if ( !pImage_ )
		{
			this.pImage_ = DataManager.GetResource("Shop/" + this.sImageName_ , typeof(Texture2D)) as Texture2D;
		}
	}

	public virtual void loadGiftImage(string sPath)
	{
		// Unlike loadImage, this replaces any held texture on every call; sPath is joined
		// directly, so it must end with its own separator.
		this.pImage_ = DataManager.GetResource(sPath + this.sImageName_ , typeof(Texture2D)) as Texture2D;
	}
	
	public virtual void unloadImage()
	{
		// Only drops this object's reference to the texture.
		this.pImage_ = null;
	}

	public virtual string getPrice()
	{
		return "0";
	}
}

public class CashData : ItemData {

	public string	sProductID_;
	public int		iTier_ = 0;
	public int		iAmount_ = 0;
	public int		iCoin_ = 0;
	public int		iHeart_ = 0;
	public int		iCash_ = 0;

	public override void loadImage()
	{
		if ( !pImage_ )
		{
			this.pImage_ = DataManager.GetResource("Shop/" + this.sImageName_ , typeof(Texture2D)) as Texture2D;
		}
	}

	public override string getPrice()
	{
		// Heart products show the tier as a count, e.g. tier 5 gives "5" followed by the
		// "is_text_ring" text.
		if ( this.sProductID_ == "heart" )
		{
			return this.iTier_ + GUIManager.GetText("is_text_ring");
		}
		else if ( Application.platform == RuntimePlatform.Android && PlayerManager.pAndroidPublish_ == AndroidPublish.Tstore )
		{
			return GUIManager.GetText("get_item_amount_" + this.sProductID_ + "_tstore");
		}
		else
		{
			// The "00" format zero-pads, so tier 7 looks up "tier_07" and tier 12 looks up
			// "tier_12".
			return GUIManager.GetText("tier_" + this.iTier_.ToString("00"));
		}
	}
}

public class SetData : CashData {

	public override void loadImage()
	{
		if ( !pImage_ )
		{
			this.pImage_ = DataManager.GetResource("Shop/Set/" + this.sImageName_ , typeof(Texture2D)) as Texture2D;
		}
	}

	public override string getPrice()
	{
		if ( Application.platform == RuntimePlatform.Android && PlayerManager.pAndroidPublish_ == AndroidPublish.Tstore )
		{
			return GUIManager.GetText("get_item_amount_" + this.sProductID_ + "_tstore");
		}
		else
		{
			return GUIManager.GetText("tier_" + this.iTier_.ToString("00"));
		}
	}
}
