using UnityEngine;

/// <summary>
/// RequestTemp mirrors a queued Request so that RequestManager can save what is still pending on
/// pause and quit, one line each: the absolute sURL_ followed by the caller's sFormAgument_. It is
/// never sent itself.
/// </summary>
public class RequestTemp : Request
{
	public RequestTemp(string sURL) : base(sURL) { }
	public RequestTemp(string sURL, WWWForm pForm, string sArgument) : base(sURL, pForm, sArgument) { }
	public RequestTemp(string sURL, GameObject pDelegate, string sAction) : base(sURL, pDelegate, sAction) { }
	public RequestTemp(string sURL, GameObject pDelegate, string sAction, bool bExternal) : base(sURL, pDelegate, sAction, bExternal) { }
	public RequestTemp(string sURL, GameObject pDelegate, string sID, string sAction, bool bExternal) : base(sURL, pDelegate, sID, sAction, bExternal) { }
	public RequestTemp(string sURL, WWWForm pForm, GameObject pDelegate, string sID, string sAction, string sArgument) : base(sURL, pForm, pDelegate, sID, sAction, sArgument) { }
	public RequestTemp(string sURL, WWWForm pForm, GameObject pDelegate, string sID, string sAction, bool bFriend) : base(sURL, pForm, pDelegate, sID, sAction, bFriend) { }
	public RequestTemp(string sURL, WWWForm pForm, GameObject pDelegate, string sAction, string sArgument) : base(sURL, pForm, pDelegate, sAction, sArgument) { }
}
