/*
 * Plays a returning player's saved game through a Session from Players, which keeps one game
 * running and answers each send with the output of those commands, so a test can look at the
 * screen between steps. Screen dumps are matched as text: labels and boxes with their rectangles,
 * and bracketed look names. After a session is disposed, Players.account, fishes and fishOf read
 * what was saved, so tests check both the screen and the stored account. Players.change, addTank
 * and addFish alter the saved state before a session. Fish swim on their own, so taps aimed at
 * them are retried a bounded number of times.
 */
using System.Text.RegularExpressions;
using Xunit;

/// The everyday jobs in the tank, driven through the host a command at a time.
public class TankJobTests
{
	/// <summary>
	/// The look name goes into the pattern unescaped, so it must contain no regex metacharacters.
	/// </summary>
	private static int count(string sScreen, string sLook) { return Regex.Matches(sScreen, "\\[" + sLook + "\\]").Count; }

	[Fact]
	public void theDockOpensClosesAndShowsItsSubMenus()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			// the dock hides by itself after a while untouched: a tap brings it back
			if (!s.send("screen").Contains("view=MenuShop")) s.send("tap 915 595");
			Assert.Contains("view=MenuShop", s.send("screen"));
			// The same point toggles the dock: closed, it shows dock_close and hides the shop
			// button.
			s.send("tap 915 595");
			string sClosed = s.send("screen");
			Assert.Contains("[dock_close]", sClosed);
			Assert.DoesNotContain("view=MenuShop", sClosed);

			s.send("tap 915 595");
			string sOpen = s.send("screen");
			Assert.Contains("[dock_open]", sOpen);
			Assert.Contains("view=MenuShop", sOpen);

			// press picks a control by name rather than by point; the tank sub-menu replaces the
			// shop button with its own buttons and a back button.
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
			using (HostRun.Session s = Players.play(h))
			{
				// The returning player starts with 600 coins, so any other coin text shows that a
				// bubble paid.
				Assert.Contains("\"600\" [s_coin_text]", s.send("screen"));
				// a fish swimming across the bubble may take the tap: tap again until one pays
				for (int i = 0; i < 5 && s.send("screen").Contains("\"600\" [s_coin_text]"); i++)
				{
					// Each try waits two seconds for the result, and the loop stops after five
					// tries or once the coin text has changed.
					s.tap("coin_smile_bubble");
					s.send("wait 2");
				}
				s.send("wait 4");
				Assert.DoesNotContain("\"600\" [s_coin_text]", s.send("screen"));
			}
			// Counts are stored as strings: coins must rise above 600 and exp above 10.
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
		using (HostRun.Session s = Players.play(h))
		{
			s.send("press MenuFood\nwait 1");
			string sFoods = s.send("screen");
			// Labels are matched by their exact rectangle; the point 535 535 lies inside the
			// second label's box (502..568, 498..572), so tapping it makes the selected-food label
			// read 5.
			Assert.Contains("Label (393,498,66,74) \"12\"", sFoods);
			Assert.Contains("Label (502,498,66,74) \"5\"", sFoods);
			s.send("tap 535 535");
			Assert.Contains("Label (410,565,90,70) \"5\"", s.send("screen"));
		}
		// A new guest who has only done the tutorial has no food, so the food button opens the
		// shop popup on the basic food item instead.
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
			using (HostRun.Session s = Players.play(h))
			{
				// collect a bubble, so that fish is hungry, then feed it with the basic food
				Players.feedAHungryFish(s);
				s.send("wait 1");
				// The selected basic food has dropped from 12 to 11.
				Assert.Contains("Label (410,565,90,70) \"11\"", s.send("screen"));

				// Selecting the calming food leaves exactly one angry bubble on screen; tapping it
				// must clear it.
				s.send("tap 535 535");
				Assert.Equal(1, count(s.send("screen"), "angry_bubble"));
				s.tap("angry_bubble");
				s.send("wait 4");
				Assert.Equal(0, count(s.send("screen"), "angry_bubble"));
			}
			// The basic food fell from 12 to 11 and the calming food from 5 to 4, both saved as
			// strings.
			Assert.Contains("\"id\":\"food1\",\"kind\":\"NormalFood\",\"count\":\"11\"", Players.account(h)["pFoods_"].ToJsonString());
			Assert.Contains("\"id\":\"food3\",\"kind\":\"CalmFood\",\"count\":\"4\"", Players.account(h)["pFoods_"].ToJsonString());
			// NOW is compared as the stored timestamp string: it appears as some fish's fedtime
			// and as f3's hungrytime.
			Assert.Contains(Players.fishes(h), f => (string)f["fedtime"] == Players.NOW);
			Assert.Equal(Players.NOW, (string)Players.fishOf(h, "f3")["hungrytime"]);
		}
	}
}

