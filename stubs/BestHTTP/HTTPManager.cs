// Stand-in for BestHTTP's HTTPManager: sends requests on the thread pool and runs their callbacks (start, progress,
// streamed fragments, finish) in order from OnUpdate, which a hidden object calls every frame (as BestHTTP's
// HTTPUpdateDelegator does).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        private static readonly HttpClient client = new HttpClient();
        private static readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
        private static GameObject updater;

        /// <summary>
        /// Stored but never read: every request starts at once on the thread pool, whereas BestHTTP
        /// caps open connections per server with this value.
        /// </summary>
        public static byte MaxConnectionPerServer { get; set; } = 4;

        internal static void SendRequest(HTTPRequest request)
        {
            if (updater == null)
            {
                updater = new GameObject("HTTP Update Delegator");
                updater.AddComponent<HTTPUpdateDelegator>();
                UnityEngine.Object.DontDestroyOnLoad(updater);
            }
            request.State = HTTPRequestStates.Processing;
            request.cancel = new CancellationTokenSource();
            var cancel = request.cancel;
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.SendAsync(request.ToMessage(), HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                    {
                        if (request.OnStartLoading != null)
                            events.Enqueue(() => request.OnStartLoading(request));
                        if (request.UseStreaming)
                            await Stream(request, response, cancel.Token);
                        else
                        {
                            var data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                            var result = new HTTPResponse((int)response.StatusCode, response.ReasonPhrase, data);
                            events.Enqueue(() => Finish(request, result, HTTPRequestStates.Finished));
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // An HttpClient timeout also throws a cancellation, so such a request ends
                    // Aborted here; BestHTTP reports its own timeouts as TimedOut or
                    // ConnectionTimedOut.
                    events.Enqueue(() => Finish(request, null, HTTPRequestStates.Aborted));
                }
                catch (Exception e)
                {
                    request.Exception = e;
                    events.Enqueue(() => Finish(request, null, HTTPRequestStates.Error));
                }
            });
        }

        private static async Task Stream(HTTPRequest request, HttpResponseMessage message, CancellationToken cancel)
        {
            int status = (int)message.StatusCode;
            int length = (int)(message.Content.Headers.ContentLength ?? 0);
            var stream = await message.Content.ReadAsStreamAsync(cancel);
            var buffer = new byte[Math.Max(1, request.StreamFragmentSize)];
            int downloaded = 0;
            var pending = new List<byte[]>();
            int pendingSize = 0;
            while (true)
            {
                int n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel);
                if (n == 0)
                    break;
                var fragment = new byte[n];
                Array.Copy(buffer, fragment, n);
                downloaded += n;
                pending.Add(fragment);
                pendingSize += n;
                int progress = downloaded;
                if (request.OnProgress != null)
                    events.Enqueue(() => request.OnProgress(request, progress, Math.Max(length, progress)));
                if (pendingSize >= request.StreamFragmentSize)
                {
                    var part = new HTTPResponse(status, message.ReasonPhrase, null) { fragments = pending };
                    events.Enqueue(() => Deliver(request, part));
                    pending = new List<byte[]>();
                    pendingSize = 0;
                }
            }
            if (downloaded == 0 && request.OnProgress != null)
                events.Enqueue(() => request.OnProgress(request, 0, length));
            var last = new HTTPResponse(status, message.ReasonPhrase, null) { fragments = pending.Count > 0 ? pending : null, IsStreamingFinished = true };
            events.Enqueue(() => Finish(request, last, HTTPRequestStates.Finished));
        }

        private static void Deliver(HTTPRequest request, HTTPResponse response)
        {
            if (request.State != HTTPRequestStates.Processing)
                return;
            request.Response = response;
            Call(request, response);
        }

        private static void Finish(HTTPRequest request, HTTPResponse response, HTTPRequestStates state)
        {
            if (request.State == HTTPRequestStates.Aborted && state != HTTPRequestStates.Aborted)
                return;
            request.State = state;
            request.Response = response;
            Call(request, response);
        }

        private static void Call(HTTPRequest request, HTTPResponse response)
        {
            if (request.Callback == null)
                return;
            try
            {
                request.Callback(request, response);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        public static void OnUpdate()
        {
            Action e;
            while (events.TryDequeue(out e))
                e();
        }
    }

    public sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        private void Update()
        {
            HTTPManager.OnUpdate();
        }
    }
}
