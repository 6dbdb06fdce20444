// Stand-in for the Facebook SDK (FB, FBResult, Facebook.HttpMethod). Sign-in is not available
// here: the user is never logged in; Init calls back, and Login and API answer with an FBResult
// whose Error says so.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	private readonly string sText_;
	private readonly string sError_;

	public FBResult(string text, string error)
	{
		sText_ = text;
		sError_ = error;
	}

	public string Text { get { return sText_; } }
	public string Error { get { return sError_; } }
}

public static class FB
{
	public const string NOT_AVAILABLE = "Facebook sign-in is not available here";

	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return ""; } }
	public static string AccessToken { get { return ""; } }

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
	{
		refuse(callback);
	}

	public static void Logout()
	{
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		refuse(callback);
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, WWWForm formData)
	{
		refuse(callback);
	}

	private static void refuse(Facebook.FacebookDelegate callback)
	{
		if (callback != null) callback(new FBResult("", NOT_AVAILABLE));
	}
}
