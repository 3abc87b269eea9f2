// Stand-in for BestHTTP's HTTPManager: sends requests on the thread pool and calls their callbacks
// from OnUpdate, which a hidden object calls every frame (as BestHTTP's HTTPUpdateDelegator does).
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public static class HTTPManager
    {
        private static readonly HttpClient client = new HttpClient();
        private static readonly ConcurrentQueue<HTTPRequest> finished = new ConcurrentQueue<HTTPRequest>();
        private static GameObject updater;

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
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.SendAsync(request.ToMessage(), request.cancel.Token))
                    {
                        var data = await response.Content.ReadAsByteArrayAsync();
                        request.Response = new HTTPResponse((int)response.StatusCode, response.ReasonPhrase, data);
                        request.State = HTTPRequestStates.Finished;
                    }
                }
                catch (OperationCanceledException)
                {
                    request.State = request.cancel.IsCancellationRequested ? HTTPRequestStates.Aborted : HTTPRequestStates.TimedOut;
                }
                catch (Exception e)
                {
                    request.Exception = e;
                    request.State = HTTPRequestStates.Error;
                }
                finished.Enqueue(request);
            });
        }

        public static void OnUpdate()
        {
            HTTPRequest request;
            while (finished.TryDequeue(out request))
            {
                if (request.Callback == null)
                    continue;
                try
                {
                    request.Callback(request, request.Response);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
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
