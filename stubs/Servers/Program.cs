// Stand-in for the game's servers: the lobby server (TCP) and the content server (HTTP) on loopback, at the addresses
// of the client's settings. Arguments: [lobby port] [content port] (default 4000 and 8080).
using System;
using System.Threading;

namespace Servers
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int lobbyPort = args.Length > 0 ? int.Parse(args[0]) : Common.Lobby.Config.UserPort;
			int contentPort = args.Length > 1 ? int.Parse(args[1]) : ContentServer.DefaultPort;

			var lobby = new LobbyServer(lobbyPort);
			lobby.Start();
			var content = new ContentServer(contentPort);
			content.Start();
			Console.WriteLine("Lobby on 127.0.0.1:" + lobby.Port + ", content on http://127.0.0.1:" + content.Port + "/ from " + content.Root);

			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			lobby.Stop();
			content.Stop();
		}
	}
}
