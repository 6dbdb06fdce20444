using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// The player's progress: the tutorial, quests, the daily bonus and level-up, driven through the host.
public class ProgressTests
{
	[Fact]
	public void theTutorialLetsOnlyItsStepActAndIsNotShownAgain()
	{
		using (HostRun h = new HostRun())
		{
			using (HostRun.Session s = h.session(Players.CLOCK))
			{
				s.send(Players.GUEST);
				Assert.Contains("\"수족관에 오신 것을 환영해요! 물고기를 돌봐 주세요.\" [quest_gslTutoHead_]", s.send("screen"));
				// the shop is not the step's button
				s.send("press MenuShop\nwait 1");
				string sStill = s.send("screen");
				Assert.DoesNotContain("[s_pop_bg]", sStill);
				Assert.Contains("수족관에 오신 것을 환영해요!", sStill);

				s.send("tap 760 390\nwait 1");
				Assert.Contains("\"더보기 버튼을 눌러 보세요.\"", s.send("screen"));
				s.send("press MenuOpenEtc\nwait 1\ntap 720 395\nwait 4");
				Assert.DoesNotContain("[quest_gslTutoHead_]", s.send("screen"));
			}
			Assert.EndsWith(",1", (string)Players.account(h)["pInfo_"]["stats"]);
			using (HostRun.Session s = Players.play(h))
			{
				Assert.DoesNotContain("[quest_gslTutoHead_]", s.send("screen"));
			}
		}
	}

	[Fact]
	public void aFinishedQuestsRewardIsGrantedAndAnUnfinishedOneHasNone()
	{
		using (HostRun h = Players.returning())
		{
			// one feeding done: the next one makes two of three, not the stat's total added on
			Players.setStat(h, 9, "1");
			using (HostRun.Session s = Players.play(h))
			{
				const string QUEST = "press MenuOpenEtc\nwait 0.5\npress MenuQuest\nwait 1";
				s.send(QUEST);
				Assert.Contains("\"퀘스트1/3진행 중\"", s.send("screen"));
				s.send("tap 917 61\nwait 1");
				Players.feedAHungryFish(s);
				s.send("wait 1\npress MenuManager\nwait 1\n" + QUEST);
				string sTwo = s.send("screen");
				Assert.Contains("\"퀘스트2/3진행 중\"", sTwo);
				Assert.DoesNotContain("[quest_gsbReward_]", sTwo);
			}
			int iCoin = int.Parse((string)Players.account(h)["pInfo_"]["coin"]), iExp = int.Parse((string)Players.account(h)["pInfo_"]["exp"]);

			// three feedings done: the quest is finished, and its reward window waits for its button
			Players.setStat(h, 9, "3");
			using (HostRun.Session s = Players.play(h))
			{
				Assert.Contains("Window -1 (0,0,960,640) [s_background]", s.send("screen"));
				s.send("press MenuOpenEtc\nwait 0.5");
				Assert.Contains("\"보상 받기\"", s.send("screen"));
				s.send("tap 723 397\nwait 4");
			}
			JsonObject pInfo = (JsonObject)Players.account(h)["pInfo_"];
			Assert.Equal((iCoin + 50).ToString(), (string)pInfo["coin"]);
			Assert.Equal((iExp + 20).ToString(), (string)pInfo["exp"]);
			Assert.Contains("q_buyfish", (string)pInfo["quest"]);
		}
	}

