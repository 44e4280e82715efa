// Stand-in for the game's server: the command line.
//   mono GameServer.exe [--port N] [--data DIR]
// N 0 (the default) takes a free port; DIR defaults to the setting GAME_SERVER_DATA, then ./server-data.
// The first line printed is the port; the server runs until the process ends.
using System;
using System.Threading;

namespace GameServerStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 0;
			string dataDir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port")
				{
					port = int.Parse(args[i + 1]);
				}
				else if (args[i] == "--data")
				{
					dataDir = args[i + 1];
				}
				else
				{
					Console.Error.WriteLine("usage: GameServer.exe [--port N] [--data DIR]");
					return 2;
				}
			}
			if (string.IsNullOrEmpty(dataDir))
			{
				dataDir = "server-data";
			}

			GameServer server = new GameServer(dataDir);
			server.Start(port);
			Console.WriteLine(server.Port);
			Console.Out.Flush();
			Console.Error.WriteLine("GameServer: listening on " + server.Host + ", state in " + server.DataDir);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
