/*
 * Tests of the shop, each run through HostRun sessions: its home page, tabs and inventory, and
 * buying fish, decorations, backgrounds, sand, food, hearts and accessories. open and the
 * coordinate constants are shared with the social tests. A purchase is checked on screen during
 * the session and again afterwards in the player's server record through Players.account,
 * Players.fishes or Players.fishOf. Players.change and Players.addFish edit the record before a
 * session to set balances or to add items.
 */
using System.Text.RegularExpressions;
using Xunit;

/// The shop, driven through the host a command at a time.
public class ShopTests
{
	/// Opens the shop on a category of its home page (the buttons' centres) and waits for its items.
	internal static string open(HostRun.Session s, string sCategory)
	{
		// sCategory is an "x y" pair from the constants below, put straight into a tap command.
		s.send("press MenuShop\nwait 1\ntap " + sCategory + "\nwait 2");
		return s.send("screen");
	}

	/// <summary>
	/// Centres of the home page's category buttons, as "x y" text for a tap.
	/// </summary>
	internal const string FISH = "415 390", DECO = "300 390", FOOD = "530 390", CASH = "70 390", SPECIAL = "645 390", CUSTOMIZE = "185 390";
	// the first and second items of a page, and a popup's buy button
	internal const string FIRST = "186 221", SECOND = "186 420", BUY = "369 483";

	[Fact]
	public void theShopsHomeAndTabsOpenAndCloseWithTheBanner()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			// The banner messages appear in the reply to the command itself, not in the screen
			// dump.
			string sOpened = s.send("press MenuShop\nwait 1");
			Assert.Contains("Ads: banner show", sOpened);
			string sHome = s.send("screen");
			Assert.Contains("[s_shop_btn_fish]", sHome);
			Assert.Contains("[s_shop_btn_special]", sHome);

