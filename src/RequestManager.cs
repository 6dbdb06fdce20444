/*
 * Queues web requests for the server and drops each one once it reports done. A second queue holds
 * a RequestTemp for every Request, in the same order, so that pending work can be written to a
 * file. Every add method escapes the URL, then enqueues a Request node in pRequests_ and a
 * matching RequestTemp node in pRequestsTemp_. Update watches the front of pRequests_ and, once
 * its isOK() is true, dequeues it along with the front of the second queue. On pause or quit, fish
 * and food updates are queued first, then the second queue is saved through J9Crypt.EncryptAES.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// RequestManager is the manager for request sending to web page.
/// It has LinkedQueue that stacks request and sends one by one.
/// </summary>
public class RequestManager : MonoBehaviour
{
    /// <summary>
    /// Raised by setRequestSent and lowered by setRequestDone. Both also zero fRequestTimer_.
    /// </summary>
    public bool bRequestSent_ = false;
    private float fRequestTimer_ = 0f;

    /// <summary>
    /// When true and the queue is empty, Update removes the native indicator view and clears this
    /// flag.
    /// </summary>
    public bool bPopupDialogVisible_ = false;
    public bool bIndicatorRequest_ = false;
    public bool bRedo_ = false;

    /// <summary>
    /// Only its front is checked, so entries leave strictly in insertion order.
    /// </summary>
    public LinkedQueue pRequests_ = new LinkedQueue();
    /// <summary>
    /// Holds one RequestTemp per Request in pRequests_, in the same order. This queue is what gets
    /// written to the save file.
    /// </summary>
    public LinkedQueueTemp pRequestsTemp_ = new LinkedQueueTemp();

    /// <summary>
    /// When false, Update stops dequeuing and leaves the indicator flag alone, but the empty-queue
    /// popup cleanup still runs.
    /// </summary>
    public bool bUpdateRequestQueue_ = true;

    ///////////////////////////////////////////////////////////////////////////
    // singleton variable
    ///////////////////////////////////////////////////////////////////////////
	public static RequestManager shared = null;
	






    ///////////////////////////////////////////////////////////////////////////
    // Awake, Start, Update
	///////////////////////////////////////////////////////////////////////////
    void Awake()
    {
		// Skips Unity's OnGUI layout pass for this component.
		useGUILayout = false;
		// Assigned in Awake so other components can reach the instance from their Start.
		shared = this;
    }
	

    void Start()
    {
    }


    /// <summary>
    /// Queues final fish and food updates, then writes what is still in the second queue to a
    /// per-player file before exit.
    /// </summary>
    void OnApplicationQuit()
    {
        // Sent only when fish data exists. The same token goes into the form and into the argument
        // string.
        if (FishManager.shared.pJson != null) {
            string sUrlString = "UpdateFishWithJson.aspx";            
				WWWForm pForm = new WWWForm();        	
				pForm.AddField("j9key", PlayerManager.shared.sJ9Key_);
				pForm.AddField("jsontoken", FishManager.shared.sJsonUpdateFishData_);
				// A query-string copy of the form fields, passed in as the request's argument
				// text.
				string sUrl = "?j9key=" + PlayerManager.shared.sJ9Key_ + "&jsontoken=" + FishManager.shared.sJsonUpdateFishData_;
        	
        	RequestManager.shared.addRequest(sUrlString, pForm, sUrl);
		}

		if (PlayerManager.shared.pFoodJson_ != null){
			string sUrlString = "UpdateFoodWithJson.aspx";
				WWWForm pForm = new WWWForm();          	
				pForm.AddField("j9key", PlayerManager.shared.sJ9Key_);
				pForm.AddField("jsontoken", PlayerManager.shared.sJsonUpdateFoodData_);
				string sUrl = "?j9key=" + PlayerManager.shared.sJ9Key_ + "&jsontoken=" + PlayerManager.shared.sJsonUpdateFoodData_;
			
			RequestManager.shared.addRequest(sUrlString, pForm, sUrl);
		}
        
        // Runs after the fish and food requests are queued and before the queue is written out.
        PlayerManager.shared.sendRequestUpdatePlayerInfo();



        /////////////////////////////////// SAVE PENDING REQUESTS TO LOCAL XML WHEN EXIT
        string sPath = Application.persistentDataPath + "/" + PlayerManager.shared.sPlayerNickname_ + "request.xml";    

        ////////////////////////////////////////////////////// 
        StreamWriter pWriter = System.IO.File.CreateText(sPath); //새로 생성을 하기위한 클래스

        //////////////////////////////////////////////////////
        int nSize = RequestManager.shared.pRequestsTemp_.getSize();
        // Only its length is used. The count is fixed before the loop starts removing entries.
        string[] str = new string[nSize];
            
        // Saved text is one line per pending request: that request's sURL_ followed by its
        // sFormAgument_.
        string sBuf = string.Empty;

        for (int i = 0; i < str.Length; i++)
        {
            sBuf += RequestManager.shared.pRequestsTemp_.getFront().getData().sURL_ +
                    RequestManager.shared.pRequestsTemp_.getFront().getData().sFormAgument_ + "\n";

            // Quit drains the queue. For example, three pending requests give three lines and
            // leave it empty.
            RequestManager.shared.pRequestsTemp_.dequeue();
        }
        //////////////////////////////////////////////////////

        // REFRESH SEQUENCE NUMBER
        if (LoginManager.iSequence_ > 200000)
        {   LoginManager.iSequence_ -= 100000;  }
        // Once the sequence passes 200000 it drops by 100000 (200001 becomes 100001) before being
        // stored.
        PlayerPrefs.SetInt("SequenceCount", LoginManager.iSequence_);

        //////////////////////////////////////////////////////
        string str2 = "j9encrypted\n" + J9Crypt.EncryptAES(sBuf);

        // The file holds a plain header line, then the encrypted buffer. CreateText replaced any
        // earlier save at this path.
        pWriter.Write(str2);
        pWriter.Close();
    }

    /// <summary>
    /// Does the same save as on quit, but the second queue is cycled rather than drained, so its
    /// entries survive the pause.
    /// </summary>
    void OnApplicationPause()
    {
        if (FishManager.shared.pJson != null) {
            string sUrlString = "UpdateFishWithJson.aspx";
            WWWForm pForm = new WWWForm();
            pForm.AddField("j9key", PlayerManager.shared.sJ9Key_);
			pForm.AddField("jsontoken", FishManager.shared.sJsonUpdateFishData_);
			
			string sUrl = "?j9key=" + PlayerManager.shared.sJ9Key_ + "&jsontoken=" + FishManager.shared.sJsonUpdateFishData_;
			
            RequestManager.shared.addRequest(sUrlString, pForm, sUrl);
        }

        if (PlayerManager.shared.pFoodJson_ != null) {
            string sUrlString = "UpdateFoodWithJson.aspx";
			WWWForm pForm = new WWWForm();          	
			pForm.AddField("j9key", PlayerManager.shared.sJ9Key_);
			pForm.AddField("jsontoken", PlayerManager.shared.sJsonUpdateFoodData_);
			
			string sUrl = "?j9key=" + PlayerManager.shared.sJ9Key_ + "&jsontoken=" + PlayerManager.shared.sJsonUpdateFoodData_;
			RequestManager.shared.addRequest(sUrlString, pForm, sUrl);
		}
        
        PlayerManager.shared.sendRequestUpdatePlayerInfo();



        /////////////////////////////////// SAVE PENDING REQUESTS TO LOCAL XML WHEN PAUSED
        string sPath = Application.persistentDataPath + "/" + PlayerManager.shared.sPlayerNickname_ + "request.xml";


        ////////////////////////////////////////////////////// 
        StreamWriter pWriter = System.IO.File.CreateText(sPath); //새로 생성을 하기위한 클래스

        //////////////////////////////////////////////////////
        int nSize = RequestManager.shared.pRequestsTemp_.getSize();
        string[] str = new string[nSize];

        string sBuf = string.Empty;

        for (int i = 0; i < str.Length; i++)
        {
            sBuf += RequestManager.shared.pRequestsTemp_.getFront().getData().sURL_ +
                    RequestManager.shared.pRequestsTemp_.getFront().getData().sFormAgument_ + "\n";

            // A new node with the front's data goes to the rear before the front is removed. After
            // nSize passes, each entry has moved through once and the order is unchanged.
            RequestManager.shared.pRequestsTemp_.enqueue(new NodeTemp(RequestManager.shared.pRequestsTemp_.getFront().getData()));
            RequestManager.shared.pRequestsTemp_.dequeue();
        }
        //////////////////////////////////////////////////////

        // REFRESH SEQUENCE NUMBER
        if (LoginManager.iSequence_ > 200000)
        {   LoginManager.iSequence_ -= 100000;  }
        PlayerPrefs.SetInt("SequenceCount", LoginManager.iSequence_);

        //////////////////////////////////////////////////////
        string str2 = "j9encrypted\n" + J9Crypt.EncryptAES(sBuf);

        pWriter.Write(str2);
        pWriter.Close();
    }


    /// <summary>
    /// Advances at most one request per frame. The front is dequeued only after its isOK() returns
    /// true.
    /// </summary>
    void Update()
    {
        // Hides the native indicator once nothing remains queued.
        if (bPopupDialogVisible_ && pRequests_.isEmpty())
        {
            Plugin.RemoveIndicatorView();
            bPopupDialogVisible_ = false;
        }

        if (bUpdateRequestQueue_)
        {
            // front가 존재하지 않을때 (요청할 네트워크가 없을때) indicator가 보여서는 안됨
            if (!(pRequests_.isEmpty()))
            {
                // indicator를 띄움
                AquaringManager.shared.bIndicatorRequest_ = true;

                // Removing the second queue's front at the same time keeps both queues aligned.
                // The emptiness check skips that dequeue when the second queue holds nothing.
                if ((pRequests_.getFront().getData().isOK()))
                {
                    pRequests_.dequeue();
                    if (!pRequestsTemp_.isEmpty())
                    {
                        pRequestsTemp_.dequeue();
                    }
                }
            }
            else
            {
                // No requests are pending, so the indicator flag is cleared.
                AquaringManager.shared.bIndicatorRequest_ = false;
            }
        }
    }








    ///////////////////////////////////////////////////////////////////////////
    // method
    ///////////////////////////////////////////////////////////////////////////
    public void addRequest(string sURL)
    {
        // Each add method escapes spaces first, so both queues store the same encoded URL.
        sURL = ToHtmlURL(sURL);

        Node newNode = new Node(new Request(sURL));
        pRequests_.enqueue(newNode);

        // The RequestTemp is enqueued right after its Request, keeping the one-to-one order
        // between the queues.
        NodeTemp newNodeTemp = new NodeTemp(new RequestTemp(sURL));
        pRequestsTemp_.enqueue(newNodeTemp);
    }

	public void addRequest(string sURL, WWWForm pForm, string sArgument)
    {
		sURL = ToHtmlURL(sURL);
		
        Node newNode = new Node(new Request(sURL, pForm, sArgument));
        pRequests_.enqueue(newNode);

        NodeTemp newNodeTemp = new NodeTemp(new RequestTemp(sURL, pForm, sArgument));
        pRequestsTemp_.enqueue(newNodeTemp);
    }
	
	/// <summary>
	/// Like the form overload, but iReturnType_ is copied onto both the Request and its
	/// RequestTemp.
	/// </summary>
	public void addRequest(string sURL, WWWForm pForm, string sArgument, int iReturnType)
    {
		sURL = ToHtmlURL(sURL);
		
        Request tempRequest = new Request(sURL, pForm, sArgument);
        tempRequest.iReturnType_ = iReturnType;

        Node newNode = new Node(tempRequest);
        pRequests_.enqueue(newNode);

        RequestTemp tempRequestTemp = new RequestTemp(sURL, pForm, sArgument);
        tempRequestTemp.iReturnType_ = iReturnType;

        NodeTemp newNodeTemp = new NodeTemp(tempRequestTemp);
        pRequestsTemp_.enqueue(newNodeTemp);
    }


	/// <summary>
	/// Returns the queued Request so the caller can follow that exact object.
	/// </summary>
	public Request addRequestNickname(string sURL, WWWForm pForm, string sArgument)
    {
		sURL = ToHtmlURL(sURL);
		
		Request tempRequest = new Request(sURL, pForm, sArgument);
        Node newNode = new Node(tempRequest);
        pRequests_.enqueue(newNode);
		
		RequestTemp tempRequestTemp = new RequestTemp(sURL, pForm, sArgument);
		NodeTemp newNodeTemp = new NodeTemp(tempRequestTemp);
		pRequestsTemp_.enqueue(newNodeTemp);
		
		return tempRequest;
    }


    /// <summary>
    /// The GameObject and action name travel with the request. The returned Request is the one held
    /// in pRequests_.
    /// </summary>
    public Request addRequest(string sURL, GameObject pDelegate, string sAction)
    {
		sURL = ToHtmlURL(sURL);
		
        Request tempRequest = new Request(sURL, pDelegate, sAction);
        Node newNode = new Node(tempRequest);
        pRequests_.enqueue(newNode);

        RequestTemp tempRequestTemp = new RequestTemp(sURL, pDelegate, sAction);
        NodeTemp newNodeTemp = new NodeTemp(tempRequestTemp);
        pRequestsTemp_.enqueue(newNodeTemp);

        return tempRequest;
    }

	
	public Request addExternalRequest(string sURL, GameObject pDelegate, string sAction)
    {
		sURL = ToHtmlURL(sURL);
		
        // The trailing true is passed to both constructors. The external image methods pass the
        // same flag.
        Request tempRequest = new Request(sURL, pDelegate, sAction, true);
        Node newNode = new Node(tempRequest);
        pRequests_.enqueue(newNode);

        RequestTemp tempRequestTemp = new RequestTemp(sURL, pDelegate, sAction, true);
        NodeTemp newNodeTemp = new NodeTemp(tempRequestTemp);
        pRequestsTemp_.enqueue(newNodeTemp);

        return tempRequest;
    }

    public Request addExternalImageRequest(string sURL, GameObject pDelegate, string sAction)
    {
		sURL = ToHtmlURL(sURL);
		
        Request tempRequest = new Request(sURL, pDelegate, sAction, true);
        // Return type 1 is set on both copies. The overload with an ID uses 3, and the form-and-ID
        // overloads use 2.
        tempRequest.iReturnType_ = 1;
		
        Node newNode = new Node(tempRequest);
        pRequests_.enqueue(newNode);

        RequestTemp tempRequestTemp = new RequestTemp(sURL, pDelegate, sAction, true);
        tempRequestTemp.iReturnType_ = 1;

        NodeTemp newNodeTemp = new NodeTemp(tempRequestTemp);
        pRequestsTemp_.enqueue(newNodeTemp);

        return tempRequest;
    }
	
	public Request addExternalImageRequest(string sURL, GameObject pDelegate, string sID, string sAction)
    {
		sURL = ToHtmlURL(sURL);
		
        Request tempRequest = new Request(sURL, pDelegate, sID, sAction, true);
        tempRequest.iReturnType_ = 3;
		
        Node newNode = new Node(tempRequest);
        pRequests_.enqueue(newNode);

        RequestTemp tempRequestTemp = new RequestTemp(sURL, pDelegate, sID, sAction, true);
        tempRequestTemp.iReturnType_ = 3;

        NodeTemp newNodeTemp = new NodeTemp(tempRequestTemp);
        pRequestsTemp_.enqueue(newNodeTemp);

        return tempRequest;
    }

    public Request addRequest(string sURL, WWWForm pForm, GameObject pDelegate, string sID, string sAction, string sArgument)
    {
		sURL = ToHtmlURL(sURL);
		
        Request tempRequest = new Request(sURL, pForm, pDelegate, sID, sAction, sArgument);
        tempRequest.iReturnType_ = 2;
        
		Node newNode = new Node(tempRequest);
        pRequests_.enqueue(newNode);

        RequestTemp tempRequestTemp = new RequestTemp(sURL, pForm, pDelegate, sID, sAction, sArgument);
        tempRequestTemp.iReturnType_ = 2;

        NodeTemp newNodeTemp = new NodeTemp(tempRequestTemp);
        pRequestsTemp_.enqueue(newNodeTemp);

        return tempRequest;
    }
	//added for friendPic
	public Request addRequestFriendInfo(string sURL, WWWForm pForm, GameObject pDelegate, string sID, string sAction, bool bFriend)
    {
		// Same as the overload above, except a bFriend flag replaces the argument string. The
		// return type stays 2.
		sURL = ToHtmlURL(sURL);
		
        Request tempRequest = new Request(sURL, pForm, pDelegate, sID, sAction, bFriend);
        tempRequest.iReturnType_ = 2;
        
		Node newNode = new Node(tempRequest);
        pRequests_.enqueue(newNode);

        RequestTemp tempRequestTemp = new RequestTemp(sURL, pForm, pDelegate, sID, sAction, bFriend);
        tempRequestTemp.iReturnType_ = 2;

        NodeTemp newNodeTemp = new NodeTemp(tempRequestTemp);
        pRequestsTemp_.enqueue(newNodeTemp);

        return tempRequest;
    }

    public Request addRequest(string sURL, WWWForm pForm, GameObject pDelegate, string sID, string sAction, string sArgument, bool bFriendImage)
    {
		sURL = ToHtmlURL(sURL);
		
        Request tempRequest = new Request(sURL, pForm, pDelegate, sID, sAction, sArgument);
        // The return type comes from Cons.GET_FRIEND_PHOTO_RETURN_TYPE instead of 2, on both
        // copies.
        tempRequest.iReturnType_ = Cons.GET_FRIEND_PHOTO_RETURN_TYPE;
        
		Node newNode = new Node(tempRequest);
        pRequests_.enqueue(newNode);

        RequestTemp tempRequestTemp = new RequestTemp(sURL, pForm, pDelegate, sID, sAction, sArgument);
        tempRequestTemp.iReturnType_ = Cons.GET_FRIEND_PHOTO_RETURN_TYPE; 

        NodeTemp newNodeTemp = new NodeTemp(tempRequestTemp);
        pRequestsTemp_.enqueue(newNodeTemp);

        return tempRequest;
    }

    /// <summary>
    /// No return type is set here, so both copies keep their classes' default.
    /// </summary>
    public Request addRequest(string sURL, WWWForm pForm, GameObject pDelegate, string sAction, string sArgument)
    {
		sURL = ToHtmlURL(sURL);
		
        Request tempRequest = new Request(sURL, pForm, pDelegate, sAction, sArgument);
        Node newNode = new Node(tempRequest);
        pRequests_.enqueue(newNode);

        RequestTemp tempRequestTemp = new RequestTemp(sURL, pForm, pDelegate, sAction, sArgument);
        NodeTemp newNodeTemp = new NodeTemp(tempRequestTemp);
        pRequestsTemp_.enqueue(newNodeTemp);

        return tempRequest;
    }

    /// <summary>
    /// Escapes only spaces: Get Fish.aspx becomes Get%20Fish.aspx. Other characters pass through
    /// unchanged, and a null URL throws NullReferenceException.
    /// </summary>
    public static string ToHtmlURL(string sURL)
    {
        return sURL.Replace(" ", "%20");
    }
    
	/// <summary>
	/// Marks a request as in flight and restarts fRequestTimer_. Only these two setters write the
	/// timer.
	/// </summary>
	public void setRequestSent()
    {
        bRequestSent_ = true;
        fRequestTimer_ = 0f;
    }

    
	public void setRequestDone()
    {
        bRequestSent_ = false;
        fRequestTimer_ = 0f;
    }
}
