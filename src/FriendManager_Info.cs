/*
 * Per-friend record whose update resolves the friend's photo, at most once per instance because
 * bGotPhoto_ stops further work. An empty hash gets the manager's default photo. The hash strings
 * "1" through "6" are retried through the three-argument getFriendPhoto until it reports success.
 * Any other hash sends a single request through the two-argument overload. FriendSortByPopLevel
 * orders these records for non-generic sorting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FriendInfo {
	
	public string			sMemberNo_;
	public string			sNickname_;
	
	public Texture2D		pPhoto_;
	public bool				bGotPhoto_ = false;
	
	public string			sVisitTime_;
	public int				iLevel_			= 1;
	public int				iPopLevel_		= 1;
	
	public string			sObjType_;
	public string			sObjID_;
	
	public HistoryType		iType_;
	public int				iAction_;
	
	public bool				bNew_;
	
	public float			fTimer_;
	
	public bool				bGotInfo_;
	public int				iActionCount_;
	
	public string			sImageHash_;
	
	/// <summary>
	/// Lets the generic-hash branch send its request only once, even though bGotPhoto_ stays false
	/// there.
	/// </summary>
	bool					bGetPhoto_	= true;
	
	public FriendInfo()
	{}
	
	public void		update()
	{
		if ( !bGotPhoto_ )
		{
			if ( GUIManager.IsNullString( sImageHash_ ) )
			{
				// Frame time accumulates, so the default photo is assigned only after more than
				// one second, not on the first update.
				fTimer_		+= Time.deltaTime;
			
				if ( fTimer_ > 1.0f )
				{
					fTimer_		 = 0.0f;
				
					pPhoto_		 = FriendManager.shared.getDefaultFriendPhoto();
					bGotPhoto_	 = true;
				}
			}
			else if ( sImageHash_ == "1" || sImageHash_ == "2" || sImageHash_ == "3" || sImageHash_ == "4" || sImageHash_ == "5" || sImageHash_ == "6" )
			{
				// Retries run at most once per second; the timer restarts after each attempt,
				// whether it succeeds or not.
				fTimer_		+= Time.deltaTime;
			
				if ( fTimer_ > 1.0f )
				{
					fTimer_		 = 0.0f;
				
					// As an out argument, pPhoto_ is overwritten on every attempt, even when the
					// call returns false.
					if ( FriendManager.shared.getFriendPhoto( sImageHash_, sMemberNo_, out pPhoto_ ) )
					{
						bGotPhoto_	 = true;
					}
				}
			}
			else
			{
				// This branch never sets bGotPhoto_, so update keeps entering it, but after the
				// first pass it does nothing.
				if ( bGetPhoto_ )
				{
					if ( !GUIManager.IsNullString( sImageHash_ ) )
					{
						FriendManager.shared.getFriendPhoto( sMemberNo_, sImageHash_ );
					}
				
					bGetPhoto_	 = false;
				}
			}
		}
	}
}

/// <summary>
/// Sorts by iPopLevel_ from highest to lowest, then by iLevel_ from highest to lowest, then by
/// nickname in ascending order. For example, pop level 3 comes before pop level 2, and at equal
/// levels "A" comes before "B".
/// </summary>
public class FriendSortByPopLevel : IComparer
{
	public FriendSortByPopLevel()
	{}
	
	int IComparer.Compare( object pDataA, object pDataB )
	{
		// Both arguments must be FriendInfo, or the cast throws InvalidCastException; a null
		// nickname on the first record throws in CompareTo.
		FriendInfo pInfoA = (FriendInfo) pDataA;
		FriendInfo pInfoB = (FriendInfo) pDataB;
		int iResult = 0;
			
		if (pInfoA.iPopLevel_ > pInfoB.iPopLevel_)
		{
			iResult = -1;
		}
		else if (pInfoA.iPopLevel_ < pInfoB.iPopLevel_)
		{
			iResult = 1;
		}
		else
		{
			if (pInfoA.iLevel_ > pInfoB.iLevel_)
			{
				iResult = -1;
			}
			else if (pInfoA.iLevel_ < pInfoB.iLevel_)
			{
				iResult = 1;
			}
			else
			{
				// Equal nicknames return 0.
				if (pInfoA.sNickname_.CompareTo(pInfoB.sNickname_) < 0)
				{
					iResult = -1;
				}
				else if (pInfoA.sNickname_.CompareTo(pInfoB.sNickname_) > 0)
				{
					iResult = 1;
				}
			}
		}
		
		return iResult;
	}
}