			// The tab and the screen dump are sent as one command, and HostRun.lastScreen is
			// applied to its reply.
			Assert.Contains("\"흰동가리\" [s_shop_item_btn]", HostRun.lastScreen(s.send("tap " + FISH + "\nwait 2\nscreen")));
			Assert.Contains("\"금붕어\" [s_shop_item_btn]", HostRun.lastScreen(s.send("press Ring\nwait 2\nscreen")));
			// Each row holds a home button, the tab to press under it and a label that tab must
			// show.
			foreach (string[] p in new[] { new[] { DECO, "Plant", "\"해초\"" }, new[] { DECO, "Coral", "\"산호\"" }, new[] { DECO, "Sand", "\"노란 모래\"" },
				new[] { DECO, "BG", "\"노을 바다\"" }, new[] { DECO, "Etc", "\"보물상자\"" }, new[] { FOOD, "All", "\"진정 먹이 (x5)\"" },
				new[] { CASH, "All", "\"링 55개\"" }, new[] { SPECIAL, "Set", "\"시작 세트\"" } })
			{
				// Each row starts again from Home, so no tab state carries over from the row
				// before.
				s.send("press Home\nwait 1\ntap " + p[0] + "\nwait 1\npress " + p[1] + "\nwait 2");
				Assert.Contains(p[2], s.send("screen"));
			}
			s.send("press Home\nwait 1\npress Inventory\nwait 2");
			Assert.Contains("[s_shop_inventory_title]", s.send("screen"));
			Assert.Contains("Ads: banner hide", s.send("press Close\nwait 1"));
			Assert.DoesNotContain("[s_shop_title]", s.send("screen"));
		}
	}

	[Fact]
	public void aFishIsNamedGivenEyesAndBoughtWhileThereAreCoins()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				open(s, FISH);
				s.send("tap " + SECOND + "\nwait 1");
				Assert.Contains("[s_btn_left]", s.send("screen"));
				// The eight \b erase the name in the box before Nemo2 is typed; the taps after it
				// choose and confirm the purchase.
				s.send("tap 480 120\ntype \\b\\b\\b\\b\\b\\b\\b\\bNemo2\ntap 723 249\nwait 0.5\ntap 379 497\nwait 4");
				Assert.Contains("\"500\" [s_coin_text]", s.send("screen"));
			}
			Assert.Contains(Players.fishes(h), f => (string)f["name"] == "Nemo2" && (string)f["kind"] == "ClownWhite" && (string)f["tankid"] == "tank_01");
			Assert.Equal("500", (string)Players.account(h)["pInfo_"]["coin"]);

			// without the coins the item only plays its refusal: no window opens
			Players.change(h, a => a["pInfo_"]["coin"] = "50");
			using (HostRun.Session s = Players.play(h))
			{
				open(s, FISH);
				s.send("tap " + SECOND + "\nwait 1");
				Assert.DoesNotContain("[s_btn_left]", s.send("screen"));
			}
		}
	}

	[Fact]
	public void aDecorationIsPlacedWhereItIsDraggedOrItsPurchaseCancelled()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				open(s, DECO);
				s.send("tap " + FIRST + "\nwait 1\ntap 379 497\nwait 1");
				Assert.Contains("view=MenuBuyDeco", s.send("screen"));
				s.send("press MenuCancelBuyDeco\nwait 2");
				// Cancelling leaves the coins at 600; the later purchase takes them to 550.
				Assert.Contains("\"600\" [s_coin_text]", s.send("screen"));

				s.send("press MenuShop\nwait 1\ntap " + DECO + "\nwait 2\ntap " + FIRST + "\nwait 1\ntap 379 497\nwait 1");
				// The drag moves the decoration away from the screen centre before confirming, so
				// its stored position differs from the one asserted against below.
				s.send("drag 480 320 300 250 1\nwait 0.5\npress MenuBuyDeco\nwait 4");
			}
			// Two decorations remain: the one the player had and the one bought; the cancelled one
			// was not stored.
			Assert.Equal(2, Players.account(h)["pDecorations_"].AsArray().Count);
			Assert.Equal("550", (string)Players.account(h)["pInfo_"]["coin"]);
			Assert.NotEqual("0.000,0.000,-8.000", (string)Players.account(h)["pDecorations_"][1]["pos"]);
		}
	}

	[Fact]
	public void aBackgroundOrSandChangesTheTanksLook()
	{
		using (HostRun h = Players.returning())
		{
			// Gives the player ten rings before the session.
			Players.change(h, a => a["pInfo_"]["cash"] = "10");
			using (HostRun.Session s = Players.play(h))
			{
				open(s, DECO);
				s.send("press BG\nwait 2\ntap " + SECOND + "\nwait 1\ntap 379 497\nwait 1\npress MenuBuyDeco\nwait 2");
				s.send("press MenuShop\nwait 1\ntap " + DECO + "\nwait 1\npress Sand\nwait 2\ntap " + SECOND + "\nwait 1\ntap 379 497\nwait 1\npress MenuBuyDeco\nwait 4");
			}
			// Background and sand are stored as fields of the first tank, not as decorations.
			Assert.Equal("Sunset", (string)Players.account(h)["pTanks_"][0]["bg"]);
			Assert.Equal("GoldSand", (string)Players.account(h)["pTanks_"][0]["sand"]);
		}
	}

	[Fact]
	public void foodAndHeartsAreBought()
	{
		using (HostRun h = Players.returning())
		{
			Players.change(h, a => a["pInfo_"]["cash"] = "10");
			using (HostRun.Session s = Players.play(h))
			{
				open(s, FOOD);
				s.send("tap " + FIRST + "\nwait 1");
				// The confirmation popup names the item in its question.
				Assert.Contains("\"기본 먹이을(를) 구입할까요?\"", s.send("screen"));
				// Buys the first food item, then the first item of the cash page, the hearts.
				s.send("tap " + BUY + "\nwait 1\npress Home\nwait 1\ntap " + CASH + "\nwait 2\ntap " + FIRST + "\nwait 1\ntap " + BUY + "\nwait 4");
			}
			Assert.Contains("\"id\":\"food1\",\"kind\":\"NormalFood\",\"count\":\"22\"", Players.account(h)["pFoods_"].ToJsonString());
			// Both purchases together took 2 of the 10 rings set before the session.
			Assert.Equal("8", (string)Players.account(h)["pInfo_"]["cash"]);
			Assert.Equal("20", (string)Players.account(h)["pInfo_"]["heart"]);
		}
	}

	[Fact]
	public void ringsForRealMoneyAreNotGrantedWithoutAPayment()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				open(s, CASH);
				string sBought = s.send("tap " + SECOND + "\nwait 4");
				// The host's billing reports the purchase unpaid, and the ring count stays at 10
				// both on screen and on the server.
				Assert.Contains("Billing: purchase com.example.aquarium.ring10: not paid", sBought);
				Assert.Contains("\"10\" [s_cash_text]", s.send("screen"));
				// the refused purchase is over: a pause saves and schedules again
				Assert.Contains("SetLocalNotification(1000", s.send("pause"));
			}
			Assert.Equal("10", (string)Players.account(h)["pInfo_"]["cash"]);
		}
	}
}

