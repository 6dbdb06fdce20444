/*
 * End-to-end tests of the settings window, the account, help, the FAQ and the profile picture,
 * each against a HostRun whose player comes from Players.returning. A Session sends scripted
 * commands (press, tap x y, type, wait, pick) and returns the host's output; "screen" dumps what
 * is drawn, and the asserts look for bracketed texture or style names and quoted labels. Two
 * sessions on one HostRun are two starts of the game over the same saved data and server.
 * Players.account reads the player's record back from the server, so a check there proves a change
 * was stored, not only shown.
 */
using System.Text.Json.Nodes;
using Xunit;

/// The settings window and the account, driven through the host.
public class SettingsTests
{
	/// <summary>
	/// Opens the extra menu, then settings; each wait lets a menu finish opening before the next
	/// press.
	/// </summary>
	private const string SETTINGS = "press MenuOpenEtc\nwait 0.5\npress MenuSetting\nwait 1";

	[Fact]
	public void soundQualityAndAlarmChoicesHoldAtTheNextStart()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				s.send(SETTINGS);
				Assert.Contains("[setting_gsbBGMOn_]", s.send("screen"));
				// These taps change the choices that the second session then finds: BGM and SFX
				// off, the quality button and the alarm off.
				s.send("tap 380 170\ntap 510 170\ntap 556 269\ntap 167 482\nwait 1");
				// the credits show until a tap brings the settings back
				s.send("tap 750 360\nwait 1");
				Assert.Contains("[setting_gsbCreditImage_]", s.send("screen"));
				s.send("tap 480 320\nwait 1");
				Assert.Contains("[setting_texWindowBG_]", s.send("screen"));
				// its X, drawn after the window outside it, closes it
				s.send("tap 870 92\nwait 1");
				Assert.DoesNotContain("[setting_texWindowBG_]", s.send("screen"));
			}
			// A new session on the same HostRun is the next start, so these checks pass only if
			// the choices were saved.
			using (HostRun.Session s = Players.play(h))
			{
				s.send(SETTINGS);
				string sSettings = s.send("screen");
				Assert.Contains("[setting_gsbBGMOff_]", sSettings);
				Assert.Contains("[setting_gsbSFXOff_]", sSettings);
				// The full rectangle pins the quality button's position and size, not only its
				// texture.
				Assert.Contains("Button (534,247,44,44) [setting_gsbQualityBtn_]", sSettings);
				Assert.Contains("[s_alarmL_off]", sSettings);
			}
		}
	}

	[Fact]
	public void theLanguageTurnsToEnglishAndStaysSo()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				s.send(SETTINGS + "\ntap 603 493\nwait 1");
				Assert.Contains("[setting_gsbLanguageEn_]", s.send("screen"));
			}
			using (HostRun.Session s = Players.play(h))
			{
				// The friend bar's random-visit label in English on the next start shows the
				// language choice was kept.
				s.send("press MenuFriend\nwait 2");
				Assert.Contains("\"Random visit\" [s_friendname]", s.send("screen"));
			}
		}
	}

	[Fact]
	public void aGuestBecomesAnEmailPlayerWhoChangesTheNicknameAndLogsOut()
	{
		using (HostRun h = Players.returning())
		{
			using (HostRun.Session s = Players.play(h))
			{
				// Opens the account window and its switch to e-mail; the next command fills
				// e-mail, password and nickname, then confirms.
				s.send(SETTINGS + "\ntap 180 266\nwait 1\ntap 359 425\nwait 1");
				s.send("tap 500 206\ntype fishlover@example.com\ntap 500 298\ntype secret12\ntap 500 390\ntype Fishy\ntap 356 461\ntap 350 566\nwait 2");
				Assert.Contains("이메일 계정으로 전환되었습니다.", s.send("screen"));
				s.send("tap 479 418\nwait 1");
			}
			// The record is read after the session ends and holds the new e-mail and nickname.
			JsonObject a = Players.account(h);
			Assert.Equal("fishlover@example.com", (string)a["sEmail_"]);
			Assert.Equal("Fishy", (string)a["sNick_"]);

			using (HostRun.Session s = Players.play(h))
			{
				// the next start logs in by e-mail
				Assert.Contains("\"Fishy\" [s_playerinfo]", s.send("screen"));
				s.send(SETTINGS + "\ntap 180 266\nwait 1\ntap 359 425\nwait 1");
				Assert.Contains("새 닉네임을 입력하세요.", s.send("screen"));
				// an empty name is refused before it is sent
				s.send("tap 359 425\nwait 1");
				Assert.Contains("닉네임을 변경하지 못했습니다.", s.send("screen"));
				// The server still holds the old nickname, so the refused change never reached it.
				Assert.Equal("Fishy", (string)Players.account(h)["sNick_"]);
				s.send("tap 476 339\ntype Bubbles\ntap 359 425\nwait 2");
				Assert.Contains("닉네임이 변경되었습니다.", s.send("screen"));
				Assert.Equal("Bubbles", (string)Players.account(h)["sNick_"]);

				// the settings come back; log out from there
				s.send("tap 499 425\nwait 1\ntap 180 172\nwait 1\ntap 359 425\nwait 9");
				Assert.Contains("[login_welcome_704x464]", s.send("screen"));
			}
		}
	}

	[Fact]
	public void helpShowsAPagePerSpotAndTheFaqListsAndOpensTheGameDatasQuestions()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			s.send(SETTINGS + "\ntap 750 150\nwait 1");
			Assert.Contains("[help_intro]", s.send("screen"));
			s.send("tap 90 25\nwait 1");
			Assert.Contains("[help_txt_coin]", s.send("screen"));
			// closing goes back to the settings
			s.send("tap 411 300\nwait 1");
			string sBack = s.send("screen");
			// No help texture remains once help is closed.
			Assert.DoesNotContain("[help_", sBack);
			Assert.Contains("[setting_gsbFAQ_]", sBack);

			s.send("tap 750 220\nwait 1");
			string sFaq = s.send("screen");
			Assert.Contains("\"먹이는 어떻게 주나요?\" [faq_gslML20_]", sFaq);
			Assert.Contains("\"번식은 어떻게 하나요?\" [faq_gslML20_]", sFaq);
			// Opening a question replaces the list with its answer, so the other question's text
			// is gone.
			s.send("tap 335 223\nwait 1");
			string sOpen = s.send("screen");
			Assert.Contains("[faq_texWindowSubURect_]", sOpen);
			Assert.DoesNotContain("번식은 어떻게 하나요?", sOpen);
			s.send("tap 70 180\nwait 1");
			Assert.Contains("[setting_gsbHelp_]", s.send("screen"));
		}
	}

	[Fact]
	public void anEmailAnotherAccountHoldsIsRefused()
	{
		using (HostRun h = Players.returning())
		{
			// A second account holding the e-mail is added before the game starts, so the server
			// meets it as a duplicate.
			Players.changeState(h, pState => pState["pAccounts_"].AsArray().Add(JsonNode.Parse("{\"sMemberNo_\":\"taken@example.com\",\"sEmail_\":\"taken@example.com\",\"iID_\":1000199,\"sNick_\":\"Taken\"}")));
			using (HostRun.Session s = Players.play(h))
			{
				s.send(SETTINGS + "\ntap 180 266\nwait 1\ntap 359 425\nwait 1");
				s.send("tap 500 206\ntype taken@example.com\ntap 500 298\ntype secret12\ntap 500 390\ntype Fishy\ntap 356 461\ntap 350 566\nwait 2");
				Assert.Contains("이미 가입된 이메일입니다.", s.send("screen"));
			}
			// The player's e-mail stays empty, so nothing of the refused switch was stored.
			Assert.Equal("", (string)Players.account(h)["sEmail_"]);
		}
	}

	[Fact]
	public void aPresetPictureIsChosenAndKeptByTheServer()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			s.send("press MenuFriend\nwait 2\npress EditButton\nwait 1");
			Assert.Contains("[s_select_image_06]", s.send("screen"));
			// Picks the third preset and confirms; the server stores the preset's number, "3", as
			// the icon hash.
			s.send("tap 430 276\ntap 380 512\nwait 2");
			Assert.Contains("Box (230,106,25,25) [s_select_image_03]", s.send("screen"));
			Assert.Equal("3", (string)Players.account(h)["sIconImageHash_"]);
		}
	}

	[Fact]
	public void aPictureFromTheGalleryIsUploaded()
	{
		using (HostRun h = Players.returning())
		using (HostRun.Session s = Players.play(h))
		{
			// a picture of one pixel
			string sPicture = System.IO.Path.Combine(h.sRun_, "picture.png");
			System.IO.File.WriteAllBytes(sPicture, System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg=="));
			s.send("press MenuFriend\nwait 2\npress EditButton\nwait 1");
			// The gallery tap is answered by the host with the platform call it records, found in
			// that command's own reply.
			Assert.Contains("CropActivity.CropFromAlbum()", s.send("tap 480 400\nwait 1"));
			// pick hands the written file to the game as the chosen picture.
			s.send("pick " + sPicture + "\nwait 2");
			JsonObject a = Players.account(h);
			// An uploaded picture's hash is the player's name joined to Players.NOW, and the image
			// is stored as the base64 text of the file.
			Assert.Equal("Guest1_" + Players.NOW, (string)a["sIconImageHash_"]);
			Assert.StartsWith("iVBORw0KGgo", (string)a["sIconImage_"]);
		}
	}
}
