using System.Text.Json.Nodes;
using Xunit;

/// The player's progress: the tutorial, quests, the daily bonus and level-up, driven through the host.
public class ProgressTests
{
	private static HostRun.Session play(HostRun h, params string[] pOptions)
	{
		HostRun.Session s = h.session(pOptions.Length > 0 ? pOptions : Players.CLOCK);
		s.send("wait 10");
		return s;
	}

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
			using (HostRun.Session s = play(h))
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
			using (HostRun.Session s = play(h))
			{
				s.send("press MenuOpenEtc\nwait 0.5\npress MenuQuest\nwait 1");
				string sOpen = s.send("screen");
				Assert.Contains("\"퀘스트0/3진행 중\"", sOpen);
				Assert.DoesNotContain("[quest_gsbReward_]", sOpen);
				s.send("tap 809 193\nwait 2");
			}
			Assert.Equal("600", (string)Players.account(h)["pInfo_"]["coin"]);

			// three feedings done: the quest is finished
			Players.change(h, a =>
			{
				string[] pStats = ((string)a["pInfo_"]["stats"]).Split(',');
				pStats[9] = "3";
				a["pInfo_"]["stats"] = string.Join(",", pStats);
			});
			using (HostRun.Session s = play(h))
			{
				s.send("press MenuOpenEtc\nwait 0.5\npress MenuQuest\nwait 1");
				Assert.Contains("\"퀘스트3/3완료\"", s.send("screen"));
				s.send("tap 809 193\nwait 4");
			}
			JsonObject pInfo = (JsonObject)Players.account(h)["pInfo_"];
			Assert.Equal("650", (string)pInfo["coin"]);
			Assert.Equal("30", (string)pInfo["exp"]);
			Assert.Contains("q_buyfish", (string)pInfo["quest"]);
		}
	}

	[Fact]
	public void theNextDaysFirstStartGivesTheDailyBonusAndItsExpALevel()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = play(h, "--now", "20261215120000"))
			{
				string sBonus = s.send("screen");
				Assert.Contains("Box (339,143,87,86) [daily_texBubbleOn_]", sBonus);
				Assert.Contains("\"200\" [daily_gslMR60_]", sBonus);
				Assert.Contains("[levelup_texLevelUpWindowBG_]", sBonus);
				s.send("wait 4");
			}
			Assert.Equal("2", (string)Players.account(h)["pInfo_"]["level"]);
			Assert.Equal("210", (string)Players.account(h)["pInfo_"]["exp"]);
			using (HostRun.Session s = play(h, "--now", "20261215130000"))
			{
				Assert.DoesNotContain("[daily_", s.send("screen"));
			}
		}
	}
}
