// Stand-in for the game's servers: the lobby server (TCP), the content server (HTTP) and the game server (UDP) on
// loopback, at the addresses of the client's settings. Arguments: [lobby port] [content port] [game server port] (default 4000, 8080 and 4001: the
// game server that the lobby sends players to, on loopback).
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
			int gameServerPort = args.Length > 2 ? int.Parse(args[2]) : LobbyServer.DefaultGameServerPort;

			var lobby = new LobbyServer(lobbyPort, gameServerPort);
			lobby.Start();
			var content = new ContentServer(contentPort);
			content.Start();
			var gameServer = new GameServer(lobby, gameServerPort);
			gameServer.Start();
			Console.WriteLine("Lobby on 127.0.0.1:" + lobby.Port + " (game server 127.0.0.1:" + gameServer.Port + "), content on http://127.0.0.1:" + content.Port + "/ from " + content.Root);

			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			lobby.Stop();
			content.Stop();
			gameServer.Stop();
		}
	}
}
