/*
 * Runs the social screen's server traffic. makeRequest posts a form carrying the j9key field to a
 * server page and raises the matching in-progress flag on SocialScene. isRequestDone is then
 * polled each frame with the returned WWW; it lowers that flag on a reply or timeout and sets
 * SocialScene.menu_ on failure. The three get...Photo methods fill static lists pairing member IDs
 * with textures for friends, followers and search results, and queue a RequestFriendIcon for any
 * image that is not built in. Update polls those queues, and finished icons come back through
 * checkRequest, checkFollowerRequest or checkSearchRequest.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

public class Social_RequestManager : MonoBehaviour
{
	public static Social_RequestManager shared = null;
	
	/// <summary>
	/// Kind chosen by isRequestDone from the SocialScene flags; it keeps its previous value when
	/// none is raised.
	/// </summary>
	public ReqKind reqKind_ = ReqKind.none;
	/// <summary>
	/// Pending icon requests per list; each stays queued until its isRequestDone returns true,
	/// which Update checks every frame.
	/// </summary>
	public ArrayList pRequestArray_ = new ArrayList();
	public ArrayList pFollowerArray_ = new ArrayList();
	public ArrayList pSearchArray_ = new ArrayList();
	float fTime_;
	public WWW pRequest_;
	public float fRequestTime_;
	public RequestFriendIcon pRequestFriendIcon_;
	string sFriendMemberNo_;
	
	/// <summary>
	/// Static, so fetched pictures outlive this component; Start fills pArray_ only while it is
	/// still null.
	/// </summary>
	public static ArrayList pArray_;
	public static ArrayList pFollower_;
	public static ArrayList pSearch_;
	
	void Awake()
	{
		shared = this;
	}
	
	void Start()
	{	
		if(pArray_ == null)
		{
			getFriendPhoto();
		}
	}
	
	void Update()
	{

		// Loops over a copy because finished requests are removed from the original list inside
		// the loop, and removing from the list being enumerated would throw.
		ArrayList array = new ArrayList(this.pRequestArray_);
		foreach (RequestFriendIcon request in array)
		{
			bool flag = request.isRequestDone();
			if (flag)
			{
				this.pRequestArray_.Remove(request);
			}
		}
		ArrayList array2 = new ArrayList(this.pFollowerArray_);
		foreach (RequestFriendIcon request2 in array2)
		{
			bool flag2 = request2.isRequestDone();
			if (flag2)
			{
				this.pFollowerArray_.Remove(request2);
			}
		}
		ArrayList array3 = new ArrayList(this.pSearchArray_);
		foreach (RequestFriendIcon request3 in array3)
		{
			bool flag3 = request3.isRequestDone();
			if (flag3)
			{
				this.pSearchArray_.Remove(request3);
			}
		}
	}

	/// <summary>
	/// Follower pictures are fetched only once, while pFollower_ is null; getSearchList refetches
	/// on every call.
	/// </summary>
	public void getFollowerList()
	{
		if(pFollower_ == null)
		{
			getFollowerFriendPhoto();
		}
	}

	public void getSearchList()
	{
		getSearchFriendPhoto();
	}
	
	/// <summary>
	/// Resetting fTime_ restarts the timeout that isRequestDone counts for the new request.
	/// </summary>
	public WWW makeRequest(string sServerURL_, string sJ9Key_, string addURL, string addKey = "", string addVal = "")
	{
		fTime_ = 0;
		string url = addURL;
		WWWForm form = new WWWForm();
		url = sServerURL_ + url;
		
		form.AddField("j9key", sJ9Key_);
		
		// At most one extra field is posted, and only when addKey is non-empty, so the default
		// arguments add nothing.
		if(addKey != string.Empty)
		{
			form.AddField(addKey, addVal);
		}
		
		url = ToHtmlURL(url);
		WWW tempWWW = new WWW(url, form);
		
		// Flags are raised only when SocialScene exists and addURL equals one of these page names
		// exactly.
		if(SocialScene.shared != null)
		{
			if(addURL == "FriendInfo.aspx")
				SocialScene.shared.isFriendInfoRequestDo_ = true;
			else if(addURL == "SearchFriendWithUsernick.aspx")
				SocialScene.shared.isSearchRequestDo_ = true;
			else if(addURL == "FollowerInfo.aspx")
				SocialScene.shared.isFriendAddMeInfoRequestDo_ = true;
			else if(addURL == "RemoveFriend.aspx")
				SocialScene.shared.isDeleteRequestDo_ = true;
			else if(addURL == "AddFriendWithAccountID.aspx")
			{
				// Adding by account ID raises the search-side flag while a search or add-result
				// menu is open, and the follower-side flag from any other menu.
				if( SocialScene.shared.menu_ == Menu.SearchFriend ||
					SocialScene.shared.menu_ == Menu.SearchFail ||
					SocialScene.shared.menu_ == Menu.AddResult ||
					SocialScene.shared.menu_ == Menu.AddResultFail ||
					SocialScene.shared.menu_ == Menu.AddResultWait ||
					SocialScene.shared.menu_ == Menu.SearchWait)
					SocialScene.shared.isAddSearchRequestDo_ = true;
				else				
					SocialScene.shared.isAddFollowerRequestDo_ = true;
			}
		}
		return tempWWW;
	}

	/// <summary>
	/// Escapes spaces only, e.g. "Get Info.aspx" becomes "Get%20Info.aspx"; every other character
	/// is left unchanged.
	/// </summary>
	public string ToHtmlURL(string sURL)
	{
		string toReplace1 = " ";
		string newReplace1 = "%20";
		return sURL.Replace(toReplace1, newReplace1);
	}
	
	/// <summary>
	/// Poll once per frame with a WWW from makeRequest. Returns true only for a finished reply that
	/// counts as success. Pending, failed, timed-out and rejected requests all return false, so the
	/// caller cannot tell waiting from failure by the result alone.
	/// </summary>
	public bool isRequestDone(WWW pRequest_)
	{
		
		if(SocialScene.shared != null)
		{
			// The first raised flag in this order decides reqKind_. With both the add-search and
			// friend-info flags raised, for example, the add-search kind is handled and the other
			// flag stays up.
			if(SocialScene.shared.isAddSearchRequestDo_)
				reqKind_ = ReqKind.addResearch;
			else if(SocialScene.shared.isAddFollowerRequestDo_)
				reqKind_ = ReqKind.addFollower;
			else if(SocialScene.shared.isDeleteRequestDo_)
				reqKind_ = ReqKind.deleteFriend;
			else if(SocialScene.shared.isFriendAddMeInfoRequestDo_)		
				reqKind_ = ReqKind.infoFollower;
			else if(SocialScene.shared.isSearchRequestDo_)		
				reqKind_ = ReqKind.infoResearch;
			else if(SocialScene.shared.isFriendInfoRequestDo_)		
				reqKind_ = ReqKind.infoFriend;
			else if(SocialScene.shared.isAddRequestDo_)		
				reqKind_ = ReqKind.addFriend;
		}
		// fTime_ grows only while this method is being called, so the timeout below measures
		// polling time on one timer for all requests.
		fTime_ += Time.deltaTime;
		if(pRequest_ != null)
		{
			if(pRequest_.isDone)
			{
				if(pRequest_.error == null)
				{		
					// A finished reply first lowers the in-progress flag for its kind on
					// SocialScene, and for add and delete kinds also on FriendListUI.
					switch(reqKind_)
					{
					case ReqKind.addResearch:
						SocialScene.shared.isAddSearchRequestDo_ = false;
						FriendListUI.shared.isAddSearchRequestDo_ = false;
						break;
					case ReqKind.addFollower:	
						SocialScene.shared.isAddFollowerRequestDo_ = false;
						FriendListUI.shared.isAddFollowerRequestDo_ = false;
						break;
					case ReqKind.deleteFriend:
						SocialScene.shared.isDeleteRequestDo_ = false;
						FriendListUI.shared.isDeleteRequestDo_ = false;
						break;
					case ReqKind.infoFollower:
						SocialScene.shared.isFriendAddMeInfoRequestDo_ = false;					
						break;
					case ReqKind.infoResearch:
						SocialScene.shared.isSearchRequestDo_ = false;	
						break;
					case ReqKind.infoFriend:
						SocialScene.shared.isFriendInfoRequestDo_ = false;	
						break;
					case ReqKind.addFriend:
						SocialScene.shared.isAddRequestDo_ = false;	
						break;
					}

					// Plain substring checks on the raw text: a reply with "OK" anywhere, or with
					// both "bResult" and ":true", counts as success.
					if( pRequest_.text.Contains("OK") || 
						( pRequest_.text.Contains("bResult") && pRequest_.text.Contains(":true") ))
					{	
						fTime_ = 0;
						return true;
					} 
					else
					{
						fTime_ = 0;
											
						// Rejections move SocialScene to a menu per kind; add-search and
						// follower-info leave menu_ as it is, and add-follower always returns to
						// the list view.
						switch(reqKind_)
						{
						case ReqKind.addResearch:
							if(pRequest_.text.Contains("Already"))
							{
							return false;
							}
							break;
						case ReqKind.addFollower:
							SocialScene.shared.menu_ = Menu.ViewList;
							if(pRequest_.text.Contains("Already"))
							{
								return false;
							}
							break;
						case ReqKind.deleteFriend:

							SocialScene.shared.menu_ = Menu.ViewList;
						break;
						case ReqKind.infoFollower:
						break;
						case ReqKind.infoResearch:
						
							SocialScene.shared.menu_ = Menu.SearchFail;
						break;
						case ReqKind.infoFriend:
							SocialScene.shared.menu_ = Menu.ViewList;

						break;
						case ReqKind.addFriend:
							// Checked in this order, so a reply containing both "email" and
							// "Already" picks the no-mail menu; a reply matching none leaves menu_
							// unchanged.
							if(pRequest_.text.Contains("email"))
							{
								SocialScene.shared.menu_ = Menu.AddByMailFailNoMail;
							}
							else if(pRequest_.text.Contains("Already"))
							{
								SocialScene.shared.menu_ = Menu.AddByMailFailDuplicated;
							}
							else if(pRequest_.text.Contains("you"))
							{
								SocialScene.shared.menu_ = Menu.AddByMailFailItIsYou;
							}
						break;
						}
					}
				} else
				{
					// A transport error shows ConnectFail and resets fTime_ but does not lower the
					// in-progress flag for its kind.
					print("error : " + pRequest_.error);
	
					if(SocialScene.shared != null)
						SocialScene.shared.menu_ = Menu.ConnectFail;
					
					fTime_ = 0;
					return false;
				}
			} else if(!pRequest_.isDone && fTime_ > 10)
			{
				// After more than 10 polled seconds without completion, the flag is lowered and
				// ConnectFail is shown; the WWW itself is not disposed here.
				switch(reqKind_)
						{
						case ReqKind.addResearch:
							SocialScene.shared.isAddSearchRequestDo_ = false;
						FriendListUI.shared.isAddSearchRequestDo_ = false;
							break;
						case ReqKind.addFollower:	
							SocialScene.shared.isAddFollowerRequestDo_ = false;
						FriendListUI.shared.isAddFollowerRequestDo_ = false;
							break;
						case ReqKind.deleteFriend:
							SocialScene.shared.isDeleteRequestDo_ = false;
						FriendListUI.shared.isDeleteRequestDo_ = false;
							break;
						case ReqKind.infoFollower:
							SocialScene.shared.isFriendAddMeInfoRequestDo_ = false;					
							break;
						case ReqKind.infoResearch:
							SocialScene.shared.isSearchRequestDo_ = false;	
							break;
						case ReqKind.infoFriend:
							SocialScene.shared.isFriendInfoRequestDo_ = false;	
							break;
						case ReqKind.addFriend:
							SocialScene.shared.isAddRequestDo_ = false;	
							break;
						}
							
				SocialScene.shared.menu_ = Menu.ConnectFail;
				fTime_ = 0;
				return false;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Static pArray_ is only appended to here, unlike pSearch_ in getSearchFriendPhoto, which is
	/// cleared first.
	/// </summary>
	public void getFriendPhoto()
	{	
		if(pArray_ == null)
		{
			pArray_ = new ArrayList();
		}
		
		foreach(FriendInfo _Friend in FriendManager.shared.pFriendInfos_)
		{
			// Friends without an image hash get no entry. Hashes "1" to "6" take a built-in
			// ImageCropManager texture at once; any other hash is fetched from GetIconImage.aspx
			// and added later by checkRequest.
			if(!GUIManager.IsNullString(_Friend.sImageHash_))
			{
				if(_Friend.sImageHash_ == "1")
				{
					FriendInfo pFriend = new FriendInfo();
					pFriend.sMemberNo_ = _Friend.sMemberNo_;
					pFriend.pPhoto_ = ImageCropManager.shared.pImage01_.guiStyle.normal.background;
					pArray_.Add(pFriend);
				} else
				if(_Friend.sImageHash_ == "2")
				{
					FriendInfo pFriend = new FriendInfo();
					pFriend.sMemberNo_ = _Friend.sMemberNo_;
					pFriend.pPhoto_ = ImageCropManager.shared.pImage02_.guiStyle.normal.background;
					pArray_.Add(pFriend);
				}
				else
				if(_Friend.sImageHash_ == "3")
				{
					FriendInfo pFriend = new FriendInfo();
					pFriend.sMemberNo_ = _Friend.sMemberNo_;
					pFriend.pPhoto_ = ImageCropManager.shared.pImage03_.guiStyle.normal.background;
					pArray_.Add(pFriend);
				}
				else
				if(_Friend.sImageHash_ == "4")
				{
					FriendInfo pFriend = new FriendInfo();
					pFriend.sMemberNo_ = _Friend.sMemberNo_;
					pFriend.pPhoto_ = ImageCropManager.shared.pImage04_.guiStyle.normal.background;
					pArray_.Add(pFriend);
				}
				else
				if(_Friend.sImageHash_ == "5")
				{
					FriendInfo pFriend = new FriendInfo();
					pFriend.sMemberNo_ = _Friend.sMemberNo_;
					pFriend.pPhoto_ = ImageCropManager.shared.pImage05_.guiStyle.normal.background;
					pArray_.Add(pFriend);
				}
				else
				if(_Friend.sImageHash_ == "6")
				{
					FriendInfo pFriend = new FriendInfo();
					pFriend.sMemberNo_ = _Friend.sMemberNo_;
					pFriend.pPhoto_ = ImageCropManager.shared.pImage06_.guiStyle.normal.background;
					pArray_.Add(pFriend);
				}
				else
				{
					string url = LoadingManager.sServerURL_ + "GetIconImage.aspx";
					WWWForm form = new WWWForm();					
					form.AddField("j9key", PlayerManager.shared.sJ9Key_);	
					form.AddField("imagehash", _Friend.sImageHash_);
				
					// Type 1 sends the reply to checkRequest; the member number ties the decoded
					// image back to this friend.
					pRequestArray_.Add(new RequestFriendIcon(url, form, _Friend.sMemberNo_, 1));
				}	
			}	
		}
		
	}
	
	/// <summary>
	/// Follower counterpart of getFriendPhoto over SocialScene.userInfo_.cUserFriendAddMeList_. It
	/// stores Friend_Database entries in pFollower_ and sends other hashes through type 2 requests
	/// to checkFollowerRequest.
	/// </summary>
	public void getFollowerFriendPhoto()
	{	
		if(pFollower_ == null)
		{
			pFollower_ = new ArrayList();
		}
		
		foreach(Friend_Database _Friend in SocialScene.userInfo_.cUserFriendAddMeList_)
		{
			if(!GUIManager.IsNullString(_Friend.sImageHash_))
			{
				if(_Friend.sImageHash_ == "1")
				{
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage01_.guiStyle.normal.background;
					pFollower_.Add(pFriend);
				} 
				else if(_Friend.sImageHash_ == "2")
				{
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage02_.guiStyle.normal.background;
					pFollower_.Add(pFriend);
				}
				else if(_Friend.sImageHash_ == "3")
				{				
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage03_.guiStyle.normal.background;
					pFollower_.Add(pFriend);
				}
				else if(_Friend.sImageHash_ == "4")
				{
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage04_.guiStyle.normal.background;
					pFollower_.Add(pFriend);
				}
				else if(_Friend.sImageHash_ == "5")
				{
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage05_.guiStyle.normal.background;
					pFollower_.Add(pFriend);
				}
				else if(_Friend.sImageHash_ == "6")
				{
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage06_.guiStyle.normal.background;
					pFollower_.Add(pFriend);
				}
				else
				{
					string url = LoadingManager.sServerURL_ + "GetIconImage.aspx";
					WWWForm form = new WWWForm();					
					form.AddField("j9key", PlayerManager.shared.sJ9Key_);	
					form.AddField("imagehash", _Friend.sImageHash_);
				
					pFollowerArray_.Add(new RequestFriendIcon(url, form, _Friend.getUserID(), 2));
				}	
			}	
		}
		
	}
	
	/// <summary>
	/// Search counterpart, rebuilt on every call: pSearch_ is emptied first so only the current
	/// cSearchResult_ is listed, and unknown hashes use type 3 requests answered by
	/// checkSearchRequest.
	/// </summary>
	public void getSearchFriendPhoto()
	{	
		if(pSearch_ == null)
		{
			pSearch_ = new ArrayList();
		} else
		{
			pSearch_.Clear();	
		}
		
		foreach(Friend_Database _Friend in SocialScene.shared.cSearchResult_)
		{
			if(!GUIManager.IsNullString(_Friend.sImageHash_))
			{
				if(_Friend.sImageHash_ == "1")
				{
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage01_.guiStyle.normal.background;
					pSearch_.Add(pFriend);
				} 
				else if(_Friend.sImageHash_ == "2")
				{
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage02_.guiStyle.normal.background;
					pSearch_.Add(pFriend);
				}
				else if(_Friend.sImageHash_ == "3")
				{				
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage03_.guiStyle.normal.background;
					pSearch_.Add(pFriend);
				}
				else if(_Friend.sImageHash_ == "4")
				{
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage04_.guiStyle.normal.background;
					pSearch_.Add(pFriend);
				}
				else if(_Friend.sImageHash_ == "5")
				{
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage05_.guiStyle.normal.background;
					pSearch_.Add(pFriend);
				}
				else if(_Friend.sImageHash_ == "6")
				{
					Friend_Database pFriend = new Friend_Database();
					pFriend.setUserID(_Friend.getUserID());
					pFriend.pTexture = ImageCropManager.shared.pImage06_.guiStyle.normal.background;
					pSearch_.Add(pFriend);
				}
				else
				{
					string url = LoadingManager.sServerURL_ + "GetIconImage.aspx";
					WWWForm form = new WWWForm();					
					form.AddField("j9key", PlayerManager.shared.sJ9Key_);	
					form.AddField("imagehash", _Friend.sImageHash_);
				
					pSearchArray_.Add(new RequestFriendIcon(url, form, _Friend.getUserID(), 3));
				}	
			}	
		}
		
	}
		
	/// <summary>
	/// Decodes a reply whose J9Aqua root holds an IconInfo element with a Base64 iconimage
	/// attribute; LoadImage replaces the 80x80 placeholder size with the decoded image's own size.
	/// </summary>
	public void checkSearchRequest(string sText, string sMemberNo)
	{
		XmlDocument xml = new XmlDocument();
		// A null XmlResolver keeps the parser from fetching external resources such as DTDs.
		xml.XmlResolver = null;
		xml.LoadXml(sText);
		XmlNode Node = xml["J9Aqua"]["IconInfo"];
		string base64Image = Node.Attributes["iconimage"].Value;	
		Texture2D newImage = new Texture2D(80,80);
		byte[] imageBytes = System.Convert.FromBase64String(base64Image);		
		newImage.LoadImage(imageBytes);
		
		// One entry is appended per matching result, so a member listed twice gets two entries
		// sharing one texture.
		foreach(Friend_Database _Frind in SocialScene.shared.cSearchResult_)
		{
			if(_Frind.getUserID() == sMemberNo)
			{
				Friend_Database pFriend = new Friend_Database();
				pFriend.setUserID(_Frind.getUserID());
				pFriend.pTexture = newImage;
				pSearch_.Add(pFriend);
			}
		}
			
		Social_RequestManager.shared.fRequestTime_ = 0;
	}
	
	/// <summary>
	/// Same decoding as checkSearchRequest, but matches followers and appends to pFollower_.
	/// </summary>
	public void checkFollowerRequest(string sText, string sMemberNo)
	{
		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;
		xml.LoadXml(sText);
		XmlNode Node = xml["J9Aqua"]["IconInfo"];
		string base64Image = Node.Attributes["iconimage"].Value;	
		Texture2D newImage = new Texture2D(80,80);
		byte[] imageBytes = System.Convert.FromBase64String(base64Image);		
		newImage.LoadImage(imageBytes);
			
		foreach(Friend_Database _Frind in SocialScene.userInfo_.cUserFriendAddMeList_)
		{
			if(_Frind.getUserID() == sMemberNo)
			{
				Friend_Database pFriend = new Friend_Database();
				pFriend.setUserID(_Frind.getUserID());
				pFriend.pTexture = newImage;
				pFollower_.Add(pFriend);
			}
		}
		
			
		Social_RequestManager.shared.fRequestTime_ = 0;
	}
	
	/// <summary>
	/// Type 1 handler: appends a FriendInfo holding the member number and decoded photo to pArray_
	/// for each friend in FriendManager.shared.pFriendInfos_ with that number.
	/// </summary>
	public void checkRequest(string sText, string sMemberNo)
	{
		XmlDocument xml = new XmlDocument();
		xml.XmlResolver = null;
		xml.LoadXml(sText);
		XmlNode Node = xml["J9Aqua"]["IconInfo"];
		string base64Image = Node.Attributes["iconimage"].Value;	
		Texture2D newImage = new Texture2D(80,80);
		byte[] imageBytes = System.Convert.FromBase64String(base64Image);		
		newImage.LoadImage(imageBytes);
		
		foreach(FriendInfo friend in FriendManager.shared.pFriendInfos_)
		{
			if(friend.sMemberNo_ == sMemberNo)
			{
				FriendInfo pFriend = new FriendInfo();
				pFriend.sMemberNo_ = friend.sMemberNo_;
				pFriend.pPhoto_ = newImage;
				pArray_.Add(pFriend);
			}
		}
			
		Social_RequestManager.shared.fRequestTime_ = 0;
	}
}
