using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// From login to the Main scene: the tanks, the game data, the player's things, the offline queue.
public class MainSceneTests
{
	private const string GUEST = "wait 7\ntap 481 543\ntap 168 500\ntap 350 566\nwait 2\n";
	// the tutorial's three steps: next, the extra menu's button, the reward
	private const string TUTORIAL = "tap 760 390\npress MenuOpenEtc\ntap 720 395\n";
	private const string NOW = "20261214120000";

	private static JsonObject account(HostRun h)
	{
		return (JsonObject)JsonNode.Parse(h.serverState())["pAccounts_"][0];
	}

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
		using (HostRun h = new HostRun())
		{
			h.run(GUEST + TUTORIAL + "wait 4\n", "--now", NOW);
			JsonNode pState = JsonNode.Parse(h.serverState());
			JsonObject a = (JsonObject)pState["pAccounts_"][0];
			a["pFishes_"] = JsonNode.Parse("[" + fish("f1", "clownBaby", "Nemo", "clown", 3) + "," + fish("f2", "tangBaby", "Dory", "tang", 7) + "]");
			a["pFoods_"] = JsonNode.Parse("[{\"id\":\"food1\",\"kind\":\"NormalFood\",\"count\":\"12\"}]");
			a["pDecorations_"] = JsonNode.Parse("[{\"id\":\"d1\",\"kind\":\"Seaweed\",\"pos\":\"5.000,-8.000,5.000\",\"tankid\":\"tank_01\",\"cleaningtime\":\"20261201000000\"}]");
			a["pInfo_"]["defaultfood"] = "food1";
			File.WriteAllText(Path.Combine(h.sRun_, "server-state.json"), pState.ToJsonString());

			string sOut = h.run("wait 10\nscreen\npress MenuFishInfo\nwait 1\nscreen\npress MenuBack\npress MenuFood\nwait 1\nscreen\n", "--now", NOW);

			string[] pScreens = Regex.Split(sOut, "> screen\n");
			Assert.Contains("\"2\" [s_fishcount]", pScreens[1]);
			Assert.Equal(2, Regex.Matches(pScreens[1], "\\[coin_smile_bubble\\]").Count);
			Assert.Contains("[clean_bubble]", pScreens[1]);
			// the mini info's age gauges: 3 and 7 of the kind's 10 on a gauge 50 wide
			Assert.Matches("Box \\(\\d+,\\d+,15,2\\) \\[s_smallbargauge\\]", pScreens[2]);
			Assert.Matches("Box \\(\\d+,\\d+,35,2\\) \\[s_smallbargauge\\]", pScreens[2]);
			Assert.Contains("Label (447,498,66,74) \"12\"", pScreens[3]);
		}
	}

	private static string fish(string sID, string sKind, string sName, string sBody, int iAge)
	{
		return "{\"id\":\"" + sID + "\",\"kind\":\"" + sKind + "\",\"name\":\"" + sName + "\",\"body\":\"" + sBody + "\",\"eye\":\"eye01\",\"tex\":\"" + sBody
			+ "01\",\"currage\":\"" + iAge + "\",\"fedtime\":\"20261214100000\",\"happytime\":\"20261214100000\",\"happiness\":\"0.5\",\"tankid\":\"tank_01\","
			+ "\"breedtankid\":\"none\",\"recentfood\":\"none\",\"mouth\":\"\",\"head\":\"\",\"glasses\":\"\",\"hungrytime\":\"20110101000000\"}";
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

			string sOut = h.run("wait 7\nwait 2\n", "--now", NOW);

			Assert.Contains("curr state : eRequestUpLoad", sOut);
			Assert.Equal("600", (string)account(h)["pInfo_"]["coin"]);
			Assert.EndsWith(",1", (string)account(h)["pInfo_"]["stats"]);
		}
	}
}
