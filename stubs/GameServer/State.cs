// Stand-in for the game's server: what it keeps for the run, saved as JSON in a file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
	public sealed class Account
	{
		/// The e-mail for an e-mail account, the device id for a guest: what the client sends as
		/// its member number.
		[JsonInclude] public string sMemberNo_;
		[JsonInclude] public string sEmail_ = "";
		[JsonInclude] public string sPassword_ = "";
		[JsonInclude] public string sDeviceID_ = "";
		[JsonInclude] public string sNick_ = "";
		[JsonInclude] public string sGender_ = "0";
		[JsonInclude] public string sJ9Key_ = "";
		[JsonInclude] public string sIconImageHash_ = "";
		/// The picture UpdateIcon sent with its hash (Base64).
		[JsonInclude] public string sIconImage_ = "";
		[JsonInclude] public int iSequence_ = 100000;
		/// From a login to the next TankInfo.aspx the client replays what it saved, which the
		/// sequence does not count again: the client takes the login's sequence after a replay.
		public bool bReplaying_;
		/// The member number that friends, visits and gifts name the player by.
		[JsonInclude] public int iID_;
		/// The member numbers of the players this one has added as friends.
		[JsonInclude] public List<int> pFriends_ = new List<int>();

		/// PlayerInfo's attributes, as UpdatePlayer sends them.
		[JsonInclude] public Dictionary<string, string> pInfo_ = new Dictionary<string, string>
		{
			{ "level", "1" }, { "exp", "0" }, { "coin", "1000" }, { "cash", "10" }, { "heart", "10" },
			{ "poplevel", "1" }, { "popexp", "0" }, { "defaulttank", "" }, { "defaultfood", "" },
			{ "quest", "" }, { "reward", "" }, { "stats", "" }, { "fishtreasure", "" },
		};
		/// The rows of the player's lists, each an element's attributes, in the order they were added.
		[JsonInclude] public List<Dictionary<string, string>> pTanks_ = new List<Dictionary<string, string>>();
		[JsonInclude] public List<Dictionary<string, string>> pFishes_ = new List<Dictionary<string, string>>();
		[JsonInclude] public List<Dictionary<string, string>> pFoods_ = new List<Dictionary<string, string>>();
		[JsonInclude] public List<Dictionary<string, string>> pDecorations_ = new List<Dictionary<string, string>>();
		[JsonInclude] public List<Dictionary<string, string>> pVisitors_ = new List<Dictionary<string, string>>();
	}

	public sealed class State
	{
		[JsonInclude] public List<Account> pAccounts_ = new List<Account>();
		/// Gifts and thank-you cards, each a Gift element's attributes.
		[JsonInclude] public List<Dictionary<string, string>> pGifts_ = new List<Dictionary<string, string>>();
		[JsonInclude] public int iLastGift_;
		/// The play log's entries, each the fields of one procAppLog request.
		[JsonInclude] public List<Dictionary<string, string>> pLogs_ = new List<Dictionary<string, string>>();
		private string sFile_;

		public static State load(string sFile)
		{
			State s = sFile != null && File.Exists(sFile) ? JsonSerializer.Deserialize<State>(File.ReadAllText(sFile)) : new State();
			s.sFile_ = sFile;
			return s;
		}

		public void save()
		{
			if (sFile_ == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(sFile_)));
			File.WriteAllText(sFile_, JsonSerializer.Serialize(this, new JsonSerializerOptions { WriteIndented = true }));
		}

		/// A guest account is found by its device.
		public Account findDevice(string sDevice) { return pAccounts_.Find(a => a.sEmail_ == "" && a.sDeviceID_ == sDevice); }
		public Account findEmail(string sEmail) { return pAccounts_.Find(a => a.sEmail_ != "" && a.sEmail_ == sEmail); }
		public Account findKey(string sKey) { return pAccounts_.Find(a => a.sJ9Key_ == sKey); }
		public Account findID(string sID) { return pAccounts_.Find(a => a.iID_.ToString() == sID); }

		/// A new account, with the next member number.
		public Account add(string sMemberNo)
		{
			Account a = new Account();
			a.sMemberNo_ = sMemberNo;
			a.iID_ = 1000101 + pAccounts_.Count;
			pAccounts_.Add(a);
			return a;
		}
	}
}
