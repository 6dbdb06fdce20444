/*
 * Tests friends, visits and gifts with two HostRuns that take turns over one server state file.
 * Pair signs the second guest up against the first phone's server, copies the resulting state to
 * the first phone, then edits both accounts. handOver copies the first phone's state back to the
 * second, so a test plays the first phone, calls handOver, then plays the second, and reversing
 * that order would lose the first player's changes. Checks read the screen dump and the server
 * JSON through Players.account(h, i) or serverState, with index 0 for the first player and 1 for
 * the second.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// Friends, visits and gifts between two phones on one server: the returning player (Guest1) and
/// a second guest (Guest2), whose tank holds two fish and three dirty decorations.
public class SocialTests
{
	private sealed class Pair : System.IDisposable
	{
		public readonly HostRun pFirst_ = Players.returning();
		public readonly HostRun pSecond_ = new HostRun();

		public Pair(bool bFriends) : this(bFriends, null) { }

		/// pChange may change the first player's and the second's records further.
		public Pair(bool bFriends, System.Action<JsonObject, JsonObject> pChange)
		{
			// The second phone signs up as a new guest on the first's server, so the state now
			// holds two accounts: the first player at index 0 and the new guest at index 1.
			pSecond_.withServerOf(pFirst_).run(Players.GUEST + Players.TUTORIAL + "wait 4\n", Players.CLOCK);
			// the first phone's server takes the state that now holds both players
			File.Copy(Path.Combine(pSecond_.sRun_, "server-state.json"), Path.Combine(pFirst_.sRun_, "server-state.json"), true);
			Players.changeState(pFirst_, pState =>
			{
				JsonObject a = (JsonObject)pState["pAccounts_"][0], b = (JsonObject)pState["pAccounts_"][1];
				// DeepClone is needed because a JsonNode can have only one parent, and reusing the
				// first account's array would throw.
				b["pFishes_"] = a["pFishes_"].DeepClone();
				JsonArray pDecos = new JsonArray();
				// x is i*6-12, which gives -6, 0 and 6 for i = 1, 2, 3, so the three decorations
				// stand apart in the tank.
				for (int i = 1; i <= 3; i++) pDecos.Add(JsonNode.Parse("{\"id\":\"d" + i + "\",\"kind\":\"Seaweed\",\"pos\":\"" + (i * 6 - 12) + ".000,-8.000,5.000\",\"tankid\":\"tank_01\",\"cleaningtime\":\"20261201000000\"}"));
				b["pDecorations_"] = pDecos;
				// Only the first player's list gets the second's ID, so the friendship runs one
				// way.
				if (bFriends) a["pFriends_"] = new JsonArray((int)b["iID_"]);
				// the second player chose the third of the preset icons
				b["sIconImageHash_"] = "3";
				// pChange runs last, so it can override anything set above.
				if (pChange != null) pChange(a, b);
			});
		}

		/// The second phone's server now knows what the first one's did.
		public void handOver()
		{
			// The copy overwrites the second phone's own state file.
			File.Copy(Path.Combine(pFirst_.sRun_, "server-state.json"), Path.Combine(pSecond_.sRun_, "server-state.json"), true);
		}


		public void Dispose() { pFirst_.Dispose(); pSecond_.Dispose(); }
	}

	[Fact]
	public void aFriendsTankIsVisitedHelpedAndLeftAndTheFriendSeesTheVisit()
	{
		using (Pair p = new Pair(true))
		{
			using (HostRun.Session s = Players.play(p.pFirst_))
			{
				s.send("press MenuFriend\nwait 2");
				string sBar = s.send("screen");
				// The regex requires the second player's icon to be followed by the label with the
				// name, so the icon is the preset set in Pair.
				Assert.Matches("\\[s_select_image_03\\]\nLabel [^\n]*\"Guest2\" \\[s_friendname\\]", sBar);
				Assert.Contains("\"HarborTeam\" [s_friendname]", sBar);

				// s.tap takes a pattern matched against the screen dump rather than coordinates,
				// and returns the output of the tap.
				s.tap("\"Guest2\" \\[s_friendname\\]");
				s.send("wait 4");
				string sVisit = s.send("screen");
				Assert.Contains("\"Guest2\" [FriendTap]", sVisit);
				Assert.Contains("view=MenuHome", sVisit);

				// two fish and three decorations: the fifth help brings the visit bonus
				string sHelps = "";
				for (int i = 0; i < 2; i++) sHelps += s.tap("coin_smile_bubble");
				for (int i = 0; i < 3; i++) sHelps += s.tap("clean_bubble");
				// The five taps' outputs are joined, and the count reaches 5 in them.
				Assert.Contains("Check Count : 5", sHelps);
				s.send("wait 1");
				Assert.Contains("[vbonus_", s.send("screen"));
				s.send("wait 5");
				// each fish's tap is a coin and a happiness check; each decoration a cleaning
				Assert.Equal(7, ((JsonArray)Players.account(p.pFirst_, 1)["pVisitors_"]).Count);

				// HostRun.Session.at finds the named button's position in the dump for the tap.
				s.send("tap " + HostRun.Session.at(s.send("screen"), "vbonus_gsbVisitBonusOK_") + "\nwait 1");
				Assert.DoesNotContain("[vbonus_", s.send("screen"));
				s.send("press MenuHome\nwait 4");
				string sHome = s.send("screen");
				Assert.Contains("view=MenuShop", sHome);
				Assert.Contains("\"Guest1\" [s_playerinfo]", sHome);
			}
			p.handOver();
			using (HostRun.Session s = Players.play(p.pSecond_))
			{
				s.send("press MenuOpenEtc\nwait 1\npress MenuNews\nwait 3");
				// The visit appears in the second phone's news only because handOver copied the
				// state first.
				Assert.Contains("Guest1님이 방문했어요.", s.send("screen"));
			}
		}
	}

	[Fact]
	public void aStrangerMetOnARandomVisitIsAddedAsAFriend()
	{
		using (Pair p = new Pair(false))
		using (HostRun.Session s = Players.play(p.pFirst_))
		{
			s.send("press MenuFriend\nwait 2");
			s.tap("\\[random_friend\\]");
			s.send("wait 4");
			string sVisit = s.send("screen");
			Assert.Contains("\"Guest2\" [FriendTap]", sVisit);
			// A random visit to someone who is not a friend offers MenuRequestFriend.
			Assert.Contains("view=MenuRequestFriend", sVisit);

			s.send("press MenuRequestFriend\nwait 2");
			// Pressing it puts the second player's ID first in the first player's friends list.
			Assert.Equal((int)Players.account(p.pFirst_, 1)["iID_"], (int)Players.account(p.pFirst_, 0)["pFriends_"][0]);
			Assert.DoesNotContain("view=MenuRequestFriend", s.send("screen"));
		}
	}

	[Fact]
	public void aGiftWithAMessageReachesTheFriendWhoClaimsIt()
	{
		using (Pair p = new Pair(true))
		{
			using (HostRun.Session s = Players.play(p.pFirst_))
			{
				s.send("press MenuFriend\nwait 2");
				s.tap("\"Guest2\" \\[s_friendname\\]");
				s.send("wait 4\npress MenuGift\nwait 2");
				s.tap("\"하트 10개\" \\[s_shop_item_btn\\]");
				// the popup names the gift's price, 2 rings
				Assert.Contains("Label (285,395,100,22) \"2\" [s_nanum20WhiteML]", s.send("wait 1\nscreen"));
				s.send("tap 300 150\ntype Hello friend\ntap 580 497\nwait 1");
				Assert.Contains("'Guest2' 선물을", s.send("screen"));
				s.send("tap 554 483\nwait 3");
				// The gift is read straight from the first phone's server state.
				JsonObject g = (JsonObject)JsonNode.Parse(p.pFirst_.serverState())["pGifts_"][0];
				Assert.Equal("101", (string)g["itemid"]);
				Assert.Equal("Hello friend", (string)g["message"]);
				// recipient is stored as text, so the ID is compared in its string form.
				Assert.Equal((string)Players.account(p.pFirst_, 1)["iID_"].ToString(), (string)g["recipient"]);

				// the gift's ring price is not the shop's pack: the player's 5 hearts and 10 bought at home
				s.send("press Close\nwait 1\npress MenuHome\nwait 4");
				ShopTests.open(s, ShopTests.CASH);
				s.send("tap " + ShopTests.FIRST + "\nwait 1\ntap " + ShopTests.BUY + "\nwait 2");
				Assert.Contains("\"5 +15\" [s_heart_text]", s.send("press Close\nwait 1\nscreen"));
			}
			p.handOver();
			using (HostRun.Session s = Players.play(p.pSecond_))
			{
				// the social screen's list shows the gift with its date; its close button closes it,
				// and the gift's button takes it to the history's gifts
				s.send("tap 925 30\nwait 3");
				string sList = s.send("screen");
				Assert.Contains("\"날짜 : 12/14/2026\"", sList);
				Assert.Contains("Button (786,190,86,70) \"받기\"", sList);
				s.send("tap 915 40\nwait 2");
				Assert.DoesNotContain("[friends_window_list", s.send("screen"));
				// Reopens the list and presses the gift's button, which leads to the history's
				// gifts.
				s.send("tap 925 30\nwait 3\ntap 829 225\nwait 2");
				Assert.Contains("'Guest1' 선물이", s.send("screen"));
				s.send("tap 300 200\nwait 1");
				Assert.Contains("Hello friend", s.send("screen"));
				s.send("tap 700 355\nwait 3");
				string sClaimed = s.send("screen");
				Assert.Contains("\"5 +15\" [s_heart_text]", sClaimed);
				Assert.Contains("선물을 받았어요.", sClaimed);

				// the claimed gift is thanked for: the card goes to the sender, the gift away
				s.send("tap 466 483\nwait 2\ntap 625 92\nwait 2\ntap 300 200\nwait 1\ntap 660 275\nwait 1");
				Assert.Contains("감사 메시지를 입력하세요", s.send("screen"));
				s.send("tap 300 150\ntype Thank you\ntap 580 497\nwait 2\ntap 461 483\nwait 3");
				// Single proves one entry remains: the card with thanks set to 1, the thank-you
				// message and the second player as sender.
				JsonObject c = (JsonObject)((JsonArray)JsonNode.Parse(p.pSecond_.serverState())["pGifts_"]).Single();
				Assert.Equal("1", (string)c["thanks"]);
				Assert.Equal("Thank you", (string)c["message"]);
				Assert.Equal("Guest2", (string)c["sendername"]);
			}
		}
	}

	/// <summary>
	/// Opens the friend bar and its add-friend button; the caller owns the returned session and
	/// must dispose it.
	/// </summary>
	private static HostRun.Session social(HostRun h)
	{
		HostRun.Session s = Players.play(h);
		s.send("press MenuFriend\nwait 2");
		s.tap("\\[add_friend\\]");
		s.send("wait 3");
		return s;
	}

	/// <summary>
	/// Reads account i's friend IDs straight from the server file as ints.
	/// </summary>
	private static int[] friends(HostRun h, int i) { return ((JsonArray)JsonNode.Parse(h.serverState())["pAccounts_"][i]["pFriends_"]).Select(n => (int)n).ToArray(); }

	[Fact]
	public void theSocialScreenFindsAFriendByNicknameInvitesByKakaoAndRemovesAFriend()
	{
		using (Pair p = new Pair(false))
		using (HostRun.Session s = social(p.pFirst_))
		{
			int iSecond = (int)Players.account(p.pFirst_, 1)["iID_"];
			Assert.Contains("\"친구 목록\"", s.send("screen"));
			s.send("tap 452 42\nwait 2");
			// The invite's share call appears in the output of the tap that sends it.
			Assert.Contains("KakaoLinkActivity.sendMsg(Guest1", s.send("tap 400 172\nwait 1"));

			// Opens the search by nickname, types the name and presses search.
			s.send("tap 400 312\nwait 1\ntap 400 140\ntype Guest2\ntap 832 140\nwait 2");
			string sFound = s.send("screen");
			Assert.Contains("\"Guest2\" [white]", sFound);
			Assert.Contains("\"추가\" [button_friends_add_112x86]", sFound);
			s.send("tap 843 246\nwait 2");
			Assert.Contains("Guest2님을 친구로 추가할까요?", s.send("screen"));
			s.send("tap 345 417\nwait 2");
			Assert.Equal(new[] { iSecond }, friends(p.pFirst_, 0));
			Assert.Contains("\"친구\" [button_friends_friend_112x86]", s.send("screen"));

			s.send("tap 177 42\nwait 2\ntap 51 216\nwait 1");
			Assert.Contains("Guest2님을 친구에서 삭제할까요?", s.send("screen"));
			s.send("tap 345 417\nwait 2");
			Assert.Empty(friends(p.pFirst_, 0));
			Assert.DoesNotContain("\"Guest2\"", s.send("screen"));
		}
	}

	[Fact]
	public void aFollowerIsAcceptedAndAddingByEmailRefusesAnUnknownAddressAndAFriendTwice()
	{
		// The second player gets an e-mail and already lists the first as a friend, so the first
		// sees a follower to accept.
		using (Pair p = new Pair(false, (a, b) =>
		{
			b["sEmail_"] = "guest2@example.com";
			b["pFriends_"] = new JsonArray((int)a["iID_"]);
		}))
		using (HostRun.Session s = social(p.pFirst_))
		{
			int iSecond = (int)Players.account(p.pFirst_, 1)["iID_"];
			s.send("tap 720 112\nwait 2");
			Assert.Contains("\"Guest2\" [white]", s.send("screen"));
			s.send("tap 843 246\nwait 2\ntap 345 417\nwait 2");
			Assert.Equal(new[] { iSecond }, friends(p.pFirst_, 0));

			s.send("tap 452 42\nwait 2\ntap 400 452\nwait 1\ntap 480 330");
			foreach (string[] c in new[]
			{
				new[] { "guest2@example.com", "이미 친구예요." },
				new[] { "nobody@example.com", "없는 이메일이에요." },
			})
			{
				// Twenty backspaces clear the box before each address; neither refused case
				// changes the friend list.
				s.send("type " + string.Concat(Enumerable.Repeat("\\b", 20)) + c[0] + "\ntap 345 417\nwait 2");
				Assert.Contains(c[1], s.send("screen"));
				s.send("tap 480 417\nwait 1\ntap 480 330");
			}
			Assert.Equal(new[] { iSecond }, friends(p.pFirst_, 0));
		}
	}

	[Fact]
	public void aClaimedGiftIsDeleted()
	{
		using (Pair p = new Pair(true))
		{
			p.handOver();
			// Writes one gift into the second phone's state: item 103 from the first player to the
			// second, already checked.
			Players.changeState(p.pSecond_, pState => pState["pGifts_"] = JsonNode.Parse("[{\"instanceid\":\"1\",\"data\":\"20261214120000\",\"sender\":\""
				+ pState["pAccounts_"][0]["iID_"] + "\",\"recipient\":\"" + pState["pAccounts_"][1]["iID_"]
				+ "\",\"itemid\":\"103\",\"message\":\"For you\",\"thanks\":\"0\",\"checked\":\"1\",\"checkeddate\":\"20261214120000\",\"sendername\":\"Guest1\"}]"));
			using (HostRun.Session s = Players.play(p.pSecond_))
			{
				s.send("press MenuOpenEtc\nwait 1\npress MenuNews\nwait 3\ntap 625 92\nwait 2\ntap 300 200\nwait 1");
				Assert.Contains("'라벤더 향초' 선물", s.send("screen"));
				s.send("tap 800 275\nwait 1\ntap 369 483\nwait 3");
				// Deleting the claimed gift leaves pGifts_ empty on the server.
				Assert.Empty((JsonArray)JsonNode.Parse(p.pSecond_.serverState())["pGifts_"]);
			}
		}
	}

	[Fact]
	public void aBabyBredWithAFriendsFishIsGivenToTheFriend()
	{
		// Each player gets one fish of a different kind, and the first gets 60 hearts to spend on
		// breeding.
		using (Pair p = new Pair(true, (a, b) =>
		{
			a["pFishes_"] = JsonNode.Parse("[" + Players.fish("f5", "ClownWhite", "Mama", "Clown", "Clown_t_01_00", 10, "20261214115000", "20110101000000") + "]");
			b["pFishes_"] = JsonNode.Parse("[" + Players.fish("g6", "TangGreenFrill", "Papa", "Tang", "Tang_t_02_01", 10, "20261214115000", "20110101000000") + "]");
			a["pInfo_"]["heart"] = "60";
		}))
		using (HostRun.Session s = Players.play(p.pFirst_))
		{
			s.send("press MenuFriend\nwait 2");
			s.tap("\"Guest2\" \\[s_friendname\\]");
			s.send("wait 4\npress MenuFishInfo\nwait 1");
			// Holds at the spot below s_smallfull until the Mate view shows, trying at most five
			// times.
			for (int i = 0; i < 5 && !s.send("screen").Contains("view=Mate"); i++) s.send("hold " + s.below("s_smallfull", 70) + " 0\nwait 0.5");
			s.send("press Mate\nwait 1\ntap 875 180\nwait 1");
			Assert.Contains("\"Papa(블루탱)\"", s.send("screen"));
			// breeding starts for hearts and completes for rings
			s.send("tap 369 483\nwait 4\ntap 300 110\nwait 1\ntap 369 483\nwait 12");
			JsonObject b = Players.account(p.pFirst_, 1);
			// The baby is the second account's only fish whose id is not g6.
			JsonNode pBaby = ((JsonArray)b["pFishes_"]).Single(f => (string)f["id"] != "g6");
			// The baby is given unplaced, with tankid none.
			Assert.Equal("none", (string)pBaby["tankid"]);
			// A visitor entry with amount 4 names the baby as its object.
			Assert.Contains((JsonArray)b["pVisitors_"], v => (string)v["amount"] == "4" && (string)v["objid"] == (string)pBaby["id"]);
		}
	}
}
