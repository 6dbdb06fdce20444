/*
 * Each test sets up a returning player with Players.returning and opens a Session with
 * Players.play. It then types touch scripts and checks the printed screen. The checks on the
 * player's record come after the session's using block closes. By then Dispose has waited for the
 * host to exit, so the server state read through decos or Players.account is what that run saved.
 */
using System.Text.RegularExpressions;
using Xunit;

/// Decorating, the camera and sharing, driven through the host a command at a time.
public class DecoCameraTests
{
	// the dirty seaweed of Players.returning: its bubble, and the decoration under it
	private const string BUBBLE = "559 383", SEAWEED = "559 430";

	/// <summary>
	/// Parses the server state file again on every call, so each check sees what the last finished
	/// run wrote.
	/// </summary>
	private static JsonArrayOf decos(HostRun h) { return new JsonArrayOf(Players.account(h)["pDecorations_"].AsArray()); }

	public sealed class JsonArrayOf
	{
		public readonly System.Text.Json.Nodes.JsonArray a_;
		public JsonArrayOf(System.Text.Json.Nodes.JsonArray a) { a_ = a; }
		/// <summary>
		/// Returns the field of the first decoration whose id matches, or null when no decoration
		/// has that id; the sale test uses this null to show d1 is gone.
		/// </summary>
		public string of(string sID, string sField)
		{
			foreach (System.Text.Json.Nodes.JsonNode d in a_) if ((string)d["id"] == sID) return (string)d[sField];
			return null;
		}
	}

	[Fact]
	public void aDecorationIsDraggedToANewPlace()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuTank\nwait 0.5\npress MenuDecoEdit\nwait 1");
				Assert.Contains("view=MenuSellDeco", s.send("screen"));
				s.send("drag " + SEAWEED + " 400 300 1\nwait 4");
			}
			// The value compared against is the position Players.seed gave d1, so any drag that
			// lands anywhere else passes.
			Assert.NotEqual("5.000,-8.000,5.000", decos(h).of("d1", "pos"));
		}
	}

	[Fact]
	public void aDecorationIsSoldOrMovedToTheInventory()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuTank\nwait 0.5\npress MenuDecoEdit\nwait 1\ntap " + SEAWEED + "\nwait 0.5\npress MenuMoveDeco\nwait 1");
				Assert.Contains("[s_tank_inventory]", s.send("screen"));
				s.send("tap 490 271\ntap 783 485\nwait 4");
			}
			Assert.Equal("none", decos(h).of("d1", "tankid"));

			// Players.change drops the phone's queued request file before rewriting the state, so
			// the move to the inventory is not sent again at the next login; d1 goes back into
			// tank_01 so it can be tapped and sold.
			Players.change(h, a => a["pDecorations_"][0]["tankid"] = "tank_01");
			using (HostRun.Session s = Players.play(h))
			{
				s.send("press MenuTank\nwait 0.5\npress MenuDecoEdit\nwait 1\ntap " + SEAWEED + "\nwait 0.5\npress MenuSellDeco\nwait 1\ntap 369 483\nwait 4");
				Assert.Contains("\"625\" [s_coin_text]", s.send("screen"));
			}
			// Asking for the id field returns null only when no decoration with id d1 remains in
			// the array.
			Assert.Null(decos(h).of("d1", "id"));
			Assert.Equal("625", (string)Players.account(h)["pInfo_"]["coin"]);
		}
	}

	[Fact]
	public void cleaningADirtyDecorationPays()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				Assert.Contains("Box (529,347,60,72) [clean_bubble]", s.send("screen"));
				s.send("tap " + BUBBLE + "\nwait 4");
				string sScreen = s.send("screen");
				Assert.DoesNotContain("[clean_bubble]", sScreen);
				Assert.Contains("\"605\" [s_coin_text]", sScreen);
			}
			// Players.play passes Players.CLOCK, so the cleaning time written is that clock's
			// value, NOW.
			Assert.Equal(Players.NOW, decos(h).of("d1", "cleaningtime"));
			Assert.Equal("12", (string)Players.account(h)["pInfo_"]["exp"]);
		}
	}

	private static float[] camera(string sScreen)
	{
		// Takes the first camera line on the screen; groups 1 to 3 are its x, y and z, and each
		// may be negative.
		Match m = Regex.Match(sScreen, "Camera \\((-?[\\d.]+),(-?[\\d.]+),(-?[\\d.]+)\\)");
		return new[] { float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value) };
	}

	[Fact]
	public void theCameraFollowsAFishMovesZoomsAndTakesAPicture()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			s.send("press MenuTank\nwait 0.5");
			// The fish sits 54 pixels below the centre of its coin bubble, so holding that point
			// picks the fish for the camera to follow.
			string sFish = s.below("coin_smile_bubble", 54);
			s.send("press MenuCamera\nhold " + sFish + " 0\nwait 2");
			// the camera went in close to the fish it follows; the mode shows Focus, which answers a touch with nothing
			string sCamera = s.send("screen");
			Assert.True(camera(sCamera)[2] > -20f);
			Assert.Contains("Box (510,565,90,70) [Focus]", sCamera);
			Assert.DoesNotContain("Error", s.send("tap 555 600\nwait 1"));

			s.send("press MenuBack\nwait 2");
			Assert.DoesNotContain("[Focus]", s.send("screen"));
			s.send("press MenuTank\nwait 0.5\npress MenuCamera\nwait 1\ndrag 480 320 380 320 1\nwait 2");
			// Dragging 100 pixels left, from 480 to 380, is expected to pan the camera's x above
			// 5.
			Assert.True(camera(s.send("screen"))[0] > 5f);
			s.send("pinch 480 320 100 400 1\nwait 2");
			Assert.True(camera(s.send("screen"))[2] > -20f);

			string sShot = s.send("press MenuTakeAPicture\nwait 2");
			// The picture is handed to the Android gallery plugin as a png whose name contains
			// mlf_, with its bytes.
			Assert.Matches("AndroidJava: com.elranor.saveongallery.SaveOnGalleryActiviry.Save\\(.*mlf_.*\\.png, byte\\[\\d+\\]\\)", sShot);
			Assert.Contains("view=MenuFacebook", s.send("screen"));
		}
	}

	[Fact]
	public void facebookRefusesToPostOrLogIn()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			s.send("press MenuTank\nwait 0.5\npress MenuCamera\nwait 1\npress MenuTakeAPicture\nwait 2");
			Assert.Contains("Facebook sign-in is not available here", s.send("press MenuFacebook\nwait 1"));

			s.send("press MenuBack\nwait 1\npress MenuOpenEtc\nwait 0.5\npress MenuSetting\nwait 1");
			Assert.Contains("[setting_gsbFacebookOn_]", s.send("screen"));
			Assert.Contains("Facebook sign-in is not available here", s.send("tap 750 290\nwait 1"));
		}
	}
}