/// <summary>
/// Shop tests on the customize tab and the inventory, with records edited through Players before
/// the session.
/// </summary>
public class ShopOtherTests
{
	[Fact]
	public void aFishIsCustomizedWithAnAccessoryBoughtForRings()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				// Opens the CUSTOMIZE category, its Head tab and a further tap in that tab, then
				// checks the crown's label.
				s.send("press MenuShop\nwait 1\ntap 185 390\nwait 2\npress Head\nwait 1\ntap 886 289\nwait 1");
				Assert.Contains("\"왕관\" [s_nanum32WhiteMC]", s.send("screen"));
				s.send("tap 70 250\nwait 1\ntap 369 483\nwait 4");
			}
			Assert.Contains(Players.fishes(h), f => (string)f["head"] == "crown");
			// Paying for the accessory in rings takes the count to 7.
			Assert.Equal("7", (string)Players.account(h)["pInfo_"]["cash"]);
		}
	}

	[Fact]
	public void theInventoryPlacesAFishAndSellsADecoration()
	{
		using (HostRun h = Players.returning())
		{
			// Rewriting the new fish's tankid to none leaves it unplaced, so it is listed in the
			// inventory.
			Players.addFish(h, Players.fish("f7", "TangGreenFrill", "Inky", "Tang", "Tang_t_02_01", 4, "20261214115000", "20110101000000").Replace("\"tankid\":\"tank_01\"", "\"tankid\":\"none\""));
			// A chest decoration is added unplaced in the same way.
			Players.change(h, a => a["pDecorations_"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse(
				"{\"id\":\"d2\",\"kind\":\"Chest\",\"pos\":\"0.000,0.000,0.000\",\"tankid\":\"none\",\"cleaningtime\":\"20261214115000\"}")));
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuShop\nwait 1\npress Inventory\nwait 2");
				string sList = s.send("screen");
				Assert.Contains("\"Inky\" [s_shop_item_btn]", sList);
				Assert.Contains("\"보물상자\" [s_shop_deco_btn]", sList);
				// the fish goes to the tank
				s.send("tap 186 221\nwait 1\ntap 280 497\nwait 1\ntap 204 271\ntap 783 485\nwait 1");
				// the decoration, now first, is sold
				s.send("tap 186 221\nwait 1\ntap 480 497\nwait 1\ntap 369 483\nwait 4");
			}
			Assert.Equal("tank_01", (string)Players.fishOf(h, "f7")["tankid"]);
			Assert.DoesNotContain(Players.account(h)["pDecorations_"].AsArray(), d => (string)d["id"] == "d2");
			// The coin count after the sale is checked on the server record.
			Assert.Equal("675", (string)Players.account(h)["pInfo_"]["coin"]);
		}
	}
}
