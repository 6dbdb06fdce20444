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
		foreach (string s in pOptions) p.ArgumentList.Add(s);
		using (Process pHost = Process.Start(p))
		{
			pHost.StandardInput.Write(sCommands.Replace("\t", ""));
			pHost.StandardInput.Close();
			var pError = pHost.StandardError.ReadToEndAsync();
			string sOut = pHost.StandardOutput.ReadToEnd();
			if (!pHost.WaitForExit(120000)) pHost.Kill(true);
			return sOut + pError.Result;
		}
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
