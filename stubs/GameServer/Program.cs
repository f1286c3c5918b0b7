// The game server's stand-in, as a program: dotnet run --project stubs/GameServer -- --port 18080 --data data
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 18080;
			string data = "data";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--data") data = args[i + 1];
				else { Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR]"); return 2; }
			}
			Server server = new Server();
			server.Start(port, data);
			Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/ (data " + data + "); Ctrl+C ends it");
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
