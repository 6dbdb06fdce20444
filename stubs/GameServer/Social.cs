// Stand-in for the game's server: friends, followers, visits, gifts and icons. A friend is one-way:
// a player who has added this one and is not yet added back is a follower.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Procurios.Public;

namespace GameServer
{
	public sealed partial class Server
	{
		private void addSocialPages()
		{
			pPages_["FriendInfo.aspx"] = f => player(f.ContainsKey("J9Key") ? keyOf(f["J9Key"]) : f,
				a => reply("OK", people(a.pFriends_.Select(i => pState_.findID(i.ToString())))));
			pPages_["FollowerInfo.aspx"] = f => player(f, a => reply("OK", people(pState_.pAccounts_.Where(b => b.pFriends_.Contains(a.iID_) && !a.pFriends_.Contains(b.iID_)))));
			pPages_["SearchFriendWithUsernick.aspx"] = f => player(f, a =>
			{
				ArrayList pFound = new ArrayList();
				foreach (Account b in pState_.pAccounts_.Where(b => b != a && b.sNick_ == field(f, "usernick")))
				{
					pFound.Add(new Hashtable { { "usernick", b.sNick_ }, { "id", b.iID_.ToString() }, { "level", int.Parse(b.pInfo_["level"]) }, { "email", b.sEmail_ }, { "iconimagehash", b.sIconImageHash_ } });
				}
				return JSON.JsonEncode(new Hashtable { { "bResult", pFound.Count > 0 }, { "Friends", pFound } }).Replace(": true", ":true");
			});
			pPages_["AddFriendWithAccountID.aspx"] = f => player(f, a => addFriend(a, pState_.findID(field(f, "userid"))));
			pPages_["AddFriendWithEmail.aspx"] = f => player(f, a => addFriend(a, pState_.findEmail(field(f, "email"))));
			pPages_["RemoveFriend.aspx"] = f => player(f, a => { a.pFriends_.Remove(int.Parse(field(f, "friendid"))); return reply("OK"); });
			pPages_["RandomFriendInfo.aspx"] = f => player(f, a =>
			{
				List<Account> pOthers = pState_.pAccounts_.Where(b => b != a && !a.pFriends_.Contains(b.iID_)).ToList();
				return pOthers.Count == 0 ? reply("No other player") : tankOf(pOthers[new Random().Next(pOthers.Count)]);
			});
			pPages_["FriendTankInfo.aspx"] = f => player(f, a => tankOf(field(f, "friendid") == HARBOR ? harbor() : pState_.findID(field(f, "friendid"))));
			pPages_["UserTankInfo.aspx"] = f => player(f, a => tankOf(pState_.findID(field(f, "userid"))));
			pPages_["FriendVisitWithJson.aspx"] = f => player(f, a =>
			{
				foreach (Hashtable e in entries(f, "friendVisit"))
				{
					Account b = pState_.findID(Convert.ToString(e["friendid"]));
					if (b == null) continue;
					b.pVisitors_.Add(new Dictionary<string, string>
					{
						{ "visitorid", a.iID_.ToString() }, { "visitornick", a.sNick_ }, { "nick", a.sNick_ }, { "visittime", now().ToString("yyyyMMddHHmmss") },
						{ "objtype", Convert.ToString(e["objtype"]) }, { "objid", Convert.ToString(e["objid"]) }, { "amount", Convert.ToString(e["amount"]) },
						{ "iconimagehash", a.sIconImageHash_ },
					});
				}
				return reply("OK");
			});
			pPages_["UpdateVisitorInfo.aspx"] = f => player(f, a => { removeVisit(a, field(f, "visitorid"), field(f, "objid")); return reply("OK"); });
			pPages_["UpdateVisitorInfoWithJson.aspx"] = f => player(f, a =>
			{
				foreach (Hashtable e in entries(f, "UpdateVisitorInfo")) removeVisit(a, Convert.ToString(e["visitorid"]), Convert.ToString(e["objid"]));
				return reply("OK");
			});
			pPages_["AddBabyFishToFriend.aspx"] = f => player(f, a =>
			{
				Account b = pState_.findID(field(f, "friendid"));
				if (b == null) return reply("No such player");
				put(b.pFishes_, row(f, FISH));
				return reply("OK");
			});
			pPages_["NotifyRequest.aspx"] = f => player(f, a => reply("OK"));
			pPages_["GiftItem.aspx"] = gift;
			pPages_["UpdateIcon.aspx"] = f => player(f, a =>
			{
				a.sIconImageHash_ = field(f, "imagehash");
				a.sIconImage_ = field(f, "image");
				return reply("OK");
			});
			// a picture is found by its hash; the presets' hashes (1-6) have none
			pPages_["GetIconImage.aspx"] = f => player(f, a =>
			{
				Account b = pState_.pAccounts_.Find(o => o.sIconImageHash_ == field(f, "imagehash") && o.sIconImageHash_.Length > 1);
				return reply("OK", element("IconInfo", "iconimage", b == null ? "" : b.sIconImage_));
			});
		}

