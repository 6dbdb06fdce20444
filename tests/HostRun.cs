using System;
using System.Diagnostics;
using System.IO;
using System.Text;

/// Runs the program as the README starts it (the host, which starts the stand-in server), in a
/// run folder of its own, with commands on its standard input; what it printed comes back.
public sealed class HostRun : IDisposable
{
	public readonly string sRun_ = Path.Combine(Path.GetTempPath(), "aquarium-test-" + Guid.NewGuid().ToString("N"));

	public string run(string sCommands, params string[] pOptions)
	{
		using (Process pHost = start(pOptions))
		{
			pHost.StandardInput.Write(sCommands.Replace("\t", ""));
			pHost.StandardInput.Close();
			var pError = pHost.StandardError.ReadToEndAsync();
			string sOut = pHost.StandardOutput.ReadToEnd();
			if (!pHost.WaitForExit(120000)) pHost.Kill(true);
			return sOut + pError.Result;
		}
	}

	/// The program, driven a command at a time: what each command printed comes back before the
	/// next one is typed, as a user at the terminal reads it.
	public sealed class Session : IDisposable
	{
		private readonly Process pHost_;

		internal Session(Process pHost) { pHost_ = pHost; pHost_.ErrorDataReceived += (o, e) => { }; pHost_.BeginErrorReadLine(); }

		public string send(string sCommand)
		{
			// the echo of a comment marks where the command's output ends
			pHost_.StandardInput.Write(sCommand + "\n# end\n");
			pHost_.StandardInput.Flush();
			StringBuilder b = new StringBuilder();
			string sLine;
			while ((sLine = pHost_.StandardOutput.ReadLine()) != null && sLine != "> # end") b.Append(sLine).Append('\n');
			return b.ToString();
		}

		private static readonly System.Text.RegularExpressions.Regex RECT = new System.Text.RegularExpressions.Regex("^(\\w+)[^(]*\\((-?[\\d.]+),(-?[\\d.]+),([\\d.]+),([\\d.]+)\\)");

		/// The centre of the first control on the screen whose line matches the pattern, preferring
		/// one that no other button covers (fish swim across each other's bubbles).
		public static string at(string sScreen, string sPattern)
		{
			return find(sScreen, sPattern, true) ?? find(sScreen, sPattern, false);
		}

		/// The centre of the first control whose line matches the pattern, or of the first that no
		/// other button covers; null when there is none.
		private static string find(string sScreen, string sPattern, bool bUncovered)
		{
			string[] pLines = sScreen.Split('\n');
			foreach (string sLine in pLines)
			{
				if (!System.Text.RegularExpressions.Regex.IsMatch(sLine, sPattern)) continue;
				float[] r = rect(sLine);
				float x = r[0] + r[2] / 2, y = r[1] + r[3] / 2;
				int iCovering = 0;
				foreach (string sOther in pLines)
				{
					float[] o = sOther.StartsWith("Button") ? rect(sOther) : null;
					if (o != null && x >= o[0] && x < o[0] + o[2] && y >= o[1] && y < o[1] + o[3]) iCovering++;
				}
				// a bubble's own touch area covers it once
				if (!bUncovered || iCovering <= 1) return ((int)x) + " " + ((int)y);
			}
			return null;
		}

		private static float[] rect(string sLine)
		{
			System.Text.RegularExpressions.Match m = RECT.Match(sLine);
			if (!m.Success) return null;
			return new[] { float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value), float.Parse(m.Groups[4].Value), float.Parse(m.Groups[5].Value) };
		}

		/// Taps the first control matching the pattern that no other button covers, waiting for
		/// one while the fish swim; what the tap printed.
		public string tap(string sPattern)
		{
			for (int i = 0; i < 20; i++)
			{
				string sAt = find(send("screen"), sPattern, true);
				if (sAt != null) return send("tap " + sAt);
				send("wait 0.3");
			}
			string sLast = at(send("screen"), sPattern);
			return sLast == null ? "" : send("tap " + sLast);
		}

		/// The point dy below the centre of the first control matching the pattern on a new screen:
		/// where a fish is, from its bubble or its mini info.
		public string below(string sPattern, int dy)
		{
			string sAt = at(send("screen"), sPattern);
			if (sAt == null) return null;
			string[] p = sAt.Split(' ');
			return p[0] + " " + (int.Parse(p[1]) + dy);
		}

		public void Dispose()
		{
			try { pHost_.StandardInput.Close(); } catch (IOException) { }
			if (!pHost_.WaitForExit(60000)) pHost_.Kill(true);
			pHost_.Dispose();
		}
	}

	public Session session(params string[] pOptions) { return new Session(start(pOptions)); }

	private Process start(string[] pOptions)
	{
		ProcessStartInfo p = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			StandardOutputEncoding = Encoding.UTF8,
		};
		p.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		p.ArgumentList.Add("--run");
		p.ArgumentList.Add(sRun_);
		// the same random numbers each run: the fish swim the same way
		p.ArgumentList.Add("--seed");
		p.ArgumentList.Add("1");
		foreach (string s in pOptions) p.ArgumentList.Add(s);
		return Process.Start(p);
	}

	/// What the last `screen` command printed.
	public static string lastScreen(string sOutput)
	{
		int i = sOutput.LastIndexOf("> screen\n");
		string s = sOutput.Substring(i + 9);
		int j = s.IndexOf("\n> ");
		return j < 0 ? s : s.Substring(0, j);
	}

	public string prefs() { return File.ReadAllText(Path.Combine(sRun_, "PlayerPrefs.txt")); }

	public string pref(string sKey)
	{
		foreach (string sLine in File.ReadAllLines(Path.Combine(sRun_, "PlayerPrefs.txt")))
		{
			if (sLine.StartsWith(sKey + "\t")) return sLine.Substring(sKey.Length + 1);
		}
		return null;
	}

	public static string base64(string s) { return s == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(s)); }

	public string serverState()
	{
		string sFile = Path.Combine(sRun_, "server-state.json");
		return File.Exists(sFile) ? File.ReadAllText(sFile) : "";
	}

	/// Another phone on the same server: this run starts with the other's server state.
	public HostRun withServerOf(HostRun pOther)
	{
		Directory.CreateDirectory(sRun_);
		File.Copy(Path.Combine(pOther.sRun_, "server-state.json"), Path.Combine(sRun_, "server-state.json"));
		return this;
	}

	public void Dispose()
	{
		try { Directory.Delete(sRun_, true); } catch (IOException) { }
	}
}
