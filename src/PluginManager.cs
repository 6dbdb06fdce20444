/*
 * Connects the game to Android Java plugins and the Facebook SDK. Static methods schedule and
 * cancel local notifications through a Java class, while the one persistent instance handles
 * Facebook init, login, profile loading, friend lists and photo posts. Login goes from callFBLogin
 * either to loginCallback or straight to loginProcess, which stores the token and member ID and
 * then chains the name request and the picture request, each result landing in a public field.
 * Loading indicators opened by the posting and friend methods are closed in the matching
 * callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using Facebook;
using Procurios.Public;

/// <summary>
/// Plugin manager.
/// </summary>
public class PluginManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake to the first instance; later instances destroy themselves, so it stays null
	/// until some instance has awoken.
	/// </summary>
	public static PluginManager shared = null;

	//Facebook related
	public bool bFBInit_ = false;
	/// <summary>
	/// Raised by callFBLogin and cleared by loginCallback or loginProcess.
	/// </summary>
	public bool bFBProcessing_ = false;
	/// <summary>
	/// Token and member ID come from loginProcess; the nickname comes from fbUserInfoCallback and
	/// the picture URL from fbUserPictureCallback.
	/// </summary>
	public string sAccessToken_;
	public string sFBMemberID_;
	public string sNickname_;
	public string sPictureURL_;
	
	//Local Notification
	public static bool bInitializedNotification_ = false;
	
	/// <summary>
	/// Inits the kakao.
	/// </summary>
	public static void InitKakao() 
	{
		Debug.Log( "init Kakao" );
		// Unlike the notification methods, exceptions from this Java call are not caught here and
		// reach the caller.
		AndroidJavaClass jc = new AndroidJavaClass("com.elranor.kakaolink.KakaoLinkActivity");
		jc.CallStatic( "init" );
	}
	
	public static void UpdateNotificationState()
	{
	}
	
	/// <summary>
	/// Start notification.
	/// </summary>
	public static void InitLocalNotification()
	{
		// The flag is set before the Java call, so a failing call is not retried by a later Start.
		bInitializedNotification_ = true;
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.elranor.sendnotification.SendNotificationActivity");
			jc.CallStatic<bool>("Init");
		}
		catch(Exception e)
		{
			Debug.Log(e);
		}
	}
	
	/// <summary>
	/// iRepeat takes an AlarmRepeat value; the title comes from the localized app_name text, and
	/// any exception from the Java bridge is only logged.
	/// </summary>
	public static void ScheduleLocalNotification(int iID, int iSecondsAfter, string sMessage, int iRepeat = AlarmRepeat.None)
	{
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.elranor.sendnotification.SendNotificationActivity");
			jc.CallStatic<bool>("SetLocalNotification", iID, GUIManager.GetText("app_name"), sMessage, iSecondsAfter, iRepeat);
		}
		catch(Exception e)
		{
			Debug.Log(e);
		}
	}
	
	public static void CancelLocalNotification(int iID)
	{
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.elranor.sendnotification.SendNotificationActivity");
			jc.CallStatic<bool>("CancelLocalNotification", iID);
		}
		catch(Exception e)
		{
			Debug.Log(e);
		}
	}
	
	public static void CancelAllLocalNotifications()
	{		
		try
		{
			// Only this one notification ID is cancelled.
			CancelLocalNotification(NotificationID.iPlayAquaring);
		}
		catch(Exception e)
		{
			Debug.Log(e);
		}
	}
	
	public void initFB()
	{
		Debug.Log("initFB");
		if(!bFBInit_)
		{
			FB.Init(OnInitComplete, OnHideUnity);
		}
		else
		{
			Debug.Log("FB is already initialized");
		}	
	}
	
	/// <summary>
	/// Raises the init complete event.
	/// </summary>
	public void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		bFBInit_ = true;
	}
	
	/// <summary>
	/// Raises the hide unity event.
	/// </summary>
	/// <param name='isGameShown'>
	/// Is game shown.
	/// </param>
	public void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}
	
	public void callFBLogin()
	{
		bFBProcessing_ = true;
		
		// When already logged in, the dialog is skipped and loginProcess runs at once with the
		// SDK's current token and user ID.
		if(!FB.IsLoggedIn)
		{
			// Permissions are requested as one comma-separated scope string.
			FB.Login("email,publish_actions,user_friends", loginCallback);	
		}
		else
		{
			loginProcess(FB.AccessToken, FB.UserId);
		}
	}
	
	public void callFBLogout()
	{
		if(FB.IsLoggedIn)
		{
			FB.Logout();
		}
	}
	
	/// <summary>
	/// Holds the last login result or error text; here it is only logged.
	/// </summary>
	string sLastResponse_= string.Empty;
	/// <summary>
	/// Raised by logoutCallback; nothing in this class reads it.
	/// </summary>
	public bool bCallLogout_ = false;

	public void loginCallback(FBResult pResult)
	{
		// Empty text is only logged; the branches below still decide the outcome.
		if(string.IsNullOrEmpty(pResult.Text))
		{
			Debug.Log("login result is empty");
		}
		
		if(!string.IsNullOrEmpty(pResult.Error))
		{
			sLastResponse_ = "Error Response:\n" + pResult.Error;
			processFacebookError(pResult.Error);
		}
		else if(!FB.IsLoggedIn)
		{
			sLastResponse_ = "Login cancelled by Player";
			processFacebookError(sLastResponse_);
		}
		else
		{	
			// A successful Facebook login removes the stored guest ID key.
			PlayerPrefs.DeleteKey("guestid");
			
			sLastResponse_ = pResult.Text;
			
			// Token and user ID are read from the result JSON, not from FB.AccessToken; both
			// tokens are logged.
			Hashtable json = (Hashtable) JSON.JsonDecode(pResult.Text);
			
			string sAccessToken = (string)json["access_token"];
			string sUserID		= (string)json["user_id"];
			
			Debug.Log(sAccessToken);
			Debug.Log(FB.AccessToken);
			loginProcess(sAccessToken, sUserID);			
		}
		
		Debug.Log(sLastResponse_);
		
		// Cleared here on every branch, including errors and cancellation.
		bFBProcessing_ = false;
	}
	
	private void loginProcess(string sAccessToken, string sUserID)
	{
		bFBProcessing_ = false;
		sAccessToken_ = sAccessToken;
		sFBMemberID_ = sUserID;
		
		// The profile request is asynchronous, so the nickname and picture URL may still be unset
		// when onLoginSuccess runs.
		loadFBUserInfo();
		AquaringManager.shared.onLoginSuccess();
	}
	
	/// <summary>
	/// Loads the FB user info.
	/// </summary>
	private void loadFBUserInfo()
	{
		FB.API("me", Facebook.HttpMethod.GET, fbUserInfoCallback);
	}
	
	/// <summary>
	/// Fbs the user info callback.
	/// </summary>
	/// <param name='pResult'>
	/// P result.
	/// </param>
	public void fbUserInfoCallback(FBResult pResult)
	{
		string sResult = pResult.Text;
		Debug.Log("fbUserInfoCallback : " + sResult);
		
		Hashtable json = (Hashtable) JSON.JsonDecode(sResult);		
		string sUserName = json["name"].ToString();
		
		sNickname_ = sUserName;
		
		// With redirect=false the Graph API returns JSON whose data.url holds the picture address
		// instead of the image bytes.
		FB.API("me/picture?type=large&redirect=false", Facebook.HttpMethod.GET, fbUserPictureCallback);
	}
	
	/// <summary>
	/// Fbs the user picture callback.
	/// </summary>
	/// <param name="pResult">P result.</param>
	public void fbUserPictureCallback(FBResult pResult)
	{
		Debug.Log("user picture callback : " + pResult.Text);
		Hashtable json = (Hashtable) JSON.JsonDecode(pResult.Text);
		Hashtable pData = (Hashtable)json["data"];
		sPictureURL_ = (string)pData["url"];
		
		// Closes the indicator at the end of the name-then-picture chain.
		Plugin.RemoveIndicatorView();
	}

	public void facebookFriends()
	{
		Plugin.AddIndicatorView();
		string path = "v2.2/me/invitable_friends";
		FB.API(path, Facebook.HttpMethod.GET, friendInfoCallback);
	}
	
	public void friendInfoCallback(FBResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.Log(result.Error);
		}
		
		// The indicator is closed and the text forwarded even after an error was logged;
		// forwarding is skipped when no FriendManager exists.
		Plugin.RemoveIndicatorView();
		
		string text = result.Text;
		Debug.Log("friendInfoCallBack : " + text);
		
		if(FriendManager.shared != null)
		{
			FriendManager.shared.gotFriendList(text);
		}
	}
	
	public void facebookAppRequestCallback(FBResult pResult)
	{
		string text = pResult.Text;
		Debug.Log(text);
		
		Plugin.RemoveIndicatorView();
		
		if(FriendManager.shared != null)
		{
			// Any response containing "error" anywhere in its text counts as a failure.
			if(string.IsNullOrEmpty(text) || text.Contains("error"))
			{
				processFacebookError(text);
			}
			else
			{
				Hashtable json = (Hashtable) JSON.JsonDecode(text);
				// The cancelled value is parsed from its string form, so a JSON true becomes
				// "True" and parses as true.
				if (json.ContainsKey("cancelled") && bool.Parse( json["cancelled"].ToString()))
				{
					Debug.Log("cancelled");
				}
			}
		}
	}
	
	public void facebookFeedWithScreenshot(string sContent, Texture2D pScreenshot)
	{
		StartCoroutine( facebookFeedWithScreenshotCoroutine(sContent, pScreenshot) );
	}
	
	public IEnumerator facebookFeedWithScreenshotCoroutine(string sContent, Texture2D pScreenshot)
	{
		Plugin.AddIndicatorView();
		
		// Encoding waits until the current frame has finished rendering.
		yield return new WaitForEndOfFrame();

		byte[] screenshot = pScreenshot.EncodeToPNG();
		
		WWWForm wwwForm = new WWWForm();

        // Time.time keeps file names distinct between posts, giving names such as
        // cpmwcapture_12.5.png.
        string picName = "cpmwcapture_" + Time.time + ".png";

        wwwForm.AddBinaryData("image", screenshot, picName);
        wwwForm.AddField("message", sContent);
		
		// The result goes to facebookScreenshotCallback, which only logs it and closes the
		// indicator.
		FB.API("me/photos", Facebook.HttpMethod.POST, facebookScreenshotCallback, wwwForm);
	}
	
	public void facebookFeedWithPicture(string sContent, string sTexName)
	{
		StartCoroutine( facebookFeedWithPictureCoroutine(sContent, sTexName) );
	}
	
	public IEnumerator facebookFeedWithPictureCoroutine(string sContent, string sTexName)
	{
		Plugin.AddIndicatorView();
		
		yield return new WaitForEndOfFrame();

		// Loads a bundled texture by name and posts it the same way as a screenshot.
		Texture2D pTex = (Texture2D)Resources.Load("MapSelectImages/Popup_picture/" + sTexName);
		byte[] screenshot = pTex.EncodeToPNG();
		
		WWWForm wwwForm = new WWWForm();
		
        string picName = "cpmwcapture_" + Time.time + ".png";

        wwwForm.AddBinaryData("image", screenshot, picName);
        wwwForm.AddField("message", sContent);
		
		FB.API("me/photos", Facebook.HttpMethod.POST, facebookScreenshotCallback, wwwForm);
	}
	
	public void facebookFeedCallback(FBResult pResult)
	{
		string text = pResult.Text;
		
		Plugin.RemoveIndicatorView();
		
		Debug.Log(text);
		
		if(FriendManager.shared != null)
		{
			// Errors are checked only while a FriendManager exists.
			if(string.IsNullOrEmpty(text) || text.Contains("error"))
			{
				processFacebookError(text);
			}
			else
			{
				
			}
		}
	}
	
	public void facebookScreenshotCallback(FBResult pResult)
	{
		string text = pResult.Text;
		Debug.Log(text);
		
		Plugin.RemoveIndicatorView();
	}
	
	/// <summary>
	/// Fbs the user info failed callback.
	/// </summary>
	/// <param name="msg">Message.</param>
	public void fbUserInfoFailedCallback(string msg)
	{
		Debug.Log("fbUserInfoFailedCallback : " + msg);
		Plugin.RemoveIndicatorView();
		// The three failure callbacks close the indicator and pass the message to
		// processFacebookError.
		processFacebookError(msg);
	}
	
	public void loginFailedCallback(string msg)
	{
		Debug.Log("loginFailedCallback : " + msg);
		Plugin.RemoveIndicatorView();
		processFacebookError(msg);
	}
	
	public void logoutCallback(string msg)
	{
		Debug.Log("logoutCallback : " + msg);
		Plugin.RemoveIndicatorView();
		// A successful logout only raises bCallLogout_.
		bCallLogout_ = true;
	}
	
	public void logoutFailedCallback(string msg)
	{
		Debug.Log("logoutFailedCallback : " + msg);
		Plugin.RemoveIndicatorView();
		processFacebookError(msg);
	}
	
	public void processFacebookError(string sError)
	{
		// Errors are logged only.
		Debug.Log(sError);
	}
	
	private void Awake()
	{
		// The first instance persists across scene loads.
		if(shared == null)
		{
			shared = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// Duplicates are removed immediately, and the return skips the rest of Awake.
			DestroyImmediate(gameObject);
			return;
		}
		// Turns off the OnGUI layout pass for this behaviour.
		useGUILayout = false;
	}
	
	// Use this for initialization
	void Start ()
	{
		// The static flag limits notification setup to once per run.
		if(!bInitializedNotification_)
		{
			InitLocalNotification();
		}
				
		// Runs on every Start of the surviving instance.
		InitKakao();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