		/// The team's member number, which every player has as a friend (FriendManager).
		private const string HARBOR = "1000014";

		/// The team's tank: a blue tank with white sand, and nothing in it.
		private static Account harbor()
		{
			Account a = new Account { iID_ = int.Parse(HARBOR), sNick_ = "HarborTeam" };
			a.pInfo_["defaulttank"] = "tank_01";
			a.pTanks_.Add(new Dictionary<string, string> { { "id", "tank_01" }, { "name", "HarborTeam" }, { "level", "1" }, { "bg", "Blue" }, { "sand", "BrightSugar" }, { "breeding", "False" }, { "breedtime", NO_BREEDTIME } });
			return a;
		}

		/// The Friends list of FriendInfo and FollowerInfo.
		private System.Xml.XmlElement people(IEnumerable<Account> pPeople)
		{
			System.Xml.XmlElement e = element("Friends");
			foreach (Account b in pPeople.Where(b => b != null))
			{
				e.AppendChild(element("Friend", "id", b.iID_, "usernick", b.sNick_, "level", b.pInfo_["level"], "poplevel", b.pInfo_["poplevel"],
					"iconimagehash", b.sIconImageHash_, "actioncount", b.pVisitors_.Count));
			}
			return e;
		}

		/// The refusals hold the words that the client's social screen looks for.
		private static string addFriend(Account a, Account b)
		{
			if (b == null) return reply("No player with that email");
			if (b == a) return reply("That is you");
			if (a.pFriends_.Contains(b.iID_)) return reply("Already a friend");
			a.pFriends_.Add(b.iID_);
			return reply("OK");
		}

		/// Another player's tank, as PlayerInfo2 gives it, with who it is.
		private string tankOf(Account b)
		{
			if (b == null) return reply("No such player");
			System.Xml.XmlDocument d = new System.Xml.XmlDocument();
			d.LoadXml(playerInfo(b));
			System.Xml.XmlElement p = d.DocumentElement["PlayerInfo"];
			p.SetAttribute("id", b.sNick_);
			p.SetAttribute("acctid", b.iID_.ToString());
			p.SetAttribute("iconimagehash", b.sIconImageHash_);
			return d.OuterXml;
		}

		private static void removeVisit(Account a, string sVisitor, string sObject)
		{
			a.pVisitors_.RemoveAll(r => r["visitorid"] == sVisitor && r["objid"] == sObject);
		}

		/// GiftItem: 0 the gifts the player sent, 1 those sent to the player, 2 sends one, 3 marks one
		/// received as taken, 4 sends a thank-you card, 5 and 6–8 delete a card or a post.
		private string gift(Dictionary<string, string> f)
		{
			Hashtable j = JSON.JsonDecode(field(f, "sjsontoken")) as Hashtable ?? new Hashtable();
			return player(keyOf(Convert.ToString(j["sJ9Key"])), a => gift(a, j));
		}

		private string gift(Account a, Hashtable j)
		{
			string sMe = a.iID_.ToString();
			switch (Convert.ToInt32(j["iSubProtocol"]))
			{
				case 0: return reply("OK", list("Gifts", "Gift", pState_.pGifts_.Where(g => g["sender"] == sMe).ToList()));
				case 1: return reply("OK", list("Gifts", "Gift", pState_.pGifts_.Where(g => g["recipient"] == sMe).ToList()));
				case 2:
				case 4:
					bool bThanks = Convert.ToInt32(j["iSubProtocol"]) == 4;
					Account b = pState_.findID(Convert.ToString(j["recipient"]));
					if (b == null) return reply("No such player");
					pState_.pGifts_.Add(new Dictionary<string, string>
					{
						{ "instanceid", (++pState_.iLastGift_).ToString() }, { "data", now().ToString("yyyy-MM-dd HH:mm:ss") }, { "sender", sMe },
						{ "recipient", b.iID_.ToString() }, { "itemid", bThanks ? "0" : Convert.ToString(j["giftid"]) }, { "message", Convert.ToString(j["message"]) },
						{ "thanks", bThanks ? "1" : "0" }, { "checked", "0" }, { "checkeddate", "" }, { "sendername", a.sNick_ },
					});
					return reply("OK");
				case 3:
					// a claimed gift stays in the list, to be thanked for or deleted
					foreach (Dictionary<string, string> g in pState_.pGifts_.Where(g => g["instanceid"] == Convert.ToString(j["instanceid"]) && g["recipient"] == sMe))
					{
						g["checked"] = "1";
						g["checkeddate"] = now().ToString("yyyyMMddHHmmss");
					}
					return reply("OK");
				default:
					string sID = Convert.ToString(j["instanceid"]);
					pState_.pGifts_.RemoveAll(g => g["instanceid"] == sID && (g["recipient"] == sMe || g["sender"] == sMe));
					return reply("OK");
			}
		}
	}
}
