using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// From login to the Main scene: the tanks, the game data, the player's things, the offline queue.
public class MainSceneTests
{
	private const string GUEST = Players.GUEST;
	private const string TUTORIAL = Players.TUTORIAL;
	private const string NOW = Players.NOW;

	private static JsonObject account(HostRun h) { return Players.account(h); }

	[Fact]
	public void aNewPlayerGetsTanksGameDataAndTheHud()
	{
		using (HostRun h = new HostRun())
		{
			string sScreen = HostRun.lastScreen(h.run(GUEST + "screen\n", "--now", NOW));

			JsonArray pTanks = (JsonArray)account(h)["pTanks_"];
			Assert.Equal(2, pTanks.Count);
			Assert.Equal("False", (string)pTanks[0]["breeding"]);
			Assert.Equal("True", (string)pTanks[1]["breeding"]);
			Assert.NotNull(h.pref("fishData"));
			Assert.NotNull(h.pref("giftData"));
			Assert.Contains("<PlayerInfo level=\"1\"", HostRun.base64(h.pref("playerInfo")));
			Assert.Contains("\"10\" [s_cash_text]", sScreen);
			Assert.Contains("\"Guest1\" [s_playerinfo]", sScreen);
			Assert.Contains("\"1\" [s_level]", sScreen);
			Assert.Contains("\"0\" [s_fishcount]", sScreen);
			Assert.Contains("view=MenuShop", sScreen);
			Assert.Contains("수족관에 오신 것을 환영해요", sScreen);
		}
	}

	[Fact]
	public void aReturningPlayersFishFoodAndDecorationsComeUp()
	{
		using (HostRun h = Players.returning())
		{
			string sOut = h.run("wait 10\nscreen\npress MenuFishInfo\nwait 1\nscreen\npress MenuBack\npress MenuFood\nwait 1\nscreen\n", "--now", NOW);

			string[] pScreens = Regex.Split(sOut, "> screen\n");
			Assert.Contains("\"3\" [s_fishcount]", pScreens[1]);
			Assert.Equal(2, Regex.Matches(pScreens[1], "\\[coin_smile_bubble\\]").Count);
			Assert.Single(Regex.Matches(pScreens[1], "\\[angry_bubble\\]"));
			Assert.Contains("[clean_bubble]", pScreens[1]);
			// the mini info's age gauges: 3, 7 and 2 of the kind's 10 on a gauge 50 wide
			Assert.Matches("Box \\(\\d+,\\d+,15,2\\) \\[s_smallbargauge\\]", pScreens[2]);
			Assert.Matches("Box \\(\\d+,\\d+,35,2\\) \\[s_smallbargauge\\]", pScreens[2]);
			Assert.Matches("Box \\(\\d+,\\d+,10,2\\) \\[s_smallbargauge\\]", pScreens[2]);
			Assert.Contains("\"12\"", pScreens[3]);
			Assert.Contains("\"5\"", pScreens[3]);
		}
	}

	[Fact]
	public void whatWasSavedOnQuitReachesTheServerAtTheNextLogin()
	{
		using (HostRun h = new HostRun())
		{
			// the tutorial's reward is saved on quit, before the queue could send it
			h.run(GUEST + TUTORIAL + "quit\n", "--now", NOW);
			Assert.Equal("1000", (string)account(h)["pInfo_"]["coin"]);
			Assert.StartsWith("j9encrypted\n", File.ReadAllText(Path.Combine(h.sRun_, "files", "Guest1request.xml")));

			// the next session replays it, then buys food for 10 coins and quits before the coins are sent
			string sOut = h.run("wait 10\npress MenuShop\nwait 1\ntap 530 390\nwait 2\ntap 186 221\nwait 1\ntap 369 483\nquit\n", "--now", NOW);

			Assert.Contains("curr state : eRequestUpLoad", sOut);
			Assert.Equal("600", (string)account(h)["pInfo_"]["coin"]);
			Assert.EndsWith(",1", (string)account(h)["pInfo_"]["stats"]);
			// the replay did not count: the third session still sends what the second saved
			h.run("wait 10\n", "--now", NOW);
			Assert.Equal("590", (string)account(h)["pInfo_"]["coin"]);
		}
	}
}
