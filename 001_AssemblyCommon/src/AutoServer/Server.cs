/*
 * A small HTTP/1.0 server. The constructor binds a TCP socket on every IPv4 address and starts a
 * named background thread; that thread accepts connections and passes each one to ServeRequest on
 * the thread pool. ServeRequest reads the request up to the end of its headers, parses the request
 * line and header lines, and reads a body if Content-Length is given. It answers 403 when the
 * request carries another instance's session header. Otherwise it routes the request either to a
 * registered handler, run through the caller-supplied wrapper, or to a file under docRoot. Every
 * reply goes through SendResponse, which writes the shared headers and then hands the socket to
 * responseFinished.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.IO;

namespace AutoServer
{
    /// <summary>
    /// Simple HTTP server.
    /// </summary>
    public class Server
    {
        /// <summary>
        /// Should be assigned to a method that logs debug messages.
        /// </summary>
        public Action<string> log = new Action<string>((string s) => { });

        /// <summary>
        /// Should be assigned to a method that loads files from disk.
        /// </summary>
        public Func<string, byte[]> loadFile = new Func<string, byte[]>((string fn) => { return File.Exists(fn) ? File.ReadAllBytes(fn) : null; });

        /// <summary>
        /// A dictionary of additional HTTP headers that will be sent with every response.
        /// </summary>
        public Dictionary<string, string> headers;

        /// <summary>
        /// Sets up a server with the given name; it starts listening when the port is positive
        /// (handlers are registered with AddHandler).
        /// </summary>
        public Server(string name, Action<string, Action> wrapper, string docroot, int port, bool reuseAddr = true)
        {
            docRoot = docroot;
            headers = new Dictionary<string, string>();
            serverName = name;
            // A new GUID is made for each instance and sent on every response. ServeRequest
            // rejects a request whose session header holds a different value, so clients still
            // talking to an earlier instance get a 403 that carries the current id.
            sessionID = Guid.NewGuid().ToString();
            headers["X-AutoServer-Session"] = sessionID;
            
            // ServeRequest gives this wrapper the query and an action that runs the handler and
            // sends the reply, so the wrapper decides when, and on which thread, that action runs.
            handlerWrapper = wrapper;

            handlers = new Dictionary<string, Func<string, string>>();
            // A built-in route that ignores the body and returns the name. AddHandler with the
            // same key replaces it.
            handlers["/autoserver/name/"] = (string req) => serverName;

            // By default the connection is closed after each reply. Responses carry no
            // Content-Length, so the close is what marks the end of the body.
            responseFinished = new Action<Socket>((Socket socket) =>
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            });

            Port = port;
            // With a port of zero or less, no socket or thread is created; requests reach the
            // server only through direct calls to ServeRequest.
            if (port > 0)
            {
                listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                if (reuseAddr)
                    listenSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                IPEndPoint ep = new IPEndPoint(IPAddress.Any, port);
                listenSocket.Bind(ep);

                // Listen is called on this thread, so the constructor returns once Bind succeeds.
                thread = new Thread(new ThreadStart(ServerThread));
                thread.Name = "AutoServer " + name;
                thread.Start();
            }
        }

        /// <summary>
        /// When the port is positive, this tries up to 100 consecutive ports and moves to the next
        /// one on any constructor exception, such as a failed Bind. For example, if 8080 is taken,
        /// it tries 8081 next. It returns null when all 100 attempts fail. A port of zero or less
        /// is passed through once, without retries.
        /// </summary>
        public static Server NewServer(string name, string docroot, int port, Action<string, Action> wrapper, bool reuseAddr = true)
        {
            if (port <= 0)
                return new Server(name, wrapper, docroot, port, reuseAddr);
            else
            {
                for (int i = 0; i < 100; ++i)
                {
                    try
                    {
                        return new Server(name, wrapper, docroot, port, reuseAddr);
                    }
                    catch (Exception)
                    {
                        port++;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Register handler for the particular URL.
        /// </summary>
        public void AddHandler(string query, Func<string, string> handler)
        {
            handlers[query] = handler;
        }

        /// <summary>
        /// Port this server listens to.
        /// </summary>
        public int Port { get; private set; }

        static private readonly Dictionary<string, string> mimeByExtension = new Dictionary<string, string>
        {
            { ".html", "text/html" },
            { ".js", "application/javascript" },
            { ".json", "application/json" },
            { ".css", "text/css" },
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".png", "image/png" },
            { ".gif", "image/gif" },
            { "", "application/octet-stream" }
        };

        /// <summary>
        /// Takes the text after the last dot, and the lookup is case-sensitive: "/img/a.png" gives
        /// "image/png", while "/img/a.PNG" and "/readme" (extension "./readme") both fall back to
        /// the "" entry.
        /// </summary>
        private string GetFileMIMEType(string fn)
        {
            string[] parts = fn.Split('.');
            string extension = "." + parts[parts.Length - 1];
            string mime;
            if (mimeByExtension.TryGetValue(extension, out mime))
                return mime;
            return mimeByExtension[""];
        }

        /// <summary>
        /// The status line holds only the numeric code. The shared headers come first, then the
        /// extra headers, then Content-Type. Send failures are swallowed, and responseFinished
        /// still runs in the finally block, with its own exceptions swallowed too.
        /// </summary>
        void SendResponse(Socket socket, int code, string contentType, byte[] buf, Dictionary<string, string> extraHeaders = null)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("HTTP/1.0 {0}\r\n", code);
            foreach (var kvp in headers)
                sb.AppendFormat("{0}: {1}\r\n", kvp.Key, kvp.Value);
            if (extraHeaders != null)
                foreach (var kvp in extraHeaders)
                    sb.AppendFormat("{0}: {1}\r\n", kvp.Key, kvp.Value);
            sb.AppendFormat("Content-Type: {0}\r\n", contentType);
            sb.Append("\r\n");

            try
            {
                var headerBuf = Encoding.UTF8.GetBytes(sb.ToString());
                socket.Send(headerBuf);
                socket.Send(buf);
            }
            catch (Exception)
            { }
            finally
            {
                try
                {
                    responseFinished(socket);
                }
                catch (Exception)
                { }
            }
        }

        void SendResponse(Socket socket, int code, string contentType, string resp, Dictionary<string, string> extraHeaders = null)
        {
            SendResponse(socket, code, contentType, Encoding.UTF8.GetBytes(resp), extraHeaders);
        }

        /// <summary>
        /// Loops until stop is set. When Stop closes the socket, Accept throws, the exception is
        /// ignored, and the loop then sees the flag. Only exceptions whose message is "crash" are
        /// rethrown, both here and on the pool threads.
        /// </summary>
        void ServerThread()
        {
            listenSocket.Listen(100);

            while (!stop)
            {
                try
                {
                    Socket socket = listenSocket.Accept();
                    ThreadPool.QueueUserWorkItem((object o) =>
                    {
                        try
                        {
                            ServeRequest(socket);
                        }
                        catch (Exception e)
                        {
                            if (e.Message == "crash")
                                throw e;
                        }
                    });
                }
                catch (Exception e)
                {
                    if (e.Message == "crash")
                        throw e;
                    continue;
                }
            }
        }

        // Tries to find the end of the request header.
        // Returns position of the first request body byte or -1 if haven't found it.
        private int FindHeaderEnd(byte[] buf, int len)
        {
            // Looks for CRLF CRLF first, then for a bare LF LF. For example, "GET /
            // HTTP/1.0\r\n\r\n" (18 bytes) matches at i = 14 and returns 18.
            for (int i = 0; i < len - 3; i++)     
                if (buf[i] == '\r' && buf[i + 1] == '\n' && buf[i + 2] == '\r' && buf[i + 3] == '\n')
                    return i + 4;

            // Some weird clients send LF only EOLs.
            for (int i = 0; i < len - 1; i++)
                if (buf[i] == '\n' && buf[i + 1] == '\n')
                    return i + 2;

            return -1;
        }

        /// <summary>
        /// Handle a particular client, parse headers, route to handlers, etc.
        /// After a response is sent (whether it is successfull or failed), responseFinished method is called.
        /// The return value is true when the request was passed to a handler.
        /// </summary>
        public bool ServeRequest(Socket socket)
        {
            // The request line and headers must arrive within these 8192 bytes. The loop keeps
            // receiving until FindHeaderEnd sees the blank line, and returns false if the peer
            // closes first.
            byte[] buf = new byte[8192];

            int pos = 0, bodyStart = -1;
            while (bodyStart < 0)
            {
                int n = socket.Receive(buf, pos, buf.Length - pos, SocketFlags.None);
                if (n == 0)
                    return false;  // disconnected

                pos += n;

                // Try to find the end of request headers
                bodyStart = FindHeaderEnd(buf, pos);
            }

            Dictionary<string, string> reqheaders = new Dictionary<string, string>();
            // After the CRs are removed, the header text ends in "\n\n", so Split leaves two empty
            // strings at the end. That is why the header loop stops at Length - 2. For example,
            // "GET / HTTP/1.0\nHost: x\n\n" gives ["GET / HTTP/1.0", "Host: x", "", ""].
            string[] lines = Encoding.UTF8.GetString(buf, 0, bodyStart).Replace("\r", "").Split('\n');
            // The query is the raw request target, undecoded and including any "?..." part.
            string[] firstLine = lines[0].Split(' ');  // method path version
            var query = firstLine[1];
            for (int i = 1; i < lines.Length - 2; i++)
            {
                int colon = lines[i].IndexOf(':');
                string key = lines[i].Substring(0, colon).Trim();
                string val = lines[i].Substring(colon + 1).Trim();
                reqheaders[key] = val;
            }

            // Bytes already received past the header count toward the body. The buffer grows to
            // fit, and reading stops at Content-Length bytes or when the peer closes. Without the
            // header, the body is whatever arrived along with the headers.
            if (reqheaders.ContainsKey ( "Content-Length" ) )
            {
                int contentLength = Int32.Parse ( reqheaders [ "Content-Length" ] );
                if ( buf.Length < bodyStart + contentLength )
                    Array.Resize ( ref buf , bodyStart + contentLength );
                while ( pos < bodyStart + contentLength )
                { 
                    int n = socket.Receive ( buf , pos , buf.Length - pos , SocketFlags.None );
                    if ( n == 0 )
                        break;
                    pos += n;
                }
            }

            string reqBody = Encoding.UTF8.GetString(buf, bodyStart, pos - bodyStart);

            string session;
            // A request without the session header is accepted; only a mismatched value is
            // rejected.
            if ( reqheaders.TryGetValue ( "X-AutoServer-Session" , out session ) &&
                 session != sessionID )
            {
                SendResponse ( socket , 403 , "text/plain" , "ERROR: session is obsolette" ,
                    new Dictionary<string, string> { { "X-AutoServer-Error", sessionID } } );
                return false;
            }

            // Handler keys must match the whole target exactly, so "/schema/data/" matches while
            // "/schema/data" and "/schema/data/?x" do not.
            if (handlers.ContainsKey(query))
            {
                // Returns true as soon as the action is given to the wrapper, which may be before
                // the reply is sent.
                handlerWrapper(query, 
                    () =>
                    {
                        // A handler's string is sent as 200 JSON. If the handler throws, the reply
                        // becomes a 500 plain-text body with the exception text.
                        int resultCode = 200;
                        string contentType = "application/json";
                        string resp;
                        try
                        {
                            resp = handlers[query](reqBody);
                        }
                        catch (Exception e)
                        {
                            if (e.Message == "crash")
                                throw e;
                            resultCode = 500;
                            contentType = "text/plain";
                            resp = "Internal Server Error: " + e.ToString();
                        }

                        SendResponse(socket, resultCode, contentType, resp);
                    }
                    );
                return true;
            }

            // The raw target is appended to docRoot, and "/" maps to index.html. Content-Type
            // comes from the extension of the resulting name.
            string fn = docRoot + query;
            if (query == "/")
                fn = docRoot + "/index.html";

            var contents = StaysInsideDocRoot(query) ? loadFile(fn) : null;
            if (contents != null)
                SendResponse(socket, 200, GetFileMIMEType(fn), contents);
            else
                SendResponse(socket, 404, "text/plain", "File not found\n" + query);

            return false;
        }

        // Request paths are appended to docRoot, so no segment may step up to a parent folder.
        private static bool StaysInsideDocRoot(string query)
        {
            // Splits on both slash kinds and rejects any segment made only of dots and spaces that
            // contains "..". For example, "/a/../b" is rejected, while "/a/..b" passes because
            // trimming leaves "b".
            foreach (var segment in query.Split('/', '\\'))
                if (segment.Contains("..") && segment.Trim(' ', '.').Length == 0)
                    return false;
            return true;
        }

        /// <summary>
        /// The flag is set before the socket is closed, so the accept loop exits on the exception
        /// that Close causes. Join then waits for the loop to end.
        /// </summary>
        public void Stop()
        {
            stop = true;
            listenSocket.Close();
            thread.Join();
        }

        Socket listenSocket = null;
        Dictionary<string, Func<string, string>> handlers;
        string docRoot, serverName, sessionID;
        Thread thread;
        Action<string, Action> handlerWrapper;
        /// <summary>
        /// Written by Stop on the caller's thread and read by the accept loop.
        /// </summary>
        volatile bool stop;

        /// <summary>
        /// Called with socket to finish sending the response.
        /// Default behavior is to shutdown and close, but you can change it, for example
        /// for HTTP keep alive.
        /// </summary>
        public Action<Socket> responseFinished;
    }
}