/// The jobs on a single fish: herding, quick info, the info window, growing, selling, moving,
/// following.
public class FishJobTests
{
	/// The mean distance of the fish's bubbles from a point of the screen.
	private static double spread(string sScreen, double x, double y)
	{
		// Each bubble box is 63x78, so adding 31 and 39 to its corner gives about its centre, and
		// the distances are averaged. With no bubble matched, n stays 0 and the result is NaN,
		// which fails every comparison that uses it.
		double fSum = 0;
		int n = 0;
		foreach (Match m in Regex.Matches(sScreen, "Box \\((-?\\d+),(-?\\d+),63,78\\) \\[\\w+_bubble\\]"))
		{
			fSum += System.Math.Sqrt(System.Math.Pow(int.Parse(m.Groups[1].Value) + 31 - x, 2) + System.Math.Pow(int.Parse(m.Groups[2].Value) + 39 - y, 2));
			n++;
		}
		return fSum / n;
	}

	/// Opens the info window of the fish whose mini info matches the pattern.
	private static void openInfo(HostRun.Session s, string sMiniInfo, int dy)
	{
		// Each try holds for zero seconds at the point dy below the look named by sMiniInfo, and
		// stops after five tries or once the info background shows.
		s.send("press MenuFishInfo\nwait 1");
		// the fish swim: a tap that misses is tried again
		for (int i = 0; i < 5 && !s.send("screen").Contains("[s_fishinfo_bg]"); i++) s.send("hold " + s.below(sMiniInfo, dy) + " 0\nwait 0.5");
	}

	[Fact]
	public void aTapADoubleTapAndAHoldOnTheWaterHerdTheFish()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			double fBefore = spread(s.send("screen"), 150, 150);
			// Two quick taps on one point call the fish: their mean distance from it must more
			// than halve.
			s.send("tap 150 150\ntap 150 150\nwait 2");
			double fCalled = spread(s.send("screen"), 150, 150);
			Assert.True(fCalled < fBefore / 2, fBefore + " -> " + fCalled);

			// a single tap scares them off
			s.send("tap 150 150\nwait 2");
			Assert.True(spread(s.send("screen"), 150, 150) > fCalled);

