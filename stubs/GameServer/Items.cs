// Stand-in for the game's server: the player's fish, food, decorations and tanks, changed as the
// client's requests say, so that the next PlayerInfo2 returns them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Procurios.Public;

namespace GameServer
{
	public sealed partial class Server
	{
		private static readonly string[] FISH = { "id", "name", "kind", "body", "eye", "tex", "currage", "fedtime", "happytime", "happiness", "tankid", "breedtankid", "recentfood", "mouth", "head", "glasses", "hungrytime" };
		private static readonly string[] FOOD = { "id", "kind", "count" };
		private static readonly string[] DECO = { "id", "kind", "pos", "tankid", "cleaningtime" };

		private void addItemPages()
		{
			pPages_["AddFish.aspx"] = f => player(f, a => { put(a.pFishes_, row(f, FISH)); return reply("OK"); });
			pPages_["UpdateFishWithJson.aspx"] = f => player(f, a =>
			{
				// the same fish may come several times in one batch: the entries apply in order
				foreach (Hashtable e in entries(f, "updateFish"))
				{
					Dictionary<string, string> r = row(e, FISH);
					foreach (string k in new[] { "fedtime", "happytime", "hungrytime" }) r[k] = dbTime(r[k]);
					put(a.pFishes_, r);
				}
				return reply("OK");
			});
			pPages_["RemoveFish.aspx"] = f => player(f, a => { a.pFishes_.RemoveAll(r => r["id"] == field(f, "id")); return reply("OK"); });
			pPages_["AddFood.aspx"] = f => player(f, a => { put(a.pFoods_, row(f, FOOD)); return reply("OK"); });
			pPages_["UpdateFood.aspx"] = pPages_["AddFood.aspx"];
			pPages_["UpdateFoodWithJson.aspx"] = f => player(f, a =>
			{
				foreach (Hashtable e in entries(f, "updateFood")) put(a.pFoods_, row(e, FOOD));
				return reply("OK");
			});
			pPages_["RemoveFood.aspx"] = f => player(f, a => { a.pFoods_.RemoveAll(r => r["id"] == field(f, "id")); return reply("OK"); });
			pPages_["AddDeco.aspx"] = f => player(f, a => { put(a.pDecorations_, row(f, DECO)); return reply("OK"); });
			pPages_["UpdateDeco.aspx"] = pPages_["AddDeco.aspx"];
			pPages_["RemoveDeco.aspx"] = f => player(f, a => { a.pDecorations_.RemoveAll(r => r["id"] == field(f, "id")); return reply("OK"); });
			pPages_["UpdateTank.aspx"] = f => player(f, a => { put(a.pTanks_, tank(f)); return reply("OK"); });
		}

		/// Adds the row, or replaces the one with its id.
		private static void put(List<Dictionary<string, string>> pRows, Dictionary<string, string> r)
		{
			int i = pRows.FindIndex(o => o["id"] == r["id"]);
			if (i < 0) pRows.Add(r);
			else pRows[i] = r;
		}

		private static Dictionary<string, string> row(Dictionary<string, string> f, string[] pNames)
		{
			Dictionary<string, string> r = new Dictionary<string, string>();
			foreach (string k in pNames) r[k] = field(f, k);
			return r;
		}

		private static Dictionary<string, string> row(Hashtable e, string[] pNames)
		{
			Dictionary<string, string> r = new Dictionary<string, string>();
			foreach (string k in pNames) r[k] = e[k] == null ? "" : Convert.ToString(e[k], CultureInfo.InvariantCulture);
			return r;
		}

		/// The entries of a JSON list the client posts in its "jsontoken" field.
		private static ArrayList entries(Dictionary<string, string> f, string sList)
		{
			Hashtable pRoot = JSON.JsonDecode(field(f, "jsontoken")) as Hashtable;
			return pRoot != null && pRoot[sList] is ArrayList ? (ArrayList)pRoot[sList] : new ArrayList();
		}

		/// A time as the client's JSON carries it (DateTime.ToString, or "2011/01/01" for none) in
		/// the yyyyMMddHHmmss that PlayerInfo2 returns.
		private static string dbTime(string sTime)
		{
			DateTime t;
			if (DateTime.TryParseExact(sTime, "yyyyMMddHHmmss", null, DateTimeStyles.None, out t)) return sTime;
			return DateTime.TryParse(sTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out t) ? t.ToString("yyyyMMddHHmmss") : "20110101000000";
		}
	}
}
