/*
 * Drives the game's start and login through a HostRun, which takes a script of text commands (tap,
 * type, wait, screen) and returns the transcript; lastScreen picks the final screen dump from it.
 * The constants and the form and login helpers build these scripts by joining strings, and each
 * script begins with LOGOS so it starts on the login popup. Extra arguments to run change how the
 * server behaves. After a run, pref, base64 and serverState read back stored preferences and the
 * server's records. Saved prefs carry into a host's next run, and withServerOf lets a second host
 * use the first one's server.
 */
using System.Text.RegularExpressions;
using Xunit;

/// The start and the login jobs of the Loading scene, driven through the host.
public class StartTests
{
	// where the login screens put their controls (screen points of a 960x640 screen)
	private const string LOGOS = "wait 7\n";
	/// <summary>
	/// Three taps and a one second wait end with a guest account created and logged in, as the
	/// guest test reads back.
	/// </summary>
	private const string GUEST = "tap 481 543\ntap 168 500\ntap 350 566\nwait 1\n";
	private const string SIGN_UP = "tap 639 398\ntap 168 500\ntap 350 566\n";

	/// <summary>
	/// Taps and fills three fields, taps twice more, waits a second and dumps the screen, so
	/// lastScreen of the run holds the form's answer.
	/// </summary>
	private static string form(string sEmail, string sPassword, string sNick)
	{
		return "tap 503 206\ntype " + sEmail + "\ntap 503 298\ntype " + sPassword + "\ntap 503 390\ntype " + sNick + "\ntap 356 461\ntap 350 566\nwait 1\nscreen\n";
	}

	private static string login(string sEmail, string sPassword)
	{
		// Follows the same pattern for the two-field login popup and ends with a dump of the
		// result.
		return "tap 478 196\ntype " + sEmail + "\ntap 478 288\ntype " + sPassword + "\ntap 309 398\nwait 1\nscreen\n";
	}

	[Fact]
	public void theStartShowsTheLogosThenTheLoginPopup()
	{
		using (HostRun h = new HostRun())
		{
			// The first dump falls during the logos and the second after LOGOS, so [j9logo] is
			// searched in the whole output but the popup only in the last dump.
			string sOut = h.run("wait 1\nscreen\n" + LOGOS + "screen\n");

			Assert.Contains("[j9logo]", sOut);
			Assert.Contains("[login_welcome_704x464]", HostRun.lastScreen(sOut));
			Assert.Contains("\"v. 1.12.0\"", HostRun.lastScreen(sOut));
		}
	}

	[Fact]
	public void aServerThatIsDownOrANewerVersionStopsTheStart()
	{
		using (HostRun h = new HostRun())
		{
			// The extra arguments make the server report maintenance with the given message, and
			// the login popup must not follow it.
			string sDown = HostRun.lastScreen(h.run(LOGOS + "screen\n", "--server-down", "점검 중입니다"));
			Assert.Contains("\"점검 중입니다\"", sDown);
			Assert.DoesNotContain("login_welcome", sDown);

			// A server version newer than the client's 1.12.0 brings up the update message, and
			// its button is logged as an OpenURL call.
			string sUpdate = h.run(LOGOS + "screen\ntap 480 425\n", "--version", "1.13.0");
			Assert.Contains("\"새 버전이 나왔습니다. 업데이트해 주세요.\"", HostRun.lastScreen(sUpdate));
			Assert.Contains("Application.OpenURL: market://details?id=com.example.mylittlefish", sUpdate);
		}
	}

	[Fact]
	public void aGuestGetsADeviceAccountAndIsLoggedIn()
	{
		using (HostRun h = new HostRun())
		{
			h.run(LOGOS + GUEST);

			// A guest stores 200 as its first-login value, against 100 for the email login further
			// down.
			Assert.Equal("200", h.pref("UserFirstLogin"));
			// Prefs are stored base64 encoded; the key must be 32 lowercase hex characters and
			// equal the one the server holds.
			string sKey = HostRun.base64(h.pref("J9Key"));
			Assert.Matches("^[0-9a-f]{32}$", sKey);
			Assert.Equal("Guest1", HostRun.base64(h.pref("PlayerNickname")));
			Assert.Contains("\"sJ9Key_\": \"" + sKey + "\"", h.serverState());
		}
	}

