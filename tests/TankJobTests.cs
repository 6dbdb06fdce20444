using System.Text.RegularExpressions;
using Xunit;

/// The everyday jobs in the tank, driven through the host a command at a time.
public class TankJobTests
{
	private static HostRun.Session play(HostRun h)
	{
		HostRun.Session s = h.session(Players.CLOCK);
		s.send("wait 10");
		return s;
	}

	private static int count(string sScreen, string sLook) { return Regex.Matches(sScreen, "\\[" + sLook + "\\]").Count; }

	[Fact]
	public void theDockOpensClosesAndShowsItsSubMenus()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = play(h))
		{
			s.send("tap 915 595");
			string sClosed = s.send("screen");
			Assert.Contains("[dock_close] view=MenuManager", sClosed);
			Assert.DoesNotContain("view=MenuShop", sClosed);

			s.send("tap 915 595");
			string sOpen = s.send("screen");
			Assert.Contains("[dock_open] view=MenuManager", sOpen);
			Assert.Contains("view=MenuShop", sOpen);

			s.send("press MenuTank");
			string sTank = s.send("screen");
			Assert.Contains("view=MenuTankChange", sTank);
			Assert.Contains("view=MenuBack", sTank);
			Assert.DoesNotContain("view=MenuShop", sTank);
		}
	}

	[Fact]
	public void tappingACoinBubbleCollectsIt()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = play(h))
			{
				Assert.Contains("\"600\" [s_coin_text]", s.send("screen"));
				s.tap("coin_smile_bubble");
				s.send("wait 4");
				Assert.DoesNotContain("\"600\" [s_coin_text]", s.send("screen"));
			}
			Assert.True(int.Parse((string)Players.account(h)["pInfo_"]["coin"]) > 600);
			Assert.True(int.Parse((string)Players.account(h)["pInfo_"]["exp"]) > 10);
			// one fish's bubble paid out: its happiness rose from 0.5
			Assert.Contains(Players.fishes(h), f => (string)f["happiness"] != "0.5");
		}
	}

	[Fact]
	public void aFoodIsChosenFromTheFoodMenuOrTheShopWhenThereIsNone()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = play(h))
		{
			s.send("press MenuFood\nwait 1");
			string sFoods = s.send("screen");
			Assert.Contains("Label (393,498,66,74) \"12\"", sFoods);
			Assert.Contains("Label (502,498,66,74) \"5\"", sFoods);
			s.send("tap 535 535");
			Assert.Contains("Label (410,565,90,70) \"5\"", s.send("screen"));
		}
		using (HostRun h = new HostRun())
		using (HostRun.Session s = h.session(Players.CLOCK))
		{
			s.send(Players.GUEST + Players.TUTORIAL + "wait 4");
			s.send("press MenuFood\nwait 1");
			string sShop = s.send("screen");
			Assert.Contains("[s_pop_bg]", sShop);
			Assert.Contains("\"기본 먹이 (x10)\" [s_shop_item_btn]", sShop);
		}
	}

	[Fact]
	public void feedingSpendsFoodAndCalmingFoodCalmsAnAngryFish()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = play(h))
			{
				// collect a bubble, so that fish is hungry, then feed it with the basic food
				s.tap("coin_smile_bubble");
				s.send("wait 3");
				s.send("press MenuFood\nwait 1");
				s.send("tap 426 535");
				s.tap("feed_bubble");
				s.send("wait 1");
				Assert.Contains("Label (410,565,90,70) \"11\"", s.send("screen"));

				s.send("tap 535 535");
				Assert.Equal(1, count(s.send("screen"), "angry_bubble"));
				s.tap("angry_bubble");
				s.send("wait 4");
				Assert.Equal(0, count(s.send("screen"), "angry_bubble"));
			}
			Assert.Contains("\"id\":\"food1\",\"kind\":\"NormalFood\",\"count\":\"11\"", Players.account(h)["pFoods_"].ToJsonString());
			Assert.Contains("\"id\":\"food3\",\"kind\":\"CalmFood\",\"count\":\"4\"", Players.account(h)["pFoods_"].ToJsonString());
			Assert.Contains(Players.fishes(h), f => (string)f["fedtime"] == Players.NOW);
			Assert.Equal(Players.NOW, (string)Players.fishOf(h, "f3")["hungrytime"]);
		}
	}
}
