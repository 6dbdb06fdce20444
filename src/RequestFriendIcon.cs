/*
 * Holds one icon-image POST request, started by the constructor, and routes its finished reply to
 * Social_RequestManager by iType_: 1 friends, 2 followers, 3 search results.
 */
using UnityEngine;

public class RequestFriendIcon
{
	public string sMemberNo_;
	public string sURL_;	
	public WWW pWWW_;
	public WWWForm pForm_;
	public int iType_;
	public float fRequestTime_;
	
	public RequestFriendIcon(string sURL, WWWForm pForm, string sMemberNo, int iType)
	{
		sMemberNo_ = sMemberNo;		
		pForm_ = pForm;
		sURL_ = sURL;
		iType_ = iType;
		pWWW_ = new WWW(sURL_, pForm_);
	}
	
	
	/// <summary>
	/// Returns false while pending, on error, or for any other iType_; callers keep the request
	/// queued until it returns true.
	/// </summary>
	public bool isRequestDone()
	{
		if(pWWW_ != null)
		{
			if(pWWW_.isDone)
			{
				if(pWWW_.error == null)
				{		
					if(iType_ == 1)
					{
						Social_RequestManager.shared.checkRequest(pWWW_.text, sMemberNo_);
						return true;
					}
					else if(iType_ == 2)
					{
						Social_RequestManager.shared.checkFollowerRequest(pWWW_.text, sMemberNo_);
						return true;
					} 
					else if(iType_ == 3)
					{
						Social_RequestManager.shared.checkSearchRequest(pWWW_.text, sMemberNo_);
						return true;
					} 
				} else
				{
					return false;
				}
			}
		}	
		return false;
	}
}
