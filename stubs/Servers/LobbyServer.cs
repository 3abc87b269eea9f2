// Stand-in for the game's lobby server: accepts the clients' TCP connections on loopback and serves each one with a
// LobbySession. The message packers of AssemblyCommon are generated at run time here (C2L.Init(true), L2C.Init(true)).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Common;
using Common.Lobby.Protocol;

namespace Servers
{
	public class LobbyServer
	{
		readonly TcpListener listener;
		readonly List<TcpClient> clients = new List<TcpClient>();
		public readonly Accounts accounts;
		public readonly Catalogue catalogue;

		static LobbyServer()
		{
			// in a process that also holds 002 (the tests), its pregenerated packers are bound instead of emitted ones
			bool generateIL = Type.GetType("ILGenerated, CommonGameGeneratedAssembly") == null;
			if (generateIL)
			{
				Init<ItemTables>();
				Init<CardTables>();
				Init<UserTables>();
			}
			C2L.Init(generateIL);
			L2C.Init(generateIL);
		}

		// the actions of a table set and the packers of its components, as ILUtilities.Initer.Init makes them
		static void Init<T>() where T : ES.TableSet<T>, new()
		{
			ES.TableSet<T>.InitResetAction();
			ES.TableSet<T>.InitClearAction();
			ES.TableSet<T>.InitCopyAction();
			ES.TableSet<T>.InitMergeAction();
			ES.TableSetPackerFunctions<T>.InitPackerFunctions();
			foreach (var field in ES.TableSetPackerFunctions<T>.GetTableFields())
				typeof(ComponentPacker<>).MakeGenericType(field.FieldType.GetGenericArguments()[0]).GetMethod("Init").Invoke(null, null);
		}

		public LobbyServer(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			catalogue = new Catalogue();
			accounts = new Accounts(catalogue);
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			listener.Start();
			new Thread(Accept) { IsBackground = true, Name = "lobby" }.Start();
		}

		public void Stop()
		{
			listener.Stop();
			CloseSessions();
		}

		// drops every client connection; the listener and the accounts stay
		public void CloseSessions()
		{
			lock (clients)
			{
				foreach (var client in clients)
					client.Close();
				clients.Clear();
			}
		}

		void Accept()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (SocketException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				lock (clients)
				{
					clients.Add(client);
				}
				var session = new LobbySession(this, client.GetStream());
				new Thread(() =>
				{
					session.Run();
					lock (clients)
					{
						clients.Remove(client);
					}
					client.Close();
				}) { IsBackground = true, Name = "lobby session" }.Start();
			}
		}
	}
}