			// a finger held and moved on the water gathers them to peck at it
			s.send("wait 2");
			// Distances are now measured from the far point where the drag happens.
			double fAway = spread(s.send("screen"), 800, 150);
			s.send("drag 800 150 806 156 4");
			Assert.True(spread(s.send("screen"), 800, 150) < fAway / 2);
		}
	}

	[Fact]
	public void aLongPressOnAFishShowsItsQuickInfoUntilTheFingerLifts()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			// Held one second 54 below a coin bubble, the press brings up a quick info box naming
			// Nemo or Dory, and half a second later that box is gone.
			s.send("hold " + s.below("coin_smile_bubble", 54) + " 1");
			Assert.Matches("Box \\(\\d+,\\d+,164,125\\) \"(Nemo|Dory)\" \\[s_fastpopup", s.send("screen"));
			s.send("wait 0.5");
			Assert.DoesNotContain("s_fastpopup", s.send("screen"));
		}
	}

	[Fact]
	public void theInfoWindowWalksTheFishAndRenamesOne()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				openInfo(s, "s_smallbargauge", 60);
				// The first TextField holds the shown fish's name; Next must show another fish and
				// Prev must return to this one.
				string sFirst = Regex.Match(s.send("screen"), "TextField \\(\\d+,\\d+,\\d+,\\d+\\) \"(\\w+)\"").Groups[1].Value;
				Assert.Contains(sFirst, new[] { "Nemo", "Dory", "Goldie" });
				s.send("press Next\nwait 0.5");
				Assert.DoesNotContain("\"" + sFirst + "\" [s_fishnameFishinfo]", s.send("screen"));
				s.send("press Prev\nwait 0.5");
				Assert.Contains("\"" + sFirst + "\" [s_fishnameFishinfo]", s.send("screen"));

				// an empty name is refused
				s.send("tap 480 120\ntype " + new string('x', sFirst.Length).Replace("x", "\\b") + "\npress Close\nwait 0.5");
				Assert.Contains("\"이름은 1~8자예요.\"", s.send("screen"));
				// After another tap the field takes a valid name, and the saved fish must carry
				// it.
				s.send("tap 460 485\ntap 480 120\ntype Bubu\npress Close\nwait 4");
			}
			Assert.Contains(Players.fishes(h), f => (string)f["name"] == "Bubu");
		}
	}

	[Fact]
	public void aFishGrowsFasterForRingsWhileThereAreEnough()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				openInfo(s, "s_smallbargauge", 60);
				// The growth reads n / 10; one grow paid in rings must add one, and the 10 rings
				// must no longer show.
				string sAge = Regex.Match(s.send("screen"), "\"(\\d+) / 10\"").Groups[1].Value;
				s.send("press Grow\nwait 0.5\ntap 349 396\nwait 1");
				string sGrown = s.send("screen");
				Assert.Contains("\"" + (int.Parse(sAge) + 1) + " / 10\"", sGrown);
				Assert.DoesNotContain("\"10\" [s_cash_text]", sGrown);
				// full growth shows the congratulations, which a tap closes
				s.send("press Grow\nwait 0.5\ntap 567 396\nwait 1");
				Assert.Contains("[fishinfo_texCongratulationBG_]", s.send("screen"));
				s.send("tap 480 300\nwait 1");
				Assert.DoesNotContain("[fishinfo_texCongratulationBG_]", s.send("screen"));
				s.send("press Close\nwait 4");
			}
			// The rings spent leave the saved cash below 10.
			Assert.True(int.Parse((string)Players.account(h)["pInfo_"]["cash"]) < 10);

			// without rings the prices are greyed and a tap grows nothing
			Players.change(h, a => a["pInfo_"]["cash"] = "0");
			using (HostRun.Session s = Players.play(h))
			{
				openInfo(s, "s_smallbargauge", 60);
				string sAge = Regex.Match(s.send("screen"), "\"(\\d+) / 10\"").Groups[1].Value;
				s.send("press Grow\nwait 0.5");
				// The ring button, matched by its exact rectangle, is dim; 349 396 lies inside it
				// (259..440, 349..443), and tapping there leaves the age unchanged.
				Assert.Matches("Button \\(259,349,181,94\\) \"\\d+\" \\[s_btn_ring\\] dim", s.send("screen"));
				s.send("tap 349 396\nwait 1");
				Assert.Contains("\"" + sAge + " / 10\"", s.send("screen"));
			}
		}
	}

	[Fact]
	public void sellingAFishPaysCoinsAndRemovesIt()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				openInfo(s, "s_smallbargauge", 60);
				s.send("press Sell\nwait 0.5\ntap 369 483\nwait 4");
				string sScreen = s.send("screen");
				// Sell and confirm; the tank's count drops to 2, the same as the saved fish list.
				Assert.Contains("\"2\" [s_fishcount]", sScreen);
				Assert.DoesNotContain("\"600\" [s_coin_text]", sScreen);
			}
			Assert.Equal(2, Players.account(h)["pFishes_"].AsArray().Count);
			Assert.True(int.Parse((string)Players.account(h)["pInfo_"]["coin"]) > 600);
		}
	}

	[Fact]
	public void aFishMovesToTheInventoryOrAnotherTank()
	{
		using (HostRun h = Players.returning())
		{
			// A second tank is added to the save before the session, so the move list offers it.
			Players.addTank(h, "tank_02", "둘째 수족관");
			using (HostRun.Session s = Players.play(h))
			{
				openInfo(s, "s_smallbargauge", 60);
				s.send("press Move\nwait 0.5");
				string sTanks = s.send("screen");
				Assert.Contains("\"둘째 수족관\"", sTanks);
				s.send("tap 733 281\ntap 783 485\nwait 1");
				openInfo(s, "s_smallbargauge", 60);
				s.send("press Move\nwait 0.5");
				// at finds the tank's label in the dump, so the tap does not depend on its place
				// in the list; after one fish went to the inventory and one to tank_02, a single
				// fish is left.
				s.send("tap " + HostRun.Session.at(s.send("screen"), "\"둘째 수족관\"") + "\ntap 783 485\nwait 4");
				Assert.Contains("\"1\" [s_fishcount]", s.send("screen"));
			}
			Assert.Contains(Players.fishes(h), f => (string)f["tankid"] == "none");
			Assert.Contains(Players.fishes(h), f => (string)f["tankid"] == "tank_02");
		}
	}

	[Fact]
	public void aBabyFollowsAFishAndLeavesItWhenMovedAway()
	{
		using (HostRun h = Players.returning())
		{
			// A baby fish f4 is added to the save before the session.
			Players.addFish(h, Players.fish("f4", "ClownBaby", "Tiny", "Clown", "Clown_t_00_00", 1, "20261214100000", "20110101000000"));
			Players.addTank(h, "tank_02", "둘째 수족관");
			using (HostRun.Session s = Players.play(h))
			{
				openInfo(s, "s_smallfull", 70);
				// Follow and then the choice at 645 180 tie f4 to f1, which is saved as f4's
				// breedtankid.
				s.send("press Follow\nwait 1\ntap 645 180\nwait 4");
				Assert.Equal("f1", (string)Players.fishOf(h, "f4")["breedtankid"]);
				// moved to another tank, the baby leaves the fish it followed
				s.send("press Move\nwait 0.5");
				s.send("tap " + HostRun.Session.at(s.send("screen"), "\"둘째 수족관\"") + "\ntap 783 485\nwait 4");
			}
			Assert.Equal("none", (string)Players.fishOf(h, "f4")["breedtankid"]);
			Assert.Equal("tank_02", (string)Players.fishOf(h, "f4")["tankid"]);
			// alone in that tank, it has no fish to follow: the follow window opens without errors
			using (HostRun.Session s = Players.play(h))
			{
				// Opening the tank change list and tapping the second tank's label twice switches
				// to that tank.
				s.send("press MenuTank\nwait 0.5\npress MenuTankChange\nwait 1");
				string sTank = HostRun.Session.at(s.send("screen"), "\"둘째 수족관\"");
				s.send("tap " + sTank + "\nwait 0.5\ntap " + sTank + "\nwait 4");
				openInfo(s, "s_small", 70);
				// send returns the output of the commands, so any exception text written while the
				// follow window opens fails the test.
				Assert.DoesNotContain("Exception", s.send("press Follow\nwait 1"));
			}
		}
	}
}
