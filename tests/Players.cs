using System.IO;
using System.Text.Json.Nodes;

/// Players the job tests start from, made through the program itself.
public static class Players
{
	/// The server's clock in the tests (yyyyMMddHHmmss).
	public const string NOW = "20261214120000";
	public static readonly string[] CLOCK = { "--now", NOW };

	public const string GUEST = "wait 7\ntap 481 543\ntap 168 500\ntap 350 566\nwait 2\n";
	// the tutorial's three steps: next, the extra menu's button, the reward
	public const string TUTORIAL = "tap 760 390\npress MenuOpenEtc\ntap 720 395\n";

	/// A guest who has done the tutorial, with three fish (Nemo and Dory fed two hours ago, Goldie fed and
	/// hungry for three days and angry), 12 basic and 5 calming foods, and a dirty seaweed.
	public static HostRun returning()
	{
		HostRun h = new HostRun();
		h.run(GUEST + TUTORIAL + "wait 4\n", CLOCK);
		change(h, a => seed(a));
		return h;
	}

	private static void seed(JsonObject a)
	{
		a["pFishes_"] = JsonNode.Parse("[" + fish("f1", "ClownWhite", "Nemo", "Clown", "Clown_t_01_00", 3, "20261214100000", "20110101000000") + ","
			+ fish("f2", "TangGreenFrill", "Dory", "Tang", "Tang_t_02_01", 7, "20261214100000", "20110101000000") + ","
			+ fish("f3", "GoldfishBlack", "Goldie", "GoldFish", "GoldFish_t_03_00", 2, "20261211120000", "20261211120000") + "]");
		a["pFoods_"] = JsonNode.Parse("[{\"id\":\"food1\",\"kind\":\"NormalFood\",\"count\":\"12\"},{\"id\":\"food3\",\"kind\":\"CalmFood\",\"count\":\"5\"}]");
		a["pDecorations_"] = JsonNode.Parse("[{\"id\":\"d1\",\"kind\":\"Seaweed\",\"pos\":\"5.000,-8.000,5.000\",\"tankid\":\"tank_01\",\"cleaningtime\":\"20261201000000\"}]");
		a["pInfo_"]["defaultfood"] = "food1";
	}

	public static string fish(string sID, string sKind, string sName, string sBody, string sTex, int iAge, string sFed, string sHungry)
	{
		return "{\"id\":\"" + sID + "\",\"kind\":\"" + sKind + "\",\"name\":\"" + sName + "\",\"body\":\"" + sBody + "\",\"eye\":\"eye01\",\"tex\":\"" + sTex
			+ "\",\"currage\":\"" + iAge + "\",\"fedtime\":\"" + sFed + "\",\"happytime\":\"" + sFed + "\",\"happiness\":\"0.5\",\"tankid\":\"tank_01\","
			+ "\"breedtankid\":\"none\",\"recentfood\":\"none\",\"mouth\":\"\",\"head\":\"\",\"glasses\":\"\",\"hungrytime\":\"" + sHungry + "\"}";
	}

	/// Changes the player's record on the server while the program is not running; what the
	/// phone saved to send at its next login counts as sent before.
	public static void change(HostRun h, System.Action<JsonObject> pChange)
	{
		changeState(h, pState => pChange((JsonObject)pState["pAccounts_"][0]));
	}

	/// Changes the server's whole state (every account, the gifts) in the same way.
	public static void changeState(HostRun h, System.Action<JsonObject> pChange)
	{
		File.Delete(Path.Combine(h.sRun_, "files", "Guest1request.xml"));
		JsonObject pState = (JsonObject)JsonNode.Parse(h.serverState());
		pChange(pState);
		File.WriteAllText(Path.Combine(h.sRun_, "server-state.json"), pState.ToJsonString());
	}

	/// Sets the player's stat at its place in the game data's list of stats.
	public static void setStat(HostRun h, int iIndex, string sValue)
	{
		change(h, a =>
		{
			string[] pStats = ((string)a["pInfo_"]["stats"]).Split(',');
			pStats[iIndex] = sValue;
			a["pInfo_"]["stats"] = string.Join(",", pStats);
		});
	}

	/// The program started for the player, the Main scene up.
	public static HostRun.Session play(HostRun h, params string[] pOptions)
	{
		HostRun.Session s = h.session(pOptions.Length > 0 ? pOptions : CLOCK);
		s.send("wait 10");
		return s;
	}

	/// Collects coin bubbles until a fish is hungry, then feeds it the basic food from the food menu.
	public static void feedAHungryFish(HostRun.Session s)
	{
		for (int i = 0; i < 5 && !s.send("screen").Contains("[feed_bubble]"); i++)
		{
			s.tap("coin_smile_bubble");
			s.send("wait 3");
		}
		s.send("press MenuFood\nwait 1\ntap 426 535");
		s.tap("feed_bubble");
	}

	public static void addFish(HostRun h, string sFish) { change(h, a => a["pFishes_"].AsArray().Add(JsonNode.Parse(sFish))); }

	public static void addTank(HostRun h, string sID, string sName)
	{
		change(h, a => a["pTanks_"].AsArray().Add(JsonNode.Parse("{\"id\":\"" + sID + "\",\"name\":\"" + sName + "\",\"level\":\"1\",\"bg\":\"Blue\",\"sand\":\"BrightSugar\",\"breeding\":\"False\",\"breedtime\":\"20000101000000\"}")));
	}

	/// The player's record on the server (or the record of the i-th player on it).
	public static JsonObject account(HostRun h, int i = 0)
	{
		return (JsonObject)JsonNode.Parse(h.serverState())["pAccounts_"][i];
	}

	public static System.Collections.Generic.IEnumerable<JsonNode> fishes(HostRun h) { return (JsonArray)account(h)["pFishes_"]; }

	public static JsonObject fishOf(HostRun h, string sID)
	{
		foreach (JsonNode f in (JsonArray)account(h)["pFishes_"])
		{
			if ((string)f["id"] == sID) return (JsonObject)f;
		}
		return null;
	}
}
