// Stand-in for the game's server: accounts and login (CreateDeviceAccount, CreateAccount,
// J9AquaDeviceLogin, J9AquaLogin, ChangeUsernick, ChangeAccountType). A login gives a new j9key of
// 32 characters.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		private void addAccountPages()
		{
			pPages_["CreateDeviceAccount.aspx"] = f =>
			{
				string sDevice = secret(f, "deviceid");
				if (pState_.findDevice(sDevice) != null) return reply("Device already exist");
				Account a = pState_.add(sDevice);
				a.sDeviceID_ = sDevice;
				a.sNick_ = "Guest" + pState_.pAccounts_.Count;
				return reply("OK");
			};
			pPages_["CreateAccount.aspx"] = f =>
			{
				string sEmail = secret(f, "acctid");
				if (pState_.findEmail(sEmail) != null) return reply("Account already exist");
				Account a = signUp(pState_.add(sEmail), sEmail, f);
				a.sDeviceID_ = secret(f, "deviceid");
				return reply("OK");
			};
			pPages_["J9AquaDeviceLogin.aspx"] = f =>
			{
				Account a = pState_.findDevice(secret(f, "deviceid"));
				return a == null ? reply("Cannot find the device") : login(a);
			};
			pPages_["ChangeUsernick.aspx"] = f => player(keyOf(secret(f, "j9key")), a =>
			{
				a.sNick_ = secret(f, "newusernick");
				return reply("OK");
			});
			// a guest becomes an e-mail account, which logs in by its e-mail from then on
			pPages_["ChangeAccountType.aspx"] = f => player(keyOf(secret(f, "j9key")), a =>
			{
				string sEmail = secret(f, "id");
				if (pState_.findEmail(sEmail) != null) return reply("Account already exist");
				signUp(a, sEmail, f);
				return reply("OK");
			});
			pPages_["J9AquaLogin.aspx"] = f =>
			{
				Account a = pState_.findEmail(secret(f, "acctid"));
				if (a == null) return reply("Account not exist");
				if (a.sPassword_ != secret(f, "pwd")) return reply("Invalid Password");
				return login(a);
			};
		}

		/// The account made an e-mail account with the sign-up form's fields.
		private static Account signUp(Account a, string sEmail, Dictionary<string, string> f)
		{
			a.sMemberNo_ = sEmail;
			a.sEmail_ = sEmail;
			a.sPassword_ = secret(f, "pwd");
			a.sNick_ = secret(f, "usernick");
			a.sGender_ = secret(f, "gender");
			return a;
		}

		/// A banned player's reply passes the client's first check (it holds "OK") and stops it at
		/// the second, which looks for "Banned Player" first.
		private string login(Account a)
		{
			if (pOptions_.pBanned_.Contains(a.sMemberNo_)) return reply("OK", element("Status", "text", "Banned Player"));
			a.sJ9Key_ = Guid.NewGuid().ToString("N");
			a.bReplaying_ = true;
			return reply("OK", element("Login", "j9key", a.sJ9Key_, "usernick", a.sNick_, "iconimagehash", a.sIconImageHash_, "sequence", a.iSequence_));
		}
	}
}
