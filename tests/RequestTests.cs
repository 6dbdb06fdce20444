/*
 * Drives RequestManager's queue one Update at a time against a LoopbackServer on this machine, and
 * checks how each reply is passed on. A reply reaches a receiver method as text, as an ArrayList
 * of an extra argument and the text, or as a decoded texture, or it is parsed into
 * HistoryManager's gift lists. The constructor points LoadingManager at the server and builds the
 * components, and Dispose stops the server and unloads the scene. J9CryptTests checks the AES
 * helpers on their own.
 */
using System.Collections;
using UnityEngine;
using Xunit;

/// A receiver of queued replies, as the game's managers are.
public class ReplyReceiver : MonoBehaviour
{
	/// <summary>
	/// Every kind of reply lands in this one list in arrival order, so the tests can check both
	/// count and order.
	/// </summary>
	public ArrayList pGot_ = new ArrayList();

	public void gotText(string s) { pGot_.Add(s); }
	public void gotPair(ArrayList a) { pGot_.Add(a); }
	public void gotTexture(Texture2D t) { pGot_.Add(t); }
}

/// RequestManager's queue with the Request it holds, against a server on this machine.
[Collection("engine")]
public class RequestTests : System.IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own server and its own
	/// replies set with reply.
	/// </summary>
	private readonly LoopbackServer pServer_ = new LoopbackServer();
	private readonly RequestManager pManager_;
	private readonly ReplyReceiver pReceiver_;
	/// <summary>
	/// The key goes into a form field and the query argument; the saved-line test relies on its 32
	/// characters.
	/// </summary>
	private const string J9KEY = "0123456789abcdef0123456789abcdef";

	public RequestTests()
	{
		LoadingManager.sServerURL_ = pServer_.sURL_;
		// Scene.bLoading_ is set while the components are added and cleared before Scene.awake is
		// called on the manager.
		Scene.bLoading_ = true;
		pManager_ = new GameObject("RequestManager").AddComponent<RequestManager>();
		AquaringManager.shared = new GameObject("AquaringManager").AddComponent<AquaringManager>();
		pReceiver_ = new GameObject("Receiver").AddComponent<ReplyReceiver>();
		Scene.bLoading_ = false;
		Scene.awake(pManager_);
	}

	public void Dispose()
	{
		pServer_.Dispose();
		Scene.unload(true);
	}

	/// Runs frames of RequestManager until its queue is empty, at most n.
	private void runQueue(int n)
	{
		// Each pass calls Update once through Scene.call and stops at the first empty queue or
		// after n frames, so a stuck request cannot hang a test: runQueue(10) runs at most ten
		// frames.
		for (int i = 0; i < n && !pManager_.pRequests_.isEmpty(); i++) Scene.call(pManager_, "Update");
	}

	[Fact]
	public void repliesReachTheDelegateAsTheReturnTypeSays()
	{
		pServer_.reply("FriendInfo.aspx", 200, "<J9Aqua>OK<Friend id=\"7\"/></J9Aqua>");
		pServer_.reply("PlayerInfo2.aspx", 200, "<J9Aqua>OK</J9Aqua>");
		pServer_.reply("news.png", 200, new Texture2D(3, 5).EncodeToPNG());

		WWWForm pForm = new WWWForm();
		pForm.AddField("j9key", J9KEY);
		pManager_.addRequest("FriendInfo.aspx", pForm, pReceiver_.gameObject, "gotText", "?j9key=" + J9KEY);
		// With the extra "42" argument the receiver gets an ArrayList of that argument followed by
		// the reply text.
		pManager_.addRequest("PlayerInfo2.aspx", pForm, pReceiver_.gameObject, "42", "gotPair", "?j9key=" + J9KEY);
		pManager_.addExternalImageRequest(pServer_.sURL_ + "news.png", pReceiver_.gameObject, "gotTexture");
		runQueue(10);

		Assert.Equal(3, pReceiver_.pGot_.Count);
		Assert.Equal("<J9Aqua>OK<Friend id=\"7\"/></J9Aqua>", pReceiver_.pGot_[0]);
		ArrayList pPair = (ArrayList)pReceiver_.pGot_[1];
		Assert.Equal("42", pPair[0]);
		Assert.Equal("<J9Aqua>OK</J9Aqua>", pPair[1]);
		// The PNG was encoded from a 3 by 5 texture, so a width of 3 shows the bytes were decoded
		// into a texture.
		Assert.Equal(3, ((Texture2D)pReceiver_.pGot_[2]).width);
		// The form's single field is posted as the body of the first request.
		Assert.Equal("j9key=" + J9KEY, pServer_.pBodies_[0]);
		Assert.True(pManager_.pRequestsTemp_.isEmpty());
	}

	[Fact]
	public void aReplyWithoutOKEndsTheRequestUndelivered()
	{
		pServer_.reply("FriendInfo.aspx", 200, "<J9Aqua>Error</J9Aqua>");
		pManager_.addRequest("FriendInfo.aspx", new WWWForm(), pReceiver_.gameObject, "gotText", "?j9key=" + J9KEY);
		runQueue(10);

		Assert.Empty(pReceiver_.pGot_);
		// One hit shows that a reply without OK is not sent again, unlike a transport error.
		Assert.Equal(1, pServer_.hits("FriendInfo.aspx"));
		Assert.True(pManager_.pRequests_.isEmpty());
	}

	[Fact]
	public void aTransportErrorIsSentAgainUpToThreeSends()
	{
		pServer_.reply("FriendInfo.aspx", 500, "busy");
		pServer_.reply("FriendInfo.aspx", 500, "busy");
		pServer_.reply("FriendInfo.aspx", 200, "<J9Aqua>OK</J9Aqua>");
		pManager_.addRequest("FriendInfo.aspx", new WWWForm(), pReceiver_.gameObject, "gotText", "?j9key=" + J9KEY);
		runQueue(10);

		// Two 500 replies and then a 200: three hits and one delivery show the third send is made
		// and its reply delivered.
		Assert.Equal(3, pServer_.hits("FriendInfo.aspx"));
		Assert.Single(pReceiver_.pGot_);
	}

	[Fact]
	public void theGiftListsFillHistoryManager()
	{
		pServer_.reply("GiftItem.aspx", 200, "<J9Aqua>OK<Gift instanceid=\"3\" data=\"\" sender=\"9\" recipient=\"1\" itemid=\"105\" "
			+ "message=\"hi\" thanks=\"1\" checked=\"0\" checkeddate=\"\" sendername=\"Kim\"/></J9Aqua>");
		// Without a receiver a return-type constant is passed instead, and the reply is parsed
		// into HistoryManager.
		pManager_.addRequest("GiftItem.aspx", new WWWForm(), "?sjsontoken={}", Cons.CHECK_GIFT_ITEM_LIST_RETURN_TYPE);
		pManager_.addRequest("GiftItem.aspx", new WWWForm(), "?sjsontoken={}", Cons.CHECK_GIFT_POST_LIST_RETURN_TYPE);
		runQueue(10);

		// Both requests get the same single Gift element; each return type fills its own list with
		// one entry, thanks="1" becomes true and itemid stays a string.
		GiftItemList pGift = (GiftItemList)Assert.Single(HistoryManager.pGiftRequest_);
		Assert.Equal(3, pGift.iInstanceID_);
		Assert.Equal(9, pGift.iSender_);
		Assert.Equal("105", pGift.sItemID_);
		Assert.True(pGift.bThanks_);
		Assert.Equal("Kim", pGift.sSenderName_);
		Assert.Single(HistoryManager.pSendGiftRequest_);
	}

	[Fact]
	public void theSavedLineIsWhatTheLoginReplayReads()
	{
		// No runQueue here, so the request stays at the front of pRequestsTemp_ with its URL and
		// argument.
		pManager_.addRequest("Add Deco.aspx", new WWWForm(), "?j9key=" + J9KEY + "&id=5&kind=plant");

		string sLine = pManager_.pRequestsTemp_.getFront().getData().sURL_ + pManager_.pRequestsTemp_.getFront().getData().sFormAgument_;

		// The space in the page name becomes %20 in the URL, while the argument is kept as given.
		Assert.Equal(pServer_.sURL_ + "Add%20Deco.aspx?j9key=" + J9KEY + "&id=5&kind=plant", sLine);
		// After the '?', Substring skips the 6 characters of "j9key=" and takes the next 32, the
		// key.
		Assert.Equal(J9KEY, sLine.Split('?')[1].Substring(6, 32));
		Assert.Equal(1, pManager_.pRequestsTemp_.getSize());
	}
}

public class J9CryptTests
{
	[Fact]
	public void decryptingGivesBackTheText()
	{
		string sText = "http://127.0.0.1/AddDeco.aspx?j9key=0123456789abcdef0123456789abcdef&name=물고기\n";

		string sSecret = J9Crypt.EncryptAES(sText);

		// Encrypting the same text twice gives the same output.
		Assert.Equal(sSecret, J9Crypt.EncryptAES(sText));
		Assert.DoesNotContain("AddDeco", sSecret);
		Assert.Equal(sText, J9Crypt.DecryptAES(sSecret));
	}
}
