// Stand-in for BestHTTP's HTTPRequest: real HTTP over System.Net.Http; the callback runs on the Unity thread
// (HTTPManager.OnUpdate, called every frame as BestHTTP does).
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    // With UseStreaming the callback runs for every StreamFragmentSize bytes received and once more at the end
    // (HTTPResponse.IsStreamingFinished), as BestHTTP streams.
    public sealed class HTTPRequest : IDisposable
    {
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        internal System.Threading.CancellationTokenSource cancel;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
            State = HTTPRequestStates.Initial;
        }

        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public HTTPRequestStates State { get; internal set; }
        public HTTPResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
        public byte[] RawData { get; set; }
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; } = 4 * 1024;
        /// <summary>
        /// Priority is stored but never read, so requests start in the order they are sent;
        /// BestHTTP takes higher-priority requests from its queue first.
        /// </summary>
        public int Priority { get; set; }
        public OnDownloadProgressDelegate OnProgress;
        public Action<HTTPRequest> OnStartLoading;

        public void SetRangeHeader(int firstBytePos)
        {
            AddHeader("Range", "bytes=" + firstBytePos + "-");
        }

        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public HTTPRequest Send()
        {
            HTTPManager.SendRequest(this);
            return this;
        }

        public void Abort()
        {
            if (State != HTTPRequestStates.Processing)
                return;
            State = HTTPRequestStates.Aborted;
            if (cancel != null)
                cancel.Cancel();
        }

        public void Dispose()
        {
        }

        internal HttpRequestMessage ToMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            if (RawData != null)
                message.Content = new ByteArrayContent(RawData);
            foreach (var h in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null && !h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return message;
        }
    }
}
