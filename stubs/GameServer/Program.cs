// Plain stand-in for the game's server (not the server itself): started by its own command, it
// answers the game's posts on this machine until it is stopped.
using System;
using System.IO;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		int port = 8086;
		string content = Path.Combine(AppContext.BaseDirectory, "content");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port")
				port = int.Parse(args[i + 1]);
			else if (args[i] == "--content")
				content = args[i + 1];
		}
		GameServer server = new GameServer(port, content);
		server.Start();
		Console.WriteLine("game server on " + server.Url + " (content " + content + ")");
		new ManualResetEvent(false).WaitOne();
		return 0;
	}
}
