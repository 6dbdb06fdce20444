/*
 * Wraps a Unity WWW request with retries and a timeout and hands the response to a chosen
 * GameObject method. A caller polls isOK once per frame; it returns false while the request is
 * still pending and true once the request is finished with, whether the response was delivered, an
 * alert was shown, or retries ran out. redo disposes any previous WWW, sends the request again and
 * counts the attempt. iReturnType_ selects whether text, a texture, or a list pairing sMemberNo_
 * with either of them reaches the pAction_ method on pDelegate_.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class LoginRequest
/*****************************************
// member functions.
*****************************************/
{
	/// <summary>
	/// fTime_ adds up frame time since the last reset and drives both the timeout and the give-up
	/// alert.
	/// </summary>
	public virtual bool isOK()
	{
		// first, check not null.
		if (this.pWWW_ == null)
		{
			// The first poll starts the first attempt, so constructing a request sends nothing by
			// itself.
			this.redo();
		}
		
		// second, check network delay
		this.fTime_ += Time.deltaTime;
		if ( this.pWWW_.isDone )
		{
			// third, check error occured
			if (this.pWWW_.error == null)
			{	
				// finally , check send message to response function	
				if(this.pWWW_.text.Contains("OK"))
				{			

					if(this.pDelegate_ != null && this.pAction_ != null)
					{						
						// Types 0 and 1 send the body text or texture; types 2 and 3 send an
						// ArrayList holding sMemberNo_ first and then the text or texture.
						if(this.iReturnType_ == 0)
						{							
							// An action name containing "10" gets no message for a text result,
							// though the request still counts as done.
							if(this.pAction_.Contains("10")) {
							} else {
								this.pDelegate_.SendMessage(this.pAction_, this.pWWW_.text);	
							}
						}
						else if(this.iReturnType_ == 1)
						{
							this.pDelegate_.SendMessage(this.pAction_, this.pWWW_.texture);
						}
						else if(this.iReturnType_ == 2)
						{
							ArrayList pArr = new ArrayList();
							pArr.Add(sMemberNo_);
							pArr.Add(this.pWWW_.text);
							
							this.pDelegate_.SendMessage(this.pAction_, pArr);	
						}
						else if(this.iReturnType_ == 3)
						{
							ArrayList pArr = new ArrayList();
							pArr.Add(sMemberNo_);
							pArr.Add(this.pWWW_.texture);
							
							this.pDelegate_.SendMessage(this.pAction_, pArr);	
						}
					}
				}
				else if(this.pWWW_.text.Contains("Wrong J9Key"))
				{
					if(Application.platform == RuntimePlatform.IPhonePlayer)
					{
						Plugin.ShowRestartAlert(GUIManager.GetText("wrong_j9key_message"));
					}
					else if(Application.platform == RuntimePlatform.Android)
					{
						PlayerManager.shared.setLoggedInOnOtherDevice();					
					}
				}
				else
				{	
					// Without the "OK" marker, texture types 1 and 3 still deliver their texture;
					// other types only log.
					if(this.iReturnType_ == 1)
					{
						this.pDelegate_.SendMessage(this.pAction_, this.pWWW_.texture);
					}
					else if(this.iReturnType_ == 3)
					{
						ArrayList pArr = new ArrayList();
						pArr.Add(sMemberNo_);
						pArr.Add(this.pWWW_.texture);
						
						this.pDelegate_.SendMessage(this.pAction_, pArr);	
					}
					else
					{
						Debug.Log("error = " + this.pWWW_.text.ToString());
						Debug.Log("Failed (" + this.sURL_ + ")");
					}
				}
				return true;
			}
			else
			{
				// After a network error the request is resent while fewer than three attempts have
				// been made. fTime_ is not reset on this path, so once three attempts have failed,
				// the alert appears when the total time passes 10 seconds.
				if(this.iRequestCount_ < 3)
				{
					this.redo();
				}
				else
				{
					if(this.fTime_ > 10.0f)
					{
						this.fTime_ = 0.0f;
						Plugin.ShowRestartAlert(GUIManager.GetText("check_network"));
						return true;
					}
					else
					{
						return false;
					}
				}
			}
		}
		else
		{
			// Timeout trace: the first poll makes attempt 1; after 10 seconds without completion
			// it becomes attempt 2, then 3, each with the timer reset; on the next 10-second
			// expiry the count is 3, so the alert is shown after about 30 seconds in total.
			if(this.fTime_ > 10.0f)
			{
				if (this.iRequestCount_ < 3)
				{
					Debug.Log("timeout redo (" + this.sURL_ + ")");
					this.fTime_ = 0.0f;
					this.redo();
					return false;
				}
				else
				{
					this.fTime_ = 0.0f;
					Plugin.ShowRestartAlert(GUIManager.GetText("check_network"));
					return true;
				}
			}	
		}
			
		return false;
	}
	
	/// <summary>
	/// Sends a GET when there is no form and a POST with the form otherwise.
	/// </summary>
	public virtual void redo()
	{
		if(this.pWWW_ != null)
		{
			this.pWWW_.Dispose();
		}
		
		if(this.pForm_ == null)
		{
			this.pWWW_ = new WWW(this.sURL_);
		}
		else
		{
			this.pWWW_ = new WWW(this.sURL_, this.pForm_);
		}
		
		this.iRequestCount_++;
	}


	/*****************************************
	// constructor.
	*****************************************/
	public LoginRequest()
	{
	}
	
	/// <summary>
	/// pDelegate_ and pAction_ start as null, and isOK sends no success message until both are set.
	/// </summary>
	public LoginRequest(string sURL, WWWForm pForm)
	{
		this.sURL_ 					= sURL;
		this.pForm_ 				= pForm;
		this.iRequestCount_ 		= 0;
		this.fTime_						= 0.0f;
		this.pDelegate_			= null;
		this.pAction_				= null;
	}
	
	/*****************************************
	// member variables.
	*****************************************/	
	public string sURL_;
	public WWW pWWW_;
	public int iRequestCount_;
	public float fTime_;
	public float fLastCheck_;
	public GameObject pDelegate_;
	public string pAction_;
	public WWWForm pForm_;
	public int iReturnType_;
	/// <summary>
	/// Sent as the first list element for return types 2 and 3.
	/// </summary>
	public string sMemberNo_ = "none";
	public string sFormAgument_ = string.Empty;
}
