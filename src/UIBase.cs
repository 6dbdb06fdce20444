/*
 * Reference-counted base for UI resources. load calls loadResources only when the count goes from
 * 0 to 1. release calls unloadResources when the count drops back to 0, and after an extra release
 * it logs an error and resets the count to 0.
 */
using UnityEngine;

using System.Xml;

[System.Serializable]
public class UIBase
{
	public string	sID_;
	public int		iRefCount_;

	public UIBase() {}
	public UIBase( XmlNode pData ) {}
	
	public virtual void	loadResources() {}
	public virtual void	unloadResources() {}

	public virtual void	load()
	{
		if ( iRefCount_ == 0 ) loadResources();
        iRefCount_  += 1;
	}

	public virtual void	release()
	{
		iRefCount_	-= 1;

		if ( iRefCount_ == 0 )
			unloadResources();
		else if ( iRefCount_ < 0 )
		{
			Debug.Log("error : aleardy released (" + sID_ + ")");
			iRefCount_ = 0;
		}
	}
}
