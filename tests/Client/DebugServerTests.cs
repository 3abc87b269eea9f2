/*
 * Checks that the client's debug web server runs its HTTP handlers on the thread that calls the
 * proxy's Update. The test logs a line through ClientMonitor's logger, starts the server through
 * AutoServerProxy and adds two handlers: ClientMonitor's log handler and one that returns the id
 * of the thread it runs on. It then sends a POST and a GET at the same time and keeps calling
 * Update. It expects the log text in one reply and this test's own thread id in the other. Close
 * runs in finally, so the server is shut down even when an assertion fails.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Common.Debug;
using GameClient;
using Xunit;

namespace Tests.ClientJobs
{
    // Job: the client's debug web server. AutoServerProxy starts AutoServer on the port Singleton asks for (or the next
    // free one) and runs its handlers on the Unity thread, in Update; ClientMonitor serves its log there.
    [Collection("Unity")]
    public class DebugServerTests
    {
        [Fact]
        public void ServesTheLogFromTheUnityThread()
        {
            var monitor = new ClientMonitor();
            ClientMonitor.logger.Log(LogTag.SCENE, "scene loaded");
            var proxy = new AutoServerProxy();
            var www = proxy.InitServer("client", 7000, 7071);
            try
            {
                monitor.InitWWW(www);
                int unityThread = Environment.CurrentManagedThreadId;
                int handlerThread = 0;
                www.AddHandler("/thread/", body => (handlerThread = Environment.CurrentManagedThreadId).ToString());

                using (var http = new HttpClient())
                {
                    Task<string> log = http.PostAsync("http://127.0.0.1:" + www.Port + "/log/data/", new StringContent("0")).ContinueWith(t => t.Result.Content.ReadAsStringAsync().Result);
                    Task<string> thread = http.GetStringAsync("http://127.0.0.1:" + www.Port + "/thread/");
                    var until = DateTime.Now.AddSeconds(30);
                    // Update is called every 5 ms until both requests finish or 30 seconds pass;
                    // on timeout the next assertion fails instead of the test hanging.
                    while ((!log.IsCompleted || !thread.IsCompleted) && DateTime.Now < until)
                    {
                        proxy.Update();
                        System.Threading.Thread.Sleep(5);
                    }
                    Assert.True(log.IsCompleted && thread.IsCompleted);
                    Assert.Contains("scene loaded", log.Result);
                    Assert.Equal(unityThread.ToString(), thread.Result);
                }
            }
            finally
            {
                proxy.Close();
            }
        }
    }
}
