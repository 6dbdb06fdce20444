// Stand-in for the game's server: the player's own data (TankInfo, AddTank, PlayerInfo2,
// getserverdate, UpdatePlayer), kept per account and returned as the client reads it; and the play
// log (procAppLog).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace GameServer
{
	public sealed partial class Server
	{
		/// The "none" breeding time that TankManager reads: its first 8 characters are 20000101.
		public const string NO_BREEDTIME = "20000101000000";

		/// What the server's clock says; a setting can move it (yyyyMMddHHmmss).
		public DateTime now() { return pOptions_.sNow_ != null ? DateTime.ParseExact(pOptions_.sNow_, "yyyyMMddHHmmss", null) : DateTime.Now; }

		private void addPlayerPages()
		{
			pPages_["getserverdate.aspx"] = f => "<J9Aqua>" + element("ServerDate", "DBDate", now().ToString("yyyyMMddHHmmss")).OuterXml + "</J9Aqua>";
			pPages_["TankInfo.aspx"] = f => player(f, a => { a.bReplaying_ = false; return "<J9Aqua>" + list("Tanks", "Tank", a.pTanks_).OuterXml + "</J9Aqua>"; });
			pPages_["AddTank.aspx"] = f => player(f, a =>
			{
				Dictionary<string, string> t = tank(f);
				a.pTanks_.Add(t);
				if (t["breeding"] == "False" && a.pInfo_["defaulttank"] == "") a.pInfo_["defaulttank"] = t["id"];
				return reply("OK");
			});
			pPages_["PlayerInfo2.aspx"] = f => player(f, playerInfo);
			// the play log (J9LogManager), kept as it comes
			pPages_["procAppLog.aspx"] = f => { pState_.pLogs_.Add(f); return "OK"; };
			pPages_["UpdatePlayer.aspx"] = f => player(f, a =>
			{
				foreach (string k in new List<string>(a.pInfo_.Keys))
				{
					if (f.ContainsKey(k)) a.pInfo_[k] = f[k];
				}
				return reply("OK");
			});
		}

		/// The pages the client counts in its sequence number when it sends them (seq++); the
		/// server counts them as they arrive, but not in a replay, so that the two differ only by
		/// what never arrived.
		private static readonly HashSet<string> SEQUENCED = new HashSet<string>
		{
			"UpdatePlayer.aspx", "UpdateTank.aspx", "AddFish.aspx", "UpdateFishWithJson.aspx", "RemoveFish.aspx",
			"AddFood.aspx", "UpdateFoodWithJson.aspx", "UpdateFood.aspx", "AddDeco.aspx", "UpdateDeco.aspx", "RemoveDeco.aspx",
			"AddFriendWithAccountID.aspx", "AddFriendWithEmail.aspx", "RemoveFriend.aspx", "FriendVisitWithJson.aspx",
			"UpdateVisitorInfo.aspx", "UpdateVisitorInfoWithJson.aspx", "GiftItem.aspx",
			"GetIconImage.aspx", "UpdateIcon.aspx",
		};

		/// Runs a page for the account whose j9key the request carries; a key that a newer login
		/// replaced gets "Wrong J9Key".
		private string player(Dictionary<string, string> f, Func<Account, string> page)
		{
			Account a = pState_.findKey(field(f, "j9key"));
			if (a == null) return reply("Wrong J9Key");
			// the queued AddTank counts (it sends breed in lower case); the Loading scene's does not
			bool bCounted = SEQUENCED.Contains(sPage_) || (sPage_ == "AddTank.aspx" && field(f, "breed") == field(f, "breed").ToLowerInvariant());
			if (bCounted && !a.bReplaying_) a.iSequence_++;
			return page(a);
		}

		/// The fields of a page that sends its key elsewhere than in "j9key", for player().
		private static Dictionary<string, string> keyOf(string sKey) { return new Dictionary<string, string> { { "j9key", sKey } }; }

		/// A tank as AddTank and UpdateTank send it: "breed" comes back as "breeding", and a
		/// breedtime of "0" as the "none" value.
		private static Dictionary<string, string> tank(Dictionary<string, string> f)
		{
			string sTime = field(f, "breedtime");
			return new Dictionary<string, string>
			{
				{ "id", field(f, "id") }, { "name", field(f, "name") }, { "level", field(f, "level") },
				{ "bg", field(f, "bg") }, { "sand", field(f, "sand") },
				{ "breeding", bool.Parse(field(f, "breed")) ? "True" : "False" },
				{ "breedtime", sTime.Length < 8 ? NO_BREEDTIME : sTime },
			};
		}

		private string playerInfo(Account a)
		{
			List<object> pInfo = new List<object>();
			foreach (KeyValuePair<string, string> p in a.pInfo_) { pInfo.Add(p.Key); pInfo.Add(p.Value); }
			return reply("OK", element("PlayerInfo", pInfo.ToArray()), list("Tanks", "Tank", a.pTanks_), list("Fishes", "Fish", a.pFishes_),
				list("Foods", "Food", a.pFoods_), list("Decorations", "Decoration", a.pDecorations_), list("visitors", "visitor", a.pVisitors_));
		}

		private static XmlElement list(string sName, string sItem, List<Dictionary<string, string>> pRows)
		{
			XmlElement e = element(sName);
			foreach (Dictionary<string, string> r in pRows)
			{
				XmlElement i = e.OwnerDocument.CreateElement(sItem);
				foreach (KeyValuePair<string, string> p in r) i.SetAttribute(p.Key, p.Value);
				e.AppendChild(i);
			}
			return e;
		}
	}
}
