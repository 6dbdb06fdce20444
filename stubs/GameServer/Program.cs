// Stand-in for the game's server, run on its own: serves until it is stopped.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			ServerOptions o = new ServerOptions { sDataDir_ = "data", sStateFile_ = Path.Combine("run", "server-state.json") };
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": o.iPort_ = int.Parse(args[i + 1]); break;
					case "--data": o.sDataDir_ = args[i + 1]; break;
					case "--state": o.sStateFile_ = args[i + 1]; break;
					case "--server-down": o.sDownReason_ = args[i + 1]; break;
					case "--version": o.sVersion_ = args[i + 1]; break;
					case "--ban": o.pBanned_.Add(args[i + 1]); break;
					case "--now": o.sNow_ = args[i + 1]; break;
					default: Console.Error.WriteLine("unknown option " + args[i]); return;
				}
			}
			using (Server s = new Server(o))
			{
				s.start();
				Console.WriteLine("data server " + s.sDataURL_ + ", game server " + s.sGameURL_);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
