using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// What the game does around play: pause, notifications, the back key, another device's login and
/// the play log, driven through the host.
public class AroundPlayTests
{
	[Fact]
	public void pendingUpdatesAreSentOnPauseAndWhatIsPendingIsSavedEncrypted()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			s.send("press MenuFood\nwait 1\ntap 535 535");
			s.tap("angry_bubble");
			// the food's update waits 3 s to gather others; a pause sends it at once
			s.send("pause");
			Assert.Contains("\"id\":\"food3\",\"kind\":\"CalmFood\",\"count\":\"4\"", Players.account(h)["pFoods_"].ToJsonString());
			string sSaved = File.ReadAllText(Path.Combine(h.sRun_, "files", "Guest1request.xml"));
			Assert.StartsWith("j9encrypted\n", sSaved);
			Assert.DoesNotContain(".aspx", sSaved);
		}
	}

	[Fact]
	public void aPauseSchedulesTheComeBackNotificationAndResumingCancelsIt()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			// 46 hours from the pause
			Assert.Matches("SendNotificationActivity.SetLocalNotification\\(1000, [^,]+, [^,]+, 165600, 0\\)", s.send("pause"));
			Assert.Contains("SendNotificationActivity.CancelLocalNotification(1000)", s.send("resume"));
		}
	}

	[Fact]
	public void theBackKeyAsksWhetherToQuit()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			Assert.Contains("IndicatorDialogActivity.showPopupDialog(게임을 종료하시겠습니까?)", s.send("key escape"));
		}
	}

	[Fact]
	public void aLoginOnAnotherDeviceStopsThisOne()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			// the same account logs in again, which gives it a new key
			HostRun pOther = new HostRun();
			try
			{
				Directory.CreateDirectory(pOther.sRun_);
				File.Copy(Path.Combine(h.sRun_, "device-id"), Path.Combine(pOther.sRun_, "device-id"));
				string sPort = File.ReadAllText(Path.Combine(h.sRun_, "server-port"));
				pOther.run(Players.GUEST + "wait 4\n", "--data-server", "http://127.0.0.1:" + sPort + "/MLF/");
				string sOut = s.send("press MenuFood\nwait 1\ntap 455 590\nwait 4");
				Assert.Contains("logged in on other device, quit aquaring", sOut);
				Assert.Contains("Window -4 (0,0,960,640) [s_background]", s.send("screen"));
			}
			finally { pOther.Dispose(); }
		}
	}

	[Fact]
	public void aSaleIsWrittenToThePlayLog()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuFishInfo\nwait 1");
				for (int i = 0; i < 5 && !s.send("screen").Contains("[s_fishinfo_bg]"); i++) s.send("hold " + s.below("s_smallbargauge", 60) + " 0\nwait 0.5");
				s.send("press Sell\nwait 0.5\ntap 369 483\nwait 1");
			}
			JsonObject pLog = (JsonObject)((JsonArray)JsonNode.Parse(h.serverState())["pLogs_"]).Single(e => (string)e["type"] == "12");
			// the player is named by the device of the guest account
			Assert.Equal(File.ReadAllText(Path.Combine(h.sRun_, "device-id")).Trim(), (string)pLog["val2"]);
		}
	}
}
