/*
 * Tests breeding and tank purchases by sending text commands (press, tap, drag, wait, screen) to a
 * game session and then checking both the screen dump and the saved account that Players reads
 * back. The adults helper sets up the account, and the mates and mate helpers walk the menus.
 * Several tests open more than one session on the same host, changing the account between them, so
 * each later session starts from the account the previous one saved.
 */
using System.Text.RegularExpressions;
using Xunit;

/// Breeding and the tanks, driven through the host a command at a time.
public class BreedingTests
{
	/// A returning player whose tank holds two grown fish of other kinds, with hearts and rings.
	private static HostRun adults(string sHearts, string sRings, string sCoins)
	{
		// Players.change replaces the whole fish list, so the tank then holds only f5 and f6,
		// whatever the returning account had before.
		HostRun h = Players.returning();
		Players.change(h, a =>
		{
			a["pFishes_"] = System.Text.Json.Nodes.JsonNode.Parse("[" + Players.fish("f5", "ClownWhite", "Mama", "Clown", "Clown_t_01_00", 10, "20261214115000", "20110101000000")
				+ "," + Players.fish("f6", "TangGreenFrill", "Papa", "Tang", "Tang_t_02_01", 10, "20261214115000", "20110101000000") + "]");
			// The account keeps hearts, rings (cash) and coins as strings, which is why callers
			// pass values such as "30" rather than numbers.
			a["pInfo_"]["heart"] = sHearts;
			a["pInfo_"]["cash"] = sRings;
			a["pInfo_"]["coin"] = sCoins;
		});
		return h;
	}

	/// From a grown fish's info window, Mate and the mating window's breed button.
	private static string mate(HostRun.Session s)
	{
		mates(s);
		s.send("tap 875 180\nwait 1");
		return s.send("screen");
	}

	/// From a grown fish's info window, Mate: the mating window.
	private static void mates(HostRun.Session s)
	{
		s.send("press MenuFishInfo\nwait 1");
		// The holds stop once the screen dump shows view=Mate. After five tries, Mate is pressed
		// anyway, so a failure shows up in the caller's assertion instead of in this loop.
		for (int i = 0; i < 5 && !s.send("screen").Contains("view=Mate"); i++) s.send("hold " + s.below("s_smallfull", 70) + " 0\nwait 0.5");
		s.send("press Mate\nwait 1");
	}

	/// The name of the mate the mating window shows.
	private static string shownMate(string sScreen)
	{
		// Groups[1] is the empty string when the label is missing, so an empty name means no mate
		// was shown; the drag test checks for that.
		return Regex.Match(sScreen, "Label \\(604,130,315,22\\) \"([^\"]*)\"").Groups[1].Value;
	}

	[Fact]
	public void aDragOnTheMatesListShowsTheNextMate()
	{
		using (HostRun h = adults("30", "10", "600"))
		{
			// A third fish of f5's kind is added, giving the mates list more than one fish for the
			// drag to move through.
			Players.change(h, a => a["pFishes_"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse(Players.fish("f7", "ClownWhite", "Kid", "Clown", "Clown_t_01_00", 10, "20261214115000", "20110101000000"))));
			using (HostRun.Session s = Players.play(h))
			{
				mates(s);
				string sFirst = shownMate(s.send("screen"));
				s.send("drag 758 200 758 330 1\nwait 2");
				string sNext = shownMate(s.send("screen"));
				Assert.NotEqual("", sNext);
				Assert.NotEqual(sFirst, sNext);
			}
		}
	}

	[Fact]
	public void twoGrownFishBreedForHeartsAndTooFewHeartsAreRefused()
	{
		// With 10 hearts the first session is refused. The account is then raised to 30, and after
		// the 16-heart breeding 30 - 16 leaves the 14 asserted below.
		using (HostRun h = adults("10", "10", "600"))
		{
			using (HostRun.Session s = Players.play(h))
			{
				Assert.Contains("\"번식에 하트가 더 필요해요.\"", mate(s));
			}
			Players.change(h, a => a["pInfo_"]["heart"] = "30");
			using (HostRun.Session s = Players.play(h))
			{
				Assert.Contains("\"하트 16개로 번식을 시작할까요?\"", mate(s));
				s.send("tap 369 483\nwait 4");
				Assert.Matches("\"1시간 \\s*\\d+분\\s+남음\"", s.send("screen"));
			}
			Assert.Equal("14", (string)Players.account(h)["pInfo_"]["heart"]);
			Assert.Equal(Players.NOW, (string)Players.account(h)["pTanks_"][1]["breedtime"]);
			Assert.All(Players.fishes(h), f => Assert.Equal("breedtank_01", (string)f["breedtankid"]));
			// two hours on, the breeding is done: the notice's Open shows the breeding window
			using (HostRun.Session s = Players.play(h, "--now", "20261214140000"))
			{
				Assert.Contains("[breed_gsbNotificationOpen_]", s.send("screen"));
				s.send("tap 766 165\nwait 1");
				string sOpened = s.send("screen");
				Assert.DoesNotContain("[breed_gsbNotificationOpen_]", sOpened);
				Assert.Contains("[breed_texBabyFish_]", sOpened);
			}
		}
	}

	/// The breeding window's time left.
	private static string remaining(string sScreen)
	{
		// The capture is the text before 남음 in the label tagged breed_gsfMR16_; it is empty when
		// that label is not on screen.
		return Regex.Match(sScreen, "\"([^\"]*)남음\" \\[breed_gsfMR16_\\]").Groups[1].Value;
	}