	[Fact]
	public void theNextDaysFirstStartGivesTheDailyBonusAndItsExpALevel()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h, "--now", "20261215120000"))
			{
				string sBonus = s.send("screen");
				Assert.Contains("Box (339,143,87,86) [daily_texBubbleOn_]", sBonus);
				Assert.Contains("\"200\" [daily_gslMR60_]", sBonus);
				Assert.Contains("[levelup_texLevelUpWindowBG_]", sBonus);
				// the level-up window closes on its OK, then the bonus window on its own
				s.send("tap 470 520\nwait 1");
				string sLevelClosed = s.send("screen");
				Assert.DoesNotContain("[levelup_", sLevelClosed);
				Assert.Contains("[daily_texDailyBG_]", sLevelClosed);
				s.send("tap 480 555\nwait 4");
				Assert.DoesNotContain("[daily_", s.send("screen"));
			}
			Assert.Equal("2", (string)Players.account(h)["pInfo_"]["level"]);
			Assert.Equal("210", (string)Players.account(h)["pInfo_"]["exp"]);
			using (HostRun.Session s = Players.play(h, "--now", "20261215130000"))
			{
				Assert.DoesNotContain("[daily_", s.send("screen"));
			}
		}
	}

	/// A visit to the player's fish that the history lists.
	private static string visit(string sMember, string sNick, string sFish, int iAmount)
	{
		return "{\"visitorid\":\"" + sMember + "\",\"visitornick\":\"" + sNick + "\",\"nick\":\"" + sNick + "\",\"visittime\":\"20261214110000\",\"objtype\":\"1\",\"objid\":\""
			+ sFish + "\",\"amount\":\"" + iAmount + "\",\"iconimagehash\":\"\"}";
	}

	[Fact]
	public void theHistoryListsTheVisitorsRemovesOneOnTheServerAndShowsTheNews()
	{
		using (HostRun h = Players.returning())
		{
			Players.change(h, a => a["pVisitors_"] = JsonNode.Parse("[" + visit("1000102", "Guest2", "f1", 1) + "," + visit("1000102", "Guest2", "f2", 3) + "]"));
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuOpenEtc\nwait 1\npress MenuNews\nwait 3");
				Assert.Contains("\"Guest2님이 방문했어요.\"", s.send("screen"));
				s.send("tap 600 170\nwait 5");
				Assert.Contains("[s_social_non_act]", s.send("screen"));
				JsonArray pLeft = (JsonArray)Players.account(h)["pVisitors_"];
				Assert.Equal("3", (string)pLeft.Single()["amount"]);

				s.send("tap 510 92\nwait 1");
				Assert.Contains("\"Guest2번식 상대\"", s.send("screen"));
				// the notices show the news picture the version file names (8 by 4 pixels)
				Assert.Contains("got texture", s.send("tap 740 92\nwait 2"));
				Assert.Contains("Texture (48,126,8,4)", s.send("screen"));
			}
		}
	}

	[Fact]
	public void theHistorysTabsAndCloseAnswerOverTwoListedRows()
	{
		using (HostRun h = Players.returning())
		{
			Players.changeState(h, pState =>
			{
				pState["pAccounts_"][0]["pVisitors_"] = JsonNode.Parse("[" + visit("1000102", "Mina", "f1", 1) + "," + visit("1000103", "Jules", "f1", 1) + "]");
				string sGift = "{\"instanceid\":\"1\",\"data\":\"20261214120000\",\"sender\":\"1000102\",\"recipient\":\"" + pState["pAccounts_"][0]["iID_"]
					+ "\",\"itemid\":\"103\",\"message\":\"For you\",\"thanks\":\"0\",\"checked\":\"0\",\"checkeddate\":\"20261214120000\",\"sendername\":\"Mina\"}";
				pState["pGifts_"] = JsonNode.Parse("[" + sGift + "," + sGift.Replace("\"instanceid\":\"1\"", "\"instanceid\":\"2\"") + "]");
			});
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuOpenEtc\nwait 1\npress MenuNews\nwait 3");
				Assert.Contains("\"Jules님이 방문했어요.\"", s.send("screen"));
				// the breed request tab's centre, beside the rows' buttons
				s.send("tap 510 92\nwait 1");
				Assert.Contains("[s_breedrequest_on]", s.send("screen"));
				// the close button's centre, beside the second gift's row
				s.send("tap 625 92\nwait 2");
				Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(s.send("screen"), "\\[s_social_gift_bg\\]").Count);
				s.send("tap 870 92\nwait 2");
				Assert.DoesNotContain("[s_pop_bg]", s.send("screen"));
			}
			Assert.Equal(2, ((JsonArray)Players.account(h)["pVisitors_"]).Count);
		}
	}

	[Fact]
	public void anOwnedKindsChestInTheFishbookGivesOneOfItsTreasures()
	{
		using (HostRun h = Players.returning())
		{
			// the player has had a guppy (the stat fish_get_004), a kind whose treasure is a chest,
			// and a goldfish (fish_get_003), which the first page shows
			Players.setStat(h, 243, "1");
			Players.setStat(h, 242, "1");
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuFishbook_mine\nwait 2");
				string sFirst = s.send("screen");
				Assert.Contains("Button (825,220,100,60) [s_btn_right]", sFirst);
				Assert.Contains("Texture (591,199,120,76) [fish_goldfish]", sFirst);
				// the second page holds the guppies; a touch on the book leaves the dock hidden
				s.send("tap 875 250\nwait 1");
				string sSecond = s.send("screen");
				Assert.Contains("[roulette]", sSecond);
				Assert.DoesNotContain("view=MenuManager", sSecond);
				s.send("tap 788 442\nwait 1");
				Assert.Contains("[s_tresure_05]", s.send("screen"));
				Assert.Matches("selected e(Coin|Ring|Exp)", s.send("tap 172 322\nwait 1"));
				s.send("wait 4");
			}
			JsonObject pInfo = (JsonObject)Players.account(h)["pInfo_"];
			Assert.Contains("1", (string)pInfo["fishtreasure"]);
			Assert.True((string)pInfo["coin"] != "600" || (string)pInfo["cash"] != "10" || (string)pInfo["exp"] != "10");
		}
	}
}
