// The start: plays Unity's part. It starts the stand-in game server (unless it is given another data
// server), builds the Loading scene, then runs frames on a fixed step and reads one command a line.
using System;
using System.IO;
using System.Globalization;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string sRun = "run";
			string sDataServer = null;
			GameServer.ServerOptions pServer = new GameServer.ServerOptions();
			for (int i = 0; i < args.Length; i++)
			{
				string sValue = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
					case "--run": sRun = sValue; i++; break;
					case "--data-server": sDataServer = sValue; i++; break;
					case "--data": pServer.sDataDir_ = sValue; i++; break;
					case "--port": pServer.iPort_ = int.Parse(sValue); i++; break;
					case "--server-down": pServer.sDownReason_ = sValue; i++; break;
					case "--version": pServer.sVersion_ = sValue; i++; break;
					case "--ban": pServer.pBanned_.Add(sValue); i++; break;
					case "--now": pServer.sNow_ = sValue; i++; break;
					case "--seed": UnityEngine.Random.pRandom_ = new System.Random(int.Parse(sValue)); i++; break;
					default:
						Console.Error.WriteLine("usage: Host [--run DIR] [--data-server URL] [--data DIR] [--port N] [--server-down REASON] [--version V] [--ban ID] [--now yyyyMMddHHmmss] [--seed N]");
						return 2;
				}
			}

			// the game parses and prints numbers and dates as the invariant culture does
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Directory.CreateDirectory(sRun);
			Application.sDataPath_ = Path.GetFullPath(sRun);
			Application.ePlatform_ = RuntimePlatform.Android;
			Screen.iWidth_ = 960;
			Screen.iHeight_ = 640;

			GameServer.Server pStandIn = null;
			if (sDataServer == null)
			{
				pServer.sDataDir_ = pServer.sDataDir_ ?? Path.Combine(Path.GetDirectoryName(Resources.sRoot_), "..", "data");
				pServer.sStateFile_ = Path.Combine(Application.sDataPath_, "server-state.json");
				// the port is kept for the run's folder: requests saved on quit name it, and the
				// next start replays them there
				string sPortFile = Path.Combine(Application.sDataPath_, "server-port");
				if (pServer.iPort_ == 0 && File.Exists(sPortFile)) pServer.iPort_ = int.Parse(File.ReadAllText(sPortFile));
				pStandIn = new GameServer.Server(pServer);
				pStandIn.start();
				File.WriteAllText(sPortFile, pStandIn.iPort_.ToString());
				sDataServer = pStandIn.sDataURL_;
			}
			// the data server is a setting; the game server's address then comes from its version file
			LoadingManager.sDataServerURL_ = sDataServer;

			try
			{
				Engine.pSceneBuilder_ = Scenes.build;
				Resources.pPrefabFactory_ = Prefabs.build;
				Scenes.build("Loading");
				return new Commands(Console.In, Console.Out).run();
			}
			finally
			{
				if (pStandIn != null) pStandIn.Dispose();
			}
		}
	}
}
