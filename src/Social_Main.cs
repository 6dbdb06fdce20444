/*
 * Singleton that starts a friend-info request to the server and counts the friends in its XML
 * reply.
 */
using System.Xml;
using UnityEngine;

public class Social_Main : MonoBehaviour
{
	public static Social_Main shared = null ;
	
	public GameObject SocialSceneObject;
	GameObject SocialRequestObject;
	public int FriendNum_;
	WWW pRequest_;	
	public bool isRequestDo_;

	public Social_Main()
	{
	}

	private void Awake()
	{
		Social_Main.shared = this;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnGUI()
	{
	}

	public void SocialFriendCheck()
	{
		if(this.SocialRequestObject == null)
		{
			this.SocialRequestObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("FriendRequestObject"));
		}
		string value = PlayerPrefs.GetString("J9Key") ;	
		// The WWW is kept in pRequest_ for friendsCount, which reads its text and so needs the
		// request finished first.
		this.pRequest_ = Social_RequestManager.shared.makeRequest(LoadingManager.sServerURL_, value, "FriendInfo.aspx?j9key", string.Empty, string.Empty);
	}

	public int friendsCount()
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(this.pRequest_.text);
		// Counts the child nodes of Friends under the J9Aqua root, e.g. three friend nodes give 3.
		return xmlDocument["J9Aqua"]["Friends"].ChildNodes.Count ;
	}

	public void ShowFriendWindow()
	{
	}
}
