// Stand-in for the game's server: friends, gifts and icons as the Main scene first asks for them.
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		private void addSocialPages()
		{
			pPages_["FriendInfo.aspx"] = f => player(f.ContainsKey("J9Key") ? new Dictionary<string, string> { { "j9key", f["J9Key"] } } : f,
				a => reply("OK", element("Friends")));
			pPages_["GiftItem.aspx"] = f => reply("OK");
			pPages_["GetIconImage.aspx"] = f => player(f, a => reply("OK", element("IconInfo", "iconimage", "")));
		}
	}
}