	[Fact]
	public void theBreedingTimerRunsSpeedsUpForHeartsAndCompletesForRings()
	{
		using (HostRun h = adults("60", "10", "600"))
		{
			using (HostRun.Session s = Players.play(h))
			{
				mate(s);
				s.send("tap 369 483\nwait 2");
				string sStart = remaining(s.send("screen"));
				Assert.StartsWith("1시간", sStart);
				s.send("wait 60");
				string sLater = remaining(s.send("screen"));
				Assert.NotEqual(sStart, sLater);

				// speeding up spends hearts and takes time off
				s.send("tap 415 110\nwait 1\ntap 369 483\nwait 1");
				// After the speed-up, the hours word no longer appears in the time left, which
				// shows that time was taken off.
				Assert.DoesNotContain("시간", remaining(s.send("screen")));

				// completing spends rings: the baby is shown, then added
				s.send("tap 300 110\nwait 1\ntap 369 483\nwait 6");
				Assert.Contains("[s_newfish_title]", s.send("screen"));
				s.send("wait 4");
			}
			// Breeding costs 16 of the 60 hearts, so ending below 44 shows that the speed-up spent
			// hearts as well.
			Assert.True(int.Parse((string)Players.account(h)["pInfo_"]["heart"]) < 60 - 16);
			// Three fish means f5, f6 and the baby; the next line identifies the baby as the fish
			// in breedtank_01 whose id is neither of theirs.
			Assert.Equal(3, Players.account(h)["pFishes_"].AsArray().Count);
			Assert.Contains(Players.fishes(h), f => (string)f["breedtankid"] == "breedtank_01" && (string)f["id"] != "f5" && (string)f["id"] != "f6");
		}
	}

	[Fact]
	public void aBreedingTankIsBoughtAndUpgraded()
	{
		using (HostRun h = adults("10", "10", "5000"))
		{
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuTank\nwait 0.5\npress MenuTankBreeding\nwait 1");
				// the first tank's upgrade for coins
				s.send("tap 722 332\nwait 1\ntap 369 483\nwait 1");
				// the empty slot: a second tank for rings
				s.send("tap 322 476\nwait 1\ntap 819 331\nwait 1\ntap 369 485\nwait 4");
			}
			// Index 1 is the account's breeding tank and index 2 the one just bought. Coins go
			// from 5000 to 3500, so the upgrade cost 1500, and the 10 rings all went on the new
			// tank.
			Assert.Equal("2", (string)Players.account(h)["pTanks_"][1]["level"]);
			Assert.Equal(3, Players.account(h)["pTanks_"].AsArray().Count);
			Assert.Equal("True", (string)Players.account(h)["pTanks_"][2]["breeding"]);
			Assert.Equal("0", (string)Players.account(h)["pInfo_"]["cash"]);
			Assert.Equal("3500", (string)Players.account(h)["pInfo_"]["coin"]);
		}
	}

	[Fact]
	public void aMainTankIsBoughtForRingsOnlyWhenThereAreEnoughThenShown()
	{
		using (HostRun h = adults("10", "10", "600"))
		{
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuTank\nwait 0.5\npress MenuTankChange\nwait 1");
				s.send("tap " + HostRun.Session.at(s.send("screen"), "s_buytankBtn") + "\nwait 1");
				// With only 10 rings, the buy button is shown dimmed.
				Assert.Contains("Button (739,440,181,94) [s_btn_buytank] dim", s.send("screen"));
			}
			Players.change(h, a => a["pInfo_"]["cash"] = "30");
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuTank\nwait 0.5\npress MenuTankChange\nwait 1");
				s.send("tap " + HostRun.Session.at(s.send("screen"), "s_buytankBtn") + "\nwait 1\ntap 829 487\nwait 1");
				Assert.Contains("\"수조를 구입하시겠습니까?\"", s.send("screen"));
				s.send("tap 366 485\nwait 2");
				// a tank tapped twice is the one shown: its fish (none yet) load
				string sNew = HostRun.Session.at(s.send("screen"), "\"수조 2\"");
				s.send("tap " + sNew + "\nwait 0.5\ntap " + sNew + "\nwait 4");
				Assert.Contains("\"0\" [s_fishcount]", s.send("screen"));
			}
			Assert.Equal(3, Players.account(h)["pTanks_"].AsArray().Count);
			// The account is raised to 30 rings and ends with 10, so the tank cost 20.
			Assert.Equal("10", (string)Players.account(h)["pInfo_"]["cash"]);
			// The account's default tank is now the new tank, the one tapped twice.
			Assert.Equal((string)Players.account(h)["pTanks_"][2]["id"], (string)Players.account(h)["pInfo_"]["defaulttank"]);
		}
	}

	[Fact]
	public void aMainTankIsUpgradedForRingsOrForCoinsAndFriends()
	{
		using (HostRun h = adults("10", "10", "600"))
		{
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuTank\nwait 0.5\npress MenuTankChange\nwait 1");
				// With 600 coins the coin upgrade (UpgradeL) is dimmed, so the upgrade here is
				// paid with rings and spends all 10 of them.
				Assert.Contains("[UpgradeL] dim", s.send("screen"));
				s.send("press UpgradeR\nwait 4");
			}
			Assert.Equal("2", (string)Players.account(h)["pTanks_"][0]["level"]);
			Assert.Equal("0", (string)Players.account(h)["pInfo_"]["cash"]);
		}
		using (HostRun h = adults("10", "10", "5000"))
		{
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuTank\nwait 0.5\npress MenuTankChange\nwait 1");
				Assert.Contains("[UpgradeL] view=UpgradeL", s.send("screen"));
				s.send("press UpgradeL\nwait 4");
			}
			Assert.Equal("2", (string)Players.account(h)["pTanks_"][0]["level"]);
			// With 5000 coins UpgradeL is offered and takes 3000 coins, leaving 2000.
			Assert.Equal("2000", (string)Players.account(h)["pInfo_"]["coin"]);
		}
	}
}
