/*
 * Runs the loopback HTTP server over real sockets. A logger's records are read back through
 * /log/data/. Handlers, static files, path checks and session checks are exercised. A monitor's
 * log and table-set editing endpoints change a user table set. Each test binds a Server to a port
 * from FreePort and stops it in finally. Request writes one raw HTTP/1.0 POST and parses the
 * status and body by hand, so the tests see the server's exact response.
 */
using AutoServer;
using Common;
using Common.Debug;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Tests.Common
{
	public class MonitorTests
	{
		/// <summary>
		/// Sets an empty Schema before calling Init, so the schema is already in place when Init
		/// runs; the /schema/check/ request in the last test works against this empty schema.
		/// </summary>
		class Monitor : ES.Monitor
		{
			public Monitor(ILogger logger)
			{
				Schema = new ES.Constraints.Schema();
				Init(logger);
			}
		}

		static int FreePort()
		{
			// Port 0 lets the operating system pick an unused port; it is read back and the
			// listener is released so the Server can bind it.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		// one HTTP/1.0 request on loopback: status code and body
		static (int, string) Request(int port, string path, string body = "", string session = null)
		{
			using (var client = new TcpClient("127.0.0.1", port))
			{
				var stream = client.GetStream();
				// Content-Length counts UTF-8 bytes rather than characters, so a non-ASCII body is
				// sized correctly; the session header is only sent when one is given.
				var head = "POST " + path + " HTTP/1.0\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\n"
					+ (session == null ? "" : "X-AutoServer-Session: " + session + "\r\n") + "\r\n";
				var bytes = Encoding.UTF8.GetBytes(head + body);
				stream.Write(bytes, 0, bytes.Length);
				// ReadToEnd returns only once the server closes the connection, as an HTTP/1.0
				// exchange ends after one response.
				var response = new StreamReader(stream).ReadToEnd();
				var split = response.IndexOf("\r\n\r\n");
				// The status is read from characters 9 to 11 of the status line, e.g. "HTTP/1.0
				// 200 OK" gives 200. The body is everything after the first blank line.
				return (int.Parse(response.Substring(9, 3)), response.Substring(split + 4));
			}
		}

		[Fact]
		public void LoggerKeepsTheLastRecordsOfItsLevel()
		{
			// With capacity 3 and minLevel Info, the Trace record is dropped. Of the four records
			// logged, only the last three are kept: log b, log c and broken.
			var logger = new Logger(3) { minLevel = LogLevel.Info };
			var server = new Server("test", (query, action) => action(), null, FreePort());
			try
			{
				logger.InitWWW(server);
				logger.Trace(LogTag.Net, "hidden");
				foreach (var msg in new[] { "a", "b", "c" })
					logger.Log(LogTag.Net, "log " + msg);
				logger.Error(LogTag.Game, "broken", 42);

				// With the body 0 the whole kept range comes back. With 3, as further down, "log
				// b" is no longer in the response, so the body selects where in the logged records
				// the answer starts.
				var (code, body) = Request(server.Port, "/log/data/", "0");
				Assert.Equal(200, code);
				Assert.DoesNotContain("hidden", body);
				Assert.DoesNotContain("log a", body);
				Assert.Contains("message:\"log b\"", body);
				// The error record carries level 1, the game tag as its number, and the extra
				// argument 42 passed to Error as its entity.
				Assert.Contains("message:\"broken\", tag:" + (int)LogTag.Game + ", level:1, entity:42", body);
				Assert.DoesNotContain("log b", Request(server.Port, "/log/data/", "3").Item2);
				Assert.Contains("\"error\":\"broken\"", logger.PackAnalytics(0, ""));
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void ServerRoutesServesFilesAndRefusesOtherSessions()
		{
			var docroot = Directory.CreateTempSubdirectory().FullName;
			File.WriteAllText(Path.Combine(docroot, "index.html"), "<html>monitor</html>");
			// A docroot is given here, so "/" is answered with its index.html.
			var server = new Server("client", (query, action) => action(), docroot, FreePort());
			try
			{
				server.AddHandler("/echo/", body => "[" + body + "]");
				server.AddHandler("/fail/", body => throw new System.Exception("no"));

				Assert.Equal((200, "[hi]"), Request(server.Port, "/echo/", "hi"));
				// This path answers with the name passed to the Server constructor.
				Assert.Equal((200, "client"), Request(server.Port, "/autoserver/name/"));
				// An exception thrown in a handler becomes status 500.
				Assert.Equal(500, Request(server.Port, "/fail/").Item1);
				Assert.Equal((200, "<html>monitor</html>"), Request(server.Port, "/"));
				// A path that climbs out of the docroot with .. gets 404.
				Assert.Equal(404, Request(server.Port, "/../index.html").Item1);
				// A request whose X-AutoServer-Session differs from the value in the server's own
				// headers gets 403; the next line shows the server's value is accepted.
				Assert.Equal(403, Request(server.Port, "/echo/", "hi", "old-session").Item1);
				Assert.Equal(200, Request(server.Port, "/echo/", "hi", server.headers["X-AutoServer-Session"]).Item1);
			}
			finally
			{
				server.Stop();
				Directory.Delete(docroot, true);
			}
		}

		[Fact]
		public void MonitorServesLogAndEditsTableSets()
		{
			EsSetup.Init();
			var users = new UserTables();
			var monitor = new Monitor(new Logger(100));
			var server = new Server("client", (query, action) => action(), null, FreePort());
			try
			{
				monitor.InitWWW(server);
				// Registering under "users" makes the set's add, update, del and data endpoints
				// live under /users/.
				monitor.RegisterWWW((www, editor) => editor.AddTableSetEdit("users", () => users));
				// The monitor's time is written into the log data, as the time:17 check shows.
				monitor.time = 17;
				monitor.Log.Log(LogTag.Account, "logged in");

				Assert.Contains("time:17", Request(server.Port, "/log/data/").Item2);
				// The add body is newline-separated: the table, the row id, then field and value
				// pairs; here account 5 gets login neo and sessionNum 3.
				Assert.Equal(200, Request(server.Port, "/users/add/", "account\n5\nlogin\nneo\nsessionNum\n3").Item1);
				// The update body names the table, the field, the row id and the new value, so
				// only login changes and sessionNum stays 3.
				Assert.Equal(200, Request(server.Port, "/users/update/", "account\nlogin\n5\ntrinity").Item1);
				Assert.Equal(("trinity", "", 3), (users.account.GetCopy(5).login, users.account.GetCopy(5).avatarUrl, users.account.GetCopy(5).sessionNum));
				Assert.Contains("login:\"trinity\"", Request(server.Port, "/users/data/").Item2);
				Assert.Equal(3, users.Version);

				Request(server.Port, "/users/del/", "account\n5");
				Assert.False(users.account.Exists(5));
				Assert.Equal(200, Request(server.Port, "/schema/check/").Item1);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