	[Fact]
	public void theSignUpFormChecksWhatItIsGiven()
	{
		using (HostRun h = new HostRun())
		{
			// Each run starts fresh on the same host and trips one check: a short password, a
			// malformed email, then a refused nickname; none of them may reach the server.
			Assert.Contains("\"비밀번호는 5자 이상이어야 합니다.\"", HostRun.lastScreen(h.run(LOGOS + SIGN_UP + form("kim@example.com", "abc", "Kimmy"))));
			Assert.Contains("\"이메일 주소를 확인해 주세요.\"", HostRun.lastScreen(h.run(LOGOS + SIGN_UP + form("kim.example.com", "secret1", "Kimmy"))));
			Assert.Contains("\"사용할 수 없는 닉네임입니다.\"", HostRun.lastScreen(h.run(LOGOS + SIGN_UP + form("kim@example.com", "secret1", "GMkim"))));
			Assert.DoesNotContain("kim@example.com", h.serverState());
		}
	}

	[Fact]
	public void anEmailAccountIsCreatedOnceThenLogsIn()
	{
		using (HostRun h = new HostRun())
		{
			// The extra tap closes the account-created message, which must lead back to the
			// welcome popup.
			string sCreated = h.run(LOGOS + SIGN_UP + form("kim@example.com", "secret1", "Kimmy") + "tap 479 418\nscreen\n");
			Assert.Contains("\"계정이 만들어졌습니다. 로그인해 주세요.\"", sCreated);
			Assert.Contains("[login_welcome_704x464]", HostRun.lastScreen(sCreated));
			Assert.Contains("\"sEmail_\": \"kim@example.com\"", h.serverState());

			// A second sign-up with the same email is refused even with a different password and
			// nickname.
			string sAgain = h.run(LOGOS + SIGN_UP + form("kim@example.com", "other12", "Kim2"));
			Assert.Contains("\"이미 가입된 이메일입니다.\"", HostRun.lastScreen(sAgain));

			// A fresh host has no saved prefs, so it acts as another device; it shares h's server,
			// so the account is found there.
			using (HostRun pPhone = new HostRun().withServerOf(h))
			{
				string sWrong = pPhone.run(LOGOS + login("kim@example.com", "wrong12"));
				Assert.Contains("\"비밀번호가 틀렸습니다.\"", HostRun.lastScreen(sWrong));
			}
			using (HostRun pPhone = new HostRun().withServerOf(h))
			{
				pPhone.run(LOGOS + login("kim@example.com", "secret1"));
				Assert.Equal("100", pPhone.pref("UserFirstLogin"));
				Assert.Equal("Kimmy", HostRun.base64(pPhone.pref("PlayerNickname")));
				Assert.Equal("kim@example.com", HostRun.base64(pPhone.pref("PlayerEmaiiID")));
			}
		}
	}

	[Fact]
	public void aSavedAccountLogsInSilentlyWithANewKey()
	{
		using (HostRun h = new HostRun())
		{
			h.run(LOGOS + GUEST);
			string sFirstKey = HostRun.base64(h.pref("J9Key"));

			// On the second run the saved account logs in without the popup, yet the key is
			// replaced and the server holds the new one.
			string sOut = h.run(LOGOS + "screen\n");

			Assert.DoesNotContain("login_welcome", sOut);
			string sKey = HostRun.base64(h.pref("J9Key"));
			Assert.NotEqual(sFirstKey, sKey);
			Assert.Contains("\"sJ9Key_\": \"" + sKey + "\"", h.serverState());
		}
	}

	[Fact]
	public void aBannedPlayerSeesTheBlockScreen()
	{
		using (HostRun h = new HostRun())
		{
			h.run(LOGOS + GUEST);
			// The device id and key are read from the server's JSON text after the guest login;
			// the id is then banned.
			string sDevice = Regex.Match(h.serverState(), "\"sDeviceID_\": \"([0-9a-f]+)\"").Groups[1].Value;
			string sKey = Regex.Match(h.serverState(), "\"sJ9Key_\": \"([0-9a-f]+)\"").Groups[1].Value;

			// The point 480 425 lies inside the exit button's box, (405..555, 400..450), so the
			// tap quits.
			string sOut = h.run(LOGOS + "screen\ntap 480 425\nscreen\n", "--ban", sDevice);

			string sBlock = HostRun.lastScreen(sOut);
			Assert.Contains("\"이용이 정지된 계정입니다.\"", sBlock);
			Assert.Contains("Button (405,400,150,50) \"종료\"", sBlock);
			// no key was given: the login went no further
			Assert.Contains("\"sJ9Key_\": \"" + sKey + "\"", h.serverState());
			// its exit button quits: the second screen command is never read
			Assert.Single(Regex.Matches(sOut, "> screen"));
		}
	}
}
