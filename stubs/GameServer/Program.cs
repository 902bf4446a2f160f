// Stand-in for the game's server: the console entry point (`dotnet run --project stubs/GameServer -- --port 5080`).
using System;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			int port = 5080;
			for (int i = 0; i + 1 < args.Length; i++) {
				if (args[i] == "--port") {
					port = int.Parse(args[i + 1]);
				}
			}
			Server server = Server.Start(port);
			Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + server.Port + "/");
			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
			quit.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
