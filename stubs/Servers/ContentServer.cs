// Stand-in for the game's content server (the resourceUrl of the client's settings): a plain HTTP server on loopback
// that answers GET with the files under content/ (copied beside the program), 404 for a path with no file there. The
// art, scene bundles and sounds of the game are not here: an empty file stands for a blank placeholder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
	public class ContentServer
	{
		public const int DefaultPort = 8080;
		public readonly string Root = Path.Combine(AppContext.BaseDirectory, "content");
		readonly TcpListener listener;

		public ContentServer(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			listener.Start();
			new Thread(Accept) { IsBackground = true, Name = "content" }.Start();
		}

		public void Stop()
		{
			listener.Stop();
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
				catch (InvalidOperationException) // stopped: disposed, or "Not listening" when Stop came between two accepts
				{
					return;
				}
				new Thread(() => Serve(client)) { IsBackground = true, Name = "content request" }.Start();
			}
		}

		void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					var stream = client.GetStream();
					var reader = new StreamReader(stream, Encoding.ASCII);
					var line = reader.ReadLine();
					if (line == null)
						return; // the connection closed without a request
					var request = line.Split(' ');
					while (!string.IsNullOrEmpty(reader.ReadLine()))
					{
					}

					var path = Uri.UnescapeDataString(request[1].Split('?')[0]).TrimStart('/');
					var file = Path.GetFullPath(Path.Combine(Root, path));
					var found = file.StartsWith(Root + Path.DirectorySeparatorChar) && File.Exists(file);
					var body = found ? File.ReadAllBytes(file) : new byte[0];
					Console.WriteLine("Content: " + request[0] + " /" + path + (found ? " -> " + body.Length + " bytes" : " -> 404"));

					var header = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(header, 0, header.Length);
					stream.Write(body, 0, body.Length);
				}
				catch (IOException)
				{
				}
			}
		}
	}
}
