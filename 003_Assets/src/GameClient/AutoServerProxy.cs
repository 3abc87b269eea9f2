using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameClient
{
	/// <summary>
	/// Debug web server of the client: handlers of AutoServer.Server run on the Unity thread (in Update).
	/// </summary>
	public class AutoServerProxy
	{
		private readonly Queue<Action> requests = new Queue<Action>();
		private AutoServer.Server server;

		// proxyPort - порт прокси autoserverProxy из конфига; прокси здесь нет, сервер слушает свой порт сам.
		public AutoServer.Server InitServer(string name, int port, int proxyPort)
		{
			// без ReuseAddress: в .NET на Linux он делит порт с чужим сервером (SO_REUSEPORT), а занятый порт должен дать следующий
			server = AutoServer.Server.NewServer(name, Application.streamingAssetsPath + "/autoserver", port, (string query, Action handler) =>
			{
				// The server may call this off the Unity thread, so the queue is locked. Handlers
				// run later in Update.
				lock (requests)
					requests.Enqueue(handler);
			}, false);
			return server;
		}

		public void Update()
		{
			while (true)
			{
				Action handler;
				lock (requests)
				{
					// Drains everything queued, including handlers added while earlier ones run.
					// The lock is released before each handler runs.
					if (requests.Count == 0)
						return;
					handler = requests.Dequeue();
				}
				handler();
			}
		}

		/// <summary>
		/// A second call after Close does nothing more.
		/// </summary>
		public void Close()
		{
			if (server != null)
				server.Stop();
			server = null;
		}
	}
}
