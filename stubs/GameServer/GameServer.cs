// Stand-in for the game's server and its data-file server: one HTTP server on 127.0.0.1. It serves
// the files of data/ under /MLF/ (the version file with its game-server address pointed at itself)
// and answers the game server's pages under /j9aqua/ from the state it keeps for the run, in a file,
// so that what one request changes the next one returns. It checks nothing beyond what the
// client's own error paths read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace GameServer
{
	public sealed class ServerOptions
	{
		/// The folder whose files the data server serves (mlf_version.xml, 1.12.0/…).
		public string sDataDir_;
		/// The file the server keeps its state in between runs.
		public string sStateFile_;
		/// 0 picks a free port.
		public int iPort_;
		/// When set, the version file says the server is down for this reason.
		public string sDownReason_;
		/// When set, the version file announces this market version instead of its own.
		public string sVersion_;
		/// When set, the server's clock says this time (yyyyMMddHHmmss).
		public string sNow_;
		/// Accounts (e-mail or device id) that are banned.
		public List<string> pBanned_ = new List<string>();
	}

	public sealed partial class Server : IDisposable
	{
		private readonly ServerOptions pOptions_;
		private readonly HttpListener pListener_ = new HttpListener();
		private readonly Dictionary<string, Func<Dictionary<string, string>, string>> pPages_ = new Dictionary<string, Func<Dictionary<string, string>, string>>();
		private readonly object pLock_ = new object();
		/// The page being answered.
		private string sPage_;
		public readonly State pState_;
		public readonly string sURL_;
		public readonly int iPort_;
		public readonly List<string> pLog_ = new List<string>();

		/// Where the game server's pages are.
		public string sGameURL_ { get { return sURL_ + "j9aqua/"; } }
		/// Where the data server's files are.
		public string sDataURL_ { get { return sURL_ + "MLF/"; } }

		public Server(ServerOptions pOptions)
		{
			pOptions_ = pOptions;
			pState_ = State.load(pOptions.sStateFile_);
			int iPort = pOptions.iPort_;
			if (iPort == 0)
			{
				TcpListener pProbe = new TcpListener(IPAddress.Loopback, 0);
				pProbe.Start();
				iPort = ((IPEndPoint)pProbe.LocalEndpoint).Port;
				pProbe.Stop();
			}
			iPort_ = iPort;
			sURL_ = "http://127.0.0.1:" + iPort + "/";
			pListener_.Prefixes.Add(sURL_);
			addAccountPages();
			addPlayerPages();
			addSocialPages();
			addItemPages();
		}

		public void start()
		{
			pListener_.Start();
			new Thread(serve) { IsBackground = true, Name = "GameServer" }.Start();
		}

		public void Dispose()
		{
			try { pListener_.Stop(); } catch (ObjectDisposedException) { }
		}

		private void serve()
		{
			while (pListener_.IsListening)
			{
				HttpListenerContext c;
				try { c = pListener_.GetContext(); }
				catch (Exception) { return; }
				try
				{
					answer(c);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + e);
					try { c.Response.StatusCode = 500; c.Response.Close(); } catch (Exception) { }
				}
			}
		}

		private void answer(HttpListenerContext c)
		{
			string sPath = c.Request.Url.AbsolutePath;
			byte[] pBody;
			if (sPath.StartsWith("/MLF/"))
			{
				pBody = dataFile(Uri.UnescapeDataString(sPath.Substring(5)));
				if (pBody == null)
				{
					Console.Error.WriteLine("GameServer: no file " + sPath);
					c.Response.StatusCode = 404;
					c.Response.Close();
					return;
				}
			}
			else
			{
				string sPage = sPath.Substring(sPath.LastIndexOf('/') + 1);
				Dictionary<string, string> pForm = form(c.Request);
				Func<Dictionary<string, string>, string> pHandler;
				string sReply;
				lock (pLock_)
				{
					pLog_.Add(sPage);
					sPage_ = sPage;
					if (!pPages_.TryGetValue(sPage, out pHandler))
					{
						sReply = null;
					}
					else
					{
						sReply = pHandler(pForm);
						pState_.save();
					}
				}
				if (sReply == null)
				{
					Console.Error.WriteLine("GameServer: no page " + sPath);
					c.Response.StatusCode = 404;
					c.Response.Close();
					return;
				}
				pBody = Encoding.UTF8.GetBytes(sReply);
			}
			c.Response.OutputStream.Write(pBody, 0, pBody.Length);
			c.Response.Close();
		}

		/// The query's and the posted form's fields (url-encoded or multipart).
		private static Dictionary<string, string> form(HttpListenerRequest r)
		{
			Dictionary<string, string> pFields = new Dictionary<string, string>();
			foreach (string k in r.QueryString.AllKeys)
			{
				if (k != null) pFields[k] = r.QueryString[k];
			}
			if (!r.HasEntityBody) return pFields;
			string sBody = new StreamReader(r.InputStream, Encoding.UTF8).ReadToEnd();
			string sType = r.ContentType ?? "";
			if (sType.StartsWith("multipart/form-data"))
			{
				string sBoundary = "--" + sType.Substring(sType.IndexOf("boundary=") + 9).Trim('"');
				foreach (string sPart in sBody.Split(sBoundary))
				{
					int i = sPart.IndexOf("\r\n\r\n");
					int n = sPart.IndexOf("name=");
					if (i < 0 || n < 0) continue;
					string sName = sPart.Substring(n + 5).Split(';', '\r')[0].Trim('"');
					pFields[sName] = sPart.Substring(i + 4).TrimEnd('\r', '\n', '-');
				}
				return pFields;
			}
			foreach (string sPair in sBody.Split('&'))
			{
				if (sPair.Length == 0) continue;
				int i = sPair.IndexOf('=');
				string k = WebUtility.UrlDecode(i < 0 ? sPair : sPair.Substring(0, i));
				pFields[k] = i < 0 ? "" : WebUtility.UrlDecode(sPair.Substring(i + 1));
			}
			return pFields;
		}

		/// A file of data/; the version file has its game-server address pointed at this server and
		/// the options' version and availability put in.
		private byte[] dataFile(string sName)
		{
			string sFile = Path.GetFullPath(Path.Combine(pOptions_.sDataDir_, sName));
			if (!sFile.StartsWith(Path.GetFullPath(pOptions_.sDataDir_)) || !File.Exists(sFile)) return null;
			if (Path.GetFileName(sFile) != "mlf_version.xml") return File.ReadAllBytes(sFile);

			XmlDocument pDoc = new XmlDocument();
			pDoc.Load(sFile);
			XmlElement pRoot = pDoc.DocumentElement;
			((XmlElement)pRoot["server"]["android"]).SetAttribute("url", sGameURL_);
			if (pOptions_.sVersion_ != null) ((XmlElement)pRoot["version"]).SetAttribute("android", pOptions_.sVersion_);
			if (pOptions_.sDownReason_ != null)
			{
				pRoot.SetAttribute("serveravailable", "false");
				pRoot.SetAttribute("reason_kr", pOptions_.sDownReason_);
				pRoot.SetAttribute("reason_en", pOptions_.sDownReason_);
			}
			return Encoding.UTF8.GetBytes(pDoc.OuterXml);
		}

		/// A form field the client encrypted with J9Crypt, read back; empty when it is missing.
		private static string secret(Dictionary<string, string> pForm, string sName)
		{
			string s;
			return pForm.TryGetValue(sName, out s) && s.Length > 0 ? J9Crypt.DecryptAES(s) : "";
		}

		private static string field(Dictionary<string, string> pForm, string sName)
		{
			string s;
			return pForm.TryGetValue(sName, out s) ? s : "";
		}

		/// A reply: &lt;J9Aqua&gt; with its result and the given elements.
		private static string reply(string sResult, params XmlElement[] pElements)
		{
			StringBuilder b = new StringBuilder("<J9Aqua><Result>" + WebUtility.HtmlEncode(sResult) + "</Result>");
			foreach (XmlElement e in pElements) b.Append(e.OuterXml);
			return b.Append("</J9Aqua>").ToString();
		}

		private static readonly XmlDocument pFactory_ = new XmlDocument();

		/// An element with attributes given as name, value, name, value…
		private static XmlElement element(string sName, params object[] pAttributes)
		{
			XmlElement e = pFactory_.CreateElement(sName);
			for (int i = 0; i + 1 < pAttributes.Length; i += 2) e.SetAttribute((string)pAttributes[i], Convert.ToString(pAttributes[i + 1], System.Globalization.CultureInfo.InvariantCulture));
			return e;
		}
	}
}
