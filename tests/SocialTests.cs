using System.IO;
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

		public Pair(bool bFriends)
		{
			pSecond_.withServerOf(pFirst_).run(Players.GUEST + Players.TUTORIAL + "wait 4\n", Players.CLOCK);
			JsonNode pState = JsonNode.Parse(pSecond_.serverState());
			JsonObject a = (JsonObject)pState["pAccounts_"][0], b = (JsonObject)pState["pAccounts_"][1];
			b["pFishes_"] = a["pFishes_"].DeepClone();
			JsonArray pDecos = new JsonArray();
			for (int i = 1; i <= 3; i++) pDecos.Add(JsonNode.Parse("{\"id\":\"d" + i + "\",\"kind\":\"Seaweed\",\"pos\":\"" + (i * 6 - 12) + ".000,-8.000,5.000\",\"tankid\":\"tank_01\",\"cleaningtime\":\"20261201000000\"}"));
			b["pDecorations_"] = pDecos;
			if (bFriends) a["pFriends_"] = new JsonArray((int)b["iID_"]);
			File.WriteAllText(Path.Combine(pFirst_.sRun_, "server-state.json"), pState.ToJsonString());
		}

		/// The second phone's server now knows what the first one's did.
		public void handOver()
		{
			File.Copy(Path.Combine(pFirst_.sRun_, "server-state.json"), Path.Combine(pSecond_.sRun_, "server-state.json"), true);
		}

		public JsonObject account(HostRun h, int i) { return (JsonObject)JsonNode.Parse(h.serverState())["pAccounts_"][i]; }

		public void Dispose() { pFirst_.Dispose(); pSecond_.Dispose(); }
	}

	private static HostRun.Session play(HostRun h)
	{
		HostRun.Session s = h.session(Players.CLOCK);
		s.send("wait 10");
		return s;
	}

	[Fact]
	public void aFriendsTankIsVisitedHelpedAndLeftAndTheFriendSeesTheVisit()
	{
		using (Pair p = new Pair(true))
		{
			using (HostRun.Session s = play(p.pFirst_))
			{
				s.send("press MenuFriend\nwait 2");
				string sBar = s.send("screen");
				Assert.Contains("\"Guest2\" [s_friendname]", sBar);
				Assert.Contains("\"HarborTeam\" [s_friendname]", sBar);

				s.tap("\"Guest2\" \\[s_friendname\\]");
				s.send("wait 4");
				string sVisit = s.send("screen");
				Assert.Contains("\"Guest2\" [FriendTap]", sVisit);
				Assert.Contains("view=MenuHome", sVisit);

				// two fish and three decorations: the fifth help brings the visit bonus
				string sHelps = "";
				for (int i = 0; i < 2; i++) sHelps += s.tap("coin_smile_bubble");
				for (int i = 0; i < 3; i++) sHelps += s.tap("clean_bubble");
				Assert.Contains("Check Count : 5", sHelps);
				s.send("wait 1");
				Assert.Contains("[vbonus_", s.send("screen"));
				s.send("wait 5");
				// each fish's tap is a coin and a happiness check; each decoration a cleaning
				Assert.Equal(7, ((JsonArray)p.account(p.pFirst_, 1)["pVisitors_"]).Count);

				s.send("tap " + HostRun.Session.at(s.send("screen"), "vbonus_gsbVisitBonusOK_") + "\nwait 1");
				Assert.DoesNotContain("[vbonus_", s.send("screen"));
				s.send("press MenuHome\nwait 4");
				string sHome = s.send("screen");
				Assert.Contains("view=MenuShop", sHome);
				Assert.Contains("\"Guest1\" [s_playerinfo]", sHome);
			}
			p.handOver();
			using (HostRun.Session s = play(p.pSecond_))
			{
				s.send("press MenuOpenEtc\nwait 1\npress MenuNews\nwait 3");
				Assert.Contains("Guest1님이 방문했어요.", s.send("screen"));
			}
		}
	}

	[Fact]
	public void aStrangerMetOnARandomVisitIsAddedAsAFriend()
	{
		using (Pair p = new Pair(false))
		using (HostRun.Session s = play(p.pFirst_))
		{
			s.send("press MenuFriend\nwait 2");
			s.tap("\\[random_friend\\]");
			s.send("wait 4");
			string sVisit = s.send("screen");
			Assert.Contains("\"Guest2\" [FriendTap]", sVisit);
			Assert.Contains("view=MenuRequestFriend", sVisit);

			s.send("press MenuRequestFriend\nwait 2");
			Assert.Equal((int)p.account(p.pFirst_, 1)["iID_"], (int)p.account(p.pFirst_, 0)["pFriends_"][0]);
			Assert.DoesNotContain("view=MenuRequestFriend", s.send("screen"));
		}
	}

	[Fact]
	public void aGiftWithAMessageReachesTheFriendWhoClaimsIt()
	{
		using (Pair p = new Pair(true))
		{
			using (HostRun.Session s = play(p.pFirst_))
			{
				s.send("press MenuFriend\nwait 2");
				s.tap("\"Guest2\" \\[s_friendname\\]");
				s.send("wait 4\npress MenuGift\nwait 2");
				s.tap("\"하트 10개\" \\[s_shop_item_btn\\]");
				s.send("wait 1\ntap 300 150\ntype Hello friend\ntap 580 497\nwait 1");
				Assert.Contains("'Guest2' 선물을", s.send("screen"));
				s.send("tap 554 483\nwait 3");
				JsonObject g = (JsonObject)JsonNode.Parse(p.pFirst_.serverState())["pGifts_"][0];
				Assert.Equal("101", (string)g["itemid"]);
				Assert.Equal("Hello friend", (string)g["message"]);
				Assert.Equal((string)p.account(p.pFirst_, 1)["iID_"].ToString(), (string)g["recipient"]);
			}
			p.handOver();
			using (HostRun.Session s = play(p.pSecond_))
			{
				s.send("press MenuOpenEtc\nwait 1\npress MenuNews\nwait 3\ntap 760 320\nwait 2");
				Assert.Contains("'Guest1' 선물이", s.send("screen"));
				s.send("tap 300 200\nwait 1");
				Assert.Contains("Hello friend", s.send("screen"));
				s.send("tap 700 355\nwait 3");
				Assert.Contains("\"5 +15\" [s_heart_text]", s.send("screen"));
				Assert.Empty((JsonArray)JsonNode.Parse(p.pSecond_.serverState())["pGifts_"]);
			}
		}
	}
}
